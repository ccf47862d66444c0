/*
 * Archivable holder for one option value. OptionItem wraps a package's Value markup with
 * BuildObjectXml, deserializes the result and reads the object back through Value.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.PackageManagement
{
    [TypeGuid("{2FDDFEC6-4EB4-44c5-A7FF-52DC3553745E}")]
    [StorageVersion("3.4.3.0")]
    internal class OptionValue : GenericObject2
    {
        [DefaultSerialization("Value")]
        [StorageVersion("3.4.3.0")]
        private object _value;

        public object Value
        {
            get { return _value; }
        }

        #region build xml
        /// <summary>
        /// The Type attribute carries the same GUID as this class's TypeGuid attribute. The inner
        /// markup is placed between the tags unchanged, and each of the three parts ends with a
        /// line break.
        /// </summary>
        public static string BuildObjectXml(string stInnerXml)
        {
            StringBuilder xmlBuilder = new StringBuilder();
            xmlBuilder.AppendLine("<Single Type=\"{2FDDFEC6-4EB4-44c5-A7FF-52DC3553745E}\" Method=\"IArchivable\">");
            xmlBuilder.AppendLine(stInnerXml);
            xmlBuilder.AppendLine("</Single>");
            return xmlBuilder.ToString();
        }
        #endregion

        #region constructors...
        public OptionValue()
        {
        }
        #endregion
    }
}
