using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration;
using System.Xml;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
	/// <summary>
	/// Generator for code of enumeration of all IDs of alarm groups 
	/// which are used by an AlarmConfiguration.
	/// </summary>
	internal sealed class AlarmGroupInternalEnumGenerator : AbstractEnumGenerator
	{
        /// <summary>
        /// IDs of alarm groups used for an AlarmConfiguration.
        /// </summary>
        private readonly AlarmGroupObject[] _alarmGroups;

        /// <summary>
        /// Constructor to configure the generator with needed inputs.
        /// </summary>
        internal AlarmGroupInternalEnumGenerator(AlarmConfigurationHelperFBsContext context, AlarmGroupObject[] alarmGroups) : base(context)
		{
            // The array is kept by reference, not copied; null is allowed and yields the
            // placeholder member.
            _alarmGroups = alarmGroups;
        }

		private AlarmConfigurationHelperFBsContext Context
		{
			// The cast only holds because the constructor accepts nothing but an
			// AlarmConfigurationHelperFBsContext for the base context.
			get { return (AlarmConfigurationHelperFBsContext)_context;	}
		}

		internal string EnumName
		{
            // This name is also written as the data-type name attribute, so the declaration and
            // its XML wrapper always agree.
            get { return "Alm_AlarmConfiguration_Alarmgroup_InternalIDs"; }
        }

        /// <summary>
        /// Returns the name to use for the alarm group in the corresponding enum
        /// (of alarm groups). The name is taken from the name of the meta object.
        /// </summary>
        /// <param name="alarmGroup">Alarm Group for which to get the name to use in the enum</param>
        /// <returns>Name to use in the enum</returns>
        internal string GetEnumMemberName(IAlarmGroupObject alarmGroup)
        {
            // Member names come straight from the meta object name, so two groups with the same
            // name but different IDs would both be emitted under one name.
            return $"ID_{alarmGroup.MetaObject.Name}";
        }

        /// <summary>
        /// The enumeration declaration of all alarm group IDs, used for an AlarmConfiguration object.
        /// </summary>
        private string EnumDeclaration
        {
            get
            {
                StringBuilder sb = new StringBuilder();

                // The GUID passed here is the same one on the TypeGuid of the group input
                // assistant provider, which ties the enum to that provider.
                sb.AppendLine($"{Context.CommonAttributes}" +
                    "{attribute 'qualified_only'}\r\n" +
                    $"{GetEnumIdentifyingAttribute("0D8627CB-D7F3-46D3-B633-AB5D4B0C47E6")}\r\n" +
                    $"TYPE {EnumName}:\r\n(");
                bool enumMemberAdded = false;

                if (_alarmGroups != null)
                {
                    //members of enumeration must have unique name and unique value
                    //used dictionary to ensure that alarm group is not added
                    //more than one time to prevent compiler/runtime errors
                    Dictionary<uint, object> addedMembers = new Dictionary<uint, object>();
                    for (int index = 0; index < _alarmGroups.Length; index++)
                    {
                        if (addedMembers.ContainsKey(_alarmGroups[index].InternalID) == false)
                        {
                            //remember not to add enum member twice
                            addedMembers.Add(_alarmGroups[index].InternalID, null);

                            //add a comma to enum only if there is at least one other enum member inserted yet
                            if (0 < index)
                            {
                                sb.Append(",");
                            }

                            // Each member ends with a line break, so the next comma starts the
                            // following line, e.g. "ID_A := 5" then ",ID_B := 7".
                            sb.AppendLine($"{GetEnumMemberName(_alarmGroups[index])} := {_alarmGroups[index].InternalID}");
                            enumMemberAdded = true;
                        }
                    }
                }

                // An enum needs at least one member; this also covers a non-null array that is
                // empty.
                if (!enumMemberAdded)
                {
                    sb.AppendLine("ID_NoAlarmGroups");
                }

                // The members are typed UDINT, which fits the uint InternalID values without loss.
                sb.AppendLine("\r\n) UDINT;\r\nEND_TYPE");
                return sb.ToString();
            }
        }

        /// <summary>
        /// Creates the code of the enumeration containing the defined alarm group IDs.
        /// </summary>
        /// <param name="codeTables">is always null for this generator</param>
        /// <returns>Code containing the enum declaration of all used alarm groups</returns>
        internal string GenerateCode(List<List<string>> codeTables)
        {
            // create xml-code
            StringWriter builder = null;
            XmlTextWriter w = null;

            try
            {
                builder = new StringWriter();
                // The declaration is written raw below, so it must not hold characters that break
                // the surrounding XML.
                w = new XmlTextWriter(builder);
                w.WriteStartElement("data-type");
                //enum for Alarm Group IDs
                w.WriteAttributeString("id", Context.AlarmConfig.LanguageModelData.AlarmgroupInternalIDEnumGuid.ToString());
                w.WriteAttributeString("name", EnumName);
                w.WriteStartElement("interface");
                w.WriteString(Utils.AttributeHide);
                // WriteRaw inserts the text unescaped; WriteString above escapes its text.
                w.WriteRaw(EnumDeclaration);
                w.WriteEndElement();
                w.WriteEndElement();
            }
            finally
            {
                if (w != null)
                {
                    // Closing the writer also flushes pending end tags into the StringWriter
                    // before it is read.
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
