/*
 * Persists values in PlayerPrefs as XML text passed through Encryption's DES calls, with helpers
 * to delete a key and to test for one. LoadData returns default(T) when the key is absent.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// 工具管理类 包含数据记录
/// 保存数据 加密 
/// </summary>
public class ToolsManager : MonoBehaviour
{
    public static T LoadData<T>(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            XmlSerializer xs = new XmlSerializer(typeof(T));
            StringReader sr = new StringReader(Encryption.DESDeCode(PlayerPrefs.GetString(key)));
            XmlReaderSettings settings = new XmlReaderSettings();
            // A null resolver keeps the reader from fetching external DTDs or entities while
            // parsing.
            settings.XmlResolver = null;
            XmlReader reader = XmlReader.Create(sr, settings);
            return (T)xs.Deserialize(reader);
        }
        return default(T);
    }

    public static void SaveData<T>(string key, T source)
    {
        XmlSerializer xs = new XmlSerializer(typeof(T));
        StringWriter sw = new StringWriter();
        xs.Serialize(sw, source);
        PlayerPrefs.SetString(key, Encryption.DESEnCode(sw.ToString()));
        // Writes prefs to disk at once instead of waiting for the application to quit.
        PlayerPrefs.Save();
    }

    public static void ClearData(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }

    public static bool IsHaveKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }
}
