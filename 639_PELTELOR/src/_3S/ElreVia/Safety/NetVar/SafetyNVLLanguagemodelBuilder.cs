namespace _3S.ElreVia.Safety.NetVar
{
	using System;
	using System.Text;

	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Objects;
	using _3S.ElreVia.SafetyEditor.CodeFormat;
	using _3S.ElreVia.SafetyEditor;
	using System.Diagnostics;
	using System.Xml;
	using System.IO;
	using PELTELOR.ElreVia.ApplicationObject;

	/// <summary>
	/// This class builds the complete language model for either a SafeSender or a SafeReceiver
	/// within the respective StandardApplication of the logical object.
	/// </summary>
	public static class SafetyNVLLanguagemodelBuilder
	{
		/// <summary>
		/// Returns the complete language model for a either a SafeSender or a SafeReceiver
		/// within the respective StandardApplication of the logical object.
		/// </summary>
		/// <param name="mo">Contains the given IMetaObject, either a SafeSender or a SafeReceiver.</param>
		/// <param name="declarationSnippet">Contains the declaration snippet to be inserted between the language-model tag and the global-interface tag.</param>
		/// <param name="typeAndName">Contains the type and name of the read- or write global resp. the global value table and value list.</param>
		/// <returns></returns>
		public static string GetLanguageModel(IMetaObject mo, string declarationSnippet, Tuple<string, string> typeAndName)
		{
			if (mo == null)
				throw new SafetyException(StringsSafety.InternalErrorOccured);

			Guid parentID = Guid.Empty;
			Guid plcLogicObjectGuid = Guid.Empty;
			// Only a safety application parent is written as application-id; any other parent
			// leaves the attribute out.
			if (mo.ParentObjectGuid != Guid.Empty)
			{
				IMetaObject parentObject = APEnvironment.ObjectMgr.GetObjectToRead(mo.ProjectHandle, mo.ParentObjectGuid);
				Debug.Assert(parentObject != null);
				if (parentObject.Object is ISafetyApplicationObject)
				{
					parentID = parentObject.ObjectGuid;
				}
			}
			StringWriter strWriter = new StringWriter();
			XmlTextWriter writer = new XmlTextWriter(strWriter);

			writer.WriteStartElement("language-model");

			if (parentID != Guid.Empty)
				writer.WriteAttributeString("application-id", parentID.ToString());
			// plcLogicObjectGuid is never assigned above, so this attribute is not written.
			if (plcLogicObjectGuid != Guid.Empty)
				writer.WriteAttributeString("plclogic-id", plcLogicObjectGuid.ToString());

			writer.WriteStartElement("global-interface");
			writer.WriteAttributeString("id", XmlConvert.ToString(mo.ObjectGuid));
			writer.WriteAttributeString("name", mo.Name);

			StringBuilder sb = new StringBuilder();
			// The attribute lines and the snippet are written only when a snippet is given, and
			// they must come before the VAR_GLOBAL block they apply to.
			if (declarationSnippet != null)
			{
				String bodyAttrib = String.Format("attribute '{0}' := '{1}'",
					CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG,
					1073741824);
				sb.Append("{" + bodyAttrib + "}\r\n");
				String hiddenAttrib = String.Format("attribute '{0}'",
					CompileAttributes.ATTRIBUTE_GLOBAL_INIT_SLOT);
				sb.Append("{" + hiddenAttrib + "}\r\n");
				String unqualAccess = String.Format("attribute '{0}'",
					NVLConstants.ATTRIBUTE_UNQUALIFIED_ACCESS);
				sb.Append("{" + unqualAccess + "}\r\n");
				sb.AppendFormat("{0}\r\n", declarationSnippet);
			}
			sb.Append(new SafetyScope2(ScopeBase2.VAR_GLOBAL) + "\r\n");
			// Item2 is the variable name and Item1 its type, giving a line such as "name : type;".
			sb.Append("\t" + typeAndName.Item2 + " : " + typeAndName.Item1 + ";\r\n");
			sb.Append("END_VAR\r\n");

			writer.WriteElementString("interface", sb.ToString());

			writer.WriteEndElement();
			writer.WriteEndElement();
			// Closing the writer flushes the pending output, so this has to happen before the
			// StringWriter text is read.
			writer.Close();
			return strWriter.ToString();

		}
	}
}
