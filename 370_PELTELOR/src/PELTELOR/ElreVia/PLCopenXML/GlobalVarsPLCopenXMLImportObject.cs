/*
 * Reads one PLCopenXML global-variable-list element and adds it to the project as a variable-list
 * object. The constructor fixes the name and wraps each property data element as a child. Import
 * then takes the declaration text from the first source that gives any: a plain-text interface,
 * then a mixed-attributes list carried in add data, then the element's own variables. The extern
 * flag from that reading picks the object kind. A parameterlist attribute marks the result as a
 * parameter list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.Core.Platform;
using PELTELOR.ElreVia.Core.Build;

using ELREVIA.PLCopenXMLCommon;

using System.Security.Policy;
using PELTELOR.ElreVia.Compiler2.Tasks;
using System.Linq;


namespace PELTELOR.ElreVia.PLCopenXML
{
	internal class GlobalVarsPLCopenXMLImportObject : AbstractPLCopenXMLImportObject
	{
		#region Fields

		private string _stName;
		private IPLCopenXMLImportObject[] _children;

		#endregion

		#region Constructor

		internal GlobalVarsPLCopenXMLImportObject(IPLCopenXMLImportObject parent, XmlElement rootElement)
			: base(parent, rootElement)
		{
			_stName = rootElement.GetAttribute("name");
			// An absent or empty name becomes "GVL_" plus the non-negative hash of a fresh GUID in
			// invariant digits, for example "GVL_184467329", so Name is never empty.
			if (string.IsNullOrEmpty(_stName))
				_stName = "GVL_" + Math.Abs(Guid.NewGuid().GetHashCode()).ToString(NumberFormatInfo.InvariantInfo);

			LList<IPLCopenXMLImportObject> children = new LList<IPLCopenXMLImportObject>();
			// Each property data element becomes a child that is imported as a regular property,
			// not as an interface property.
			foreach (XmlElement element in TextObjectHelper.GetPPXDataElements(rootElement, "/property"))
				children.Add(new PropertyPLCopenXMLImportObject(this, element, false));

			_children = children.ToArray();
		}

		#endregion

		#region IPLCopenXMLImportObject Members

		public override IPLCopenXMLImportObject[] Children
		{
			get
			{
				return _children;
			}
		}

		public override PLCopenXMLObjectType Type
		{
			get
			{
				return PLCopenXMLObjectType.GlobalVars;
			}
		}

		public override string Name
		{
			get { return _stName; }
		}

		public override Guid Import(int nProjectHandle, Guid parentObjectGuid, IPLCopenXMLImportReporter reporter)
		{
			bool bExtern;
			string stVarList = GetInterfaceAsPlainText(this.RootElement, true, out bExtern);
			if (stVarList == null)
			{
				// Without plain text, a mixed-attributes list in add data comes first. Each of its
				// globalVars elements becomes its own VAR_GLOBAL...END_VAR block, and blank lines
				// separate the blocks.
				XmlElement attributesList = this.GetMixedAttributesVariableList(reporter);
				if (attributesList != null)
				{
					LStringBuilder text = new LStringBuilder();
					foreach (XmlNode node in attributesList.ChildNodes)
					{
						if (node.NodeType == XmlNodeType.Element)
						{
							if (node.Name == "globalVars")
							{
								IData[] dataUsage = new IData[0];
								string tmp = ReadPPXVarList(node as XmlElement, "VAR_GLOBAL", "END_VAR", false, out bExtern, out dataUsage, reporter);
								text.Append(tmp + "\r\n\r\n");
							}
						}
					}

					stVarList = text.ToString();
					// Text built from the mixed list always gives an ordinary list, whatever
					// extern flag the last block reported.
					bExtern = false;

				}
				else
				{
					IData[] dataUsage = new IData[0];
					stVarList = ReadPPXVarList(this.RootElement, "VAR_GLOBAL", "END_VAR", false, out bExtern, out dataUsage, reporter);
				}
			}

			IBuildProperty bp = GetBuildProperty(RootElement, true, reporter);
			IObjectProperty secure2ELCWriteProp = GetSIL2EVLObjectProperty(RootElement, reporter);

			IGVLObject gvlObj;
			// An extern declaration creates a persistent-variables object instead of an ordinary
			// list. Both kinds receive the same declaration text.
			if (!bExtern)
				gvlObj = APEnvironment.CreateGVLObject();
			else
			{
				IGVLObject staticGvl = APEnvironment.CreateVarPersistentObject();
				gvlObj = staticGvl;
			}
			((ITextVarDeclObject)gvlObj.Interface).TextDocument.Text = stVarList;

			string stValue;
			// Only the presence of the parameterlist key counts, not its value. The flag is set
			// only when the created object implements IGVLObject3.
			if (Attributes.TryGetValue("parameterlist", out stValue))
				if (gvlObj is IGVLObject3)
					(gvlObj as IGVLObject3).ParameterList = true;

			ReadCustomerAddData(this.RootElement["addData"], gvlObj, PLCopenXMLObjectType.GlobalVars, reporter);

			return AddObject(nProjectHandle, parentObjectGuid, this.Name, gvlObj, new IObjectProperty[] { bp, secure2ELCWriteProp }, reporter);
		}

		/// <summary>
		/// Looks through the element's add data for the first entry whose name matches the
		/// mixed-attributes identifier, ignoring case, and returns that content's MixedAttrsVarList
		/// root. It returns null when there is no add data, no match, no content or no such root.
		/// </summary>
		[SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
		protected XmlElement GetMixedAttributesVariableList(IPLCopenXMLImportReporter reporter)
		{
			XmlElement attributesList = null;

			// get attributes
			IData[] vars = GetAddData(this.RootElement["addData"], reporter);
			if (vars != null && vars.Length > 0)
			{
				foreach (IData element in vars)
				{
					if (element.Name != null && element.Name.Equals("http://www.ixdetor.com/plcopenxml/mixedattrsvarlist", StringComparison.OrdinalIgnoreCase))
					{
						XmlDocument doc = element.Content;
						if (doc == null) break;
						attributesList = doc["MixedAttrsVarList"];
						break;
					}
				}
			}

			return attributesList;
		}

		protected override PELTELOR.ElreVia.Core.Objects.IObjectFactory ObjectFactory
		{
			get { return s_objectFactory; }
		}

		#endregion

		#region Attributes

		/// <summary>
		/// Rebuilt on every read. Each Attribute element that has a Name is stored under its
		/// lower-cased name, with its Value or an empty string as the value. Later duplicates
		/// therefore win, and a lookup such as parameterlist matches the name in any casing.
		/// </summary>
		protected IDictionary<string, string> Attributes
		{
			get
			{
				LDictionary<string, string> attributes = new LDictionary<string, string>();

				foreach (XmlElement attribNode in TextObjectHelper.GetPPXDataElements(RootElement, "/attributes"))
				{
					foreach (XmlNode attribListNode in attribNode.ChildNodes)
					{
						if (attribListNode is XmlElement && attribListNode.Name == "Attribute")
						{
							if ((attribListNode as XmlElement).HasAttribute("Name"))
							{
								string key = (attribListNode as XmlElement).GetAttribute("Name");
								string value = string.Empty;
								if ((attribListNode as XmlElement).HasAttribute("Value"))
									value = (attribListNode as XmlElement).GetAttribute("Value");

								attributes[key.ToLowerInvariant()] = value;
							}
						}
					}
				}

				return attributes;
			}
		}

		#endregion

		/// <summary>
		/// Factory looked up once, by a fixed GUID, when the type is first used.
		/// </summary>
		private static PELTELOR.ElreVia.Core.Objects.IObjectFactory s_objectFactory = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(new Guid("{5B8AA524-6574-48c0-B33E-215C0DABB02D}"));
	}


}
