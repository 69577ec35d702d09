/*
 * Builds test databases on disk and returns the location info that DatabaseAccess loads from.
 * WriteDatabase writes a Catalogue.dxb JSON holding a DBTimestamp status, the given files and no
 * luminaires. Next to it, it writes a SearchTable.json listing one article per tuple. File builds
 * an anonymous file entry whose strings become UTF-8 bytes.
 */
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Dial.PlugIns.Models;

namespace Dial.PlugIns.Standard.Offline.Tests;

internal static class TestData
{
    /// <summary>
    /// Null properties are left out of the JSON, so a file without a reduced image has no
    /// ReducedContent key at all.
    /// </summary>
    private static readonly JsonSerializerOptions Options = new() { DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull };

    /// <summary>Writes Catalogue.dxb and its search table into root/name; articles get Number "N" + NodeId.</summary>
    public static SearchTableLocationInformation WriteDatabase(string root, string name, string timestamp, object[] files,
        params (int NodeId, string Region)[] articles)
    {
        var dir = Directory.CreateDirectory(Path.Combine(root, name)).FullName;
        Write(Path.Combine(dir, "Catalogue.dxb"),
            new { Status = new { DBTimestamp = timestamp }, Files = files, Luminaires = Array.Empty<object>() });
        var table = Path.Combine(dir, "SearchTable.json");
        // Each article gets Picture 0 and exactly one region, the one given in its tuple.
        Write(table, new
        {
            Database = new { InternalName = name, Label = name },
            Articles = articles.Select(a => new { a.NodeId, Name = "L" + a.NodeId, Number = "N" + a.NodeId, Picture = 0, Regions = new[] { a.Region } })
        });
        return new SearchTableLocationInformation { SearchTablePath = table, DatabaseInternalName = name, DatabaseLabel = name };
    }

    public static object File(int nodeId, string content, string reduced = null) => new
    {
        NodeId = nodeId,
        BinaryContent = Encoding.UTF8.GetBytes(content),
        ReducedContent = reduced == null ? null : Encoding.UTF8.GetBytes(reduced)
    };

    private static void Write(string path, object value) =>
        System.IO.File.WriteAllBytes(path, JsonSerializer.SerializeToUtf8Bytes(value, Options));
}
