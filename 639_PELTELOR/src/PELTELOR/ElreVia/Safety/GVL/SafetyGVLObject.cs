using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Safety.VarDecl;
using PELTELOR.ElreVia.SafetyChecker.CodeChecker;
using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.SafetyEditor.CodeFormat;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety.Test;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Safety.GVL
{
	//############################################################################

	[TypeGuid("{00EE7AC2-EDFA-48d8-BCC5-94FDA36DB48C}")]
	[StorageVersion("3.4.4.70")]
	public class SafetyGVLObject : AbstractSafetyUserCodeObject, ISafetyGVLObject
	{
		/// <summary>
		/// Embedded declaration object holding the variable table entries; the Interface setter
		/// always points its OwnerObject back at this object.
		/// </summary>
		private ISafetyVarDeclObject _interface;

		/// <summary>
		/// Maps checker ids to declaration entries; rebuilt by every GenerateCode and handed to the
		/// declaration object whenever code is read back or CheckerIds is queried.
		/// </summary>
		[DefaultSerialization("AllEntriesHashtable")]
		[StorageVersion("3.4.4.70")]
		[DefaultDuplication (DuplicationMethod.SharedRef)]
		private Hashtable _checkerIdToLineNumber = new Hashtable();

		private byte[] _code;

		private byte[] _declIdTable;

		/// <summary>
		/// False until the first Code or DeclIdTable assignment, so that first assignment during
		/// deserialization only stores bytes; every later assignment rebuilds the declarations from
		/// code.
		/// </summary>
		private bool _bCanBuildObject = false;

		private List<ObjectMetaInfo> _refObjIdents;
		private LMObjectIDs _extObjRef;
		
		#region constructors

		/// <summary>
		/// Marks the object as an extended-level GVL and starts with an empty declaration object
		/// and empty reference lists.
		/// </summary>
		public SafetyGVLObject()
		{
			this._objectMetaInfo.Type = CodeFormatObjectType.GVL;
			this._objectMetaInfo.Level = SafetyCodeLevel.Extended;
			this._interface = new SafetyVarDeclObject(this);
			this._refObjIdents = new List<ObjectMetaInfo>();
			this._extObjRef = new LMObjectIDs();
		}

		//========================================================================
        #endregion

		#region behaviour

		internal override CodeClass CodeClass
		{
			get
			{
				return CodeClass.None;
			}
		}

		//========================================================================
        #endregion

		#region data

		[DefaultSerialization("SafetyGVLCode")]
		[StorageVersion("3.4.4.70")]
		[DefaultDuplication (DuplicationMethod.SharedRef)]
		[SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
		public override byte[] Code
		{
			// Any assignment after the first triggers BuildObjectFromCode, so a rebuild can run
			// before both Code and DeclIdTable have been set.
			set
			{
				this._code = value;
				if (this._bCanBuildObject)
                {
                 this.BuildObjectFromCode();
                }
				this._bCanBuildObject = true;
			}
			get
			{
				return this._code;
			}
		}
		
        /// <summary>
        /// byte array containing the id table, the id table is the per task 
        /// variable id list
        /// </summary>
		[DefaultSerialization("SafetyDeclIDTable")]
		[StorageVersion("3.4.4.70")]
		[DefaultDuplication (DuplicationMethod.SharedRef)]
		[SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
		public byte[] DeclIdTable
		{
			get
			{
				return this._declIdTable;
			}
			// Shares the first-assignment rule with Code: whichever of the two is set first only
			// stores its bytes, and the flag is then set for both.
			set
			{
				this._declIdTable = value;
				if (this._bCanBuildObject)
                {
                 this.BuildObjectFromCode();
                }
				this._bCanBuildObject = true;
			}
		}

		//========================================================================
        #endregion

		#region behaviour

		public override void GenerateCode()
		{
            // Serializes the declarations into checksummed code: signature, meta string table,
            // content start mark, content strings, initial values, declaration table, content CRC,
            // overall length. BuildObjectFromCode reads the sections in that order.
            SafetyVarDeclObject declObj = (SafetyVarDeclObject)this._interface;
			SafetyCodeWriter safetyCodeWriter = new SafetyCodeWriter();

			// create a copy of the table entries.
			List<ISafetyDeclarationTableEntry> dclEntries = 
                    new List<ISafetyDeclarationTableEntry>(declObj.TableEntries);
           
			// add signature
			SafetyStringTableWriter objectMetaStringTableWriter =
				new SafetyStringTableWriter(safetyCodeWriter,
					CodeFormatSectionTags.MetaStringTable);
			// Meta strings must be in the table before the meta info section is written, because
			// that section refers to them through the table.
			SafetyCodeWriterHelper.AddMetaStringsToTable(this.ObjectMetaInfo, objectMetaStringTableWriter);
			
			// write signature
			SafetyMetaInfoWriter metaInfoWriter = new SafetyMetaInfoWriter(safetyCodeWriter,
													this.ObjectMetaInfo, objectMetaStringTableWriter);
			metaInfoWriter.WriteSection();
			objectMetaStringTableWriter.WriteSection();
			// Marks where object content begins after the meta info and meta string table
			// sections.
			safetyCodeWriter.MarkStartOfObjectContent();

			// prepare the entries
            SafetyStringTableWriter commonStringTableWriter =
				new SafetyStringTableWriter(safetyCodeWriter,
            	CodeFormatSectionTags.ContentStringTable);
			// Every string is collected and the string table written before the declaration table
			// that refers to it.
			SafetyVarDeclObject.CodeAddStringsToTable(commonStringTableWriter, dclEntries, true);
			commonStringTableWriter.WriteSection();

            SafetyValueTableWriter valueTableWriter =
				new SafetyValueTableWriter(safetyCodeWriter);
			// Initial values get their own table; declarations refer to it, so it is written
			// first.
			SafetyVarDeclObject.CodeAddInitialValuesToTable(valueTableWriter, dclEntries);
			valueTableWriter.WriteSection();

			// The id table is stored next to the code, not inside it, and is regenerated with
			// every code generation.
			this._declIdTable = this.GenerateDeclIdTable();
			
			SafetyDeclarationTableWriter safetyDeclTableWriter =
				new SafetyDeclarationTableWriter(safetyCodeWriter);
			// Declarations are handed to the writer here but only emitted by WriteSection further
			// down, once the test hooks have chosen the order.
			SafetyVarDeclObject.CodeAddDeclarations(commonStringTableWriter, valueTableWriter, 
                                            safetyDeclTableWriter, dclEntries);

            // create ids for all table entries
			this._checkerIdToLineNumber = declObj.CreateIdsForAllDeclEntries(dclEntries.ToArray());
			
			//  If a test case wants to manipulate the dcl object, just do
			//	it here. This is an easy injuction point!
			bool bSpecialCaseDone		= false;


			// Test-only path; each branch writes the sections, CRC and length in a deliberately
			// wrong order to check that damaged code is rejected.
			if (TestHelper.ShouldPerformOneTimeManipulation(_code != null))
			{
				bool bDoNonstandardStuff = false;
				//	the table entries must be written that the code length is correct.
				// so the code is correct but the crc is wrong
				if ((bool)TestHelper.DataManipulationManager.ManipulateIncomingObject(bDoNonstandardStuff,
						"GenerateCode_CorruptCode_GVL"))
				{
					safetyDeclTableWriter.WriteSection();
					// set the flag and write the crcs so that it looks malice
					// because the first computed crc is already manipulated
					TestHelper.DataManipulationManager.DoManipulationNow = true;
					ContentCRC = safetyCodeWriter.WriteContentCRC();
					TestHelper.DataManipulationManager.DoManipulationNow = false;
					safetyCodeWriter.WriteOverallLength();
					TestHelper.DataManipulationManager.OneTimeManipulationDone();

					bSpecialCaseDone			= true;
				}
				else if ((bool)TestHelper.DataManipulationManager.ManipulateIncomingObject(bDoNonstandardStuff,
					"GenerateCode_SwitchEntries_GVL"))
				{
					// the entries have been written in CodeAddDeclarations
					// with this call, the crc is correct but in the wrong order
					// so the first entri will not be readable
					ContentCRC = safetyCodeWriter.WriteContentCRC();
					safetyCodeWriter.WriteOverallLength();
					safetyDeclTableWriter.WriteSection();
					TestHelper.DataManipulationManager.OneTimeManipulationDone();

					bSpecialCaseDone			= true;
				}
				else if ((bool)TestHelper.DataManipulationManager.ManipulateIncomingObject(bDoNonstandardStuff,
					"GenerateCode_SkipEntry_GVL"))
				{
					// the entries have written already
					safetyDeclTableWriter.WriteSection();
					ContentCRC = safetyCodeWriter.WriteContentCRC();
					TestHelper.DataManipulationManager.OneTimeManipulationDone();

					bSpecialCaseDone			= true;
				}
			}
			// Normal order: the declaration section must be written before the content CRC and
			// overall length so both cover it.
			if (!bSpecialCaseDone)
			{
				// the table entries must be written that the code length is correct
				safetyDeclTableWriter.WriteSection();
				ContentCRC = safetyCodeWriter.WriteContentCRC();
				safetyCodeWriter.WriteOverallLength();
			}
			// Overall CRC is taken over the finished buffer, and the writer is reset afterwards.
			OverallCRC = safetyCodeWriter.GetCodeAndReset(out this._code);
		}

        /// <summary>
        /// Writes only the variable id section of the current table entries into a separate byte
        /// array, with no meta info or CRC.
        /// </summary>
        public byte[] GenerateDeclIdTable()
        {
	        ISafetyVarDeclObject declObj = this._interface;
	        SafetyCodeWriter safetyCodeWriter = new SafetyCodeWriter();
	
            // safety var decl entries
            new SafetyVarIdTableWriter(safetyCodeWriter, 
                                        declObj.TableEntries.ToArray()).WriteSection();
	
            // fetch the result array
            byte[] code;
            safetyCodeWriter.GetCodeAndReset(out code);                                            
            byte[] retCode = code;
	        return retCode;
        }

        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]		
		public long[] CheckerIds
		{
			// Returns the checker ids in ascending order and, as a side effect, pushes the id map
			// into the declaration object.
			get
			{
				((SafetyVarDeclObject)(this._interface)).CheckerIdToEntryId = _checkerIdToLineNumber;

				long[] keys = new long[this._checkerIdToLineNumber.Keys.Count];
				this._checkerIdToLineNumber.Keys.CopyTo(keys, 0);
				Array.Sort(keys);
				return keys;
			}
		}

		//
		//============================================================
		//
		internal override void DetermineReferenceData()
		{
			ISafetyVarDeclObject declObj = this._interface;
			// Both reference collections are cleared first so that entries from a previous pass do
			// not accumulate.
			this._extObjRef.Clear();
			this._refObjIdents.Clear();
			this.DetermineReferencedFBs(declObj, this._refObjIdents, this._extObjRef);
		}

		internal override LMObjectIDs ExternalObjectReferences
		{
			get
			{
				return this._extObjRef;
			}
		}

		//========================================================================
        #endregion

		#region methods

		/// <summary>
		/// erases the content of the object.
		/// </summary>
		public void ClearObject()
		{
			SafetyVarDeclObject obj = (SafetyVarDeclObject)(this.Interface);
			obj.TableEntries = new List<ISafetyDeclarationTableEntry>();
		}

		/// <summary>
		/// IL compiler interface method.
		/// Reads data from code
		/// </summary>
		public override void BuildObjectFromCode()
		{
            // Generate a new one and discard the old
            this.Interface = new SafetyVarDeclObject();
			SafetyVarDeclObject obj = (SafetyVarDeclObject)(this.Interface);

			BuildObjectFromCode(obj);
		}

		//
		//============================================================
		//
		/// <summary>
		/// Reads data from code
		/// </summary>
		public void BuildObjectFromCode(SafetyVarDeclObject declObj)
		{
			try
			{
				// Versions compatibility: Initially the code contained 'declns'.
				// In a service pack were DCL_SEC_TAG_DCLNS and DCL_SEC_TAG_VALUETABLE 
				// introduced. The already stored projects have code with 'declns'
				// or a value table.
				SafetyCodeReader safetyCodeReader = new SafetyCodeReader(this._code);

				// if data manipulation class is available, create a copy of the code and
				//	investigate that one to avoid affecting the code that is really
				//	on disk. Thereafter we can use the original code every time
				//	we want to check the handling of the corrupt code
				if (TestHelper.DataManipulationManager != null)
				{
					bool bCorruptCodeInBuildObj =	false;
					if ((bool)TestHelper.DataManipulationManager.ManipulateIncomingObject(
						bCorruptCodeInBuildObj, "BuildObjectFromCode_CorruptCode_GVL"))
					{
						byte[]	bCorruptedCode	= 
							TestHelper.GetCorruptedByteArray(this._code);

						safetyCodeReader = new SafetyCodeReader(bCorruptedCode);
					}
				}

				// meta info table
				SafetyMetaInfoReader metaInfoReader =
					new SafetyMetaInfoReader(safetyCodeReader);
				// must read MetaInfo as first table!
				metaInfoReader.ReadSection();


				// the section that contains all strings
				SafetyStringTableReader commonStringTableReader =
					new SafetyStringTableReader(safetyCodeReader, CodeFormatSectionTags.MetaStringTable);
				commonStringTableReader.ReadSection();

				
				// read meta info
				this._objectMetaInfo = metaInfoReader.GetMetaInfoObject(commonStringTableReader);

				SafetyStringTableReader safetyDecStringTableReader = null;
				SafetyValueTableReader valueTableReader = null;

				bool bCorruptCodeInBuildObjDone			= false;

				//	this has no real meaning since we do not really write the array 
				//	with a corrupted string and check them afterwards. Nevertheless,
				//	we need the code infrastructure to do the necessary stuff
				//	and to trigger checks
				if (TestHelper.DataManipulationManager != null)
				{
					bool bSwitchEntriesInBuildObj	= false;
					if ((bool)TestHelper.DataManipulationManager.ManipulateIncomingObject(
						bSwitchEntriesInBuildObj, "BuildObjectFromCode_SwitchEntries_GVL"))
					{
						// first colex init values, then strings
						valueTableReader = new SafetyValueTableReader(safetyCodeReader);
						valueTableReader.ReadSection();

						safetyDecStringTableReader = new SafetyStringTableReader(safetyCodeReader,
							CodeFormatSectionTags.ContentStringTable);
						safetyDecStringTableReader.ReadSection();
						bCorruptCodeInBuildObjDone	= true;
					}
					else if ((bool)TestHelper.DataManipulationManager.ManipulateIncomingObject(
						bSwitchEntriesInBuildObj, "BuildObjectFromCode_SkipEntry_GVL"))
					{
						// create the string table reader but skip reading it
						safetyDecStringTableReader = new SafetyStringTableReader(safetyCodeReader,
							CodeFormatSectionTags.ContentStringTable);

						valueTableReader = new SafetyValueTableReader(safetyCodeReader);
						// this time we read the value table
						valueTableReader.ReadSection();
						
						bCorruptCodeInBuildObjDone	= true;

					}

				}

				// default processing, no spcial test injection
				if (!bCorruptCodeInBuildObjDone)
				{
					// old/initial code: read content string table and decl table
					// first ode/service pack with value table:
					// adding value table to make the code more readable
					// must read the content string table first!
					safetyDecStringTableReader = new SafetyStringTableReader(safetyCodeReader,
						CodeFormatSectionTags.ContentStringTable);
					// The content string table comes before the value table, matching the write
					// order.
					safetyDecStringTableReader.ReadSection();

					// second ode/service pack with value table:
					// adding value table to make the code more readable
					valueTableReader = new SafetyValueTableReader(safetyCodeReader);
					valueTableReader.ReadSection();
					
				}

				

				//  read the id table. this table will reside in the object data but
				//  is part of the per task safety block. the target us using this table
				SafetyVarIdTableReader safetyIdTableReader = null;
				// The id table is optional; code saved without one still loads, and a null reader
				// is passed on below.
				if ((this._declIdTable != null) && (this._declIdTable.Length > 0))
				{
					safetyIdTableReader =
						new SafetyVarIdTableReader(new SafetyCodeReader(this._declIdTable));
					safetyIdTableReader.MandatorySection = false;
					safetyIdTableReader.ReadSection();
				}

				// read the declaration table
				SafetyDeclarationTableReader safetyDeclTableReader = 
					new SafetyDeclarationTableReader(safetyCodeReader);
				// Optional because older code may lack the declaration section.
				safetyDeclTableReader.MandatorySection = false;
				safetyDeclTableReader.ReadSection();

				SafetyCodeReaderHelper codeReaderHelper = new SafetyCodeReaderHelper();
				declObj.CodeGetDeclarationsFromCode(codeReaderHelper,
					safetyDecStringTableReader, valueTableReader, safetyDeclTableReader, safetyIdTableReader);

                ((SafetyVarDeclObject)(this._interface)).CheckerIdToEntryId = _checkerIdToLineNumber;

				//we don't rebuild the obj mi, so we need to set the crc explicitly
				this._objectMetaInfo.OverallCRC = (uint)safetyCodeReader.ReadOverallCrc();
			}
			catch (ApplicationException)
			{
                throw new SafetyException(string.Format(StringsSafety.ErrorDeserialization0, 
					this.ObjectName));
			}
		}

		//
		//============================================================
		//
		public override object Clone()
		{
			// Deep copy: arrays, maps and reference infos are cloned, while the meta object is
			// shared. The embedded declaration object is cloned and re-owned by the copy.
			SafetyGVLObject newGVL = new SafetyGVLObject();
			newGVL._objectMetaInfo = this._objectMetaInfo.Clone();
			newGVL._code = (this._code != null) ? (byte[])this._code.Clone() : null;
			newGVL._bCanBuildObject = this._bCanBuildObject;
			newGVL._checkerIdToLineNumber = 
				(Hashtable)this._checkerIdToLineNumber.Clone();		
			newGVL._extObjRef = new LMObjectIDs(this._extObjRef);
			newGVL._declIdTable = (this._declIdTable != null) ? (byte[])this._declIdTable.Clone() : null;
			newGVL._interface = (ISafetyVarDeclObject)((ICloneable)this._interface).Clone();
			newGVL._interface.OwnerObject = newGVL;
            newGVL._metaObject = this._metaObject;
			newGVL._refObjIdents = new List<ObjectMetaInfo>();
			
			foreach (ObjectMetaInfo info in this._refObjIdents)
			{
				newGVL._refObjIdents.Add(info.Clone());
			}
			return newGVL;
		}

		//========================================================================
        #endregion

		#region events

		[SuppressMessage("AP.Patterns", "EventPattern")]
		public event EmbeddedObjectChangedEventHandler IFChanged;

		protected virtual void OnIFChanged(EmbeddedObjectChangedEventArgs e)
		{
			if (IFChanged != null)
			{
				IFChanged(this, e);
			}
		}

		//========================================================================
		#endregion

		#region virtual methods

		public void CommitObjectChange()
		{
			// Create a new global interface object and try to generate code
			SafetyVarDeclObject safetyVarDeclObject = new SafetyVarDeclObject();
			safetyVarDeclObject.OwnerObject = this;

			bool bError = false;
			try
			{
				if (this._code != null)
				{
					ObjectMetaInfo meta = this.ObjectMetaInfo;
					// Reading code replaces the meta info, so it is saved before the read and
					// restored afterwards.
					BuildObjectFromCode(safetyVarDeclObject);
					this.ObjectMetaInfo = meta;
				}
				GenerateCode();
				BuildObjectFromCode();
			}
			catch (Exception exp)
			{
				bError = true;
				throw exp;
			}
			finally
			{  
				// Runs on both success and failure so that editors always get notified.
				OnIFChanged(new EmbeddedObjectChangedEventArgs(safetyVarDeclObject, bError));				
			}
		}

		public override void HandleRenamed()
		{
			base.HandleRenamed();
			// Renaming changes the object name used in the code, so the code is regenerated.
			SafetyGVLEditor.DoCommitObjectChange(this);
		}

		public override void AfterClone()
		{
			// embedded object: set owner reference
			this.Interface.OwnerObject = this;
		}

		public override void AfterDeserialize()
		{
			// embedded object: set owner reference
			this.Interface.OwnerObject = this;

		}

		[SuppressMessage("AP.Naming", "AvoidReservedWords")]
		public override ISafetyVarDeclObject Interface
		{
			get 
			{ 
				return this._interface; 
			}
			set 
			{ 
				this._interface = value; 
				this._interface.OwnerObject = this;
			}
		}

		//========================================================================
		public override string GetPositionText(long nPosition)
		{
			string sWord = base.GetPositionText(nPosition);
			if (sWord != null)
			{
				return sWord; 
			}

			string objWord = null;
			string objType = null;
            if (this.Interface != null)
			{
                objWord = this.Interface.GetPositionText(nPosition);
                objType = StringsSafety.Decl;
			}

			if (objWord == null || objType == null)
				return null;
			else
				return string.Format("{0} ({1})", objWord, objType);
		}

		//========================================================================
		public override string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			string sResult = null;
			if (this.Interface != null)
			{
				sResult = this.Interface.GetContentString(ref nPosition, ref nLength, bWord);
			}
			return sResult;
		}

		//
		//============================================================
		//
		[SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public override IEmbeddedObject[] EmbeddedObjects 
		{
			get 
			{
                return new IEmbeddedObject[] { this.Interface };
			}
		}

        /// <summary>
        /// Determines whether this GVL object accepts the 
        /// specified parent object as its new owner.
        /// </summary>
        /// <param name="parentObject">parentObject: The object to be 
        /// checked as a new parent</param>
        /// <returns>true: The operation is allowed
        /// false: The operation is not allowed</returns>
        public override bool AcceptsParentObject(IObject parentObject)
        {
            if (parentObject == null)
            {
                return false; // no parent -> unacceptable
            }

            // check if its an application
            if (ReflectionHelper.CheckImplementsInterface(parentObject, typeof(ISafetyApplicationObject).FullName))
            {
                // GVL inside an application
                return true;
            }
            else
            {
                // GVL in no supported location
                return false;
            }
        }

        /// <summary>
        /// Checks the relationship to the specified parent object.
        /// </summary>
        /// <returns>0 if the relationship is valid, -1 otherwise</returns>
        public override int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            if (parentObject == null)
            {
                return 0;
            }

            // check if its an application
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
		/// Builds a language-model XML for the compiler: application and, for libraries, library
		/// ids, plus the global interface text with a hide-locals attribute for libraries and a
		/// fixed signature attribute.
		/// </summary>
		public string GetLanguageModel()
		{
			if (this._metaObject == null)
			{
				throw new SafetyException(StringsSafety.InternalErrorOccured);
			}

			Guid applicationGuid = Guid.Empty;
			Guid plcLogicGuid = Guid.Empty;

			// The application id is only written when the parent really is a safety application;
			// otherwise it stays empty and the attribute is left out.
			if (_metaObject.ParentObjectGuid != Guid.Empty)
			{
				IMetaObject iMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(
					_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
				Debug.Assert(iMetaObject != null);

				// the parent object of a safety gvl is an application object
				if (iMetaObject.Object is ISafetyApplicationObject)
				{
					applicationGuid = iMetaObject.ObjectGuid;
				}
			}

			StringWriter st = new StringWriter();
			XmlTextWriter wr = new XmlTextWriter(st);
			wr.WriteStartElement("language-model");
			if (applicationGuid != Guid.Empty)
			{
				wr.WriteAttributeString("application-id", applicationGuid.ToString());
			}
			if (plcLogicGuid != Guid.Empty)
			{
				wr.WriteAttributeString("plclogic-id", plcLogicGuid.ToString());
			}
			// Set whether the Language Model is from a library or a project
			IProject proj = ((IEngine)(APEnvironment.Engine)).Projects.GetProjectByHandle(_metaObject.ProjectHandle);
			Debug.Assert(proj != null);

			if (proj.Library)
			{
				wr.WriteAttributeString("library-id", proj.Id);
			}

			wr.WriteStartElement("global-interface");
			wr.WriteAttributeString("id", XmlConvert.ToString(_metaObject.ObjectGuid));
			wr.WriteAttributeString("name", _metaObject.Name);

			StringBuilder sb = new StringBuilder();
			
            //var table entry to code
            string declaration = "VAR_GLOBAL\r\nEND_VAR\r\n";
            // The snippet provider's text overrides the default VAR_GLOBAL block.
            declaration = ((ILanguageModelSnippetProvider)this.Interface).GetDeclarationSnippet();
         
			if (declaration != null)
			{
				if (proj.Library)	// In case of a project, this attribute translates to %A swtiches on the global interface
				{// which is forbidden
					sb.Append("{attribute '" + CompileAttributes.ATTRIBUTE_HIDE_ALL_LOCALS + "'}");
					sb.Append("\r\n");
				}

				// structure hash (if the value is equal to (1 << 30) then the attribute can be ignored)
				String stHash = String.Format("attribute '{0}' := '{1}'", CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG, 1 << 30);
				sb.Append("{" + stHash + "}\r\n");

				sb.AppendFormat("{0}\r\n", declaration);
			}

			wr.WriteElementString("interface", sb.ToString());
			wr.WriteEndElement();
			wr.WriteEndElement();
			wr.Close();       

			TempLanguageModelProvider tempProvider = 
                    new TempLanguageModelProvider(st.ToString());
            // The model is registered without being made permanent, then returned as text.
            APEnvironment.LanguageModelMgr.PutLanguageModel(tempProvider, false);

            return tempProvider.GetLanguageModel();
		}

        // return the index of the variable.
        // return bool according to success
        // return type of the referenced variable 
        internal override bool FindVariable(string stVarName, out int nIndex, out string stType)
        {
            nIndex = -1;
            stType = String.Empty;
			
			if (this._interface != null)
			{
				for (int ii = 0; ii < this._interface.TableEntries.Count; ++ii)
				{
                    if (this._interface.TableEntries[ii].Name.ToLowerInvariant() ==
                        stVarName.ToLowerInvariant())
                    {
					    nIndex = ii;
                        stType = this._interface.TableEntries[ii].Type;
					    return true;
                    }
                }
            }
            
			return false;
        }

		#region Find/Replace String Art
		//========================================================================
		public SearchableTextBlock[] GetSearchableTextBlocks(long nPosition, int nLength)
		{
			return GetSearchableTextBlocks();
		}

		//
		//============================================================
		//
		public SearchableTextBlock[] GetSearchableTextBlocks()
		{
			IFindReplace frIf = this.Interface as IFindReplace;
			ArrayList arrBlocks = new ArrayList();
			if (frIf != null)
			{
				SearchableTextBlock[] mySearchables = frIf.GetSearchableTextBlocks();
				if (mySearchables != null)
				{
					arrBlocks.AddRange(mySearchables);				
				}
			}
			SearchableTextBlock[] arrResult = new SearchableTextBlock[arrBlocks.Count];
			arrBlocks.CopyTo(arrResult);
			return arrResult;	
		}

		//
		//============================================================
		//
		public void Replace(long nPosition, int nLength, string stReplacement)
		{
			IFindReplace frIf = this.Interface as IFindReplace;
			if (frIf != null)
			{
				frIf.Replace(nPosition, nLength, stReplacement);
			}
		}

		#endregion
	}


}


//############################################################################
// End of File
