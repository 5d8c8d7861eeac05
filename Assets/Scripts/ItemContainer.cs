using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

// Note the "XmlArray" and "XmlArrayItem" attributes are not really neccessary
// unless you want to rename that names used in the XML file

public class ItemContainer 
{
	/// <summary>
	/// Both the list and each entry are named Items in the XML, so any saved file must use that
	/// name.
	/// </summary>
	[XmlArray("Items"), XmlArrayItem("Items")] 
	public List<Item> items = new List<Item>();
	
	public void Save(string path)
	{
		var serializer = new XmlSerializer(typeof(ItemContainer));
		// FileMode.Create replaces any existing file at the path.
		using(var stream = new FileStream(path, FileMode.Create))
		{
			serializer.Serialize(stream, this);
		}
	}
	
	public String Save2()
	{
		var serializer = new XmlSerializer(typeof(ItemContainer));
		MemoryStream memoryStream = new MemoryStream();
		serializer.Serialize(memoryStream, this);
		// The serializer writes UTF-8, so the text is decoded as UTF-8.
		return Encoding.UTF8.GetString(memoryStream.ToArray());
	}

	public static ItemContainer Load(string path) 
	{
		if(!File.Exists(path)) {
			// A missing file returns null rather than throwing.
			return null;
		}
		
		var serializer = new XmlSerializer(typeof(ItemContainer));
		using(var stream = new FileStream(path, FileMode.Open))
		{
			return serializer.Deserialize(stream) as ItemContainer;
		}
	}
	
	public static XmlDocument LoadXML(string path)
	{
		if(!File.Exists(path)) {
			return null;
		}
		
		XmlDocument document = new XmlDocument();
		// With no resolver, external entities in the file are not fetched.
		document.XmlResolver = null;
		document.Load(path);
		
		return document;
	}
	//Loads the xml directly from the given string. Useful in combination with www.text.
	public static ItemContainer LoadFromText(string text) 
	{
		var serializer = new XmlSerializer(typeof(ItemContainer));
		// Yields null when the text's root is not an ItemContainer.
		return serializer.Deserialize(new StringReader(text)) as ItemContainer;
	}
}
