/*
 * Mirrors declaration text into this object's own embedded declaration object, which sits behind
 * Interface. The text comes either from another project object, found by the Guid stored in
 * _referenceGuidGVL, or from an XML file when import from file is on. Setting SenderGVLGuid or
 * calling UpdateInterface starts a refresh. In reference mode the source text is copied, filtered
 * by FilterDirVars for newer compiler versions. In file mode Import parses the file. Both paths
 * end in SetText, which puts a generated header comment above the text. The static ObjectMgr
 * handlers re-assign the reference on every instance whose source was modified or renamed, and
 * reset the file timestamp of modified file-linked instances, so their next Import reads the file
 * again. Search and replace go to Interface, with an XML fallback through the generic function
 * "GetSearchableTextBlocks", which CallFunction also serves in the opposite direction.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using System.ComponentModel;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.ObjectsWin;
using PELTELOR.ElreVia.ObjectsWin.Object;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ApplicationObject;
using System.Xml;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.NVLObject;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PlcLogicObject;


namespace PELTELOR.ElreVia.NVLObject
{
	/// <summary>
	/// The static TypeGuid property reads the Guid of this TypeGuid attribute back through
	/// reflection.
	/// </summary>
	[TypeGuid("{722BC402-E00B-490a-8138-0A7D01B3426E}"), StorageVersion("3.3.0.0")]
	public class NVLObject : GenericObject2, INVLObject4, ILanguageModelProvider, IFindReplace2, ILanguageModelProviderWithDependencies, IGenericInterfaceExtensionProvider, ISupportRefactoring
	{
		#region members

		/// <summary>
		/// Holds the last-write ticks of the import file from the last successful Import. When the
		/// file's current ticks equal this value, Import returns true without reading the file. The
		/// stored default 0 is DateTime.MinValue.Ticks, which is also the value OnObjectModified
		/// writes to force the next Import to read the file again.
		/// </summary>
		[DefaultSerialization ("ImportFileTimestamp"), StorageVersion("3.4.0.0"), DefaultDuplication(DuplicationMethod.Reference), StorageDefaultValue(0L)]
		private long _lImportFileTimestamp;

		/// <summary>
		/// Properties parsed from the file's NetvarSettings element. The NetVarProperties getter
		/// returns them only in file mode, and Import copies their task start and end slot Guids
		/// into each newly parsed set.
		/// </summary>
		[DefaultSerialization("ImportNetVarProperties"), StorageVersion("3.4.0.0"), DefaultDuplication(DuplicationMethod.Reference), StorageDefaultValue(null)]
		private INetVarProperties _ImportedNetVarProperties;

		/// <summary>
		/// Chooses the source mode: true means the text comes from the import file, false means it
		/// comes from the object referenced by _referenceGuidGVL.
		/// </summary>
		[DefaultSerialization("ImportFromFile"), StorageVersion("3.4.0.0"), DefaultDuplication(DuplicationMethod.Reference), StorageDefaultValue(false)]
		private bool _bImportFromFile;

		/// <summary>
		/// Backing field of Interface. SetText overwrites the text document of this object whenever
		/// the mirrored content changes.
		/// </summary>
		private IVarDeclObject _interface;
		private IMetaObject _metaObject;
		/// <summary>
		/// Can be null when the environment cannot create the implementation. RaiseEvent,
		/// AttachToEvent and DetachFromEvent then throw NotSupportedException.
		/// </summary>
		private IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider;

		/// <summary>
		/// Namespace Guid shared by all instances and returned through both Namespace and
		/// NamespaceGuid.
		/// </summary>
		private static readonly Guid GUID_POUNAMESPACE = new Guid("{E5B60C93-5445-4e40-ADA9-CD9C005549B4}");

        /// <summary>
        /// Import matches these element names in the file: a root GVL element whose Declarations
        /// and NetvarSettings children carry the data.
        /// </summary>
        private const string XML_GVL = "GVL";
        private const string XML_NAME = "Name";
        private const string XML_DECLARATIONS = "Declarations";
        private const string XML_NETVARSETTINGS = "NetvarSettings";
        private const string XML_PROTOCOL = "Protocol";

		/// <summary>
		/// Guid of the source object in reference mode. Guid.Empty means no source, and
		/// UpdateInterface then writes the empty declaration block.
		/// </summary>
		[DefaultSerialization("ReferenceGuidGVL"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Reference)]
        private System.Guid _referenceGuidGVL = Guid.Empty;
		/// <summary>
		/// Full name of the source, taken from ObjectMgr when SenderGVLGuid is set. SetText shows
		/// it in the header, marked as not available, once the reference is empty.
		/// </summary>
		[DefaultSerialization("SenderGVLName"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Reference)]
		private string _stSenderGVL = string.Empty;
		/// <summary>
		/// Copied into whichever NetVarProperties instance the getter returns, in both modes.
		/// </summary>
		[DefaultSerialization("TaskName"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Reference)]
		private string _stTaskName = string.Empty;
		/// <summary>
		/// Backing field of guidTaskSlot; CreateGuids replaces it with a fresh Guid.
		/// </summary>
		[DefaultSerialization("GuidTaskSlot"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Reference)]
		private System.Guid _guidTaskSlot = Guid.Empty;

		/// <summary>
		/// Stored as given. It is turned into an absolute path against the primary project's path
		/// by ImportFromFileItem.GetAbsolutePath each time it is used.
		/// </summary>
		[DefaultSerialization("ImportFileName"), StorageVersion("3.4.0.0"), DefaultDuplication(DuplicationMethod.Reference), StorageDefaultValue("")]
		private string _stImportFileName = string.Empty;

		#endregion

		#region constructors and initialization

		/// <summary>
		/// Creates the embedded declaration object through the Interface setter, so its OwnerObject
		/// points back to this instance from the start.
		/// </summary>
		public NVLObject()
			: base()
		{
			this.Interface = APEnvironment.CreateVarDeclObject();
			this._baseGenericInterfaceExtensionProvider = APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl();
		}

		/// <summary>
		/// Runs once for the type. The handlers are static, so a single subscription serves every
		/// instance in every open project.
		/// </summary>
		static NVLObject()
		{
			APEnvironment.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(OnObjectModified);
			APEnvironment.ObjectMgr.ObjectRenamed += new ObjectRenamedEventHandler(OnObjectRenamed);
		}

		#endregion

		#region properties

		#region serialized data

        /// <summary>
        /// The setter links the new declaration object back to this owner. A null value fails at
        /// the OwnerObject assignment, so callers must pass a real object.
        /// </summary>
        [DefaultSerialization("Interface"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Reference)]
		public IVarDeclObject Interface
		{
			get { return this._interface; }
			set
			{
				this._interface = value;
				this._interface.OwnerObject = this;
			}
		}
        /// <summary>
        /// Handed out through UniqueIdGenerator; it is not serialized with the stored fields.
        /// </summary>
        private LocalUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();

        public System.Guid guidTaskSlot
        {
            get { return _guidTaskSlot; }
            set { _guidTaskSlot = value; }
        }

		#endregion

		#region not serialized

		/// <summary>
		/// Returns the stored reference only while ObjectMgr can still read that object. A null
		/// result or any exception, including a missing _metaObject, yields Guid.Empty.
		/// </summary>
		public Guid SenderGVLGuid
		{
			get
			{
				Guid Result = this._referenceGuidGVL;
				if (Result != Guid.Empty)
				{
					// check if project object is still existant
					try
					{
                        IMetaObject gvlMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, Result);
                        if (gvlMetaObject == null)
							Result = Guid.Empty;
					}
					catch
					{
						Result = Guid.Empty;
					}
				}
				return Result;
			}
			// Ignored until MetaObject is set. Otherwise it stores the Guid, refreshes the cached
			// full name (empty for Guid.Empty) and calls UpdateInterface, which rewrites the text.
			// Assigning the same Guid again is therefore a way to force a complete refresh, which
			// ReferenceChanged relies on.
			set
			{
				if (this._metaObject != null)
				{
					this._referenceGuidGVL = value;
					if (this._referenceGuidGVL != Guid.Empty)
                        this._stSenderGVL = APEnvironment.ObjectMgr.GetFullName(this._metaObject.ProjectHandle, value);
					else
						this._stSenderGVL = string.Empty;
					this.UpdateInterface();  // Trigger import if the sender GVL is changed.
				}
			}
		}

		#endregion

		
		#endregion

        /// <summary>
        /// Only stores the settings. The text stays as it is until UpdateInterface or Import runs.
        /// </summary>
        public void SetImportFromFile(string stFileName, bool bImportFromFile)
        {
            this._stImportFileName = stFileName;
            this._bImportFromFile = bImportFromFile;
        }

        public string GetImportFromFile(out bool bImportFromFile)
        {
            bImportFromFile = _bImportFromFile;
            return _stImportFileName;
        }

		#region INVLObject Members

		public long ImportFileTimeStamp
		{
			get
			{
				return _lImportFileTimestamp;
			}
			set
			{
				this._lImportFileTimestamp = value;
			}
		}

		public string SenderGVLName
		{
			get { return this._stSenderGVL; }
		}

		public string TaskName
		{
			get { return this._stTaskName; }
			set { this._stTaskName = value; }
		}

		/// <summary>
		/// In file mode the getter returns the stored imported instance itself, after writing
		/// TaskName into it. In reference mode it returns a clone of the source's properties
		/// carrying this object's TaskName, or null if the source is missing, is not an
		/// IGVLObject2, or the lookup throws. The setter only affects file mode.
		/// </summary>
		public INetVarProperties NetVarProperties
		{
			get
			{
				if (this._bImportFromFile)
				{
					if (this._ImportedNetVarProperties != null)
						this._ImportedNetVarProperties.TaskName = this.TaskName;
					return this._ImportedNetVarProperties;
				}
				try
				{
					IMetaObject SenderpmObject = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, _referenceGuidGVL);
					if (SenderpmObject == null)
						return null;
					IGVLObject2 senderObject = SenderpmObject.Object as IGVLObject2;
					if (senderObject == null)
						return null;
					// The clone keeps the TaskName assignment below from changing the source
					// object's own properties.
					INetVarProperties Result = (INetVarProperties)senderObject.NetVarProperties.Clone();
					Result.TaskName = this.TaskName;
					return Result;
				}
				catch
				{
					return null;
				}
			}
			set
			{
				this._ImportedNetVarProperties = value;
			}
		}


		/// <summary>
		/// Gives this instance a new task slot Guid, for example so that a copy does not share the
		/// slot of its original.
		/// </summary>
		public void CreateGuids()
		{
            this._guidTaskSlot = Guid.NewGuid();
		}
		#endregion

		#region IGenericObject (and IObject) Members


		public IVarDeclObject VarDeclObject
		{
			get { return this.Interface; }
		}

		public bool CanRename
		{
			get { return true; }
		}

		public Guid Namespace
		{
			get { return NVLObject.NamespaceGuid; }
		}
		public static Guid NamespaceGuid
		{
			get { return GUID_POUNAMESPACE; }
		}

		public static System.Guid TypeGuid
		{
			get
			{
				// Index 0 is safe because the class carries exactly one TypeGuid attribute.
				return (((TypeGuidAttribute)(typeof(NVLObject)).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid);
			}
		}

		/// <summary>
		/// Hides the base member. It returns null when there is no embedded declaration object, and
		/// otherwise lets that object resolve the position.
		/// </summary>
		public new string GetPositionText(long nPosition)
		{
			if (null == this._interface)
				return null;
			return this._interface.GetPositionText(nPosition);
		}

		/// <summary>
		/// Same null guard as GetPositionText. nPosition and nLength are passed through by
		/// reference, so the embedded object's changes reach the caller.
		/// </summary>
		public new string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			if (this._interface == null)
				return null;
			return this._interface.GetContentString(ref nPosition, ref nLength, bWord);
		}

		public IMetaObject MetaObject
		{ 
			get { return this._metaObject; }
			set { this._metaObject = value; }
		}
		
		public bool	CheckName( string stName )
		{
			return Common.CheckIdentifier( stName );
		}

		public void HandleRenamed()
		{
			// not needed here
		}

        /// <summary>
        /// Yields only the parent Guid, and only when the parent stub exists and its type
        /// implements IApplicationObject. In every other case it returns an empty array, never
        /// null.
        /// </summary>
        public Guid[] ObjectsToUpdate
		{
			get
			{
				// only what we need here: the object in which i am placed, so i can display path of my owner correctly
				if (this._metaObject.ParentObjectGuid != Guid.Empty)
				{
                    IMetaObjectStub appObject = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
					if (appObject == null || appObject.ObjectGuid == Guid.Empty || typeof(IApplicationObject).IsAssignableFrom(appObject.ObjectType) == false)
						return new Guid[] { };
					return new Guid[] {_metaObject.ParentObjectGuid };
				}
				return new Guid[] { };
			}
		}


		#endregion

		#region ILanguageModelProvider

		/// <summary>
		/// Builds the XML handed to the language model, shaped as language-model, then
		/// global-interface (id, name), then interface and body. Throws InvalidOperationException
		/// before MetaObject is set.
		/// </summary>
		public string GetLanguageModel()
		{
			if( null == this._metaObject )
				throw new InvalidOperationException("This object does not belong to a meta object." );

			Guid gdApp = Guid.Empty;
			Guid gdPlcLogic = Guid.Empty;
			if( Guid.Empty != this._metaObject.ParentObjectGuid )
			{
                IMetaObject parentMeta = APEnvironment.ObjectMgr.GetObjectToRead(this._metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
				System.Diagnostics.Debug.Assert(null != parentMeta);
				// An application parent takes precedence; a PLC logic parent is used only
				// otherwise. Any other parent leaves both id attributes out.
				if( parentMeta.Object as IApplicationObject is IApplicationObject )
					gdApp = parentMeta.ObjectGuid;
				else if( parentMeta.Object as IPlcLogicObject is IPlcLogicObject )
					gdPlcLogic = parentMeta.ObjectGuid;
			}

			System.IO.StringWriter sw = new System.IO.StringWriter( );
			System.Xml.XmlTextWriter xwModel = new System.Xml.XmlTextWriter( sw );

			xwModel.WriteStartElement( "language-model" );
			if( gdApp != Guid.Empty )
				xwModel.WriteAttributeString( "application-id", gdApp.ToString( ) );
			if( gdPlcLogic != Guid.Empty )
				xwModel.WriteAttributeString( "plclogic-id", gdPlcLogic.ToString( ) );
            IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(_metaObject.ProjectHandle);
			System.Diagnostics.Debug.Assert( null != project );
			// Library projects add their project id as library-id, so the model can be tied to
			// that library.
			if( project.Library )
				xwModel.WriteAttributeString( "library-id", project.Id );

			xwModel.WriteStartElement( "global-interface" );
			xwModel.WriteAttributeString( "id", System.Xml.XmlConvert.ToString( this._metaObject.ObjectGuid ) );
			xwModel.WriteAttributeString( "name", this._metaObject.Name );
			string stDeclaration = ( (ILanguageModelSnippetProvider)this.Interface ).GetDeclarationSnippet( );
			string stImplementation = ( (ILanguageModelSnippetProvider)this.Interface ).GetImplementationSnippet( );
			if( null != stDeclaration )
			{
				this.UpdateFileLink();
				if (this._stLinkedFileMessage != string.Empty)
					// Issue code analysis warning if file is not present.
					stDeclaration = stDeclaration.Insert(0, "\r\n{warning '" + this._stLinkedFileMessage + "'}\r\n");
				xwModel.WriteElementString( "interface", stDeclaration );
			}
			if( null != stImplementation )
				xwModel.WriteElementString( "body", stImplementation );
			// Closes global-interface; the next WriteEndElement closes language-model.
			xwModel.WriteEndElement( );

			xwModel.WriteEndElement( );
			xwModel.Close( );
			return sw.ToString( );
		}

		/// <summary>
		/// Last file-link message. It is empty while the file imports successfully or when file
		/// mode is off.
		/// </summary>
		private string _stLinkedFileMessage = string.Empty;

		/// <summary>
		/// Does nothing outside file mode. Because the new message is stored before
		/// PutLanguageModel runs, a repeated call with the same import outcome does not push the
		/// model again; only a change between imported and not imported does.
		/// </summary>
		public void UpdateFileLink()
		{
			if (this._bImportFromFile == false)
				return;
			string stNewMessage = string.Empty;
			if (this.Import() == false)
				stNewMessage = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FileNotImported"), this._stImportFileName);
			if (stNewMessage != this._stLinkedFileMessage)
			{
				this._stLinkedFileMessage = stNewMessage;
				APEnvironment.LanguageModelMgr.PutLanguageModel(this, true);
			}
		}

		/// <summary>
		/// Null outside file mode; otherwise the import file's absolute path resolved against the
		/// primary project.
		/// </summary>
		public string LinkedPath
		{
			get 
			{
				if (this._bImportFromFile == false)
					return null;
				return ImportFromFileItem.GetAbsolutePath(this._stImportFileName, APEnvironment.Engine.Projects.PrimaryProject.Path, false);
			}
		}


		#endregion

		#region IGenericObject2 Members

		public bool AcceptsChildObject( Type childObjectType )
		{
			return Common.AcceptsChildObject( childObjectType );
		}

		public bool AcceptsParentObject( IObject parentObject )
		{
			return Common.AcceptsParentObject( parentObject );
		}

		public int CheckRelationships( IObject parentObject, IObject[] childObjects )
		{
			return Common.CheckRelationships( parentObject, childObjects );
		}

		/// <summary>
		/// The embedded declaration object is the only embedded object.
		/// </summary>
		public PELTELOR.ElreVia.Core.Objects.IEmbeddedObject[] EmbeddedObjects
		{
            get { return new IEmbeddedObject[] { this._interface }; }
		}

        public IUniqueIdGenerator UniqueIdGenerator
        {
            get { return _idGen; }
        }

        #endregion

        #region IFindReplace Members

        /// <summary>
        /// Returns null when the embedded object does not implement IFindReplace.
        /// </summary>
        public SearchableTextBlock[] GetSearchableTextBlocks()
        {
            IFindReplace ifr = this._interface as IFindReplace;
            if (ifr == null)
                return null;
            return ifr.GetSearchableTextBlocks();
        }

        #endregion

        #region IFindReplace2 Members

        /// <summary>
        /// Tries three paths in order: direct IFindReplace2, then the generic extension function on
        /// the embedded object, and otherwise null.
        /// </summary>
        public SearchableTextBlock[] GetSearchableTextBlocks(long nPosition, int nLength)
        {
            SearchableTextBlock[] Result = null;

            if (this._interface != null && this._interface is IFindReplace2)
                Result = ((IFindReplace2)this._interface).GetSearchableTextBlocks(nPosition, nLength);

            else if (this._interface != null && this._interface is IGenericInterfaceExtensionProvider &&
                ((IGenericInterfaceExtensionProvider)this._interface).IsFunctionAvailable("GetSearchableTextBlocks"))
            {
                // Builds the request as Input with nPosition and nLength children. For position
                // 120 and length 5 this gives
                // <Input><nPosition>120</nPosition><nLength>5</nLength></Input>.
                XmlDocument xmlInput = new XmlDocument();
                xmlInput.AppendChild(xmlInput.CreateElement("Input"));
                xmlInput.DocumentElement.AppendChild(xmlInput.CreateElement("nPosition"));
                xmlInput.DocumentElement["nPosition"].InnerText = nPosition.ToString();
                xmlInput.DocumentElement.AppendChild(xmlInput.CreateElement("nLength"));
                xmlInput.DocumentElement["nLength"].InnerText = nLength.ToString();

                XmlDocument xmlOutput = ((IGenericInterfaceExtensionProvider)this._interface).CallFunction("GetSearchableTextBlocks", xmlInput);

                List<SearchableTextBlock> blocks = new List<SearchableTextBlock>();
                // Parses the reply in the format CallFunction produces. Non-element and foreign
                // nodes are skipped. A missing Text becomes null, and ids or offsets that do not
                // parse are dropped, so the arrays can be shorter than the number of child
                // elements.
                foreach (XmlNode node in xmlOutput.DocumentElement.ChildNodes)
                {
                    if (!(node is XmlElement))
                        continue;
                    if (node.Name != "SearchableTextBlock")
                        continue;

                    SearchableTextBlock block = default(SearchableTextBlock);
                    block.Text = ((XmlElement)node)["Text"] != null ? ((XmlElement)node)["Text"].InnerText : null;
                    if (((XmlElement)node)["PositionIds"] != null)
                    {
                        List<long> ids = new List<long>();
                        foreach (XmlNode innerNode in ((XmlElement)node)["PositionIds"].ChildNodes)
                        {
                            if (!(innerNode is XmlElement))
                                continue;
                            if (innerNode.Name != "PositionId")
                                continue;
                            long id;
                            if (!long.TryParse(((XmlElement)innerNode).InnerText, out id))
                                continue;
                            ids.Add(id);
                        }
                        // A PositionIds element present but empty gives an empty array. Only a
                        // missing element gives null.
                        block.PositionIds = ids.ToArray();
                    }
                    else
                        block.PositionIds = null;
                    if (((XmlElement)node)["PositionOffsets"] != null)
                    {
                        List<int> offsets = new List<int>();
                        foreach (XmlNode innerNode in ((XmlElement)node)["PositionOffsets"].ChildNodes)
                        {
                            if (!(innerNode is XmlElement))
                                continue;
                            if (innerNode.Name != "PositionOffset")
                                continue;
                            int offset;
                            if (!int.TryParse(((XmlElement)innerNode).InnerText, out offset))
                                continue;
                            offsets.Add(offset);
                        }
                        block.PositionOffsets = offsets.ToArray();
                    }
                    else
                        block.PositionOffsets = null;
                    blocks.Add(block);

                }
                Result = blocks.ToArray();
            }


            // Still null when neither interface path is available.
            return Result;
        }

        #endregion

        #region IFindReplace3 Members

        /// <summary>
        /// Silently does nothing when the embedded object does not implement IFindReplace.
        /// </summary>
        public void Replace(long nPosition, int nLength, string stReplacement)
        {
            IFindReplace ifr = this._interface as IFindReplace;
            if (ifr != null)
                ifr.Replace(nPosition, nLength, stReplacement);
        }

        #endregion



        #region IGenericInterfaceExtensionProvider members
        /// <summary>
        /// Event support is delegated in full to the helper created in the constructor.
        /// </summary>
        public void RaiseEvent(string stEvent, XmlDocument eventData)
        {
            if (this._baseGenericInterfaceExtensionProvider != null)
                this._baseGenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
            else
                throw new NotSupportedException();
        }

        public void AttachToEvent(string stEvent, GenericEventDelegate callback)
        {
            if (this._baseGenericInterfaceExtensionProvider != null)
                this._baseGenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
            else
                throw new NotSupportedException();
        }

        public void DetachFromEvent(string stEvent, GenericEventDelegate callback)
        {
            if (this._baseGenericInterfaceExtensionProvider != null)
                this._baseGenericInterfaceExtensionProvider.DetachFromEvent(stEvent, callback);
            else
                throw new NotSupportedException();
        }

        /// <summary>
        /// Advertises only GetSearchableTextBlocks, which is the one function CallFunction serves.
        /// The comparison is exact and case-sensitive.
        /// </summary>
        public bool IsFunctionAvailable(string stFunction)
        {
            if (stFunction == null)
                throw new ArgumentNullException("stFunction");

            if (stFunction == "GetSearchableTextBlocks")
                return true;
            else
                return false;
        }

        /// <summary>
        /// Reverses the parsing in GetSearchableTextBlocks(long, int). Each block becomes a
        /// SearchableTextBlock element, and its Text, PositionIds and PositionOffsets children are
        /// written only when they are non-null. An unknown function name returns an empty
        /// &lt;Output/&gt; document.
        /// </summary>
        public XmlDocument CallFunction(string stFunction, XmlDocument functionData)
        {
            if (stFunction == null)
                throw new ArgumentNullException("stFunction");
            if (functionData == null)
                throw new ArgumentNullException("functionData");

            XmlDocument xmlResult = new XmlDocument();
            xmlResult.AppendChild(xmlResult.CreateElement("Output"));


            if (stFunction == "GetSearchableTextBlocks")
            {
                // Both input elements are required. If one is missing, or its text is not a
                // number, the call throws.
                long nPosition = long.Parse(functionData.DocumentElement["nPosition"].InnerText);
                int nLength = int.Parse(functionData.DocumentElement["nLength"].InnerText);
                SearchableTextBlock[] blocks = this.GetSearchableTextBlocks(nPosition, nLength);
                if (blocks != null)
                {
                    foreach (SearchableTextBlock block in blocks)
                    {
                        XmlElement xmlBlock = xmlResult.CreateElement("SearchableTextBlock");
                        xmlResult.DocumentElement.AppendChild(xmlBlock);
                        if (block.Text != null)
                        {
                            XmlElement xmlText = xmlResult.CreateElement("Text");
                            xmlBlock.AppendChild(xmlText);
                            xmlText.InnerText = block.Text;
                        }
                        if (block.PositionIds != null)
                        {
                            XmlElement xmlIds = xmlResult.CreateElement("PositionIds");
                            xmlBlock.AppendChild(xmlIds);
                            foreach (long id in block.PositionIds)
                            {
                                XmlElement xmlId = xmlResult.CreateElement("PositionId");
                                xmlIds.AppendChild(xmlId);
                                xmlId.InnerText = id.ToString();
                            }
                        }

                        if (block.PositionOffsets != null)
                        {
                            XmlElement xmlOffsets = xmlResult.CreateElement("PositionOffsets");
                            xmlBlock.AppendChild(xmlOffsets);
                            foreach (int offset in block.PositionOffsets)
                            {
                                XmlElement xmlOffset = xmlResult.CreateElement("PositionOffset");
                                xmlOffsets.AppendChild(xmlOffset);
                                xmlOffset.InnerText = offset.ToString();
                            }
                        }
                    }
                }
            }

            return xmlResult;
        }
        #endregion


        /// <summary>
        /// Runs for every modified object in any project. First any NVL objects that reference the
        /// modified object are refreshed. Then, if the modified object is file-linked itself, its
        /// timestamp is cleared so the next Import reads the file again.
        /// </summary>
        private static void OnObjectModified(object sender, ObjectModifiedEventArgs e)
		{
			if (e == null)
				throw new ArgumentNullException("e");
			NVLObject.ReferenceChanged(e.ProjectHandle, e.ObjectGuid);

            IMetaObjectStub ms = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
			if (typeof(INVLObject).IsAssignableFrom(ms.ObjectType))
			{
				// No reset happens when the editor reported in the event implements INVLObject.
				if (e.Editor != null && typeof(INVLObject).IsAssignableFrom(e.Editor.GetType()))
					return;
				// modify the object which will call UpdateInterface to get the correct data from the file
				IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid);
				INVLObject3 iObject = mo.Object as INVLObject3;
				bool bImport = false;
				iObject.GetImportFromFile(out bImport);
				if (bImport == true)
                {
					mo = APEnvironment.ObjectMgr.GetObjectToModify(mo);
					iObject = mo.Object as INVLObject3;

					// DateTime.MinValue.Ticks is 0. A file's last-write ticks do not equal 0, so
					// the equality check in Import fails and the file is read again.
					iObject.ImportFileTimeStamp = DateTime.MinValue.Ticks;
					APEnvironment.ObjectMgr.SetObject(mo, true, iObject);
                }
			}
		}

		private static void OnObjectRenamed(object sender, ObjectRenamedEventArgs e)
		{
			if (e == null)
				throw new ArgumentNullException("e");
			NVLObject.ReferenceChanged(e.ProjectHandle, e.ObjectGuid);
		}

		/// <summary>
		/// Acts only when the changed object is an IGVLObject2 with non-null NetVarProperties. It
		/// then visits every object in the project, and for each NVL object whose SenderGVLGuid
		/// matches, it re-assigns that Guid in a modifiable copy and stores the copy. The cost
		/// grows with the project's object count.
		/// </summary>
		private static void ReferenceChanged(int nProjectHandle, Guid ObjectGuid)
		{
            IMetaObjectStub msTargetGVL = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, ObjectGuid);
			if (typeof(IGVLObject2).IsAssignableFrom(msTargetGVL.ObjectType))
			{
				// It has to be an GlobalInterface:
				IMetaObject moTargetGVL = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, ObjectGuid);
				INetVarProperties detectNetVarProperties = ((IGVLObject2)moTargetGVL.Object).NetVarProperties;
				if (detectNetVarProperties == null) // Not a NetVar List
					return;
                foreach (Guid eachObjectGuid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
				{
                    IMetaObjectStub ms = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, eachObjectGuid);
					if (typeof(INVLObject).IsAssignableFrom(ms.ObjectType))
					{
						IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead( nProjectHandle, eachObjectGuid);
						// Uses a direct cast, so every object whose type implements INVLObject is
						// expected to be an NVLObject. Any other implementer makes this line throw
						// InvalidCastException.
						NVLObject NVLToCheck = (NVLObject)mo.Object; 
						if (NVLToCheck.SenderGVLGuid != Guid.Empty && moTargetGVL.ObjectGuid == NVLToCheck.SenderGVLGuid )
						{ // Yes, it is a connection
							// Reset the network variable properties if we have imported the object from another project
							mo = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, mo.ObjectGuid);
							NVLToCheck = mo.Object as NVLObject;

							NVLToCheck.SenderGVLGuid = moTargetGVL.ObjectGuid;  // Trigger complete import
							APEnvironment.ObjectMgr.SetObject(mo, true, NVLToCheck);
						}
					}
				}
			}
		}

		/// <summary>
		/// Walks up the parent chain from guidParent and returns the first object that is an
		/// IDeviceObject. Returns null at the root or when a parent cannot be read.
		/// </summary>
		public static IDeviceObject FindDeviceObject(int nProjectHandle, Guid guidParent)
		{
			while (guidParent != Guid.Empty)
			{
                IMetaObject parentMo = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidParent);
				if (parentMo == null)
					return null;
				if (parentMo.Object as IDeviceObject is IDeviceObject)
					return parentMo.Object as IDeviceObject;
				guidParent = parentMo.ParentObjectGuid;
			}
			return null;
		}

		/// <summary>
		/// Rewrites the embedded text from the current source. An empty or unusable reference
		/// produces the empty declaration block, and in file mode a missing file or failed Import
		/// produces the resource message. A successful Import has already written the text itself.
		/// </summary>
		public void UpdateInterface()
		{
			// Get the GVL
			if (this._bImportFromFile == false)
			{
				if (this._referenceGuidGVL == Guid.Empty)
				{ // Show the empty GVL text 
					this.SetText(string.Empty);
				}
				else
				{
					IMetaObject GVLMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, _referenceGuidGVL);
					if (GVLMetaObject == null)
					{ // Show the empty GVL text 
						this.SetText(string.Empty);
						return;
					}
					IGVLObject2 GVLObject = GVLMetaObject.Object as IGVLObject2;
					if (GVLObject == null)
					{
						// Show the empty GVL text 
						this.SetText(string.Empty);
						return;
					}
					string stDeclarations = ((ITextVarDeclObject)GVLObject.Interface).TextDocument.Text;
					// Filtering applies only when this compiler version check passes; older
					// versions copy the source text unchanged.
					if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9, 40))
					{
						// Bug #37285: Externals variables have to be filtered because they cannot be allowed in GVLs
						string stFilteredDeclarations = FilterDirVars(stDeclarations);
						this.SetText(stFilteredDeclarations);
					}
					else
						this.SetText(stDeclarations);
				}
			}
			else
			{
				// The || short-circuits, so Import runs only when the file exists.
				if (!AuthFile.Exists(ImportFromFileItem.GetAbsolutePath(this._stImportFileName, APEnvironment.Engine.Projects.PrimaryProject.Path, true)) || !this.Import())
				{
					this.SetText(string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "FileNotImported"), this._stImportFileName));
				}
			}
		}

		/// <summary>
		/// Removes comments and the filtered keyword tokens from the declaration text.
		/// </summary>
		private string FilterDirVars(string stIn)
		{
			// && binds tighter than ||, so a token is dropped when it is a comment or a keyword
			// whose operator is At. Every other token's text is appended in order, so for example
			// "a : INT; (* note *)" loses only its comment token.
			string Result = string.Empty;
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stIn, true, true, true, true);
			IToken token;
			TokenType tokenType = scanner.GetNext(out token);
			while (tokenType != TokenType.Eof)
			{
				if (tokenType == TokenType.KeyWord && scanner.GetOperator(token) == Operator.At || tokenType == TokenType.Comment)
					tokenType = scanner.GetNext(out token);
				else
				{
					Result += scanner.GetTokenText(token);
					tokenType = scanner.GetNext(out token);
				}
			}
			return Result;
		}

		/// <summary>
		/// Returns true without reading when the file's ticks equal the stored timestamp. Otherwise
		/// the parent must be an application object and the file must contain a GVL root element
		/// with non-empty Declarations and parseable NetvarSettings. The data is then written and
		/// the timestamp updated. Any failure, including exceptions, returns false and leaves the
		/// stored data unchanged.
		/// </summary>
		private bool Import()
		{
			try
			{
				string stFileName = ImportFromFileItem.GetAbsolutePath(this._stImportFileName, APEnvironment.Engine.Projects.PrimaryProject.Path, true);
				if (!AuthFile.Exists(stFileName))
					return false;
				DateTime nLWrite = AuthFile.GetLastWriteTime(stFileName);
				long nLTicksNew = nLWrite.Ticks;
				if (this._lImportFileTimestamp == nLTicksNew)
					return true; // File has not been changed

				// Get the application
				IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(this._metaObject.ProjectHandle, this._metaObject.ParentObjectGuid);
				if (mo == null)
					return false;
				if (typeof(IApplicationObject).IsAssignableFrom(mo.Object.GetType()) == false)
					return false;
				IApplicationObject3 appObject = mo.Object as IApplicationObject3;
                
				// Read the file
				XmlDocument doc = new XmlDocument();
				// With no resolver, loading the document does not fetch external entities or DTDs.
				doc.XmlResolver = null;

                using (AuthFileStream fs = AuthFile.OpenRead(stFileName))
                {
                    doc.Load(fs);
			    }
				if (doc.HasChildNodes == false)
					return false;
				XmlNode nGVLNode = null;
				foreach (XmlNode n in doc.ChildNodes)
				{
                    if (n.NodeType == System.Xml.XmlNodeType.Element && n.Name == XML_GVL)
					{
						nGVLNode = n;
						break;
					}
				}
				if (nGVLNode == null)
					return false;

				// Get the data:
				INetVarProperties3 netVarProps = null;
				string stDeclarations = string.Empty;
				// If several Declarations elements appear, the last one wins. The NetvarSettings
				// branch passes the whole GVL node to INetVarProperties3.Import.
				foreach (XmlNode n in nGVLNode.ChildNodes)
                    if (n.Name == XML_DECLARATIONS)
					{
						stDeclarations = n.InnerText;
						if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9, 40))
						{
							// Bug #37285: Externals variables have to be filtered because they cannot be allowed in GVLs
							stDeclarations = FilterDirVars(stDeclarations);
						}
					}
                    else if (n.Name == XML_NETVARSETTINGS)
					{
						// Exit if the parent application has no NetVarTargetSettings
						if (appObject.NetVarTargetSettings == null)
							return false;
						netVarProps = APEnvironment.TryCreateNetVarProperties();
						if (netVarProps == null)
							return false;
						// Import the object again
						if (netVarProps.Import(nGVLNode) == false)
							return false;
						// The task start and end slot Guids from the previous import carry over
						// into the freshly parsed properties.
						if (_ImportedNetVarProperties != null)
						{
							// Bug #31484
							netVarProps.guidTaskStartSlot = _ImportedNetVarProperties.guidTaskStartSlot;
							netVarProps.guidTaskEndSlot = _ImportedNetVarProperties.guidTaskEndSlot;
						}

					}
				if (netVarProps == null || string.IsNullOrEmpty(stDeclarations))
					return false;


				// Write the data:
				NVLObject oData = null;
				bool bObjectClonedHere = false;
				// When this instance is already open for modification it is written directly.
				// Otherwise a modifiable copy is requested, written and stored back through
				// SetObject.
				if (this._metaObject.IsToModify) // Access is granted to us => set the data
					oData = this._metaObject.Object as NVLObject;
				else
				{// 	We are in a read-only state: => grant modifying access
					bObjectClonedHere = true;
					oData = APEnvironment.ObjectMgr.GetObjectToModify(_metaObject).Object as NVLObject;
				}
				if (oData == null)
					return false;

				oData.NetVarProperties = netVarProps;
				oData.SetText(stDeclarations);
				// The timestamp is read again from the file after writing, not taken from nLWrite,
				// the value read earlier.
				oData.ImportFileTimeStamp = AuthFile.GetLastWriteTime(stFileName).Ticks;
				if (bObjectClonedHere)
					APEnvironment.ObjectMgr.SetObject(oData.MetaObject, true, this);
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// The header comes from the NVLComment resource formatted with {0} as the source
		/// description and {1} as the protocol name, followed by a blank line and the text. Empty
		/// text is replaced by an empty VAR_GLOBAL/END_VAR block. In reference mode an unreadable
		/// source makes the method return early and leaves the text unchanged.
		/// </summary>
		private void SetText(string st)
		{
			string stNetVarConfig = string.Empty;
			string stProtocol = string.Empty;

			try
			{
				if (this._bImportFromFile == false)
				{
					if (_referenceGuidGVL != Guid.Empty)
					{ // It has a valid connection to a GVL (not an ImportFrom)
                        IMetaObject SenderpmObject = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, _referenceGuidGVL);
						if (SenderpmObject == null)
							return;
						IGVLObject2 senderObject = SenderpmObject.Object as IGVLObject2;
						if (senderObject == null)
							return;
						stNetVarConfig = APEnvironment.ObjectMgr.GetFullName(SenderpmObject.ProjectHandle, SenderpmObject.ObjectGuid);
						stProtocol = senderObject.NetVarProperties.ProtocolName;
					}
					else
					{
						stNetVarConfig = _stSenderGVL;
						stNetVarConfig += "(";
						stNetVarConfig += APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NotAvailable");
						stNetVarConfig += ")";
						stProtocol = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NotAvailable");
					}
				}
				else
				{
					stNetVarConfig = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ImportedFromFile");
					stNetVarConfig = string.Format(stNetVarConfig, this._stImportFileName);
					stProtocol = this._ImportedNetVarProperties.ProtocolName;
				}
			}
			catch
			{
				stNetVarConfig = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NotAvailable");
				stProtocol = stNetVarConfig;
			}
			string stCommentFormat = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NVLComment");
			stCommentFormat = string.Format(stCommentFormat, stNetVarConfig, stProtocol);
			if (st == string.Empty)
                ((ITextVarDeclObject)this.Interface).TextDocument.Text = stCommentFormat + "\r\n\r\nVAR_GLOBAL\r\nEND_VAR";
			else
                ((ITextVarDeclObject)this.Interface).TextDocument.Text = stCommentFormat + "\r\n\r\n" + st;
		}


        #region IRefactoring Members

        /// <summary>
        /// Support is decided entirely by the embedded declaration object.
        /// </summary>
        public bool Supports(Type operation)
        {
            return Common.RefactoringHelper.CheckRefactoringSupportForEmbeddedObjects(operation, new IEmbeddedObject[] { this.Interface });
        }

        public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences)
        {
            return true;
        }

        /// <summary>
        /// Internal read-only view of the file-mode flag for code in the same assembly.
        /// </summary>
        internal bool ImportFromFileActive
        {
            get
            {
                return this._bImportFromFile;
            }
        }

        #endregion

    }
}
