using System.IO;
using LitJson;
using UnityEngine;

/// <summary>
/// Saved game values, kept as LitJson text in one file under Application.persistentDataPath; Save
/// writes them all, and Load reads back what the last Save wrote.
/// </summary>
public class GameData
{
    private static JsonData data = new JsonData();

    private static string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, "GameData.json"); }
    }

    public static void Load()
    {
        data = File.Exists(FilePath) ? JsonMapper.ToObject(File.ReadAllText(FilePath)) : new JsonData();
    }

    public static void Save()
    {
        File.WriteAllText(FilePath, data.ToJson());
    }

    public static T Get<T>(string key, T defaultValue)
    {
        return data.ContainsKey(key) ? JsonMapper.ToObject<T>(data[key].ToJson()) : defaultValue;
    }

    public static void Set<T>(string key, T value)
    {
        data[key] = JsonMapper.ToObject(JsonMapper.ToJson(value));
    }

    public static int GetInt(string key, int defaultValue)
    {
        return data.ContainsKey(key) ? (int)data[key] : defaultValue;
    }

    public static void SetInt(string key, int value)
    {
        data[key] = value;
    }

    public static bool GetBool(string key, bool defaultValue)
    {
        return data.ContainsKey(key) ? (bool)data[key] : defaultValue;
    }
}
