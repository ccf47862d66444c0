using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration;
using System.Xml;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    /// <summary>
    /// Generator for code of enumeration of all IDs of alarm classes 
    /// which are used by blocks of an AlarmConfiguration.
    /// </summary>
    internal sealed class AlarmClassInternalEnumGenerator : AbstractEnumGenerator
    {
        /// <summary>
        /// IDs of alarm classes used for an AlarmConfiguration.
        /// </summary>
        private readonly IAlarmClassObject[] _alarmClasses;

        /// <summary>
        /// Array of strings where the index of a member of this array represents
        /// the same index in the array of used alarm classes. Each member holds the
        /// namespace of the corresponding alarm class, with nested namespaces
        /// separated by '.', or is empty if the alarm class has no namespace.
        /// </summary>
        private readonly string[] _usedAlarmClassesNamespaces;

        /// <summary>
        /// Constructor to configure the generator with needed inputs.
        /// </summary>
        internal AlarmClassInternalEnumGenerator(AlarmConfigurationHelperFBsContext context, IAlarmClassObject[] alarmClasses, string[] usedAlarmClassesNamespaces) : base(context)
        {
            _alarmClasses = alarmClasses;
            // Must be index-aligned with the alarm class array and at least as long;
            // AddAlarmClassesToEnum reads it without a bounds check.
            _usedAlarmClassesNamespaces = usedAlarmClassesNamespaces;
        }

        private AlarmConfigurationHelperFBsContext Context
        {
            get {   return (AlarmConfigurationHelperFBsContext)_context;  }
        }

        internal string EnumName
        {
            get { return "Alm_AlarmConfiguration_Alarmclass_InternalIDs"; }
        }

        /// <summary>
        /// Returns the name to use for the alarm class in the corresponding enum
        /// (of alarm classes). The name is taken from the name of the meta object.
        /// If the passed index is less than the array size of alarm class namespaces
        /// and the corresponding namespace of the alarm class is not empty then the
        /// returned member name contains the namespace for the alarm class.
        /// </summary>
        /// <param name="alarmClass">Alarm Class for which to get the name to use in the enum</param>
        /// <param name="iIndex">Index of the alarm class instance in the array of passed alarm classes</param>
        /// <returns>Name to use in the enum</returns>
        internal string GetEnumMemberName(IAlarmClassObject alarmClass, int iIndex)
        {
            // The length check lets a shorter namespace array fall back to the plain name here.
            if ((iIndex < _usedAlarmClassesNamespaces.Length) &&
                !(string.IsNullOrWhiteSpace(_usedAlarmClassesNamespaces[iIndex])))
            {
                // if a namespace for the current alarm class is provided,
                // construct the member name as
                // ID_nsx_ny_nsz_AlarmClassName
                string namespaceUnderscores = _usedAlarmClassesNamespaces[iIndex].Replace('.', '_');
                // Dots become underscores because member names cannot hold dots, e.g. "A.B" and
                // class "C" give "ID_A_B_C".
                return $"ID_{namespaceUnderscores}_{alarmClass.MetaObject.Name}";
            }
            else
            {
                return $"ID_{alarmClass.MetaObject.Name}";
            }
        }

        /// <summary>
        /// The enumeration declaration of all alarm class IDs, used for an AlarmConfiguration object.
        /// </summary>
        private string EnumDeclaration
        {
            get
            {
                StringBuilder sb = new StringBuilder();

                // The GUID passed here is the same one on the TypeGuid of the class input
                // assistant provider.
                sb.AppendLine($"{Context.CommonAttributes}" +
                    "{attribute 'qualified_only'}\r\n" +
                    $"{GetEnumIdentifyingAttribute("57FD3019-C8EE-47A1-8E78-A63528DEB35F")}\r\n" +
                    $"TYPE {EnumName}:\r\n(");

                bool enumMemberAdded = false;
                if (_alarmClasses != null)
                {
                    enumMemberAdded = AddAlarmClassesToEnum(sb, enumMemberAdded);
                }

                if (!enumMemberAdded)
                {
                    sb.AppendLine("ID_NoAlarmClasses");
                }

                sb.AppendLine("\r\n) UDINT;\r\nEND_TYPE");
                return sb.ToString();
            }
        }

        /// <summary>
        /// Returns true if at least one member was appended, otherwise the value passed in.
        /// </summary>
        private bool AddAlarmClassesToEnum(StringBuilder sb, bool bEnumMemberAdded)
        {
            // use mapping which must have been setup before
            Dictionary<string, int> dictAlarmClassMapping = Context.AlarmConfig.AlarmInstanceManager?.AlarmClassIdMapping;

            //members of enumeration must have unique name and unique value
            //used dictionary to ensure that alarm class is not added
            //more than one time to prevent compiler/runtime errors
            Dictionary<uint, object> addedMembers = new Dictionary<uint, object>();
            for (int index = 0; index < _alarmClasses.Length; index++)
            {
                // Entries that are not IAlarmClassObject2 are skipped, since only that interface
                // exposes InternalID.
                if (_alarmClasses[index] is IAlarmClassObject2 alarmClass2)
                {
                    // Despite the variable name, this starts as the class name and becomes the
                    // qualified lookup key, e.g. "A.B.C".
                    string namespaceName = _alarmClasses[index].MetaObject.Name;
                    // if an alarm class is defined within a namespace
                    // then for the lookup of its ID the namespace
                    // of the alarm class must be considered
                    if (!string.IsNullOrEmpty(_usedAlarmClassesNamespaces[index]))
                    {
                        namespaceName = $"{_usedAlarmClassesNamespaces[index]}.{namespaceName}";
                    }

                    // now use the current InternalID from the alarm class object
                    // for the enum
                    uint internalID = alarmClass2.InternalID;
                    // in case the current alarm class is a project alarm class use
                    // its ID from the dictionary
                    if (_alarmClasses[index].MetaObject.ParentObjectGuid == Guid.Empty && dictAlarmClassMapping != null && (dictAlarmClassMapping.ContainsKey(namespaceName) == true))
                    {
                        // The mapped int is cast to uint unchecked, so a negative value would turn
                        // into a large ID.
                        internalID = (uint) dictAlarmClassMapping[namespaceName];
                    }

                    // Deduplication is by final ID, so two classes mapped to the same ID keep only
                    // the first one's name.
                    if (addedMembers.ContainsKey(internalID) == false)
                    {
                        //remember not to add enum member twice
                        addedMembers.Add(internalID, null);

                        //add a comma to enum only if there is at least one other enum member inserted yet
                        if (bEnumMemberAdded)
                        {
                            // The comma goes at the end of the previous line, e.g. "ID_A := 1,"
                            // then "ID_B := 2".
                            sb.AppendLine(",");
                        }

                        string enumMemberName = GetEnumMemberName(_alarmClasses[index], index);
                        // Append without line break; the closing AppendLine in EnumDeclaration
                        // ends the last member.
                        sb.Append($"{enumMemberName} := {internalID}");
                        bEnumMemberAdded = true;
                    }
                }
            }

            return bEnumMemberAdded;
        }

        /// <summary>
        /// Creates the code of the enumeration containing the defined alarm class IDs.
        /// </summary>
        /// <param name="codeTables">is always null for this generator</param>
        /// <returns>Code containing the enum declaration of all used alarm classes</returns>
        internal string GenerateCode(List<List<string>> codeTables)
        {
            // create xml-code
            StringWriter builder = null;
            XmlTextWriter w = null;

            try
            {
                builder = new StringWriter();
                w = new XmlTextWriter(builder);
                w.WriteStartElement("data-type");
                //enum for Alarm Class IDs
                w.WriteAttributeString("id", Context.AlarmConfig.LanguageModelData.AlarmclassInternalIDEnumGuid.ToString());
                w.WriteAttributeString("name", EnumName);
                w.WriteStartElement("interface");
                w.WriteString(Utils.AttributeHide);
                // WriteRaw inserts the declaration unescaped inside the interface element.
                w.WriteRaw(EnumDeclaration);
                w.WriteEndElement();
                w.WriteEndElement();
            }
            finally
            {
                if (w != null)
                {
                    // Closing flushes the open end tags before the string is read.
                    w.Close();
                }

                if (builder != null)
                {
                    builder.Close();
                }
            }

            // return xml string
            return builder.ToString();
        }
    }
}
