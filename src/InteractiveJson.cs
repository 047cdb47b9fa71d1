using System.IO;
using Newtonsoft.Json;

/// <summary>
/// Reads and writes a settings file as JSON.
/// </summary>
public static class InteractiveJson
{
    public static T LoadJson<T>(string path)
    {
        return JsonConvert.DeserializeObject<T>(File.ReadAllText(path));
    }

    public static void SaveJson<T>(T data, string path)
    {
        File.WriteAllText(path, JsonConvert.SerializeObject(data, Formatting.Indented));
    }
}
