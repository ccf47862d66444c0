using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.LibManObject
{
    using System.Diagnostics;

    /// <summary>
    /// One named parameter expression inside a ParameterTable.
    /// </summary>
    [TypeGuid("{91D8A082-920C-473C-B38B-E5DFB9D7AE4C}")]
    [StorageVersion("3.5.19.0")]
    [DebuggerDisplay("{Name}, Value:{Value}")]
    public class ParameterValue : GenericObject2
    {
        [DefaultSerialization("Name")]
        [StorageVersion("3.5.19.0")] // Attention! Needed for deserializing GenericObjects in files that contain only a subset of all GenericObjects sitting in the binary file! 
        [DefaultDuplication(DuplicationMethod.Shallow)]
        public string Name { get; set; }

        /// <summary>
        /// The serialization name "Values" differs from the property name. It must be kept as is so
        /// that stored data still maps to this property.
        /// </summary>
        [DefaultSerialization("Values")]
        [StorageVersion("3.5.19.0")] // Attention! Needed for deserializing GenericObjects in files that contain only a subset of all GenericObjects sitting in the binary file! 
        [DefaultDuplication(DuplicationMethod.Shallow)]
        public IExpression Value { get; set; }

        public static ParameterValue Create(System.Collections.Generic.KeyValuePair<string, IExpression> arg)
        {
            return new ParameterValue { Name = arg.Key, Value = arg.Value };
        }
    }
}
