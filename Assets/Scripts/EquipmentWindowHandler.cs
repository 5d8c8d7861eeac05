/*
 * Each time the equipment window is enabled, copies the sprite name and rarity colour of every
 * equipped player item into the slot sprite for its type.
 */
using UnityEngine;

public class EquipmentWindowHandler : MonoBehaviour {

	public UISprite uisSlotHelmet;
	public UISprite uisSlotArmor;
	public UISprite uisSlotMainhand;
	public UISprite uisSlotOffhand;
	public UISprite uisSlotBoots;
	public UISprite uisSlotAccessory;

	// Use this for initialization
	void Start () {

	}

	void OnEnable()
	{
		if(PlayerManager.use.mSevenPlayer.playerItems.Count > 0) {
			for(int z = 0; z < PlayerManager.use.mSevenPlayer.playerItems.Count; z++) {
				if(PlayerManager.use.mSevenPlayer.playerItems[z].isEquiped) {
					UISprite targetSprite = null;
					// Types 1001 to 1005 map to helmet, armor, boots, accessory and mainhand, and
					// other types change nothing. The offhand slot is never set here. If two
					// equipped items share a type, the later one in the list is shown.
					switch(PlayerManager.use.mSevenPlayer.playerItems[z].equipment_type) 
					{
					case 1001:
						targetSprite = uisSlotHelmet;
						break;
					case 1002:
						targetSprite = uisSlotArmor;
						break;
					case 1003:
						targetSprite = uisSlotBoots;
						break;
					case 1004:
						targetSprite = uisSlotAccessory;
						break;
					case 1005:
						targetSprite = uisSlotMainhand;
						break;
					}

					if(targetSprite != null) {                      
						targetSprite.spriteName = PlayerManager.use.mSevenPlayer.playerItems[z].spriteName;
						CommonUtils.assignColorByRarity(targetSprite, PlayerManager.use.mSevenPlayer.playerItems[z].rarity);
					}
				}
			}
		}
	}
}
