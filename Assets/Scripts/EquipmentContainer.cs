using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

// Note the "XmlArray" and "XmlArrayItem" attributes are not really neccessary
// unless you want to rename that names used in the XML file

public class EquipmentContainer 
{
	/// <summary>
	/// Both the list and each entry are named Equipments in the XML; files written under other
	/// names will not load here.
	/// </summary>
	[XmlArray("Equipments"), XmlArrayItem("Equipments")] 
	public List<Equipment> equipments = new List<Equipment>();

	public void Save(string path)
	{
		var serializer = new XmlSerializer(typeof(EquipmentContainer));
		// FileMode.Create truncates any existing file before writing.
		using(var stream = new FileStream(path, FileMode.Create))
		{
			serializer.Serialize(stream, this);
		}
	}
	
	public String Save2()
	{
		var serializer = new XmlSerializer(typeof(EquipmentContainer));
		MemoryStream memoryStream = new MemoryStream();
		serializer.Serialize(memoryStream, this);
		// The serializer writes UTF-8, so the text is decoded as UTF-8.
		return Encoding.UTF8.GetString(memoryStream.ToArray());
	}

	public static EquipmentContainer Load(string path) 
	{
		if(!File.Exists(path)) {
			// A missing file yields null, so callers must check before using the result.
			return null;
		}
		
		var serializer = new XmlSerializer(typeof(EquipmentContainer));
		using(var stream = new FileStream(path, FileMode.Open))
		{
			return serializer.Deserialize(stream) as EquipmentContainer;
		}
	}
	
	public static XmlDocument LoadXML(string path)
	{
		if(!File.Exists(path)) {
			return null;
		}

		XmlDocument document = new XmlDocument();
		// A null resolver stops external entities and DTDs from being fetched during load.
		document.XmlResolver = null;
		document.Load(path);
		
		return document;
	}
	//Loads the xml directly from the given string. Useful in combination with www.text.
	public static EquipmentContainer LoadFromText(string text) 
	{
		var serializer = new XmlSerializer(typeof(EquipmentContainer));
		// The as cast gives null when the text holds a different root type.
		return serializer.Deserialize(new StringReader(text)) as EquipmentContainer;
	}
}
