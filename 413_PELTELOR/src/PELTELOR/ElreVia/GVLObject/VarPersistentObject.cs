/*
 * Builds compiler input for a persistent global variable list. GetLanguageModel parses the user
 * declaration, and GetInterface rewrites it into a hidden bookkeeping header plus a persistent
 * VAR_GLOBAL block, adding mapping variables, checksum attributes and dummy gap fillers according
 * to the active compiler version. The output is XML holding that list, a helper GVL, an __persinit
 * function and, when mapped variables exist, a __var_persistent_write function. The stored
 * variable order comes from PersistentVariableManager, keyed by the object's GUID, so it is
 * reachable only once MetaObject is set. CleanList and CheckIfListIsChanged compare or reset that
 * order, and find/replace and refactoring go to the embedded declaration object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Files;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Views;
using PELTELOR.ElreVia.VarDeclObject;

#pragma warning disable 1591 // no documentation
namespace PELTELOR.ElreVia.GVLObject
{
	/// <summary>
	/// Summary description for VarPersistentObject.
	/// </summary>
	[TypeGuid("{261bd6e6-249c-4232-bb6f-84c2fbeef430}")]
	[StorageVersion("3.3.0.0")]
	public class VarPersistentObject : GenericObject2, IPersistentGVLObject3, ILanguageModelProvider, IFindReplace2, IFindReplace, ILanguageModelProviderWithDependencies, IGenericInterfaceExtensionProvider, ISupportRefactoring, ILanguageModelProviderBuildPropertiesControl, IHasNetVarProperties
	{
		private static readonly Guid GUID_GUIDGVL = new Guid("{32296483-2FDA-4B85-BF20-32B829E00490}");

		/// <summary>
		/// Returned by both Namespace and NamespaceGuid, so every instance reports the same
		/// namespace.
		/// </summary>
		private static readonly Guid GUID_POUNAMESPACE = new Guid("{E5B60C93-5445-4e40-ADA9-CD9C005549B4}");

		/// <summary>
		/// Emitted as the value of the 'authentification' attribute in every generated header,
		/// whatever the compiler version.
		/// </summary>
		public static readonly Guid GUID_AUTHENTIFICATION = new Guid(0xd433c4d1, 0x208a, 0x4b7a, 0xb4, 0xba, 0xe3, 0xc7, 0x7e, 0x67, 0xe4, 0x6b);

		/// <summary>
		/// Opening line of the persistent block; {0} receives "RETAIN" or an empty string from
		/// GetInterface.
		/// </summary>
		private const string s_stDeclString = "\r\n\t\t\tVAR_GLOBAL PERSISTENT {0}\r\n\t\t\t";

		/// <summary>
		/// Header variables; {0} is the list name, which feeds __CRC and __MaxOffset, and {1} is
		/// the application name. Doubled braces leave single literal braces after string.Format.
		/// __persinit reads and writes __dwChecksum, __ulLength, __bInitNew and __stApplicationName
		/// by these names.
		/// </summary>
		private const string s_stImplVarsTemplate = "\r\n\t\t\t\t{{attribute 'hide'}}\r\n\t\t\t\t__stApplicationName : STRING(31) := '{1}';\r\n\t\t\t\t{{attribute 'hide'}}\r\n\t\t\t\t__dwChecksum : DWORD := __CRC({0});\r\n\t\t\t\t{{attribute 'hide'}}\r\n\t\t\t\t__ulLength : DWORD := __MaxOffset({0});\r\n\t\t\t\t{{attribute 'hide'}}\r\n\t\t\t\t__bInitNew : BOOL  := FALSE;\r\n\t\t\t\t{{attribute 'hide'}}\r\n\t\t\t\t__bDummyForAlignment   : ARRAY [0..2] OF BYTE;\r\n\t\t\t";

		private const string s_stGlobalDecl = "\r\n\t\t\t{implicit on}\r\n\t\t\t{attribute 'qualified_only'}\r\n\t\t\tVAR_GLOBAL CONSTANT\r\n\t\t\t\t{attribute 'hide'}\r\n\t\t\t\t{attribute 'noinit'}\r\n\t\t\t\t{warning disable C0228}\r\n\t\t\t\t__bInitNew2 : ARRAY [0..0] OF BOOL;\r\n\t\t\tEND_VAR\r\n\t\t\t{implicit off}\r\n\t\t\t";

		private const string s_stGlobalDecl_3560 = "\r\n\t\t\t{implicit on}\r\n\t\t\t{attribute 'qualified_only'}\r\n\t\t\tVAR_GLOBAL CONSTANT\r\n\t\t\t\t{attribute 'hide'}\r\n\t\t\t\t{attribute 'noinit'}\r\n\t\t\t\t{warning disable C0228}\r\n\t\t\t\t__bInitNew2 : ARRAY [0..0] OF BOOL := [0];\r\n\t\t\tEND_VAR\r\n\t\t\t{implicit off}\r\n\t\t\t";

		/// <summary>
		/// Backing field of Interface; the find/replace, position and refactoring calls all forward
		/// to it.
		/// </summary>
		private IVarDeclObject _interface;
		/// <summary>
		/// Holds only a NetVarProperties instance, because the setter stores through an 'as' cast.
		/// </summary>
		private NetVarProperties _netVarProperties;
		private IMetaObject _metaObject;
		/// <summary>
		/// May be null; in that case the event methods of IGenericInterfaceExtensionProvider throw
		/// NotImplementedException.
		/// </summary>
		private IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider;
		/// <summary>
		/// Holds deserialized persistent variables until a meta object is assigned, because
		/// MyPersistents can reach the manager's list only through the meta object's GUID.
		/// </summary>
		private LList<PersVariable> _persvariableTemp;
        
		/// <summary>
		/// Created once per instance and kept by serialization and deep duplication. It is the "id"
		/// of the __persinit POU and the value of the 'init_related_code' attribute.
		/// </summary>
		[DefaultSerialization("guidinit")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private Guid _guidInitFunction = Guid.NewGuid();

		/// <summary>
		/// Id of the generated __var_persistent_write POU. GetLanguageModel removes the language
		/// model stored under this id when no mapped variables exist.
		/// </summary>
		[DefaultSerialization("guidcyclic")]
		[StorageVersion("3.3.1.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private Guid _guidCyclicFunction = Guid.NewGuid();

		/// <summary>
		/// Written into the declaration as the 'dummy' attribute by GetDeclarationSnippet.
		/// CleanList increments it when it cannot rebuild the list, so the declaration text
		/// changes.
		/// </summary>
		[DefaultSerialization("dymmattributecount")]
		[StorageVersion("3.4.4.30-3.4.999.999;3.5.1.0")]
		[StorageDefaultValue(0)]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private int _nDummyAttributeCount = 0;

		/// <summary>
		/// Returned by UniqueIdGenerator to number child objects.
		/// </summary>
		private LocalUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();
        
        /// <summary>
        /// Setting Interface through its property also makes this object the owner of the new
        /// declaration object.
        /// </summary>
        public VarPersistentObject()
            : base()
        {
            // Goes through the Interface setter rather than the field so that OwnerObject is set.
            Interface = APEnvironment.CreateVarDeclObject();
            // The result may be null, and the event methods check for that.
            _baseGenericInterfaceExtensionProvider = APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl();

            // HACK: SerializeTextObject does not know what PersistentVariableManager is (assembly reference problem),
            // thus trigger it now
            PersistentVariableManager pvm = PersistentVariableManager.Singleton;
		}
    
	
		/// <summary>
		/// Write-only in practice: the getter always yields null and the setter saves a non-empty
		/// array into _persvariableTemp. The MetaObject setter later moves that array into the
		/// manager's list.
		/// </summary>
		[DefaultSerialization("persvarlist")]
		[StorageVersion("3.4.4.20")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		[StorageDefaultValue(null)]
		PersVariable[] ListToSerialize
		{
			get
			{
				// Always null, so the saved list is never produced from this property;
				// StorageDefaultValue(null) matches that.
				return null; 
			}
			set
			{
                // A null or empty array leaves _persvariableTemp unchanged, so nothing is queued.
                if(value != null && value.Length > 0)
                {
                    _persvariableTemp = new LList<PersVariable>();
                    _persvariableTemp.AddRange(value);
                }
			}
		}
        
        /// <summary> Gets or sets the variable declaration object.</summary>
        [DefaultSerialization("Interface")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public IVarDeclObject Interface 
        { 
            // Returns the embedded declaration object whose text is the source of every parse in
            // this class.
            get 
            { 
                return _interface; 
            }
            set
            {
                // The value must not be null, because the next line dereferences it to set
                // OwnerObject.
                _interface = value;
                _interface.OwnerObject = this;
            }
        }

        /// <summary> Gets or sets the NetVarProperties object.</summary>
        [DefaultSerialization("NetVarProperties")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public INetVarProperties NetVarProperties
        {
            get
            {
                return _netVarProperties;
            }
            set
            {
                // Any other INetVarProperties implementation is stored as null because of the 'as'
                // cast.
                _netVarProperties = value as NetVarProperties;
            }
        }

        /// <summary>
        /// Creates a NetVarProperties object with initialized fields.
        /// </summary>
        /// <returns>The NetVarProperties object.</returns>
        public INetVarProperties CreateNetVarProperties()
        {
            // Each call creates two new task slot GUIDs, so two created objects never share slots.
            return new NetVarProperties() { guidTaskStartSlot = Guid.NewGuid(), guidTaskEndSlot = Guid.NewGuid() };
        }

		#region IGVLObject Members

        /// <summary> Gets the variable declaration object</summary>
        public IVarDeclObject VarDeclObject
        {
            // Same object as Interface.
            get { return this.Interface; }
        }

		/// <summary> 
       /// Determines, whether a GVL can be renamed.
        /// </summary>        
		public bool CanRename
		{
			get
			{
				// Renaming is always allowed, and HandleRenamed does nothing afterwards.
				return true;
			}
		}

		#endregion

		/// <summary>
		/// Gets the GUID of the Namespace this Object lives in
		/// </summary>
		public Guid Namespace
		{
			get
			{
				// Forwards to the static NamespaceGuid so that instance and static callers get the
				// same value.
				return VarPersistentObject.NamespaceGuid;
			}
		}

		/// <summary>
		/// Gets the GUID of the Namespace this Object lives in
		/// </summary>
		public static Guid NamespaceGuid
		{
			get
			{
				return VarPersistentObject.GUID_POUNAMESPACE;
			}
		}

		/// <summary>
		/// Static property, returns the TypeGuid for this class
		/// </summary>
		public new static Guid TypeGuid

		{
			get
			{
				// Reads the TypeGuid attribute by reflection. Index 0 exists because the class
				// declares exactly one such attribute, and inherit is false so base class
				// attributes are ignored.
				object[] typeGuidAttributes = typeof(VarPersistentObject).GetCustomAttributes(typeof(TypeGuidAttribute), false);
				TypeGuidAttribute typeGuidAttribute = (TypeGuidAttribute)typeGuidAttributes[0];
				return typeGuidAttribute.Guid;
			}
		}


		/// <summary>
		/// GetPositionText for retrieving the position inside the declAration
		/// Used for example for Persistent ComNames to display the position to the user
		/// </summary>
		/// <param name="nPosition">the position index</param>
		/// <returns></returns>
		public string GetPositionText(long nPosition)
		{
			// Returns null when no declaration object is attached; otherwise the declaration
			// object computes the text.
			if(null == _interface)
				return null;
			else
				return _interface.GetPositionText(nPosition);

		}


		/// <summary>
		/// GetContent for retrieving the Variable Name at the position
		/// </summary>
		/// <param name="nPosition">position index</param>
		/// <param name="nLength">length</param>
		/// <param name="bWord">Flag if the project should use the lenght to retrie a word(true/false)</param>
		/// <returns>string with content</returns>
		public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			// Both ref arguments are passed on unchanged, so the declaration object may adjust the
			// position and length the caller sees.
			if(null == _interface)
				return null;
			else
				return _interface.GetContentString(ref nPosition, ref nLength, bWord);
		}
        /// <summary>
        /// The setter is also the point where queued deserialized variables reach the manager.
        /// </summary>
        public IMetaObject MetaObject
        {
            get { return _metaObject; }
            set
            {
                _metaObject = value;
                // Moves the queue only when both the queue and the new meta object exist; setting
                // null keeps the queue for a later assignment.
                if (_persvariableTemp != null && _metaObject != null)
                {
                    // MyPersistents resolves through _metaObject, which was assigned just above,
                    // so the entries land in this object's manager list.
                    MyPersistents.AddRange(_persvariableTemp);
                    // Cleared so that a later reassignment of MetaObject does not add the same
                    // entries a second time.
                    _persvariableTemp = null;
                }
            }
        }

		public bool CheckName(string stName)
		{
			return Common.CheckIdentifier(stName);
		}

		public void HandleRenamed()
		{
			// hey, no problem here!
		}

		/// <summary>
		/// Names the parent object for update only when it is an application; any other parent, a
		/// missing stub or a root-level list gives an empty array.
		/// </summary>
		public Guid[] ObjectsToUpdate
		{
			get
			{
				if (_metaObject.ParentObjectGuid != Guid.Empty)
				{
					IMetaObjectStub stub = ((IObjectManager)APEnvironment.ObjectMgr).GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
					// IsAssignableFrom checks the stub's runtime type against IApplicationObject
					// without loading the object itself.
					if (stub == null || stub.ObjectGuid == Guid.Empty || !typeof(IApplicationObject).IsAssignableFrom(stub.ObjectType))
						return new Guid[0];
					return new Guid[1] { _metaObject.ParentObjectGuid };
				}
				else
					return new Guid[0];
			}
		}

		/// <summary>
		/// Picks the declaration form that carries an AT address in the non-extended branch of
		/// GetInterface.
		/// </summary>
		private static bool CompilerVersionGreater33140
		{
			get
			{
				return ((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 3, 1, 40)
					|| ((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 4, 0, 0); // V3.4 is treaten as bugfix version (because of NO BREAKING CHANGES POLICY)
			}
		}

		private static bool CompilerVersionGreater34000
		{
			get
			{
				return ((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 4, 0, 0); // V3.4 is treaten as bugfix version (because of NO BREAKING CHANGES POLICY)
			}
		}

		private static bool CompilerVersionGreater33210
		{
			get
			{
				return ((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 3, 2, 10);
			}
		}

		private static bool CompilerVersionGreater3310
		{
			get
			{
				return ((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 3, 1, 0);
			}
		}

		/// <summary>
		/// Generates an interface for a persistent GVL.
		/// </summary>
		/// <param name="sign">the input signature that should be tagged as persistent</param>
		/// <param name="stInterface">the input code that was used to generate <paramref name="sign"/></param>
		/// <param name="stName">the name of the GVL</param>
		/// <param name="stApplicationName">the name of the application (parent object) of the GVL</param>
		/// <param name="signout">the resulting parse tree. May be the same as the input if something went wrong.</param>
		/// <param name="varsSorted">the persistent variables in storage order; filled temporarily from <paramref name="sign"/> if empty</param>
		/// <param name="bExtendedPersistent">whether extended persistent variables are generated</param>
		/// <returns>the resulting code</returns>
		private string GetInterface(ISignature2 sign, string stInterface, string stName, string stApplicationName, out ISignature2 signout, LList<PersVariable> varsSorted, bool bExtendedPersistent)
		{
			#region init

			// A RETAIN flag on the first variable alone decides the keyword for the whole block;
			// an empty signature gives no flag.
			string stFlags = string.Empty;
			if(sign.All.Length > 0 && sign.All[0].GetFlag(VarFlag.Retain))
				stFlags = "RETAIN";
			string stDecl = string.Format(s_stDeclString, stFlags);

			StringBuilder sb = new StringBuilder();

			bool compilerVersionGreater33180 = ((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 4, 1, 80);

			bool compilerVersionGreater33200 = ((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 4, 2, 0);
			
			bool compilerVersionGreater33420 = ((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 4, 4, 0);
			
			// table_persistent version 4 with additional dummy byte
			bool compilerVersionGreater33430 = ((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 4, 4, 30);
			
			// new Extended Persistent Variables in GVL with optional padding
			bool compilerVersionGreater33450 = ((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 4, 5, 0);
			
			bool compilerVersionGreater33451 = ((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 4, 5, 20);
			
			// new Checksum calculation for Extended Persistent Variables after changes in functionsname mangling
			bool compilerVersionGreater33456 = ((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 4, 5, 60);

			// add flags for extendend persistent
			bool compilerVersionGreater33458 = ((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 4, 5, 110);

			// storage optimization R2
			bool compilerVersionGreater3358 = ((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 5, 0, 0);

			// Fixed padding issue and ISignature.Checksum calculation; structs without gap in persistent
			bool compilerVersionGreater3359 = ((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 5, 1, 0);
						
			bool compilerVersionGreater335020 = ((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 5, 2, 0);
			
			// new compiler attribute for checksum calculation V3.5.3.40
			bool compilerVersionGreater335340 = ((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 5, 3, 40);
			
			bool compilerVersionGreater335_4_0 = ((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 5, 4, 0);
			
			bool compilerVersionGreater335_5_0 = ((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 5, 5, 0);
			
			bool compilerVersionGreater335_6_0 = ((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 5, 6, 40);
			
			bool compilerVersionGreater335_7_0= ((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 5, 7, 0);

			bool compilerVersionGreater335_7_30 = ((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 5, 7, 30);

			bool compilerVersionGreater335_9_0 = ((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 5, 9, 0);
			
			bool compilerVersionGreater335_10_0 = ((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 5, 10, 0);
			
			bool compilerVersionGreater335_10_100 = ((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 5, 10, 100);
			
			bool compilerVersionGreater335_11_0 = ((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 5, 11, 0);
			
			bool compilerVersionGreater335_12_20 = ((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 5, 12, 20);
			
			string stDeclTempl = "attribute '{0}'";
			string stDeclTempl2 = "attribute '{0}' := '{1}'";

			bool doDummyNames = compilerVersionGreater33430 && !compilerVersionGreater3358 | compilerVersionGreater3359;
			bool doFilterDummies = compilerVersionGreater33450 && !compilerVersionGreater3358 | compilerVersionGreater335020;
			bool doDummySizeAndCrc = compilerVersionGreater33451 && !compilerVersionGreater3358 | compilerVersionGreater3359;
			bool doDummyDataType = compilerVersionGreater33456 && !compilerVersionGreater3358 | compilerVersionGreater335340;

			bool compilerVersionGreater335350 = ((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 5, 3, 50);
			bool compilerVersionGreater34561 = ((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 4, 5, 61);
			bool compilerVersionGreater34570 = ((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 4, 5, 70);

			bool doCompiledDummySize = compilerVersionGreater34561 && !compilerVersionGreater3358 | compilerVersionGreater335_4_0;
			bool doInt32Attribute = compilerVersionGreater34561 && !compilerVersionGreater3358 | compilerVersionGreater335350;
			bool doResetGap = compilerVersionGreater34570 && !compilerVersionGreater3358 | compilerVersionGreater335_4_0;

			bool compilerVersionGreater335_20_0 = ((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 5, 20, 0);
			
			#endregion


            #region create init Struct			
			// When dummy naming is active, any error or warning from the first parse makes
			// GetInterface return the user text unchanged at the early exit below.
			bool bMsgError = false;			
			if(doDummyNames)
			{
				// check for dummy variables only created
				// if dummy names create enabled
				foreach(IMessage msg in sign.Messages)
				{
					if(msg.Severity == Severity.Error || msg.Severity == Severity.Warning)
					{
						bMsgError = true;
						break;
					}                
				}
			}
			
			if(compilerVersionGreater33420)
            {
				string[] attributes = sign.Attributes;
				
				bool bSortAttributes = compilerVersionGreater335_10_100 && !compilerVersionGreater335_11_0;
				if (compilerVersionGreater335_12_20 | bSortAttributes)
				{
					LSortedList<string, string> sortedTable = new LSortedList<string, string>();
					foreach(string attr in attributes)
					{
						sortedTable.Add(attr, attr);
					}
						
					// Writes the sorted names back over the same array that the emitting loop
					// below walks.
					sortedTable.Keys.CopyTo(attributes, 0);
				}
				else if (!compilerVersionGreater335_10_0)
				{
					Hashtable table = new Hashtable();
					foreach(string attr in attributes)
					{
						// Hashtable.Add throws on a repeated key, so attribute names are expected
						// to be distinct.
						table.Add(attr, attr);
					}
						
					table.Keys.CopyTo(attributes, 0);
				}
                foreach (string attr in attributes)
                {
                    string attrVal = sign.GetAttributeValue(attr);
                    if(compilerVersionGreater335_7_0 && attr == CompileAttributes.ATTRIBUTE_COMMENT)
                	{
                    	sb.AppendLine("(*" + attrVal + "*)");
                	}
                    else if(compilerVersionGreater335_7_0 && attr == CompileAttributes.ATTRIBUTE_DOCUCOMMENT)
                    {
                        // Prefixes every line of a multi-line value; "a\r\nb" becomes
                        // "///a\r\n///b".
                        string commentForDocumentation = attrVal.Replace("\r\n", "\r\n///");
                        sb.AppendLine($"///{commentForDocumentation}");
                    }                	
                	else
                	{
	                    string stattr = null;
	                    // An empty value yields {attribute 'x'}; otherwise {attribute 'x' := 'v'}.
	                    if (String.IsNullOrEmpty(attrVal))
	                    {
	                        stattr = string.Format(stDeclTempl, attr);
	                    }
	                    else
	                    {
	                        stattr = string.Format(stDeclTempl2, attr, attrVal);
	                    }
	                    sb.AppendLine("{" + stattr + "}");
                	}
                }
            }
            // Extended lists fix their checksums to those of the plain mapped form. The plain text
            // is built by a nested call, parsed again, and its checksums are written as override
            // attributes.
            if (bExtendedPersistent && doDummyNames)
            {
	            ISignature2 signstruc;
	            // With null varsSorted and bExtendedPersistent false, the nested call uses only
	            // the non-extended branch. It never reads varsSorted and does not recurse again.
	            string stInterfaceStruc = GetInterface(sign, stInterface, stName, stApplicationName, out signstruc, null, false);
				// Parses the full nested output, header included, without the {allowpaths} prefix
				// that ParseSignature adds, and overwrites the signature the nested call returned.
				IScanner scanstruc = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner(stInterfaceStruc, false, false, true, false);
				scanstruc.AllowMultipleUnderlines = true;
				IParser3 parserstruc = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateParser(scanstruc) as IParser3;
				signstruc = parserstruc.ParseGlobalVarlist(stName) as ISignature2;
	            sb.AppendLine("{attribute 'checksum_override' := '" + ((ISignature4)signstruc).Checksum + "'}");
	            sb.AppendLine("{attribute 'checksumnoinit_override' := '" + ((ISignature4)signstruc).ChecksumNoInit + "'}");
	            
	            if (compilerVersionGreater335340)
	            {
	                string stAttrInitRelatedCode = string.Format("attribute 'init_related_code' := '{0}'", _guidInitFunction.ToString());
	                sb.AppendLine("{" + stAttrInitRelatedCode + "}");
	            }
            }
            
            sb.AppendLine("{attribute 'authentification' := '" + VarPersistentObject.GUID_AUTHENTIFICATION + "'}");
            

            if(compilerVersionGreater3358 || (compilerVersionGreater33180 && !compilerVersionGreater33200 || compilerVersionGreater33458 && !compilerVersionGreater3358))
        		sb.AppendLine("{attribute 'vfinitonly'}");
        	else
            	sb.AppendLine("{attribute 'noinit'}");
            sb.AppendLine("{implicit on}");
            sb.AppendLine(stDecl);
            // Emits the hidden bookkeeping variables between implicit on and off, inside a block
            // opened by stDecl.
            sb.AppendLine(string.Format(s_stImplVarsTemplate, stName, stApplicationName));
            sb.AppendLine("{implicit off}");
            sb.AppendLine("END_VAR");
            
            if(!CompilerVersionGreater3310 || bMsgError)
            {
                sb.Append(stInterface);
                signout = sign;
                return sb.ToString();
            }

            #endregion init struct
            
			// sbPers holds the second VAR_GLOBAL block. Only this part is parsed into signout at
			// the end; the header in sb is not.
			StringBuilder sbPers = new StringBuilder();
			sbPers.AppendLine("{implicit on}");
			sbPers.AppendLine(stDecl);
            
            // Numbers the __m/__mapvar variables. It counts only mapped (dotted) variables, so the
            // generated names stay consecutive.
            int currentMappingCount = 0;
            if(!bExtendedPersistent)
            {
	            foreach (IVariable var in sign.All)
	            {
	                string stTempl = string.Empty;

	                {
	                    // Ties messages about this variable to the object GUID of the parsed
	                    // signature.
	                    sbPers.Append("{messageguid '" + ((ISignature)sign).ObjectGuid + "'}");
	                }

	                if(compilerVersionGreater33420) 
	                {
	                    foreach (string attr in var.Attributes)
	                    {
	                        string attrVal = var.GetAttributeValue(attr);

		                    if (attr == CompileAttributes.ATTRIBUTE_COMMENT && compilerVersionGreater335_7_30)
		                        continue;

	                        if (compilerVersionGreater335020)
	                        {
	                            if (attr == CompileAttributes.ATTRIBUTE_COMMENT && !compilerVersionGreater335_6_0)
	                            {
	                                if (compilerVersionGreater335_5_0)
	                                    sbPers.AppendLine("(*" + attrVal + "*)");
	                                else
	                                    sbPers.AppendLine("//" + attrVal);
	                                continue;
	                            }
	                            if (attr == CompileAttributes.ATTRIBUTE_DOCUCOMMENT)
	                            {
	                                sbPers.AppendLine("///" + attrVal);
	                                continue;
	                            }
	                        }

	                        string stattr = null;
	                        if (String.IsNullOrEmpty(attrVal))
	                        {
	                            stattr = string.Format(stDeclTempl, attr);
	                        }
	                        else
	                        {
	                            stattr = string.Format(stDeclTempl2, attr, attrVal);
	                        }
	                        sbPers.AppendLine("{" + stattr + "}");
	                    }
	                }

	                // A dotted name refers to a variable elsewhere. It is declared as a hidden
	                // local variable that carries a map_to attribute with the original path.
	                if (var.Name.Contains("."))
	                {
	                    sbPers.AppendLine("{attribute 'hide'}");
	                    string stAttrMapping = string.Format("attribute 'map_to' := '{0}'", var.OrgName);
	                    sbPers.AppendLine("{" + stAttrMapping + "}");

	                    string mapvarname = null;
	                    if (compilerVersionGreater335_9_0)
	                    {
	                        mapvarname = "__m" + currentMappingCount.ToString();
	                    	while(var.OrgName.Length > mapvarname.Length)
	                        	mapvarname = mapvarname + " ";
	                    }
	                    else
	                    {
	                        mapvarname = "__mapvar" + currentMappingCount.ToString();
	                    }

	                    currentMappingCount++;


	                    // The initial value is kept, so the mapping variable starts with the
	                    // user's value.
	                    if (var.Initial != null)
	                    {
	                        stTempl = (string.Format("{0} : {1} := {2};\r\n", mapvarname, var.Type, var.Initial));
	                    }
	                    else
	                    {
	                        stTempl = (string.Format("{0} : {1};\r\n", mapvarname, var.Type));
	                    }

	                }
	                else if (CompilerVersionGreater33140)
	                {
	                    string address = string.Empty;
	                    if (var.Address != null)
	                    {
	                        address = string.Format("AT {0}", var.Address.ToString());
	                    }

	                    string initial = string.Empty;
	                    if (var.Initial != null)
	                    {
	                        initial = string.Format(":= {0}", var.Initial.ToString());
	                    }

	                    stTempl = string.Format("{0} {1}: {2} {3};\r\n", var.OrgName, address, var.Type, initial);

	                }
	                else  // only CompilerVersionGreater33000 && <= CompilerVersionGreater33140) handled
	                {
	                    if (var.Initial != null)
	                    {
	                        stTempl = (string.Format("{0} : {1} := {2};\r\n", var.OrgName, var.Type, var.Initial));
	                    }
	                    else
	                    {
	                        stTempl = (string.Format("{0} : {1};\r\n", var.OrgName, var.Type));
	                    }


	                }
	                sbPers.Append("{p " + var.SourcePosition.Position + "}");
	                sbPers.Append(' ', (int)var.SourcePosition.PositionOffset);
	                sbPers.Append(stTempl);

                    if(compilerVersionGreater335_6_0 && !String.IsNullOrEmpty(var.Comment))
                    {
    		            sbPers.AppendLine("(*" + var.Comment + "*)");                    	
                    }
	            } 
	        }
            else if (bExtendedPersistent)
            {
            	// The extended branch declares variables in storage order (varsSorted) instead of
            	// source order, and keeps or rewrites Dummy__ entries that fill storage gaps.
            	currentMappingCount = 0;
            	
            	bool sortVars = false;
            	// varsSorted must not be null here. If it is empty, it is filled from the
            	// signature for this call only and emptied again after the loop.
            	if(varsSorted.Count == 0 && sign.All.Length > 0)
            	{
            		sortVars = true;
            		foreach(IVariable v in sign.All)
		            {
		                // Builds an entry from the compiler variable with both numeric arguments
		                // set to zero.
		                PersVariable pttt = PersVariable.FromCompilerVariable(v, 0, 0);
		                varsSorted.Add(pttt);
		            }
            	}
				
		        foreach (PersVariable var in varsSorted)
		        {
		            string stTempl = string.Empty;
		
		            {
		                sbPers.Append("{messageguid '" + ((ISignature)sign).ObjectGuid + "'}");
		            }
					
		            // Dummy entries get position -1, since they have no place in the user source.
		            if(var.Name.StartsWith("Dummy__"))
		            {
		                sbPers.Append("{p -1}");
		            }
		            
		            string[] attrs = var.Attributes;
		            IList<string> attrsValue = var.AttributesValue;

                    if (((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 5, 10, 0))
                    { 
                        for (int i = 0; i < attrs.Length; i++)
                        {
                            string attr = attrs[i];
                            string attrVal = attrsValue[i];

		                    if (compilerVersionGreater335_7_30 && attr == CompileAttributes.ATTRIBUTE_COMMENT)
		                        continue;

                            if (compilerVersionGreater335340 && attr == CompileAttributes.ATTRIBUTE_COMMENT)
	                    	{
	                        	sbPers.AppendLine("(*" + attrVal + "*)");
	                    	}
                            else if (compilerVersionGreater335340 && attr == CompileAttributes.ATTRIBUTE_DOCUCOMMENT)
                            {
	                        	if(compilerVersionGreater335_20_0)
	                        	{
	                        		foreach(string c in StringUtilities.SplitIntoLines(attrVal))
	                        			sbPers.AppendLine("///" + c);
	                        	}
	                        	else
                    				sbPers.AppendLine("///" + attrVal);
                            }
                        	else
	                    	{
                                string stattr = null;
                                if (String.IsNullOrEmpty(attrVal))
                                {
                                    stattr = string.Format(stDeclTempl, attr);
                                }
                                else
                                {
                                    stattr = string.Format(stDeclTempl2, attr, attrVal);
                                }
                                sbPers.AppendLine("{" + stattr + "}");
                            }
                        }
                    }
                    else
                    {
                        int attrCount = 0;
                        foreach (string attr in attrs)
                        {
                            string attrVal = var.AttributesValue[attrCount];

		                    if (compilerVersionGreater335_7_30 && attr == CompileAttributes.ATTRIBUTE_COMMENT)
		                        continue;
		                        
                            if (compilerVersionGreater335340 && attr == CompileAttributes.ATTRIBUTE_COMMENT)
	                    	{
	                        	sbPers.AppendLine("(*" + attrVal + "*)");
	                    	}
	                        else if (compilerVersionGreater335340 && attr == CompileAttributes.ATTRIBUTE_DOCUCOMMENT)
                            {
                                sbPers.AppendLine("///" + attrVal);
                            }
                        	else
	                    	{
                                string stattr = null;
                                if (String.IsNullOrEmpty(attrVal))
                                {
                                    stattr = string.Format(stDeclTempl, attr);
                                }
                                else
                                {
                                    stattr = string.Format(stDeclTempl2, attr, attrVal);
                                }
                                sbPers.AppendLine("{" + stattr + "}");

                                attrCount++;
                            }
                        }
                    }
		            // Dotted names become mapping variables like those in the non-extended branch.
		            // Dotted dummy names are excluded and handled below as ordinary declarations.
		            if (var.Name.Contains(".") && !var.Name.Contains("Dummy__"))
		            {
		                sbPers.AppendLine("{attribute 'hide'}");
		                // Unlike the non-extended branch, the path comes from var.Name, since
		                // PersVariable is used here and not the compiler variable's OrgName.
		                string stAttrMapping = string.Format("attribute 'map_to' := '{0}'", var.Name);
		                if (compilerVersionGreater335_7_0)
		                {
		                	string stAttrChkName = string.Format("attribute 'Checksum_Name' := '{0}'", var.Name.ToUpperInvariant());
		                    sbPers.AppendLine("{" + stAttrChkName + "}");
		                	string stAttrChkType = string.Format("attribute 'Checksum_Type' := '{0}'", var.TypeCRC.ToString());
		                    sbPers.AppendLine("{" + stAttrChkType + "}");
		                }
		                sbPers.AppendLine("{" + stAttrMapping + "}");

	                    string mapvarname = null;
	                    if (compilerVersionGreater335_9_0)
	                    {
	                        mapvarname = "__m" + currentMappingCount.ToString();
	                    	while(var.Name.Length > mapvarname.Length)
	                        	mapvarname = mapvarname + " ";
	                    }
	                    else
	                    {
	                        mapvarname = "__mapvar" + currentMappingCount.ToString();
	                    }
	                    currentMappingCount++;
		                
		                // PersVariable stores Initial, Address and Type as strings; an empty
		                // string means none.
		                if (var.Initial != string.Empty)
		                {
		                    stTempl = (string.Format("{0}: {1} := {2};\r\n", mapvarname, var.Type, var.Initial));
		                }
		                else
		                {
		                    stTempl = (string.Format("{0}: {1};\r\n", mapvarname, var.Type));
		                }

		            }
		            else
		            {
		            	string stVarName = var.Name;
		            	// Makes dummy names valid identifiers. With dummy naming on,
		            	// "Dummy__a.b[2]" becomes "Dummy__a__b[2]" and then "Dummy__a__b__2__".
		            	if(stVarName.Contains(".") && stVarName.Contains("Dummy__"))
		            	{
		            		stVarName = stVarName.Replace(".", "__");
		            	}
		            	
		            	if(stVarName.Contains("Dummy__") && doDummyNames)
		            	{
		            		if(stVarName.Contains("[") && stVarName.Contains("Dummy__"))
		            		{
		            			stVarName = stVarName.Replace("[", "__");
		            		}
			            	if(stVarName.Contains("]") && stVarName.Contains("Dummy__"))
			            	{
			            		stVarName = stVarName.Replace("]", "__");
			            	}
		            	}

		                string address = string.Empty;
		                if (var.Address != string.Empty)
		                {
		                    address = string.Format("AT {0}", var.Address);
		                }
		
		                string initial = string.Empty;
		                if (var.Initial != string.Empty)
		                {
		                    initial = string.Format(":= {0}", var.Initial);
		                }
		                
		                bool isDummy = false;
		                // A Dummy__ prefix marks a gap filler that keeps the storage layout of
		                // removed variables.
		                if(var.Name.StartsWith("Dummy__"))
		                {
		                    isDummy = true;
		                    
		                    // Dummies with a zero type CRC get no declaration while filtering is
		                    // on.
		                    if(doFilterDummies && var.TypeCRC == 0)
		                    {
		                        continue;
		                    }
		                    
		                    // Dummies drop their initial value once size and CRC handling is
		                    // active.
		                    if(doDummySizeAndCrc)
		                    	initial = string.Empty;
		                    
			                sbPers.AppendLine("{attribute 'hide'}");
			                if(doDummyNames)
			                {
			                	string stAttrDummyName;
			                	if(doDummySizeAndCrc)
			                	{
			                		// The checksum name drops the Dummy__ prefix and the last "__"
			                		// suffix. "Dummy__abc__3" gives "ABC".
			                		string stDummyName = var.Name.Substring("Dummy__".Length).ToUpperInvariant();
			                		if(stDummyName.Contains("__"))
			                		{
			                			int nLast = stDummyName.LastIndexOf("__");
			                			stDummyName = stDummyName.Substring(0, nLast);
			                		}
			                		stAttrDummyName = string.Format("attribute 'Checksum_Name' := '{0}'", stDummyName);
			                	}
			                	else
			                		stAttrDummyName = string.Format("attribute 'Checksum_Name' := '{0}'", var.Name.Substring("Dummy__".Length).ToUpperInvariant());
				                
				                sbPers.AppendLine("{" + stAttrDummyName + "}");
			                }
			                sbPers.AppendLine("{attribute 'hide'}");
		                }
		                
		                string stType = var.Type;
		                
		                if(doDummyNames)
		                {
		                	bool bHandleDummyBadType = var.TypeSize == -1 && doInt32Attribute && isDummy;
		                	bool bHandleDummyBadTypeNewPadding = var.TypeSize <= -1 && compilerVersionGreater335_20_0 && isDummy;
		                	if(bHandleDummyBadType || bHandleDummyBadTypeNewPadding)
		                	{
		                		stType = "DWORD";
		                	}
		                	else
		                	{
				                // Every non-mapped variable, not only dummies, gets its stored
				                // type CRC here while dummy naming is active.
				                string stTypeAttr = string.Format("attribute 'Checksum_Type' := '{0}'", var.TypeCRC.ToString());
				                sbPers.AppendLine("{" + stTypeAttr + "}");
			                
				                // A dummy's byte size is its compiled size when that is positive,
				                // plus the gap before it when that is not negative. Size 2,
				                // compiled 4 and gap 2 give 6.
				                int dummySize = var.TypeSize;
				                if(isDummy && doCompiledDummySize) 
			                	{
			                		if(var.CompiledTypeSize > 0)
			                		{
			                			dummySize = var.CompiledTypeSize;
			                		}
			                		if(var.GapBefore >= 0)
			                		{
			                			dummySize += var.GapBefore;
			                		}

			                		// Writes the combined size back and zeroes the gap on the
			                		// stored entry. The next run then gives the same size (6 + 0)
			                		// instead of adding the gap again.
			                		if(doResetGap)
			                		{
			                			var.CompiledTypeSize = dummySize;
			                			var.GapBefore = 0;
			                		}
			                	}
			                	if(isDummy && doDummyDataType)
				                {
					                // A dummy becomes a byte array of the computed size, for
					                // example "ARRAY [0..6-1] OF BYTE".
					                stType = string.Format("ARRAY [0..{0}-1] OF BYTE", dummySize);
				                }
						    }
		                }
		                stTempl = (string.Format("{0} {1}: {2} {3};\r\n", stVarName, address, stType, initial));
		            }
		            // PersVariable holds the position and offset as plain values, not as a
		            // SourcePosition object.
		            sbPers.Append("{p " + var.SourcePosition + "}");
		            sbPers.Append(' ', (int)var.SourcePositionOffset);
		            sbPers.Append(stTempl);

                    if(compilerVersionGreater335_7_30 && !(String.IsNullOrEmpty(var.Comment)))
                    {
    		            sbPers.AppendLine("(*" + var.Comment + "*)");                    	
                    }
		        }
		        // Empties only a list that this call filled, so a caller's non-empty storage order
		        // is left as it was.
		        if(sortVars)
		        {
		        	varsSorted.Clear();
		        }
			}
			sbPers.AppendLine("END_VAR");
			sbPers.AppendLine("{implicit off}");
			string stInterfaceMappings = sbPers.ToString();

			// The returned signature covers only the persistent block, so __persinit and the write
			// function see the generated names (__m*, dummies) but not the header variables.
			signout = ParseSignature(stName, stInterfaceMappings);

			return sb.ToString() + sbPers.ToString();
		}

		/// <summary>
		/// Shared parse entry used by GetLanguageModel, CheckIfListIsChanged, CleanList and
		/// SaveActualValues. All of them give the list name and text the same scanner setup.
		/// </summary>
		public static ISignature2 ParseSignature(string stName, string stInterface)
		{
			string stTempl = null;
			if (CompilerVersionGreater3310)
			{
				stTempl = "{allowpaths}" + stInterface;
			}
			else
			{
				stTempl = stInterface;
			}

			bool bKeepNlWhiteSpace = false;
			if(((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 5, 2, 0))
			{
				bKeepNlWhiteSpace = true;
			}	
			
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stTempl, bKeepNlWhiteSpace, false , true, false);
			scanner.AllowMultipleUnderlines = true;
			IParser3 parser = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateParser(scanner) as IParser3;
			return parser.ParseGlobalVarlist(stName) as ISignature2;
		}

		/// <summary>
		/// Counts array dimensions through nested element types. ARRAY[1..2,1..3] OF ARRAY[0..4] OF
		/// INT gives 2 + 1 + 0 = 3; a non-array gives 0.
		/// </summary>
		private static int GetArrayRanges(IType type)
		{
			if (type.Class != TypeClass.Array)
				return 0;
			IArrayType arr_type = type as IArrayType;
			return arr_type.Dimensions.Length + GetArrayRanges(arr_type.Base);
		}

		private static int GetNumberOfImplicitIndexVariables(ISignature signPersistent)
		{
			int im_ind = 0;
			bool compilerVersionGreater33010 = ((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 3, 0, 10);
			if (compilerVersionGreater33010)
				im_ind = 3;

			foreach (IVariable var in signPersistent.All)
			{
				int arr_ranges = GetArrayRanges(var.Type);
				if (im_ind < arr_ranges)
					im_ind = arr_ranges;
			}
			return im_ind;
		}

		/// <summary>
		/// Builds the VAR section of __persinit: new checksum and length of the list, the offset
		/// from which to initialize, two flags and the index variables.
		/// </summary>
		private static string GetInitialisationFunctionInterface(ISignature2 sign, string stName, bool bExtendedPersistent)
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("{implicit on}");
			
			bool compilerVersionGreater334430 = ((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 4, 4, 30);
			bool compilerVersionGreater3350 = ((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 5, 0, 0);
			bool compilerVersionGreater3351 = ((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 5, 1, 0);
			if((compilerVersionGreater334430 && !compilerVersionGreater3350 || compilerVersionGreater3351) && bExtendedPersistent)
			{
				string stPou = string.Format("attribute '{0}' := '{1}'", 
				                                         CompileAttributes.ATTRIBUTE_POU_FLAG, 
				                                         "32");
				sb.AppendLine("{" + stPou + "}");
			}
			
			if (((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 5, 14, 0))
			{
				string stHideAttr = string.Format("attribute '{0}'", 
				                                         CompileAttributes.ATTRIBUTE_HIDE);
				sb.AppendLine("{" + stHideAttr + "}");
			}

			sb.AppendLine("FUNCTION __persinit");
			sb.AppendLine("VAR");
			sb.AppendFormat("dwChecksumNew : DWORD := __CRC({0});\r\n", stName);
			sb.AppendFormat("ulLengthNew : UDINT := __MaxOffset({0});\r\n", stName);
			sb.AppendLine("ulStartOffsetToInit : UDINT := 0;");
			sb.AppendLine("bInitRetains : BOOL := TRUE;");
			sb.AppendLine("bInCopyCode : BOOL := FALSE;");
			// Without a parsed signature, no __Index__ variables are declared.
			if (sign != null)
			{
				for (int i = 0; i < GetNumberOfImplicitIndexVariables(sign); i++)
				{
					if (CompilerVersionGreater33210)
					{
						sb.AppendFormat("__Index__{0} : DINT;\r\n", i);
					}
					else
					{
    					sb.AppendFormat("__Index__{0} : INT;\r\n", i);
					}
				}
			}
			sb.AppendLine("END_VAR");
			sb.AppendLine("{implicit off}");
			return sb.ToString();
		}

		/// <summary>
		/// Generated __persinit body. It returns at once if the stored checksum matches. Otherwise
		/// it initializes every variable when no init flag is set, or only those at or after the
		/// old stored length when it is set, and then records the new checksum, length and
		/// application name.
		/// </summary>
		private static string GetInitialisationFunctionCode(ISignature2 sign, string stName, string stApplicationName)
		{
			// A missing signature yields an empty body and leaves the interface from
			// GetInitialisationFunctionInterface without code.
			if (sign == null)
				return string.Empty;

				StringBuilder sb = new StringBuilder();
			sb.AppendLine("{implicit on}");
            sb.AppendFormat("IF {0}.__dwChecksum = dwChecksumNew THEN\r\n", stName);
			sb.AppendLine("RETURN;");
			sb.AppendLine("END_IF");

			if(((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 5, 1, 0))
			{
				sb.AppendFormat("IF {0}__GVL.__bInitNew2[0] THEN\r\n", stName);
			}
			else
			{
				sb.AppendFormat("IF {0}.__bInitNew THEN\r\n", stName);				
			}
			sb.AppendFormat("ulStartOffsetToInit := {0}.__ulLength;\r\n", stName);
			sb.AppendLine("END_IF");
			foreach (IVariable var in ((ISignature)sign).All)
			{
				// __LOCALOFFSET is divided by 8 before the comparison with ulStartOffsetToInit. If
				// the old length was 16, a variable at 128 gives 16 and is initialized, while one
				// at 64 gives 8 and keeps its value.
				sb.AppendFormat("IF DINT_TO_UDINT(__LOCALOFFSET({0}.{1})/8) >= ulStartOffsetToInit THEN\r\n", stName, var.Name);
				sb.AppendFormat("__INIT({0}.{1});\r\n", stName, var.Name);
				sb.AppendLine("END_IF");
			}
			sb.AppendFormat("{0}.__dwCheckSum := dwCheckSumNew;\r\n", stName);
			sb.AppendFormat("{0}.__ulLength := ulLengthNew;\r\n", stName);
			sb.AppendFormat("{0}.__stApplicationName := '{1}';\r\n", stName, stApplicationName);
			
            if (CompilerVersionGreater34000)
			{
			    sb.Append ("{IF defined(pou: __var_persistent_write)}");
				sb.Append("__var_persistent_write();");
			    sb.Append ("{END_IF}");
			}

			sb.Append("{implicit off}");
			return sb.ToString();
		}

		/// <summary>
		/// Returns the header of __var_persistent_write as soon as one variable carries map_to.
		/// Null means no write function, and GetLanguageModel then removes its language model.
		/// </summary>
		private static string GetWriteInstanceFunctionInterface(ISignature2 sign)
		{
			if (sign == null)
				return null;

			if (!CompilerVersionGreater3310)
				return null;

			foreach (IVariable var in ((ISignature)sign).All)
			{
				if (var.HasAttribute("map_to"))
				{
				    StringBuilder sb = new StringBuilder();
				    if(((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 5, 8, 40))
				    {
					   	sb.AppendLine("{attribute 'signature_flag' := '1073742080'}"); // flag_exclude_from_online_change+flag_linkalways
					   	sb.AppendLine("{attribute 'pou_flag' := '32'}"); // flag_exclude_from_online_change
				    }
					else
					   	sb.AppendLine("{attribute 'signature_flag' := '1073741824'}"); // flag_linkalways
					
					// Declares no local variables; all work in GetWriteInstanceFunctionCode is
					// assignments between global paths.
					sb.AppendLine("{attribute 'call_after_global_init_slot' := '123'}");
					sb.AppendLine("{implicit on}");
					sb.AppendLine("FUNCTION __var_persistent_write");
					sb.AppendLine("VAR");
					sb.AppendLine("END_VAR");
					sb.AppendLine("{implicit off}");
					return sb.ToString();
				}
			}
			return null;
		}

		private static string GetWriteInstanceFunctionCode(ISignature2 sign, Guid guidObject)
		{
			if (sign == null)
				return string.Empty;

			if (!CompilerVersionGreater3310)
				return string.Empty;

			StringBuilder sb = new StringBuilder();
			sb.AppendLine("{implicit on}");
			foreach (IVariable var in ((ISignature)sign).All)
			{
				if (var.HasAttribute("map_to"))
				{
					string stMapTo = var.GetAttributeValue("map_to");
					string stTempl = string.Format("IF defined (variable:{0})", stMapTo);
					sb.Append("{" + stTempl + "}\r\n");

                    string stMapTo2 = null;
                    if (((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 5, 8, 0))
					{					
					    string stTempl2 = string.Format("IF hastype (variable:{0}, {1})", stMapTo, var.OriginalType.ToString());
                        sb.Append("{" + stTempl2 + "}\r\n");
                        stMapTo2 = ((ISignature)sign).OrgName + "." + var.OrgName;
                    }
                    else
                    {
                        stMapTo2 = var.Name;
                    }
                    sb.AppendFormat("{0} := {1};\r\n", stMapTo, stMapTo2);

                    if (((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 5, 8, 0))
					{					                      
                        // else part to write out error
                        sb.Append("{ELSE}\r\n");
                        sb.Append("{messageguid '" + guidObject.ToString() + "'}");
                        sb.Append("{p " + var.SourcePosition.Position + "}\t");
                        sb.Append("{error '" + Strings.VarPersErrorTypeMismatch + "'");
                        // Length marks how much of the source is highlighted: the target path's
                        // character count.
                        sb.AppendFormat(", Length := {0}", stMapTo.Length);
                        sb.Append("}");
                        sb.Append("{END_IF}\r\n");                          
                    }

					// else part
					sb.Append("{ELSE}\r\n");
                    sb.Append("{messageguid '" + guidObject.ToString() + "'}");
					sb.Append("{p " + var.SourcePosition.Position + "}\t");

					string text_warning = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "WarningInstancePath"), stMapTo);

					if (((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 5, 4, 0)
					    || (    ((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 4, 5, 70) 
					    && !((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 5, 0, 0)))
					{
    					sb.Append("{warning '" + text_warning + "'");
    					sb.AppendFormat(", Length := {0}", stMapTo.Length);
    					sb.Append("}");
					}

					else
					{
                        sb.Append("{warning '" + text_warning + "'}");
					}
					sb.Append("{END_IF}\r\n");
				}
			}
			sb.Append("{implicit off}");
			return sb.ToString();
		}
		
		#region IPoluGVL Members

		/// <summary> Do internal list in interface?.
		/// </summary>
		internal bool DoInternalList
		{
			// When true, GetLanguageModel builds the extended form from MyPersistents and
			// ExtendedPersistent(); otherwise it builds the plain form.
			get;
			set;
		}

		/// <summary>
		/// Walks every persistent list in the project and every application above it. It fails as
		/// soon as one application is an ancestor of two persistent lists, and the message names
		/// that application.
		/// </summary>
		private static bool CheckUnique(int nProjectHandle, out string message)
		{
			LHashSet<Guid> hashset = new LHashSet<Guid>();
			foreach (IMetaObjectStub ps in ObjectManagerUtilities.GetAllStubsOfType<IPersistentGVLObject>(nProjectHandle))
			{
				foreach (IMetaObjectStub tmp in ObjectManagerUtilities.GetAllParentStubsOfType<IApplicationObject>(ps))
				{
					if (!hashset.Add(tmp.ObjectGuid))
					{
						message = string.Format(Strings.AmbiguousPersistantVarsList, tmp.Name);
						return false;
					}
				}
			}
			message = "";
			return true;
		}

		/// <summary>
		/// Returns the language model of the persistent variable list as XML.
		/// </summary>
		/// <returns>Returns the language model of the persistent variable list.</returns>
		public string GetLanguageModel()
		{
			// Every later step needs the project handle, the GUID and the name of the meta object.
			if (_metaObject == null)
				throw new InvalidOperationException("This object does not belong to a meta object.");

			Guid idParentApplication = Guid.Empty;
			string nameParentApplication = string.Empty;
            IMetaObject poobjParentApp = null;
			if (_metaObject.ParentObjectGuid != Guid.Empty)
			{
				// Only an application parent supplies an id and name; any other parent leaves both
				// empty and the name stays empty in the generated header.
				poobjParentApp = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, _metaObject.ParentObjectGuid);
				Debug.Assert(poobjParentApp != null);
				if (poobjParentApp.Object is IApplicationObject)
				{
					idParentApplication = poobjParentApp.ObjectGuid;
					nameParentApplication = poobjParentApp.Name;
				}
				else
				{
					Debug.Assert(false);
				}
			}

			StringWriter strWriter = new StringWriter();
			XmlTextWriter xmlWriter = new XmlTextWriter(strWriter);
			xmlWriter.WriteStartElement("language-model");

			if (idParentApplication != Guid.Empty)
			{
				xmlWriter.WriteAttributeString("application-id", idParentApplication.ToString());
			}
			if(((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 2, 1, 20))
			{
                xmlWriter.WriteAttributeString("object-id", _metaObject.ObjectGuid.ToString());
            }

			IProject proj = APEnvironment.Engine.Projects.GetProjectByHandle(_metaObject.ProjectHandle);
			Debug.Assert(proj != null);
            if(proj.Library)
            {
                xmlWriter.WriteAttributeString("library-id", proj.Id);
            }

			xmlWriter.WriteStartElement("global-interface");
			xmlWriter.WriteAttributeString("id", System.Xml.XmlConvert.ToString(_metaObject.ObjectGuid));
			xmlWriter.WriteAttributeString("name", _metaObject.Name);

			// Includes the 'dummy' attribute when applicable, so the counter kept by CleanList
			// affects the parse and the checksums.
			string stInterface = GetDeclarationSnippet();
            ISignature2 signAll = ParseSignature(_metaObject.Name, stInterface);

            ISignature2 signout_tmp = null;
            string stInterfaceOut;
            // The extended form passes MyPersistents as the storage order, and GetInterface may
            // update gap sizes on those entries.
            if (DoInternalList)
            {
                stInterfaceOut = GetInterface(signAll, stInterface, _metaObject.Name, 
                                              nameParentApplication, out signout_tmp, MyPersistents, ExtendedPersistent());            
            }
			else
            {
                stInterfaceOut = GetInterface(signAll, stInterface, _metaObject.Name, 
				                              nameParentApplication, out signout_tmp, null, false);
            }

			string stImpl = _interface.GetImplementationSnippet();

			StringBuilder declSnippet = new StringBuilder();
			if (((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 5, 6, 0) && poobjParentApp != null)
			{
                string errmsg;
                if (!CheckUnique(poobjParentApp.ProjectHandle, out errmsg))
                {
                	declSnippet.Append(string.Format("{{error '{0}'}}", errmsg));
                }
            }

			declSnippet.Append(stInterfaceOut);

			// Child objects can add implicit declarations, appended one per line after the
			// generated list.
			foreach (Guid childGuid in _metaObject.SubObjectGuids)
			{
				IMetaObject omchild = APEnvironment.ObjectMgr.GetObjectToRead(_metaObject.ProjectHandle, childGuid);
				Debug.Assert(omchild != null);
				if (omchild.Object is IImplicitDeclarationSnippetProvider)
				{
					string stImplicitDeclaration = (omchild.Object as IImplicitDeclarationSnippetProvider).GetImplicitDeclarationSnippet();
					if (stImplicitDeclaration != null)
						declSnippet.AppendFormat("{0}\r\n", stImplicitDeclaration);
				}
			}
			if (declSnippet.Length > 0)
				xmlWriter.WriteElementString("interface", declSnippet.ToString());
			if (stImpl != null)
				xmlWriter.WriteElementString("body", stImpl);
			
			xmlWriter.WriteEndElement();
			
			if(((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 5, 1, 0)) 
			{
				xmlWriter.WriteStartElement("global-interface");
				xmlWriter.WriteAttributeString("id", System.Xml.XmlConvert.ToString(GUID_GUIDGVL));
				xmlWriter.WriteAttributeString("name", _metaObject.Name + "__GVL");
				if(((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 5, 6, 0))
				{
					xmlWriter.WriteElementString("interface", s_stGlobalDecl_3560);
				}
				else
				{
					xmlWriter.WriteElementString("interface", s_stGlobalDecl);
				}
				xmlWriter.WriteEndElement();
			}

			xmlWriter.WriteStartElement("pou");
			xmlWriter.WriteAttributeString("id", _guidInitFunction.ToString());
			xmlWriter.WriteAttributeString("name", "__persinit");
			xmlWriter.WriteAttributeString("online_change_slot", "8465");
			xmlWriter.WriteAttributeString("download_slot", "8465");
			// signout_tmp is the parsed persistent block, so the index variables and init loops
			// follow the generated declaration.
			xmlWriter.WriteElementString("interface", GetInitialisationFunctionInterface(signout_tmp, _metaObject.Name, ExtendedPersistent()));
			xmlWriter.WriteElementString("body", GetInitialisationFunctionCode(signout_tmp, _metaObject.Name, nameParentApplication));
			xmlWriter.WriteEndElement();

			string stInterfaceWriteFB = GetWriteInstanceFunctionInterface(signout_tmp);
			// With no mapped variables, the write POU is left out and its earlier model is
			// removed, so a previous build's function does not remain.
			if (stInterfaceWriteFB == null)
			{
			    APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(_metaObject.ProjectHandle, _guidCyclicFunction);
			}
			else
			{
				xmlWriter.WriteStartElement("pou");
				xmlWriter.WriteAttributeString("id", _guidCyclicFunction.ToString());
				xmlWriter.WriteAttributeString("name", "__var_persistent_write");
				xmlWriter.WriteAttributeString("slot", "32500");
				xmlWriter.WriteElementString("interface", stInterfaceWriteFB);
				xmlWriter.WriteElementString("body", GetWriteInstanceFunctionCode(signout_tmp, _metaObject.ObjectGuid));
				xmlWriter.WriteEndElement();
            }

			// Closes the root "language-model" element; the writer must be closed before its text
			// is read.
			xmlWriter.WriteEndElement();

			xmlWriter.Close();
			return strWriter.ToString();
		}

		#endregion

		#region IAssistantAggregation Members

		/// <summary>
		/// Returns a value indicating whether the object accepts a certain type of object as its 
		/// child object.
		/// </summary>
		/// <param name="childObjectType">The type of object to check.</param>
		/// <returns>Returns <b>true</b> if objects of the specified type are acceptable 
		/// as child objects, otherwise <b>false</b>.</returns>
		public bool AcceptsChildObject(Type childObjectType)
		{
			// Child and relationship rules are shared with other list types through Common; only
			// the parent check uses VarPersistentObjectFactory.
			return Common.AcceptsChildObject(childObjectType);
		}

		/// <summary>
		/// Returns a value indicating whether the object accepts a certain type of object as 
		/// its parent object.
		/// </summary>
		/// <param name="parentObject">The object to check.</param>
		/// <returns>Returns <b>true</b> if the specified object is accepted as a parent object, 
		/// otherwise <b>false</b>.</returns>
		public bool AcceptsParentObject(IObject parentObject)
		{
			return VarPersistentObjectFactory.CheckAcceptsParentObject(parentObject);
		}

		/// <summary>
		/// Checks the relationships between the parent object and the child objects.
		/// </summary>
		/// <param name="parentObject">The parent object.</param>
		/// <param name="childObjects">Objet children.</param>
		/// <returns>The result of the relationship check.</returns>
		public int CheckRelationships(IObject parentObject,	IObject[] childObjects)
		{
			return Common.CheckRelationships(parentObject, childObjects);
		}

		/// <summary>
		/// Returns an array of embedded objects.
		/// </summary>
		/// <returns>An object array.</returns>
		public IEmbeddedObject[] EmbeddedObjects
		{
			get
			{
				// The declaration object is the only embedded object.
				IEmbeddedObject[] arr = { _interface };
				return arr;
			}
		}

		#endregion

		#region IUniqueIdGeneratorProvider Members
		/// <summary>
		/// Returns the unique id generator that provides unique ids to identify the children  of the object.
		/// </summary>
		public IUniqueIdGenerator UniqueIdGenerator
		{
			get
			{
				return _idGen;
			}
		}
		#endregion

		#region IFindReplace2 Members

		/// <summary>
		/// Gets an array of SearchableTextBlock structures that contain the searchable text of the object.
		/// </summary>
		/// <returns>An array of SearchableTextBlock structures.</returns>
		public SearchableTextBlock[] GetSearchableTextBlocks()
		{
			// Returns null when the declaration object does not support find/replace.
			IFindReplace ifr = this._interface as IFindReplace;
			if(ifr == null)
				return null;
			return ifr.GetSearchableTextBlocks();
		}

		/// <summary>
		/// Gets an array of SearchableTextBlock structures that contain the searchable text of a certain part of the object.
		/// </summary>
		/// <param name="nPosition">Start position of the searchable text.</param>
		/// <param name="nLength">Length of searchable text or -1 to search until the end of the object.</param>
		/// <returns>An array of SearchableTextBlock structures.</returns>
		public SearchableTextBlock[] GetSearchableTextBlocks(long nPosition, int nLength)
		{
			SearchableTextBlock[] ret = null;
			// Prefers the direct interface. Otherwise it calls "GetSearchableTextBlocks" through
			// the generic XML function, with the same element layout that CallFunction produces.
			if(this._interface != null && this._interface is IFindReplace2)
				ret = ((IFindReplace2)this._interface).GetSearchableTextBlocks(nPosition, nLength);
			else if(this._interface != null && this._interface is IGenericInterfaceExtensionProvider &&
					((IGenericInterfaceExtensionProvider)this._interface).IsFunctionAvailable("GetSearchableTextBlocks"))
			{
				XmlDocument functionData = new XmlDocument();
				functionData.AppendChild(functionData.CreateElement("Input"));
				functionData.DocumentElement.AppendChild(functionData.CreateElement("nPosition"));
				functionData.DocumentElement["nPosition"].InnerText = nPosition.ToString();
				functionData.DocumentElement.AppendChild(functionData.CreateElement("nLength"));
				functionData.DocumentElement["nLength"].InnerText = nLength.ToString();
				XmlDocument result = ((IGenericInterfaceExtensionProvider)this._interface).CallFunction("GetSearchableTextBlocks", functionData);
				List<SearchableTextBlock> ret2 = new List<SearchableTextBlock>();
				foreach(XmlNode xnSTB in result.DocumentElement.ChildNodes)
				{
					if(!(xnSTB is XmlElement) || xnSTB.Name != "SearchableTextBlock")
						continue;
					SearchableTextBlock stb = new SearchableTextBlock();
					stb.Text = ((XmlElement)xnSTB)["Text"] != null ? ((XmlElement)xnSTB)["Text"].InnerText : null;
					if(((XmlElement)xnSTB)["PositionIds"] != null)
					{
						List<long> ids = new List<long>();
						foreach(XmlNode xnPositionId in ((XmlElement)xnSTB)["PositionIds"].ChildNodes)
						{
							if(!(xnPositionId is XmlElement) || xnPositionId.Name != "PositionId")
								continue;
							long id;
							// Ids and offsets that do not parse are dropped without error, so the
							// arrays can be shorter than the XML lists.
							if(long.TryParse(((XmlElement)xnPositionId).InnerText, out id))
								ids.Add(id);
						}
						stb.PositionIds = ids.ToArray();
					}
					else
						stb.PositionIds = null;
					if(((XmlElement)xnSTB)["PositionOffsets"] != null)
					{
						List<int> offsets = new List<int>();
						foreach(XmlNode xnPositionOffset in ((XmlElement)xnSTB)["PositionOffsets"].ChildNodes)
						{
							if(!(xnPositionOffset is XmlElement) || xnPositionOffset.Name != "PositionOffset")
								continue;
							int offset;
							if(int.TryParse(((XmlElement)xnPositionOffset).InnerText, out offset))
								offsets.Add(offset);
						}
						stb.PositionOffsets = offsets.ToArray();
					}
					else
						stb.PositionOffsets = null;
					ret2.Add(stb);
				}
				ret = ret2.ToArray();
			}
			return ret;
		}

		/// <summary>
		/// Replaces a certain searchable text of the object.
		/// </summary>
		/// <param name="nPosition">Start position of the searchable text.</param>
		/// <param name="nLength">Length of searchable text or -1 to search until the end of the object.</param>
		/// <param name="stReplacement">Replacement text.</param>
		public void Replace(long nPosition, int nLength, string stReplacement)
		{
			IFindReplace ifr = this._interface as IFindReplace;
			// Does nothing when the declaration object does not support find/replace.
			if(ifr != null)
				ifr.Replace(nPosition, nLength, stReplacement);
		}

		#endregion

		#region IGenericInterfaceExtensionProvider Members

		/// <summary>
		/// Generic method to raise an event of a certain type with some content.
		/// </summary>
		/// <param name="stEvent">The event type to raise.</param>
		/// <param name="eventData">The content of the event.</param>
		public void RaiseEvent(string stEvent, XmlDocument eventData)
		{
			// With no base provider created in the constructor, all three event methods throw
			// NotImplementedException.
			if(this._baseGenericInterfaceExtensionProvider != null)
				this._baseGenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
			else
				throw new NotImplementedException();
		}

		/// <summary>
		/// Generic method to attach to an event of a certain type with some content.
		/// </summary>
		/// <param name="stEvent">The event type to attach to.</param>
		/// <param name="callback">The callback method.</param>
		public void AttachToEvent(string stEvent, GenericEventDelegate callback)
		{
			if(this._baseGenericInterfaceExtensionProvider != null)
				this._baseGenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
			else
				throw new NotImplementedException();
		}

		/// <summary>
		/// Generic method to detach from an event of a certain type with some content.
		/// </summary>
		/// <param name="stEvent">The event type to detach from.</param>
		/// <param name="callback">The callback method.</param>
		public void DetachFromEvent(string stEvent, GenericEventDelegate callback)
		{
			if(this._baseGenericInterfaceExtensionProvider != null)
				this._baseGenericInterfaceExtensionProvider.DetachFromEvent(stEvent, callback);
			else
				throw new NotImplementedException();
		}

		/// <summary>
		/// Generic method to request the availability of a certain function.
		/// </summary>
		/// <param name="stFunction">The function name.</param>
		/// <returns><b>True</b> if the function is available, otherwise <b>false</b>.</returns>
		public bool IsFunctionAvailable(string stFunction)
		{
			if(stFunction == null) throw new ArgumentNullException("stFunction");
			// Only "GetSearchableTextBlocks" is available; CallFunction returns an empty Output
			// element for any other name.
			if(stFunction == "GetSearchableTextBlocks")
				return true;
			return false;
		}

		/// <summary>
		/// Generic method to call a certain function with some content of function data.
		/// </summary>
		/// <param name="stFunction">The function name.</param>
		/// <param name="functionData">The input parameter for the function called.</param>
		/// <returns></returns>
		public XmlDocument CallFunction(string stFunction, XmlDocument functionData)
		{
			if(stFunction == null) throw new ArgumentNullException("stFunction");
			if(functionData == null) throw new ArgumentNullException("functionData");
			XmlDocument output = new XmlDocument();
			output.AppendChild(output.CreateElement("Output"));
			if(stFunction == "GetSearchableTextBlocks")
			{
				// Both input elements must exist and parse; otherwise this throws. A null result
				// yields an empty Output element.
				long nPosition = long.Parse(functionData.DocumentElement["nPosition"].InnerText);
				int nLength = int.Parse(functionData.DocumentElement["nLength"].InnerText);
				SearchableTextBlock[] stbs = this.GetSearchableTextBlocks(nPosition, nLength);
				if(stbs != null)
				{
					foreach(SearchableTextBlock stb in stbs)
					{
						XmlElement nodeSTB = output.CreateElement("SearchableTextBlock");
						output.DocumentElement.AppendChild(nodeSTB);
						if(stb.Text != null)
						{
							XmlElement nodeText = output.CreateElement("Text");
							nodeSTB.AppendChild(nodeText);
							nodeText.InnerText = stb.Text;
						}
						if(stb.PositionIds != null)
						{
							XmlElement nodePositionIds = output.CreateElement("PositionIds");
							nodeSTB.AppendChild(nodePositionIds);
							foreach(long id in stb.PositionIds)
							{
								XmlElement nodeId = output.CreateElement("PositionId");
								nodePositionIds.AppendChild(nodeId);
								nodeId.InnerText = id.ToString();
							}
						}
						if(stb.PositionOffsets != null)
						{
							XmlElement nodePositionOffsets = output.CreateElement("PositionOffsets");
							nodeSTB.AppendChild(nodePositionOffsets);
							foreach(int offset in stb.PositionOffsets)
							{
								XmlElement nodeOffset = output.CreateElement("PositionOffset");
								nodePositionOffsets.AppendChild(nodeOffset);
								nodeOffset.InnerText = offset.ToString();
							}
						}
					}
				}
			}
			return output;
		}

		#endregion

		internal string GetDeclarationSnippet()
		{
			bool bDummyCountAttribute = ((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 4, 4, 30) && !((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 5, 0, 0)
			||((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 5, 1, 0);
			
			if(bDummyCountAttribute && ExtendedPersistent())
			{
				string stAttribute = "{attribute 'dummy' := '" + _nDummyAttributeCount.ToString() + "'}\r\n"; 
				return stAttribute + _interface.GetDeclarationSnippet();
			}
			else
				return _interface.GetDeclarationSnippet();
		}

		/// <summary>
		/// Without a meta object, a new empty list is returned, so entries added to it are not
		/// kept. This is why deserialized entries wait in _persvariableTemp.
		/// </summary>
		public LList<PersVariable> MyPersistents
		{
			get
			{
                if (_metaObject == null)
                    return new LList<PersVariable>(0);

				return PersistentVariableManager.Singleton.GetPersistentVariablesByGuid(_metaObject.ObjectGuid);
			}
		}

		#region ILanguageModelProviderBuildPropertiesControl Members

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
		#endregion


		/// <summary>
		/// True when the stored order contains a Dummy__ gap, or when the declaration's variables
		/// differ from the stored ones in count or in case-insensitive name at the same index. An
		/// empty stored list always gives false.
		/// </summary>
		public bool CheckIfListIsChanged()
		{
			bool containsDummy = false;
			if(MyPersistents.Count == 0) return false;
			foreach(PersVariable v in MyPersistents)
			{
				if(v.Name.StartsWith("Dummy__"))
				{
					containsDummy = true;
					break;
				}
			}

			bool changed = false;			
			if(!containsDummy)
			{
				string stInterface = GetDeclarationSnippet();
				ISignature2 signAll = ParseSignature(_metaObject.Name, stInterface);
				IVariable[] newVars = signAll.All;
				// A stored [a, b] with a declared [a, b, c] differs in count; a declared [a, c]
				// fails at index 1. Both give true.
				if(signAll.All.Length != this.MyPersistents.Count)
				{
					changed = true;
				}
				else
				{
	                for(int i = 0; i < MyPersistents.Count; i++)
	                {
	                    IVariable v = newVars[i];
	                    PersVariable pvv = MyPersistents[i];
	                	if(!String.Equals(v.Name, pvv.Name, StringComparison.OrdinalIgnoreCase))
	                	{
	                		changed = true;
	                		break;
	                	}	                	
	                }
	                
				}
				
			}
            return containsDummy || changed;			
		}

		public void CleanList()
		{
			if (MyPersistents.Count == 0) return;
			bool containsDummy = false;
			foreach(PersVariable v in MyPersistents)
			{
				if(v.Name.StartsWith("Dummy__"))
				{
					containsDummy = true;
					break;
				}
			}
			
			bool changed = false;
			if(!containsDummy)
			{
				string stInterface = GetDeclarationSnippet();
				ISignature2 signAll = ParseSignature(_metaObject.Name, stInterface);
				if(signAll.All.Length != MyPersistents.Count)
				{
					changed = true;
				}
				else
				{
	                for(int i = 0; i < MyPersistents.Count; i++)
	                {
	                    IVariable v = signAll.All[i];
	                    PersVariable pvv = MyPersistents[i];
	                	if(!String.Equals(v.Name, pvv.Name, StringComparison.OrdinalIgnoreCase))
	                	{
	                		changed = true;
	                		break;
	                	}	                	
	                }
				}
                
			}
			// For an unchanged, gap-free list, the stored order is cleared first, and
			// UpdatePersistentVarlist then repopulates it through the parent's precompile context.
			if(!containsDummy && !changed)
			{
	            MyPersistents.Clear();
	            if(((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 5, 8, 0))
				{
				    bool buildPersVarList = false;
	                bool mappingGlobalPersistents = false;
				    bool onlyProjectGroup = false;
				    LList<MMessage> mmsg = new LList<MMessage>();
					Guid parentPou = _metaObject.ParentObjectGuid;
				    IPreCompileContext4 ctx = APEnvironment.LanguageModelMgr.GetPrecompileContext(parentPou) as IPreCompileContext4;
	                PersistentVariableManager.Singleton.UpdatePersistentVarlist(this, _metaObject, ctx, out buildPersVarList, out mappingGlobalPersistents, onlyProjectGroup, mmsg, true);
				}
			}
			else
			{
				// When dummies exist or the list changed, the order is only cleared, and the
				// counter is raised so the declaration's 'dummy' attribute and the checksums
				// change.
				MyPersistents.Clear();
				this._nDummyAttributeCount++;
			}
		}

		public int SaveActualValues()
		{
			string stInterface = GetDeclarationSnippet();
			ISignature2 signAll = VarPersistentObject.ParseSignature(_metaObject.Name, stInterface);

			IVarPersistentValueStorage5 iStorage = APEnvironment.VarPersistentValueStorageOrNull;
			// Parses the current declaration and gives its signature to the storage service;
			// returns 1 when no storage service is present.
			return iStorage?.SaveActualValues(_metaObject.ProjectHandle, _metaObject.ObjectGuid, signAll) ?? 1;
		}
		
		public bool RestoreValues()
		{
			IVarPersistentValueStorage5 iStorage = APEnvironment.VarPersistentValueStorageOrNull;
			// Returns false when no storage service is present.
			return iStorage?.RestoreValues(_metaObject.ProjectHandle, _metaObject.ObjectGuid) ?? false;
		}
		
		/// <summary>
		/// Counts Dummy__ entries in the stored order and reports the count, or reports that there
		/// are none; an empty stored list shows nothing.
		/// </summary>
		public void ShowDummyGaps()
		{
			bool containsDummy = false;
			int nNumberOfGaps = 0;
			if(MyPersistents.Count == 0) return;
			foreach(PersVariable v in MyPersistents)
			{
				if(v.Name.StartsWith("Dummy__"))
				{
					containsDummy = true;
					nNumberOfGaps++;
				}
			}
			if(containsDummy)
			{
                APEnvironment.MessageService.Information("Actually " + Convert.ToString(nNumberOfGaps) + " gap(s) found. To save storage space run 'Clean dummy gaps' command.", "DummyVariablesFound", new object[] { nNumberOfGaps });
			}
			else
                APEnvironment.MessageService.Information("Actually no dummy variables found.", "NoDummyVariablesFound");
		}

		public bool ExtendedPersistent()
		{
			bool bExtendedPersistent = ((ICompilerVersionManager6)APEnvironment.CompilerVersionMgr).CompilerVersionGreaterEq(3, 5, 1, 0);
			if(this._metaObject == null) return false;
			ITargetSettings ts = Common.GetTargetSettings(this._metaObject.ProjectHandle, this._metaObject.ParentObjectGuid);
			if(ts == null) return false;
			return ts.GetBoolValue(LocalTargetSettings.ExtendedPersistentVariables.Path, bExtendedPersistent);
			
		}
		
    #region IRefactoringSupport Members

    /// <summary>
    /// Checks whether the Object implements the given Functionality
    /// </summary>
    /// <param name="operation">may either be ReferenceRenaming, ReferenceReaddressing, ReferenceIecRenaming, Delete or Duplicate</param>
    /// <returns>true if the functionality is supported by this element</returns>
    public bool Supports(Type operation)
    {
        // Refactoring covers only the declaration object; the generated code is rebuilt from its
        // text.
        return GVLObject.RefactoringHelper.CheckRefactoringSupportForEmbeddedObjects(operation,
                    new IEmbeddedObject[] { this.Interface });
    }

    /// <summary>
    /// This provides the Implementation of the Refactorings. An Object implementing ISupportRefactoring may perform on
    /// different ways, depending on the given ContextObject
    /// </summary>
    /// <param name="refactoringEvent">Carries the RefactoringFunctionality to perform as well the StatusMessage</param>
    /// <param name="crossReferences">Holds a list of references as well as some containers for the private data of the rename command</param>        
    /// <returns>true if renaming is successful, false otherwise</returns>    
    public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences)
    {
        return GVLObject.RefactoringHelper.PerformRefactoringForEmbeddedObjects(refactoringEvent, crossReferences, 
                    new IEmbeddedObject[] { this.Interface });
    }

    #endregion

    /// <summary>
    /// Keys are case-insensitive, so names that differ only in case share one entry and the later
    /// one in the stored order wins.
    /// </summary>
    public Dictionary<string, PersVariable> GetPersVarTable()
    {
		Dictionary<string, PersVariable> dictTable = new Dictionary<string, PersVariable>(StringComparer.OrdinalIgnoreCase);
        foreach (PersVariable var in MyPersistents)
        {
            dictTable[var.Name] = var;
        }        
        return dictTable;
    }
    }
}
