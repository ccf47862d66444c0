using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.VarDeclObject;
using System.Diagnostics;
using System.Text;
using PELTELOR.ElreVia.PropertyObject;

namespace PELTELOR.ElreVia.PropertyObject
{
    /// <summary>
    /// The base implementation of a property accessor object.
    /// </summary>
    [SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes", Justification = "Class cannot be divided into subclassed because of released interfaces")]
    public abstract class AbstractPropertyAccessorObject : GenericObject2, IObject, IGenericObject, IArchivable, ICloneable, IComparable, IFindReplace2, IFindReplace, IGenericInterfaceExtensionProvider, ILanguageModelProviderWithDependencies, ISupportRefactoring, IObjectFactoryResolver
    {
        private static readonly Guid GUID_POUNAMESPACE = new Guid("{E5B60C93-5445-4E40-ADA9-CD9C005549B4}");

        /// <summary>
        /// The declaration of the property.
        /// </summary>
        protected IVarDeclObject _interface;

        /// <summary>
        /// This objects meta object.
        /// </summary>
        protected IMetaObject _metaObject;

        /// <summary>
        /// A get accessor.
        /// </summary>
        protected bool _bGet;

        private IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider;
        private string _stNormalComments;
        private string _stDocuComments;
        private string _stAttributes;

        /// <summary>
        /// The source of the property accessor.
        /// </summary>
        public abstract IImplementationObject Implementation { get; set; }

        /// <summary>
        /// The method language model implementation which may but must not
        /// implement an embedded object with localizeable content.  It is used
        /// in duplicating and compiling
        /// </summary>
        /// <returns></returns>
        public abstract string GetLanguageModelImplementation();

        /// <summary>
        /// Gets the embedded objects.
        /// </summary>
        public abstract IEmbeddedObject[] EmbeddedObjects { get; }

        /// <summary>
        /// The object factory of this object.
        /// </summary>
        public abstract IObjectFactory ObjectFactory { get; }

        /// <summary>
        /// Gets and sets the meta object.
        /// </summary>
        public IMetaObject MetaObject
        {
            get { return _metaObject; }
            set
            {
                // The implementation's owner is refreshed whenever the meta object changes, so it
                // always points back to this accessor.
                _metaObject = value;
                UpdateImplementation();
            }
        }

        /// <summary>
        /// An object id generator.
        /// </summary>
        protected IUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();

        /// <summary>
        /// Default constructor.
        /// </summary>
        public AbstractPropertyAccessorObject()
        {
            // Every accessor starts with an empty declaration, so Interface is never null right
            // after construction.
            Interface = APEnvironment.CreateVarDeclObject();
            // May yield null; the event methods then throw NotImplementedException.
            _baseGenericInterfaceExtensionProvider = APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl();
        }

        /// <summary>
        /// The declaration of the property.
        /// </summary>
        [DefaultSerialization("Interface")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public IVarDeclObject Interface
        {
            get { return _interface; }
            set
            {
                _interface = value;
                // A new declaration is bound to this accessor as owner; null is accepted and
                // leaves nothing bound.
                if (_interface != null)
                    _interface.OwnerObject = this;
            }
        }

        /// <inheritdoc />
        public IVarDeclObject VarDeclObject
        {
            get { return Interface; }
        }

        /// <summary>
        /// True if this accessor is a get accessor.
        /// </summary>
        [DefaultSerialization("IsGet")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public bool IsGetAccessor
        {
            get { return _bGet; }
            set { _bGet = value; }
        }

        /// <summary>
        /// The name space used for storing the identification of this object.
        /// </summary>
        public Guid Namespace
        {
            get { return NamespaceGuid; }
        }

        /// <summary>
        /// Namespace guid.
        /// </summary>
        public static Guid NamespaceGuid
        {
            get { return GUID_POUNAMESPACE; }
        }

        /// <summary>
        /// Checks if the name is a valid POU name, i.e. a
        /// <see cref="TokenType.Ident"/>.
        /// </summary>
        /// <param name="stName"></param>
        /// <returns></returns>
        public bool CheckName(string stName)
        {
            return CheckIdentifier(stName);
        }

        /// <summary>
        /// Checks if the name is a valid POU name, i.e. a
        /// <see cref="TokenType.Ident"/>.
        /// </summary>
        /// <param name="stText"></param>
        /// <returns></returns>
        public static bool CheckIdentifier(string stText)
        {
            // The scanner is run on the whole text; any text that starts with an identifier token
            // passes.
            IScanner scanner = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner(stText, true, true, true, true);
            Debug.Assert(scanner != null);
            IToken token;
            return scanner.Match(TokenType.Ident, true, out token) > 0;
        }

        /// <summary>
        /// Called when the object has been renamed.
        /// </summary>
        public void HandleRenamed()
        {
        }

        /// <inheritdoc />
        public string GetLanguageModelName()
        {
            // The name depends on the parent property, so without a meta object or a parent only a
            // placeholder is returned.
            if (_metaObject == null)
                return "Error";
            if (_metaObject.ParentObjectGuid == Guid.Empty)
                return "Error";
            IMetaObject parentMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
            Debug.Assert(parentMetaObject != null);
            // The prefix separates getter from setter. Example: a property named Speed gives
            // __getSpeed and __setSpeed.
            if (IsGetAccessor)
                return "__get" + parentMetaObject.Name;
            else
                return "__set" + parentMetaObject.Name;
        }

        /// <inheritdoc />
        public string GetLanguageModelInterface(bool bParentIsPOUObject, Guid gdPropertyObject)
        {
            // A null raw interface means there is no meta object, no parent, or the parent is not
            // a PropertyObject; the whole interface is then null.
            string stILMName = GetLanguageModelInterfaceRaw();
            if (stILMName == null)
                return null;

            // Derived classes may add an abstract attribute, but only for compilers that
            // understand it.
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 21, 0))
                stILMName = DecorateWithAbstractAttribute(stILMName, bParentIsPOUObject, gdPropertyObject);

            string stAttributes = String.Empty;
            // Older compilers also need the hide attribute to keep the generated method out of
            // view.
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0))
                stAttributes = "{attribute 'property'}";
            else
                stAttributes = "{attribute 'property'}\r\n{attribute 'hide'}";

            if ((APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 30)))
            {
                string stSignatureAttributes = String.Empty;
                if (Implementation is ISignatureAttribute)
                    stSignatureAttributes = (Implementation as ISignatureAttribute).SignatureAttributes;
                if (!String.IsNullOrEmpty(stSignatureAttributes))
                    stAttributes += "\r\n" + stSignatureAttributes;
            }

            string stDeclaration = null;
            // The declaration snippet of the implementation is only appended from this compiler
            // version on; the cast assumes the implementation provides snippets.
            if ((Implementation != null) && (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 2, 10)))
                stDeclaration = ((ILanguageModelSnippetProvider)Implementation).GetDeclarationSnippet();
            if (stDeclaration == null)
                stDeclaration = String.Empty;

            // The generated text is framed by implicit on and off markers.
            return "{implicit on}\r\n" + stAttributes + stILMName + stDeclaration + "\r\n{implicit off}";
        }

        /// <summary>
        /// Gets the language model of this object. 
        /// </summary>
        /// <returns></returns>
        public virtual string GetLanguageModelInterfaceRaw()
        {
            return GetLanguageModelInterfaceRaw(false);
        }

        /// <summary>
        /// Allows deriving classes to decorate <paramref name="stLanguageModelInterfaceRaw"/> with e.g. the abstract
        /// attribute.
        /// </summary>
        /// <param name="stLanguageModelInterfaceRaw">The language model interface raw written by <see cref="GetLanguageModelInterfaceRaw(bool)"/>.</param>
        /// <returns></returns>
        protected virtual string DecorateWithAbstractAttribute(string stLanguageModelInterfaceRaw,
            bool bParentIsPOUObject, 
            Guid gdPropertyObject)
        {
            return stLanguageModelInterfaceRaw;
        }

        /// <summary>
        /// Operators that can begin or structure a variable declaration; meeting one ends the
        /// comment and attribute harvest.
        /// </summary>
        private static bool IsVarOperator(Operator op)
        {
            return (op == Operator.Less) || (op == Operator.Greater) || (op == Operator.Assign) || (op == Operator.LeftParen) || (op == Operator.LBracket) || (op == Operator.Ellipsis) || (op == Operator.RBrace) ||
                (op == Operator.Separator) || (op == Operator.LBrace) || (op == Operator.Semicolon) || (op == Operator.Colon);
        }

        /// <summary>
        /// Gets the language model of this object.
        /// </summary>
        /// <param name="bInterface">
        /// True if the object should be generated as an interface member.
        /// </param>
        /// <returns></returns>
        public virtual string GetLanguageModelInterfaceRaw(bool bInterface)
        {
            if (_metaObject == null)
                return null;

            if (_metaObject.ParentObjectGuid == Guid.Empty)
                return null;

            IMetaObject parentMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
            Debug.Assert(parentMetaObject != null);
            PropertyObject parentPropertyObject = parentMetaObject.Object as PropertyObject;
            if (parentPropertyObject == null)
                return null;

            // get the type of the property
            string stRetType = String.Empty;
            ICompiledType type = parentPropertyObject.GetTypeDefinition(out stRetType);
            // Without a resolvable type definition the accessor is generated as INT, so a language
            // model is still produced.
            string stType = type == null ? "INT" : type.ToString();

            //Get Comments
            List<string> sttNormalComments = new List<string>();
            List<string> sttDocuComments = new List<string>();
            List<string> sttAttributes = new List<string>();

            // Comments, docu comments and attributes of the parent property's declaration are
            // collected first; the accessor's own ones are appended to the same lists further
            // down, so the property's entries come before the accessor's.
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 2, 0))
            {
                string stInputVariableSnippet = ((ILanguageModelSnippetProvider)parentPropertyObject.Interface).GetDeclarationSnippet();
                IScanner scanner = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner(stInputVariableSnippet, true, false, true, false);
                string stIdentifier = null;
                IToken token = null;
                for (TokenType retToken = scanner.GetNext(out token); retToken != TokenType.EndOfFile; retToken = scanner.GetNext(out token))
                {
                    stIdentifier = scanner.GetTokenText(token);
                    if(retToken == TokenType.Comment)
                    {
                        sttNormalComments.Add(stIdentifier);
                    }
                    else if (retToken == TokenType.DocuComment)
                    {
                        sttDocuComments.Add(stIdentifier);
                    }
                    else if(retToken == TokenType.Attribute)
                    {
                        sttAttributes.Add(stIdentifier);
                    }
                }
            }
            else
            {
                // On older compilers the cached comment fields are cleared here and are not filled
                // again below, so GetAttributesAndComment adds nothing.
                _stNormalComments = null;
                _stDocuComments = null;
                _stAttributes = null;
            }

            // A reference type is spelled out with its base type, because the compiled type's own
            // text is not used for references.
            if ((type != null) && 
                (type.Class == TypeClass.T_REFERENCE))
                stType = "REFERENCE TO " + type.BaseType.ToString();
            string stVarInput = ((ILanguageModelSnippetProvider)Interface).GetDeclarationSnippet();

            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9, 0))
            {
                //allow empty references
                bool bIsEmptyAllowed = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 16, 0);

                IScanner scanner = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner(stVarInput, true, false, true, false);

                //We push the deleted Snipped to a stac order to make sure the positions in the snipped will not change during the deletion process
                Stack<Tuple<int, int>> varDeclarationOffsets = new Stack<Tuple<int, int>>();
                bool doBreak = false;
                string notDeletedDown = null;
                IToken token = null;
                // Scanning stops at the first variable-declaration operator once empty references
                // are allowed, so everything from there on stays in the declaration; before that
                // cut-off, pointer or reference operators are recorded as the return-type prefix
                // and removed.
                for (TokenType retToken = scanner.GetNext(out token); retToken != TokenType.EndOfFile && doBreak == false; retToken = scanner.GetNext(out token))
                {
                    notDeletedDown = scanner.GetTokenText(token);
                    bool doDelete = true;
                    switch (retToken)
                    {
                        case TokenType.Comment:
                            sttNormalComments.Add(notDeletedDown);
                            break;
                        case TokenType.DocuComment:
                            sttDocuComments.Add(notDeletedDown);
                            break;
                        case TokenType.Attribute:
                            sttAttributes.Add(notDeletedDown);
                            break;
                        case TokenType.Operator:
                            Operator op = scanner.GetOperator(token);
                            if (bIsEmptyAllowed && IsVarOperator(op))
                            {
                                doBreak = true;
                                doDelete = false;
                            }
                            else if (op == Operator.Caret || op == Operator.Minus || op == Operator.Exclamation || op == Operator.Reference)
                            {
                                // get the property pointer type of the variable declaration: WORD to PWORD
                                stRetType = scanner.GetTokenText(token);
                                doDelete = true;
                            }
                            else
                            {
                                doDelete = false;
                            }
                            break;

                        default:
                            doDelete = false;
                            break;
                    }
                    if (doDelete)
                        varDeclarationOffsets.Push(new Tuple<int, int>(token.SourceOffset, token.Length));
                }

                // Enumerating a Stack yields the last pushed entry first, which gives the
                // right-to-left removal order the offsets depend on.
                foreach (Tuple<int, int> posInLength in varDeclarationOffsets)
                    stVarInput = stVarInput.Remove(posInLength.Item1, posInLength.Item2);
            }
            //until 3.5.8.0 we must extract the property pointer type since in the ObjectManager(3.4.0.x) objects are created and installed with statu object added, event received. i.e. VariableDeclarationObject still waits for adding this object.
            else if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 0))
            {
                IScanner scanner = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner(stVarInput, false, false, false, false);
                IToken token;
                TokenType retToken = scanner.GetNext(out token);
                if (retToken == TokenType.Operator)
                {
                    if (scanner.GetOperator(token) == Operator.Caret || scanner.GetOperator(token) == Operator.Minus
                        || scanner.GetOperator(token) == Operator.Exclamation || scanner.GetOperator(token) == Operator.Reference)
                    {
                        // get the property pointer type of the variable declaration: WORD to PWORD
                        stRetType = scanner.GetTokenText(token);
                        // Only a leading operator is considered here; the declaration text keeps
                        // everything after that first token.
                        stVarInput = stVarInput.Substring(token.SourceOffset + token.Length);
                    }
                }
            }


            // The cached fields are only refreshed on this path; GetAttributesAndComment reads
            // them, so they must be set before the format calls below.
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 2, 0))
            {
                _stNormalComments = RetrieveSTDeclatationSnippet(sttNormalComments);
                _stDocuComments = RetrieveSTDeclatationSnippet(sttDocuComments);
                _stAttributes = RetrieveSTDeclatationSnippet(sttAttributes);
            }

            long lPragmaID = _idGen.GetNext(false);

            // Getter as an interface member omits the local variable named after the property;
            // otherwise the getter declares it with the property type as its return storage.
            if (IsGetAccessor)
            {
                if (bInterface)
                    return string.Format("{4}\r\n\t\t\t\tMETHOD {5} {0} : {2}\r\n\t\t\t\tVAR{{p {6}}}\r\n\t\t\t\tEND_VAR\r\n\t\t\t\t{3}\r\n\t\t\t\t",
                    GetLanguageModelName(), parentMetaObject.Name, stType, stVarInput, GetAttributesAndComment(), stRetType, lPragmaID);
                else
                    return string.Format("{4}\r\n\t\t\t\tMETHOD {5} {0} : {2}\r\n\t\t\t\tVAR{{p {6}}}\r\n\t\t\t\t\t{1} : {2};\r\n\t\t\t\tEND_VAR\r\n\t\t\t\t{3}\r\n\t\t\t\t",
                    GetLanguageModelName(), parentMetaObject.Name, stType, stVarInput, GetAttributesAndComment(), stRetType, lPragmaID);
            }
            else
            {
                //Setter.
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0))
                {
                    // The setter always returns BOOL and takes the new value as an input named
                    // after the property.
                    return string.Format("{4}\r\n\t\t\t\t\tMETHOD {6} {0} : BOOL\r\n\t\t\t\t\tVAR_INPUT{{p {5}}}{4}\r\n\t\t\t\t\t\t{1} : {2};\r\n\t\t\t\t\tEND_VAR\r\n\t\t\t\t\t{3}\r\n\t\t\t\t\t",
                    GetLanguageModelName(), parentMetaObject.Name, stType, stVarInput, GetAttributesAndComment(), lPragmaID, stRetType);
                }

                return string.Format("\r\n\t\t\t\t\tMETHOD {6} {0} : BOOL\r\n\t\t\t\t\tVAR_INPUT{{p {5}}}{4}\r\n\t\t\t\t\t\t{1} : {2};\r\n\t\t\t\t\tEND_VAR\r\n\t\t\t\t\t{3}\r\n\t\t\t\t\t",
                    GetLanguageModelName(), parentMetaObject.Name, stType, stVarInput, GetAttributesAndComment(), lPragmaID, stRetType);
            }
        }

        /// <summary>
        /// Order is attributes, then normal comments, then docu comments, each on its own line;
        /// null fields are skipped so nothing is added when none were found.
        /// </summary>
        private string GetAttributesAndComment()
        {
            StringBuilder builder = new StringBuilder();

            if (_stAttributes != null)
            {
                builder.Append("\r\n");
                builder.Append(_stAttributes);
            }
            if (_stNormalComments != null)
            {
                builder.Append("\r\n");
                builder.Append(_stNormalComments);
            }
            if (_stDocuComments != null)
            {
                builder.Append("\r\n");
                builder.Append(_stDocuComments);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Returns null, not an empty string, for an empty list, so GetAttributesAndComment adds no
        /// blank line for it.
        /// </summary>
        private static string RetrieveSTDeclatationSnippet(List<string> list)
        {
            string stRetrievedDeclarationSnippet = null;
            if (list.Count > 0)
            {
                var sb = new StringBuilder();

                foreach (string entry in list)
                {
                    if (sb.Length > 0)
                        sb.AppendLine();
                    sb.Append(entry);
                }
                stRetrievedDeclarationSnippet = sb.ToString();
            }

            return stRetrievedDeclarationSnippet;
        }

        /// <summary>
        /// Gets the language model of this object.
        /// </summary>
        /// <returns></returns>
        public string GetLanguageModel()
        {
            if (_metaObject == null)
                throw new InvalidOperationException("This object does not belong to a meta object.");
            // The parameters are irrelevant here because only a null result is tested; it aborts
            // generation early.
            if (GetLanguageModelInterface(false/*doesn't matter*/, Guid.Empty/*doesn't matter*/) == null)
                return null;

            // get the guids of the device and the application
            Guid DeviceGuid = Guid.Empty;
            Guid ApplicationGuid = Guid.Empty;
            Guid POUGuid = Guid.Empty;
            PropertyObject parentObject = null;
            bool bIsInterface = false;
            Guid parenPOUGuid = Guid.Empty;
            if (_metaObject.ParentObjectGuid != Guid.Empty)
            {
                parenPOUGuid = _metaObject.ParentObjectGuid;
                IMetaObject parentMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
                Debug.Assert(parentMetaObject != null);
                parentObject = parentMetaObject.Object as PropertyObject;
                // The grandparent is the POU or interface owning the property; the device and
                // application ids are only looked up when it exists.
                if (parentMetaObject.ParentObjectGuid != Guid.Empty)
                {
                    IMetaObject objMeta = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, parentMetaObject.ParentObjectGuid);
                    Debug.Assert(objMeta != null);
                    POUGuid = objMeta.ObjectGuid;
                    GetParentGuids(out DeviceGuid, out ApplicationGuid);
                    // bIsInterface is passed as bParentIsPOUObject to GetLanguageModelInterface.
                    bIsInterface = (objMeta.Object is IPOUObject);
                }
            }

            StringWriter stringWriter = new StringWriter();
            XmlTextWriter writer = new XmlTextWriter(stringWriter);
            writer.WriteStartElement("language-model");

            if (ApplicationGuid != Guid.Empty)
                writer.WriteAttributeString("application-id", ApplicationGuid.ToString());

            if (DeviceGuid != Guid.Empty)
                writer.WriteAttributeString("plclogic-id", DeviceGuid.ToString());

            IProject proj = APEnvironment.Engine.Projects.GetProjectByHandle(_metaObject.ProjectHandle);
            Debug.Assert(proj != null);
            // Library projects additionally carry their project id in the model.
            if (proj.Library)
                writer.WriteAttributeString("library-id",
                    proj.Id);

            writer.WriteStartElement("method");
            // store this object
            writer.WriteAttributeString("id",
                XmlConvert.ToString(_metaObject.ObjectGuid));
            // store the POU object
            writer.WriteAttributeString("pou-id",
                XmlConvert.ToString(POUGuid));

            writer.WriteAttributeString("name", GetLanguageModelName());

            //save the setting of the system call variable
            bool enableSystemCall = false;
            if(APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 20))
            {
                // The system call flag is only written when the parent property returns no watch
                // variable.
                if(parentObject!=null && parentObject.GetWatchVariable(out enableSystemCall) == null)
                {
                    if (enableSystemCall)
                        writer.WriteAttributeString("enable-system-call", "true");
                }
            }

            writer.WriteElementString("interface",
                GetLanguageModelInterface(bIsInterface, parenPOUGuid));
            string stBody = GetLanguageModelImplementation();
            // Without an implementation body the method element has an interface only.
            if (stBody != null)
                writer.WriteElementString("body", stBody);
            writer.WriteEndElement(); // method
            writer.WriteEndElement(); // language-model
            writer.Close();
            return stringWriter.ToString();
        }

        /// <summary>
        /// Walks all ancestors of this object; the nearest application and nearest device win,
        /// since later matches are ignored once a guid is set.
        /// </summary>
        private void GetParentGuids(
            out Guid deviceGuid,
            out Guid applicationGuid)
        {
            deviceGuid = Guid.Empty;
            applicationGuid = Guid.Empty;
            IMetaObjectStub parentMetaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(MetaObject.ProjectHandle, MetaObject.ObjectGuid);

            // The loop ends only at the root, so every ancestor stub is expected to exist.
            while (parentMetaObject.ParentObjectGuid != Guid.Empty)
            {
                parentMetaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(MetaObject.ProjectHandle, parentMetaObject.ParentObjectGuid);
                Debug.Assert(parentMetaObject != null);

                if (typeof(ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(parentMetaObject.ObjectType)
                    && applicationGuid == Guid.Empty)
                {
                    applicationGuid = parentMetaObject.ObjectGuid;
                }
                else if (typeof(ElreVia.DeviceObject.IDeviceObject).IsAssignableFrom(parentMetaObject.ObjectType) && deviceGuid == Guid.Empty)
                {
                    deviceGuid = parentMetaObject.ObjectGuid;
                }
            }
        }

        /// <summary>
        /// Returns false; renaming is not allowed here.
        /// </summary>
        public bool CanRename
        {
            get { return false; }
        }

        /// <summary>
        /// Gets some informative text of a position within the interface or
        /// implementation
        /// </summary>
        /// <param name="nPosition"></param>
        public string GetPositionText(long nPosition)
        {
            // The declaration is asked first; the implementation is only asked when the
            // declaration has no text for the position, and the result is tagged with the matching
            // part.
            string stText = null;
            string stPart = null;
            if (Interface != null)
            {
                stText = Interface.GetPositionText(nPosition);
                stPart = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Decl");
            }
            if ((stText == null) && (Implementation != null))
            {
                stText = Implementation.GetPositionText(nPosition);
                stPart = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Impl");
            }
            if ((stText != null) && (stPart != null))
                return String.Format("{0} ({1})", stText, stPart);
            return null;
        }

        /// <summary>
        /// Gets the content of the element which is found at the given position and the size of the content to be returned
        /// </summary>
        /// <param name="nPosition">offset in bytes where the sought element starts</param>
        /// <param name="nLength">length of content to be returned in bytes</param>
        /// <param name="bWord">determines whether to search only for a word</param>
        /// <returns>the content of the element</returns>
        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            // Same order as GetPositionText: declaration first, implementation only as fallback.
            string text = null;
            if (Interface != null)
                text = Interface.GetContentString(ref nPosition, ref nLength, bWord);
            if ((text == null) && (Implementation != null))
                text = Implementation.GetContentString(ref nPosition, ref nLength, bWord);
            return text;
        }

        /// <summary>
        /// A string representation of the unique id generator.
        /// </summary>
        [DefaultSerialization("UniqueIdGenerator")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Never)]
        private string UniqueIdGeneratorString
        {
            get { return _idGen.StoreToString(); }
            set { _idGen.RestoreFromString(value); }
        }

        /// <summary>
        /// The unique id generator of this object.
        /// </summary>
        public IUniqueIdGenerator UniqueIdGenerator
        {
            get { return _idGen; }
        }

        /// <summary>
        /// True if this object is allowed to have the specified object as a
        /// child.
        /// </summary>
        /// <param name="childObjectType"></param>
        /// <returns></returns>
        public bool AcceptsChildObject(Type childObjectType)
        {
            // currently not supported
            return false;
        }

        /// <summary>
        /// True if this object is allowed to have a poarent of the specified
        /// type.
        /// </summary>
        /// <param name="parentObject"></param>
        /// <returns></returns>
        public bool AcceptsParentObject(IObject parentObject)
        {
            IPropertyObject parentProperty = parentObject as IPropertyObject;
            if (parentProperty == null || parentProperty.MetaObject == null)
                return false;

            IEnumerable<IPropertyAccessorObject> siblinAccessorObjects =
                parentProperty.MetaObject.SubObjectGuids
                .Select(og => APEnvironment.ObjectMgr.GetMetaObjectStub(parentProperty.MetaObject.ProjectHandle, og))
                .Where(mos => typeof(IPropertyAccessorObject).IsAssignableFrom(mos.ObjectType))
                .Select(mos => APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object as IPropertyAccessorObject)
                .Where(pao => pao != null);
            if (_bGet)
            {
                // Note that the accessor itself, if already a child, counts as a sibling here.
                if (siblinAccessorObjects
                    .Any(pao => pao.IsGetAccessor))
                    return false;
            }
            else
            {
                if (siblinAccessorObjects
                    .Any(pao => !pao.IsGetAccessor))
                    return false;
            }

            IEnumerable<IInterfacePropertyAccessorObject> siblingInterfaceAccesordObjects =
                parentProperty.MetaObject.SubObjectGuids
                .Select(og => APEnvironment.ObjectMgr.GetMetaObjectStub(parentProperty.MetaObject.ProjectHandle, og))
                .Where(mos => typeof(IInterfacePropertyAccessorObject).IsAssignableFrom(mos.ObjectType))
                .Select(mos => APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object as IInterfacePropertyAccessorObject)
                .Where(pao => pao != null);
            if (_bGet)
            {
                if (siblingInterfaceAccesordObjects
                    .Any(pao => pao.IsGetAccessor))
                    return false;
            }
            else
            {
                if (siblingInterfaceAccesordObjects
                    .Any(pao => !pao.IsGetAccessor))
                    return false;
            }

            return true;
        }

        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            return 0;
        }

        /// <summary>
        /// Updates the implementation object
        /// </summary>
        protected void UpdateImplementation()
        {
            if (Implementation != null)
                Implementation.OwnerObject = this;
        }


        public SearchableTextBlock[] GetSearchableTextBlocks()
        {
            IFindReplace findReplaceInterface = Interface as IFindReplace;
            IFindReplace findReplaceImplementation = Implementation as IFindReplace;
            ArrayList tmpSearchableTextBlocks = new ArrayList();

            if (findReplaceInterface != null)
            {
                SearchableTextBlock[] itmpSearchableTextBlocks = findReplaceInterface.GetSearchableTextBlocks();
                if (itmpSearchableTextBlocks != null)
                    tmpSearchableTextBlocks.AddRange(itmpSearchableTextBlocks);
            }
            if (findReplaceImplementation != null)
            {
                SearchableTextBlock[] itmpSearchableTextBlocks = findReplaceImplementation.GetSearchableTextBlocks();
                if (itmpSearchableTextBlocks != null)
                    tmpSearchableTextBlocks.AddRange(itmpSearchableTextBlocks);
            }
            SearchableTextBlock[] searchableTextBlocks = new SearchableTextBlock[tmpSearchableTextBlocks.Count];
            tmpSearchableTextBlocks.CopyTo(searchableTextBlocks);
            return searchableTextBlocks;
        }

        /// <summary>
        /// Prefers the direct interface and falls back to the generic XML call; an object offering
        /// neither yields null.
        /// </summary>
        private static SearchableTextBlock[] GetSearchableTextBlocks(object o, long nPosition, int nLength)
        {
            SearchableTextBlock[] searchableTextBlocks = null;

            if (o != null && o is IFindReplace2)
            {
                searchableTextBlocks = ((IFindReplace2)o).GetSearchableTextBlocks(nPosition, nLength);
            }
            else if (o != null && o is IGenericInterfaceExtensionProvider && ((IGenericInterfaceExtensionProvider)o).IsFunctionAvailable("GetSearchableTextBlocks"))
            {
                XmlDocument inVariables = new XmlDocument();
                inVariables.AppendChild(inVariables.CreateElement("Input"));
                inVariables.DocumentElement.AppendChild(inVariables.CreateElement("nPosition"));
                inVariables.DocumentElement["nPosition"].InnerText = nPosition.ToString();
                inVariables.DocumentElement.AppendChild(inVariables.CreateElement("nLength"));
                inVariables.DocumentElement["nLength"].InnerText = nLength.ToString();

                XmlDocument outVariables = ((IGenericInterfaceExtensionProvider)o).CallFunction("GetSearchableTextBlocks", inVariables);
                List<SearchableTextBlock> tmpSearchableTextBlocks = new List<SearchableTextBlock>();

                foreach (XmlNode node in outVariables.DocumentElement.ChildNodes)
                {
                    if (node is XmlElement && node.Name == "SearchableTextBlock")
                    {
                        SearchableTextBlock searchableTextBlock = new SearchableTextBlock();
                        // Missing Text or position lists stay null, mirroring CallFunction, which
                        // omits null members when writing.
                        searchableTextBlock.Text = ((XmlElement)node)["Text"] != null ? ((XmlElement)node)["Text"].InnerText : null;

                        if (((XmlElement)node)["PositionIds"] != null)
                        {
                            List<long> positionIds = new List<long>();
                            foreach (XmlNode subNode in ((XmlElement)node)["PositionIds"].ChildNodes)
                            {
                                long positionId;
                                // Entries that are not PositionId elements or do not parse as
                                // numbers are dropped silently.
                                if (subNode is XmlElement && subNode.Name == "PositionId"
                                    && long.TryParse(((XmlElement)subNode).InnerText, out positionId))
                                {
                                    positionIds.Add(positionId);
                                }
                            }
                            searchableTextBlock.PositionIds = positionIds.ToArray();
                        }
                        else
                        {
                            searchableTextBlock.PositionIds = null;
                        }

                        if (((XmlElement)node)["PositionOffsets"] != null)
                        {
                            List<int> positionOffsets = new List<int>();
                            foreach (XmlNode subNode in ((XmlElement)node)["PositionOffsets"].ChildNodes)
                            {
                                int positionOffset;
                                if (subNode is XmlElement && subNode.Name == "PositionOffset"
                                    && int.TryParse(((XmlElement)subNode).InnerText, out positionOffset))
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
                        tmpSearchableTextBlocks.Add(searchableTextBlock);
                    }
                }

                searchableTextBlocks = tmpSearchableTextBlocks.ToArray();
            }

            return searchableTextBlocks;
        }

        /// <summary>
        /// This function returns searchable text blocks contained in this object. A searchable
        /// text block holds a text and a set of position IDs or position offsets where this
        /// texts occurs.
        /// </summary>
        /// <param name="nPosition">The starting position, where the next search should start</param>
        /// <param name="nLength">The length of the element, where the next search should be performed</param>
        /// <returns>The searchable text blocks contained in this object</returns>
        public SearchableTextBlock[] GetSearchableTextBlocks(long nPosition, int nLength)
        {
            List<SearchableTextBlock> tmpSearchableTextBlocks = new List<SearchableTextBlock>();

            // If either part cannot supply blocks, the whole result is null rather than partial,
            // so callers can tell the search is not supported.
            if (Interface != null)
            {
                SearchableTextBlock[] itmpSearchableTextBlocks = GetSearchableTextBlocks(Interface, nPosition, nLength);
                if (itmpSearchableTextBlocks != null)
                    tmpSearchableTextBlocks.AddRange(itmpSearchableTextBlocks);
                else
                    return null;
            }
            if (Implementation != null)
            {
                SearchableTextBlock[] itmpSearchableTextBlocks = GetSearchableTextBlocks(Implementation, nPosition, nLength);
                if (itmpSearchableTextBlocks != null)
                    tmpSearchableTextBlocks.AddRange(itmpSearchableTextBlocks);
                else
                    return null;
            }
            return tmpSearchableTextBlocks.ToArray();
        }

        /// <summary>
        /// This function replaces a part of the object
        /// </summary>
        /// <param name="nPosition">
        /// The position id or the position offset of a searchable text block.
        /// Must match the Replace parameter provided.
        /// </param>
        /// <param name="nLength">
        /// Lenth of the replacement. Must match the length of the current element!
        /// </param>
        /// <param name="stReplacement">
        /// The replacement text
        /// </param>
        public void Replace(long nPosition, int nLength, string stReplacement)
        {
            IFindReplace findReplaceInterface = Interface as IFindReplace;
            IFindReplace findReplaceImplementation = Implementation as IFindReplace;

            // The same position and length go to both parts; each part is expected to ignore
            // positions it does not own.
            if (findReplaceInterface != null)
                findReplaceInterface.Replace(nPosition, nLength, stReplacement);
            if (findReplaceImplementation != null)
                findReplaceImplementation.Replace(nPosition, nLength, stReplacement);
        }

        #region IGenericInterfaceExtensionProvider Members

        /// <summary>
        /// Raises an event that is defined in the extension APIs XML file.
        /// </summary>
        /// <param name="stEvent">Event name</param>
        /// <param name="eventData">XML document containing data send along with the event</param>
        public void RaiseEvent(string stEvent, XmlDocument eventData)
        {
            // Without an extension provider from the environment, the event methods throw instead
            // of silently doing nothing.
            if (_baseGenericInterfaceExtensionProvider != null)
                _baseGenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
            else
                throw new NotImplementedException();
        }

        /// <summary>
        /// Attaches the given delegate to the given event 
        /// </summary>
        /// <remarks>
        /// Attaches the given delegate/callback to the event which is defined in the extension APIs XML file
        /// </remarks>
        /// <param name="stEvent">Event name</param>
        /// <param name="callback">Delegate</param>
        public void AttachToEvent(string stEvent, GenericEventDelegate callback)
        {
            if (_baseGenericInterfaceExtensionProvider != null)
                _baseGenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
            else
                throw new NotImplementedException();
        }

        /// <summary>
        /// Detaches the delegate from the given event
        /// </summary>
        /// <param name="stEvent">Event name</param>
        /// <param name="callback">Delegate</param>
        public void DetachFromEvent(string stEvent, GenericEventDelegate callback)
        {
            if (_baseGenericInterfaceExtensionProvider != null)
                _baseGenericInterfaceExtensionProvider.DetachFromEvent(stEvent, callback);
            else
                throw new NotImplementedException();
        }

        /// <summary>
        /// Returns true if the function with the name 'stFunctioname' is available
        /// </summary>
        /// <remarks>
        /// The IsFunctionAvailable method is implemented in every
        /// IGenericInterfaceExtensionProvider to ensure API-version-independency. If a new version
        /// of the ElreVia API is implemented, new functions may be available or a function
        /// may be renamed. We recommend always to check for a function via the
        /// IsFunctionAvailable function before accessing it via CallFunction.
        /// </remarks>
        /// <param name="stFunction">Functionname</param>
        /// <returns>
        /// True if the function is available in the API and extension.
        /// </returns>
        public bool IsFunctionAvailable(string stFunction)
        {
            // Only GetSearchableTextBlocks is offered through CallFunction; any other name is
            // reported as unavailable.
            if (stFunction == null)
                throw new ArgumentNullException("stFunction");
            else if (stFunction == "GetSearchableTextBlocks")
                return true;
            return false;
        }

        /// <summary>
        /// Calls the function with the specified name
        /// </summary>
        /// <param name="stFunction">functionname</param>
        /// <param name="functionData">XML document containing the function parameters for the function to be called</param>
        /// <returns>XML document with function parameters called by reference</returns>
        public XmlDocument CallFunction(string stFunction, XmlDocument functionData)
        {
            if (stFunction == null)
                throw new ArgumentNullException("stFunction");
            if (functionData == null)
                throw new ArgumentNullException("functionData");
            XmlDocument outVariables = new XmlDocument();
            outVariables.AppendChild(outVariables.CreateElement("Output"));

            // Unknown function names return an empty Output document rather than throwing.
            if (stFunction == "GetSearchableTextBlocks")
            {
                // Parse throws if nPosition or nLength is missing or malformed; callers must
                // supply both.
                long nPosition = Int64.Parse(functionData.DocumentElement["nPosition"].InnerText);
                int nLength = Int32.Parse(functionData.DocumentElement["nLength"].InnerText);
                SearchableTextBlock[] searchableTextBlocks = this.GetSearchableTextBlocks(nPosition, nLength);

                // A null result gives an empty Output element, which callers cannot tell apart
                // from no matches.
                if (searchableTextBlocks != null)
                {
                    foreach (SearchableTextBlock searchableTextBlock in searchableTextBlocks)
                    {
                        XmlElement searchableTextBlockElement = outVariables.CreateElement("SearchableTextBlock");
                        outVariables.DocumentElement.AppendChild(searchableTextBlockElement);

                        if (searchableTextBlock.Text != null)
                        {
                            XmlElement textElement = outVariables.CreateElement("Text");
                            searchableTextBlockElement.AppendChild(textElement);
                            textElement.InnerText = searchableTextBlock.Text;
                        }

                        if (searchableTextBlock.PositionIds != null)
                        {
                            XmlElement positionIDsElement = outVariables.CreateElement("PositionIds");
                            searchableTextBlockElement.AppendChild(positionIDsElement);
                            foreach (long nPositionId in searchableTextBlock.PositionIds)
                            {
                                XmlElement positionIDElement = outVariables.CreateElement("PositionId");
                                positionIDsElement.AppendChild(positionIDElement);
                                positionIDElement.InnerText = nPositionId.ToString();
                            }
                        }

                        if (searchableTextBlock.PositionOffsets != null)
                        {
                            XmlElement positionOffsetsElement = outVariables.CreateElement("PositionOffsets");
                            searchableTextBlockElement.AppendChild(positionOffsetsElement);
                            foreach (int nPositionOffset in searchableTextBlock.PositionOffsets)
                            {
                                XmlElement positionOffsetElement = outVariables.CreateElement("PositionOffset");
                                positionOffsetsElement.AppendChild(positionOffsetElement);
                                positionOffsetElement.InnerText = nPositionOffset.ToString();
                            }
                        }
                    }
                }
            }
            return outVariables;
        }

        #endregion

        #region ILanguageModelProviderWithDependencies Members

        /// <summary>
        /// This property gets an array of guids identifying objects which should be re-generated
        /// because the language model of this object has been changed. The objects are not
        /// necessarily child objects of this objects but can be any other object. For efficiency
        /// reasons this function should not require the actual language model of any of these objects. 
        /// 
        /// This property is simalar to the behaviour of <see cref="IProvideObjectsToUpdateInitially"/>,
        /// but it does not get resolved recursively. Objects that are themselves
        /// <see cref="ILanguageModelProviderWithDependencies"/> must themselves
        /// provide all dependent objects.
        /// </summary>
        public Guid[] ObjectsToUpdate
        {
            get
            {
                // Older compilers do not regenerate dependents, so no objects are reported.
                if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0))
                    return new Guid[0];

                Debug.Assert(_metaObject != null);

                /*
                 * The property accessor geneartion depends on the <parent-POU> container, 
                 * see the call of <see cref="APManager.BuildSubObjectIndependentComposite"
                 * (IMetaObject endObject, string stIlmGuidName, CompilerVersion compilerVersion, 
                 * XmlDocument defaultLanguageModel, bool bFirstLevel).
                 */
                Debug.Assert(_metaObject.ParentObjectGuid != Guid.Empty);
                IMetaObjectStub property = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
                Debug.Assert(property.ParentObjectGuid != Guid.Empty);
                // Returns the grandparent, the container that holds the property, so it is
                // regenerated whenever this accessor changes.
                return new Guid[] { property.ParentObjectGuid };
            }
        }

        #endregion

        #region ISupportRefactoring Members

        /// <summary>
        /// Returns true, if this object supports the given <paramref name="operation"/>.
        /// </summary>
        /// <remarks>
        /// The property accessor object supports the interface assigned and its implementation.
        /// </remarks>
        /// <param name="operation">Holds the operation to check support for.</param>
        /// <returns></returns>
        public bool Supports(Type operation)
        {
            // The interface is always included; the implementation only when set, so refactoring
            // support never sees a null part.
            if (Implementation == null)
                return PropertyObject.RefactoringHelper.CheckRefactoringSupportForEmbeddedObjects(operation,
                    new IEmbeddedObject[] { Interface });
            else
                return PropertyObject.RefactoringHelper.CheckRefactoringSupportForEmbeddedObjects(operation,
                    new IEmbeddedObject[] { Interface, Implementation });
        }

        /// <summary>
        /// <list type="bullet">
        /// <item><description>
        /// Calls the <see cref="IRefactoringExecutionPerformer"/> interface of the interface assigned
        /// and the implementation of this object. 
        /// </description></item>
        /// <item><description>
        /// MergeSymbols feature: Prepares (possible) 
        /// <see cref="ICrossReference.AssociatedText"/>'s by redirecting the <paramref name="refactoringEvent.AccessReferences"/>
        /// </description></item>
        /// </list>
        /// </summary>
        /// <param name="refactoringEvent">Holds the refactoring operationand the new names.</param>
        /// <param name="crossReferences"></param>
        /// <returns>
        /// The value returned by the  <see cref="IRefactoringExecutionPerformer"/> interface of the 
        /// assigned interface and its its implementation.</returns>
        public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences)
        {
            // Same part list as Supports, so an operation is performed on exactly the parts that
            // were checked.
            if (Implementation == null)
                return PropertyObject.RefactoringHelper.PerformRefactoringForEmbeddedObjects(refactoringEvent, crossReferences,
                    new IEmbeddedObject[] { Interface });
            else
                return PropertyObject.RefactoringHelper.PerformRefactoringForEmbeddedObjects(refactoringEvent, crossReferences,
                    new IEmbeddedObject[] { Interface, Implementation });
        }

        #endregion
    }
}
