using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Globalization;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.DUTObject
{
	/// <summary> DUTObject GUID </summary>
	[TypeGuid("{2DB5746D-D284-4425-9F7F-2663A34B0EBC}")]
	[StorageVersion("3.3.0.0")]
	public class DUTObject : GenericObject2, IDUTObject2, ILanguageModelProvider, IFindReplace2, IGenericInterfaceExtensionProvider, ISupportRefactoring, IGenerateableObject, ILanguageModelProviderBuildPropertiesControl
	{
		#region Constants
		/// <summary> Namespace identifying DUT objects </summary>
		private static readonly Guid GUID_POUNAMESPACE = new Guid("{E5B60C93-5445-4e40-ADA9-CD9C005549B4}");
		#endregion

		#region Fields
		/// <summary> interface of this object </summary>
		private IVarDeclObject _interface;
		/// <summary> Meta object belonging to this object </summary>
		private IMetaObject _metaObject;
		/// <summary> The service used for generic interface extensions. May be null. </summary>
		private IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider;
		#endregion

		#region Properties
		/// <summary> Returns the refactoring helper to use for this POU </summary>
		static IRefactoringHelper RefactoringHelper { get { return APEnvironment.RefactoringService.Helper; } }
		#endregion

		#region Constructor
		/// <summary> Constructor </summary>
		public DUTObject()
		{
			// The property setter is used rather than the field, so the owner link is set up from
			// construction on.
			Interface = APEnvironment.CreateVarDeclObject();
			// This may be null. In that case the event methods below throw
			// NotImplementedException.
			_baseGenericInterfaceExtensionProvider = APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl();
		}
		#endregion

		#region IDUTObject member
		/// <summary> interface of the DUT </summary>
		[DefaultSerialization("Interface")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		public IVarDeclObject Interface
		{
			get { return _interface; }
			set
			{
				_interface = value;
				// The owner back-reference is set on every assignment, so the interface always
				// points to this object. A null value is not allowed here because it is
				// dereferenced at once.
				_interface.OwnerObject = this;
			}
		}
		#endregion

		#region IEmbeddedObjectContainer member
		/// <summary> Contained embedded object </summary>
		public IEmbeddedObject[] EmbeddedObjects { get { return new IEmbeddedObject[] { _interface }; } }
		#endregion

		#region IGenericObject Members
		/// <summary> Return relationship status </summary>
		/// <param name="parentObject"> Parent object; may be null. </param>
		/// <param name="childObjects"> Child objects; may be null </param>
		/// <returns> See <see cref="IGenericObject.CheckRelationships">IGenericObject.CheckRelationships</see>. </returns>
		public int CheckRelationships(IObject parentObject, IObject[] childObjects)
		{
			return Common.CheckRelationships(parentObject, childObjects);
		}
		/// <summary> Can rename object? </summary>
		public bool CanRename
		{
			get { return true; }
		}
		/// <summary> Is child object acceptable? </summary>
		/// <param name="childObjectType"> Type of the child object </param>
		public bool AcceptsChildObject(Type childObjectType)
		{
			return Common.AcceptsChildObject(childObjectType);
		}
		#endregion

		#region IGenericObject2 Membres
		/// <summary> Gets the GUID addressing the namespace the objects are in, static version. </summary>
		public Guid Namespace { get { return NamespaceGuid; } }
		/// <summary> Gets the GUID addressing the namespace the objects are in,
		/// static version. </summary>
		public static Guid NamespaceGuid { get { return GUID_POUNAMESPACE; } }
		/// <summary> Static type GUID </summary>
		public static Guid TypeGuid { get { return ((TypeGuidAttribute)typeof(DUTObject).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;} }
		#endregion

		#region IEmbeddedObject member
		/// <summary> Returns the position string of a certain position ID of the embedded object. </summary>
		public string GetPositionText(long nPosition)
		{
			// Position queries return null instead of throwing when no interface is set.
			if (_interface == null)
				return null;
			return _interface.GetPositionText(nPosition);
		}
		/// <summary> Returns the content string of the embedded object. </summary>
		public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			if (_interface == null)
				return null;
			return _interface.GetContentString(ref nPosition, ref nLength, bWord);
		}
		#endregion

		#region IObject Members
		/// <summary> Back reference to the meta object of this object </summary>
		public IMetaObject MetaObject
		{
			get { return _metaObject; }
			set { _metaObject = value; }
		}
		#endregion

		#region IDUTObject Members
		/// <summary> Check if the given string is a legal name for the object type. </summary>
		public bool CheckName(string stName)
		{
			return CheckIdentifier(stName);
		}

		
		/// <summary> Check if the given string is a legal name for the object type. </summary>
		public static bool CheckIdentifier(string stText)
		{
			IScanner iScanner = APEnvironment.LanguageModelMgr.CreateScanner(stText, true, true, true, true);
			Debug.Assert(iScanner != null);
			IToken token;
			// A return value greater than zero means the scanner matched an identifier at the
			// start of the text.
			return (iScanner.Match(TokenType.Ident, true, out token) > 0);
		}

		/// <summary> Check if the given string (list) is a legal path name list for a DUT. </summary>
		/// <param name="stText">An arbitrary string to check as a DUT path name list.</param>
		/// <returns>true if the name (list) is legal, false if it is not legal.</returns>
		public static bool CheckIdentifierPathList(string stText)
		{
			#region Debug Code
			Debug.Assert(stText != null);
			#endregion
			// Checks a comma-separated list such as "A.B, C". Each entry is split again on dots
			// below, and every part must pass, so one bad part rejects the whole list.
			string[] stsIdList = stText.Split(new char[] {','});
			foreach (string id in stsIdList)
				if (!CheckIdentifierPathComponents(id))
					return false;
			return true;
		}

		/// <summary> Check if the given string is a legal path name for a DUT. </summary>
		/// <param name="stText">An arbitrary string to check as a DUT name.</param>
		/// <returns>true if the name is legal, false if it is not legal.</returns>
		public static bool CheckIdentifierPathComponents(string stText)
		{
			#region Debug Code
			Debug.Assert(stText != null);
			#endregion

			string[] stsPathID = stText.Split(new char[] {'.'});
			foreach (string singlepathID in stsPathID)
				if (!CheckPathIdentifier(singlepathID.Trim()))
					return false;
			return true;
		}

		/// <summary> Checks if (any component of) a given path name is a legal identifier for a DUT. </summary>
		/// <param name="stText">An arbitrary string which might or might not be a valid path component.</param>
		/// <returns>true if the path is a valid identifier.</returns>
		public static bool CheckPathIdentifier(string stText)
		{
			// Check and extract path names if any
			IScanner iScanner = APEnvironment.LanguageModelMgr.CreateScanner(stText, true, true, true, true);
			Debug.Assert(iScanner != null);
			bool bValid = false;
			IToken token;
			// Check normal identifier
			if (iScanner.Match(TokenType.Ident, true, out token) > 0)
				bValid = true;
			// Check dot operator invisibly
			else if(token.Type == TokenType.Operator && iScanner.GetOperator(token) == Operator.Dot)
				bValid = true;
			return bValid;
		}

		/// <summary> Check if the given string is legal DUT type definition.
		/// This function is also used to check the validity of whole type declarations for POU parameters for example. </summary>
		public static bool CheckType(string stText)
		{
			// Precondition
			Debug.Assert(stText != null);

			// Prepare and start parsing
			IScanner iScanner = APEnvironment.LanguageModelMgr.CreateScanner(
				stText, false, false, true, false);
			IParser iParser = APEnvironment.LanguageModelMgr.CreateParser(iScanner);
			ICompiledType iType;
			if (iParser is IParser4)
			{
				IMessage iStartParseError;
				iType = ((IParser4)iParser).ParseTypeDeclaration(out iStartParseError);
				// With IParser4, a start-parse message of severity Error or OptionalError rejects
				// the declaration even when a type was parsed. Warnings still count as valid.
				if (iStartParseError != null && 
					(iStartParseError.Severity == Severity.Error || iStartParseError.Severity == Severity.OptionalError))
					iType = null;
			}
			else
				iType = iParser.ParseTypeDeclaration();

			// Return result
			return iType != null;
		}
		/// <summary> Informs the object that it has been renamed </summary>
		public void HandleRenamed()
		{
			// Forwards the rename to the interface, which holds the declaration text.
			if (_interface != null)
				_interface.HandleRenamed();
		}
		/// <summary> Check if a given object would accept us as a child </summary>
		public bool AcceptsParentObject(IObject parentObject)
		{
			return Common.AcceptsParentObject(parentObject);
		}
		/// <summary> Get language model in XML </summary>
		public string GetLanguageModel()
		{
			// The project handle and object GUID of the meta object are needed for the ids written
			// below.
			if (_metaObject == null)
				throw new InvalidOperationException("This object does not belong to a meta object.");

			// Get parent GUIDs
			Guid guidDevice = Guid.Empty, guidApplication = Guid.Empty;
			GetParentGuids(out guidApplication, out guidDevice);

			// Generate language model
			StringWriter writer = new StringWriter();
			XmlTextWriter xmlWriter = new XmlTextWriter(writer);
			// The root element is always written; the id attributes that follow are added only for
			// parents actually found, so an empty GUID means no such ancestor and the attribute is
			// left out.
			xmlWriter.WriteStartElement("language-model");
			if (guidDevice != Guid.Empty)
				xmlWriter.WriteAttributeString("application-id", guidDevice.ToString());
			if (guidApplication != Guid.Empty)
				xmlWriter.WriteAttributeString("plclogic-id", guidApplication.ToString());
			IProject prj = APEnvironment.Engine.Projects.GetProjectByHandle(_metaObject.ProjectHandle);
			Debug.Assert(prj != null);
			// The library id is written only for objects stored in a library project.
			if (prj.Library)
				xmlWriter.WriteAttributeString("library-id", prj.Id);
			xmlWriter.WriteStartElement("data-type");
			xmlWriter.WriteAttributeString("id", XmlConvert.ToString(_metaObject.ObjectGuid));
			xmlWriter.WriteAttributeString("name", _metaObject.Name);
			string stInterface = ((ILanguageModelSnippetProvider)Interface).GetDeclarationSnippet();
			string stObjectNameAttribute = string.Empty;
			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 1, 0))
			{
				// Declared type name differing from the object name is passed as attribute
				string stInterfaceName = GetInterfaceName(stInterface);
				bool bNameDiffers = false;
				if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0))
					bNameDiffers = stInterfaceName != null && string.Compare(stInterfaceName, _metaObject.Name, true, CultureInfo.InvariantCulture) != 0;
				else
					bNameDiffers = stInterfaceName != null && stInterfaceName.ToUpper() != _metaObject.Name.ToUpper();
				// The attribute is needed only when the name in the declaration text differs from
				// the object name. For a declaration "TYPE Foo : ..." in an object named "Bar",
				// the interface becomes "{attribute '<object name attribute>' := 'Bar'}TYPE Foo :
				// ...".
				if (bNameDiffers)
				{
					string stAttribute = string.Format("attribute '{0}' := '{1}'", CompileAttributes.ATTRIBUTE_OBJECT_NAME, _metaObject.Name);
					stObjectNameAttribute = "{" + stAttribute + "}";
				}
			}
			string stImplementation = ((ILanguageModelSnippetProvider)Interface).GetImplementationSnippet();
			if (stInterface != null)
				xmlWriter.WriteElementString("interface", stObjectNameAttribute + stInterface);
			if (stImplementation != null)
				xmlWriter.WriteElementString("body", stImplementation);
			// Closes "data-type" first and then "language-model"; this order must match the two
			// start elements above.
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();
			xmlWriter.Close();

			return writer.ToString();
		}


		/// <summary> Gets the device and application's GUID from the meta object </summary>
		/// <param name="deviceGuid"> [out] Device's GUID </param>
		/// <param name="applicationGuid"> [out] Application's GUID </param>
		void GetParentGuids(out Guid deviceGuid, out Guid applicationGuid)
		{
			deviceGuid = Guid.Empty;
			applicationGuid = Guid.Empty;
			IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(MetaObject.ProjectHandle, MetaObject.ObjectGuid);
			// Walks from the DUT's own stub up to the root, one parent at a time. Each GUID is
			// taken from the nearest matching ancestor only; later matches further up never
			// overwrite it.
			while (stub.ParentObjectGuid != Guid.Empty)
			{
				stub = APEnvironment.ObjectMgr.GetMetaObjectStub(MetaObject.ProjectHandle, stub.ParentObjectGuid);
				Debug.Assert(stub != null);
				// The first IApplicationObject encountered beginning from the DUT UP is the parent we search
				if (typeof(IApplicationObject).IsAssignableFrom(stub.ObjectType) && applicationGuid == Guid.Empty)
				{
					applicationGuid = stub.ObjectGuid;
				}
				// The first IDeviceObject encountered beginning from the DUT UP is the parent we search
				else if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType) && deviceGuid == Guid.Empty)
				{
					deviceGuid = stub.ObjectGuid;
				}
			}
		}
		/// <summary> String representation of the unique ID generator </summary>
		[DefaultSerialization("UniqueIdGenerator")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.NewId)]
		string UniqueIdGeneratorString
		{
			get { return _idGen.StoreToString(); }
			set { _idGen.RestoreFromString(value); }
		}

		/// <summary> Assigned unique ID generator </summary>
		LocalUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();
		/// <summary> Assigned unique ID generator </summary>
		public IUniqueIdGenerator UniqueIdGenerator
		{
			get { return _idGen; }
		}

		/// <summary> Properties dialog should be shown </summary>
		public bool ShowPropertiesDialog
		{
			get { return true; }
		}

		/// <summary> Exclude object from build should be available </summary>
		public bool ExcludeFromBuildEnabled
		{
			get { return true; }
		}
		/// <summary> External should be available </summary>
		public bool ExternalEnabled
		{
			get { return true; }
		}
		/// <summary> Enable system call should be available </summary>
		public bool EnableSystemCallEnabled
		{
			get { return false; }
		}

		/// <summary> Link always should be available </summary>
		public bool LinkAlwaysEnabled
		{
			get { return false; }
		}
		/// <summary> Compiler defines should be available </summary>
		public bool CompilerDefinesEnabled
		{
			get { return false; }
		}
		#endregion

		#region Helper functions
		/// <summary> Gets the interface name from the interface snippet text </summary>
		/// <param name="stInterface"> Interface snippet text </param>
		/// <returns> Name if retrievable, otherwise null </returns>
		public static string GetInterfaceName(string stInterface)
		{
			// create scanner
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stInterface, false, false, false, false);
			// Returns the declared type name only when the first operator in the text is TYPE,
			// STRUCT, UNION, ENUM or the type-name operator, and the very next token is an
			// identifier.
			Debug.Assert(scanner != null);
			bool bSeenStruct = false;
			// scan forward until the first operator, which has to start the type definition
			IToken tok;
			// Only the first operator is examined. The loop breaks there whether it matches or
			// not, so text such as ": STRUCT" yields null.
			while (TokenType.EndOfFile != scanner.GetNext(out tok))
			{
				if (tok.Type == TokenType.Operator)
				{
					Operator op = scanner.GetOperator(tok);
					if (op == Operator.TypeName ||
						op == Operator.Type ||
						op == Operator.Struct ||
						op == Operator.Union ||
						op == Operator.Enum)
					{
						bSeenStruct = true;
					}
					break;
				}
			}
			// Now find the name.
			if (bSeenStruct && TokenType.Ident == scanner.GetNext(out tok))
			{
				return scanner.GetIdentifier(tok);
			}
			else
			{
				return null;
			}
		}
		#endregion

		#region IFindReplace Members

		/// <summary> See IFindReplace.GetSearchableTextBlocks. </summary>
		public SearchableTextBlock[] GetSearchableTextBlocks()
		{
			// Returns null when the interface does not support find/replace.
			IFindReplace iFindReplace = _interface as IFindReplace;
			if (iFindReplace == null)
				return null;
			return iFindReplace.GetSearchableTextBlocks();
		}
		#endregion

		#region IFindReplace2 Members
		/// <summary> Gets searchable content (blocks). </summary>
		/// <param name="nPosition">Position where to start searching.</param>
		/// <param name="nLength">Search length. Zero makes <c>nPosition</c> an end position.</param>
		/// <returns>An array of <see cref="SearchableTextBlock"/> structures.</returns>
		public SearchableTextBlock[] GetSearchableTextBlocks(long nPosition, int nLength)
		{
			SearchableTextBlock[] stbContent = null;
			if (_interface != null && _interface is IFindReplace2)
			{
				stbContent = ((IFindReplace2)_interface).GetSearchableTextBlocks(nPosition, nLength);
			}
			else if (_interface != null && _interface is IGenericInterfaceExtensionProvider &&
				((IGenericInterfaceExtensionProvider)_interface).IsFunctionAvailable("GetSearchableTextBlocks"))
			{
				#region XML data creation
				XmlDocument xdInput = new XmlDocument();
				xdInput.AppendChild(xdInput.CreateElement("Input"));
				xdInput.DocumentElement.AppendChild(xdInput.CreateElement("nPosition"));
				xdInput.DocumentElement["nPosition"].InnerText = nPosition.ToString();
				xdInput.DocumentElement.AppendChild(xdInput.CreateElement("nLength"));
				xdInput.DocumentElement["nLength"].InnerText = nLength.ToString();
				#endregion
				#region Function call
				XmlDocument xdOutputFromFind = ((IGenericInterfaceExtensionProvider)_interface).CallFunction(
					"GetSearchableTextBlocks", xdInput);
				#endregion
				#region Evaluate output
				List<SearchableTextBlock> lstContent = new List<SearchableTextBlock>();
				foreach (XmlNode xnBlock in xdOutputFromFind.DocumentElement.ChildNodes)
				{
					if (xnBlock is XmlElement && xnBlock.Name == "SearchableTextBlock")
					{
						SearchableTextBlock stb = new SearchableTextBlock();
						// A missing Text element yields null text. Missing PositionIds or
						// PositionOffsets containers yield null arrays, not empty ones.
						stb.Text = ((XmlElement)xnBlock)["Text"] != null ? ((XmlElement)xnBlock)["Text"].InnerText : null;
						if (((XmlElement)xnBlock)["PositionIds"] != null)
						{
							List<long> lstPositionIds = new List<long>();
							foreach (XmlNode xnPositionId in ((XmlElement)xnBlock)["PositionIds"].ChildNodes)
							{
								long nPositionId;
								// Entries with another element name or with a value that does not
								// parse are skipped silently, so the arrays may be shorter than
								// the source list.
								if (xnPositionId is XmlElement && xnPositionId.Name == "PositionId" && long.TryParse(((XmlElement)xnPositionId).InnerText, out nPositionId))
									lstPositionIds.Add(nPositionId);
							}
							stb.PositionIds = lstPositionIds.ToArray();
						}
						else
							stb.PositionIds = null;
						if (((XmlElement)xnBlock)["PositionOffsets"] != null)
						{
							List<int> lstPositionOffsets = new List<int>();
							foreach (XmlNode xnPositionOffset in ((XmlElement)xnBlock)["PositionOffsets"].ChildNodes)
							{
								int nPositionOffset;
								if (xnPositionOffset is XmlElement && xnPositionOffset.Name == "PositionOffset" && int.TryParse(((XmlElement)xnPositionOffset).InnerText, out nPositionOffset))
									lstPositionOffsets.Add(nPositionOffset);
							}
							stb.PositionOffsets = lstPositionOffsets.ToArray();
						}
						else
							stb.PositionOffsets = null;
						lstContent.Add(stb);
					}
				}
				stbContent = lstContent.ToArray();
				#endregion
			}
			// Null when there is no interface or when it offers neither search path.
			return stbContent;
		}
		#endregion

		#region IFindReplace Members

		/// <summary> See IFindReplace.Replace. </summary>
		public void Replace(long nPosition, int nLength, string stReplacement)
		{
			// Replace does nothing when the interface does not support find/replace.
			IFindReplace iFindReplace = _interface as IFindReplace;
			if (iFindReplace != null)
			{
				iFindReplace.Replace(nPosition, nLength, stReplacement);
			}
		}

		#endregion

		#region IGenericInterfaceExtensionProvider Members
		/// <summary> Raises an event on all attachees, using the specified event data. </summary>
		/// <param name="stEvent">An extension-defined string specifying the event to be raised.</param>
		/// <param name="eventData">A System.Xml.XmlDocument containing event-specific data.
		/// The event data are defined by the extension. Can be null.</param>
		public void RaiseEvent(string stEvent, XmlDocument eventData)
		{
			// Event calls are delegated to the base provider. Without one they throw instead of
			// being ignored.
			if (_baseGenericInterfaceExtensionProvider != null)
				_baseGenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
			else
				throw new NotImplementedException();
		}

		/// <summary> Registers a callback function for an extension-defined event. </summary>
		/// <param name="stEvent">A string specifying the event to be received by the callback function.</param>
		/// <param name="callback">A reference to a callback function that can be called when an object
		/// raises the extension-defined stEvent.</param>
		public void AttachToEvent(string stEvent, GenericEventDelegate callback)
		{
			if (_baseGenericInterfaceExtensionProvider != null)
				_baseGenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
			else
				throw new NotImplementedException();
		}

		/// <summary> Requests that a callback method registered through AttachToEvent no longer
		/// be called when a specified event occurs.</summary>
		/// <param name="stEvent">A string specifying the event to be received by the callback function.</param>
		/// <param name="callback">A reference to the previously attached callback function that
		/// will no longer be called when stEvent occurs.</param>
		/// <remarks>This method disassociates a callback function that was previously attached to
		/// an event through the AttachToEvent method.</remarks>
		public void DetachFromEvent(string stEvent, GenericEventDelegate callback)
		{
			if (_baseGenericInterfaceExtensionProvider != null)
				_baseGenericInterfaceExtensionProvider.DetachFromEvent(stEvent, callback);
			else
				throw new NotImplementedException();
		}

		/// <summary> Determines whether the underlying object extension supports a specified function. </summary>
		/// <returns> Returns true if the function is available, false if stFunction is not an available function. </returns>
		public bool IsFunctionAvailable(string stFunction)
		{
			// Only GetSearchableTextBlocks is advertised here, whatever the base extension
			// provider supports. CallFunction handles the same single name.
			if (stFunction == null) throw new ArgumentNullException("stFunction");
			if (stFunction == "GetSearchableTextBlocks")
				return true;
			return false;
		}

		/// <summary> Calls a function provided by the underlying object. </summary>
		/// <param name="stFunction">The function to be called</param>
		/// <param name="functionData">Function-specific input data. This parameter can be used to
		/// specify input and output parameters used by the function.</param>
		/// <returns> Function specific output data. The return value can be null. </returns>
		public XmlDocument CallFunction(string stFunction, XmlDocument functionData)
		{
			if (stFunction == null) throw new ArgumentNullException("stFunction");
			if (functionData == null) throw new ArgumentNullException("functionData");
			// An unknown function name is not rejected. It returns an empty "Output" element.
			XmlDocument xdOutput = new XmlDocument();
			xdOutput.AppendChild(xdOutput.CreateElement("Output"));

			// GetSearchableTextBlocks
			if (stFunction == "GetSearchableTextBlocks")
			{
				// The input must contain nPosition and nLength elements holding integers; a
				// missing or non-numeric value throws. This is the format built in
				// GetSearchableTextBlocks(long, int).
				long nPosition = long.Parse(functionData.DocumentElement["nPosition"].InnerText);
				int nLength = int.Parse(functionData.DocumentElement["nLength"].InnerText);
				SearchableTextBlock[] stbContent = GetSearchableTextBlocks(nPosition, nLength);
				if (stbContent != null)
				{
					foreach (SearchableTextBlock stb in stbContent)
					{
						XmlElement xeBlock = xdOutput.CreateElement("SearchableTextBlock");
						xdOutput.DocumentElement.AppendChild(xeBlock);
						if (stb.Text != null)
						{
							XmlElement xeText = xdOutput.CreateElement("Text");
							xeBlock.AppendChild(xeText);
							xeText.InnerText = stb.Text;
						}
						if (stb.PositionIds != null)
						{
							XmlElement xePositionIds = xdOutput.CreateElement("PositionIds");
							xeBlock.AppendChild(xePositionIds);
							foreach (long nPositionId in stb.PositionIds)
							{
								XmlElement xePositionId = xdOutput.CreateElement("PositionId");
								xePositionIds.AppendChild(xePositionId);
								xePositionId.InnerText = nPositionId.ToString();
							}
						}
						if (stb.PositionOffsets != null)
						{
							XmlElement xePositionOffsets = xdOutput.CreateElement("PositionOffsets");
							xeBlock.AppendChild(xePositionOffsets);
							foreach (int nPositionOffset in stb.PositionOffsets)
							{
								XmlElement xePositionOffset = xdOutput.CreateElement("PositionOffset");
								xePositionOffsets.AppendChild(xePositionOffset);
								xePositionOffset.InnerText = nPositionOffset.ToString();
							}
						}
					}
				}
			}

			return xdOutput;
		}
		#endregion

		#region ISupportRefactoring Members

		/// <summary>
		/// Refactoring support is decided by the embedded interface alone.
		/// </summary>
		public bool Supports(Type operation)
		{
			return RefactoringHelper.CheckRefactoringSupportForEmbeddedObjects(operation, new IEmbeddedObject[] { this.Interface });
		}

		public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences)
		{
			return RefactoringHelper.PerformRefactoringForEmbeddedObjects(refactoringEvent, crossReferences, new IEmbeddedObject[] { this.Interface });
		}

		#endregion

		/// <summary> Set the interface </summary>
		public void SetInterface(PELTELOR.ElreVia.VarDeclObject.IVarDeclObject itf)
		{
			Interface = itf;
		}
	}

	/// <summary> Factory for dut objects </summary>
	[TypeGuid("{661FEE33-9787-4975-9672-A21A5E4D3FB2}")]
	public class DUTObjectFactory : IObjectFactory2
	{
		/// <summary> Wizard page used for object creation </summary>
		private IDUTWizardPage _wizardPage;
		/// <summary> The DUT's text list feature provider. May be null. </summary>
		private IObjectFactory _textListEnumerationObjectFactory;

		/// <summary> Control specifying the name of the new object </summary>
		public Control ObjectNameControl
		{
			get
			{
				return GetWizardPage().ObjectNameControl;
			}
		}

		/// <summary> Large icon of objects created by this factory </summary>
		public Icon LargeIcon { get { return SmallIcon; } }
		/// <summary> Description string </summary>
		public string Description { get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "DUTObjectDescription"); } }
		/// <summary> Object namespace UID </summary>
		public Guid Namespace { get { return DUTObject.NamespaceGuid; } }
		/// <summary> Base name used by all type and instances of this object. </summary>
		public string ObjectBaseName { get { return null; } }
		/// <summary> Create object </summary>
		/// <param name="stBatchArguments">Arguments given when using the environment as batch program.
		///  (Otherwise, null) Values:
		///  [0] object name/display name
		///  [1] object interface text
		///  [n] ... more arguments</param>
		public IObject Create(string[] stBatchArguments)
		{
			// At least two arguments are required, and index 1 is read below.
			CheckBatchArguments(stBatchArguments);
			// The text-list marker may appear at any position. When no text-list factory exists,
			// null is returned instead of a plain DUT.
			if (WillBeTextListEnumerationObject(stBatchArguments))
			{
				return TryCreateTextListEnumerationObject(stBatchArguments);
			}
			else
			{
				// Create & initialize
				DUTObject obj = new DUTObject();
				Debug.Assert(obj.Interface is ITextVarDeclObject);
				((ITextVarDeclObject)obj.Interface).TextDocument.Text = (stBatchArguments[1] == null ? string.Empty : stBatchArguments[1]);
				return obj;
			}
		}

		/// <summary> Create object </summary>
		public IObject Create()
		{
			return Create(CreateBatchArgumentsFromWizardPage(GetWizardPage().Control));
		}

		/// <summary> Object notification about creation of new object </summary>
		/// <param name="nProjectHandle"> Project at which the object has been created </param>
		/// <param name="guidObject"> Guid of new object </param>
		public void ObjectCreated(int nProjectHandle, Guid guidObject) { }
		/// <summary> Runtime type of the objects created by this factory </summary>
		public Type ObjectType { get { return typeof(DUTObject); } }
		/// <summary> Embedded object types possibly stored in this object </summary>
		public Type[] EmbeddedObjectTypes { get { return new Type[] { typeof(IVarDeclObject) }; } }
		/// <summary> Display name </summary>
		public string Name { get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "DUTObjectName"); } }
		/// <summary> Small icon of objects created by this factory </summary>
		public Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DUTObject.Resources.DUTSmall.ico"); }
		}
		/// <summary> Wizard page for object creation </summary>
		public Control WizardPage
		{
			get
			{
				return GetWizardPage().Control;
			}
		}

		/// <summary> Checks if the factory will create objects which can be located
		/// under a given parent. </summary>
		public bool AcceptsParentObject(IObject parentObject)
		{
			return Common.AcceptsParentObject(parentObject);
		}

		/// <summary> Creates the batch arguments specified through the wizard page </summary>
		public string[] CreateBatchArgumentsFromWizardPage(Control wizardPage)
		{
			if (wizardPage == null)
				throw new ArgumentNullException("wizardPage");

			List<string> listArguments = new List<string>();
			// Index 0 is filled with the empty-GUID string as the name slot, so the interface text
			// lands at index 1 where Create and CheckBatchArguments expect it.
			listArguments.Add(Guid.Empty.ToString());
			IDUTWizardPage dutWizardPage = (IDUTWizardPage)wizardPage;
			listArguments.Add(dutWizardPage.InterfaceText);
			IDUTWizardPage2 dutWizardPage2 = wizardPage as IDUTWizardPage2;
			// The marker is appended only when set, so plain DUTs keep exactly two arguments.
			if (dutWizardPage2 != null && dutWizardPage2.IsTextListEnumeration)
				listArguments.Add("TextListSupport=True");

			return listArguments.ToArray();
		}

		/// <summary> Assigns given batch arguments to the given wizard page </summary>
		public void AssignBatchArgumentsToWizardPage(Control wizardPage, string[] stsArguments)
		{
			if (wizardPage == null)
				throw new ArgumentNullException("wizardPage");
			CheckBatchArguments(stsArguments);

			IDUTWizardPage dutWizardPage = (IDUTWizardPage)wizardPage;
			string stInterfaceText = (stsArguments[1] == null ? string.Empty : stsArguments[1]);
			dutWizardPage.FillFromInterfaceText(stInterfaceText);

			IDUTWizardPage2 dutWizardPage2 = wizardPage as IDUTWizardPage2;
			if (dutWizardPage2 != null)
				dutWizardPage2.IsTextListEnumeration = WillBeTextListEnumerationObject(stsArguments);
		}

		/// <summary> Object notification about creation of new object </summary>
		/// <param name="nProjectHandle">The project the object has been created in.</param>
		/// <param name="guidObject">Guid of new object.</param>
		/// <param name="stsArguments">[in] arguments which were passed to Create, if creation was successful;
		/// may be null, to avoid performance degradation.</param>
		public void ObjectCreated(int nProjectHandle, Guid guidObject, string[] stsArguments)
		{ }

		/// <summary> Tries to create a text list enumeration based on the given batch arguments. </summary>
		/// <param name="stBatchArguments">Batch arguments for object creation.
		/// For enumerations, a additional batch argument should have been appended. </param>
		/// <returns>Null, if no text list enumeration instance could be created (e.g. no feature provider was found).</returns>
		private IObject TryCreateTextListEnumerationObject(string[] stBatchArguments)
		{
			// The factory is looked up lazily and cached. If the lookup returns null, it is
			// retried on the next call.
			if (_textListEnumerationObjectFactory == null)
				_textListEnumerationObjectFactory = APEnvironment.TryCreateTextListEnumerationFactory();

			if (_textListEnumerationObjectFactory != null)
				return _textListEnumerationObjectFactory.Create(stBatchArguments);
			else
				return null;
		}

		/// <summary> Checks if a text list enumeration is signalled by the given batch arguments. </summary>
		/// <param name="stBatchArguments">Batch arguments for object creation. </param>
		/// <returns>True if it is indicated that a text list enumeration should be created. False, otherwise.</returns>
		private bool WillBeTextListEnumerationObject(string[] stBatchArguments)
		{
			foreach (string stArgument in stBatchArguments)
			{
				// This is an exact, case-sensitive match against the whole argument, so
				// "textlistsupport=true" is not recognised.
				if (string.Equals(stArgument, "TextListSupport=True"))
					return true;
			}
			return false;
		}

		private void CheckBatchArguments(string[] stsArguments)
		{
			if (stsArguments == null)
				throw new ArgumentNullException("stsArguments");
			// Fewer than two arguments raise the batch exception reporting the given count against
			// the minimum of 2.
			if (stsArguments.Length < 2)
				throw new BatchTooFewArgumentsException(new string[0], stsArguments.Length, 2);
		}

		/// <summary> Gets the wizard page. If it does not exist, it is created
		/// according to the IEC feature setting. </summary>
		private IDUTWizardPage GetWizardPage()
		{
			// The page is replaced whenever its type no longer matches the current feature
			// setting, so a changed setting takes effect on the next access. A matching page is
			// reused.
			if (SupportsExtendedProgrammingFeatures)
			{
				if (!(_wizardPage is DUTWizardPage))
					_wizardPage = new DUTWizardPage();
			}
			else
			{
				if (!(_wizardPage is SimpleDUTWizardPage))
					_wizardPage = new SimpleDUTWizardPage();
			}

			Debug.Assert(_wizardPage != null);
			return _wizardPage;
		}

		/// <summary> Determines the feature setting. </summary>
		private static bool SupportsExtendedProgrammingFeatures
		{
			get
			{
				IFeatureSettingsManager iFeatureMgr = APEnvironment.FeatureSettingsMgrOrNull;
				// A missing feature manager counts as extended features enabled, and the setting
				// itself defaults to true.
				return iFeatureMgr == null || iFeatureMgr.GetFeatureSettingValue(
					"language-model", "support-extended-programming-features", true);
			}
		}
	}

	/// <summary> Common functions for factory and object. </summary>
	abstract class Common
	{
		public static bool AcceptsChildObject(Type childObjectType)
		{
			return true;
		}

		public static bool AcceptsParentObject(IObject parentObject)
		{
			// A null parent is accepted. Otherwise only application objects and DUT parents are
			// accepted; a PLC logic parent and all other parents are rejected.
			if (parentObject != null) {
				if (ReflectionHelper.CheckImplementsInterface(parentObject,
					typeof(IApplicationObject).FullName))
					return true;
				if (ReflectionHelper.CheckImplementsInterface(parentObject,
					typeof(IDUTObjectParent).FullName))
					return true;
				if (ReflectionHelper.CheckImplementsInterface(parentObject,
					typeof(IPlcLogicObject).FullName))
					return false;
				return false;
			} else
				return true;
		}

		public static int CheckRelationships(IObject parentObject, IObject[] childObjects)
		{
			// Returns 0 for a null parent or for an application or PLC logic parent, and -1 for
			// any other parent. Child objects are never inspected.
			if (parentObject != null)
			{
				if (ReflectionHelper.CheckImplementsInterface(parentObject, typeof(IApplicationObject).FullName))
					return 0;
				else if (ReflectionHelper.CheckImplementsInterface(parentObject, typeof(IPlcLogicObject).FullName))
					return 0;
			}
			else return 0;
			return -1;
		}
	}

	/// <summary> An object comparer implementation suitable for comparing DUTObjects.
	/// In detail, it compares the embedded VarDeclObject. </summary>
	[TypeGuid("{81501F35-1529-47C5-91AD-8A673060018F}")]
	public class DUTObjectComparer : IObjectComparer
	{
		/// <summary> Indicates if the object type is handled by this object comparer. </summary>
		/// <param name="objectType"> The type of the object to be compared. </param>
		/// <param name="embeddedObjectTypes">Contains, if applicable, the types of embedded objects
		/// to be compared as <b>BackwardCompatible</b>.
		/// @note Needs to be <b>BackwardCompatible</b>! </param>
		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			// Only DUTs declaring exactly one embedded type, which must be a var-decl type, are
			// accepted. A null or empty array is rejected.
			return objectType != null &&
				 typeof(IDUTObject).IsAssignableFrom(objectType) &&
				 embeddedObjectTypes != null &&
				 embeddedObjectTypes.Length == 1 &&
				 typeof(IVarDeclObject).IsAssignableFrom(embeddedObjectTypes[0]);
		}

		/// <summary> Compares two objects. </summary>
		/// <param name="leftObject">The left object to be compared.</param>
		/// <param name="rightObject">The right object to be compared.</param>
		/// <param name="bIgnoreWhitespace">False, if whitepace differences are allowed.</param>
		/// <param name="bIgnoreComments">False, if comment differences are allowed.</param>
		/// <param name="bIgnoreProperties">False, if property differences are allowed.</param>
		/// <returns>If the two objects are equal.</returns>
		public bool CheckEquality(IObject leftObject, IObject rightObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
		{
			// Equality is decided entirely by the generic embedded-object comparer.
			return APEnvironment.GenericEmbeddedObjectComparer.CheckEquality(leftObject, rightObject, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);
		}
	}
}
