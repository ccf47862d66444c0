using Deployment.Repository.Metadata;
using Deployment.Repository.Versioning;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Deployment.Repository;

public static class ArtifactBrowseDataHelper
{
    /// <summary>
    /// Always applied to browse data when the caller passes no converters of its own, so localized
    /// names and semantic versions round-trip.
    /// </summary>
    public static readonly JsonConverter[] MinimalRequiredJsonConverters =
    [
        new LocalizedStringTable.Converter(),
        new SemanticVersionConverter()
    ];

    /// <summary>
    /// Returns gzip-compressed UTF-8 JSON positioned at zero; the caller owns and must dispose the
    /// returned stream.
    /// </summary>
    public static Stream Serialize<TKey, TVersion, TArtifactBrowseData>(List<ArtifactBrowseDataCollectionWithSameKey<TKey, TVersion, TArtifactBrowseData>> list, JsonConverter[]? jsonConverters = null) where TArtifactBrowseData : ArtifactBrowseData<TKey, TVersion>
    {
        string json = JsonConvert.SerializeObject(list, Formatting.Indented, jsonConverters ?? MinimalRequiredJsonConverters);

        // Serialize this object as JSON and write the resulting byte sequence into a zip file.
        MemoryStream zipStream = new();
        // leaveOpen is true so disposing the gzip stream flushes the trailer without closing the
        // memory stream being returned.
        using (GZipStream gzip = new(zipStream, CompressionMode.Compress, true))
        {
            gzip.Write(Encoding.UTF8.GetBytes(json));
        }
        // Rewound so the caller reads from the start rather than from the end of the written data.
        zipStream.Position = 0;

        // Return the stream. The caller is responsible for disposing the stream.
        return zipStream;
    }

    /// <summary>
    /// The input stream is left open, since the gzip reader is built with leaveOpen true; the
    /// caller still owns it.
    /// </summary>
    public static List<ArtifactBrowseDataCollectionWithSameKey<TKey, TVersion, TArtifactBrowseData>> Deserialize<TKey, TVersion, TArtifactBrowseData>(Stream stream, JsonConverter[]? jsonConverters = null) where TArtifactBrowseData : ArtifactBrowseData<TKey, TVersion>
    {
        // Decompress the zip file and read the JSON byte sequence into a string.
        string zipJson;
        using (GZipStream gzip = new(stream, CompressionMode.Decompress, true))
        using (StreamReader sr = new(gzip))
        {
            zipJson = sr.ReadToEnd();
        }

        // Deserialize the JSON string into a list of ArtifactBrowseData objects.
        return JsonConvert.DeserializeObject<List<ArtifactBrowseDataCollectionWithSameKey<TKey, TVersion, TArtifactBrowseData>>>(zipJson, jsonConverters ?? MinimalRequiredJsonConverters)!;
    }

    public static JsonConverter[] PrepareJsonConverters(JsonConverter[]? additionalJsonConverters)
    {
        // Null or empty input returns the shared minimal array itself, not a copy.
        if (additionalJsonConverters is null or [])
        {
            return MinimalRequiredJsonConverters;
        }
        
        // The minimal converters come first, so they are tried before any additional converter
        // that handles the same type.
        List<JsonConverter> jsonConverters = [..MinimalRequiredJsonConverters];
        jsonConverters.AddRange(additionalJsonConverters);

        return jsonConverters.ToArray();
    }
}
