/*
 * Test harness for equipment save data. Start builds two sample Items and two sample Equipments in
 * memory. Three OnGUI buttons write the equipment XML to a file under persistentDataPath, show the
 * file's root text as stored, or run that text through CommonUtils.Decrypt and deserialize it
 * back. Decrypted reading relies on Save having replaced the root's content with the
 * CommonUtils.Encrypt output.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml;

public class GUIscript : MonoBehaviour {
	public GUIText maintext;

	ItemContainer ic;
	EquipmentContainer ec;
	int globalPadding = 10;
	
	string PATH_FOR_TESTING;

	// Use this for initialization
	void Start () {
		
		ic = new ItemContainer();

		ec = new EquipmentContainer();


		for(int i = 0; i < 2; i++) {
			Item item = new Item();
			item.id = i+1;
			item.name = "Item " + (i+1);
			item.description = "Item Desc... " + i ;
			ic.items.Add(item);
		}
		
		for(int i = 0; i < 2; i++) {
			Equipment item = new Equipment();
			item.id = i;
			item.name = "Equipment " + i;
			item.description = "Equipment description " + i;
			item.type = 0;
			
			// Random.Range with ints excludes 50, so min_damage is 10 to 49 and max_damage is 5
			// more, for example 23 and 28.
			int randomMinDmg = UnityEngine.Random.Range(10,50);
			item.min_damage = randomMinDmg;
			item.max_damage = randomMinDmg + 5;
			item.bonus_stats = new int[7];
			ec.equipments.Add(item);
		}
		
		PATH_FOR_TESTING = Application.persistentDataPath;
	}
	

	void OnGUI() {
		// Buttons are 80 by 40 along the bottom edge. Their x is 10, 100 and 180, and their y is
		// Screen.height - 50, so 670 on a 720 pixel screen.
		if (GUI.Button(new Rect(globalPadding, Screen.height - (40 + globalPadding), 80, 40), "Save XML"))
		{
			Save();
		}
		
		if (GUI.Button(new Rect(globalPadding + 90, Screen.height - (40 + globalPadding), 80, 40), "Read XMl Encrypted"))
		{
			LoadXML();
		}
		
		if (GUI.Button(new Rect(globalPadding + 170, Screen.height - (40 + globalPadding), 80, 40), "Read XMl Decrypted"))
		{
			LoadXMLDecrypted();
		}
	}
	


	void SaveItems()
	{
		ec.Save(Path.Combine(PATH_FOR_TESTING,"_poozASDLKX1373.dat"));
	}
	
	/// <summary>
	/// Writes the plain XML file first, then reloads it and overwrites it with the root's inner XML
	/// passed through Encrypt. Save2's string is only shown in maintext.
	/// </summary>
	void Save()
	{
		string raw = ec.Save2();
		SaveItems();
		
		
		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		doc.Load(Path.Combine(PATH_FOR_TESTING,"_poozASDLKX1373.dat"));
		
		XmlElement root = doc.DocumentElement;
		
		//Check first if there already data before saving
		if(root.ChildNodes.Count >= 1) {
			string encryptedData = CommonUtils.Encrypt(root.InnerXml);
			root.InnerXml = encryptedData;
			doc.Save(Path.Combine(PATH_FOR_TESTING, "_poozASDLKX1373.dat"));
		}

		maintext.text += raw;
	}

	void LoadXML()
	{
		XmlDocument doc = EquipmentContainer.LoadXML(Path.Combine(PATH_FOR_TESTING, "_poozASDLKX1373.dat"));
		
		if(doc == null) {
			maintext.text = "File does not exist yet.";
			return;
		}
		
		XmlElement root = doc.DocumentElement;
		maintext.text = root.InnerText;
	}
	
	void LoadXMLDecrypted()
	{
		XmlDocument doc = EquipmentContainer.LoadXML(Path.Combine(PATH_FOR_TESTING, "_poozASDLKX1373.dat"));

		if(doc == null) {
			maintext.text = "File does not exist yet.";
			return;
		}
		
		XmlElement root = doc.DocumentElement;
		// Restores the root's children from the decrypted text so the whole document can go
		// through LoadFromText as ordinary XML.
		String decrypted = CommonUtils.Decrypt(root.InnerText);
		root.RemoveAll();
		root.InnerXml = decrypted;

		EquipmentContainer loadedEContainer = EquipmentContainer.LoadFromText(doc.OuterXml);
		string raw = string.Empty;
		raw += "Reading saved data.\n";
		foreach(Equipment item in loadedEContainer.equipments) {
			raw += "ID: " + item.id + " : " + item.description + "\n";
		}
		
		maintext.text = raw;
	}

	void LoadItems()
	{		
		EquipmentContainer loadedEContainer = EquipmentContainer.Load (Path.Combine (PATH_FOR_TESTING, "_poozASDLKX1373.dat"));
		string raw = string.Empty;

		raw+= "Reading saved data.\n";
		foreach(Equipment item in loadedEContainer.equipments) {
			raw+= item.id + " : " + item.description + "\n";
		}

		maintext.text = raw;
	}	
}
