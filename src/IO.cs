/*
 * File helpers for the log and for IiOFile objects. Text arrays are written and read line by line.
 * SaveToFile and LoadFromFile choose XML, binary XML through DataContractSerializer, or Unity JSON
 * from the object's serializationType. The full path is the object's filePath plus the extension
 * from SerializatonTypeToString, so saving and loading the same format agree on the file name. The
 * log and level-info paths sit under Application.dataPath.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

public static class IO
{
	public static string logPath
	{
		get {
			return Application.dataPath + "/Logs.txt";
		}
	}
	public static string levelDataPath
	{
		get {
			return Application.dataPath + "/LevelsInfo";
		}
	}

	/// <summary>
	/// StreamWriter(path) replaces an existing file, and each string becomes one line.
	/// </summary>
	public static void SaveArrayToTXT(string path, string[] linesToWrite)
	{
		using (TextWriter tw = new StreamWriter(path))
		{
			foreach (var line in linesToWrite)
			{
				tw.WriteLine(line);
			}
		}
	}
	/// <summary>
	/// ReadLines is lazy, so ToArray forces the whole file to be read before returning. A missing
	/// file throws.
	/// </summary>
	public static string[] LoadArrayFromTXT(string path)
	{
		var lines = File.ReadLines(path);
		return lines.ToArray();
	}

	public static void SaveToFile<T>(T toSave) where T : IiOFile
	{
		// FileMode.Create truncates an existing file, so a shorter save leaves no old bytes
		// behind.
		FileMode fileMode = FileMode.Create;
		string serializatonTypeToString = SerializatonTypeToString(toSave.serializationType);
		switch (toSave.serializationType)
		{
			case SerializationType.Xml:
				using (FileStream fileStream = new FileStream(toSave.filePath + serializatonTypeToString, fileMode, FileAccess.Write))
				{
					// The serializer is built for T, the compile-time type, not the runtime type
					// of toSave.
					XmlSerializer serializer = new XmlSerializer(typeof(T));
					serializer.Serialize(fileStream, toSave);
				}
				break;
			case SerializationType.Binary:
				using (FileStream fileStream = new FileStream(toSave.filePath + serializatonTypeToString, fileMode, FileAccess.Write))
				using (XmlDictionaryWriter binaryWriter = XmlDictionaryWriter.CreateBinaryWriter(fileStream))
				{
					DataContractSerializer binarySerializer = new DataContractSerializer(typeof(T));
					binarySerializer.WriteObject(binaryWriter, toSave);
				}
				break;
			case SerializationType.Json:
				// JsonUtility.ToJson writes only the fields Unity can serialize.
				string json = JsonUtility.ToJson(toSave);
				File.WriteAllText(toSave.filePath + serializatonTypeToString, json);
				break;
		}
	}
	/// <summary>
	/// toLoad only supplies the path and the format. The result is a newly deserialized object, and
	/// toLoad itself is not filled in. A format that matches no case is read as XML.
	/// </summary>
	public static T LoadFromFile<T>(T toLoad) where T : IiOFile
    {
		FileMode fileMode = FileMode.Open;
		string serializatonTypeToString = SerializatonTypeToString(toLoad.serializationType);
		switch (toLoad.serializationType) 
        {
            case SerializationType.Binary:
				using (FileStream fileStream = new FileStream(toLoad.filePath + serializatonTypeToString, fileMode, FileAccess.Read))
				using (XmlDictionaryReader binaryReader = XmlDictionaryReader.CreateBinaryReader(fileStream, XmlDictionaryReaderQuotas.Max))
				{
					DataContractSerializer binarySerializer = new DataContractSerializer(typeof(T));
					return (T)binarySerializer.ReadObject(binaryReader);
				}
			case SerializationType.Json:
				var readInfo = File.ReadAllText(toLoad.filePath + serializatonTypeToString);
				return JsonUtility.FromJson<T>(readInfo);
			case SerializationType.Xml:
			default:
				using (FileStream fileStream = new FileStream(toLoad.filePath + serializatonTypeToString, fileMode, FileAccess.Read))
				{
					XmlSerializer serializer = new XmlSerializer(typeof(T));
					return (T)serializer.Deserialize(fileStream);
                }
        }
    }

	/// <summary>
	/// Unknown values fall back to ".xml", which matches the XML default in LoadFromFile. For
	/// example, Binary with filePath "save/player" gives "save/player.dat".
	/// </summary>
	public static string SerializatonTypeToString(SerializationType serializationType)
    {
		
		switch (serializationType)
        {
			case SerializationType.Xml:
				return ".xml";
			case SerializationType.Binary:
				return ".dat";
			case SerializationType.Json:
				return ".json";
			default:
				return ".xml";
        }

	}
}
