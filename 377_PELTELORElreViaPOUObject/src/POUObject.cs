using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ExpressionParser;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.PropertyPages;
using PELTELOR.ElreVia.Core.UI;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.OptionStorage;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.Refactoring;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace PELTELOR.ElreVia.POUObject
{
    /// <summary>
    /// Represents the POU object. It consists of an embedded declaration object (interface)
    /// and an embedded implementation object, and it provides the language model of the POU.
    /// </summary>
    [TypeGuid("{6F9DAC99-8DE1-4efc-8465-68AC443B7D08}")]
    [StorageVersion("3.3.0.0")]
    public class POUObject : GenericObject2, IPOUObject3, ILanguageModelProvider, IFindReplace2, IGenericInterfaceExtensionProvider, 
        IStructuredLanguageModelProvider, IDeferrableLanguageModelProvider, IGenerateableObject, ISupportRefactoring,
        IHasAssociatedOnlineHelpTopic, ILanguageModelProviderBuildPropertiesControl2
    {
        #region IPOUObject3 Members

        #region Variables

        /// <summary>
        /// Declares the embedded object, which represents the POU declaration (header).
        /// </summary>
        private IVarDeclObject _interface;
        
        /// <summary>
        /// Declares the embedded object, which represents the implementation (implementation code).
        /// </summary>
        private IImplementationObject _implementation = null;

        /// <summary>
        /// Placeholder for the serialized check function selection.
        /// </summary>
        [DefaultSerialization("SpecialFunc")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Default)]
        private CheckFunctionSelection CheckDummy
        {
            get { return CheckFunctionSelection.None; }
            set { }
        }

        /// <summary>
        /// Declares the level of the POU.
        /// </summary>
        [DefaultSerialization("POULevel")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Default)]
        private POULevel _pouLevel = POULevel.AllModifiers;

        /// <summary>
        /// Default false keeps older stored objects from suddenly getting the subsequent attribute
        /// on load.
        /// </summary>
        [DefaultSerialization("AddAttributeSubsequent")]
        [StorageVersion("3.4.4.0")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.Default)]
        private bool _bAddAttributeSubsequent = false;

        /// <summary>
        /// The meta object this object belongs to.
        /// </summary>
        private IMetaObject _metaObject;

        /// <summary>
        /// The base implementation of the generic interface extension provider.
        /// </summary>
        private readonly IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider;
        
        #endregion Variables

        #region Construction/Destruction

        static POUObject()
        {
            CopyPasteHelper.CheckInstance();
        }

        /// <summary>
        /// This constructor creates the POU object with its embedded declaration object.
        /// </summary>
        public POUObject()
        {
            // The setter also sets the interface's owner to this object. Assigning the field
            // directly would leave the owner unset.
            Interface = APEnvironment.CreateVarDeclObject();
            _pouLevel = POULevel.AllModifiers;
            // create base implementation generic interface extension provider
            _baseGenericInterfaceExtensionProvider = APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl();
        }
        #endregion Construction/Destruction
    /// <summary>
        /// Retrieves the meta info that holds additional properties for sub objects.
        /// </summary>
        public IMetaObject MetaObject
        {
            get { return _metaObject; }
            set
            {
                _metaObject = value;
                // Re-assigning the implementation owner here keeps it pointing at this object
                // after it has been restored or duplicated.
                UpdateImplementation();
                
                // restore _childObjectGuids
                if (_childObjectGuids == null && _metaObject != null)
                {
                    List<IMetaObjectStub> subObjectGuids = new List<IMetaObjectStub>();
                    Guid[] childGuids = this.MetaObject.SubObjectGuids;
                    foreach (Guid guid in childGuids)
                    {
                        IMetaObjectStub moStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, guid);
                        subObjectGuids.Add(moStub);
                    }
                    // Restored child guids are ordered by ChildObjectComparer and not by name.
                    subObjectGuids.Sort(ChildObjectComparer.Singleton);
                    _childObjectGuids = new ArrayList();
                    foreach (IMetaObjectStub moStub in subObjectGuids)
                        _childObjectGuids.Add(moStub.ObjectGuid);
                }
            }
        }        
    
        #region GenericObject members

        /// <summary>
        /// Retrieves the namespace GUID for this POU.
        /// </summary>
        public Guid Namespace
        {
            get { return NamespaceGuid; }
        }

        /// <summary>
        /// Retrieves the type GUID of this class implementation.
        /// </summary>
        public static Guid TypeGuid
        {
            get {
                object[] tgas = typeof(POUObject).GetCustomAttributes(typeof(TypeGuidAttribute), false);
                // Reads the guid from the TypeGuid attribute on this class, so the two cannot
                // drift apart.
                return ((TypeGuidAttribute)tgas[0]).Guid;}
        }

        /// <summary>
        /// Returns the GUID of the POU name space.
        /// </summary>
        public static Guid NamespaceGuid
        {
            get { return GUID_POUNAMESPACE; }
        }
        
        /// <summary>
        /// Stores the GUID of POU name space.
        /// </summary>
        private static readonly Guid GUID_POUNAMESPACE = new Guid("{E5B60C93-5445-4e40-ADA9-CD9C005549B4}");

        /// <summary>
        /// Stores the GUID of the build property.
        /// </summary>
        private static readonly Guid GUID_BUILDPROPERTY = new Guid("{24568A24-C491-472c-A21F-EE5D33859FAB}");

        private static readonly Guid BUILD_PROPERTY_GUID = new Guid("{24568A24-C491-472c-A21F-EE5D33859FAB}");

        /// <summary>
        /// The field contains the GUIDs of the sub objects (uses in store/restore of the class instances).
        /// </summary>
        [DefaultSerialization("ChildObjectGuids")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private ArrayList _childObjectGuids = new ArrayList();

        /// <summary>
        /// Provides type-safe access to '<see cref="_childObjectGuids"/>' field. 
        /// </summary>
        /// <param name="subObjectGuid">The GUID which has to be added to the list.</param>
        /// <param name="nIndex">The index where the guid has to be added.</param>
        public void AddChild(Guid subObjectGuid, int nIndex)
        {
            // Any negative index appends. An index greater than Count makes ArrayList.Insert throw
            // ArgumentOutOfRangeException.
            if (nIndex <  0)
                nIndex = _childObjectGuids.Count;
            _childObjectGuids.Insert(nIndex, subObjectGuid);
        }

        /// <summary>
        /// Provides type-safe access to '<see cref="_childObjectGuids"/>' field.
        /// </summary>
        /// <param name="moRemoved">The meta object whose guid has to be removed from the list.</param>
        public void RemoveChild(PELTELOR.ElreVia.Core.Objects.IMetaObject moRemoved)
        {
            // Only the first matching guid is removed. A guid that is not present is ignored.
            _childObjectGuids.Remove(moRemoved.ObjectGuid);
        }

        /// <summary>
        /// Retrieves the index of the given sub object GUID.
        /// </summary>
        /// <param name="subObjectGuid">The GUID to look for.</param>
        /// <returns>Index of the GUID in the list.</returns>
        public int GetChildIndex(Guid subObjectGuid)
        {
            if (_childObjectGuids != null)
                return _childObjectGuids.IndexOf(subObjectGuid);
            return -1;
        }

        /// <summary>
        /// Creates the language model snippet from the plc code.
        /// </summary>
		/// <returns>
		/// The language model snippet or null if the processing is defered due to some other lazy-loaded objects.
		/// </returns>
        public string GetLanguageModel()
        {
            // Both model builders need the project handle and the child list of the meta object,
            // so they fail fast when the object is not yet attached to one.
            if (MetaObject == null)
            {
                throw new InvalidOperationException("This object does not belong to a meta object.");
            }

            // A null return tells the caller to request the model again once the pending children
            // are loaded.
            if (DeferLanguageModelProvision())
            {
                return null;
            }

            Guid plcLogicGuid, applicationGuid;
            GetParentGuids(out plcLogicGuid, out applicationGuid);

            StringWriter strWriter = new StringWriter();
            XmlTextWriter textWriter = new XmlTextWriter(strWriter);

            // the general structure of the model
            textWriter.WriteStartElement("language-model");
            
            // the container (application or plc logic) information
            if (applicationGuid != Guid.Empty)
                textWriter.WriteAttributeString("application-id", applicationGuid.ToString());
            if (plcLogicGuid != Guid.Empty)
                textWriter.WriteAttributeString("plclogic-id", plcLogicGuid.ToString());

            IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(MetaObject.ProjectHandle);
            Debug.Assert(project != null);
            // Library projects add their id, so that POUs with the same guid can be told apart by
            // library.
            if (project.Library)
            {
                textWriter.WriteAttributeString("library-id", project.Id);
            }

            // info about the POU in the project
            textWriter.WriteStartElement("pou");
            // XmlConvert gives the guid in the lowercase "D" format, the same as Guid.ToString().
            textWriter.WriteAttributeString("id", XmlConvert.ToString(MetaObject.ObjectGuid));
            textWriter.WriteAttributeString("name", MetaObject.Name);

            StringBuilder declSTSnippet = new StringBuilder();
            StringBuilder implSTSnippet = new StringBuilder();

            // POU's own declaration part            
            string declarationSnippet = Interface.GetDeclarationSnippet();
            
            // POU's own implementation part
            string implementationSnippet = this.Implementation.GetDeclarationSnippet();
            
            // body parts of the interface and the implementation
            string interfaceBody = Interface.GetImplementationSnippet();
            string implementationBody = Implementation.GetImplementationSnippet();

            if (declarationSnippet != null)
            {
                if (KindOfCheckFunction != CheckFunctionSelection.None)
                    declSTSnippet.AppendFormat("{0}\r\n", CheckPOUWizardPage.GetInterfaceAttributes(KindOfCheckFunction));

                Operator pouOperator;
                string pouName;
                GetHeaderInfo(declarationSnippet, out pouOperator, out pouName);

                string objectNameAttribute = string.Empty;
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 1, 0))
                {
                    bool bNameDiffers = false;
                    if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0))
                        bNameDiffers = pouName != null && string.Compare(pouName, MetaObject.Name, true, CultureInfo.InvariantCulture) != 0;
                    else
                        bNameDiffers = pouName != null && pouName.ToUpper() != MetaObject.Name.ToUpper();

                    if (bNameDiffers)
                    {
                        string name = string.Format("attribute '{0}' := '{1}'", CompileAttributes.ATTRIBUTE_OBJECT_NAME, MetaObject.Name);
                        objectNameAttribute = "{" + name + "}";
                        declSTSnippet.AppendFormat("{0}\r\n", objectNameAttribute);
                    }
                }

                if (KindOfCheckFunction != CheckFunctionSelection.None && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0))
                {
                    string noCheckAttribute = "{attribute 'no_check'}";
                    declSTSnippet.AppendLine(noCheckAttribute);
                }

                if (AddAttributeSubsequent && pouOperator == Operator.function_block)
                {
                    string subsequentAttribute = "{attribute 'subsequent'}";
                    declSTSnippet.AppendLine(subsequentAttribute);
                }

                declSTSnippet.AppendFormat("{0}\r\n", declarationSnippet);
            }

            // The implementation object's declaration part goes into the interface text, after the
            // POU declaration. Its body goes into the body text after the interface body.
            if (implementationSnippet != null)
                declSTSnippet.AppendFormat("{0}\r\n", implementationSnippet);

            if (interfaceBody != null)
                implSTSnippet.AppendFormat("{0}\r\n", interfaceBody);

            if (implementationBody != null)
                implSTSnippet.AppendFormat("{0}\r\n", implementationBody);

			// now collect the implicit declaration snippets of all child objects
			IEnumerable<Guid> orderedGuids = GetOrderedSubObjectGuids();
			Debug.Assert(orderedGuids != null);
            foreach (Guid guid in orderedGuids)
            {
                IMetaObjectStub childMo = APEnvironment.ObjectMgr.GetMetaObjectStub(MetaObject.ProjectHandle, guid);
				Debug.Assert(childMo != null);
				if(!(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 20) ||
					(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 50) && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0))) ||
					!IsExcludedFromBuild(childMo.ProjectHandle, childMo.ObjectGuid))
				{
					if (typeof(IImplicitDeclarationSnippetProvider).IsAssignableFrom(childMo.ObjectType))
					{
						IMetaObject currMo = APEnvironment.ObjectMgr.GetObjectToRead(MetaObject.ProjectHandle, guid);
						Debug.Assert(currMo != null);
                        string childDeclarationSnippet = ((IImplicitDeclarationSnippetProvider)currMo.Object).GetImplicitDeclarationSnippet();
                        if (childDeclarationSnippet != null)
                            declSTSnippet.AppendFormat("{0}\r\n", childDeclarationSnippet);
					}
				}
            }

            textWriter.WriteElementString("interface", declSTSnippet.ToString());
            textWriter.WriteElementString("body", implSTSnippet.ToString());

            // the content of the model
            textWriter.WriteEndElement(); // pou
            textWriter.WriteEndElement(); // language-model

            // The writer must be closed before reading strWriter, because XmlTextWriter buffers
            // output and closes open elements on Close.
            textWriter.Close();

            return strWriter.ToString();
        }

        /// <summary>
        /// Provides the embedded objects of the POU object.
        /// </summary>
        /// <remarks>
        /// The embedded objects store their declaration and implementation information, see also
        /// <see cref="IVarDeclObject"/> and <see cref="IImplementationObject"/> for more information.
        /// </remarks>
        public IEmbeddedObject[] EmbeddedObjects
        {
            get
            {
                return new IEmbeddedObject[] { Interface, Implementation };
            }
        }

        /// <summary>
        /// Provides access to the POU's interface.
        /// </summary>
        /// <remarks>
        /// This property provides direct access to the embedded VarDecl object (interface), which stores the POU
        /// declaration. It is serialized by the default serializer.
        /// </remarks>
        [DefaultSerialization("Interface")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public IVarDeclObject Interface
        {
            get { return _interface; }
            set
            {
                _interface = value; 
                ((IEmbeddedObject)_interface).OwnerObject = this;
            }
        }

        /// <summary>
        /// Provides access to the POU's implementation.
        /// </summary>
        /// <remarks>
        /// This property provides direct access to the embedded Implementation object, which stores the POU
        /// implementation. It is serialized by the default serializer.
        /// </remarks>
        [DefaultSerialization("Implementation")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public IImplementationObject Implementation
        {
            get { return _implementation; }
            set
            {
                _implementation = value; 
                UpdateImplementation();
            }
        }

        /// <summary>
        /// Gets or sets the level of the POU.
        /// </summary>
        public POULevel Level
        {
            get { return _pouLevel; }
            set { _pouLevel = value; }
        }

        /// <summary>
        /// Gets or sets whether the attribute 'subsequent' is added to a function block.
        /// </summary>
        public bool AddAttributeSubsequent
        {
            get { return _bAddAttributeSubsequent; }
            set { _bAddAttributeSubsequent = value; }
        }

        /// <summary>
        /// Gets or sets the kind of check function.
        /// </summary>
        public virtual CheckFunctionSelection KindOfCheckFunction
        {
            get { return CheckFunctionSelection.None; }
            set { }
        }

        /// <summary>
        /// Checks if the given name is a valid IEC identifier.
        /// </summary>
        public bool CheckName(String stName)
        {
            return CheckIdentifier(stName);
        }

        /// <summary>
        /// Checks if the given text is a valid identifier.
        /// </summary>
        /// <param name="stText">The text to check.</param>
        /// <returns>True, if the text is an identifier.</returns>
        public static bool CheckIdentifier(string stText)
        {
            // CheckIdentifier matches only the start of the text. The scanner flags decide whether
            // trailing text makes the check fail.
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stText, true, true, true, true);
            Debug.Assert(scanner != null);
            IToken token;
            return scanner.Match(TokenType.Ident, true, out token) > 0;
        }

        /// <summary>
        /// Gets whether the object can be renamed.
        /// </summary>
        public bool CanRename
        {
            get { return true; }  
        }

        /// <summary>
        /// Handles renamed event.
        /// </summary>
        /// <remarks>
        /// Forwards the notification to the interface object.
        /// </remarks>
        public void HandleRenamed()
        {
            if (_interface != null)
                _interface.HandleRenamed();
        }

        /// <summary>
        /// Provides a human readable string representing a given <paramref name="nPosition"/> value.
        /// </summary>
        /// <remarks>
        /// The declaration and the implementation object are checked and the appropriate return string is
        /// generated.
        /// </remarks>
        /// <param name="nPosition">Position to detrmine the text for.</param>
        /// <returns>Position string or null if the <paramref name="nPosition"/> is not processed.</returns>
        public string GetPositionText(long nPosition)
        {
            string sPositionName = null;
            Type type = typeof(Strings);
            string resString = null;
            // The interface is asked first. The implementation's text is used only when the
            // interface does not know the position, and the label says which part matched.
            if (Interface != null)
            {
                sPositionName = Interface.GetPositionText(nPosition);
                resString = APEnvironment.Engine.ResourceManager.GetString(type, "Decl");
            }
            if (sPositionName == null && Implementation != null)
            {
                sPositionName = Implementation.GetPositionText(nPosition);
                resString = APEnvironment.Engine.ResourceManager.GetString(type, "Impl");
            }
            // Without a resource string for the label, no text is returned even if the position
            // was found.
            if (sPositionName != null && resString != null)
                return String.Format("{0} ({1})", sPositionName, resString);
            return null;
        }

        /// <summary>
        /// Provides a string position and its length to a given one.
        /// </summary>
        /// <param name="nPosition">Position where to check for a word.</param>
        /// <param name="nLength">Length of the word found on <paramref name="nPosition"/>.</param>
        /// <param name="bWord">Returns soon nPosition is a word.</param>
        /// <returns>Word string or null if the <paramref name="nPosition"/> is not sucessed.</returns>
        public String GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            string resContent = null;
            if (Interface != null)
                resContent = Interface.GetContentString(ref nPosition, ref nLength, bWord);
            if (resContent == null && Implementation != null)
                resContent = Implementation.GetContentString(ref nPosition, ref nLength, bWord);
            return resContent;
        }

        /// <summary>
        /// Serialization surrogate for the unique id generator.
        /// </summary>
        [DefaultSerialization("UniqueIdGenerator")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Default)]
        private string UniqueIdGeneratorString 
        {
            // The generator state is stored as a string, so ids handed out after a restore
            // continue from the stored state.
            get { return _idGen.StoreToString(); }
            set { _idGen.RestoreFromString(value); }
        }

        /// <summary>
        /// Provides an instance of a unique Id generator.
        /// </summary>
        public IUniqueIdGenerator UniqueIdGenerator
        {
            get { return _idGen; }
        }

        private readonly LocalUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();

        #endregion

        #region IPOUObject2 Members

		/// <summary>
		/// Returns true if properties dialog should be shown.
		/// </summary>
        public bool ShowPropertiesDialog
        {
            get { return true; } 
        }

        /// <summary>
        /// Returns true if exclude is enabled.
        /// </summary>
        public bool ExcludeFromBuildEnabled
        {
            get { return true; } // for all objects
        }

        /// <summary>
        /// Returns true if external flag is enabled.
        /// </summary>
        public bool ExternalEnabled
        {
            get { return true; }
        }

        /// <summary>
        /// Returns true if enable system call flag is enabled.
        /// </summary>
        public bool EnableSystemCallEnabled
        {
            get { return true; }
        }

        /// <summary>
        /// Returns true if link always flag is enabled.
        /// </summary>
        public bool LinkAlwaysEnabled
        {
            get { return true; }
        }
        
        /// <summary>
        /// Returns true if compiler defines control is enabled.
        /// </summary>
        public bool CompilerDefinesEnabled
        {
            get
            {
                bool allowDefines;
                // Missing or unparsable OEM text leaves allowDefines false, so defines are off by
                // default.
                bool.TryParse(APEnvironment.Engine.OEMCustomization.GetStringValue("LanguageModelManager", "AllowDefinesInInterface"), out allowDefines);
                return allowDefines;
            }
        }

        /// <summary>
        /// Returns true if undefines is enabled.
        /// </summary>
        public bool UndefinesEnabled
        {
            get { return false; }
        }

        /// <summary>
        /// Returns true if reserve memory for online change is enabled.
        /// </summary>
        public bool MemoryReserveForOnlineChangeEnabled
        {
            get { return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0); }
        }

        #endregion
        #region IGenericObject Members
        /// <summary>
        /// Provides information whether this object can parent the given <paramref name="childObjectType"/>.
        /// </summary>
        public bool AcceptsChildObject(Type childObjectType)
        {
            return Common.AcceptsChildObject(childObjectType);
        }

        /// <summary>
        /// Provides information whether this object can parent the given <paramref name="childObjectType"/> at the given index.
        /// </summary>
        public bool AcceptsChildObject(Type childObjectType, int nIndex)
        {
            return AcceptsChildObject(childObjectType);
        }
        
        /// <summary>
        /// Provides information whether this object can be added to the given parent object.
        /// </summary>
        /// <param name="parentObject">The parent object.</param>
        /// <returns>True, if the parent object is accepted.</returns>
        public virtual bool AcceptsParentObject(IObject parentObject)
        {
            return Common.AcceptsParentObject(parentObject);
        }

        /// <summary>
        /// Checks whether <paramref name="childObjects"/> could or can be added to the this object. Implementation should be 
        /// able to deal with random parent and child objects. 
        /// </summary>
        /// <param name="childObjects">The child objects that may be or are added.</param>
        /// <returns>HResult indicating that the current child list would be valid.</returns>
        /// <remarks>The child objects may already be sub objects of this object.</remarks>
        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            return Common.CheckRelationships(parentObject, childObjects);
        }


        private void UpdateImplementation()
        {
            if (_implementation != null)
                _implementation.OwnerObject = this;
        }
        #endregion
        #region IFindReplace members
        /// <summary>
        /// Returns an array of searchable text blocks of this object.
        /// </summary>
        /// <remarks>
        /// The searchable text blocks of the interface and of the implementation are concatenated.
        /// </remarks>
        /// <returns>The searchable text blocks of this object</returns>
        public SearchableTextBlock[] GetSearchableTextBlocks()
        {
            IFindReplace firstContent = Interface as IFindReplace;
            IFindReplace secondContent = Implementation as IFindReplace;

            ArrayList rv = new ArrayList();
            if(firstContent != null)
            {
                SearchableTextBlock[] ar = firstContent.GetSearchableTextBlocks();
                if(ar != null)
                    rv.AddRange(ar);
            }
            if(secondContent != null)
            {
                SearchableTextBlock[] ar = secondContent.GetSearchableTextBlocks();
                if(ar != null)
                    rv.AddRange(ar);
            }

            SearchableTextBlock[] res = new SearchableTextBlock[rv.Count];
            rv.CopyTo(res);
            return res;
        }
        #endregion

        #region IFindReplace2 Member

        private static SearchableTextBlock[] GetSearchableTextBlocks(object o, long nPosition, int nLength)
        {
            SearchableTextBlock[] content = null;
            
            // Native IFindReplace2 is preferred. The XML function call is the fallback for objects
            // that expose search only through the generic extension interface.
            if (o != null && o is IFindReplace2)
            {
                // get searchable text of native object
                content = ((IFindReplace2)o).GetSearchableTextBlocks(nPosition, nLength);
            }
            else if (o != null && o is IGenericInterfaceExtensionProvider &&
                ((IGenericInterfaceExtensionProvider)o).IsFunctionAvailable("GetSearchableTextBlocks"))
            {
                // get searchable text from remote object
                XmlDocument xmlInput = new XmlDocument();
                xmlInput.AppendChild(xmlInput.CreateElement("Input"));
                xmlInput.DocumentElement.AppendChild(xmlInput.CreateElement("nPosition"));
                xmlInput.DocumentElement["nPosition"].InnerText = nPosition.ToString();
                xmlInput.DocumentElement.AppendChild(xmlInput.CreateElement("nLength"));
                xmlInput.DocumentElement["nLength"].InnerText = nLength.ToString();

                XmlDocument xmlOutput = ((IGenericInterfaceExtensionProvider)o).CallFunction("GetSearchableTextBlocks", xmlInput);
                
                List<SearchableTextBlock> consBlocks = new List<SearchableTextBlock>();
                foreach (XmlNode consBlockNode in xmlOutput.DocumentElement.ChildNodes)
                {
                    // Unknown elements and non-element nodes such as whitespace or comments are
                    // skipped. An unparsable id or offset is dropped silently, so the lists can be
                    // shorter than in the source.
                    if (!(consBlockNode is XmlElement) || consBlockNode.Name != "SearchableTextBlock")
                        continue;

                    SearchableTextBlock b = new SearchableTextBlock();
                    
                    //   - Text

                    b.Text = ((XmlElement)consBlockNode)["Text"] != null ? ((XmlElement)consBlockNode)["Text"].InnerText : null;

                    //   - PositionIds

                    if (((XmlElement)consBlockNode)["PositionIds"] != null)
                    {
                        List<long> posIds = new List<long>();
                        foreach (XmlNode posIdNode in ((XmlElement)consBlockNode)["PositionIds"].ChildNodes)
                        {
                            if (!(posIdNode is XmlElement) || posIdNode.Name != "PositionId")
                                continue;

                            long value;
                            if (long.TryParse(((XmlElement)posIdNode).InnerText, out value))
                                posIds.Add(value);
                        }
                        b.PositionIds = posIds.ToArray();
                    }
                    else
                        b.PositionIds = null;

                    //   - PositionOffsets

                    if (((XmlElement)consBlockNode)["PositionOffsets"] != null)
                    {
                        List<int> posOffsets = new List<int>();
                        foreach (XmlNode posOffsetNode in ((XmlElement)consBlockNode)["PositionOffsets"].ChildNodes)
                        {
                            if (!(posOffsetNode is XmlElement) || posOffsetNode.Name != "PositionOffset")
                                continue;

                            int value;
                            if (int.TryParse(((XmlElement)posOffsetNode).InnerText, out value))
                                posOffsets.Add(value);
                        }
                        b.PositionOffsets = posOffsets.ToArray();
                    }
                    else
                        b.PositionOffsets = null;

                    consBlocks.Add(b);
                }
                content = consBlocks.ToArray();
            }

            // Null means the object supports neither search mechanism, or is null.
            return content;
        }

        /// <summary>
        /// Returns an array of searchable text blocks of this object with a given offset and max length.
        /// </summary>
        /// <param name="nPosition">The distance in characters of the start of the search from the beginning of the object.</param>
        /// <param name="nLength">The maximum desired length of the search string.</param>
        /// <returns>The searchable text blocks of this object, or null if an embedded object provides none.</returns>
        public SearchableTextBlock[] GetSearchableTextBlocks(long nPosition, int nLength)
        {
            List<SearchableTextBlock> consBlocks = new List<SearchableTextBlock>();
            
            //   - first IF

            if (Interface != null)
            {
                SearchableTextBlock[] content = GetSearchableTextBlocks(Interface, nPosition, nLength);
                
                // If either embedded object cannot provide blocks, the whole result is null
                // instead of partial. Callers cannot then mistake half the text for all of it.
                if (content != null)
                    consBlocks.AddRange(content);
                else
                    return null;
            }
            
            //   - second IF

            if (Implementation != null)
            {
                SearchableTextBlock[] content = GetSearchableTextBlocks(Implementation, nPosition, nLength);
                
                if (content != null)
                    consBlocks.AddRange(content);
                else
                    return null;
            }

            return consBlocks.ToArray();
        }

        /// <summary>
        /// Replaces a part of the object's contents. 
        /// </summary>
        /// <param name="nPosition">The position of the replacement in the object (optional, -1 if not provided).</param>
        /// <param name="nLength">Length of the text to replace (optional, -1 if not provided).</param>
        /// <param name="stReplacement">The replacement text.</param>
        public void Replace(long nPosition, int nLength, string stReplacement)
        {
            IFindReplace firstContent = Interface as IFindReplace;
            IFindReplace secondContent = Implementation as IFindReplace;

            // The same position and length go to both embedded objects. Each is expected to ignore
            // positions that are not its own.
            if (firstContent != null)
                firstContent.Replace(nPosition, nLength, stReplacement);
            if (secondContent != null)
                secondContent.Replace(nPosition, nLength, stReplacement);
        }

        #endregion

        #region IGenericInterfaceExtensionProvider Members

        /// <summary>
        /// Raises an event via the base generic interface extension provider.
        /// </summary>
        /// <param name="stEvent">name of the event.</param>
        /// <param name="eventData">Data for the event, depends on event.</param>
        public void RaiseEvent(string stEvent, XmlDocument eventData)
        {
            // Event support is delegated in full. Without a base provider, every event call throws
            // NotSupportedException.
            if (_baseGenericInterfaceExtensionProvider != null)
            {
                _baseGenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
                return;
            }
            throw new NotSupportedException();
        }

        /// <summary>
        /// Registers an event handler. 
        /// </summary>
        /// <param name="stEvent">Name of the event.</param>
        /// <param name="callback"> Event handler</param>
        public void AttachToEvent(string stEvent, GenericEventDelegate callback)
        {
            if (_baseGenericInterfaceExtensionProvider != null)
            {
                _baseGenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
                return;
            }
            throw new NotSupportedException();
        }

        /// <summary>
        /// Un-registers an event handler. 
        /// </summary>
        /// <param name="stEvent">Name of the event.</param>
        /// <param name="callback"> Event handler</param>
        public void DetachFromEvent(string stEvent, GenericEventDelegate callback)
        {
            if (_baseGenericInterfaceExtensionProvider != null)
            {
                _baseGenericInterfaceExtensionProvider.DetachFromEvent(stEvent, callback);
                return;
            }
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns true, if function is provided by this class.
        /// </summary>
        /// <param name="stFunction">Function name.</param>
        /// <returns>True, if function is available.</returns>
        public bool IsFunctionAvailable(string stFunction)
        {
            if (stFunction == null)
            {
                throw new ArgumentNullException("stFunction");
            }

            switch (stFunction)
            {
                case "GetSearchableTextBlocks":
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Call function with data.
        /// </summary>
        /// <param name="stFunction">Function name.</param>
        /// <param name="functionData">The data for the function.</param>
        /// <returns>Function return data.</returns>
        public XmlDocument CallFunction(string stFunction, XmlDocument functionData)
        {
            if(stFunction == null)
            {
                throw new ArgumentNullException("stFunction");
            }
            
            if(functionData == null)
            {
                throw new ArgumentNullException("functionData");
            }

            XmlDocument xmlOutput = new XmlDocument();
            xmlOutput.AppendChild(xmlOutput.CreateElement("Output"));

            // An unknown function name also returns an empty Output element, without throwing.
            switch(stFunction)
            {
                case "GetSearchableTextBlocks":
                    {
                        // read position and length from input
                        long nPosition = long.Parse(functionData.DocumentElement["nPosition"].InnerText);
                        int nLength = int.Parse(functionData.DocumentElement["nLength"].InnerText);

                        // call function and generate output
                        SearchableTextBlock[] consBlocks = GetSearchableTextBlocks(nPosition, nLength);
                        // If the blocks are null, the output is just an empty Output element,
                        // which looks the same as no matches.
                        if (consBlocks != null)
                        {
                            foreach (SearchableTextBlock consBlock in consBlocks)
                            {
                                XmlElement consBlockNode = xmlOutput.CreateElement("SearchableTextBlock");
                                xmlOutput.DocumentElement.AppendChild(consBlockNode);

                                // Text
                                if (consBlock.Text != null)
                                {
                                    XmlElement textNode = xmlOutput.CreateElement("Text");
                                    consBlockNode.AppendChild(textNode);
                                    textNode.InnerText = consBlock.Text;
                                }

                                // PositionIds
                                if (consBlock.PositionIds != null)
                                {
                                    XmlElement posIdsNode = xmlOutput.CreateElement("PositionIds");
                                    consBlockNode.AppendChild(posIdsNode);
                                    foreach (long posId in consBlock.PositionIds)
                                    {
                                        XmlElement posIdNode = xmlOutput.CreateElement("PositionId");
                                        posIdsNode.AppendChild(posIdNode);
                                        posIdNode.InnerText = posId.ToString();
                                    }
                                }

                                // PositionOffsets
                                if (consBlock.PositionOffsets != null)
                                {
                                    XmlElement posOffsetsNode = xmlOutput.CreateElement("PositionOffsets");
                                    consBlockNode.AppendChild(posOffsetsNode);
                                    foreach (int posOffset in consBlock.PositionOffsets)
                                    {
                                        XmlElement posOffsetNode = xmlOutput.CreateElement("PositionOffset");
                                        posOffsetsNode.AppendChild(posOffsetNode);
                                        posOffsetNode.InnerText = posOffset.ToString();
                                    }
                                }
                            }
                        }
                        break;
                    }
            }

            return xmlOutput;
        }
        
		/// <summary>
        /// Gets the structured language model comprising both the declaration and implementation of the POU
        /// and the implicit declarations of its child objects.
        /// </summary>
        /// <returns>
        /// The structured language model or null if it is not supported or if the processing is defered due to some other lazy-loaded objects.
        /// </returns>
        public ILanguageModel GetStructuredLanguageModel(ILanguageModelBuilder lmbuilder)
        {
            if (lmbuilder == null)
            {
                throw new ArgumentNullException("lmbuilder");
            }

            if (MetaObject == null)
            {
                throw new InvalidOperationException("This object does not belong to a meta object.");
            }

            ILanguageModelBuilder3 lmbuilder3 = lmbuilder as ILanguageModelBuilder3;
            if(lmbuilder3 == null)
            {
                return null;
            }

            if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0))
            {
                return null;
            }

            if (DeferLanguageModelProvision())
            {
                return null;
            }

			Guid plcLogicGuid, applicationGuid;
            GetParentGuids(out plcLogicGuid, out applicationGuid);

            string libraryId = string.Empty;
            IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(MetaObject.ProjectHandle);
            Debug.Assert(project != null);
            if (project.Library)
            {
                libraryId = project.Id;
            }

            ILanguageModel lm = lmbuilder3.CreateLanguageModel(applicationGuid, plcLogicGuid, MetaObject.ObjectGuid, libraryId);
            ILMPOU lmPOU = lmbuilder3.CreatePou(MetaObject.Name, MetaObject.ObjectGuid);
			
            // create the interface subtree

            ISequenceStatement interfaceSS = null;
            Operator pouOperator = Operator.None;
            string pouName = null;

            if (Interface is IStructuredLanguageModelSnippetProvider)
			{
				interfaceSS = ((IStructuredLanguageModelSnippetProvider)Interface).GetStructuredDeclarationSnippet(lmbuilder3, out pouOperator, out pouName);
			}

            // If an embedded object offers no structured snippet, or returns null, its text
            // snippet is parsed instead. The header info then comes from the parsed text.
            if (interfaceSS == null)
            {
                string declStatement = Interface.GetDeclarationSnippet();
            
                if (declStatement != null)
                {
                    interfaceSS = lmbuilder3.ParseInterfaceSnippet(declStatement, false);
					GetHeaderInfo(declStatement, out pouOperator, out pouName);
                }
            }

            // create the implementation subtree

            ISequenceStatement implementationSS = null;

            if (Implementation is IStructuredLanguageModelSnippetProvider)
            {
                Operator implOperator;
                string implName;
                // The operator and name of the implementation part are not used. Only the
                // interface decides the POU kind and name.
                implementationSS = ((IStructuredLanguageModelSnippetProvider)Implementation).GetStructuredDeclarationSnippet(lmbuilder3, out implOperator, out implName);
            }

            if (implementationSS == null)
            {
                string implementationStatement = Implementation.GetDeclarationSnippet();
            
                if (implementationStatement != null)
                {
                    implementationSS = lmbuilder3.ParseInterfaceSnippet(implementationStatement, true);
                }
            }

            ISequenceStatement interfaceRootSS = null;
            
            if (Interface is IStructuredLanguageModelSnippetProvider)
            {
                interfaceRootSS = ((IStructuredLanguageModelSnippetProvider)Interface).GetStructuredImplementationSnippet(lmbuilder3);
            }

            if (interfaceRootSS == null)
            {
                string interfaceRootStatement = Interface.GetImplementationSnippet();

                if (interfaceRootStatement != null)
                {
                    interfaceRootSS = lmbuilder3.ParseSTSnippet(interfaceRootStatement, true);
                }
            }

            ISequenceStatement implementationRootSS = null;

            if (Implementation is IStructuredLanguageModelSnippetProvider)
            {
                implementationRootSS = ((IStructuredLanguageModelSnippetProvider)Implementation).GetStructuredImplementationSnippet(lmbuilder3);
            }

            if (implementationRootSS == null)
            {
                string implementationRootStatement = Implementation.GetImplementationSnippet();

                if (implementationRootStatement != null)
                {
                    implementationRootSS = lmbuilder3.ParseSTSnippet(implementationRootStatement, true);
                }
            }

            // Statement order in the interface is: generated attributes, POU declaration,
            // implementation declaration, and then the implicit declarations of the children in
            // name order.
            ISequenceStatement interfaceSequence = lmbuilder3.CreateSequenceStatement(null);

            if (interfaceSS != null)
            {
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0))
                {
                    if (Implementation is ICustomAttributeProvider)
                    {
                        string[] implAttributes = ((ICustomAttributeProvider)Implementation).GetAttributes(AttributeScope.POU);
                        if (implAttributes != null)
                        {
                            foreach (string s in implAttributes)
                            {
                                IStatement p0 = lmbuilder3.CreatePragmaStatement2(null, s);
                                interfaceSS.InsertStatement(0, p0);
                            }
                        }
                    }
                }
                
                //
                // CheckAttributes...
                //
                if (KindOfCheckFunction != CheckFunctionSelection.None)
                {
                    foreach (IStatement statement in CheckPOUWizardPage.GetInterfaceAttributes(lmbuilder3, KindOfCheckFunction))
                    {
                        interfaceSequence.AddStatement(statement);
                    }
                    interfaceSequence.AddStatement(lmbuilder3.CreatePragmaStatement2(null, "attribute 'no_check'"));
                }

                // A null pouName means the header could not be read, and then no name attribute is
                // emitted. The comparison here is always ordinal and ignores case.
                if (pouName != null)
                {
                    if (!string.Equals(pouName, MetaObject.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        string name = string.Format("attribute '{0}' := '{1}'", CompileAttributes.ATTRIBUTE_OBJECT_NAME, MetaObject.Name);
                        IStatement pragmaStatement = lmbuilder3.CreatePragmaStatement2(null, name);
                        interfaceSequence.AddStatement(pragmaStatement);
                    }
                }

                if (_bAddAttributeSubsequent && pouOperator == Operator.function_block)
                {
                    IStatement pragmaStatement = lmbuilder3.CreatePragmaStatement2(null, "attribute 'subsequent'");
                    interfaceSequence.AddStatement(pragmaStatement);
                }

                if (pouOperator == Operator.Program && this.MemoryReserveForOnlineChangeEnabled)
                {
                    IBuildProperty5 bp = this.MetaObject.GetProperty(POUObject.GUID_BUILDPROPERTY) as IBuildProperty5;
                    if (bp != null && bp.MemoryReserveForOnlineChange > 0)
                    {
                        IStatement pragmaStatement = lmbuilder3.CreatePragmaStatement2(null, string.Format("attribute '{0}' := '{1}'", CompileAttributes.ATTRIBUTE_FB_ALLOC_PLUS, bp.MemoryReserveForOnlineChange));
                        interfaceSequence.AddStatement(pragmaStatement);
                    }
                }

                //
                // POU
                //
                foreach (IStatement s in interfaceSS.Statements)
                {
                    interfaceSequence.AddStatement(s);
                }
			}

            if (implementationSS != null)
            {
                foreach (IStatement s in implementationSS.Statements)
                {
                    interfaceSequence.AddStatement(s);
                }
			}

            // create the implementation sequence

            ISequenceStatement bodySS = lmbuilder.CreateSequenceStatement(null);

            if (interfaceRootSS != null)
            {
                foreach (IStatement s in interfaceRootSS.Statements)
                {
                    bodySS.AddStatement(s);
                }
            }

            if (implementationRootSS != null)
            {
                foreach (IStatement s in implementationRootSS.Statements)
                {
                    bodySS.AddStatement(s);
                }
            }

            // sorted by name
            IEnumerable<Guid> orderedGuids = GetOrderedSubObjectGuids();
			Debug.Assert(orderedGuids != null);
			
			foreach (Guid guid in orderedGuids)
            {
                ISequenceStatement childSS = null;

                IMetaObjectStub childMo = APEnvironment.ObjectMgr.GetMetaObjectStub(MetaObject.ProjectHandle, guid);
				if(!(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 20) ||
					(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 50) && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0))) ||
					!IsExcludedFromBuild(childMo.ProjectHandle, childMo.ObjectGuid))
					{
						Debug.Assert(childMo != null);
						if (typeof(IStructuredImplicitDeclarationSnippetProvider).IsAssignableFrom(childMo.ObjectType))
						{
							IMetaObject iLangProv = APEnvironment.ObjectMgr.GetObjectToRead(MetaObject.ProjectHandle, guid);
							Debug.Assert(iLangProv != null);
							childSS = ((IStructuredImplicitDeclarationSnippetProvider)iLangProv.Object).GetStructuredImplicitDeclarationSnippet(lmbuilder3);
						}

						// The text snippet is used only when no structured snippet was produced. A
						// child that implements both interfaces but returns null from the
						// structured one still contributes through its text.
						if (childSS == null && typeof(IImplicitDeclarationSnippetProvider).IsAssignableFrom(childMo.ObjectType))
						{
							IMetaObject iLangProv = APEnvironment.ObjectMgr.GetObjectToRead(MetaObject.ProjectHandle, guid);
							Debug.Assert(iLangProv != null);
							string childDeclSnippet = ((IImplicitDeclarationSnippetProvider)iLangProv.Object).GetImplicitDeclarationSnippet();

                            if (childDeclSnippet != null)
                            {
                                childSS = lmbuilder3.ParseInterfaceSnippet(childDeclSnippet, true);
                            }
						}
			
						if (childSS != null)
						{
							foreach (IStatement s in childSS.Statements)
							{
								interfaceSequence.AddStatement(s);
							}
						}
					}
			}

            lmPOU.Interface = interfaceSequence;
            lmPOU.Body = bodySS;

            lm.AddPou(lmPOU);

            return lm;
        }

        /// <summary>
        /// Returns the sub object guids, ordered by name.
        /// </summary>
        /// <returns>The ordered sub object guids.</returns>
        private IEnumerable<Guid> GetOrderedSubObjectGuids()
        {
            Guid[] subObjectGuids = this.MetaObject.SubObjectGuids;
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 1, 0))
            {
                // Keys are child names, so output order is ordinal-by-name and independent of tree
                // order. A second child with the same name overwrites the first, and only the last
                // one is kept.
                SortedDictionary<string, Guid> orderDict = new SortedDictionary<string, Guid>();
                foreach (Guid guid in subObjectGuids)
                {
                    IMetaObjectStub childMo = APEnvironment.ObjectMgr.GetMetaObjectStub(MetaObject.ProjectHandle, guid);
                    Debug.Assert(childMo != null);
                    orderDict[childMo.Name] = guid;
                }
                return orderDict.Values;
            }
            return subObjectGuids;
        }

        /// <summary>
        /// Returns if defered model provision should be done.
        /// </summary>
        /// <returns>True for defered model provision (a child providing implicit declarations is not loaded yet).</returns>
        public bool DeferLanguageModelProvision()
        {
            // check for object providing implicit declarations but not loaded yet
            foreach (Guid guid in MetaObject.SubObjectGuids)
            {
                IMetaObjectStub childMetaObj = APEnvironment.ObjectMgr.GetMetaObjectStub(MetaObject.ProjectHandle, guid);
                Debug.Assert(childMetaObj != null);
                if (typeof(IImplicitDeclarationSnippetProvider).IsAssignableFrom(childMetaObj.ObjectType) &&
                    !APEnvironment.ObjectMgr.IsObjectLoaded(childMetaObj.ProjectHandle, childMetaObj.ObjectGuid))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the owner objects Ids.
        /// </summary>
        /// <param name="deviceGuid">Device Guid.</param>
        /// <param name="applicationGuid">Application Guid.</param>
        private void GetParentGuids(out Guid deviceGuid, out Guid applicationGuid)
        {
            deviceGuid = Guid.Empty;
            applicationGuid = Guid.Empty;
            IMetaObjectStub owner = APEnvironment.ObjectMgr.GetMetaObjectStub(MetaObject.ProjectHandle, MetaObject.ObjectGuid);
            // Walks up to the root. The first application and the first device met on the way up
            // are kept, so the nearest ancestor of each kind wins. The out parameter named
            // deviceGuid is returned to callers as the plc logic id.
            while (owner.ParentObjectGuid != Guid.Empty)
            {
                owner = APEnvironment.ObjectMgr.GetMetaObjectStub(MetaObject.ProjectHandle, owner.ParentObjectGuid);
                Debug.Assert(owner != null);
                // The else-if means an owner that is an application is never also taken as the
                // device, even when no device has been found yet.
                if (typeof(IApplicationObject).IsAssignableFrom(owner.ObjectType) 
                    && applicationGuid == Guid.Empty)
                {
                    applicationGuid = owner.ObjectGuid;
                }
                else if (typeof(IDeviceObject).IsAssignableFrom(owner.ObjectType) 
                    && deviceGuid == Guid.Empty)
                {
                    deviceGuid = owner.ObjectGuid;
                }
            }
        }

        /// <summary>
        /// Checks if a child or the pou itself is excluded from build.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="objectGuid">The objectGuid.</param>
        /// <returns>True, if childMo is excluded.</returns>
        private static bool IsExcludedFromBuild(int projectHandle, Guid objectGuid)
        {
            // An object that no longer exists counts as not excluded, so it is not dropped on this
            // path.
            if (!APEnvironment.ObjectMgr.ExistsObject(projectHandle, objectGuid))
                return false;

            return APEnvironment.LanguageModelMgr.IsExcludedFromBuild(projectHandle, objectGuid);
        }

        /// <summary>
        /// Parse interface and find operator and name of the POU.
        /// </summary>
        /// <param name="decl">Interface.</param>
        /// <param name="kind">Operator.</param>
        /// <param name="name">POU name.</param>
        internal static void GetHeaderInfo(string decl, out Operator kind, out string name)
        {
            kind = Operator.None;
            name = null;
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(decl, false, false, false, false);
            Debug.Assert(scanner != null);
            bool found = false;
            IToken token;
            // Only the first operator token decides the kind. The inner break leaves the switch,
            // and the outer break stops scanning at any operator, including one not in the list.
            // Kind then stays None.
            while (scanner.GetNext(out token) != TokenType.EndOfFile)
            {
                if (token.Type == TokenType.Operator)
                {
                    Operator op = scanner.GetOperator(token);
                    switch (op)
                    {
                        case Operator.Function:
                        case Operator.Program:
                        case Operator.function_block:
                        case Operator.fbaction:
                        case Operator.Methoddecl:
                        case Operator.Property:
                        case Operator.Class:
                            // need these operators only
                            found = true;
                            kind = op;
                            break;
                    }
                    break;
                }
            }
            // The name is taken only if the token directly after the declaring keyword is an
            // identifier. Otherwise name stays null, and callers then skip the object name
            // attribute.
            if (found && (scanner.GetNext(out token) == TokenType.Ident))
                name = scanner.GetIdentifier(token);
        }

        #endregion
        
        #region IRefactoringPerformer members
        private static IRefactoringHelper RefactoringHelper
        {
            get
            {
                return APEnvironment.RefactoringService.Helper;
            }
        }

        /// <summary>
        /// Returns if this object supports the given refactoring operation.
        /// </summary>
        /// <param name="operation">The refactoring operation.</param>
        /// <returns>True if this object supports this operation.</returns>
        public bool Supports(Type operation)
        {
            // The embedded objects are always passed as interface first, then implementation.
            return RefactoringHelper.CheckRefactoringSupportForEmbeddedObjects(operation, new IEmbeddedObject[] { Interface, Implementation });
        }
        /// <summary>
        /// Performs the given refactoring operation.
        /// </summary>
        /// <param name="refactoringEvent">Comprises refactoring identifier and previously set parameters.</param>
        /// <param name="crossReferences">The cross references to be updated.</param>
        /// <returns>True on success.</returns>
        public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences)
        {
            return RefactoringHelper.PerformRefactoringForEmbeddedObjects(refactoringEvent, crossReferences, new IEmbeddedObject[] { Interface, Implementation });
        }
        #endregion IRefactoringPerformer members

        #region IHasAssociatedOnlineHelpTopic Members

        /// <summary>
        /// Returns the online help keyword associated with this object, or null if the meta object is null.
        /// </summary>
        /// <remarks>
        /// The object's name is returned.
        /// </remarks>
        /// <returns>The online help keyword or null.</returns>
        public string GetOnlineHelpKeyword()
        {
            if (this.MetaObject == null)
                return null;

            // The object name is the help keyword, so a renamed object looks up a different topic.
            return this.MetaObject.Name;
        }

        /// <summary>
        /// Gets the URL to an online help topic.
        /// </summary>
        /// <returns>Always null.</returns>
        public string GetOnlineHelpUrl()
        {
            return null;
        }

        #endregion
    }
    #endregion
}
