/*
 * Holds the localized Text entries read from XML, each an element named Text inside an element
 * named List. Init(xml) deserializes a copy and moves its fields onto this instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

[Serializable]
[XmlRoot("LocalizeData")]
public class LocalizeData
{
	[XmlArrayItem("Text")]
	[XmlArray("List")]
	public List<Text> textList;

	public LocalizeData()
	{
		textList = new List<Text>();
	}

	public virtual void Init()
	{
		// Adds one sample entry to whatever list is present, without clearing earlier entries.
		textList.Add(new Text("welcome", "English", "Thai"));
	}

	public virtual void Init(string xml)
	{
		XmlSerializer xmlSerializer = new XmlSerializer(typeof(LocalizeData));
		StringReader textReader = new StringReader(xml);
		LocalizeData source = xmlSerializer.Deserialize(textReader) as LocalizeData;
		// textList is replaced by the deserialized list, not merged, so entries added earlier by
		// Init() are dropped.
		UpdateForType(typeof(LocalizeData), source, this);
	}

	public virtual string GetXML()
	{
		XmlSerializer xmlSerializer = new XmlSerializer(typeof(LocalizeData));
		StringWriter stringWriter = new StringWriter();
		xmlSerializer.Serialize(stringWriter, this);
		return stringWriter.ToString();
	}

	public virtual void UpdateForType(System.Type type, LocalizeData source, LocalizeData destination)
	{
		FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		foreach (FieldInfo fieldInfo in fields)
		{
			fieldInfo.SetValue(destination, fieldInfo.GetValue(source));
		}
	}
}
