/*
 * Carries, as public fields with no behaviour, the inputs one archive extraction step needs: the
 * zip entry and its name, the selected items, the callback, the notify handler, the path and
 * additional-file maps, and an optional signature entry.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ProjectArchive
{
    internal class ExtractParameters
    {
        public string EntryName;
        public StatefulCategoryManager StatefulArchiveCategories;
        public IEnumerable<IProjectArchiveItem> Items;
        public IProgressCallback Callback;
        public ZipArchiveEntry Entry;
        public IExtractProjectArchiveNotifyHandler NotifyHandler;
        public Dictionary<String, String> Paths;
        public LDictionary<Guid, LList<String>> FinishProtocol;
        public ZipArchiveEntry EntrySignatureFile;
        public Boolean ExtractSignatureFile;
        public IDictionary<String, String> AdditionalFiles;
    }
}
