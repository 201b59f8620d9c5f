/*
 * Stores two integers, enegy and lastTime, and converts them to and from XML. Init(xml)
 * deserializes a copy and copies each field onto this instance through UpdateForType.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

[Serializable]
[XmlRoot("PlayerProfile")]
public class PlayerProfile
{
	public int enegy;

	public int lastTime;

	public virtual void Init()
	{
	}

	public virtual void Init(string xml)
	{
		XmlSerializer xmlSerializer = new XmlSerializer(typeof(PlayerProfile));
		StringReader textReader = new StringReader(xml);
		PlayerProfile source = xmlSerializer.Deserialize(textReader) as PlayerProfile;
		// Both fields are value types, so the copy leaves no state shared with the deserialized
		// object.
		UpdateForType(typeof(PlayerProfile), source, this);
	}

	public virtual string GetXML()
	{
		XmlSerializer xmlSerializer = new XmlSerializer(typeof(PlayerProfile));
		StringWriter stringWriter = new StringWriter();
		xmlSerializer.Serialize(stringWriter, this);
		return stringWriter.ToString();
	}

	public virtual void UpdateForType(Type type, PlayerProfile source, PlayerProfile destination)
	{
		FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		foreach (FieldInfo fieldInfo in fields)
		{
			fieldInfo.SetValue(destination, fieldInfo.GetValue(source));
		}
	}
}
