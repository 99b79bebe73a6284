using System.IO;

/// <summary>
/// JSON text of objects, with the member rules of the project's JsonSerializer (public fields and
/// [SerializeField] fields, as the engine's serializer takes them).
/// </summary>
public static class JSONExtension
{
    /// <summary>
    /// The object read from JSON text.
    /// </summary>
    public static T FromJsonString<T>(string json)
    {
        return (T)JsonSerializer.FromJson(json, typeof(T));
    }

    /// <summary>
    /// The object read from the JSON file at path.
    /// </summary>
    public static T FromJson<T>(this string path)
    {
        return FromJsonString<T>(File.ReadAllText(path));
    }

    /// <summary>
    /// The object as indented JSON, for files people read and edit.
    /// </summary>
    public static string ToJsonPretty(this object o)
    {
        return Newtonsoft.Json.Linq.JToken.Parse(JsonSerializer.ToJson(o)).ToString(Newtonsoft.Json.Formatting.Indented);
    }
}
