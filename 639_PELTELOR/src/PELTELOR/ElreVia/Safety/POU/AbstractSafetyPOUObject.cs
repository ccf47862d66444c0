using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.SafetyChecker.CodeChecker;
using PELTELOR.ElreVia.Safety.VarDecl;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Safety.NWLImplementation;
using PELTELOR.ElreVia.SafetyEditor.CodeFormat;
using PELTELOR.ElreVia.Safety.Test;

namespace PELTELOR.ElreVia.Safety.POU
{

    /// <summary>
    /// 	Base class for all Safety POU objects
    /// </summary>
    public abstract class AbstractSafetyPOUObject : AbstractSafetyUserCodeObject, ISafetyPOUObject
    {
        /// <summary>
        /// byte array containing code delivery of pou object.
        /// </summary>
        [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
        protected byte[] _code;

        /// <summary>
        /// byte array containing code delivery of id table.
        /// </summary>
        [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
        protected byte[] _idTableCode;

        /// <summary>
        /// List of references to other objects.
        /// </summary>
        [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
        protected List<ObjectMetaInfo> _refObjIdents;

        /// <summary>
        /// IMO references
        /// </summary>
        [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
        protected LMObjectIDs _extObjRef;

        /// <summary>
        /// The variable declaration object.
        /// </summary>
        [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
        protected ISafetyVarDeclObject _interface;

        /// <summary>
        /// object storing the nwl networks
        /// </summary>
        [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
        protected ISafetyNWLImplementationObject _implementation;

        [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
        protected CodeClass _codeclassProg;

        [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
        protected CodeClass _codeclassFb;

        private bool _bCanBuildObject = false;

        /// <summary>
        /// table with the unique ids as keys and the line numbers in the program display as values
        /// </summary>
        [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
        protected Hashtable _htUniqueIdToLineNumber = new Hashtable();

        /// <summary>
        /// table of pairs Id and line number
        /// </summary>
        [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
        [DefaultSerialization("DeclIdsHashtable")]
        [StorageVersion("3.4.4.70")]
        [DefaultDuplication(DuplicationMethod.UseClone)]
        protected Hashtable _checkerDeclIdToLineNumber = new Hashtable();

        /// <summary>
        /// dict of pairs CheckerElementId and IMO element Id
        /// </summary>
        [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
        protected Dictionary<int, int> _checkerOffsetToElemId = new Dictionary<int, int>();


        /// <summary>
        /// Create an instance of <code>AbstractSafetyPOUObject</code>.
        /// </summary>
        /// <param name="level">The level of the Pou: basic or extended</param>
        public AbstractSafetyPOUObject(SafetyCodeLevel level)
        {
            //
            // init metaobject
            //
            _objectMetaInfo.Type = CodeFormatObjectType.Program;
            _objectMetaInfo.Level = level;

            //
            // init interface object
            //
            this.Interface = new SafetyVarDeclObject(this);

            //
            // init implementation object 
            //             
            Implementation = new SafetyNWLImplementationObject();

            //
            // init SNCheckerHelper        
            //
            _refObjIdents = new List<ObjectMetaInfo>();
            _extObjRef = new LMObjectIDs();

            //
            // Determine _codeclassProg and _codeclassFb
            //
            switch (level)
            {
                case SafetyCodeLevel.Basic:
                    _codeclassProg = CodeClass.BasicProg;
                    _codeclassFb = CodeClass.BasicFb;
                    break;

                case SafetyCodeLevel.Extended:
                    _codeclassProg = CodeClass.ExtendedProg;
                    _codeclassFb = CodeClass.ExtendedFb;
                    break;

                case SafetyCodeLevel.External:
                    _codeclassProg = CodeClass.External;
                    _codeclassFb = CodeClass.External;
                    break;

                default:
                    _codeclassProg = CodeClass.BasicProg;
                    _codeclassFb = CodeClass.BasicFb;
                    break;
            }
        }

        /// <summary>
        /// Gets the code class of the pou.
        /// </summary>
        /// <value>Code class of this pou.</value>
        internal override CodeClass CodeClass
        {
            get
            {
                if (CodeFormatObjectType.Program == this.ObjectMetaInfo.Type)
                {
                    return _codeclassProg;
                }
                else
                {
                    return _codeclassFb;
                }
            }
        }

        /// <summary>
        /// method executed after cloning
        /// </summary>
        public override void AfterClone()
        {
            // set references
            _interface.OwnerObject = this;
            UpdateImplementation();
        }

        /// <summary>
        /// method executed after deserialization
        /// </summary>
        public override void AfterDeserialize()
        {
            // set references
            _interface.OwnerObject = this;
            UpdateImplementation();
        }

        #region ISafetyPOUObject Members

        /// <summary>
        /// implementation object
        /// </summary>
        public virtual ISafetyImplementationObject Implementation
        {
            get { return _implementation; }
            set
            {
                _implementation = (ISafetyNWLImplementationObject)value;
                _implementation.OwnerObject = this;
                UpdateImplementation();
            }
        }

        /// <summary>
        /// interface object
        /// </summary>
        [SuppressMessage("AP.Naming", "AvoidReservedWords")]
        public override ISafetyVarDeclObject Interface
        {
            get { return _interface; }
            set
            {
                _interface = value;
                _interface.OwnerObject = this;
            }
        }

        /// <summary>
        /// Gets or sets the type to the POU.
        /// </summary>
        /// <summary xml:lang="de-DE">
        /// Typ des POUs abfragen und setzen.
        /// </summary>
        public virtual string POUType
        {
            get { return ObjectMetaInfo.TypeToString(_objectMetaInfo.Type); }
            set { _objectMetaInfo.Type = ObjectMetaInfo.StringToType(value); }
        }

        /// <summary>
        /// Gets or sets the level to the POU.
        /// </summary>
        /// <summary xml:lang="de-DE">
        /// Level des POUs abfragen und setzen.
        /// </summary>
        public virtual string POULevel
        {
            get { return ObjectMetaInfo.LevelToString(_objectMetaInfo.Level); }
            set { _objectMetaInfo.Level = ObjectMetaInfo.StringToLevel(value); }
        }

        /// <summary>
        /// Gets or sets the usage of the POU.
        /// </summary>
        public virtual string Useage
        {
            get { return ObjectMetaInfo.UseageToString(_objectMetaInfo.Useage); }
            set { _objectMetaInfo.Useage = ObjectMetaInfo.StringToUseage(value); }
        }

        /// <summary>
        /// Gets or sets the usage of the POU.
        /// </summary>
        public virtual SafetyUseage Usage
        {
            get { return _objectMetaInfo.Useage; }
            set { _objectMetaInfo.Useage = value; }
        }

        [DefaultSerialization("SafetyPOUCode")]
        [StorageVersion("3.4.4.70")]
        [DefaultDuplication(DuplicationMethod.UseClone)]
        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public override byte[] Code
        {
            get { return _code; }
            set
            {
                _code = value;
                // The first Code or IDTableCode assignment only arms the flag; every later
                // assignment of either rebuilds the whole object, discarding the current interface
                // and networks.
                if (_bCanBuildObject)
                {
                    BuildObjectFromCode();
                }
                else
                {
                    _bCanBuildObject = true;
                }
            }
        }

        /// <summary>
        /// Code of the id table
        /// </summary>
        [DefaultSerialization("SafetyPOUIDTableCode")]
        [StorageVersion("3.4.4.70")]
        [DefaultDuplication(DuplicationMethod.UseClone)]
        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public byte[] IDTableCode
        {
            get { return _idTableCode; }
            set
            {
                _idTableCode = value;
                // Shares one flag with Code, so after deserialization sets both properties, the
                // second assignment is the one that triggers BuildObjectFromCode with both arrays
                // present.
                if (_bCanBuildObject)
                {
                    BuildObjectFromCode();
                }
                else
                {
                    _bCanBuildObject = true;
                }
            }
        }

        /// <summary>
        /// Generate an internal code structure from the object's properties
        /// </summary>
        public override void GenerateCode()
        {
            _code = GenerateCodeImpl();
        }

        /// <summary>
        /// Generate an internal code structure from the object's properties
        /// </summary>
        /// <returns>Array containing the generated code.</returns>
        public virtual byte[] GenerateCodeImpl()
        {
            SafetyCodeWriter scw = new SafetyCodeWriter();
            SafetyVarDeclObject snivd = (SafetyVarDeclObject)_interface;
            SafetyNWLImplementationObject sni = (SafetyNWLImplementationObject)_implementation;

            // copy all entries of the variable table, because they may be extended by a length field in CodeAddVar...
            List<ISafetyDeclarationTableEntry> allEntries = new List<ISafetyDeclarationTableEntry>(snivd.TableEntries);

            // CompoEntries is refilled by CodeAddCompoDeclarations further down; clearing it first
            // keeps entries from a previous generation from being appended twice.
            snivd.CompoEntries.Clear();

            // coded meta data section       
            SafetyStringTableWriter metaStringTableWriter1 = new SafetyStringTableWriter(scw, CodeFormatSectionTags.MetaStringTable);
            SafetyCodeWriterHelper.AddMetaStringsToTable(ObjectMetaInfo, metaStringTableWriter1);

            SafetyMetaInfoWriter metaInfoWriter1 = new SafetyMetaInfoWriter(scw, ObjectMetaInfo, metaStringTableWriter1);
            metaInfoWriter1.WriteSection();

            // write the string table for metadata
            metaStringTableWriter1.WriteSection();

            // Everything written after this mark is object content; the meta sections before it
            // stay outside the content CRC written at the end.
            scw.MarkStartOfObjectContent();

            // write code of objects contained in pou object
            SafetyStringTableWriter stringTableWriter = new SafetyStringTableWriter(scw, CodeFormatSectionTags.ContentStringTable);

            SafetyVarDeclObject.CodeAddStringsToTable(stringTableWriter, allEntries, true);
            sni.CodeAddStringsToTable(scw, stringTableWriter, snivd, allEntries);

            stringTableWriter.WriteSection();

            SafetyValueTableWriter valueTableWriter = new SafetyValueTableWriter(scw);

            SafetyVarDeclObject.CodeAddInitialValuesToTable(valueTableWriter, allEntries);
            sni.CodeAddConstantsToTable(scw, valueTableWriter, snivd);

            valueTableWriter.WriteSection();

            /*
             * id table
             */
            SafetyCodeWriter idScw = new SafetyCodeWriter();
            // The variable id table goes to its own writer idScw, so its bytes end up in
            // _idTableCode and never in the returned code array.
            GenerateDeclIdTable(idScw);

            /*
             * code table
             */
            sni.CodeAddCompoDeclarations(scw, snivd, snivd.CompoEntries);
            // Compound declarations are only known after CodeAddCompoDeclarations ran, so they
            // must be added to allEntries before the declaration table is written.
            allEntries.AddRange(snivd.CompoEntries);

            // create declaration table
            SafetyDeclarationTableWriter declarationTableWriter = new SafetyDeclarationTableWriter(scw);
            SafetyVarDeclObject.CodeAddDeclarations(stringTableWriter, valueTableWriter, declarationTableWriter, allEntries);

            // now there I have all decl ids
            _checkerDeclIdToLineNumber = snivd.CreateIdsForAllDeclEntries(allEntries.ToArray());

            declarationTableWriter.WriteSection();

            SafetyElementIdTableWriter idWriter = new SafetyElementIdTableWriter(idScw);
            // Element ids are recorded relative to the current writer position, which the code
            // section about to be written starts at.
            idWriter.StartPos = scw.Position;

            // First pass writes the instructions only to fill idWriter; DiscardCodeSection below
            // throws these bytes away again.
            scw.WriteStartOfCodeSection(0x26000000);

            sni.CodeAddInstructions(scw, stringTableWriter, valueTableWriter, snivd, idWriter, ObjectMetaInfo.Type == CodeFormatObjectType.FunctionBlock);

            scw.WriteEndOfCodeSection();
            scw.DiscardCodeSection();

            idWriter.WriteSection();

            // The id table is complete once the element ids of the first pass are written, so it
            // can be taken out before the real code pass.
            idScw.GetCodeAndReset(out _idTableCode);

            // Second pass writes the instructions that are actually kept in the code array.
            scw.WriteStartOfCodeSection(0x26000000);

            sni.CodeAddInstructions(scw, stringTableWriter, valueTableWriter, snivd, idWriter, ObjectMetaInfo.Type == CodeFormatObjectType.FunctionBlock);

            var doSomethingSpecial = false;

            // Test hook: each branch changes the order of closing the code section, CRC and
            // overall length, or leaves a step out, to produce code the reader must reject.
            if (TestHelper.ShouldPerformOneTimeManipulation(_code != null))
            {
                var jumpIntoEmbeddedObjects = false;

                if ((bool)TestHelper.DataManipulationManager.ManipulateIncomingObject(jumpIntoEmbeddedObjects, "GenerateCode_CorruptCode_POU"))
                {
                    scw.WriteEndOfCodeSection();
                    TestHelper.DataManipulationManager.DoManipulationNow = true;
                    ContentCRC = scw.WriteContentCRC();
                    TestHelper.DataManipulationManager.DoManipulationNow = false;

                    scw.WriteOverallLength();

                    TestHelper.DataManipulationManager.OneTimeManipulationDone();

                    doSomethingSpecial = true;
                }
                else if ((bool)TestHelper.DataManipulationManager.ManipulateIncomingObject(jumpIntoEmbeddedObjects, "GenerateCode_SwitchEntries_POU"))
                {
                    ContentCRC = scw.WriteContentCRC();
                    scw.WriteOverallLength();
                    scw.WriteEndOfCodeSection();
                    TestHelper.DataManipulationManager.OneTimeManipulationDone();
                    doSomethingSpecial = true;
                }
                else if ((bool)TestHelper.DataManipulationManager.ManipulateIncomingObject(jumpIntoEmbeddedObjects, "GenerateCode_SkipEntry_POU"))
                {
                    scw.WriteEndOfCodeSection();
                    ContentCRC = scw.WriteContentCRC();
                    TestHelper.DataManipulationManager.OneTimeManipulationDone();
                    doSomethingSpecial = true;
                }
            }

            // Normal order: close the code section, then the content CRC, then the overall length
            // over the finished content.
            if (!doSomethingSpecial)
            {
                scw.WriteEndOfCodeSection();
                ContentCRC = scw.WriteContentCRC();

                scw.WriteOverallLength();
            }

            byte[] retval;
            // The overall CRC is computed while taking the bytes out of the writer, which is reset
            // afterwards.
            OverallCRC = scw.GetCodeAndReset(out retval);
            return retval;
        }

        internal void GenerateDeclIdTable(SafetyCodeWriter scw)
        {
            SafetyVarIdTableWriter varIdWriter = new SafetyVarIdTableWriter(scw, _interface.TableEntries.ToArray());
            varIdWriter.WriteSection();
        }

        /// <summary>
        /// table with the unique ids as keys and the line numbers in the program display as values
        /// </summary>
        public Hashtable UniqueIdToLineNumber
        {
            get { return _htUniqueIdToLineNumber; }
            set { _htUniqueIdToLineNumber = value; }
        }

        /// <summary>
        /// Gets the ids linked to valid elements (checker decl ids).
        /// </summary>
        /// <value>The decl ids.</value>
        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public long[] CheckerDeclIds
        {
            get
            {
                ((SafetyVarDeclObject)_interface).CheckerIdToEntryId = _checkerDeclIdToLineNumber;
                long[] checkerDeclIds = new long[_checkerDeclIdToLineNumber.Keys.Count];
                _checkerDeclIdToLineNumber.Keys.CopyTo(checkerDeclIds, 0);
                Array.Sort(checkerDeclIds);
                return checkerDeclIds;
            }
        }

        /// <summary>
        /// Gets the imo element ids linked to the checker element ids.
        /// </summary>
        /// <value>The decl ids.</value>
        public Dictionary<long, long> CheckerImplIds
        {
            get
            {
                Dictionary<long, long> checkerImplIds = new Dictionary<long, long>();
                foreach (KeyValuePair<int, int> kvp in _checkerOffsetToElemId)
                {
                    checkerImplIds[kvp.Key] = kvp.Value;
                }
                return checkerImplIds;
            }
        }

        /// <summary>
        /// determines the references of this object
        /// </summary>
        internal override void DetermineReferenceData()
        {
            _extObjRef.Clear();
            _refObjIdents.Clear();

            DetermineReferencedFBs(_interface, _refObjIdents, _extObjRef);
        }

        /// <summary>
        /// Returns the value for ExternalObjectReferences of this pou.
        /// </summary>
        internal override LMObjectIDs ExternalObjectReferences { get { return _extObjRef; } }

        /// <summary>
        /// clears the object (deletes all his childs)
        /// </summary>
        public void ClearObject()
        {
            SafetyVarDeclObject snivd = (SafetyVarDeclObject)_interface;
            SafetyNWLImplementationObject sni = (SafetyNWLImplementationObject)_implementation;

            // Set Variable Table and Implementation empty
            snivd.TableEntries = new List<ISafetyDeclarationTableEntry>();

            // Clear Network Object
            sni.ClearNetworks();
        }

        /// <summary>
        /// Clears the complete POU and builds a new POU derived from the value of the code-property. This method clears the complete POU. So you could lose user datas like networks etc because
        /// that subobjects ( declaration object, implementation object, variable table entries) of the POU is rebuild from the code-property.
        /// </summary>
        public override void BuildObjectFromCode()
        {
            // reset metaobject properties of pou
            _objectMetaInfo.Level = SafetyCodeLevel.Basic;
            _objectMetaInfo.Type = CodeFormatObjectType.Program;

            // reinit interface
            Interface = new SafetyVarDeclObject();

            // reinit implementation           
            Implementation = new SafetyNWLImplementationObject();

            // store references to used objects
            SafetyVarDeclObject snivd = (SafetyVarDeclObject)_interface;
            SafetyNWLImplementationObject sni = (SafetyNWLImplementationObject)_implementation;

            // The fresh, empty interface and implementation are filled from _code and
            // _idTableCode.
            BuildObjectFromCode(snivd, sni);
        }

        /// <summary>
        /// Builds the object from code.
        /// </summary>
        /// <param name="declObj">Empty declaration object.</param>
        /// <param name="nwlObj">Empty implementation object.</param>
        public void BuildObjectFromCode(SafetyVarDeclObject declObj, ISafetyNWLImplementationObject nwlObj)
        {
            try
            {
                // read the uncompiled code
                SafetyCodeReader scr = new SafetyCodeReader(_code);

                // Test hook: may replace the reader with one over a corrupted copy of the code to
                // exercise the error path.
                if (TestHelper.DataManipulationManager != null)
                {
                    bool jumpIntoEmbeddedObjects = false;

                    if ((bool)TestHelper.DataManipulationManager.ManipulateIncomingObject(jumpIntoEmbeddedObjects, "BuildObjectFromCode_CorruptCode_POU"))
                    {
                        // extract the code we want to manipulate
                        byte[] corruptedCode = TestHelper.GetCorruptedByteArray(_code);

                        scr = new SafetyCodeReader(corruptedCode);
                    }
                }

                // read metaobject properties out of the coded metadata section
                SafetyMetaInfoReader metaInfoReader1 = new SafetyMetaInfoReader(scr);
                metaInfoReader1.ReadSection();

                // read string table of metadata section
                SafetyStringTableReader metaStringsReader1 = new SafetyStringTableReader(scr, CodeFormatSectionTags.MetaStringTable);
                metaStringsReader1.ReadSection();

                // Meta info replaces _objectMetaInfo completely, including the level and type
                // reset above.
                _objectMetaInfo = metaInfoReader1.GetMetaInfoObject(metaStringsReader1);


                // read string table of content of pou
                SafetyStringTableReader stringReader = null;
                SafetyValueTableReader valueReader = null;
                bool doSomethingSpecial = false;

                if (TestHelper.DataManipulationManager != null)
                {
                    bool jumpIntoEmbeddedObjects = false;

                    // Test hooks read the content tables in a swapped order or skip the string
                    // table, so reading must fail on the following sections.
                    if ((bool)TestHelper.DataManipulationManager.ManipulateIncomingObject(jumpIntoEmbeddedObjects, "BuildObjectFromCode_SwitchEntries_POU"))
                    {
                        // read the value table at first
                        valueReader = new SafetyValueTableReader(scr);
                        valueReader.ReadSection();
                        stringReader = new SafetyStringTableReader(scr, CodeFormatSectionTags.ContentStringTable);
                        stringReader.ReadSection();
                        doSomethingSpecial = true;
                    }
                    else if ((bool)TestHelper.DataManipulationManager.ManipulateIncomingObject(jumpIntoEmbeddedObjects, "BuildObjectFromCode_SkipEntry_POU"))
                    {
                        stringReader = new SafetyStringTableReader(scr, CodeFormatSectionTags.ContentStringTable);
                        valueReader = new SafetyValueTableReader(scr);
                        valueReader.ReadSection();
                        doSomethingSpecial = true;
                    }
                }

                // Normal order must match GenerateCodeImpl: content string table first, then value
                // table.
                if (!doSomethingSpecial)
                {
                    // in the other case the order of string table and value table has been switched
                    stringReader = new SafetyStringTableReader(scr, CodeFormatSectionTags.ContentStringTable);
                    stringReader.ReadSection();
                    valueReader = new SafetyValueTableReader(scr);
                    valueReader.ReadSection();
                }

                //
                // read the code of the IDs table if there is one
                //
                SafetyVarIdTableReader varIdReader = null;
                SafetyCodeReader idTableScr = null;
                // A null or empty id table is allowed; entries are then read without stored ids
                // and no element id map is built.
                if (_idTableCode != null && _idTableCode.Length != 0)
                {
                    idTableScr = new SafetyCodeReader(_idTableCode);
                    varIdReader = new SafetyVarIdTableReader(idTableScr);
                    varIdReader.MandatorySection = false;
                    varIdReader.ReadSection();
                }

                // create and read the declaration table
                SafetyDeclarationTableReader declarationTableReader = new SafetyDeclarationTableReader(scr);
                // The declaration table may be absent.
                declarationTableReader.MandatorySection = false; // for interoperability with the linux V2 elrevia
                declarationTableReader.ReadSection();

                // read DeclarationEntries
                SafetyCodeReaderHelper scrh = new SafetyCodeReaderHelper();
                declObj.CodeGetDeclarationsFromCode(scrh, stringReader, valueReader, declarationTableReader, varIdReader);

                ((SafetyVarDeclObject)_interface).CheckerIdToEntryId = _checkerDeclIdToLineNumber;

                // External POUs have no network implementation, so neither the element id table
                // nor networks are read for them.
                if (!(this is SafetyExternalPOUObject))
                {
                    SafetyElementIdTableReader idReader = null;
                    if (idTableScr != null)
                    {
                        idReader = new SafetyElementIdTableReader(idTableScr);
                        idReader.MandatorySection = false;
                        idReader.ReadSection();
                    }

                    // read implementation
                    ((SafetyNWLImplementationObject)nwlObj).CodeCreateFUPFromCode(scrh, scr, stringReader, valueReader, declarationTableReader, idReader);

                    // Without an id table the previous offset to element id map is kept.
                    if (idReader != null)
                    {
                        _checkerOffsetToElemId = idReader.CodeOffsetToElementId;
                    }
                }
                OverallCRC = (uint)scr.ReadOverallCrc();
            }
            catch (ApplicationException)
            {
                throw new SafetyException(String.Format(StringsSafety.ErrorDeserialization0, ObjectName));
            }
            catch (ArgumentException)
            {
                throw new SafetyException(String.Format(StringsSafety.ErrorDeserialization0, ObjectName));
            }
        }

        /// <summary>
        /// Clones a object
        /// </summary>
        /// <returns>Returns the cloned Object as an Object.</returns>
        public override object Clone()
        {
            AbstractSafetyPOUObject baseObj;
            // Any type other than basic or extended is cloned as an external POU.
            if (this is SafetyBasicPOUObject)
                baseObj = new SafetyBasicPOUObject();
            else if (this is SafetyExtendedPOUObject)
                baseObj = new SafetyExtendedPOUObject();
            else
                baseObj = new SafetyExternalPOUObject();

            baseObj._objectMetaInfo = _objectMetaInfo.Clone();
            // Throws if _code or _idTableCode is null, so cloning needs code generated or loaded
            // first.
            baseObj._code = (byte[])_code.Clone();
            // Copying the flag keeps the clone's next Code or IDTableCode assignment behaving like
            // the source's.
            baseObj._bCanBuildObject = _bCanBuildObject;
            baseObj._checkerDeclIdToLineNumber = (Hashtable)_checkerDeclIdToLineNumber.Clone();
            baseObj._checkerOffsetToElemId = new Dictionary<int, int>(_checkerOffsetToElemId);
            baseObj._codeclassFb = _codeclassFb;
            baseObj._codeclassProg = _codeclassProg;
            baseObj._extObjRef = new LMObjectIDs(_extObjRef);
            baseObj._htUniqueIdToLineNumber = (Hashtable)_htUniqueIdToLineNumber.Clone();
            baseObj._idTableCode = (byte[])_idTableCode.Clone();

            // External POUs keep the freshly constructed implementation of the new object instead
            // of a clone.
            if (!(this is SafetyExternalPOUObject))
            {
                baseObj._implementation = (ISafetyNWLImplementationObject)(_implementation.Clone());
                baseObj._implementation.OwnerObject = baseObj;
            }

            baseObj._interface = (ISafetyVarDeclObject)(_interface.Clone());
            baseObj._interface.OwnerObject = baseObj;

            // The meta object is shared by reference, not cloned.
            baseObj._metaObject = _metaObject;
            baseObj._refObjIdents = new List<ObjectMetaInfo>();
            foreach (ObjectMetaInfo refObj in _refObjIdents)
            {
                baseObj._refObjIdents.Add(refObj.Clone());
            }

            return baseObj;
        }
        #endregion

        #region IEmbeddedObjectHolder Member

        /// <summary>
        /// Event, if the interface embedded object has changed.
        /// </summary>
        [SuppressMessage("AP.Patterns", "EventPattern")]
        public event EmbeddedObjectChangedEventHandler IFChanged;
        /// <summary>
        /// Event, if the implementation embedded object has changed.
        /// </summary>
        [SuppressMessage("AP.Patterns", "EventPattern")]
        public event EmbeddedObjectChangedEventHandler IMChanged;
        /// <summary>
        /// This method is called by the interface or implementation if their data has been committed.
        /// </summary>
        /// <param name="callerType">The interface type of the caller (implementation or interface).</param>
        public void CommitObjectChange(Type callerType)
        {
            // crate new instances of implementation and interface and build this object from the code
            // in this way, it can be checked, whether the code can be created from them and if all
            // interconnections are valid
            SafetyVarDeclObject snivd = new SafetyVarDeclObject();
            SafetyNWLImplementationObject sni = new SafetyNWLImplementationObject();
            snivd.OwnerObject = this;
            sni.OwnerObject = this;
            bool isException = false;
            try
            {
                if (_code != null)
                {
                    // BuildObjectFromCode overwrites the meta info from the code, so it is saved
                    // and restored around the check.
                    ObjectMetaInfo tempMeta = ObjectMetaInfo;
                    BuildObjectFromCode(snivd, sni);
                    ObjectMetaInfo = tempMeta;
                }

                // Regenerate from the edited state, then rebuild the real interface and
                // implementation from that code, so both always match the stored code.
                GenerateCode();
                BuildObjectFromCode();
            }
            catch (Exception e)
            {
                isException = true;
                // Rethrowing with throw e resets the stack trace of the exception.
                throw e;
            }
            finally
            {
                // call event handlers
                if (IFChanged != null && (typeof(ISafetyVarDeclObject).IsAssignableFrom(callerType) || isException))
                {
                    IFChanged(this, new EmbeddedObjectChangedEventArgs(snivd, isException));
                }
                if (IMChanged != null && (typeof(ISafetyImplementationObject).IsAssignableFrom(callerType) || isException))
                {
                    IMChanged(this, new EmbeddedObjectChangedEventArgs(sni, isException));
                }
            }
        }
        #endregion

        /// <summary>
        /// Call HandleRenamed on interface
        /// </summary>
        public override void HandleRenamed()
        {
            base.HandleRenamed();
            // A rename changes the POU name written into the code, so the interface is committed
            // to regenerate it.
            SafetyPOUEditor.DoCommitObjectChange(this, typeof(ISafetyVarDeclObject));
        }

        /// <summary>
        /// Returns the POU's language model.
        /// </summary>
        /// <returns>POUs language model as xml string.</returns>
        public virtual string GetLanguageModel()
        {
            if (_metaObject == null)
            {
                throw new SafetyException(StringsSafety.InternalErrorOccured);
            }

            // language model graph
            Guid appObjGuid = Guid.Empty;
            // plclogObjGuid is never set, so the plclogic-id attribute is not written.
            Guid plclogObjGuid = Guid.Empty;
            // application-id is written only when the direct parent is a safety application.
            if (_metaObject.ParentObjectGuid != Guid.Empty)
            {
                IMetaObject parentObj = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
                System.Diagnostics.Debug.Assert(parentObj != null);
                if (parentObj.Object is ISafetyApplicationObject)
                {
                    appObjGuid = parentObj.ObjectGuid;
                }
            }

            // Build XML
            StringWriter sw = new StringWriter();
            XmlTextWriter xtw = new XmlTextWriter(sw);
            xtw.WriteStartElement("language-model");
            if (appObjGuid != Guid.Empty)
            {
                xtw.WriteAttributeString("application-id", appObjGuid.ToString());
            }
            if (plclogObjGuid != Guid.Empty)
            {
                xtw.WriteAttributeString("plclogic-id", plclogObjGuid.ToString());
            }

            IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(_metaObject.ProjectHandle);
            System.Diagnostics.Debug.Assert(project != null);
            if (project.Library)
            {
                xtw.WriteAttributeString("library-id", project.Id);
            }

            xtw.WriteStartElement("pou");
            xtw.WriteAttributeString("id", XmlConvert.ToString(_metaObject.ObjectGuid));
            xtw.WriteAttributeString("name", _metaObject.Name);

            StringBuilder sbInterface = new StringBuilder();
            StringBuilder sbBody = new StringBuilder();

            // Interface text starts with the POU type keyword and name, followed by the variable
            // declarations.
            string ifSnippet = POUType + " " + _metaObject.Name + "\r\n";
            ifSnippet += Interface.GetDeclarationSnippet();

            string defImplDeclance = Implementation.GetDeclarationSnippet();
            // The interface's implementation snippet goes into the body ahead of the networks.
            string defImplImpl = Interface.GetImplementationSnippet();
            string bodyImpl = Implementation.GetImplementationSnippet();

            if (ifSnippet != null)
            {
                // In libraries all locals are hidden, and the POU itself too when IsHiddenPou
                // accepts its name.
                if (project.Library)
                {
                    bool hiddenAttribute = IsHiddenPou(_metaObject.Name);
                    if (hiddenAttribute)
                    {
                        sbInterface.Append("{attribute '" + CompileAttributes.ATTRIBUTE_HIDE + "'}\r\n");
                    }
                    sbInterface.Append("{attribute '" + CompileAttributes.ATTRIBUTE_HIDE_ALL_LOCALS + "'}\r\n");
                }
                string sAttributeString = String.Format("attribute '{0}' := '{1}'", CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG, 0x40000000);
                sbInterface.Append("{" + sAttributeString + "}\r\n");
                sbInterface.AppendFormat("{0}\r\n", ifSnippet);
            }

            if (defImplDeclance != null)
            {
                sbInterface.AppendFormat("{0}\r\n", defImplDeclance);
            }

            if (defImplImpl != null)
            {
                sbBody.AppendFormat("{0}\r\n", defImplImpl);
            }

            if (bodyImpl != null)
            {
                sbBody.AppendFormat("{0}\r\n", bodyImpl);
            }

            xtw.WriteElementString("interface", sbInterface.ToString());
            xtw.WriteElementString("body", sbBody.ToString());

            xtw.WriteEndElement();
            xtw.WriteEndElement();
            xtw.Close();

            TempLanguageModelProvider tlmp = new TempLanguageModelProvider(sw.ToString());
            // The model is registered with the language model manager before its text is returned.
            APEnvironment.LanguageModelMgr.PutLanguageModel(tlmp, false);
            return tlmp.GetLanguageModel();
        }

        /// <summary>
        /// Finds a declared variable by name.
        /// </summary>
        /// <param name="stVarName">Variable name to look for.</param>
        /// <param name="nIndex">Index of the found variable.</param>
        /// <param name="stType">Type of the found variable.</param>
        /// <returns>true, if the variable is declared, false, if not.</returns>
        internal override bool FindVariable(string stVarName, out int nIndex, out string stType)
        {
            // Defaults returned when nothing is found, or when the interface is not a
            // SafetyVarDeclObject.
            nIndex = -1;
            stType = string.Empty;

            SafetyVarDeclObject snivd = _interface as SafetyVarDeclObject;

            if (snivd != null)
            {
                for (int i = 0; i < snivd.TableEntries.Count; i++)
                {
                    // Names are compared case-insensitively; the first match wins.
                    if (snivd.TableEntries[i].Name.ToLowerInvariant() == stVarName.ToLowerInvariant())
                    {
                        nIndex = i;
                        stType = snivd.TableEntries[i].Type;
                        return true;
                    }
                }

                for (int i = 0; i < snivd.CompoEntries.Count; i++)
                {
                    if (snivd.CompoEntries[i].Name.ToLowerInvariant() == stVarName.ToLowerInvariant())
                    {
                        // Compound entries are indexed after all table entries, e.g. 5 table
                        // entries make the first compound entry index 5.
                        nIndex = snivd.TableEntries.Count + i;
                        stType = snivd.CompoEntries[i].Type;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Gets all embedded objects contained in this object
        /// </summary>
        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public override IEmbeddedObject[] EmbeddedObjects
        {
            get
            {
                return new IEmbeddedObject[] { Interface, Implementation };
            }
        }

        /// <summary>
        /// Returns the position within the pou's text of the given position as string
        /// </summary>
        /// <param name="nPosition">The position to get the position within the pou's text as string for.</param>
        /// <returns>POU text position of the given position as string.</returns>
        public override string GetPositionText(long nPosition)
        {
            // The base class answer takes precedence; the interface is asked before the
            // implementation.
            string stReturnString = base.GetPositionText(nPosition);
            if (stReturnString != null)
                return stReturnString;

            string stTmpString = null;
            string stSubPartName = null;
            if (Interface != null)
            {
                stTmpString = Interface.GetPositionText(nPosition);
                stSubPartName = StringsSafety.Decl;
            }

            // The implementation is only asked if the interface did not recognise the position.
            if (stTmpString == null && Implementation != null)
            {
                stTmpString = Implementation.GetPositionText(nPosition);
                stSubPartName = StringsSafety.Impl;
            }

            if (stTmpString != null && stSubPartName != null)
            {
                stReturnString = string.Format("{0} ({1})", stTmpString, stSubPartName);
            }
            else
                stReturnString = null;

            return stReturnString;
        }

        /// <summary>
        /// Returns content as a string from the possibly identified position.
        /// </summary>
        /// <param name="nPosition">Position to got the content from</param>
        /// <param name="nLength">Length to get the content from</param>
        /// <param name="bWord">if true identifies a whole word</param>
        /// <returns>String for the content</returns>
        public override string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            string stContent = null;

            if (Interface != null)
                stContent = Interface.GetContentString(ref nPosition, ref nLength, bWord);

            // The implementation is only asked if the interface returned no content; both may
            // adjust position and length.
            if (stContent == null && Implementation != null)
                stContent = Implementation.GetContentString(ref nPosition, ref nLength, bWord);

            return stContent;
        }

        #region IObject Members

        /// <summary>
        /// Determines whether the given parent is accepted by this object.
        /// </summary>
        /// <param name="parentObject">The parent object.</param>
        public override bool AcceptsParentObject(IObject parentObject)
        {
            if (parentObject != null && ReflectionHelper.CheckImplementsInterface(parentObject, typeof(ISafetyApplicationObject).FullName))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks, that this instance is in the correct position in the project structure.
        /// </summary>
        /// <param name="parentObject">The parent object.</param>
        /// <param name="childObjects">The child objects.</param>
        public override int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            // Unlike AcceptsParentObject, a null parent is not checked here before the interface
            // test.
            if (ReflectionHelper.CheckImplementsInterface(parentObject, typeof(ISafetyApplicationObject).FullName))
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }
        #endregion

        /// <summary>
        /// updates the implementation object
        /// </summary>
        protected void UpdateImplementation()
        {
            if (_implementation != null)
                _implementation.OwnerObject = this;
        }

        #region IFindReplace 2

        public SearchableTextBlock[] GetSearchableTextBlocks(long nPosition, int nLength)
        {
            // Position and length are ignored; all blocks of interface and implementation are
            // returned.
            return GetSearchableTextBlocks();
        }

        /// <summary>
        /// Returns the part of the descriptor content to find/replace
        /// </summary>
        /// <returns>Searchable text</returns>
        public SearchableTextBlock[] GetSearchableTextBlocks()
        {
            IFindReplace iFPartInterface = Interface as IFindReplace;
            IFindReplace iFPartImplementation = Implementation as IFindReplace;

            ArrayList stringList = new ArrayList();

            SearchableTextBlock[] searchableTextBlock;

            if (iFPartInterface != null)
            {
                searchableTextBlock = iFPartInterface.GetSearchableTextBlocks();
                if (searchableTextBlock != null)
                    stringList.AddRange(searchableTextBlock);
            }

            if (iFPartImplementation != null)
            {
                searchableTextBlock = iFPartImplementation.GetSearchableTextBlocks();
                if (searchableTextBlock != null)
                    stringList.AddRange(searchableTextBlock);
            }

            SearchableTextBlock[] stringArray = new SearchableTextBlock[stringList.Count];
            stringList.CopyTo(stringArray);

            return stringArray;
        }

        /// <summary>
        /// Replaces
        /// </summary>
        /// <param name="nPosition">position to replace</param>
        /// <param name="nLength">length to replace</param>
        /// <param name="stReplacement">so be replaced string</param>
        public void Replace(long nPosition, int nLength, string stReplacement)
        {
            IFindReplace iFPartInterface = Interface as IFindReplace;
            IFindReplace iFPartImplementation = Implementation as IFindReplace;

            // The same replacement is passed to both parts; each is expected to act only on
            // positions it owns.
            if (iFPartInterface != null)
                iFPartInterface.Replace(nPosition, nLength, stReplacement);

            if (iFPartImplementation != null)
                iFPartImplementation.Replace(nPosition, nLength, stReplacement);
        }

        #endregion

        /// <summary>
        /// Gets the properties for printing.
        /// </summary>
        /// <value>Properties list.</value>
        public override List<string> PropertiesForPrinting
        {
            get
            {
                List<string> printProperties = base.PropertiesForPrinting;

                // first add an empty string, since the list normally starts with an image followed by a name in a list field in general printer dialog
                printProperties.Add(string.Empty);

                // X marks a set option, O an unset one.
                string flag = Usage == SafetyUseage.Callonce ? "X" : "O";
                printProperties.Add(StringsSafety.POUPropsLabelSingleCall + " " + flag);

                if (this is SafetyExternalPOUObject)
                {
                    flag = Usage == SafetyUseage.Ioapi ? "X" : "O";
                    printProperties.Add(StringsSafety.POUPropsLabelSysInterface + " " + flag);
                }

                // last add an empty string, since the list normally ends with an image followed by a name in a list field in general printer dialog
                printProperties.Add(string.Empty);

                return printProperties;
            }
        }

        /// <summary>
        /// Determines whether the specified POU name is internal pou name.
        /// </summary>
        /// <param name="stPouName">POU name to check.</param>
        protected bool IsHiddenPou(string stPouName)
        {
            // Names are trimmed first, so leading spaces do not hide an underscore prefix.
            stPouName = stPouName.Trim();

            // pous starting with an underscore are internal and hidden
            if (stPouName.StartsWith("_"))
            {
                return true;
            }

            // pre check for string we want from pou list
            switch (stPouName.ToLower())
            {
                case "netvarsenderstack":
                case "nonsafeio":
                    return true;
            }
            return false;
        }
    }
}
