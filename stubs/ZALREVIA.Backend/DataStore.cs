// Stand-in state: each Data/NAME.json file is loaded once at start and then changed in memory only.
using System.Text.Json.Nodes;

namespace ZALREVIA.Backend;

public class DataStore
{
    readonly Dictionary<string, JsonNode> parts = new();

    /// <summary>
    /// One lock for every change, so a request sees another's change whole or not at all.
    /// </summary>
    public object Sync { get; } = new();

    public static DataStore Load(string folder)
    {
        var store = new DataStore();
        foreach (var file in Directory.GetFiles(folder, "*.json"))
            store.parts[Path.GetFileNameWithoutExtension(file)] = JsonNode.Parse(File.ReadAllText(file));
        return store;
    }

    /// <summary>
    /// The seeded document of Data/NAME.json.
    /// </summary>
    public JsonNode this[string name] => parts[name];
}
