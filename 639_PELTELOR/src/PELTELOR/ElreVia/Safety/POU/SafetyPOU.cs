/*
 * Defines three safety POU object kinds that differ only in their code level, plus the factories
 * that build them from a wizard page or from a batch argument array. The external kind also
 * produces its own binary code image and its own language model XML. Code generation writes the
 * meta info, then the meta string table, marks where content starts, and then writes the content
 * string table, value table and declaration table before the content CRC and overall length. The
 * basic and extended factories share AbstractSafetyPOUObjectFactory: each subclass stores a fresh
 * object in _safetyPOU, and then the base Create fills it. For both factory families,
 * CreateBatchArgumentsFromWizardPage writes its array in the same index order that
 * Create(string[]) and AssignBatchArgumentsToWizardPage read it.
 */
using System;
using System.Collections.Generic;

using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Xml;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.OnlineCommon;
using PELTELOR.ElreVia.CompilerInterface;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.NVLObject;
using PELTELOR.ElreVia.Safety.VarDecl;
using PELTELOR.ElreVia.Safety.NWLImplementation;
using PELTELOR.ElreVia.SafetyEditor.CodeFormat;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.Safety.Test;
using PELTELOR.ElreVia.NWLInterfaceList.Model;

namespace PELTELOR.ElreVia.Safety.POU {
    /// <summary>
    /// Basic-level POU; all of its behaviour comes from AbstractSafetyPOUObject, constructed with
    /// SafetyCodeLevel.Basic.
    /// </summary>
    [TypeGuid("{262C16AD-4AB7-401a-BCC3-153978DF921E}"), StorageVersion("3.4.4.70")]
    public class SafetyBasicPOUObject : AbstractSafetyPOUObject {

        public SafetyBasicPOUObject() : base(SafetyCodeLevel.Basic) {
        }
    }

    /// <summary>
    /// Extended-level POU; identical to the basic one except for the code level handed to the base
    /// constructor.
    /// </summary>
    [TypeGuid("{798A495B-0FCC-4a5e-B03F-8EEA9279FE3F}"), StorageVersion("3.4.4.70")]
    public class SafetyExtendedPOUObject : AbstractSafetyPOUObject {

        public SafetyExtendedPOUObject() : base(SafetyCodeLevel.Extended) {
        }
    }

    /// <summary>
    /// External-level POU that overrides code generation and language model export, and that may
    /// only exist without a parent object.
    /// </summary>
    [TypeGuid("{9A8EB23B-0D19-4712-AFBE-32608F21F732}"), StorageVersion("3.4.4.70")]
    public class SafetyExternalPOUObject : AbstractSafetyPOUObject {

        public SafetyExternalPOUObject() :
            base(SafetyCodeLevel.External) {
            // Every external POU gets the function block meta type at construction, before any
            // wizard or batch values are applied by its factory.
            _objectMetaInfo.Type = CodeFormatObjectType.FunctionBlock;
        }

        #region code gen

        /// <summary>
        /// Returns the code bytes and, as side effects, sets _idTableCode,
        /// _checkerDeclIdToLineNumber, ContentCRC and OverallCRC, so those members reflect the most
        /// recent generation run.
        /// </summary>
        public override byte[] GenerateCodeImpl() {

            SafetyCodeWriter cwCodeWriter = new SafetyCodeWriter();

            // The cast requires _interface to be a SafetyVarDeclObject, otherwise it throws
            // InvalidCastException. Copying the entries into one list gives every table writer
            // below the same snapshot, so string ids, initial values and declarations refer to
            // identical entries.
            SafetyVarDeclObject voSafetyVarDeclInterfaceView = (SafetyVarDeclObject)_interface;
            List<ISafetyDeclarationTableEntry> lstTableEntries = new List<ISafetyDeclarationTableEntry>(voSafetyVarDeclInterfaceView.TableEntries);

            // Step 1: CRCs and Lengths of MetaInfo, MetaStringTable:
            SafetyStringTableWriter voMetaStringTableWriter = new SafetyStringTableWriter(cwCodeWriter,
                                                                                       CodeFormatSectionTags.MetaStringTable);

            //Add all meta information (FB position etc.) to meta string table
            SafetyCodeWriterHelper.AddMetaStringsToTable(ObjectMetaInfo, voMetaStringTableWriter);

            //Generate meta information code
            SafetyMetaInfoWriter voMetaInfoWriter = new SafetyMetaInfoWriter(cwCodeWriter, ObjectMetaInfo, voMetaStringTableWriter);
            // The meta info section is written before the meta string table, although its strings
            // were collected into that table just above.
            voMetaInfoWriter.WriteSection();

            // Everything written so far precedes the content mark set next.
            voMetaStringTableWriter.WriteSection();

            // Step 2: CRC and Length of Declarations:
            // (up to here (exclusive): will be used for CRC calculation of content section)
            cwCodeWriter.MarkStartOfObjectContent();

            // Step 3: StringIds and DeclIds, also references CRC and Length of ContentStringTable
            SafetyStringTableWriter voContentStringTableWriter = new SafetyStringTableWriter(cwCodeWriter,
                                                                                          CodeFormatSectionTags.ContentStringTable);
            // The content strings must be added before WriteSection, because the section is
            // written from what the table holds at that point.
            SafetyVarDeclObject.CodeAddStringsToTable(voContentStringTableWriter, lstTableEntries, true);
            voContentStringTableWriter.WriteSection();


            // Initial values go into their own table. It is written before the declaration table,
            // which is built later with this writer passed in.
            SafetyValueTableWriter voValueTableWriter = new SafetyValueTableWriter(cwCodeWriter);
            SafetyVarDeclObject.CodeAddInitialValuesToTable(voValueTableWriter, lstTableEntries);
            voValueTableWriter.WriteSection();

            // (up to here (inclusive): the above ones will be used for subsequent CRC calculations)


            SafetyCodeWriter voTempCodeWriter = new SafetyCodeWriter();
            // The declaration id table is generated into a separate, throwaway writer and kept
            // only in _idTableCode, so it never becomes part of the returned byte array.
            GenerateDeclIdTable(voTempCodeWriter);
            voTempCodeWriter.GetCodeAndReset(out _idTableCode);


            SafetyDeclarationTableWriter voDeclarationTableWriter = new SafetyDeclarationTableWriter(cwCodeWriter);
            // CodeAddDeclarations receives the string and value table writers after both sections
            // are already written, so the declarations are built against complete tables.
            SafetyVarDeclObject.CodeAddDeclarations(voContentStringTableWriter, voValueTableWriter,
                                                    voDeclarationTableWriter, lstTableEntries);

            // store UniqueId<->LineNumber mappings of that one single pou:
            _checkerDeclIdToLineNumber = voSafetyVarDeclInterfaceView.CreateIdsForAllDeclEntries(lstTableEntries.ToArray());

#region TestHelper:
            bool bManipulated = false;
            // A manipulation is attempted only when TestHelper permits a one-time manipulation;
            // the argument tells it whether _code already holds earlier generated code.
            if (TestHelper.ShouldPerformOneTimeManipulation(_code != null)) {
                if ((bool)TestHelper.DataManipulationManager.ManipulateIncomingObject(false, "GenerateCode_CorruptCode_exPOU")) {
                    // Corruption branch: the content CRC is written while DoManipulationNow is
                    // true, and the flag is cleared right afterwards so the overall length is
                    // written normally.
                    voDeclarationTableWriter.WriteSection();
                    TestHelper.DataManipulationManager.DoManipulationNow = true;
                    ContentCRC = cwCodeWriter.WriteContentCRC(); //after this call, an overall CRC error will be detected during download check
                    TestHelper.DataManipulationManager.DoManipulationNow = false;
                    cwCodeWriter.WriteOverallLength();
                    TestHelper.DataManipulationManager.OneTimeManipulationDone();
                    bManipulated = true;
                } else if ((bool)TestHelper.DataManipulationManager.ManipulateIncomingObject(false, "GenerateCode_SwitchEntries_exPOU")) {
                    // Switch branch: the content CRC and the overall length are written before the
                    // declaration table instead of after it.
                    ContentCRC = cwCodeWriter.WriteContentCRC();
                    cwCodeWriter.WriteOverallLength();
                    voDeclarationTableWriter.WriteSection();
                    TestHelper.DataManipulationManager.OneTimeManipulationDone();
                    bManipulated = true;
                } else if ((bool)TestHelper.DataManipulationManager.ManipulateIncomingObject(false, "GenerateCode_SkipEntry_exPOU")) {
                    // Skip branch: the declaration table and the content CRC are written, but
                    // WriteOverallLength is never called.
                    voDeclarationTableWriter.WriteSection();
                    ContentCRC = cwCodeWriter.WriteContentCRC();
                    TestHelper.DataManipulationManager.OneTimeManipulationDone();
                    bManipulated = true;
                }
            }

            // When no manipulation ran, the regular order applies: declaration table, then content
            // CRC, then overall length.
            if (!bManipulated) {
#endregion TestHelper:
            voDeclarationTableWriter.WriteSection();
            ContentCRC = cwCodeWriter.WriteContentCRC();
            cwCodeWriter.WriteOverallLength();
#region TestHelper:
            }
#endregion TestHelper:

            // GetCodeAndReset hands out the finished bytes and returns the overall CRC, leaving
            // the writer reset.
            OverallCRC = cwCodeWriter.GetCodeAndReset(out byte[] byCode);

            return byCode;
        }

        #endregion code gen

        #region language model
        // language model (for compiler & navigation):
        public override string GetLanguageModel() {
            // The language model needs the object's meta object for the project handle, guid and
            // name, so the method refuses to run before it is set.
            if (_metaObject == null) {
                throw new SafetyException(StringsSafety.InternalErrorOccured);
            }
            StringWriter writer = new StringWriter();
            XmlTextWriter writer2 = new XmlTextWriter(writer);
            writer2.WriteStartElement("language-model");
            // Debug.Assert only fires in debug builds; in release builds a null project throws
            // NullReferenceException on the next line.
            IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(_metaObject.ProjectHandle);
            Debug.Assert(project != null);
            if (project.Library) {
                writer2.WriteAttributeString("library-id", project.Id);
            }

            writer2.WriteStartElement("pou");
            writer2.WriteAttributeString("id", XmlConvert.ToString(_metaObject.ObjectGuid));
            writer2.WriteAttributeString("name", _metaObject.Name);
            StringBuilder builder = new StringBuilder();
            // The snippet is made of the documentation lines, then the POU type and name, then the
            // interface declarations. For example, POUType "FUNCTION_BLOCK" and name "Fb1" give
            // "...\r\nFUNCTION_BLOCK Fb1\r\n" followed by the declaration snippet.
            string declarationSnippet = BuildFBDocumentation() + "\r\n" + POUType + " " + _metaObject.Name + "\r\n";
            declarationSnippet += ((ILanguageModelSnippetProvider)Interface).GetDeclarationSnippet();
            if (declarationSnippet != null) {
                // Library projects always hide all locals, and they hide the POU itself only when
                // IsHiddenPou accepts its name.
                if (project.Library) {
                    if (IsHiddenPou(_metaObject.Name)) {
                        builder.Append("{attribute '" + CompileAttributes.ATTRIBUTE_HIDE + "'}\r\n");
                    }
                    builder.Append("{attribute '" + CompileAttributes.ATTRIBUTE_HIDE_ALL_LOCALS + "'}\r\n");
                }

                // The signature flag attribute gets a fixed value. The instance position attribute
                // joins POU type and name with a comma, for example "FUNCTION_BLOCK,Fb1".
                string attribute = string.Format("attribute '{0}' := '{1}'",
                                                 CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG,
                                                 1073741824);
                string attribInstPos = string.Format("attribute '{0}' := '{1}'", 
                                                     CommonDefinitions.ATTRIBUTE_OBJECT_INSTANCE_POSITION, 
                                                     this.POUType + "," + this.ObjectName);

                builder.Append("{" + attribute + "}\r\n");
                builder.Append("{" + attribInstPos + "}\r\n");
                builder.AppendFormat("{0}\r\n", declarationSnippet);
            }
            // The resulting XML nests interface inside pou, which carries id and name, inside
            // language-model, which carries library-id only for library projects.
            writer2.WriteElementString("interface", builder.ToString());
            writer2.WriteEndElement();
            writer2.WriteEndElement();
            writer2.Close();
            // The model is first registered with LanguageModelMgr, and then the provider's text is
            // returned to the caller.
            TempLanguageModelProvider provider = new TempLanguageModelProvider(writer.ToString());
            APEnvironment.LanguageModelMgr.PutLanguageModel(provider, false);
            return provider.GetLanguageModel();
        }

        private string BuildFBDocumentation() {
            // ContentCRC is whatever the last GenerateCodeImpl run stored, so the documented CRC
            // follows the most recent code generation.
            string sa = "/// Safety CRC: " + ObjectsCommon.ConvertCrcToHex(ContentCRC) + "<br/>\r\n\r\n";
            string sb = "/// Version: " + ObjectVersion + "<br/>\r\n\r\n";
            // Line feeds become <br/> and carriage returns are then dropped. For example, comment
            // "a\r\nb" becomes "/// a<br/>b".
            string sc = "/// " + ObjectComment.Replace("\n", "<br/>");
            sc = sc.Replace("\r", "");
            string declarationDocumentation = sa + sb + sc;
            return declarationDocumentation;
        }
        #endregion language model

        #region ElreVia-specific implementation


        /// <summary>
        /// Returns true only when there is no parent object.
        /// </summary>
        public override bool AcceptsParentObject(IObject parentObject) {
            return (parentObject == null);
        }

        public override int CheckRelationships(IObject parentObject, IObject[] childObjects) {
            // Returns 0 for no parent and -1 for any parent; the child objects are not inspected.
            return (parentObject == null) ? 0 : -1;
        }

        public override bool CheckName(string stName) {
            // A name is accepted only if the checker service treats it as a safety identifier; the
            // true flag is passed through unchanged.
            return SafetyInstances.CheckerService.IsSafetyIdentifier(stName, true);
        }
        #endregion ElreVia-specific implementation
    }

    #region Object Factories

    //SafetyPOU object Factory base class (to avoid duplicate code)
    public abstract class AbstractSafetyPOUObjectFactory : IObjectFactory2 {

        public abstract string Name { get; }
        public abstract string Description { get; }
        public abstract Type ObjectType { get; }

        #region member stuff
        /// <summary>
        /// The wizard page is created once in the constructor and shared by every Create call of
        /// this factory instance.
        /// </summary>
        public virtual Control WizardPage {
            get { return _wizardPage; }
        }
        public virtual Control ObjectNameControl {
            get { return _wizardPage.ObjectNameControl; }
        }

        public virtual string ObjectBaseName {
            get { return StringsSafety.POUObjectDefaultName; }
        }

        public virtual Icon SmallIcon {
            get { return APEnvironment.SafetyColors.Icons.SafetyIconNWL; }
        }

        public virtual Icon LargeIcon {
            get { return APEnvironment.SafetyColors.Icons.SafetyIconPouLarge; }
        }

        [SuppressMessage("AP.Naming", "AvoidReservedWords")]
        public virtual Guid Namespace {
            get { return AbstractSafetyObject.NamespaceGuid; }
        }

        private SafetyPOUWizardPage _wizardPage;
        #endregion member stuff

        [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
        protected AbstractSafetyPOUObject _safetyPOU = null;
        public AbstractSafetyPOUObjectFactory() {
            // Only SafetyBasicPOUObjectFactory gets the Basic wizard page; every other subclass
            // gets Extended.
            SafetyCodeLevel codeLevel = (this is SafetyBasicPOUObjectFactory ?
                                         SafetyCodeLevel.Basic :
                                         SafetyCodeLevel.Extended);
            _wizardPage = new SafetyPOUWizardPage(codeLevel);
        }

        /// <summary>
        /// Copies comment, POU type, name and usage from the wizard page into _safetyPOU, then adds
        /// one empty network to the implementation.
        /// </summary>
        public virtual IObject Create() {
            if (_safetyPOU == null) {
                return null;
            }

            _safetyPOU.ObjectComment = _wizardPage.Comment;
            _safetyPOU.POUType = _wizardPage.POUType;
            _safetyPOU.ObjectName = _wizardPage.ObjectNameControl.Text;
            // A PROGRAM is always call-once and ignores the CallOnce box. The comparison is
            // ordinal, so "program" in lower case does not match.
            if ("PROGRAM" == _safetyPOU.POUType) {
                _safetyPOU.Usage = SafetyUseage.Callonce;
            } else {
                _safetyPOU.Usage = _wizardPage.CallOnce ? SafetyUseage.Callonce : SafetyUseage.Unlimited;
            }
            // add the first network reminder comment at position 0,0
            ((SafetyNWLImplementationObject)_safetyPOU.Implementation).AppendNetwork(new Network()); // no network renumbering necessary.
            return _safetyPOU;
        }

        /// <summary>
        /// Expects name, comment, POU type and usage at indexes 0 to 3. Index 3 is read only for
        /// types other than PROGRAM, and a shorter array throws IndexOutOfRangeException.
        /// </summary>
        public virtual IObject Create(string[] stBatchArguments) {

            if (_safetyPOU == null) {
                return null;
            }

            _safetyPOU.ObjectName = stBatchArguments[0];
            _safetyPOU.ObjectComment = stBatchArguments[1];
            _safetyPOU.POUType = stBatchArguments[2];
            if ("PROGRAM" == _safetyPOU.POUType) {
                _safetyPOU.Usage = SafetyUseage.Callonce;
            } else {
                _safetyPOU.Usage = ObjectMetaInfo.StringToUseage(stBatchArguments[3]);
            }
            // add the first network reminder comment at position 0,0
            ((SafetyNWLImplementationObject)_safetyPOU.Implementation).AppendNetwork(new Network()); // no network renumbering necessary.
            return _safetyPOU;
        }

        public virtual void ObjectCreated(int nProjectHandle, Guid guidObject) { }

        public virtual bool AcceptsParentObject(IObject parentObject) {
            // The parent must be non-null and must implement ISafetyApplicationObject, checked by
            // the interface's full name.
            return ((parentObject != null) && ReflectionHelper.CheckImplementsInterface(parentObject, typeof(ISafetyApplicationObject).FullName));
        }

        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public virtual Type[] EmbeddedObjectTypes {
            // Each get returns a new array, so callers cannot change the type list that other
            // callers see.
            get { return new Type[] { typeof(ISafetyVarDeclObject), 
                                      typeof(ISafetyImplementationObject)}; }
        }

        #region batch handling

        /// <summary>
        /// Create a batch argument array from an wizard page
        /// </summary>
        /// <param name="wizardPage">The wizard page</param>
        /// <returns>The array with the batch arguments</returns>
        public string[] CreateBatchArgumentsFromWizardPage(Control wizardPage) {
            SafetyPOUWizardPage objSafetyPouWizardPage = (SafetyPOUWizardPage)wizardPage;
            // The second usage flag is always false here, because these wizard pages only offer
            // CallOnce.
            string useagePropsOnly = ObjectMetaInfo.UseagePropertiesToString(objSafetyPouWizardPage.CallOnce, false);
            string[] stsArgument = new string[] { objSafetyPouWizardPage.ObjectNameControl.Text,
                                                  objSafetyPouWizardPage.Comment,
                                                  objSafetyPouWizardPage.POUType,
                                                  useagePropsOnly};
            return stsArgument;
        }

        /// <summary>
        /// Assign an batch argument array to an wizard page
        /// </summary>
        /// <param name="wizardPage">The wizard page</param>
        /// <param name="stsArguments">The array with the batch arguments</param>
        public void AssignBatchArgumentsToWizardPage(Control wizardPage, string[] stsArguments) {
            SafetyPOUWizardPage objSafetyPouWizardPage = (SafetyPOUWizardPage)wizardPage;
            objSafetyPouWizardPage.ObjectNameControl.Text = stsArguments[0];
            objSafetyPouWizardPage.Comment = stsArguments[1];
            objSafetyPouWizardPage.POUType = stsArguments[2];
            // The second flag from the usage string is parsed but discarded, since this wizard
            // page has no place for it.
            bool isCallOnce, useless;
            ObjectMetaInfo.UseageStringToProperties(stsArguments[3], out isCallOnce, out useless);
            objSafetyPouWizardPage.CallOnce = isCallOnce;
        }

        /// <summary>
        /// Called from the batch processor after the object has been created from the batch run.
        /// </summary>
        public void ObjectCreated(int nProjectHandle, Guid guidObject, string[] stsArguments) {
        }
        #endregion batch handling
    }

    //SafetyPOU object Factory (Basic type)
    [TypeGuid("{C82696DA-FDDF-49ff-ABC2-646594C6816C}"), StorageVersion("3.4.4.70")]
    public class SafetyBasicPOUObjectFactory : AbstractSafetyPOUObjectFactory {

        #region member stuff
        public override string Name {
            get {
                return StringsSafety.POUBasicTypeName;
            }
        }

        public override string Description {
            get {
                return StringsSafety.POUBasicDescription;
            }
        }

        public override Type ObjectType {
            get {
                return typeof(SafetyBasicPOUObject);
            }
        }

        #endregion member stuff
        public SafetyBasicPOUObjectFactory()
            : base() {
        }

        public override IObject Create() {
            // A new object per call, so repeated Create calls never return the same instance.
            _safetyPOU = new SafetyBasicPOUObject();
            return base.Create();
        }

        public override IObject Create(string[] stBatchArguments) {
            _safetyPOU = new SafetyBasicPOUObject();
            return base.Create(stBatchArguments);
        }
    }

    //SafetyPOU object Factory (Extended type)
    [TypeGuid("{6DD66894-7095-4759-BD1B-E802A3285FCD}"), StorageVersion("3.4.4.70")]
    public class SafetyExtendedPOUObjectFactory : AbstractSafetyPOUObjectFactory {

        #region member stuff
        public override string Name {
            get {
                return StringsSafety.POUExtendedTypeName;
            }
        }

        public override string Description {
            get {
                return StringsSafety.POUExtendedDescription;
            }
        }

        public override Type ObjectType {
            get {
                return typeof(SafetyExtendedPOUObject);
            }
        }
        #endregion member stuff

        public SafetyExtendedPOUObjectFactory()
            : base() {
        }

        public override IObject Create() {
            // Same pattern as the basic factory, with the extended object type.
            _safetyPOU = new SafetyExtendedPOUObject();
            return base.Create();
        }

        public override IObject Create(string[] stBatchArguments) {
            _safetyPOU = new SafetyExtendedPOUObject();
            return base.Create(stBatchArguments);
        }
    }

    //External POU object factory
    [TypeGuid("{6B46ABB1-48AC-4b9e-9B95-3EB8CEE3C378}"), StorageVersion("3.4.4.70")]
    public class SafetyExternalPOUObjectFactory : IObjectFactory2 {

        #region member stuff
        public virtual Control WizardPage {
            get { return _wizardPage; }
        }
        public virtual Control ObjectNameControl {
            get { return _wizardPage.ObjectNameControl; }
        }

        public virtual string ObjectBaseName {
            get { return StringsSafety.POUObjectDefaultName; }
        }

        public virtual Icon SmallIcon {
            get { return APEnvironment.SafetyColors.Icons.SafetyIconNWL; }
        }

        public virtual Icon LargeIcon {
            get { return APEnvironment.SafetyColors.Icons.SafetyIconPouLarge; }
        }

        [SuppressMessage("AP.Naming", "AvoidReservedWords")]
        public virtual Guid Namespace {
            get { return AbstractSafetyObject.NamespaceGuid; }
        }
        public string Name {
            get { return StringsSafety.POUExternalTypeName; }
        }

        public string Description {
            get { return StringsSafety.POUExternalDescription; }
        }

        public Type ObjectType {
            get { return typeof(SafetyExternalPOUObject); }
        }

        private SafetyExternalPOUWizardPage _wizardPage;
        #endregion member stuff

        public SafetyExternalPOUObjectFactory() {
            _wizardPage = new SafetyExternalPOUWizardPage();
        }

        /// <summary>
        /// Usage defaults to Unlimited. CallOnce takes priority over SysInterface, so with both
        /// boxes checked the result is Callonce, not Ioapi.
        /// </summary>
        public IObject Create() {
            SafetyExternalPOUObject newObject = new SafetyExternalPOUObject();

            //Assign POU-Editor-Wizard settings
            newObject.ObjectComment = _wizardPage.Comment;
            newObject.ObjectName = _wizardPage.ObjectNameControl.Text;
            newObject.Usage = SafetyUseage.Unlimited;
            if (_wizardPage.CallOnce) {
                newObject.Usage = SafetyUseage.Callonce;
            }
            else if (_wizardPage.SysInterface) {
                newObject.Usage = SafetyUseage.Ioapi;
            }
            // The change is committed with the declaration object type only after all fields have
            // been set.
            SafetyPOUEditor.DoCommitObjectChange(newObject, typeof(ISafetyVarDeclObject));
            return newObject;
        }

        /// <summary>
        /// Matches SafetyExternalPOUObject.AcceptsParentObject: creation is allowed only without a
        /// parent.
        /// </summary>
        public bool AcceptsParentObject(IObject parentObject) {
            return (parentObject == null);
        }

        public void ObjectCreated(int nProjectHandle, Guid guidObject) { }

        #region batch handling
        /// <summary>
        /// Expects name, comment and usage at indexes 0 to 2; there is no POU type entry for
        /// external POUs.
        /// </summary>
        public IObject Create(string[] stBatchArguments) {
            SafetyExternalPOUObject newObject = new SafetyExternalPOUObject();

            //Assign POU-Editor-Wizard settings
            newObject.ObjectName = stBatchArguments[0];
            newObject.ObjectComment = stBatchArguments[1];
            // The usage string alone decides Usage here, with no CallOnce-over-SysInterface
            // priority step as in the wizard Create.
            newObject.Usage = ObjectMetaInfo.StringToUseage(stBatchArguments[2]);
            SafetyPOUEditor.DoCommitObjectChange(newObject, typeof(ISafetyVarDeclObject));

            return newObject;
        }

        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public Type[] EmbeddedObjectTypes {
            get { return new Type[] { typeof(ISafetyVarDeclObject), 
                                      typeof(ISafetyImplementationObject) }; }
        }

        /// <summary>
        /// Create a batch argument array from an wizard page
        /// </summary>
        /// <param name="wizardPage">The wizard page</param>
        /// <returns>The array with the batch arguments</returns>
        public string[] CreateBatchArgumentsFromWizardPage(Control wizardPage) {
            SafetyExternalPOUWizardPage objSafetyPouWizardPage = (SafetyExternalPOUWizardPage)wizardPage;
            // Both flags are encoded, unlike the abstract factory, so the system interface choice
            // survives a batch round trip.
            string useagePropsOnly = ObjectMetaInfo.UseagePropertiesToString(objSafetyPouWizardPage.CallOnce, objSafetyPouWizardPage.SysInterface);
            string[] stsArgument = new string[] { objSafetyPouWizardPage.ObjectNameControl.Text,
                                                  objSafetyPouWizardPage.Comment,
                                                  useagePropsOnly
                                                };
            return stsArgument;
        }

        /// <summary>
        /// Assign an batch argument array to an wizard page
        /// </summary>
        /// <param name="wizardPage">The wizard page</param>
        /// <param name="stsArguments">The array with the batch arguments</param>
        public void AssignBatchArgumentsToWizardPage(Control wizardPage, string[] stsArguments) {
            SafetyExternalPOUWizardPage objSafetyPouWizardPage = (SafetyExternalPOUWizardPage)wizardPage;
            objSafetyPouWizardPage.ObjectNameControl.Text = stsArguments[0];
            objSafetyPouWizardPage.Comment = stsArguments[1];
            // Both decoded flags are written back to the page, restoring the state that
            // CreateBatchArgumentsFromWizardPage encoded.
            ObjectMetaInfo.UseageStringToProperties(stsArguments[2], out bool isCallOnce, out bool isSysInterface);
            objSafetyPouWizardPage.CallOnce = isCallOnce;
            objSafetyPouWizardPage.SysInterface = isSysInterface;
        }

        /// <summary>
        /// Called from the batch processor after the object has been created from the batch run.
        /// </summary>
        public void ObjectCreated(int nProjectHandle, Guid guidObject, string[] stsArguments) {
        }
        #endregion batch handling
    }
    #endregion Object Factories
}
