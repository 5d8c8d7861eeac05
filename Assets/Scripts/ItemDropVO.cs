/// <summary>
/// One entry of a monster's drop list: its chance in percent, item type (1 equipment, 2 potion),
/// equipment type (-1 for none), item id and sprite.
/// </summary>
public class ItemDropVO {
	public int dropRate;
	public int itemType;
	public int equipment_type;
	public int itemId;
	public string spriteName;

	public ItemDropVO (int dropRate, int itemType, int equipment_type, int itemId, string spriteName) {
		this.dropRate = dropRate;
		this.itemType = itemType;
		this.equipment_type = equipment_type;
		this.itemId = itemId;
		this.spriteName = spriteName;
	}
}
