/*
 * Represents a task-local global variable list whose declarations are held by an embedded var-decl
 * object, and turns them into the XML language model the compiler consumes. GetLanguageModel wraps
 * the declaration snippet in attributes and appends implicit declarations from sub-objects. A
 * static handler on BeforeCompile walks the subobjects of the compiled application and pushes each
 * task-local list's model, with its precompile signature, through TaskLocalVariablesHelper. A
 * static handler on ObjectModified resets the file-link timestamp when a task-local list changes.
 * Find/replace and refactoring calls go to the embedded interface object, either directly or
 * through an XML-based generic function call whose request and response formats mirror each other.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using System.Xml;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.VarDeclObject;

using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.Refactoring;

namespace PELTELOR.ElreVia.GVLObject
{
	/// <summary>
	/// Object type for a task-local variable list in the project tree, identified by the TypeGuid
	/// attribute; it plugs into the object manager through the interfaces listed below and keeps
	/// its declarations in the Interface property.
	/// </summary>
	[TypeGuid("{C2CDA7A9-0BA4-4146-B563-22A42FA0EB72}")]
	[StorageVersion("3.5.13.0")]
    [SuppressMessage("Minor Code Smell", "S101:Types should be named in PascalCase", Justification = "'GVL' is a commonly used term and should not be replaced by 'Gvl'")]
    public class TasklocalGVLObject : GenericObject2, ITasklocalGVLObject, IGVLObject4, IGVLObject3, IGVLObject2, IGVLObject,
        ILanguageModelProvider, IFindReplace2, IFindReplace, ILanguageModelProviderWithDependencies, IDeferrableLanguageModelProvider,
        IGenericInterfaceExtensionProvider, IGenerateableObject, ISupportRefactoring, ILanguageModelProviderBuildPropertiesControl, IHasNetVarProperties {
		/// <summary>
		/// Read once from this class's own TypeGuid attribute, so it always matches the attribute
		/// above.
		/// </summary>
		public static readonly Guid TYPEGUID = (TypeGuidAttribute.FromType (typeof (TasklocalGVLObject))).Guid;

		/// <summary>
		/// Text position used to address the network event variable, which has no embedded object
		/// of its own; GetPositionText and RefactorNetworkEventVariable compare the split text
		/// position or the cross-reference position against it.
		/// </summary>
		internal const long RESERVED_POSITION_FOR_NETVAR_EVENT = 281474976710655L;

		#region object content ----------------------------------------------------------------------------

		/// <summary>
		/// Embedded declaration object; set only through the Interface property so its OwnerObject
		/// stays pointed at this instance.
		/// </summary>
		private IVarDeclObject _interface;
			
		/// <summary>
		/// Link to the project tree; most members read ProjectHandle, ObjectGuid, ParentObjectGuid
		/// and SubObjectGuids from it, so it must be set before they are called.
		/// </summary>
		private IMetaObject _metaObject;
		/// <summary>
		/// May be null when the environment provides no implementation; the event methods then
		/// throw NotImplementedException.
		/// </summary>
		private readonly IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider;

		/// <summary>
		/// Returned by Namespace and NamespaceGuid for every instance of this class.
		/// </summary>
		private static readonly Guid GUID_POUNAMESPACE = new Guid("{E5B60C93-5445-4e40-ADA9-CD9C005549B4}");
		/// <summary>
		/// Key of the file-link property that OnObjectModified looks up on the meta object.
		/// </summary>
		private static readonly Guid GUID_FILELINK = new Guid("{0E9188E9-4F07-4676-AFB5-399BCDDBC44B}");

		/// <summary>
		/// Shared refactoring helper from the environment, used by Supports and Perform for the
		/// embedded interface.
		/// </summary>
		internal static IRefactoringHelper RefactoringHelper
		{
			get
			{
				return APEnvironment.RefactoringService.Helper;
			}
		}
		
		/// <summary>
		/// Per-instance id source exposed through UniqueIdGenerator.
		/// </summary>
		private readonly LocalUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();

		#region properties ---------------------------------------------------

		/// <summary>
		/// Persisted flag; when true, GetLanguageModel prefixes the interface with the
		/// 'parameterlist' attribute.
		/// </summary>
		[DefaultSerialization ("ParameterList")]
		[StorageVersion ("3.5.13.0")]
		[StorageDefaultValue (false)]
		[DefaultDuplication (DuplicationMethod.Copy)]
		private bool _bParameterList;

		/// <summary>
		/// Persisted flag; when true, GetLanguageModel adds the 'subsequent' attribute. Duplication
		/// copies the reference rather than the value.
		/// </summary>
		[DefaultSerialization ("AddAttributeSubsequent")]
		[StorageVersion ("3.5.13.0")]
		[StorageDefaultValue (false)]
		[DefaultDuplication (DuplicationMethod.Reference)]
		private bool _bAddAttributeSubsequent;


        // For backwards compatibility, the serialization names of these special members must not be changed!
        // _guidTaskForWriteAccess is serialized as "TaskForWrite"
        private Guid _guidTaskForWriteAccess = Guid.Empty;

        /// <summary>
        /// Marked ignorable for storage and copied on duplication; left empty by the parameterless
        /// constructor.
        /// </summary>
        [DefaultSerialization("GuidImplicitDUT")]
        [StorageVersion("3.5.13.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private Guid _guidImplicitDUT = Guid.Empty;

        [DefaultSerialization("GuidImplicitGVL")]
        [StorageVersion("3.5.13.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private Guid _guidImplicitGVL = Guid.Empty;
        #endregion
        #endregion object content
        #region reflection --------------------------------------------------------------------------------

        /// <summary>
        /// Runs once per type initialization, so each handler is registered a single time for all
        /// instances.
        /// </summary>
        static TasklocalGVLObject ()
        {
			// register global event handlers
			APEnvironment.ObjectMgr.ObjectModified += OnObjectModified;
            APEnvironment.LanguageModelMgr.BeforeCompile += OnBeforeCompile;
        }

		#endregion reflection

		#region constructors (inkl. Factory Methods) ------------------------------------------------------
		
		/// <summary>
		/// Used for duplication; the implicit DUT and GVL GUIDs remain Guid.Empty here.
		/// </summary>
		public TasklocalGVLObject()
		{
			Interface = APEnvironment.CreateVarDeclObject();
			_baseGenericInterfaceExtensionProvider = APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl();
            // this constructor cannot generate the GUIDs because it may only be used for the duplications.
            // genuine GVL objects are created by 'VersionState'.
		}

        /// <summary>
        /// Unlike the parameterless constructor, this one gives the implicit DUT and implicit GVL
        /// fresh GUIDs.
        /// </summary>
        public TasklocalGVLObject(bool bCreateGuids)
        {
            Interface = APEnvironment.CreateVarDeclObject();
            _baseGenericInterfaceExtensionProvider = APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl();
            _guidImplicitDUT = Guid.NewGuid();
            _guidImplicitGVL = Guid.NewGuid();
        }

		#region properties --------------------------------------------------------------------------------

		/// <summary>
		/// Serialized under "Interface" and copied on duplication; the setter needs a non-null
		/// value because it writes OwnerObject on it.
		/// </summary>
		[DefaultSerialization ("Interface")]
		[StorageVersion ("3.5.13.0")]
		[DefaultDuplication (DuplicationMethod.Copy)]
		public IVarDeclObject Interface
		{
			get
			{
				return _interface;
			}
			set
			{
				_interface = value;
				_interface.OwnerObject = this;
			}
		}

        /// <summary>
        /// Serialized as "NetVarProperties", but the getter returns null and the setter discards
        /// the value, so no network variable settings are kept.
        /// </summary>
        [DefaultSerialization("NetVarProperties")]
        [StorageVersion("3.5.13.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        public INetVarProperties NetVarProperties
        {
            // Added for compatibility. Networked variable properties are not supported in a task local variable list.
            get
            {
                return null;
            }
            set
            {
                // ignore a new value but do not throw an exception because the DataTransferVisitor wants to set this property
                // but the task local variable list is created in the same way as a GVL.
            }
        }

        /// <summary>
        /// 'VersionState' created a new GVL project handle for this GVL.
        /// The 'PreProcessEvent' inspects if _guidImplicitGVL is not Guid.Empty and affects if the implicit DUT is initialized.
        /// Once the object is defrosted, the GUIDs should be initialized to the empty guid.
        /// </summary>
        public Guid GuidImplicitDUT
        {
            get
            {
                return _guidImplicitDUT;
            }
            internal set
            {
                _guidImplicitDUT = value;
            }
        }

        /// <summary>
        /// 'VersionState' created a new GVL project handle for this GVL.
        /// The 'PreProcessEvent' inspects if _guidImplicitGVL is not Guid.Empty and affects if the implicit DUT is initialized.
        /// Once the object is defrosted, the GUIDs should be initialized to the empty guid.
        /// </summary>
        public Guid GuidImplicitGVL
        {
            get
            {
                return _guidImplicitGVL;
            }
            internal set
            {
                _guidImplicitGVL = value;
            }
        }
        #endregion properties
        #endregion constructors

        #region ITasklocalGVLObject Member
        /// <summary>
        /// Task-local lists have no network variable properties, so nothing is created.
        /// </summary>
        public INetVarProperties CreateNetVarProperties()
        {
            return null;
        }
        
        #endregion

        #region IGVLObject Members
        public IVarDeclObject VarDeclObject
		{
			get
			{
				return Interface;
			}
		}

		/// <summary>
		/// Renaming is permitted for every task-local list.
		/// </summary>
		public bool CanRename
		{
			get
			{
				return true;
			}
		}
		#endregion

		#region IPouObject Members

		public Guid Namespace
		{
			get
			{
				return NamespaceGuid;
			}
		}

		/// <summary>
		/// Static access to the same namespace GUID, usable without an instance.
		/// </summary>
		public static Guid NamespaceGuid
		{
			get
			{
				return GUID_POUNAMESPACE;
			}
		}

		/// <summary>
		/// Reads the first TypeGuidAttribute declared directly on GVLObject (inherited ones are not
		/// searched); indexing [0] throws if that type has none.
		/// </summary>
		public static Guid TypeGuid
		{
			get
			{
				return ((TypeGuidAttribute)typeof(GVLObject).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
			}
		}

		#endregion

		/// <summary>
		/// Turns an encoded position into display text, with a fixed label for the reserved event
		/// position and otherwise the interface object's text.
		/// </summary>
		public string GetPositionText(long nPosition)
		{
			long nTextPosition;
			short nObjectRole;
			// Only the text part is compared below; the object role is extracted but unused.
			PositionHelper.SplitPosition(nPosition, out nTextPosition, out nObjectRole);

			if (nTextPosition == RESERVED_POSITION_FOR_NETVAR_EVENT)
			{
				return Strings.TransmitOnEvent;
			}
			// Without an interface object there is no text to show, so null is returned instead of
			// throwing.
			if (_interface == null)
				return null;
			return _interface.GetPositionText(nPosition);

		}

		/// <summary>
		/// Passes the ref position and length to the interface object, which may adjust them;
		/// returns null when there is no interface.
		/// </summary>
		public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			if (_interface == null)
				return null;
			return _interface.GetContentString(ref nPosition, ref nLength, bWord);
		}

		public IMetaObject MetaObject
		{
			get
			{
				return _metaObject;
			}
			set
			{
				_metaObject = value;
			}
		}		
		
		/// <summary>
		/// Name validity is decided entirely by the common identifier check.
		/// </summary>
		public bool CheckName(string stName)
		{
			return Common.CheckIdentifier(stName);
		}

		public void HandleRenamed()
		{
		}

		public bool ParameterList
		{
			get
			{
				return _bParameterList;
			}
			set
			{
				_bParameterList = value;
			}
		}

		/// <summary>
		/// Returns the parent's GUID only when the parent exists, has a non-empty GUID and is an
		/// application object; any other case yields an empty array. Needs MetaObject to be set.
		/// </summary>
		public Guid[] ObjectsToUpdate
		{
			get
			{
				if (_metaObject.ParentObjectGuid != Guid.Empty)
				{
					IMetaObjectStub metaobj = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle,
						_metaObject.ParentObjectGuid);
					// A parent that is missing or not an application gets no update request.
					if (metaobj == null || metaobj.ObjectGuid == Guid.Empty || !typeof(ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(metaobj.ObjectType))
					{
						return new Guid[0];
					}
					return new Guid[] { _metaObject.ParentObjectGuid };
				}
				return new Guid[0];
			}
		}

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

		#region properties -----------------------------------------------------
        public bool ShowPropertiesDialog
        {
            get
            {
                return true;
            }
        }

		public bool ExcludeFromBuildEnabled
		{
			get
			{
				return true;
			}
		}

		public bool ExternalEnabled
		{
			get
			{
				return false;
			}
		}

		public bool EnableSystemCallEnabled
		{
			get
			{
				return false;
			}
		}

		public bool LinkAlwaysEnabled
		{
            // there are no instances of the task local variable list in libraries
			get
			{
				return true;
			}
		}

		public bool CompilerDefinesEnabled
		{
			get
			{
				return false;
			}
		}

        /// <summary>
        /// The name of the global task guid of this guid.
        /// This name contains the prefix 'TaskGuid_' instead of 'Task_'.
        /// In the meta-object tree design, the task local variable list is a sub object of the global parent task guid node.
        /// But 'GlobalUnitsGenerator' expects the 'VersionState.MappingTask' guid to name this gvl in the generated code.
        /// Therefore the GVL object needs to know the parent task guid which is set after instanciation.
        /// </summary>
        [DefaultSerialization("TaskForWrite")]
        [StorageVersion("3.5.13.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        public Guid GuidTaskForWriteAccess
        {
            // Serialized as "TaskForWrite"; GetLanguageModel looks this GUID up to get the task
            // name written into the 'task_local_gvl' attribute, so it must be set after the object
            // is created.
            get
            {
                return _guidTaskForWriteAccess;
            }
            set
            {
                _guidTaskForWriteAccess = value;
            }
        }

        /// <summary>
        /// Returns null when the interface object does not support find/replace.
        /// </summary>
        public SearchableTextBlock[] GetSearchableTextBlocks()
		{
			IFindReplace findReplace = _interface as IFindReplace;
			if (findReplace == null)
			{
				return null;
			}
			return findReplace.GetSearchableTextBlocks();
		}

		/// <summary>
		/// Tries the typed IFindReplace2 call first, then the generic XML function of the interface
		/// object, and returns null when neither is available.
		/// </summary>
		public SearchableTextBlock[] GetSearchableTextBlocks(long nPosition, int nLength)
		{
			SearchableTextBlock[] searchableTextBlocks = null;
			// Updated implementation using IFindReplace2.
			if (_interface != null && _interface is IFindReplace2)
			{
				searchableTextBlocks = ((IFindReplace2)_interface).GetSearchableTextBlocks(nPosition, nLength);
			}
			else if (_interface != null && _interface is IGenericInterfaceExtensionProvider
				&& ((IGenericInterfaceExtensionProvider)_interface).IsFunctionAvailable("GetSearchableTextBlocks")
				)
			{
				// Builds the request as
				// <Input><nPosition>…</nPosition><nLength>…</nLength></Input>, the same layout
				// CallFunction parses on the receiving side.
				XmlDocument requestDataRoot = new XmlDocument();
				requestDataRoot.AppendChild(requestDataRoot.CreateElement("Input"));
				requestDataRoot.DocumentElement.AppendChild(requestDataRoot.CreateElement("nPosition"));
				requestDataRoot.DocumentElement["nPosition"].InnerText = nPosition.ToString();
				requestDataRoot.DocumentElement.AppendChild(requestDataRoot.CreateElement("nLength"));
				requestDataRoot.DocumentElement["nLength"].InnerText = nLength.ToString();


				// Response is expected as an element whose children are <SearchableTextBlock>
				// entries; other child nodes are skipped.
				XmlDocument responseDataRoot = ((IGenericInterfaceExtensionProvider)_interface).CallFunction("GetSearchableTextBlocks", requestDataRoot);
				List<SearchableTextBlock> searchableTextBlocksList = new List<SearchableTextBlock>();
				foreach (XmlNode node in responseDataRoot.DocumentElement.ChildNodes)
				{
					if (node is XmlElement && node.Name == "SearchableTextBlock")
					{
						SearchableTextBlock searchableTextBlock = new SearchableTextBlock();
						// A missing <Text> element gives a null Text, mirroring CallFunction,
						// which omits the element for null text.
						searchableTextBlock.Text = ((XmlElement)node)["Text"] != null ? ((XmlElement)node)["Text"].InnerText : null;
						if (((XmlElement)node)["PositionIds"] != null)
						{
							List<long> positionIds = new List<long>();
							foreach (XmlNode positionIdNode in ((XmlElement)node)["PositionIds"].ChildNodes)
							{
								long positionId;
								// Entries that are not <PositionId> elements or do not parse as
								// long are dropped without error, so the array may be shorter than
								// the XML list.
								if (positionIdNode is XmlElement && positionIdNode.Name == "PositionId"
									&& long.TryParse(((XmlElement)positionIdNode).InnerText, out positionId))
								{
									positionIds.Add(positionId);
								}
							}
							searchableTextBlock.PositionIds = positionIds.ToArray();
						}
						else
						{
							// A missing <PositionIds> element maps back to null, not to an empty
							// array, keeping the round trip exact.
							searchableTextBlock.PositionIds = null;
						}
						if (((XmlElement)node)["PositionOffsets"] != null)
						{
							List<int> positionOffsets = new List<int>();
							foreach (XmlNode positionOffsetNode in ((XmlElement)node)["PositionOffsets"].ChildNodes)
							{
								int positionOffset;
								if (positionOffsetNode is XmlElement && positionOffsetNode.Name == "PositionOffset"
									&& int.TryParse(((XmlElement)positionOffsetNode).InnerText, out positionOffset))
								{
									positionOffsets.Add(positionOffset);
								}
							}
							searchableTextBlock.PositionOffsets = positionOffsets.ToArray();
						}
						else
						{
							searchableTextBlock.PositionOffsets = null;
						}
						searchableTextBlocksList.Add(searchableTextBlock);
					}
				}

				// Empty when the response held no blocks, which differs from the null returned
				// when no route was available.
				searchableTextBlocks = searchableTextBlocksList.ToArray();
			}
			return searchableTextBlocks;
		}
		/// <summary>
		/// Does nothing when the interface object lacks IFindReplace.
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
		/// This and the next two methods forward to the environment's provider and throw
		/// NotImplementedException when none was created.
		/// </summary>
		public void RaiseEvent(string stEvent, XmlDocument eventData)
		{
			if (_baseGenericInterfaceExtensionProvider != null)
				_baseGenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
			else
				throw new NotImplementedException();
		}

		public void AttachToEvent(string stEvent, GenericEventDelegate callback)
		{
			if (_baseGenericInterfaceExtensionProvider != null)
				_baseGenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
			else
				throw new NotImplementedException();
		}

		public void DetachFromEvent(string stEvent, GenericEventDelegate callback)
		{
			if (_baseGenericInterfaceExtensionProvider != null)
				_baseGenericInterfaceExtensionProvider.DetachFromEvent(stEvent, callback);
			else
				throw new NotImplementedException();
		}

		/// <summary>
		/// Name matching is ordinal and case-sensitive; only "GetSearchableTextBlocks" is reported,
		/// and a null name throws.
		/// </summary>
		public bool IsFunctionAvailable(string stFunction)
		{
			if (stFunction == null)
				throw new ArgumentNullException("stFunction");
			// add all "legacy functions" below:
			if (stFunction == "GetSearchableTextBlocks")
				return true;
			// add all extension functions you support below:
			return false;
		}

		/// <summary>
		/// Server side of the generic call: for "GetSearchableTextBlocks" it reads nPosition and
		/// nLength from the request and writes the blocks under &lt;Output&gt;; any other name
		/// returns an empty &lt;Output&gt;.
		/// </summary>
		public XmlDocument CallFunction(string stFunction, XmlDocument functionData)
		{
			if (stFunction == null)
				throw new ArgumentNullException("stFunction");
			if (functionData == null)
				throw new ArgumentNullException("functionData");
			
			XmlDocument responseDataRoot = new XmlDocument();
			responseDataRoot.AppendChild(responseDataRoot.CreateElement("Output"));
			// add your supported functions here:
			if (stFunction == "GetSearchableTextBlocks")
			{
				// Throws if the element is missing (null dereference) or its text is not a valid
				// number (FormatException).
				long position = long.Parse(functionData.DocumentElement["nPosition"].InnerText);
				int length = int.Parse(functionData.DocumentElement["nLength"].InnerText);
				// Runs the same typed path callers use, so a block list from IFindReplace2 is
				// serialized here.
				SearchableTextBlock[] searchableTextBlocks = GetSearchableTextBlocks(position, length);
				if (searchableTextBlocks != null)
				{
					foreach (SearchableTextBlock searchableTextBlock in searchableTextBlocks)
					{
						XmlElement xmlSearchableTextBlock = responseDataRoot.CreateElement("SearchableTextBlock");
						responseDataRoot.DocumentElement.AppendChild(xmlSearchableTextBlock);
						// Null text and null position lists are left out instead of written empty,
						// so the reader maps them back to null.
						if (searchableTextBlock.Text != null)
						{
							XmlElement xmlText = responseDataRoot.CreateElement("Text");
							xmlSearchableTextBlock.AppendChild(xmlText);
							xmlText.InnerText = searchableTextBlock.Text;
						}
						if (searchableTextBlock.PositionIds != null)
						{
							XmlElement xmlPositionIds = responseDataRoot.CreateElement("PositionIds");
							xmlSearchableTextBlock.AppendChild(xmlPositionIds);
							foreach (long positionId in searchableTextBlock.PositionIds)
							{
								XmlElement xmlPositionId = responseDataRoot.CreateElement("PositionId");
								xmlPositionIds.AppendChild(xmlPositionId);
								xmlPositionId.InnerText = positionId.ToString();
							}
						}
						if (searchableTextBlock.PositionOffsets != null)
						{
							XmlElement xmlPositionOffsets = responseDataRoot.CreateElement("PositionOffsets");
							xmlSearchableTextBlock.AppendChild(xmlPositionOffsets);
							foreach (int positionOffset in searchableTextBlock.PositionOffsets)
							{
								XmlElement xmlPositionOffset = responseDataRoot.CreateElement("PositionOffset");
								xmlPositionOffsets.AppendChild(xmlPositionOffset);
								xmlPositionOffset.InnerText = positionOffset.ToString();
							}
						}
					}
				}
			}
			// add your extension functions here:
			// none.
			return responseDataRoot;
		}
		#endregion Interface IGenericInterfaceExtensionProvider --------------------------------------------------------

		#region IFileLink SetFileName
		public void UpdateFileLink()
		{
		}

		#endregion

        /// <summary>
        /// Before compiling an application, finds its direct task-local list subobjects and pushes
        /// their language models with the signature from the precompile context.
        /// </summary>
        private static void OnBeforeCompile(object sender, CompileEventArgs e)
        {
            // Returns early when there is no primary project, the event carries an empty
            // application GUID, or the precompile context is not IPreCompileContext2.
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
                return;
            if (e.ApplicationGuid == Guid.Empty)
                return;
            IPreCompileContext2 precom =
                APEnvironment.LanguageModelMgr.GetPrecompileContext(e.ApplicationGuid) as IPreCompileContext2;
            if (precom == null)
                return;

            // Only direct subobjects of the application are examined; task-local lists deeper in
            // the tree are not visited here.
            IMetaObjectStub appmetaobjstub = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, e.ApplicationGuid);
            foreach (Guid gvlguid in appmetaobjstub.SubObjectGuids)
            {
                IMetaObjectStub gvlmo = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, gvlguid);
                // Type test on the stub avoids loading objects of other types.
                if (typeof(ITasklocalGVLObject).IsAssignableFrom(gvlmo.ObjectType))
                {
                    TasklocalGVLObject taskGvl = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, gvlguid).Object as TasklocalGVLObject;
                    // Lists without a signature in the precompile context are skipped.
                    ISignature signTaskLocalGVL = precom.GetSignature(gvlguid);
                    if (signTaskLocalGVL != null)
                    {
                        taskGvl.PutTaskLocalGvlLanguageModel(precom, signTaskLocalGVL);
                    }
                }
            }
        }

		/// <summary>
		/// When a task-local list with a named file link is changed by anything other than the
		/// file-link editor, its link timestamp is reset and written back.
		/// </summary>
		private static void OnObjectModified(object sender, ObjectModifiedEventArgs e)
		{
			IMetaObjectStub metaobj = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
			// Objects of other types are ignored.
			if (typeof(ITasklocalGVLObject).IsAssignableFrom(metaobj.ObjectType))
			{
				if (e.Editor is IFileLink)
				{
					// don't do this for file link editor, or else we would get in a loop
					return;
				}
				IMetaObject taskgvlmetaobj = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid);
				IFileLink filelink = taskgvlmetaobj.GetProperty(GUID_FILELINK) as IFileLink;

				// A link without a file name is left untouched.
				if (filelink != null && !String.IsNullOrEmpty(filelink.FileName))
				{
					// if filelink exists and has filename
					filelink.TimeStamp = DateTime.MinValue.Ticks;	// reset timestamp
					// The timestamp was set on the property taken from the read-only object, so it
					// is re-added to the modifiable copy before saving; filelink is passed as the
					// editor, which makes the IFileLink check above return for that save.
					taskgvlmetaobj = APEnvironment.ObjectMgr.GetObjectToModify(taskgvlmetaobj);
					taskgvlmetaobj.AddProperty(filelink as IObjectProperty);
					APEnvironment.ObjectMgr.SetObject(taskgvlmetaobj, true, (object)filelink);
				}
			}
		}

		#region LanguageModel

		/// <summary>
		/// Builds &lt;language-model&gt; with an optional application-id, plclogic-id or library-id
		/// attribute, wrapping &lt;global-interface id name&gt; that holds &lt;interface&gt; and
		/// optional &lt;body&gt;.
		/// </summary>
		public string GetLanguageModel()
		{
         
                // A meta object is required for the GUIDs, project handle and subobjects used
                // below.
                if (this._metaObject == null)
                throw new InvalidOperationException("This object does not belong to a meta object.");
            
                // An empty string means the model is delayed until every implicit-declaration
                // subobject is loaded.
                if (this.DeferLanguageModelProvision())
                    return string.Empty;

                Guid gApplicationGuid = Guid.Empty;
                Guid gPlcLogicGuid = Guid.Empty;
                // At most one of the two parent GUIDs is set, depending on whether the parent is
                // an application or a PLC logic object; with no parent neither attribute is
                // written.
                if (this._metaObject.ParentObjectGuid != Guid.Empty)
                {
                    IMetaObject parent = APEnvironment.ObjectMgr.GetObjectToRead(this._metaObject.ProjectHandle, this._metaObject.ParentObjectGuid);
                    Debug.Assert(parent != null);
                    if (parent.Object is ApplicationObject.IApplicationObject)
                        gApplicationGuid = parent.ObjectGuid;
                    else if (parent.Object is PlcLogicObject.IPlcLogicObject)
                        gPlcLogicGuid = parent.ObjectGuid;
                }

                StringWriter sw = new StringWriter();
                XmlTextWriter xtw = new XmlTextWriter(sw);
                xtw.WriteStartElement("language-model");
                if (gApplicationGuid != Guid.Empty)
                    xtw.WriteAttributeString("application-id", gApplicationGuid.ToString());
                if (gPlcLogicGuid != Guid.Empty)
                    xtw.WriteAttributeString("plclogic-id", gPlcLogicGuid.ToString());

                // library-id is written only when the owning project is a library.
                IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(this._metaObject.ProjectHandle);
                Debug.Assert(project != null);
                if (project.Library == true)
                    xtw.WriteAttributeString("library-id", project.Id);

                xtw.WriteStartElement("global-interface");
                xtw.WriteAttributeString("id", XmlConvert.ToString(this._metaObject.ObjectGuid));
                xtw.WriteAttributeString("name", this._metaObject.Name);

                // Body is written only for a non-null implementation snippet; the declaration is
                // appended after the attribute lines.
                String sDeclSnippet = this.Interface.GetDeclarationSnippet();
                String sImplSnippet = this.Interface.GetImplementationSnippet();

                // Assembles the interface text in a fixed order: optional parameterlist and
                // subsequent attributes, task_local_gvl, optional version error, name attributes,
                // declaration, then implicit declarations.
                StringBuilder sb = new StringBuilder();
                if (this.ParameterList == true)
                    sb.AppendLine("{attribute 'parameterlist'}");
                if (this.AddAttributeSubsequent == true)
                    sb.AppendLine("{attribute 'subsequent'}");

                // tasklocal gvl info for init and update methode
                ITasklocalGVLObject gvl = this.MetaObject.Object as ITasklocalGVLObject;
                // Placeholder used when no object exists for GuidTaskForWriteAccess; with a task
                // named "MainTask" the line reads {attribute 'task_local_gvl' := 'MainTask'}.
                string taskName = "???";
                if ((gvl != null) && (APEnvironment.ObjectMgr.ExistsObject(MetaObject.ProjectHandle, gvl.GuidTaskForWriteAccess)))
                    taskName = APEnvironment.ObjectMgr.GetMetaObjectStub(MetaObject.ProjectHandle, gvl.GuidTaskForWriteAccess).Name;

                sb.AppendLine("{attribute 'task_local_gvl' := '" + taskName + "'}");
               
                if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13, 0))
                {
                    Version v = new Version("3.5.13.0");
                    string sv = APEnvironment.CompilerVersionMgr.MapFromInternalToOEMTextSave(v);
                    string str = string.Format(Strings.ErrTaskLocalGVLOldCompilerversion, sv);
                    // Doubled braces escape to literal braces, giving {error '<message>'
                    // show_compile}.
                    string note = string.Format ("{{error '{0}' show_compile}}", str);

                    sb.AppendLine (note);
                }
            

                sb.AppendLine(TaskLocalVariablesHelper.GetNameAttributes(this._metaObject.Name));
                sb.Append(sDeclSnippet);
                // internal objects
                foreach (Guid guid in _metaObject.SubObjectGuids)
                {
                    // Each subobject that implements IImplicitDeclarationSnippetProvider
                    // contributes its snippet plus CRLF; null snippets add nothing.
                    IMetaObject child = APEnvironment.ObjectMgr.GetObjectToRead(this._metaObject.ProjectHandle, guid);
                    Debug.Assert(child != null);
                    if (child.Object is IImplicitDeclarationSnippetProvider)
                    {
                        String decl = (child.Object as IImplicitDeclarationSnippetProvider).GetImplicitDeclarationSnippet();
                        if (decl != null)
                            sb.AppendFormat("{0}\r\n", decl);
                    }
                }
                if (sb.Length > 0)
                    xtw.WriteElementString("interface", sb.ToString());
                if (sImplSnippet != null)
                    xtw.WriteElementString("body", sImplSnippet);

                // Closes global-interface and then language-model before the writer is closed and
                // the text returned.
                xtw.WriteEndElement();
                xtw.WriteEndElement();
                xtw.Close();
                return sw.ToString();
            
        }

        /// <summary>
        /// Puts the language model to the pre compile context. 
        /// Furthermore the IEC language of the implicit declarations of all task local types is generated.
        /// The IEC language for the task local variables are implicitly added to the eto file via the import model.
        /// Additionally the signature is put which allows to generate the IEC code for mapping.
        /// </summary>
        /// <param name="precom">Pre compile context</param>
        /// <param name="signTaskLocalGVL">Signature of task local GVL</param>
        public void PutTaskLocalGvlLanguageModel(IPreCompileContext2 precom, ISignature signTaskLocalGVL)
        {
            // Requires an application parent; otherwise it asserts in debug builds and returns
            // without putting a model.
            if (this._metaObject.ParentObjectGuid == Guid.Empty)
            {
                Debug.Assert(false, "TaskLocalGVL: Invalid parent object guid");
                return;
            }

            IMetaObjectStub parent = APEnvironment.ObjectMgr.GetMetaObjectStub(this._metaObject.ProjectHandle, this._metaObject.ParentObjectGuid);

            if (!typeof(ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(parent.ObjectType))
            {
                Debug.Assert(false, "TaskLocalGVL: Invalid parent object");
                return;
            }
            // The helper receives the application GUID, this list, the precompile context and the
            // signature, and is handed to the language model manager with true as second argument.
            TaskLocalVariablesHelper helper = new TaskLocalVariablesHelper(parent.ObjectGuid,
                                                            this,
                                                            precom,
                                                            signTaskLocalGVL);

            APEnvironment.LanguageModelMgr.PutLanguageModel(helper, true);
        }

        /// <summary>
        /// Returns a value indicating whether the implicit types are not loaded.
        /// </summary>
        /// <returns>Flag if already unloaded</returns>
        public bool DeferLanguageModelProvision()
        {
            // check if one of our subobjects tells us to delay our own language model
            foreach (Guid guid in this._metaObject.SubObjectGuids)
            {
                // Only subobjects whose type implements IImplicitDeclarationSnippetProvider are
                // checked, since they are the ones GetLanguageModel reads.
                IMetaObjectStub child = APEnvironment.ObjectMgr.GetMetaObjectStub(this.MetaObject.ProjectHandle, guid);
                Debug.Assert(child != null);
                if (!typeof(IImplicitDeclarationSnippetProvider).IsAssignableFrom(child.ObjectType))
                {
                    // our sub object does not implement that interface, don't check if it is loaded
                    continue;
                }
                // A single unloaded subobject of that kind is enough to defer.
                if (!APEnvironment.ObjectMgr.IsObjectLoaded(child.ProjectHandle, child.ObjectGuid))
                {
                    // our sub object actually is unloaded, indicate a dependency
                    return true;
                }
            }
            // False when there are no subobjects or all relevant ones are loaded.
            return false;
        }
        #endregion
        #region IAcceptParentObject Members

        /// <summary>
        /// No child object type is accepted by this list.
        /// </summary>
        public bool AcceptsChildObject(Type childObjectType)
		{
			return false;
		}

		/// <summary>
		/// This and CheckRelationships follow the rules in Common, not rules of this class.
		/// </summary>
		public bool AcceptsParentObject(IObject parentObject)
		{
			return Common.AcceptsParentObject (parentObject);
		}

		public int CheckRelationships(IObject parentObject, IObject[] childObjects)
		{
			return Common.CheckRelationships (parentObject, childObjects);
		}
		#endregion
		#region IHasEmbeddedObjects Members

		/// <summary>
		/// A new one-element array on each call, holding only the interface object, which may be
		/// null.
		/// </summary>
		public IEmbeddedObject[] EmbeddedObjects
		{
			get
			{
				return new IEmbeddedObject[] {_interface};
			}
		}
		#endregion

		#region IHasUniqueIdGenerator Members
		/// <summary>
		/// Same generator instance on every call for this object.
		/// </summary>
		public IUniqueIdGenerator UniqueIdGenerator
		{
			get
			{
				return _idGen;
			}
		}
		#endregion

        #region Support refactoring
        /// <summary>
        /// Support depends only on what the embedded interface object supports.
        /// </summary>
        public bool Supports(Type operation)
        {
            return RefactoringHelper.CheckRefactoringSupportForEmbeddedObjects(operation, new IEmbeddedObject[] { Interface });
        }

        /// <summary>
        /// Runs the event-variable rename first and then the embedded-object refactoring; the
        /// result is true if either changed something.
        /// </summary>
        public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences)
        {
            bool bChanged = false;

            RefactorNetworkEventVariable(crossReferences, ref bChanged);

            // The compound OR keeps a true already set by the event-variable step.
            bChanged |= RefactoringHelper.PerformRefactoringForEmbeddedObjects(refactoringEvent, crossReferences, new IEmbeddedObject[] { Interface });

            return bChanged;
        }

        /// <summary>
        /// Refactor the network event variable wherever it is referenced.
        /// </summary>
        /// <param name="crossReferences">The cross references that come from the refactoring message service.</param>
        /// <param name="bChanged">[Out] Set to true if the network event variable has been refactored.</param>
        /// <remarks>
        /// Since the network event variable is enclosed in <see cref="TasklocalGVLObject"/>, we need to refactor it here.
        /// As there is no embedded object for the network event variable, we use a special position
        /// <see cref="RESERVED_POSITION_FOR_NETVAR_EVENT"/> to reference it.
        /// </remarks>
        private void RefactorNetworkEventVariable(ICrossRefCollection crossReferences, ref bool bChanged)
        {
            // Acts only when NetVarProperties is non-null and has a non-blank event variable; it
            // can set bChanged to true but never resets it.
            if (this.NetVarProperties != null && !string.IsNullOrWhiteSpace(this.NetVarProperties.EventVariable))
            {
                // Edits a copy; the property is written once at the end and only if the text
                // differs.
                StringBuilder eventVarText = new StringBuilder(this.NetVarProperties.EventVariable);
                // Only nodes at the reserved position whose offset and length fit inside the
                // current text are used, so Substring cannot go out of range.
                foreach (ICrossReferenceNode crossRefNode in crossReferences)
                {
                    // in the messages U_References and Repl_U_References, the PositionId is equal to RESERVED_POSITION_FOR_NETVAR_EVENT
                    if (crossRefNode.Position == RESERVED_POSITION_FOR_NETVAR_EVENT
                        && crossRefNode.PositionOffset >= 0
                        && crossRefNode.PositionOffset + crossRefNode.Length <= eventVarText.Length)
                    {
                        // Non-rename operations are skipped.
                        IRefactoringRenameOperation refOp = crossReferences.GetOperationFor(crossRefNode) as IRefactoringRenameOperation;
                        if (refOp != null)
                        {
                            // refOp.NewName and refOp.OldName may have different cases even if the symbol's name only differs in upper/lower case
                            string oldName = refOp.OldName;
                            // Shadowed texts on ICrossReferenceNode2 can replace the new name; the
                            // old name stays the one from the operation.
                            string newName = refOp.NewName;
                            // Just in case the name refactoring operation has a shadowed name from IEC language
                            // provider, take the shadowed name instead of the original name.
                            var crossRefNode2 = crossRefNode as ICrossReferenceNode2;
                            if (crossRefNode2 != null)
                            {
                                if (!string.IsNullOrEmpty(crossRefNode2.ShadowedNewText))
                                    newName = crossRefNode2.ShadowedNewText;
                                if (!string.IsNullOrEmpty(crossRefNode2.ShadowedOldText))
                                    oldName = refOp.OldName; // Always prefer the original IEC name of the symbol that is declared in Interface.
                            }
                            // No-op renames are skipped.
                            if (oldName == newName)
                                continue;
                            //Check for the network event variable in message
                            string variables = eventVarText.ToString().Substring((int)crossRefNode.PositionOffset, (int)crossRefNode.Length);
                            // Case-insensitive match, so "bsend" in the text matches an old name
                            // "bSend".
                            if (variables.Equals(oldName, StringComparison.OrdinalIgnoreCase))
                            {
                                // Replaces only inside the matched range; e.g. text "bSend",
                                // offset 0, length 5, new name "bTrigger" gives "bTrigger".
                                eventVarText.Replace(variables, newName, (int)crossRefNode.PositionOffset, variables.Length);
                            }
                        }
                    }
                }
                string newEventVarText = eventVarText.ToString();
                // Writes back and reports a change only when the text differs, so running again on
                // unchanged text leaves bChanged as it was.
                if (newEventVarText != this.NetVarProperties.EventVariable)
                {
                    this.NetVarProperties.EventVariable = newEventVarText;
                    bChanged = true;
                }
            }
        }
        #endregion
    }
}
