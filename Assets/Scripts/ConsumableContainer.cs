using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

// Note the "XmlArray" and "XmlArrayItem" attributes are not really neccessary
// unless you want to rename that names used in the XML file

public class ConsumableContainer 
{
	/// <summary>
	/// Both the list and each entry are named Consumables in the XML, so files must keep that
	/// shape.
	/// </summary>
	[XmlArray("Consumables"), XmlArrayItem("Consumables")] 
	public List<Consumable> consumables = new List<Consumable>();

	public void Save(string path)
	{
		var serializer = new XmlSerializer(typeof(ConsumableContainer));
		// FileMode.Create overwrites any existing file at the path.
		using(var stream = new FileStream(path, FileMode.Create))
		{
			serializer.Serialize(stream, this);
		}
	}
	
	public String Save2()
	{
		var serializer = new XmlSerializer(typeof(ConsumableContainer));
		MemoryStream memoryStream = new MemoryStream();
		serializer.Serialize(memoryStream, this);
		// The serializer writes UTF-8, so the text is decoded as UTF-8.
		return Encoding.UTF8.GetString(memoryStream.ToArray());
	}

	public static ConsumableContainer Load(string path) 
	{
		if(!File.Exists(path)) {
			// A missing file gives null instead of an exception; callers must check.
			return null;
		}
		
		var serializer = new XmlSerializer(typeof(ConsumableContainer));
		using(var stream = new FileStream(path, FileMode.Open))
		{
			return serializer.Deserialize(stream) as ConsumableContainer;
		}
	}
	
	public static XmlDocument LoadXML(string path)
	{
		if(!File.Exists(path)) {
			return null;
		}
		
		XmlDocument document = new XmlDocument();
		// Without a resolver, external references in the file are not fetched while loading.
		document.XmlResolver = null;
		document.Load(path);
				
		return document;
	}
	//Loads the xml directly from the given string. Useful in combination with www.text.
	public static ConsumableContainer LoadFromText(string text) 
	{
		var serializer = new XmlSerializer(typeof(ConsumableContainer));
		// Returns null if the root element is not this container type.
		return serializer.Deserialize(new StringReader(text)) as ConsumableContainer;
	}
}
