/*
 * Holds per-culture values and resolves a requested culture by walking up its parent cultures,
 * then falling back to the invariant entry. LocalizedStringTable maps cultures to strings and
 * serializes, through its nested Converter, as a plain culture-to-string JSON object.
 * LocalizedStreamTable takes such a table whose values are paths inside a zip archive and reads
 * each path's entry into memory when it is constructed. Later opens then serve new streams over
 * those bytes without touching the archive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Globalization;
using System.IO;
using System.IO.Abstractions;
using System.IO.Compression;

using Newtonsoft.Json;

using Deployment.Common;

namespace Deployment.Repository.Metadata
{
    // binary localized
    public class LocalizedStreamTable
    {
        /// <summary>
        /// Entry bytes per culture, filled once in the constructor; the archive itself is not kept.
        /// </summary>
        private readonly Dictionary<CultureInfo, byte[]> _data;
        private readonly IFileSystem _fileSystem;

        public LocalizedStreamTable(ZipArchive archive, LocalizedStringTable paths, IFileSystem fileSystem)
        {
            if (paths == null) throw new ArgumentNullException(nameof(paths));
            _fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));

            _data = paths.GetDefinedLanguages().ToDictionary(language => language, language =>
            {
                var path = paths.GetLocalized(language);
                // Every defined language is read eagerly here, so the archive only has to be open
                // during construction.
                var entry = archive.SafeGetEntry(path);

                using var stream = entry.Open();
                using var copy = new TemporaryStream(_fileSystem);
                stream.CopyTo(copy);

                return copy.ToArray();
            });
        }

        public IEnumerable<CultureInfo> GetDefinedLanguages() => _data.Keys;

        public Stream OpenNeutral() => OpenLocalized(CultureInfo.InvariantCulture);
        public Stream OpenLocalized() => OpenLocalized(Thread.CurrentThread.CurrentUICulture);
        public Stream OpenLocalized(CultureInfo language)
        {
            // Same lookup as LocalizedStringTable.GetLocalized. For example, de-AT tries de-AT,
            // then de, then stops because the parent of a neutral culture is the invariant
            // culture, and the invariant entry is used.
            while (language != null && language != CultureInfo.InvariantCulture)
            {
                if (_data.TryGetValue(language, out var content))
                    return new TemporaryStream(content, _fileSystem);

                // Use parent culture, if applicable
                language = language.Parent;
            }

            _data.TryGetValue(CultureInfo.InvariantCulture, out var content2);
            return new TemporaryStream(content2, _fileSystem);
        }
    }

    // text localized
    public class LocalizedStringTable
    {
        private readonly Dictionary<CultureInfo, string> _strings;

        public LocalizedStringTable(Dictionary<CultureInfo, string> strings)
        {
            _strings = strings ?? throw new ArgumentNullException(nameof(strings));
        }

        // Neutral string table
        public LocalizedStringTable(string s)
        {
            // The single entry is keyed by the invariant culture, so every culture lookup resolves
            // to s.
            _strings = new Dictionary<CultureInfo, string>() { { CultureInfo.InvariantCulture, s } };
        }

        public string Neutral => GetLocalized(CultureInfo.InvariantCulture)!;
        /// <summary>
        /// Resolved against the current thread's UI culture; the ! only affects compiler null
        /// checks, so a table with no match and no invariant entry yields null here.
        /// </summary>
        public string Localized => GetLocalized(Thread.CurrentThread.CurrentUICulture)!;

        public IEnumerable<CultureInfo> GetDefinedLanguages() => _strings.Keys;

        public string? GetLocalized(CultureInfo language)
        {
            // e.g. if language is fr-CA, will match fr-CA (if defined), then fr (if defined), then neutral (if defined), then null
            while (language != null && language != CultureInfo.InvariantCulture)
            {
                if (_strings.TryGetValue(language, out var s))
                    return s;

                // Use parent culture, if applicable
                language = language.Parent;
            }

            _strings.TryGetValue(CultureInfo.InvariantCulture, out var s2);
            return s2;
        }

        public class Converter : JsonConverter<LocalizedStringTable>
        {
            public override void WriteJson(JsonWriter writer, LocalizedStringTable? value, JsonSerializer serializer)
            {
                serializer.Serialize(writer, value!._strings);
            }

            /// <summary>
            /// A JSON null yields a null table rather than an empty one.
            /// </summary>
            public override LocalizedStringTable? ReadJson(JsonReader reader, Type objectType, LocalizedStringTable? existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                var a = serializer.Deserialize<Dictionary<CultureInfo, string>>(reader);
                return a != null ? new LocalizedStringTable(a) : null;
            }
        }
    }
}
