/*
 * Wraps an embedded variable-declaration object as a project object and turns its declaration and
 * implementation snippets into compiler input, either as an XML string or as a structured model
 * built through a language-model builder. Both language-model paths throw when no metaobject is
 * assigned and return null while a child providing implicit declarations is not yet loaded.
 * Otherwise they resolve the parent application or PLC-logic GUID and append the children's
 * implicit declarations after the interface's own. Find/replace, position lookup and refactoring
 * calls are forwarded to the embedded declaration object, and event calls go to an optional
 * extension provider created in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.PlcLogicObject;

namespace PELTELOR.ElreVia.InterfaceObject
{
	/// <summary>
	/// generic object with some stuff needed for an external interface
	/// (GUID and name check)
	/// </summary>
	[TypeGuid("{6654496C-404D-479a-AAD2-8551054E5F1E}")]
	[StorageVersion("3.3.0.0")]
	public class InterfaceObject : GenericObject2, IInterfaceObject, ILanguageModelProvider, IFindReplace2,
        IGenericInterfaceExtensionProvider, IStructuredLanguageModelProvider, IDeferrableLanguageModelProvider, ISupportRefactoring, ILanguageModelProviderBuildPropertiesControl
	{
		// defining a POU namespace guid
		static readonly Guid	GUID_POUNAMESPACE = new Guid("{E5B60C93-5445-4e40-ADA9-CD9C005549B4}");
        static readonly Version VERSION_3310 = new Version(3, 3, 1, 0);
        static readonly Version VERSION_3510 = new Version(3, 5, 1, 0);

		//------------------------------------------------------------------
		// Fields
		//------------------------------------------------------------------

		private	IVarDeclObject				_interface   ;
		/// <summary>
		/// Must be assigned through MetaObject before either language-model method runs; both throw
		/// InvalidOperationException when it is null. It supplies the project handle, object GUID,
		/// name, parent GUID and child GUIDs that those methods and their helpers read.
		/// </summary>
		private IMetaObject					_metaObject  ;
        /// <summary>
        /// May hold null when the environment's factory yields no provider; the three event members
        /// check for that and throw NotImplementedException instead of forwarding.
        /// </summary>
        private IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider;
		
		//------------------------------------------------------------------
		// Constructors
		//------------------------------------------------------------------

        static IRefactoringHelper RefactoringHelper
        {
            get
            {
                // Resolved from the environment's refactoring service on every access rather than
                // stored, so Supports and Perform always use the helper that is current at call
                // time.
                return APEnvironment.RefactoringService.Helper;
            }
        }

		/// <summary>
		/// constructor
		/// </summary>
		public InterfaceObject()
		{
			// --- create child objects
			Interface = APEnvironment.CreateVarDeclObject();
            // Interface is assigned through its property setter, so the new declaration object is
            // linked back to this instance as its owner before any other member can use it.
            _baseGenericInterfaceExtensionProvider = APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl();
        }

		public IMetaObject MetaObject
		{
			get { return _metaObject; }
			set { _metaObject = value; }
		}

		public IEmbeddedObject[] EmbeddedObjects
		{
			// A new one-element array is built on each call, so it always holds whatever Interface
			// currently refers to, even after the setter has replaced it.
			get { return new IEmbeddedObject[] { Interface }; }
		}

		/// <summary>
		/// the VarDecl object containing the variables
		/// </summary>
		[DefaultSerialization("Interface")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Normal)]
		public IVarDeclObject Interface
		{
			get { return _interface; }
			set 
			{ 
				_interface = value; 
				// The setter dereferences the new value to link it back to this object, so
				// assigning null throws NullReferenceException here rather than leaving an empty
				// field.
				_interface.OwnerObject = (IObject)this;
			}
		}

		//------------------------------------------------------------------
		// POU namespace
		//------------------------------------------------------------------

		public Guid Namespace { get { return NamespaceGuid; } }

		public static Guid NamespaceGuid	{ get { return GUID_POUNAMESPACE; } }

		public static Guid TypeGuid
		{
			get
			{
				// Reads the TypeGuid attribute declared on this class, without looking at
				// inherited ones, so the result is the GUID written on the class declaration
				// above.
				System.Type type = typeof(InterfaceObject);
				System.Object[] attributes = type.GetCustomAttributes(typeof(TypeGuidAttribute), false);
				// The assertion only fires in debug builds; without the attribute, a release build
				// would fail on the array index below instead.
				Debug.Assert(attributes.Length > 0);
                TypeGuidAttribute iAttribute = (TypeGuidAttribute)attributes[0];
				return iAttribute.Guid;
			}
		}

        /// <summary>
        /// Instance form of the static identifier check, so the name rules for this object are
        /// exactly those of CheckIdentifier.
        /// </summary>
        public bool CheckName(string stName)
        {
            return InterfaceObject.CheckIdentifier(stName);
        }

        public static bool CheckIdentifier(string stText)
        {
            // The four boolean flags go unchanged to the scanner factory; the text counts as a
            // name only when Match for an identifier token returns a positive value.
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stText, true, true, true, true);
            Debug.Assert(scanner != null);
            IToken token;
            return (scanner.Match(TokenType.Ident, true, out token) > 0);
        }

        public static bool CheckIdentifierPath(string stText)
        {
            Debug.Assert(stText != null);
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stText, true, true, true, true);
            Debug.Assert(scanner != null);
            // A parser that does not implement IParser2 makes the cast yield null, and the method
            // then returns false for any input.
            IParser2 parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2;

            if (parser != null)
            {
                IExpression exp = parser.ParseExpression();
                // Only three expression kinds are accepted as a path: component access, plain
                // variable, or system-scope expression; a null result or any other kind of
                // expression gives false.
                if (exp != null && (exp is ICompoAccessExpression || exp is IVariableExpression || exp is ISystemScopeExpression))
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        public static bool CheckIdentifierPathList(string stText)
        {
            Debug.Assert(stText != null);
            // Splits on every comma without trimming, so each piece, spaces included, is checked
            // as it stands. For example, "x,y.z" yields "x" and "y.z", and "a,,b" yields an empty
            // middle piece that is checked on its own.
            string[] idPathes = stText.Split(',');
            foreach (string idPath in idPathes)
            {
                // A single path that fails CheckIdentifierPath makes the whole list invalid.
                if (!CheckIdentifierPath(idPath))
                {
                    return false;
                }
            }
            return true;
        }

        public void HandleRenamed()
        {
            // Forwards the rename notification only when a declaration object is present; with no
            // interface the call does nothing.
            if (_interface != null)
            {
                _interface.HandleRenamed();
            }
        }

		//------------------------------------------------------------------
		// compile and language model stuff
		//------------------------------------------------------------------

		public string GetLanguageModel()
		{
			if (_metaObject == null)
				throw new InvalidOperationException("This object does not belong to a meta object.");
            // Returning null signals that no model can be produced yet, because a child that
            // contributes implicit declarations is not loaded.
            if (DeferLanguageModelProvision())
                return null;
			Guid parentDeviceGuid, parentApplicationGuid;
            GetParentGuids(out parentDeviceGuid, out parentApplicationGuid);

			// Builds a language-model root element with optional application-id, plclogic-id and
			// library-id attributes. Inside it goes a pou element with id and name, holding an
			// optional interface element and an optional body element. An id attribute is written
			// only for a parent GUID that is not Guid.Empty, so at most one of the two appears.
			StringWriter writer = new StringWriter();
			XmlTextWriter xmlWriter = new XmlTextWriter(writer);

			xmlWriter.WriteStartElement("language-model");
			if (parentApplicationGuid != Guid.Empty)
				xmlWriter.WriteAttributeString("application-id", parentApplicationGuid.ToString());
			if (parentDeviceGuid != Guid.Empty)
				xmlWriter.WriteAttributeString("plclogic-id", parentDeviceGuid.ToString());

            IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(_metaObject.ProjectHandle);
            Debug.Assert(project != null);
            // library-id is added only when the owning project is a library; the project lookup is
            // assumed to succeed.
            if (project.Library)
                xmlWriter.WriteAttributeString("library-id", project.Id);
            
			xmlWriter.WriteStartElement("pou");
			xmlWriter.WriteAttributeString("id", XmlConvert.ToString(_metaObject.ObjectGuid));
			xmlWriter.WriteAttributeString("name", _metaObject.Name);

            StringBuilder declBuilder = new StringBuilder();
            // The declaration and implementation snippets are both read before the children are
            // visited; either may be null and is then left out.
            string declaration = Interface.GetDeclarationSnippet();
            string implementation = Interface.GetImplementationSnippet();
            if (declaration != null)
                declBuilder.Append(declaration);

            //add implicit declaration of sub pous.
            foreach (Guid subObjectGuid in _metaObject.SubObjectGuids)
            {
                // Here the children are visited in the stored SubObjectGuids order, unsorted. Each
                // child snippet is followed by CRLF, but the interface's own declaration is not.
                // For example, declaration "D" with child snippets "S1" and "S2" gives
                // "DS1\r\nS2\r\n".
                IMetaObject subMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, subObjectGuid);
                Debug.Assert(subMetaObject != null);
                if ((subMetaObject.Object is IImplicitDeclarationSnippetProvider))
                {
                    string implDecSnippet = (subMetaObject.Object as IImplicitDeclarationSnippetProvider).GetImplicitDeclarationSnippet();
                    if (implDecSnippet != null)
                        declBuilder.AppendFormat("{0}\r\n", implDecSnippet);
                }
            }
			// The interface element is written only when the combined text is non-empty, so a null
			// declaration with no child snippets produces none.
			if (declBuilder.Length > 0)
				xmlWriter.WriteElementString("interface", declBuilder.ToString());

			if (implementation != null)
				xmlWriter.WriteElementString("body", implementation);
			xmlWriter.WriteEndElement(); // pou
			xmlWriter.WriteEndElement(); // language-model

			// Closing the XML writer flushes the closed elements into the StringWriter before its
			// text is read.
			xmlWriter.Close();

			return writer.ToString();
		}

		//------------------------------------------------------------------
		// rename
		//------------------------------------------------------------------

		public bool CanRename
		{
			// Renaming is always allowed; the only name rule this object applies is the identifier
			// check in CheckName.
			get { return true; }
		}

		//------------------------------------------------------------------
		// Show position methods (for error positions) 
		//------------------------------------------------------------------

		/// <summary>
		/// should simply return the types of the channels
		/// </summary>
		/// <param name="nPosition">position activator</param>
		/// <returns></returns>
		public string GetPositionText(long nPosition)
		{ 
			// With no declaration object there is no position text, so null is returned; otherwise
			// the call is forwarded unchanged.
			if (_interface == null)
				return null;
			
			return _interface.GetPositionText(nPosition);
		}

		/// <summary>
		/// returns the text at the indicated position. The position is the textposition + charposition,
		/// where the charposition is counted from the beginning of the postition text. The length is the
		/// length of the sign, or the word if bWord is specified
		/// </summary>
		/// <param name="nPosition">text- and charposition</param>
		/// <param name="nLength">length of the character or word</param>
		/// <param name="bWord">true if word should be returned instead of character</param>
		/// <returns>the found word or character pointed at by nPosition</returns>
		public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			// Forwards with both ref arguments, so any adjustment the declaration object makes to
			// nPosition and nLength reaches the caller.
			if (_interface == null)
				return null;
			
			return _interface.GetContentString(ref nPosition, ref nLength, bWord);
		}

		#region IUniqueIdGeneratorProvider Members

        [DefaultSerialization("UniqueIdGenerator")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.None)]
        string UniqueIdGeneratorString
        {
            get
            {
                // The generator's state is persisted as a string under the UniqueIdGenerator key;
                // the getter stores it and the setter restores it into the existing generator.
                return _idGen.StoreToString();
            }
            set { _idGen.RestoreFromString(value); }
        }

        /// <summary>
        /// Created inline, so the generator already exists when the serialized setter calls
        /// RestoreFromString on it.
        /// </summary>
        IUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();
        public IUniqueIdGenerator UniqueIdGenerator
        {
            get { return _idGen; }
        }

		#endregion

        /// <summary>
        /// This flag and the four that follow are constant true; only CompilerDefinesEnabled
        /// depends on configuration.
        /// </summary>
        public bool ShowPropertiesDialog 
        {
            get { return true; }
        }

        public bool ExcludeFromBuildEnabled
        {
            get { return true; }
        }
        public bool ExternalEnabled
        {
            get { return true; }
        }
        public bool EnableSystemCallEnabled
        {
            get { return true; }
        }
        public bool LinkAlwaysEnabled
        {
            get { return true; }
        }
        public bool CompilerDefinesEnabled
        {
            get
            {
                // bool.TryParse leaves false for a missing or unparseable value, so defines are
                // allowed only when the OEM setting reads "true", case-insensitive. The engine
                // must implement IEngine3 for this lookup to work.
                IEngine3 engine = APEnvironment.Engine as IEngine3;
                bool allowDefines;
                bool.TryParse(engine.OEMCustomization.GetStringValue("LanguageModelManager", "AllowDefinesInInterface"), out allowDefines);
                return allowDefines;
            }
        }

        #region IConformityRequirementsProvider Members

        public bool AcceptsChildObject(Type childObjectType)
        {
            // Child, parent and relationship checks are all delegated to Common; the parent check
            // passes true as its second argument.
            return Common.AcceptsChildObject(childObjectType);
        }

        public bool AcceptsParentObject(IObject parentObject)
        {
            return Common.AcceptsParentObject(parentObject, true);
        }

        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            return Common.CheckRelationships(parentObject, childObjects);
        }

        #endregion

        #region IFindReplace Member
		public SearchableTextBlock[] GetSearchableTextBlocks()
		{
            // A declaration object that does not implement IFindReplace gives null, meaning
            // nothing is searchable.
            IFindReplace findReplace = _interface as IFindReplace;
            if (findReplace == null)
                return null;
            return findReplace.GetSearchableTextBlocks();
		}
		public SearchableTextBlock[] GetSearchableTextBlocks(long nPosition, int nLength)
		{
            SearchableTextBlock[] textBlocks = null;
            // There are two routes. The declaration object's own IFindReplace2 overload is
            // preferred. Otherwise, if it offers the generic function GetSearchableTextBlocks, the
            // call is made through an XML exchange.
            if (_interface != null && _interface is IFindReplace2)
            {
                textBlocks = ((IFindReplace2)_interface).GetSearchableTextBlocks(nPosition, nLength);
            }
            else if (_interface != null && _interface is IGenericInterfaceExtensionProvider && ((IGenericInterfaceExtensionProvider)_interface).IsFunctionAvailable("GetSearchableTextBlocks"))
            {
                // The request is shaped as Input with nPosition and nLength children holding
                // decimal text, the same layout that CallFunction below parses.
                XmlDocument inData = new XmlDocument();
                inData.AppendChild(inData.CreateElement("Input"));
                inData.DocumentElement.AppendChild(inData.CreateElement("nPosition"));
                inData.DocumentElement["nPosition"].InnerText = nPosition.ToString();
                inData.DocumentElement.AppendChild(inData.CreateElement("nLength"));
                inData.DocumentElement["nLength"].InnerText = nLength.ToString();
                XmlDocument outData = ((IGenericInterfaceExtensionProvider)_interface).CallFunction("GetSearchableTextBlocks", inData);
                System.Collections.Generic.List<SearchableTextBlock> rgTextBlocks = new System.Collections.Generic.List<SearchableTextBlock>();
                // Only SearchableTextBlock elements are read. A missing Text element gives null
                // text. A missing PositionIds or PositionOffsets element gives null, while an
                // element that is present but has no valid entries gives an empty array. Entries
                // with another name or unparseable text are skipped.
                foreach (XmlNode resultNode in outData.DocumentElement.ChildNodes)
                {
                    if (resultNode is XmlElement && resultNode.Name == "SearchableTextBlock")
                    {
                        SearchableTextBlock textBlock = new SearchableTextBlock();
                        textBlock.Text = ((XmlElement)resultNode)["Text"] != null ? ((XmlElement)resultNode)["Text"].InnerText : null;
                        if (((XmlElement)resultNode)["PositionIds"] != null)
                        {
                            System.Collections.Generic.List<long> rgPositionIds = new System.Collections.Generic.List<long>();
                            foreach (XmlNode idNode in ((XmlElement)resultNode)["PositionIds"].ChildNodes)
                            {
                                long id;
                                if (idNode is XmlElement && idNode.Name == "PositionId" && long.TryParse(((XmlElement)idNode).InnerText, out id))
                                {
                                    rgPositionIds.Add(id);
                                }
                            }
                            textBlock.PositionIds = rgPositionIds.ToArray();
                        }
                        else
                            textBlock.PositionIds = null;
                        if (((XmlElement)resultNode)["PositionOffsets"] != null)
                        {
                            System.Collections.Generic.List<int> rgPositionOffsets = new System.Collections.Generic.List<int>();
                            foreach (XmlNode idNode in ((XmlElement)resultNode)["PositionOffsets"].ChildNodes)
                            {
                                int offset;
                                if (idNode is XmlElement && idNode.Name == "PositionOffset" && int.TryParse(((XmlElement)idNode).InnerText, out offset))
                                {
                                    rgPositionOffsets.Add(offset);
                                }
                            }
                            textBlock.PositionOffsets = rgPositionOffsets.ToArray();
                        }
                        else
                            textBlock.PositionOffsets = null;
                        rgTextBlocks.Add(textBlock);
                    }
                }
                textBlocks = rgTextBlocks.ToArray();
            }
            // Null when neither route applies, which includes a null declaration object.
            return textBlocks;
		}

		public void Replace(long nPosition, int nLength, string stReplacement)
		{
			// Replacement is a no-op when the declaration object does not implement IFindReplace.
			IFindReplace findReplace = _interface as IFindReplace;
            if (findReplace != null)
                findReplace.Replace(nPosition, nLength, stReplacement);
        }
        #endregion

        #region IGenericInterfaceProvider Member

        /// <summary>
        /// Hides the inherited member and forwards to the extension provider; with no provider the
        /// call throws NotImplementedException.
        /// </summary>
        public new void RaiseEvent(string stEvent, System.Xml.XmlDocument eventData)
        {
            if (_baseGenericInterfaceExtensionProvider != null)
                _baseGenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
            else
                throw new NotImplementedException();
        }

        /// <summary>
        /// Same forwarding rule as RaiseEvent: attaching requires the extension provider created in
        /// the constructor.
        /// </summary>
        public new void AttachToEvent(string stEvent, GenericEventDelegate callback)
        {
            if (_baseGenericInterfaceExtensionProvider != null)
                _baseGenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
            else
                throw new NotImplementedException();
        }

        /// <summary>
        /// Detaching follows the same rule and throws NotImplementedException when no extension
        /// provider exists.
        /// </summary>
        public new void DetachFromEvent(string stEvent, GenericEventDelegate callback)
        {
            if (_baseGenericInterfaceExtensionProvider != null)
                _baseGenericInterfaceExtensionProvider.DetachFromEvent(stEvent, callback);
            else
                throw new NotImplementedException();
        }

        /// <summary>
        /// Only GetSearchableTextBlocks is reported, compared with ordinal case-sensitive equality;
        /// any other name gives false, and null throws.
        /// </summary>
        public bool IsFunctionAvailable(string stFunction)
        {
            if (stFunction == null)
            {
                throw new ArgumentNullException("stFunction");
            }

            if (stFunction == "GetSearchableTextBlocks")
                return true;

            return false;
        }

        public System.Xml.XmlDocument CallFunction(string stFunction, System.Xml.XmlDocument functionData)
        {
            if (stFunction == null)
            {
                throw new ArgumentNullException("stFunction");
            }
            if (functionData == null)
            {
                throw new ArgumentNullException("functionData");
            }

            // The result always has an Output root, so an unknown function name returns an empty
            // Output document rather than an error.
            XmlDocument result = new XmlDocument();
            result.AppendChild(result.CreateElement("Output"));

            if (stFunction == "GetSearchableTextBlocks")
            {
                // A missing nPosition or nLength element makes the indexer return null and throws
                // NullReferenceException; non-numeric text throws FormatException from Parse.
                long nPosition = long.Parse(functionData.DocumentElement["nPosition"].InnerText);
                int nLength = int.Parse(functionData.DocumentElement["nLength"].InnerText);
                // Uses the overload above, then writes the mirror image of the layout that
                // overload reads. For example, text "abc" with position id 5 and no offsets
                // becomes SearchableTextBlock with Text "abc" and PositionIds holding one
                // PositionId of 5. Null fields produce no element, which the reader maps back to
                // null.
                SearchableTextBlock[] textBlocks = GetSearchableTextBlocks(nPosition, nLength);
                if (textBlocks != null)
                {
                    foreach (SearchableTextBlock textBlock in textBlocks)
                    {
                        XmlElement resultNode = result.CreateElement("SearchableTextBlock");
                        result.DocumentElement.AppendChild(resultNode);
                        if (textBlock.Text != null)
                        {
                            XmlElement textNode = result.CreateElement("Text");
                            resultNode.AppendChild(textNode);
                            textNode.InnerText = textBlock.Text;
                        }
                        if (textBlock.PositionIds != null)
                        {
                            XmlElement positionNode = result.CreateElement("PositionIds");
                            resultNode.AppendChild(positionNode);
                            foreach (long id in textBlock.PositionIds)
                            {
                                XmlElement idNode = result.CreateElement("PositionId");
                                positionNode.AppendChild(idNode);
                                idNode.InnerText = id.ToString();
                            }
                        }
                        if (textBlock.PositionOffsets != null)
                        {
                            XmlElement positionNode = result.CreateElement("PositionOffsets");
                            resultNode.AppendChild(positionNode);
                            foreach (int offset in textBlock.PositionOffsets)
                            {
                                XmlElement offsetNode = result.CreateElement("PositionOffset");
                                positionNode.AppendChild(offsetNode);
                                offsetNode.InnerText = offset.ToString();
                            }
                        }
                    }
                }
            }
            return result;
        }
        #endregion

        #region IStructuredLanguageModelProvider Member

        public ILanguageModel GetStructuredLanguageModel(ILanguageModelBuilder lmbuilder)
        {
            if (lmbuilder == null)
            {
                throw new ArgumentNullException("lmbuilder");
            }
            if (_metaObject == null)
            {
                throw new System.InvalidOperationException("This object does not belong to a meta object.");
            }

            ILanguageModelBuilder3 builder = lmbuilder as ILanguageModelBuilder3;

            if (builder == null)
                return null;
            if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0))
                return null;
            if (DeferLanguageModelProvision())
                return null;

            Guid parentDeviceGuid, parentApplicationGuid;
            GetParentGuids(out parentDeviceGuid, out parentApplicationGuid);

            // Stays an empty string for a project that is not a library; otherwise it carries the
            // project id, as library-id does in the XML path.
            string libraryId = string.Empty;
            IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(_metaObject.ProjectHandle);
            Debug.Assert(project != null);
            if (project.Library)
                libraryId = project.Id;

            ILanguageModel languageModel = builder.CreateLanguageModel(parentApplicationGuid, parentDeviceGuid, _metaObject.ObjectGuid, libraryId);
            ILMPOU lmPou = builder.CreatePou(_metaObject.Name, _metaObject.ObjectGuid);

            ISequenceStatement declStatements = null;
            ISequenceStatement bodyStatements = null;

            // Structured snippets from the declaration object are preferred; each one falls back
            // separately to parsing text when it comes back null.
            if (Interface is IStructuredLanguageModelSnippetProvider)
            {
                Operator structuringOperator;
                string returnTypeName;
                declStatements = (Interface as IStructuredLanguageModelSnippetProvider).GetStructuredDeclarationSnippet(builder, out structuringOperator, out returnTypeName);
                bodyStatements = (Interface as IStructuredLanguageModelSnippetProvider).GetStructuredImplementationSnippet(builder);
            }

            if (declStatements == null)
            {
                string declaration = Interface.GetDeclarationSnippet();
                if (declaration != null)
                {
                    // The interface's own declaration is parsed with false as the second argument,
                    // whereas child implicit snippets below pass true.
                    declStatements = builder.ParseInterfaceSnippet(declaration, false);
                }
            }

            if (bodyStatements == null)
            {
                string implementation = Interface.GetImplementationSnippet();
                if (implementation != null)
                {
                    bodyStatements = builder.ParseSTSnippet(implementation, true);
                }
            }

            //add implicit declaration of sub pous.
            IEnumerable<Guid> subObjectGuids = GetOrderedSubObjectGuids();
            // Unlike the XML path, children are visited in the order from
            // GetOrderedSubObjectGuids, which sorts them by name on newer compilers.
            Debug.Assert(subObjectGuids != null);
            foreach (Guid subObjectGuid in subObjectGuids)
            {
                ISequenceStatement implicitDeclStmts = null;
                IMetaObjectStub subMetaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, subObjectGuid);
                Debug.Assert(subMetaObjectStub != null);
                if (APEnvironment.LanguageModelMgr.IsExcludedFromBuild(_metaObject.ProjectHandle, subObjectGuid) && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0)) // no need to generate language model for objects which are excluded from build
                    continue;

                // The type test reads the stub, so a child is loaded only when its type can
                // provide declarations. A structured implicit provider is preferred over a text
                // provider.
                if (typeof(IStructuredImplicitDeclarationSnippetProvider).IsAssignableFrom(subMetaObjectStub.ObjectType))
                {
                    IMetaObject subMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, subObjectGuid);
                    Debug.Assert(subMetaObject != null);

                    implicitDeclStmts = (subMetaObject.Object as IStructuredImplicitDeclarationSnippetProvider).GetStructuredImplicitDeclarationSnippet(builder);
                }
                else if (typeof(IImplicitDeclarationSnippetProvider).IsAssignableFrom(subMetaObjectStub.ObjectType))
                {
                    IMetaObject subMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, subObjectGuid);
                    Debug.Assert(subMetaObject != null);
                    string implDecSnippet = (subMetaObject.Object as IImplicitDeclarationSnippetProvider).GetImplicitDeclarationSnippet();
                    if (implDecSnippet != null)
                    {
                        implicitDeclStmts = builder.ParseInterfaceSnippet(implDecSnippet, true);
                    }
                }

                if (implicitDeclStmts != null)
                {
                    // When the interface gives neither a structured nor a text declaration, the
                    // first child's implicit statements become the declaration sequence.
                    if (declStatements == null)
                    {
                        declStatements = implicitDeclStmts;
                        continue;
                    }
                    // Appending mutates declStatements in place, whether it came from the
                    // interface or from the first child that supplied statements.
                    foreach (IStatement stmt in implicitDeclStmts.Statements)
                    {
                        declStatements.AddStatement(stmt);
                    }
                }
            }

            // Either part may remain null when no source produced statements; the pou is added to
            // the model regardless.
            lmPou.Interface = declStatements;
            lmPou.Body = bodyStatements;

            languageModel.AddPou(lmPou);

            return languageModel;
        }

        IEnumerable<Guid> GetOrderedSubObjectGuids()
        {
            Guid[] subObjectGuids = _metaObject.SubObjectGuids;
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 1, 0))
            {
                SortedDictionary<string, Guid> dict = new SortedDictionary<string, Guid>();
                foreach (Guid subObjectGuid in subObjectGuids)
                {
                    IMetaObjectStub subMetaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, subObjectGuid);
                    Debug.Assert(subMetaObjectStub != null);
                    dict[subMetaObjectStub.Name] = subObjectGuid;
                }
                return dict.Values;
            }
            else
            {
                return subObjectGuids;
            }
        }

        public bool DeferLanguageModelProvision()
        {
            // Returns true at the first child that is not loaded and whose type is assignable to
            // IImplicitDeclarationSnippetProvider. The test uses stubs, so no child is loaded
            // here, and other children are never checked for loading.
            foreach (Guid subObjectGuid in _metaObject.SubObjectGuids)
            {
                IMetaObjectStub subMetaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, subObjectGuid);
                Debug.Assert(subMetaObjectStub != null);
                if(typeof(IImplicitDeclarationSnippetProvider).IsAssignableFrom(subMetaObjectStub.ObjectType))
                {
                    if(!APEnvironment.ObjectMgr.IsObjectLoaded(subMetaObjectStub.ProjectHandle, subMetaObjectStub.ObjectGuid))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        void GetParentGuids(out Guid deviceGuid, out Guid applicationGuid)
        {
            // Both outputs start empty and at most one is set. An application parent fills
            // applicationGuid, a PLC-logic parent fills deviceGuid, and any other parent or no
            // parent leaves both empty.
            deviceGuid = Guid.Empty;
            applicationGuid = Guid.Empty;
            if (_metaObject.ParentObjectGuid != Guid.Empty)
            {
                IMetaObjectStub parentMetaObjStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
                Debug.Assert(parentMetaObjStub != null);
                if (typeof(IApplicationObject).IsAssignableFrom(parentMetaObjStub.ObjectType))
                    applicationGuid = parentMetaObjStub.ObjectGuid;
                else if (typeof(IPlcLogicObject).IsAssignableFrom(parentMetaObjStub.ObjectType))
                    deviceGuid = parentMetaObjStub.ObjectGuid;
            }
        }
        #endregion

        #region ISupportRefactoring Members

        public bool Supports(Type operation)
        {
            // Support is decided only by the embedded declaration object, passed to the helper as
            // a one-element array built from the current Interface.
            return RefactoringHelper.CheckRefactoringSupportForEmbeddedObjects(operation, new IEmbeddedObject[] { Interface });
        }

        public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences)
        {
            // The refactoring is performed only on the embedded declaration object; the helper's
            // boolean result is returned unchanged.
            return RefactoringHelper.PerformRefactoringForEmbeddedObjects(refactoringEvent, crossReferences, new IEmbeddedObject[] { Interface });
        }

        #endregion
	}
}
