using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.LibManObject
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;

    /// <summary>
    /// Serialized object holding one named table of parameter expressions.
    /// </summary>
    [TypeGuid("{21A976B3-7EB8-4F66-8D07-0B988431CC37}")]
    [StorageVersion("3.5.19.0")]
    [DebuggerDisplay("{Name}")]
    public class ParameterTable : GenericObject2
    {
        [DefaultSerialization("Name")]
        [StorageVersion("3.5.19.0")] // Attention! Needed for deserializing GenericObjects in files that contain only a subset of all GenericObjects sitting in the binary file! 
        [DefaultDuplication(DuplicationMethod.Shallow)]
        public string Name { get; set; }

        [DefaultSerialization("Values")]
        [StorageVersion("3.5.19.0")] // Attention! Needed for deserializing GenericObjects in files that contain only a subset of all GenericObjects sitting in the binary file! 
        [DefaultDuplication(DuplicationMethod.Deep)]
        public List<ParameterValue> Values { get; set; }

        public static ParameterTable Create(KeyValuePair<string, Dictionary<string, IExpression>> arg)
        {
            // Values are sorted by name, so keys "b","a" are stored as "a","b". The stored order
            // therefore does not depend on dictionary order.
            return new ParameterTable
                       {
                           Name = arg.Key,
                           Values =
                               new List<ParameterValue>(
                               from x in arg.Value orderby x.Key select ParameterValue.Create(x))
                       };
        }
    }
}
