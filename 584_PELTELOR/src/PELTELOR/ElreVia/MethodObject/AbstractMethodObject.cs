using System;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using System.IO;
using System.Text;
using System.Collections.Generic;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Compiling;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.ObjectsObject;
using PELTELOR.ElreVia.ObjectsWinObject;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.MethodObject
{
    /// <summary>
    /// Common infrastructure class for methods.
    /// </summary>
    [SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes",
        Justification = "Class cannot be divided into subclasses because of released interfaces")]
    public abstract class AbstractMethodObject : GenericObject2, IObject, IFindReplace2, IFindReplace,
        IGenericInterfaceExtensionProvider, IStructuredLanguageModelProvider, ISupportRefactoring,
        ILanguageModelProviderBuildPropertiesControl, ILanguageModelProvider
    {
        /// <summary>
        /// Owned declaration part; the Interface setter stamps this object as its owner, so assign
        /// through the property rather than this field.
        /// </summary>
        private IVarDeclObject _interface;
        private IMetaObject _metaObject;

        /// <summary>
        /// May be null when the environment supplies no provider; RaiseEvent, AttachToEvent and
        /// DetachFromEvent then throw NotImplementedException.
        /// </summary>
        private IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider;  // handling of custom actions

        /// <summary>
        /// Local unique id generator.
        /// </summary>
        private LocalUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();

        /// <summary>
        /// Implementation.
        /// </summary>
        public abstract IImplementationObject Implementation { get; set; }

        /// <summary>
        /// Embedded Objects
        /// </summary>
        public abstract IEmbeddedObject[] EmbeddedObjects { get; }

        /// <summary>
        /// Resolved on every access from the environment's refactoring service, so nothing is
        /// cached across calls.
        /// </summary>
        private static IRefactoringHelper RefactoringHelper
        {
            get { return APEnvironment.RefactoringService.Helper; }
        }

        #region Constructor

        /// <summary>
        /// Constructor of class AbstractMethodObject.
        /// </summary>
        public AbstractMethodObject()
        {
            // Goes through the Interface setter so the new declaration object gets this method as
            // its owner from the start.
            Interface = APEnvironment.CreateVarDeclObject();

            // The result is allowed to be null; every use below checks for that before forwarding.
            _baseGenericInterfaceExtensionProvider = APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl();
        }

        #endregion

        #region IMember Members

        /// <summary>
        /// Reference to the meta object which this member belongs to.
        /// </summary>
        public IMetaObject MetaObject
        {
            get { return _metaObject; }
            set
            {
                // The meta object is stored before the implementation is re-parented, so the owner
                // sees a complete state when it is assigned.
                _metaObject = value;
                UpdateImplementation();
            }
        }
        #endregion

        #region IMethodObject Members

        #region Serialization, Duplication and Resources

        /// <summary>
        /// Interface.
        /// </summary>
        [DefaultSerializationAttribute("Interface")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Iterative)]
        public IVarDeclObject Interface
        {
            get { return _interface; }
            set
            {
                // Null is not guarded here: assigning null throws when the owner is set.
                _interface = value;
                // Every declaration object handed to this method is re-parented to it, including
                // ones produced by iterative duplication.
                _interface.OwnerObject = this;
            }
        }
        #endregion
        /// <summary>
        /// VarDeclObject.
        /// </summary>
        public IVarDeclObject VarDeclObject
        {
            get { return Interface; }
        }
        #endregion

        #region INonUniqueNamedObject Members

        // namespace guid of POU
        private static readonly Guid GUID_POUNAMESPACE = new Guid("{E5B60C93-5445-4e40-ADA9-CD9C005549B4}");

        /// ----------------------------------------------------------------------------
        /// <summary>
        /// Gets the namespace for the object (POU, Method).
        /// Base Implementation for POUs, Methods, etc.. that need namespaces!
        /// </summary>
        /// <returns></returns>
        /// ----------------------------------------------------------------------------
        public Guid Namespace
        {
            get { return NamespaceGuid; }
        }

        /// ----------------------------------------------------------------------------
        /// <summary>
        /// Get the generic namespace for this object!
        /// </summary>
        /// ----------------------------------------------------------------------------
        public static Guid NamespaceGuid
        {
            get { return GUID_POUNAMESPACE; }
        }
        #endregion

        #region CheckName

        /// ----------------------------------------------------------------------------
        /// <summary>
        /// Carries out verifications for the name of a method.
        /// </summary>
        /// <param name="stName">A string containing the name to check.</param>
        /// <returns>Return <c>true</c> if the name is valid and <c>false</c> if not.</returns>
        /// ----------------------------------------------------------------------------
        public bool CheckName(string stName)
        {
            return CheckIdentifier(stName);
        }

        /// ----------------------------------------------------------------------------
        /// <summary>
        /// Carries out verifications for an identifier.
        /// </summary>
        /// <param name="stName">A string containing the name to check.</param>
        /// <returns>Return <c>true</c> if the name is valid and <c>false</c> if not.</returns>
        /// ----------------------------------------------------------------------------
        public static bool CheckIdentifier(string stName)
        {
            // The scanner is built over the bare name, so a name only counts as valid if it starts
            // with an identifier token.
            IScanner scanner = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner(stName, true, true, true, true);
            Debug.Assert(scanner != null);

            IToken tok;
            // A match count of zero or less means the text does not begin with an identifier, and
            // the name is rejected.
            if (scanner.Match(TokenType.Ident, true, out tok) <= 0)
                return false;
            return true;
        }

        /// ----------------------------------------------------------------------------
        /// <summary>
        /// Update things on handle op the object
        /// </summary>
        public void HandleRenamed()
        {
            // A rename is passed on only to the declaration part; the implementation is not told.
            if (_interface != null)
                _interface.HandleRenamed();
        }
        #endregion

        #region IClassMethodObject Members

        /// ----------------------------------------------------------------------------
        /// <summary>
        /// Gets the language model.
        /// </summary>
        /// <returns>A string containing the language model.</returns>
        /// ----------------------------------------------------------------------------
        public string GetLanguageModel()
        {
            // Project handle, object guid and parent guid all come from the meta object, so the
            // model cannot be built before it is set.
            if (_metaObject == null)
                throw new InvalidOperationException("This object does not belong to a meta object.");

            Guid deviceGuid, applicationGuid;
            // Either guid stays empty when no such ancestor exists, and the matching attribute is
            // then left out.
            GetParentGuids(out deviceGuid, out applicationGuid);

            StringWriter sw = new StringWriter();

            XmlTextWriter xmlWriter = new XmlTextWriter(sw);

            xmlWriter.WriteStartElement("language-model");

            // Write application guid attribute
            if (applicationGuid != Guid.Empty)
                xmlWriter.WriteAttributeString("application-id", applicationGuid.ToString());
            // Write pou guid attribute
            if (deviceGuid != Guid.Empty)
                xmlWriter.WriteAttributeString("plclogic-id", deviceGuid.ToString());

            IProject prj = APEnvironment.Engine.Projects.GetProjectByHandle(_metaObject.ProjectHandle);
            Debug.Assert(prj != null);
            // Only library projects get a library-id attribute; for others the element carries no
            // library reference.
            if (prj.Library)
                xmlWriter.WriteAttributeString("library-id", prj.Id);

            xmlWriter.WriteStartElement("method");

            xmlWriter.WriteAttributeString("id", XmlConvert.ToString(_metaObject.ObjectGuid));
            xmlWriter.WriteAttributeString("pou-id", XmlConvert.ToString(_metaObject.ParentObjectGuid));
            xmlWriter.WriteAttributeString("name", _metaObject.Name);

            StringBuilder interfaceText = new StringBuilder();
            StringBuilder bodyText = new StringBuilder();

            // dc and ic come from the declaration part, di and ii from the implementation; the
            // implementation ones are null for methods without an implementation.
            string dc = Interface.GetDeclarationSnippet();
            string di = Implementation == null ? null : Implementation.GetDeclarationSnippet();
            string ic = Interface.GetImplementationSnippet();
            string ii = Implementation == null ? null : Implementation.GetImplementationSnippet();

            // The signature attributes always go in front of the declaration text, as an empty
            // line when there are none.
            string attributes = null;
            if (Implementation is ISignatureAttribute)
            {
                attributes = (Implementation as ISignatureAttribute).SignatureAttributes;
            }
            if (attributes == null)
            {
                attributes = string.Empty;
            }
            // With attributes "A" and declaration "D", the interface text begins "A\r\nD\r\n";
            // each later snippet adds its own CRLF.
            if (dc != null)
                interfaceText.AppendFormat("{0}\r\n{1}" + "\r\n", attributes, dc);
            if (di != null)
                interfaceText.AppendFormat("{0}" + "\r\n", di);
            if (ic != null)
                bodyText.AppendFormat("{0}" + "\r\n", ic);
            if (ii != null)
                bodyText.AppendFormat("{0}" + "\r\n", ii);

            // Both elements are always written, even when empty, so readers can expect interface
            // and body to exist.
            xmlWriter.WriteElementString("interface", interfaceText.ToString());
            xmlWriter.WriteElementString("body", bodyText.ToString());

            xmlWriter.WriteEndElement();        // method
            xmlWriter.WriteEndElement();        // language model
            // Closing the writer flushes the pending end tags into the StringWriter; reading sw
            // before this would give an incomplete document.
            xmlWriter.Close();  // close tags
            return sw.ToString();
        }

        /// ----------------------------------------------------------------------------
        /// <summary>
        /// Specifies, if a class method can be renamed.
        /// </summary>
        /// <value>Return <c>true</c> if a class method can be renamed and <c>false</c> if not.</value>
        /// ----------------------------------------------------------------------------
        public bool CanRename
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region IEmbeddedObject Members

        /// ----------------------------------------------------------------------------
        /// <summary>
        /// Gets a text for a position passed.
        /// The text (e.g. line number, indication if it is in the declarations or impl
        /// part) can be shown in the dialog for function search etc.
        /// </summary>
        /// <param name="nPosition">Position for which a text is to be created.</param>
        /// <returns> Returns a text which defines a position within the embedded 
        /// object. If <c>NULL</c> is passed back, no position can be given
        /// as result.</returns>
        public String GetPositionText(long nPosition)
        {
            String stPosition = null;
            String stType = null;
            // The declaration part is asked first; the implementation is only asked if it cannot
            // place the position.
            if (Interface != null)
            {
                stPosition = Interface.GetPositionText(nPosition);
                // The suffix names the part that resolved the position, for example "12 (Decl)"
                // when the resource text is Decl.
                stType = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Decl");
            }
            if (stPosition == null && Implementation != null)
            {
                stPosition = Implementation.GetPositionText(nPosition);
                stType = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Impl");
            }

            // Null means neither part knows the position.
            if (stPosition != null && stType != null)
                return System.String.Format("{0} ({1})", stPosition, stType);
            return null;
        }

        /// ----------------------------------------------------------------------------
        /// <summary>
        /// Gets content string.
        /// </summary>
        /// <param name="nPosition">Position where the string should be extracted from. 
        /// Return value: the same position, from where the string really was extracted.</param>
        /// <param name="nLength">The number of characters that should be exracted.
        /// Return value: the really extracted number of characters.</param>
        /// <param name="bWord">If <c>true</c> a string is extracted, that represents a 
        /// word. If <c>false</c> a maximum of nLength consecutive letters is extracted.</param>
        /// <returns> Return the extracted string.</returns>
        /// ----------------------------------------------------------------------------
        public String GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            String stResult = null;
            if (Interface != null)
            {
                // Position and length are passed by reference; if the declaration part returns
                // null the implementation is asked with the values it may have changed.
                stResult = Interface.GetContentString(ref nPosition, ref nLength, bWord);
            }
            if (stResult == null && Implementation != null)
            {
                stResult = Implementation.GetContentString(ref nPosition, ref nLength, bWord);
            }

            return stResult;
        }
        #endregion

        #region IPOUMethodObject Members

        #region Serialization, Duplication and Resources

        /// ----------------------------------------------------------------------------
        /// <summary>
        /// String of the local unique id generator.
        /// </summary>
        /// ----------------------------------------------------------------------------
        [DefaultSerializationAttribute("UniqueIdGenerator")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.ShallowCopy)]
        private String UniqueIdGeneratorString
        {
            // The generator state is persisted as a string so ids handed out stay unique after
            // loading.
            get { return _idGen.StoreToString(); }
            // Restoring replaces the generator state in place; the generator object itself is
            // kept.
            set { _idGen.RestoreFromString(value); }
        }
        #endregion
        #region IUniqueIdProvider Members

        /// ----------------------------------------------------------------------------
        /// <summary>
        /// Gets the UniqueIdGenerator.
        /// </summary>
        /// ----------------------------------------------------------------------------
        public IUniqueIdGenerator UniqueIdGenerator
        {
            get { return _idGen; }
        }
        #endregion

        #region IExtendedPropertiesProvider Members

        /// ----------------------------------------------------------------------------
        /// <summary>
        /// Gets if show properties dialog.
        /// </summary>
        /// <value>Returns <c>true<c/> if show properties dialog is enabled, otherwise <c>false</c>.</value>
        /// ----------------------------------------------------------------------------
        public bool ShowPropertiesDialog
        {
            get { return true; }
        }
        #endregion

        #region IMethodAdditionalPropertiesProvider Members

        /// ----------------------------------------------------------------------------
        /// <summary>
        /// Requests information if it is allowed that the object is excluded from build.
        /// </summary>
        /// ----------------------------------------------------------------------------
        public bool ExcludeFromBuildEnabled
        {
            get { return true; }
        }

        /// ----------------------------------------------------------------------------
        /// <summary>
        /// Requests information if it is allowed that the object is link external.
        /// </summary>
        /// ----------------------------------------------------------------------------
        public bool ExternalEnabled
        {
            get { return true; }
        }

        /// ----------------------------------------------------------------------------
        /// <summary>
        /// Requests information if it is allowed that the object is enable system call.
        /// </summary>
        /// ----------------------------------------------------------------------------
        public bool EnableSystemCallEnabled
        {
            get { return true; }
        }

        /// ----------------------------------------------------------------------------
        /// <summary>
        /// Requests information if the object can be linked permanently.
        /// </summary>
        /// ----------------------------------------------------------------------------
        public bool LinkAlwaysEnabled
        {
            get { return true; }
        }

        /// ----------------------------------------------------------------------------
        /// <summary>
        /// Requests information if additional compiler defines are allowed.
        /// </summary>
        /// ----------------------------------------------------------------------------
        public bool CompilerDefinesEnabled
        {
            get
            {
                // alow defines in interface
                bool defInInterface = false;
                // Unless the customization value parses as a boolean, TryParse leaves false, so
                // defines are off by default.
                bool.TryParse(APEnvironment.Engine.OEMCustomization.GetStringValue(
                    "LanguageModelManager", "AllowDefinesInInterface"), out defInInterface);
                return defInInterface;
            }
        }
        #endregion

        #region IObject Members

        /// ----------------------------------------------------------------------------
        /// <summary>
        /// Questioning, if a specified object is accepted as a child object.
        /// </summary>
        /// <param name="childObjectType">Type of the child object.</param>
        /// <returns> Return <c>true</c> if the child can be accepted, 
        /// otherwise <c>false</c>.</returns>
        /// ----------------------------------------------------------------------------
        public bool AcceptsChildObject(Type childObjectType)
        {
            return Common.AcceptsChildObject(childObjectType);
        }

        /// ----------------------------------------------------------------------------
        /// <summary>
        /// Questioning, if a parent specified is accepted for this type of object.
        /// </summary>
        /// <param name="parentObject">Object that would be the parent.</param>
        /// <returns> Return TRUE, if the passed object would be accepted as a parent.</returns>
        /// ----------------------------------------------------------------------------
        public bool AcceptsParentObject(IObject parentObject)
        {
            // The concrete runtime type is passed so each method kind is checked against its own
            // allowed parents.
            return Common.AcceptsParentObject(parentObject, GetType(), true);
        }

        /// ----------------------------------------------------------------------------
        /// <summary>
        /// Checks the relationship between a parent object and its child objects.
        /// </summary>
        /// <param name="parentObject">Parent object.</param>
        /// <param name="childObjects">Array of child objects.</param>
        /// <returns>
        /// The return value can contain several indications about dependencies between 
        /// the objects.
        /// </returns>
        /// ----------------------------------------------------------------------------
        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            return Common.CheckRelationships(parentObject, childObjects, GetType());
        }
        #endregion

        #region Specific
        /// ----------------------------------------------------------------------------
        /// <summary>
        /// Update the parent on the implementation object
        /// </summary>
        /// ----------------------------------------------------------------------------
        protected void UpdateImplementation()
        {
            // Types without an implementation return null here, so this does nothing for them.
            if (Implementation != null)
            {
                Implementation.OwnerObject = this;
            }
        }

        #endregion
        #endregion

        #region IEmbeddedObjectCollection
        /// ----------------------------------------------------------------------------
        /// <summary>
        /// Returns text blocks, which should be searched for substrings, e.g. identifier
        /// declarations in POUs and methods, since identifier map to positions in several 
        /// embedded objects in such a case. In this case positions of the objects
        /// must not be specified. For other objects which are types of declarations themselves, 
        /// this objects must not support the interface IFindReplace (see declaration 
        /// type object as an example).
        /// For each text block the text, that should be searched, is returned in conjunction
        /// with an array of positions and offsets, that is used to map text occurrences
        /// to positions in embedded objects. A group of text occurrences can be replaced
        /// using a replacement text then, if these text occurrences map to the same position
        /// in the embedded object (e.g. the same identifier within the declarations of a POU).
        /// A array of posistions and offsets is used because of objects, that can occur
        /// multiple times (e.g. methods of a POU, which have the same name.) 
        /// </summary>
        /// <returns>Returns an array of searchable text blocks, which can be empty, 
        /// if the object does not have such text blocks.</returns>
        /// ----------------------------------------------------------------------------
        public SearchableTextBlock[] GetSearchableTextBlocks()
        {
            // Either part may not support find and replace; such a part adds no blocks.
            IFindReplace iFindReplaceInterface = Interface as IFindReplace;
            IFindReplace iFindReplaceImpl = Implementation as IFindReplace;

            ArrayList alSearchableTextBlocks = new ArrayList();

            if (iFindReplaceInterface != null)
            {
                SearchableTextBlock[] searchableTextBlocks = iFindReplaceInterface.GetSearchableTextBlocks();
                if (searchableTextBlocks != null)
                {
                    // Declaration blocks come before implementation blocks in the result.
                    alSearchableTextBlocks.AddRange(searchableTextBlocks);
                }
            }
            if (iFindReplaceImpl != null)
            {
                SearchableTextBlock[] searchableTextBlocks = iFindReplaceImpl.GetSearchableTextBlocks();
                if (searchableTextBlocks != null)
                {
                    alSearchableTextBlocks.AddRange(searchableTextBlocks);
                }
            }

            // Never returns null; with no blocks the array is empty.
            SearchableTextBlock[] searchableTextBlockArray = new SearchableTextBlock[alSearchableTextBlocks.Count];
            alSearchableTextBlocks.CopyTo(searchableTextBlockArray);

            return searchableTextBlockArray;
        }

        /// <summary>
        /// Get the searchable text blocks from an object via direct call or custom function.
        /// </summary>
        /// <param name="o">The object the call is made on.</param>
        /// <param name="nPosition">The position.</param>
        /// <param name="nLength">The length.</param>
        /// <returns>Array of extracted searchable text blocks or null.</returns>
        [SuppressMessage("Major Bug", "S3900:Arguments of public methods should be validated against null", Justification = "Some objects don't implement this interface. This seems to be OK.")]
        private static SearchableTextBlock[] GetSearchableTextBlocks(object o, long nPosition, int nLength)
        {
            SearchableTextBlock[] searchableTextBlocks = null;

            // The direct interface is preferred; the XML custom function is only a fallback for
            // objects that lack IFindReplace2.
            if (o != null && o is IFindReplace2)
            {
                searchableTextBlocks = ((IFindReplace2)o).GetSearchableTextBlocks(nPosition, nLength);
            }
            else if (o != null && o is IGenericInterfaceExtensionProvider
                && ((IGenericInterfaceExtensionProvider)o).IsFunctionAvailable("GetSearchableTextBlocks"))
            {
                // The request is <Input><nPosition/><nLength/></Input>, the layout that
                // CallFunction below reads.
                XmlDocument xmlFunctionParameters = new XmlDocument();
                xmlFunctionParameters.AppendChild(xmlFunctionParameters.CreateElement("Input"));
                xmlFunctionParameters.DocumentElement.AppendChild(xmlFunctionParameters.CreateElement("nPosition"));
                xmlFunctionParameters.DocumentElement["nPosition"].InnerText = nPosition.ToString();
                xmlFunctionParameters.DocumentElement.AppendChild(xmlFunctionParameters.CreateElement("nLength"));
                xmlFunctionParameters.DocumentElement["nLength"].InnerText = nLength.ToString();

                XmlDocument xmlSearchableTextBlocks = ((IGenericInterfaceExtensionProvider)o).CallFunction(
                    "GetSearchableTextBlocks",
                    xmlFunctionParameters);
                List<SearchableTextBlock> searchableTextBlockList = new List<SearchableTextBlock>();
                // A null output document or one without a root element is not handled and throws
                // here.
                foreach (XmlNode node in xmlSearchableTextBlocks.DocumentElement.ChildNodes)
                {
                    // Only elements named SearchableTextBlock are taken; other child nodes are
                    // skipped.
                    if ((node is XmlElement) && node.Name == "SearchableTextBlock")
                    {
                        SearchableTextBlock searchableTextBlock = new SearchableTextBlock();

                        searchableTextBlock.Text = ((XmlElement)node)["Text"] != null ? ((XmlElement)node)["Text"].InnerText : null;

                        if (((XmlElement)node)["PositionIds"] != null)
                        {
                            List<long> positionIdList = new List<long>();
                            foreach (XmlNode posIdNode in ((XmlElement)node)["PositionIds"].ChildNodes)
                            {
                                long positionId = 0;
                                // Entries that are not PositionId elements or do not parse as long
                                // are dropped, so the array may be shorter than the XML list.
                                if ((posIdNode is XmlElement) && posIdNode.Name == "PositionId"
                                    && long.TryParse(((XmlElement)posIdNode).InnerText, out positionId))
                                {
                                    positionIdList.Add(positionId);
                                }
                            }
                            searchableTextBlock.PositionIds = positionIdList.ToArray();
                        }
                        else
                        {
                            // A missing PositionIds element gives null, while an empty one gives
                            // an empty array.
                            searchableTextBlock.PositionIds = null;
                        }

                        if (((XmlElement)node)["PositionOffsets"] != null)
                        {
                            List<int> positionOffsetList = new List<int>();
                            foreach (XmlNode posOffsNode in ((XmlElement)node)["PositionOffsets"].ChildNodes)
                            {
                                int positionOffset = 0;
                                // Same filtering as for ids, here parsing each PositionOffset as
                                // int.
                                if ((posOffsNode is XmlElement) && posOffsNode.Name == "PositionOffset"
                                    && int.TryParse(((XmlElement)posOffsNode).InnerText, out positionOffset))
                                {
                                    positionOffsetList.Add(positionOffset);
                                }
                            }
                            searchableTextBlock.PositionOffsets = positionOffsetList.ToArray();
                        }
                        else
                        {
                            searchableTextBlock.PositionOffsets = null;
                        }

                        searchableTextBlockList.Add(searchableTextBlock);
                    }
                }
                searchableTextBlocks = searchableTextBlockList.ToArray();
            }
            return searchableTextBlocks;
        }

        /// ----------------------------------------------------------------------------
        /// <summary>
        /// Returns text blocks finding which should be replaced, e.g. identifier
        /// declarations in POUs and methods, since identifier map to positions in several 
        /// embedded objects in such a case. In this case positions of the objects
        /// must not be specified. For other objects which are types of declarations themselves, 
        /// this objects must not support the interface IFindReplace (see declaration 
        /// type object as an example).
        /// For each text block the text, that should be searched, is returned in conjunction
        /// with an array of positions and offsets, that is used to map text occurrences
        /// to positions in embedded objects. A group of text occurrences can be replaced
        /// using a replacement text then, if these text occurrences map to the same position
        /// in the embedded object (e.g. the same identifier within the declarations of a POU).
        /// A array of posistions and offsets is used because of objects, that can occur
        /// multiple times (e.g. methods of a POU, which have the same name.) 
        /// </summary>
        /// <param name="nPosition">Postion whose text block should be returned. The position must be 
        /// one of the positions included in positions-array that is returned by one of the text blocks.</param>
        /// <param name="nLength">Length of the text that should be returned from the corresponding text 
        /// block. If the length is 0, the text block is not regarded as a multi-occurrence text 
        /// (e.g. identifier of declarations) and thus not be returned at all.</param>
        /// <returns>Returns an array of searchable text blocks, which can be empty, 
        /// if the object does not have such text blocks.</returns>
        /// ----------------------------------------------------------------------------
        public SearchableTextBlock[] GetSearchableTextBlocks(long nPosition, int nLength)
        {
            List<SearchableTextBlock> listSearchableTextBlocks = new List<SearchableTextBlock>();
            if (Interface != null)
            {
                // When any part returns null, the whole call returns null, even if the other part
                // had blocks.
                SearchableTextBlock[] searchableTextBlocks = GetSearchableTextBlocks(Interface, nPosition, nLength);
                if (searchableTextBlocks != null)
                {
                    listSearchableTextBlocks.AddRange(searchableTextBlocks);
                }
                else
                    return null;            // Case where more than one text block satisfies. 
                                            // This my occur when several POU/Methods have the same names.
            }
            if (Implementation != null)
            {
                SearchableTextBlock[] searchableTextBlocks = GetSearchableTextBlocks(Implementation, nPosition, nLength);
                if (searchableTextBlocks != null)
                {
                    listSearchableTextBlocks.AddRange(searchableTextBlocks);
                }
                else
                    return null;            // Case where more than one text block satisfies. 
                                            // This my occur when several POU/Methods have the same names.
            }

            // When both parts are absent, the result is an empty array, not null.
            return listSearchableTextBlocks.ToArray();
        }

        /// ----------------------------------------------------------------------------
        /// <summary>
        /// Replaces text within an object at a position. This method replaces only
        /// normal to text blocks (have one position and one offset each).
        /// </summary>
        /// <param name="nPosition">Position that should be searched for replacement.</param>
        /// <param name="nLength">Length of the text (offset in case of searchable text 
        /// block) that should be replaced. This text has to be retrieved using the corresponding
        /// text block's GetNormalText method.</param>
        /// <param name="stReplacement">Replacement string.</param>
        /// ----------------------------------------------------------------------------
        public void Replace(long nPosition, int nLength, string stReplacement)
        {
            // Get objects that want to be searched
            IFindReplace iFindReplaceInterface = Interface as IFindReplace;
            // The same position and replacement are sent to both parts; the code relies on each
            // part ignoring positions that are not its own.
            IFindReplace iFindReplaceImpl = Implementation as IFindReplace;

            // Call the objects to replace
            if (iFindReplaceInterface != null)
            {
                iFindReplaceInterface.Replace(nPosition, nLength, stReplacement);
            }
            if (iFindReplaceImpl != null)
            {
                iFindReplaceImpl.Replace(nPosition, nLength, stReplacement);
            }
        }
        #endregion

        #region IGenericInterfaceExtensionProvider Members

        /// ----------------------------------------------------------------------------
        /// <summary>
        /// Raise an event through: _baseGenericInterfaceExtensionProvider.RaiseEvent(...).
        /// </summary>
        /// <param name="stEvent">Event to call.</param>
        /// <param name="eventData">XML event data to be passed to the event.</param>
        /// ----------------------------------------------------------------------------
        public void RaiseEvent(String stEvent, XmlDocument eventData)
        {
            // Every event operation needs the base provider.
            if (_baseGenericInterfaceExtensionProvider != null)
            {
                // Call the raise event method of the generic provider framework    
                _baseGenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
            }
            else
            {
                // Throw NotImplementedException
                throw new NotImplementedException();
            }
        }

        /// ----------------------------------------------------------------------------
        /// <summary>
        /// Attach to an event through: _baseGenericInterfaceExtensionProvider.AttachToEvent(...).
        /// </summary>
        /// <param name="stEvent">Which event to attach to.</param>
        /// <param name="callback">Callback delegate (function pointer) to be called.</param>
        /// ----------------------------------------------------------------------------
        public void AttachToEvent(String stEvent, GenericEventDelegate callback)
        {
            if (_baseGenericInterfaceExtensionProvider != null)
            {
                // Call the attach to event method of the generic provider framework    
                _baseGenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
            }
            else
            {
                // Throw NotImplementedException
                throw new NotImplementedException();
            }
        }

        /// ----------------------------------------------------------------------------
        /// <summary>
        /// Detach from an event through: _baseGenericInterfaceExtensionProvider.DetachFromEvent(...).
        /// </summary>
        /// <param name="stEvent">From which event to detach.</param>
        /// <param name="callback">Delegate (function pointer) should be called.</param>
        /// ----------------------------------------------------------------------------
        public void DetachFromEvent(String stEvent, GenericEventDelegate callback)
        {
            if (_baseGenericInterfaceExtensionProvider != null)
            {
                // Call the detach from event method of the generic provider framework    
                _baseGenericInterfaceExtensionProvider.DetachFromEvent(stEvent, callback);
            }
            else
            {
                // Throw NotImplementedException
                throw new NotImplementedException();
            }
        }

        /// ----------------------------------------------------------------------------
        /// <summary>
        /// Checks if a function with the specified function name is supported.
        /// </summary>
        /// <param name="stFunction">Function to check.</param>
        /// <returns>Returns <c>true</c> if the function is supported, <c>false</c> 
        /// otherwise.</returns>
        /// ----------------------------------------------------------------------------
        public bool IsFunctionAvailable(String stFunction)
        {
            // Only GetSearchableTextBlocks is reported; the comparison is ordinal and
            // case-sensitive.
            if (stFunction == null) throw new ArgumentNullException("stFunction");

            // Check for the GetSearchableTextBlocks function
            if (stFunction == "GetSearchableTextBlocks")
            {
                return true;        // We support the GetSearchableTextBlocks function.
            }

            // If we reached this we did not support this function -> return false
            return false;
        }

        /// ----------------------------------------------------------------------------
        /// <summary>
        /// Calls a function.
        /// </summary>
        /// <param name="stFunction">Function to be called.</param>
        /// <param name="functionData">Xml structure containing the function input</param>
        /// <returns>XML function output. changes made to the XMLDocument functionData does not change functionData, we need to create a new XmlDocument and return it.</returns>
        /// <exception cref="ArgumentNullException">In case of null arguments</exception>
        /// ----------------------------------------------------------------------------
        public XmlDocument CallFunction(String stFunction, XmlDocument functionData)
        {
            // Function names other than GetSearchableTextBlocks return an empty Output document
            // and do not throw.
            if (stFunction == null) throw new ArgumentNullException("stFunction");
            if (functionData == null) throw new ArgumentNullException("functionData");

            // Create a new XML document to be returned with the SearchableTextBlocks
            XmlDocument functionOutput = new XmlDocument();
            functionOutput.AppendChild(functionOutput.CreateElement("Output"));

            // Check for the GetSearchableTextBlocks function
            if (stFunction == "GetSearchableTextBlocks")
            {
                // Get data specific for function "GetSearchableTextBlocks"
                long nPosition = long.Parse(functionData.DocumentElement["nPosition"].InnerText);
                // Missing nPosition or nLength elements or non-numeric text throw here; there is
                // no fallback value.
                int nLength = int.Parse(functionData.DocumentElement["nLength"].InnerText);

                // Call GetSearchableTextBlocks(nPosition, nLength)
                SearchableTextBlock[] searchableTextBlocks = GetSearchableTextBlocks(nPosition, nLength);

                // Prepare XML output document
                if (searchableTextBlocks != null)
                {
                    // The layout written here is the one the private reader parses:
                    // SearchableTextBlock with Text, PositionIds/PositionId and
                    // PositionOffsets/PositionOffset.
                    foreach (SearchableTextBlock searchableTextBlock in searchableTextBlocks)
                    {
                        XmlElement searchableTextBlockElement = functionOutput.CreateElement("SearchableTextBlock");
                        functionOutput.DocumentElement.AppendChild(searchableTextBlockElement);

                        // Null text and null arrays leave out their elements, which the reader
                        // maps back to null.
                        if (searchableTextBlock.Text != null)
                        {
                            XmlElement textElement = functionOutput.CreateElement("Text");
                            searchableTextBlockElement.AppendChild(textElement);
                            textElement.InnerText = searchableTextBlock.Text;
                        }

                        if (searchableTextBlock.PositionIds != null)
                        {
                            XmlElement positionIdsElement = functionOutput.CreateElement("PositionIds");
                            searchableTextBlockElement.AppendChild(positionIdsElement);
                            foreach (long positionId in searchableTextBlock.PositionIds)
                            {
                                XmlElement positionIdElement = functionOutput.CreateElement("PositionId");
                                positionIdsElement.AppendChild(positionIdElement);
                                positionIdElement.InnerText = positionId.ToString();
                            }
                        }

                        if (searchableTextBlock.PositionOffsets != null)
                        {
                            XmlElement positionOffsetsElement = functionOutput.CreateElement("PositionOffsets");
                            searchableTextBlockElement.AppendChild(positionOffsetsElement);
                            foreach (int positionOffset in searchableTextBlock.PositionOffsets)
                            {
                                XmlElement positionOffsetElement = functionOutput.CreateElement("PositionOffset");
                                positionOffsetsElement.AppendChild(positionOffsetElement);
                                positionOffsetElement.InnerText = positionOffset.ToString();
                            }
                        }
                    }
                }

                // We don't have to create output XML for case: GetSearchableTextBlocks(nPosition, nLength) == null
            }

            // Return the newly created document instead of functionData.
            return functionOutput;
        }

        #endregion

        #region IStructuredLanguageModelProvider Members

        /// <summary>
        /// Get a language model representation of the current object.
        /// </summary>
        public PELTELOR.ElreVia.Core.LanguageModel.ILanguageModel GetStructuredLanguageModel(
            PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelBuilder lmbuilder)
        {
            // A new provider is built per call from the current parts, so changes in between are
            // picked up.
            AbstractMethodObjectStructuredLanguageModelProvider provider =
                new AbstractMethodObjectStructuredLanguageModelProvider(this._metaObject,
                    this._interface, this.Implementation, this);
            return provider.GetStructuredLanguageModel(lmbuilder);
        }

        /// <summary>
        /// Returns the declarations part of this object.
        /// </summary>
        /// <returns>A string containing the declarations part.</returns>
        internal virtual string GetInterfaceDeclarationSnippet()
        {
            // Subclasses override this to put text in front of the declaration.
            return Interface.GetDeclarationSnippet();
        }
        #endregion

        #region Private methods

        /// ----------------------------------------------------------------------------
        /// <summary>
        /// Gets the guids of parents devices and applications per reference.
        /// </summary>
        /// <param name="deviceGuid">Contains the found device guid after the method call.</param>
        /// <param name="applicationGuid">Contains the found application guid after the method call.</param>
        /// ----------------------------------------------------------------------------
        private void GetParentGuids(out Guid deviceGuid, out Guid applicationGuid)
        {
            deviceGuid = Guid.Empty;
            applicationGuid = Guid.Empty;

            // Starts at this object and climbs parent by parent until the root, whose parent guid
            // is empty.
            IMetaObjectStub actual = APEnvironment.ObjectMgr.GetMetaObjectStub(MetaObject.ProjectHandle, MetaObject.ObjectGuid);
            while (actual.ParentObjectGuid != Guid.Empty)
            {
                actual = APEnvironment.ObjectMgr.GetMetaObjectStub(MetaObject.ProjectHandle, actual.ParentObjectGuid);
                Debug.Assert(actual != null);

                // The nearest application and nearest device ancestor win; outer ones are ignored
                // once a guid is set.
                if (typeof(IApplicationObject).IsAssignableFrom(actual.ObjectType) && applicationGuid == Guid.Empty)
                {
                    applicationGuid = actual.ObjectGuid;
                }
                else if (typeof(IDeviceObject).IsAssignableFrom(actual.ObjectType) && deviceGuid == Guid.Empty)
                {
                    deviceGuid = actual.ObjectGuid;
                }
            }
        }
        #endregion

        #region ISupportRefactoring Members

        /// <summary>
        /// Cares about if the object supports a specific refactoring.
        /// </summary>
        /// <param name="operation">Type of refactor operation.</param>
        /// <returns>
        /// <c>true</c>, if the object supports the refactoring.  false otherwise
        /// </returns>
        public bool Supports(Type operation)
        {
            // The implementation is only passed when present, so methods with only a declaration
            // are checked against the declaration alone.
            if (Implementation != null)
            {
                return RefactoringHelper.CheckRefactoringSupportForEmbeddedObjects(operation, Interface, Implementation);
            }

            return RefactoringHelper.CheckRefactoringSupportForEmbeddedObjects(operation, Interface);
        }

        /// <summary>
        /// Performs the refactoring.
        /// </summary>
        /// <param name="refactoringEvent">The refactoring execution event data.</param>
        /// <param name="crossReferences">Currently active cross Reference collection.</param>
        /// <returns>
        /// <c>true</c> if the refactoring succeeded <c>false.</c> otherwise.
        /// </returns>
        public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent,
            ICrossRefCollection crossReferences)
        {
            // Same split as Supports, so the parts that are checked are also the parts that are
            // changed.
            if (Implementation != null)
            {
                return RefactoringHelper.PerformRefactoringForEmbeddedObjects(
                    refactoringEvent, crossReferences, Interface, Implementation);
            }
            return RefactoringHelper.PerformRefactoringForEmbeddedObjects(
                    refactoringEvent, crossReferences, Interface);
        }
        #endregion
    }
}
