/*
 * Imports one PLCopenXML property element, either as a regular POU property or as an interface
 * property, and then imports its get and set accessors as children of the new object. When no
 * plain-text interface exists, Import assembles the declaration from the interface element,
 * creates the matching object and adds it. ImportAccessors runs only after that add succeeds, and
 * it calls ReadAccessorType once per accessor. The interface-property flag passed to the
 * constructor drives each branch. It chooses the object kind and the factory. It also decides
 * whether accessors carry declarations and bodies or are created empty with warnings.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.PLCopenXML.Export;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.AccessModifiers;

namespace PELTELOR.ElreVia.PLCopenXML
{
	internal class PropertyPLCopenXMLImportObject : AbstractPLCopenXMLImportObject
	{
		#region Fields

		private string _stName;
		private bool _bInterfaceProperty;

		#endregion

		#region Constructor

		/// <summary>
		/// A missing name attribute aborts with a schema error, but an empty name is accepted. An
		/// ObjectId attribute is stored in the inherited _objectId field.
		/// </summary>
		internal PropertyPLCopenXMLImportObject(IPLCopenXMLImportObject parent, XmlElement rootElement, bool bInterfaceProperty)
			: base(parent, rootElement)
		{
			if (!rootElement.HasAttribute("name"))
				throw new XmlSchemaException(PELTELOR.ElreVia.PLCopenXML.Properties.Resources.ImportError_Property_NameMissing);
			_stName = rootElement.GetAttribute("name");
			if (rootElement.HasAttribute("ObjectId"))
				_objectId = rootElement.GetAttribute("ObjectId");
			_bInterfaceProperty = bInterfaceProperty;
		}
		#endregion

		#region IPLCopenXMLImportObject Members

		/// <summary>
		/// Always null: a property is a leaf in the import tree, and Import adds its accessors
		/// itself instead of exposing them as children.
		/// </summary>
		public override IPLCopenXMLImportObject[] Children
		{
			get
			{
				return null;
			}
		}

		public override PLCopenXMLObjectType Type
		{
			get
			{
				return PLCopenXMLObjectType.Property;
			}
		}

		public override string Name
		{
			get { return _stName; }
		}

		public override Guid Import(int nProjectHandle, Guid parentObjectGuid, IPLCopenXMLImportReporter reporter)
		{
			// The declaration is assembled from the interface element only when no plain-text
			// interface exists.
			string stInterface = GetInterfaceAsPlainText(RootElement, false);
			if (stInterface == null)
			{
				LStringBuilder sbInterface = new LStringBuilder();
				XmlElement interfaceElement = this.RootElement["interface"];
				if (interfaceElement == null)
				{
					// Without an interface element, the declaration is just the keyword and the
					// name, with no type and no line break.
					sbInterface.Append("PROPERTY " + this.Name);
				}
				else
				{
					sbInterface.Append("PROPERTY");
					// Modifiers follow the keyword on the same line. For example, final and
					// protected flags with a name of Speed and an INT return type give "PROPERTY
					// FINAL PROTECTED Speed : INT".
					WriteAccessModifiers(sbInterface, interfaceElement);
					sbInterface.Append(" " + this.Name);
					XmlElement returnTypeElement = interfaceElement["returnType"];
					if (returnTypeElement != null)
					{
						string stType;
						stType = ReadPPXDataType(returnTypeElement, null, reporter);
						sbInterface.AppendLine(" : " + stType);
					}
					else
						sbInterface.AppendLine();

					// Attributes
					IEnumerable<string> pouAttribs = GetAttributes(interfaceElement["Attributes"]);
					if (pouAttribs != null)
					{
						LStringBuilder sbAttributes = new LStringBuilder();
						foreach (string stAttrib in pouAttribs)
							sbAttributes.AppendLine(stAttrib);
						// Attribute lines are placed in front of the declaration line.
						sbInterface.Insert(0, sbAttributes);
					}

					if (interfaceElement["documentation"] != null)
					{
						string stDoc = ELREVIA.PLCopenXMLCommon.TextObjectHelper.ReadPPXFormattedText(interfaceElement["documentation"]);
						// This insert at position 0 comes after the attributes were inserted, so
						// the documentation ends up first. The final order is documentation,
						// attributes, then the declaration.
						stDoc = GetDocumentation(stDoc, false);
						if (stDoc != null)
							sbInterface.Insert(0, stDoc);
					}
				}
				stInterface = sbInterface.ToString();
			}

			IObject obj;

			// Both kinds get the same declaration text; the flag only chooses which object is
			// created.
			if (_bInterfaceProperty)
			{
				IInterfacePropertyObject ipoProp = APEnvironment.CreateInterfacePropertyObject();
				((ITextVarDeclObject)ipoProp.Interface).TextDocument.Text = stInterface;
				obj = ipoProp;
			}
			else
			{
				IPropertyObject poProp = APEnvironment.CreatePropertyObject();
				((ITextVarDeclObject)poProp.Interface).TextDocument.Text = stInterface;
				obj = poProp;
			}

			IBuildProperty bp = GetBuildProperty(RootElement, false, reporter);
			ReadCustomerAddData(RootElement["addData"], obj, PLCopenXMLObjectType.Property, reporter);

			Guid result = AddObject(nProjectHandle, parentObjectGuid, this.Name, obj, new IObjectProperty[] { bp }, reporter);
			// When the add fails, the accessors are skipped, because they need the new property's
			// GUID as their parent.
			if (result == Guid.Empty)
				return Guid.Empty;
			ImportAccessors(nProjectHandle, result, reporter);
			return result;
		}

		/// <summary>
		/// Imports the get accessor first and then the set accessor. Each is added only when its
		/// element exists and ReadAccessorType returns an object. It goes under the property as
		/// "Get" or "Set", with its own build property and add data, and the GUID returned for it
		/// is discarded.
		/// </summary>
		private void ImportAccessors(int nProjectHandle, Guid result, IPLCopenXMLImportReporter reporter)
		{
			XmlElement accessorElement = this.RootElement["GetAccessor"];
			if (accessorElement != null)
			{
				IObject accessorObject = ReadAccessorType(accessorElement, true, reporter);
				if (accessorObject != null)
				{
					IBuildProperty accessorBuildProp = GetBuildProperty(accessorElement, false, reporter);
					ReadCustomerAddData(accessorElement["addData"], accessorObject, PLCopenXMLObjectType.PropertyAccessor, reporter);
					AddObject(nProjectHandle, result, "Get", accessorObject, new IObjectProperty[] { accessorBuildProp }, reporter);
				}
			}

			accessorElement = this.RootElement["SetAccessor"];
			if (accessorElement != null)
			{
				IObject accessorObject = ReadAccessorType(accessorElement, false, reporter);
				if (accessorObject != null)
				{
					IBuildProperty accessorBuildProp = GetBuildProperty(accessorElement, false, reporter);
					ReadCustomerAddData(accessorElement["addData"], accessorObject, PLCopenXMLObjectType.PropertyAccessor, reporter);
					AddObject(nProjectHandle, result, "Set", accessorObject, new IObjectProperty[] { accessorBuildProp }, reporter);
				}
			}
		}

		/// <summary>
		/// Builds the accessor object for one GetAccessor or SetAccessor element; bGetAccessor
		/// picks the warning texts and sets IsGetAccessor.
		/// </summary>
		private IObject ReadAccessorType(XmlElement element, bool bGetAccessor, IPLCopenXMLImportReporter reporter)
		{
			if (_bInterfaceProperty)
			{
				// An interface-property accessor carries no declaration, body or documentation.
				// Each of these that is present is reported as a warning and dropped, and an empty
				// accessor is returned.
				if (element["interface"] != null)
					reporter.ReportWarning(bGetAccessor ? PELTELOR.ElreVia.PLCopenXML.Properties.Resources.ImportWarning_GetAccessor_InterfaceIgnored : PELTELOR.ElreVia.PLCopenXML.Properties.Resources.ImportWarning_SetAccessor_InterfaceIgnored);
				if (element["body"] != null)
					reporter.ReportWarning(bGetAccessor ? PELTELOR.ElreVia.PLCopenXML.Properties.Resources.ImportWarning_GetAccessor_BodyIgnored : PELTELOR.ElreVia.PLCopenXML.Properties.Resources.ImportWarning_SetAccessor_BodyIgnored);
				if (element["documentation"] != null)
					reporter.ReportWarning(bGetAccessor ? PELTELOR.ElreVia.PLCopenXML.Properties.Resources.ImportWarning_GetAccessor_DocumentationIgnored : PELTELOR.ElreVia.PLCopenXML.Properties.Resources.ImportWarning_SetAccessor_DocumentationIgnored);
				IInterfacePropertyAccessorObject iaccessor = APEnvironment.CreateInterfacePropertyAccessorObject();
				iaccessor.IsGetAccessor = bGetAccessor;
				return iaccessor;
			}
			else
			{
				string stInterface = GetInterfaceAsPlainText(element, false);
				if (stInterface == null)
				{
					LStringBuilder sbInterface = new LStringBuilder();
					XmlElement interfaceElement = element["interface"];
					if (interfaceElement != null)
					{
						// Accessor modifiers go one per line. Unlike the property's own modifiers,
						// ABSTRACT is not checked here.
						foreach (XmlElement accMods in ELREVIA.PLCopenXMLCommon.TextObjectHelper.GetPPXDataElements(interfaceElement, "/accessmodifiers"))
						{
							try
							{
								// Any value XmlConvert.ToBoolean rejects, and any other exception
								// in this check, is rethrown as a schema error that names this
								// modifier.
								if (accMods.HasAttribute("Final") && XmlConvert.ToBoolean(accMods.GetAttribute("Final")))
									sbInterface.AppendLine("FINAL");
							}
							catch
							{
								throw new XmlSchemaException(PELTELOR.ElreVia.PLCopenXML.Properties.Resources.ImportError_AccessModifiers_FinalMalformed);
							}
							try
							{
								if (accMods.HasAttribute("Internal") && XmlConvert.ToBoolean(accMods.GetAttribute("Internal")))
									sbInterface.AppendLine("INTERNAL");
							}
							catch
							{
								throw new XmlSchemaException(PELTELOR.ElreVia.PLCopenXML.Properties.Resources.ImportError_AccessModifiers_InternalMalformed);
							}
							try
							{
								if (accMods.HasAttribute("Protected") && XmlConvert.ToBoolean(accMods.GetAttribute("Protected")))
									sbInterface.AppendLine("PROTECTED");
							}
							catch
							{
								throw new XmlSchemaException(PELTELOR.ElreVia.PLCopenXML.Properties.Resources.ImportError_AccessModifiers_ProtectedMalformed);
							}
							try
							{
								if (accMods.HasAttribute("Private") && XmlConvert.ToBoolean(accMods.GetAttribute("Private")))
									sbInterface.AppendLine("PRIVATE");
							}
							catch
							{
								throw new XmlSchemaException(PELTELOR.ElreVia.PLCopenXML.Properties.Resources.ImportError_AccessModifiers_PrivateMalformed);
							}
						}

						foreach (XmlNode node in interfaceElement.ChildNodes)
						{
							if (node is XmlElement && node.Name == "localVars")
							{
								bool bRetain;
								IData[] dataUsage = null;
								// Each localVars element becomes a VAR...END_VAR block. The retain
								// flag it reports is not used, and an empty result adds nothing.
								string stVarList = ReadPPXVarList((XmlElement)node, "VAR", "END_VAR", true, out bRetain, out dataUsage, reporter);
								if (!string.IsNullOrEmpty(stVarList))
									sbInterface.AppendLine(stVarList);
							}
						}
					}

					if (element["documentation"] != null)
					{
						string stDoc = ELREVIA.PLCopenXMLCommon.TextObjectHelper.ReadPPXFormattedText(element["documentation"]);
						stDoc = GetDocumentation(stDoc, false);
						if (stDoc != null)
							sbInterface.Insert(0, stDoc);
					}
					// With no interface element and no documentation, the declaration is an empty
					// string.
					stInterface = sbInterface.ToString();
				}

				IPropertyAccessorObject poAccessor = APEnvironment.CreatePropertyAccessorObject();
				XmlElement bodyElement = element["body"];
				if (bodyElement != null)
				{
					// The body is parsed with the accessor passed in. When parsing returns null,
					// the accessor keeps its default implementation.
					IImplementationObject imp = ReadPPXBody(bodyElement, poAccessor, reporter);
					if (imp != null)
						poAccessor.Implementation = imp;
				}

				((ITextVarDeclObject)poAccessor.Interface).TextDocument.Text = stInterface;
				poAccessor.IsGetAccessor = bGetAccessor;

				return poAccessor;
			}
		}

		/// <summary>
		/// Appends a space-prefixed keyword for each modifier set to true, for every
		/// accessmodifiers data element. The order is always FINAL, INTERNAL, PROTECTED, PRIVATE,
		/// ABSTRACT, whatever the attribute order in the XML.
		/// </summary>
		private static void WriteAccessModifiers(LStringBuilder sb, XmlElement interfaceElement)
		{
			foreach (XmlElement accMods in ELREVIA.PLCopenXMLCommon.TextObjectHelper.GetPPXDataElements(interfaceElement, "/accessmodifiers"))
			{
				try
				{
					if (accMods.HasAttribute("Final") && XmlConvert.ToBoolean(accMods.GetAttribute("Final")))
						sb.Append(" FINAL");
				}
				catch
				{
					throw new XmlSchemaException(PELTELOR.ElreVia.PLCopenXML.Properties.Resources.ImportError_AccessModifiers_FinalMalformed);
				}
				try
				{
					if (accMods.HasAttribute("Internal") && XmlConvert.ToBoolean(accMods.GetAttribute("Internal")))
						sb.Append(" INTERNAL");
				}
				catch
				{
					throw new XmlSchemaException(PELTELOR.ElreVia.PLCopenXML.Properties.Resources.ImportError_AccessModifiers_InternalMalformed);
				}
				try
				{
					if (accMods.HasAttribute("Protected") && XmlConvert.ToBoolean(accMods.GetAttribute("Protected")))
						sb.Append(" PROTECTED");
				}
				catch
				{
					throw new XmlSchemaException(PELTELOR.ElreVia.PLCopenXML.Properties.Resources.ImportError_AccessModifiers_ProtectedMalformed);
				}
				try
				{
					if (accMods.HasAttribute("Private") && XmlConvert.ToBoolean(accMods.GetAttribute("Private")))
						sb.Append(" PRIVATE");
				}
				catch
				{
					throw new XmlSchemaException(PELTELOR.ElreVia.PLCopenXML.Properties.Resources.ImportError_AccessModifiers_PrivateMalformed);
				}
				try
				{
					if (accMods.HasAttribute("Abstract") && XmlConvert.ToBoolean(accMods.GetAttribute("Abstract")))
						sb.Append(" ABSTRACT");
				}
				catch
				{
					throw new XmlSchemaException(PELTELOR.ElreVia.PLCopenXML.Properties.Resources.ImportError_AccessModifiers_AbstractMalformed);
				}
			}
		}

		#endregion

		/// <summary>
		/// Picks the factory from the interface-property flag, so it matches the kind of object
		/// Import creates.
		/// </summary>
		protected override PELTELOR.ElreVia.Core.Objects.IObjectFactory ObjectFactory
		{
			get { return _bInterfaceProperty ? s_interfacePropertyObjectFactory : s_pouPropertyObjectFactory; }
		}
		/// <summary>
		/// Both factories are looked up once, by fixed GUIDs, when the type is first used.
		/// </summary>
		private static PELTELOR.ElreVia.Core.Objects.IObjectFactory s_interfacePropertyObjectFactory = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(new Guid("{6f3f0bf8-38de-4ed8-81f4-7129e604770d}"));
		private static PELTELOR.ElreVia.Core.Objects.IObjectFactory s_pouPropertyObjectFactory = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(new Guid("{60a0a79c-2599-4f02-8d16-43fb48c0a702}"));
	}
}
