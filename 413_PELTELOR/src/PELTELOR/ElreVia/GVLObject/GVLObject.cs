using System;
using System.IO;
using System.Xml;
using System.Diagnostics;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel.Design;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.LanguageModel;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;

namespace PELTELOR.ElreVia.GVLObject
{
	/// <summary>
	/// Fields tagged with serialization attributes are persisted and duplicated by the base
	/// infrastructure; the embedded interface and the network-variable properties are the persisted
	/// state, while the file-link warning text lives only in memory.
	/// </summary>
	[TypeGuid("{FFBFA93A-B94D-45fc-A329-229860183B1D}")]
	[StorageVersion("3.3.0.0")]
	public class GVLObject : GenericObject2, IGVLObject4, ILanguageModelProvider, IFindReplace2, ILanguageModelProviderWithDependencies, IDeferrableLanguageModelProvider, IGenericInterfaceExtensionProvider, IGenerateableObject, ISupportRefactoring, ILanguageModelProviderBuildPropertiesControl, IHasNetVarProperties
	{

	//Static Variables Declarations
		#region Static Variable Declarations

			#region ReservedPosition
				internal static long	RESERVED_POSITION_FOR_NETVAR_EVENT = 0xffffffffffff;
			#endregion // ReservedPosition
	
		#endregion Static Variable Declarations


	//Class Variables Declaration
		#region Variable Declarations
	
			private IVarDeclObject _interface;
			/// <summary>
			/// Only the concrete NetVarProperties type is held; the public setter converts with
			/// "as", so assigning any other INetVarProperties implementation stores null.
			/// </summary>
			private NetVarProperties _netVarProperties;
			private IMetaObject _metaObject;
			/// <summary>
			/// Created in the constructor and possibly null; RaiseEvent, AttachToEvent and
			/// DetachFromEvent forward to it and throw NotSupportedException when it is missing.
			/// </summary>
			private IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider;

			/// <summary>
			/// Returned by both the instance Namespace property and the static NamespaceGuid
			/// property.
			/// </summary>
			private readonly static Guid GUID_POUNAMESPACE = new Guid("{E5B60C93-5445-4e40-ADA9-CD9C005549B4}");

			/// <summary>
			/// Property key the static modification handler uses to read the file link; the
			/// instance UpdateFileLink looks the link up with FileLink.Guid instead.
			/// </summary>
			private readonly static Guid GUID_FILELINK = new Guid("{0E9188E9-4F07-4676-AFB5-399BCDDBC44B}");

			/// <summary>
			/// When true, GetLanguageModel puts the parameterlist attribute line before the
			/// declarations.
			/// </summary>
			[DefaultSerialization("ParameterList")]
			[StorageVersion("3.4.0.0")]
			[DefaultDuplication(DuplicationMethod.Shallow)]
			private bool _bParameterList = false;

			/// <summary>
			/// When true, GetLanguageModel emits the subsequent attribute line after any
			/// parameterlist line and before the declarations; it is not copied when the object is
			/// duplicated.
			/// </summary>
			[DefaultSerialization("AddAttributeSubsequent")]
			[StorageVersion("3.4.4.0")]
			[StorageDefaultValue(false)]
			[DefaultDuplication(DuplicationMethod.None)]
			private bool _bAddAttributeSubsequent = false;

		#endregion Variable Declarations

	//Properties
		#region Properties

			internal static IRefactoringHelper RefactoringHelper { get { return APEnvironment.RefactoringService.Helper; } }

			#region GVLObject Specific

				#region Interface
				/// <summary>
				/// The setter dereferences the new value to make this object its owner, so it must
				/// not be null; the constructor sets it through this setter for that reason.
				/// </summary>
				[DefaultSerialization("Interface")]
				[StorageVersion("3.3.0.0")]
				[DefaultDuplication(DuplicationMethod.Shallow)]
				public IVarDeclObject Interface
				{
					get { return _interface; }
					set
					{
						_interface = value;
						_interface.OwnerObject = this;
					}
				}
				#endregion

				#region NetVarProperties
				[DefaultSerialization("NetVarProperties")]
				[StorageVersion("3.3.0.0")]
				[DefaultDuplication(DuplicationMethod.Shallow)]
				public INetVarProperties NetVarProperties
				{
					get { return _netVarProperties; }
					// A non-NetVarProperties value silently becomes null here, which Export and
					// the refactoring code treat as "no network variables".
					set { _netVarProperties = value as NetVarProperties; }
				}

				/// <summary>
				/// Returns a fresh instance with newly generated task start and end slot ids but
				/// does not attach it; the caller must assign it to NetVarProperties.
				/// </summary>
				public INetVarProperties CreateNetVarProperties()
				{
					NetVarProperties properties = new NetVarProperties();
					properties.guidTaskStartSlot = Guid.NewGuid();
					properties.guidTaskEndSlot = Guid.NewGuid();

					return properties;
				}
				#endregion
				
			#endregion // GVLObject Specific

			#region ILibraryAnalyzerContent
			public IVarDeclObject VarDeclObject { get { return Interface; } }
			public bool CanRename { get { return true; } }

			public Guid Namespace { get { return GUID_POUNAMESPACE; } }
			public static Guid NamespaceGuid	{	get	{	return GUID_POUNAMESPACE;	}	}
			#endregion // ILibraryAnalyzerContent

			#region IObject
			/// <summary>
			/// Reads the TypeGuidAttribute on this class by reflection on every access, so it
			/// always matches the attribute value on the class.
			/// </summary>
			public static Guid TypeGuid { get { return ((TypeGuidAttribute)typeof(GVLObject).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; } }
				
			/// <summary>
			/// The position is split into an upper part and a 16-bit lower part; an upper part
			/// equal to the reserved value names the event-variable field of the network-variable
			/// properties, and every other position is resolved by the embedded interface.
			/// </summary>
			public string GetPositionText(long nPosition)
			{
				long lUpperPart;
				short sLowerPart;	// die letzten 2 Byte der Position
				PositionHelper.SplitPosition(nPosition, out lUpperPart, out sLowerPart);
				if(lUpperPart == RESERVED_POSITION_FOR_NETVAR_EVENT)
				{	// 'Transmit on event' ist gegeben
					return Strings.TransmitOnEvent;
				}
				
				if( _interface == null)
					return null;
				
				return ((IEmbeddedObject)_interface).GetPositionText(nPosition);
			}
				
			/// <summary>
			/// Delegates to the embedded interface, which may adjust nPosition and nLength through
			/// the ref parameters; returns null when there is no interface.
			/// </summary>
			public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
			{
				if(_interface==null)
					return null;
				
				return ((IEmbeddedObject)_interface).GetContentString(ref nPosition, ref nLength, bWord);
			}

			public IMetaObject MetaObject { get { return _metaObject; } set { _metaObject = value; } }

			public bool CheckName(string stName) { return Common.CheckIdentifier(stName);}
			public void HandleRenamed(){}

			#endregion IObject

			#region IIdentifierContainer
			public bool ParameterList
			{
				get { return _bParameterList; }
				set { _bParameterList = value; }
			}

			/// <summary>
			/// Requires MetaObject to be set. Only a parent that is an application object is
			/// reported for update; a top-level list or any other parent type yields an empty
			/// array.
			/// </summary>
			public Guid[] ObjectsToUpdate
			{
				get 
				{
					// if this object belongs to a meta-object ...
					if (_metaObject.ParentObjectGuid != Guid.Empty)
					{
						// get stub of parent object
						IMetaObjectStub stubParent = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);

						// only update if parent object is an application object
						if ((stubParent != null) && (stubParent.ObjectGuid != Guid.Empty) && typeof(IApplicationObject).IsAssignableFrom(stubParent.ObjectType))
							return new Guid[] {_metaObject.ParentObjectGuid};
						
						return new Guid[0];
					}

					return new Guid[0];
				}
			}
			#endregion IIdentifierContainer

			#region GVLObject Specific
			
			#region AddAttributeSubsquent
			public bool AddAttributeSubsequent
			{
				get
				{
					return _bAddAttributeSubsequent;
				}
				set
				{
					_bAddAttributeSubsequent = value;
				}
			}
			#endregion

			#region NetVars

			private const string XML_GVL = "GVL";
#pragma warning disable 414
			private const string XML_NAME = "Name";
#pragma warning restore 414
			private const string XML_DECLARATIONS = "Declarations";
			#endregion //NetVars

			#endregion

			#region ILanguageModelProvider
			/// <summary>
			/// Returns an empty string instead of a model while sub-objects with implicit
			/// declarations are not loaded. The result has the form &lt;language-model
			/// [application-id|plclogic-id] [library-id]&gt;&lt;global-interface id
			/// name&gt;&lt;interface&gt;…&lt;/interface&gt;&lt;body&gt;…&lt;/body&gt;&lt;/global-interface&gt;&lt;/language-model&gt;.
			/// </summary>
			public string GetLanguageModel()
			{
				if (MetaObject == null)
					throw new InvalidOperationException("This object does not belong to a meta object.");

				// prevent lading of embedded objects if their language models are not needed
				if (DeferLanguageModelProvision())
					return string.Empty;

				// At most one of these ids is set, because the parent is tested as an application
				// object before it is tested as PLC logic.
				Guid guidIfApplication = Guid.Empty, guidPlcLogic = Guid.Empty;
				if (_metaObject.ParentObjectGuid != Guid.Empty)
				{
					IMetaObject parentObject = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
					Debug.Assert(parentObject != null);
					if (parentObject.Object is IApplicationObject)
						guidIfApplication = parentObject.ObjectGuid;
					else if (parentObject.Object is IPlcLogicObject)
					{
						guidPlcLogic = parentObject.ObjectGuid;
					}
				}

				// The writer uses no indentation settings, so the output is a single compact XML
				// string returned from the StringWriter.
				StringWriter stw = new StringWriter();
				XmlTextWriter xtw = new XmlTextWriter(stw);
				xtw.WriteStartElement("language-model");
				if (guidIfApplication != Guid.Empty)
					xtw.WriteAttributeString("application-id", guidIfApplication.ToString());
				if (guidPlcLogic != Guid.Empty)
					xtw.WriteAttributeString("plclogic-id", guidPlcLogic.ToString());

				// if owner project is a library, add library id
				IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(_metaObject.ProjectHandle);
				Debug.Assert(project != null);
				if (project.Library)
					xtw.WriteAttributeString("library-id", project.Id);

				xtw.WriteStartElement("global-interface");
				xtw.WriteAttributeString("id", XmlConvert.ToString(_metaObject.ObjectGuid));
				xtw.WriteAttributeString("name", _metaObject.Name);

				string stDeclarations = Interface.GetDeclarationSnippet();
				string stBody = Interface.GetImplementationSnippet();

				StringBuilder sbDeclarations = new StringBuilder();

				if (ParameterList)
					sbDeclarations.AppendLine("{attribute 'parameterlist'}");
				if (AddAttributeSubsequent)
					sbDeclarations.AppendLine("{attribute 'subsequent'}");

				sbDeclarations.Append(stDeclarations);

				// also add implicit declarations of sub objects

				foreach (Guid guidSubObject in _metaObject.SubObjectGuids)
				{
					IMetaObject stubSubObject = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, guidSubObject);
					Debug.Assert(stubSubObject != null);
					if (stubSubObject.Object is IImplicitDeclarationSnippetProvider)
					{
						string stImplicitDeclaration =
							(stubSubObject.Object as IImplicitDeclarationSnippetProvider).GetImplicitDeclarationSnippet();
						if ((stImplicitDeclaration != null))
							sbDeclarations.AppendFormat("{0}\r\n", stImplicitDeclaration);
					}
				}

				// Syncs the linked file first so the warning below reflects the current link
				// state; a non-empty message is inserted at index 0, ahead of the attribute lines.
				UpdateFileLink();
				if (_stLinkedFileMessage != string.Empty)
					sbDeclarations.Insert(0, "\r\n{warning '" + _stLinkedFileMessage + "'}\r\n");

				// The interface element is omitted when there are no declarations, attributes,
				// implicit declarations or warning; the body element is omitted only when the
				// snippet is null.
				if (sbDeclarations.Length > 0)
					xtw.WriteElementString("interface", sbDeclarations.ToString());

				if (stBody != null)
					xtw.WriteElementString("body", stBody);

				xtw.WriteEndElement();
				xtw.WriteEndElement();

				xtw.Close();
				return stw.ToString();
			}

			/// <summary>
			/// Uses stubs so the check itself loads no sub-objects; it returns true as soon as one
			/// sub-object whose type provides implicit declarations is not yet loaded, and false
			/// when there are none.
			/// </summary>
			public bool DeferLanguageModelProvision()
			{
				foreach (Guid guidSubObject in _metaObject.SubObjectGuids)
				{
					IMetaObjectStub stubSubObject = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, guidSubObject);
					Debug.Assert(stubSubObject != null);
					if (typeof(IImplicitDeclarationSnippetProvider).IsAssignableFrom(stubSubObject.ObjectType))
					{
						if (!APEnvironment.ObjectMgr.IsObjectLoaded(stubSubObject.ProjectHandle, stubSubObject.ObjectGuid))
							return true;
					}
				}
				return false;
			}
			#endregion // ILanguageModelProvider

			#region IRelationshipValidator Members

			/// <summary>
			/// Parent and child relationship rules are shared through Common rather than decided
			/// here.
			/// </summary>
			public bool AcceptsChildObject(Type childObjectType)
			{
				return Common.AcceptsChildObject(childObjectType);
			}

			public bool AcceptsParentObject(IObject parentObject)
			{
				return Common.AcceptsParentObject(parentObject);
			}

			public int CheckRelationships(IObject parentObject, IObject[] childObjects)
			{
				return Common.CheckRelationships(parentObject, childObjects);
			}

			#endregion

			#region IEmbeddedObjectProvider Members

			/// <summary>
			/// Always a single-element array, even when the interface field is null.
			/// </summary>
			public IEmbeddedObject[] EmbeddedObjects
			{
				get	{	return new IEmbeddedObject[] { _interface };		}
			}

			public IUniqueIdGenerator UniqueIdGenerator
			{
				get { return _idGen; }
			}
			/// <summary>
			/// Per-instance id generator handed to embedded objects through UniqueIdGenerator.
			/// </summary>
			private LocalUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();

			#endregion

			#region IPropertyMetaDataProvider Members

			/// <summary>
			/// Fixed flags: properties dialog, exclude-from-build and link-always are enabled,
			/// while external, system-call and compiler-define settings are not.
			/// </summary>
			public bool ShowPropertiesDialog { get { return true; } }
			public bool ExcludeFromBuildEnabled { get { return true; } }
			public bool ExternalEnabled { get { return false; } }
			public bool EnableSystemCallEnabled { get { return false; } }
			public bool LinkAlwaysEnabled { get { return true; } }
			public bool CompilerDefinesEnabled { get { return false; } }
			#endregion

			#region IFindReplace Members

			/// <summary>
			/// Returns null when the embedded interface does not support IFindReplace.
			/// </summary>
			public SearchableTextBlock[] GetSearchableTextBlocks()
			{
				IFindReplace iFindReplace = _interface as IFindReplace;
				
				if (iFindReplace == null)
					return null;

				return iFindReplace.GetSearchableTextBlocks();
			}

			#endregion

			#region IFindReplace2 Members
			/// <summary>
			/// Tries a direct IFindReplace2 call first and then the generic
			/// "GetSearchableTextBlocks" function; it returns null when neither is available. The
			/// generic input is
			/// &lt;Input&gt;&lt;nPosition&gt;…&lt;/nPosition&gt;&lt;nLength&gt;…&lt;/nLength&gt;&lt;/Input&gt;,
			/// which is the same shape that CallFunction parses.
			/// </summary>
			public SearchableTextBlock[] GetSearchableTextBlocks(long nPosition, int nLength)
			{
				SearchableTextBlock[] ret = null;

				if (_interface != null && (_interface is IFindReplace2))
					ret = ((IFindReplace2)_interface).GetSearchableTextBlocks(nPosition, nLength);
				else if (null != _interface && _interface is IGenericInterfaceExtensionProvider && ((IGenericInterfaceExtensionProvider)_interface).IsFunctionAvailable("GetSearchableTextBlocks"))
				{
					System.Xml.XmlDocument inputFunctionGetSearchableTextBlocks = new XmlDocument();
					inputFunctionGetSearchableTextBlocks.AppendChild(inputFunctionGetSearchableTextBlocks.CreateElement("Input"));
					inputFunctionGetSearchableTextBlocks.DocumentElement.AppendChild(inputFunctionGetSearchableTextBlocks.CreateElement("nPosition"));
					inputFunctionGetSearchableTextBlocks.DocumentElement["nPosition"].InnerText = nPosition.ToString();
					inputFunctionGetSearchableTextBlocks.DocumentElement.AppendChild(inputFunctionGetSearchableTextBlocks.CreateElement("nLength"));
					inputFunctionGetSearchableTextBlocks.DocumentElement["nLength"].InnerText = nLength.ToString();

					System.Xml.XmlDocument outputFunctionGetSearchableTextBlocks = ((IGenericInterfaceExtensionProvider)_interface).CallFunction("GetSearchableTextBlocks", inputFunctionGetSearchableTextBlocks);

					List<SearchableTextBlock> retList = new List<SearchableTextBlock>();
					// Only SearchableTextBlock child elements become blocks; a missing Text
					// element leaves Text null, and a missing PositionIds or PositionOffsets
					// element leaves that array null rather than empty.
					foreach (XmlNode searchableTextBlockXml in outputFunctionGetSearchableTextBlocks.DocumentElement.ChildNodes)
					{
						if (searchableTextBlockXml is XmlElement && searchableTextBlockXml.Name == "SearchableTextBlock")
						{
							SearchableTextBlock searchableTextBlock = new SearchableTextBlock();
							searchableTextBlock.Text = ((XmlElement)searchableTextBlockXml)["Text"] != null ? ((XmlElement)searchableTextBlockXml)["Text"].InnerText : null;
							if (((XmlElement)searchableTextBlockXml)["PositionIds"] != null)
							{
								List<long> positionIdsList = new List<long>();
								foreach (XmlNode positionIdXml in ((XmlElement)searchableTextBlockXml)["PositionIds"].ChildNodes)
								{
									long positionId;
									// Entries that are not PositionId elements or do not parse as
									// long are skipped, so the array can be shorter than the XML
									// list.
									if (positionIdXml is XmlElement && positionIdXml.Name == "PositionId" && long.TryParse(((XmlElement)positionIdXml).InnerText, out positionId))
									{
										positionIdsList.Add(positionId);
									}
								}
								searchableTextBlock.PositionIds = positionIdsList.ToArray();
							}
							else
								searchableTextBlock.PositionIds = null;
							if (((XmlElement)searchableTextBlockXml)["PositionOffsets"] != null)
							{
								List<int> positionOffsetsList = new List<int>();
								foreach (XmlNode positionOffsetXml in ((XmlElement)searchableTextBlockXml)["PositionOffsets"].ChildNodes)
								{
									int positionOffset;
									if (positionOffsetXml is XmlElement && positionOffsetXml.Name == "PositionOffset" && int.TryParse(((XmlElement)positionOffsetXml).InnerText, out positionOffset))
									{
										positionOffsetsList.Add(positionOffset);
									}
								}
								searchableTextBlock.PositionOffsets = positionOffsetsList.ToArray();
							}
							else
								searchableTextBlock.PositionOffsets = null;

							retList.Add(searchableTextBlock);
						}
					}

					ret = retList.ToArray();
				}

				return ret;
			}
			#endregion

			/// <summary>
			/// Does nothing when the embedded interface does not implement IFindReplace.
			/// </summary>
			public void Replace(long nPosition, int nLength, string stReplacement)
			{
				IFindReplace findReplace = _interface as IFindReplace;

				if (findReplace != null)
				{
					findReplace.Replace(nPosition, nLength, stReplacement);
				}
			}

			/// <summary>
			/// Registered once by the static constructor for all objects; it ignores non-GVL
			/// objects and edits whose editor is a file link, so that only edits made elsewhere
			/// mark a linked file as changed.
			/// </summary>
			private static void OnObjectModified(object sender, ObjectModifiedEventArgs e)
			{
				IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
				// if this object is a gvl
				if (typeof(IGVLObject).IsAssignableFrom(metaObjectStub.ObjectType))
				{
					// if this object was modified using the file link editor -> ignore this event
					if (e.Editor != null && typeof(IFileLink).IsAssignableFrom(e.Editor.GetType()))
						return;

					IMetaObject obj = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid);
					IFileLink fl = obj.GetProperty(GUID_FILELINK) as IFileLink;
					// if this object has a file link property with a file name not empty ...
					if (fl != null && !string.IsNullOrEmpty(fl.FileName))
					{	// setze den Timestamp um die Datei als 'geändert' zu markieren
						// Ticks of DateTime.MinValue is 0, which will not equal the file's real
						// write time, so the next Export or Import check no longer sees the file
						// as up to date.
						fl.TimeStamp = DateTime.MinValue.Ticks;
						obj = APEnvironment.ObjectMgr.GetObjectToModify(obj);
						obj.AddProperty(fl as IObjectProperty);
						APEnvironment.ObjectMgr.SetObject(obj, true, fl);
					}
				}
			}

			private string	_stLinkedFileMessage = String.Empty;

			/// <summary>
			/// A link has one Linkage value, so at most one of export or import runs; success, or
			/// no file name, leaves the message empty. PutLanguageModel is called only when the
			/// message changes, so repeated calls in the same state do not republish.
			/// </summary>
			public void UpdateFileLink()
			{
				FileLink fl = _metaObject.GetProperty(FileLink.Guid) as FileLink;
				String message = String.Empty;

				if (fl != null && !string.IsNullOrEmpty(fl.FileName))
				{
					if (fl.Linkage == LinkType.Export && !Export(fl))
					{
						message = String.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FileNotExported"), fl.FileName);
					}
					if (fl.Linkage == LinkType.Import && !Import(fl))
					{
						message = String.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FileNotImported"), fl.FileName);
					}
				}
				
				if (message != _stLinkedFileMessage)
				{
					_stLinkedFileMessage = message;
					APEnvironment.LanguageModelMgr.PutLanguageModel(this, true);
				}
			}

			// import: datei => gvl
			private bool Import(FileLink fl)
			{
				try
				{
					// Resolves a relative link name against the primary project's path.
					string path = FileLink.GetAbsolutePath(fl.FileName, APEnvironment.Engine.Projects.PrimaryProject.Path, true);

					if (!AuthFile.Exists(path))
						return false;

					// A stored timestamp equal to the file's write time means the file has not
					// changed since the last sync, so it is reported as imported without being
					// read.
					long ticks = AuthFile.GetLastWriteTime(path).Ticks;
					if (fl.TimeStamp == ticks)
						return true;

					XmlDocument doc = new XmlDocument();
					// A null resolver stops XmlDocument from fetching external resources such as
					// DTDs while loading.
					doc.XmlResolver = null;

					// load into the xml structure
					using (AuthFileStream fs = AuthFile.OpenRead(path))
						doc.Load(fs);

					// no childnodes -> return false
					if (!doc.HasChildNodes)
						return false;

                    // get the GVL node
                    XmlNode gvlNode = null;
                    // Only the first top-level GVL element is used; without one the import fails.
                    foreach (XmlNode nodeChild in doc.ChildNodes)
                    {
                        if (nodeChild.NodeType == XmlNodeType.Element && nodeChild.Name == XML_GVL)
                        {
                            gvlNode = nodeChild;
                            break;
                        }
                    }
                    if (gvlNode == null)
                        return false;

					// The first Declarations child replaces the whole declaration text of an
					// editable copy. The file's write time is then stored in the link and the
					// object is committed. Having no Declarations child, or any exception, returns
					// false.
					foreach (XmlNode nodeChild in gvlNode.ChildNodes)
					{
						if (nodeChild.Name == XML_DECLARATIONS)
						{
							IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToModify(_metaObject);
							if (metaObject == null)
								return false;

							((metaObject.Object as IGVLObject).Interface as ITextVarDeclObject).TextDocument.Text = nodeChild.InnerText;
							fl.TimeStamp = AuthFile.GetLastWriteTime(path).Ticks;
							metaObject.AddProperty(fl as IObjectProperty);
							APEnvironment.ObjectMgr.SetObject(metaObject, true, fl);
							return true;
						}
					}
				}
				catch
				{}
			
				return false;
			}

			/// <summary>
			/// Writes &lt;GVL&gt;&lt;Declarations&gt;CDATA&lt;/Declarations&gt;…&lt;/GVL&gt;, with
			/// network-variable nodes appended by NetVarProperties. It returns true early when the
			/// file exists and its write time equals the stored timestamp, and any exception
			/// returns false.
			/// </summary>
			private bool Export(FileLink fl)
			{
				try
				{
					string path = FileLink.GetAbsolutePath(fl.FileName, APEnvironment.Engine.Projects.PrimaryProject.Path, true);
					long ticks = AuthFile.GetLastWriteTime(path).Ticks;

					// falls die datei schon exportiert und unverändert ist -> exit
					if (AuthFile.Exists(path) && (fl.TimeStamp == ticks))
						return true;

					XmlDocument doc = new XmlDocument();
					XmlNode xnGVL = doc.CreateElement(XML_GVL);
					doc.AppendChild(xnGVL);

					// get declarations
					ITextVarDeclObject tvd = Interface as ITextVarDeclObject;
					if (tvd == null)
						return false;

					// create node
					XmlNode xn = doc.CreateElement(XML_DECLARATIONS);
					xnGVL.AppendChild(xn);

					// A CDATA section keeps the declaration text unescaped, and Import reads it
					// back through InnerText.
					XmlNode cd = doc.CreateCDataSection(tvd.TextDocument.Text);
					xn.AppendChild(cd);

					// When the network-variable export fails, nothing is written to disk and the
					// link timestamp is left unchanged.
					if (_netVarProperties != null && !_netVarProperties.Export(doc, xnGVL))
						return false;

					// FileMode.Create truncates an existing file, so the previous contents are
					// replaced entirely.
					AuthFileStream fs = AuthFile.Open(path, FileMode.Create, FileAccess.Write, FileShare.None);
					doc.Save(fs);
					fs.Close();

					IMetaObject3 metaObject = APEnvironment.ObjectMgr.GetObjectToModify(_metaObject) as IMetaObject3;
					if (metaObject == null)
						return false;

					// The timestamp is stored after the write, so an immediate second Export finds
					// it equal to the file time and skips rewriting.
					fl.TimeStamp = AuthFile.GetLastWriteTime(path).Ticks;
					metaObject.AddProperty(fl);
					APEnvironment.ObjectMgr.SetObject(metaObject, true, fl);
					return true;
				}
				catch
				{}
				return false;
			}

			#endregion //Properties

		#region IGenericInterfaceExtensionProvider Members

			/// <summary>
			/// A null name throws; "GetSearchableTextBlocks" is the only function offered, with
			/// exact, case-sensitive matching.
			/// </summary>
			public bool IsFunctionAvailable(string stFunction)
			{
				if (stFunction == null) throw new ArgumentNullException("stFunction");

				if (stFunction == "GetSearchableTextBlocks")
				{
					return true;
				}

				return false;
			}

			/// <summary>
			/// Wraps the two-argument GetSearchableTextBlocks for XML callers. It parses nPosition
			/// and nLength, calls the method, and writes each block in the shape that method itself
			/// parses. An unknown function name yields an empty &lt;Output/&gt;, and missing or
			/// non-numeric arguments throw from Parse.
			/// </summary>
			public XmlDocument CallFunction(string stFunction, XmlDocument functionData)
			{
				if (stFunction == null) throw new ArgumentNullException("stFunction");
				if (functionData == null) throw new ArgumentNullException("functionData");

				XmlDocument output = new XmlDocument();
				output.AppendChild(output.CreateElement("Output"));

				if (stFunction == "GetSearchableTextBlocks")
				{
					Int64 nPosition = Int64.Parse(functionData.DocumentElement["nPosition"].InnerText);
					Int32 nLength = Int32.Parse(functionData.DocumentElement["nLength"].InnerText);

					SearchableTextBlock[] searchableTextBlocks = GetSearchableTextBlocks(nPosition, nLength);

					if (searchableTextBlocks != null)
					{
						foreach (SearchableTextBlock searchableTextBlock in searchableTextBlocks)
						{
							XmlElement searchableTextBlockElem = output.CreateElement("SearchableTextBlock");
							output.DocumentElement.AppendChild(searchableTextBlockElem);

							// Null Text or null arrays are left out, so a reader of this output
							// gets null back rather than an empty value.
							if (searchableTextBlock.Text != null)
							{
								XmlElement textElem = output.CreateElement("Text");
								searchableTextBlockElem.AppendChild(textElem);
								textElem.InnerText = searchableTextBlock.Text;
							}

							if (searchableTextBlock.PositionIds != null)
							{
								XmlElement positionIdsElem = output.CreateElement("PositionIds");
								searchableTextBlockElem.AppendChild(positionIdsElem);

								foreach (Int64 nCurrPosition in searchableTextBlock.PositionIds)
								{
									XmlElement positionIdElem = output.CreateElement("PositionId");
									positionIdsElem.AppendChild(positionIdElem);
									positionIdElem.InnerText = nCurrPosition.ToString();
								}
							}

							if (searchableTextBlock.PositionOffsets != null)
							{
								XmlElement positionOffsetsElem = output.CreateElement("PositionOffsets");
								searchableTextBlockElem.AppendChild(positionOffsetsElem);

								foreach (Int32 nCurrOffset in searchableTextBlock.PositionOffsets)
								{
									XmlElement positionOffsetElem = output.CreateElement("PositionOffset");
									positionOffsetsElem.AppendChild(positionOffsetElem);
									positionOffsetElem.InnerText = nCurrOffset.ToString();
								}
							}
						}
					}
				}

				return output;
			}
		#endregion

		#region IGenericInterfaceExtensionProvider Members
			// methods and events are deferred to the _baseGenericInterfaceExtensionProvider object
			public void RaiseEvent(string stEvent, XmlDocument eventData)
			{
				// Forwards to the base provider when one was created; otherwise the event is
				// unsupported.
				if (_baseGenericInterfaceExtensionProvider != null)
					_baseGenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
                else
                    throw new System.NotSupportedException();
            }
			#endregion

		#region IGenericInterfaceExtensionProvider Members
		public void AttachToEvent(string stEvent, GenericEventDelegate callback)
			{
				if (_baseGenericInterfaceExtensionProvider != null)
					_baseGenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
                else
                    throw new System.NotSupportedException();
            }
		#endregion

		#region IGenericInterfaceExtensionProvider Members
		public void DetachFromEvent(string stEvent, GenericEventDelegate callback)
			{
				if (_baseGenericInterfaceExtensionProvider != null)
					_baseGenericInterfaceExtensionProvider.DetachFromEvent(stEvent, callback);
                else
                    throw new System.NotSupportedException();
            }
			#endregion

		#region ctor
			/// <summary>
			/// Assigning through the Interface setter makes this object the owner of the new
			/// declaration object.
			/// </summary>
			public GVLObject()
			{
				Interface = APEnvironment.CreateVarDeclObject();
				_baseGenericInterfaceExtensionProvider = APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl();
			}
		#endregion

		#region static ctor
			/// <summary>
			/// Runs once for the type, so a single static handler serves every instance.
			/// </summary>
			static GVLObject()
			{
				// refresh gvl content - if shown by another editor (such as fileEditor)
				ObjectModifiedEventHandler handlerGVL = OnObjectModified;
				APEnvironment.ObjectMgr.ObjectModified += handlerGVL;
			}
		#endregion

		
		#region ISupportRefactoring Members

		/// <summary>
		/// Supported operations are decided solely by the embedded declaration object.
		/// </summary>
		public bool Supports(Type operation)
		{
			return RefactoringHelper.CheckRefactoringSupportForEmbeddedObjects(operation, Interface);
		}

		/// <summary>
		/// The event variable is refactored first, then the embedded objects; the result is true if
		/// either step changed something.
		/// </summary>
		public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences)
		{
			bool bChanged = false;

			RefactorNetworkEventVariable(crossReferences, out bChanged);

			bChanged |= RefactoringHelper.PerformRefactoringForEmbeddedObjects(refactoringEvent, crossReferences, Interface);

			return bChanged;
		}

		/// <summary>
		/// Edits a copy of the event-variable text. It applies only cross references at the
		/// reserved position whose offset and length lie inside the current text, and only rename
		/// operations. For example, "gvl.bSend" with a reference at offset 4, length 5 renamed to
		/// bTrigger becomes "gvl.bTrigger".
		/// </summary>
		private void RefactorNetworkEventVariable(ICrossRefCollection crossReferences, out bool bChanged)
		{
			bChanged = false;

			if (this.NetVarProperties != null && !String.IsNullOrWhiteSpace(this.NetVarProperties.EventVariable))
			{
				StringBuilder builder = new StringBuilder(this.NetVarProperties.EventVariable);

				foreach (ICrossReferenceNode crossReference in crossReferences)
				{
					if (crossReference.Position == RESERVED_POSITION_FOR_NETVAR_EVENT	&&
						crossReference.PositionOffset >= 0								&&
						crossReference.PositionOffset + crossReference.Length <= builder.Length)
					{
						IRefactoringRenameOperation operation = crossReferences.GetOperationFor(crossReference) as IRefactoringRenameOperation;

						if (operation != null)
						{
							String oldName = operation.OldName;
							String newName = operation.NewName;

							ICrossReferenceNode2 crossRefNode2 = crossReference as ICrossReferenceNode2;
							if (crossRefNode2 != null)
							{
								if (!String.IsNullOrEmpty(crossRefNode2.ShadowedNewText))
								{
									// A non-empty shadowed new text takes precedence over the
									// operation's new name.
									newName = crossRefNode2.ShadowedNewText;
								}
								if (!String.IsNullOrEmpty(crossRefNode2.ShadowedOldText))
								{
									oldName = operation.OldName;
								}
							}

							if (oldName != newName)
							{
								// The text found at the reference is compared with the old name
								// case-insensitively, and only a match is replaced.
								String nameToRefactor = builder.ToString().Substring((int)crossReference.PositionOffset, (int)crossReference.Length);
								if (nameToRefactor.Equals(oldName, StringComparison.OrdinalIgnoreCase))
								{
									builder.Replace(nameToRefactor, newName, (int)crossReference.PositionOffset, nameToRefactor.Length);
								}
							}
						}
					}
				}

				String sNewEvent = builder.ToString();
				// bChanged is set only when the final text differs from the stored event variable,
				// so references that match nothing report no change.
				if (sNewEvent != this.NetVarProperties.EventVariable)
				{
					this.NetVarProperties.EventVariable = sNewEvent;
					bChanged = true;
				}
			}
		}
		#endregion
	}
}
