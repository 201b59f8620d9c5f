/*
 * Holds an app key, a secret and a server URL and converts them to and from XML. Init(xml)
 * deserializes a fresh copy and then copies its fields into this instance, so references already
 * held to this object see the loaded values.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

[Serializable]
[XmlRoot("AppConfig")]
public class AppConfig
{
	public string appKey = string.Empty;

	public string appSecret = string.Empty;

	public string serverURL = string.Empty;

	public virtual void Init()
	{
	}

	public virtual void Init(string xml)
	{
		XmlSerializer xmlSerializer = new XmlSerializer(typeof(AppConfig));
		StringReader textReader = new StringReader(xml);
		AppConfig source = xmlSerializer.Deserialize(textReader) as AppConfig;
		UpdateForType(typeof(AppConfig), source, this);
	}

	public virtual string GetXML()
	{
		XmlSerializer xmlSerializer = new XmlSerializer(typeof(AppConfig));
		StringWriter stringWriter = new StringWriter();
		xmlSerializer.Serialize(stringWriter, this);
		return stringWriter.ToString();
	}

	public virtual void UpdateForType(Type type, AppConfig source, AppConfig destination)
	{
		// Assigns each instance field of the given type, public or private, so reference fields
		// end up shared with the source object.
		FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		foreach (FieldInfo fieldInfo in fields)
		{
			fieldInfo.SetValue(destination, fieldInfo.GetValue(source));
		}
	}
}
