// Written from its callers (no part holds it): the monitoring access to a safety application's downloaded code. It
// reads the declarations of every object of the code (MonUtilDeclarationTableReader) and turns a symbolic instance
// path ("App.Prog.x") into the binary path the safety controller monitors: path[0] the generation (the number of
// instance steps; negative where the path ends on a block, not a variable), then the declaration numbers from the
// innermost to the upper-most. Values come with the controller's monitoring tags; PlaceHolder stands for a value not
// (yet) known.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.SafetyEditor.CodeFormat;
using PELTELOR.ElreVia.SafetyEditor.MonUtil.Internal;
using _3S.ElreVia.SafetyEditor.CodeFormat;

namespace PELTELOR.ElreVia.SafetyEditor.MonUtil
{
    public class MonitoringUtil
    {
        /// <summary>The text shown for a value that is not known.</summary>
        public const string PlaceHolder = "???";

        /// <summary>The declarations of each object of the code, by object name.</summary>
        private readonly Dictionary<string, List<MonUtilBinaryPathItem>> _declarations =
            new Dictionary<string, List<MonUtilBinaryPathItem>>(StringComparer.OrdinalIgnoreCase);

        public MonitoringUtil(byte[] abyBinaryApp)
        {
            foreach (byte[] abObject in SafetyCodeReader.SplitCodeIntoSingleObjects(abyBinaryApp))
            {
                SafetyCodeReader scr = new SafetyCodeReader(abObject);
                SafetyMetaInfoReader metaInfoReader = new SafetyMetaInfoReader(scr);
                metaInfoReader.ReadSection();
                SafetyStringTableReader metaStrings = new SafetyStringTableReader(scr, CodeFormatSectionTags.MetaStringTable);
                metaStrings.ReadSection();
                ObjectMetaInfo metaInfo = metaInfoReader.GetMetaInfoObject(metaStrings);
                if (metaInfo.Type == CodeFormatObjectType.App)
                    continue;
                MonUtilStringTableReader strings = new MonUtilStringTableReader(scr);
                strings.ReadSection();
                MonUtilValueTableReader values = new MonUtilValueTableReader(scr);
                values.ReadSection();
                MonUtilDeclarationTableReader declarations = new MonUtilDeclarationTableReader(scr);
                declarations.ReadSection();
                declarations.CreateDeclarations(strings, values, metaInfo.ObjectName);
                _declarations[metaInfo.ObjectName] = declarations.Declarations;
            }
        }

        /// <summary>
        /// The binary path of a symbolic path relative to the application ("App.Prog.x"), or null where a step is not
        /// declared.
        /// </summary>
        public int[] GetBinaryPath(string stRelativePath)
        {
            string[] segments = stRelativePath.Split('.');
            List<int> numbers = new List<int>();
            string stType = null;
            for (int i = 1; i < segments.Length; i++)
            {
                MonUtilBinaryPathItem item = stType == null ? FindInAnyObject(segments[i]) : FindInObject(stType, segments[i]);
                if (item == null)
                    return null;
                numbers.Insert(0, item.DeclarationNumber);
                stType = item.Type;
            }
            if (numbers.Count == 0)
                return null;
            int nGeneration = _declarations.ContainsKey(stType) ? -numbers.Count : numbers.Count;
            numbers.Insert(0, nGeneration);
            return numbers.ToArray();
        }

        private MonUtilBinaryPathItem FindInAnyObject(string stName)
        {
            foreach (KeyValuePair<string, List<MonUtilBinaryPathItem>> pair in _declarations)
            {
                MonUtilBinaryPathItem item = Find(pair.Key, pair.Value, stName);
                if (item != null)
                    return item;
            }
            return null;
        }

        private MonUtilBinaryPathItem FindInObject(string stObjectName, string stName)
        {
            List<MonUtilBinaryPathItem> items;
            return _declarations.TryGetValue(stObjectName, out items) ? Find(stObjectName, items, stName) : null;
        }

        /// <summary>A declaration of the object by its name, written plain or with the object's name in front.</summary>
        private static MonUtilBinaryPathItem Find(string stObjectName, List<MonUtilBinaryPathItem> items, string stName)
        {
            string stQualified = stObjectName + "." + stName;
            return items.Find(item => string.Equals(item.Name, stName, StringComparison.OrdinalIgnoreCase)
                || string.Equals(item.Name, stQualified, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The value the controller's tag brings for the device; the placeholder where it brings none.</summary>
        public static object GetMonitoringValue(string stDeviceName, ulong ulCurrentCycle, IAddressInfo registeredAddress, IAddressInfo address, ISafetyMonitoringTag tag)
        {
            if (tag == null || tag.Value == null || !string.Equals(tag.Device, stDeviceName, StringComparison.OrdinalIgnoreCase))
                return PlaceHolder;
            return tag.Value;
        }
    }
}
