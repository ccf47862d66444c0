/*
 * Holds the data source children of an application object and generates the compiled support code
 * for them. GetStructuredLanguageModel builds, in a fixed order, an error program, a symbols
 * program, a provider-flags program, an instances program, an optional update-by-default program,
 * a GVL declaring the data source globals and, if counting succeeds, a GVL of constants. The
 * constants include the number of leaf variables, which CountLeafsInMapping computes by walking
 * each data source's mapping types recursively. TagCount reuses the same count. Children are
 * always read through the Datasources property, which reloads them and sorts them by name on each
 * access.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using ELREVIA.CommunicationManager;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;
using IArrayType = PELTELOR.ElreVia.Core.LanguageModel.IArrayType;

namespace PELTELOR.ElreVia.DataSourcesObject
{
	/// <summary>
	/// Container object that accepts only data source children, cannot be renamed or placed at top
	/// level, and does its real work in GetStructuredLanguageModel.
	/// </summary>
	[TypeGuid("{8EC530D9-00E9-4A3E-B7BC-BB4A63EFCDC7}")]
	[StorageVersion( "3.5.10.0" )]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "Class cannot be divided into subclasses because of released interface" )]
	public class DataSourcesObject : GenericObject2, IDataSourcesObject, ILanguageModelProvider, IStructuredLanguageModelProvider, IHasLocalizedDisplayName, IOpcUaTagLicensedSoftwareMetricsProvider
	{
		/// <summary>
		/// Type names used as the declared types of the generated global variables.
		/// </summary>
		internal static class Names
		{
			public const string DatasourcesFrameManagerFB = "Datasources.FrameManager";
			public const string DataSourceManager = "Datasources.IDatasources.IDatasourcesMgr";
		}

		/// <summary>
		/// Names of the globals and constants declared in the generated GVLs. The class is public
		/// so other code can refer to the same identifiers.
		/// </summary>
		public static class VariableNames
		{
			public const string Datasources = "g_Datasources";
			public const string DatasourcesFrameManager = "g_DatasourcesFrameManager";

			/// <summary>
			/// Receives the leaf variable total from GetLocalVariableCount.
			/// </summary>
			public const string nLocalVariables = "gc_nVariablesInDatasources";
			/// <summary>
			/// Receives the result of HasOnlyAppV3Datasources.
			/// </summary>
			public const string xHasOnlyAppV3Datasources = "gc_xHasOnlyAppV3Datasources";
		}

		/// <summary>
		/// Set by the framework through MetaObject. AddLateLanguageModel and TagCount return early
		/// while it is null.
		/// </summary>
		private IMetaObject _metaObject;
		/// <summary>
		/// Restored from and stored to the project through UniqueIdGeneratorString.
		/// </summary>
		private readonly LocalUniqueIdGenerator _idGen = new LocalUniqueIdGenerator();
		/// <summary>
		/// Provider settings type GUID that HasOnlyAppV3Datasources compares every data source
		/// against.
		/// </summary>
		private readonly Guid _gdDataSourcesProviderApplicationV3 = new Guid( "{B1D4F2BF-B626-4572-B5A0-14E174B1FD90}" );

		/// <summary>
		/// Serialized text form of _idGen. DuplicationMethod.None means a duplicate does not copy
		/// this state.
		/// </summary>
		[DefaultSerialization( "UniqueIdGenerator" )]
		[DefaultDuplication( DuplicationMethod.None )]
		[StorageVersion( "3.5.10.0" )]
		private string UniqueIdGeneratorString
		{
			get
            {
			    return _idGen.StoreToString();
			}
			set
            {
			    _idGen.RestoreFromString( value );
			}
		}

		[DefaultSerialization( "LMGuids" )]
		[DefaultDuplication( DuplicationMethod.GenerateNewOnDuplication )]
		[StorageVersion( "3.5.10.0" )]
		[System.Obsolete( "replaced by name based guids (still there only for storage compatibility)" )]
		private DataSourcesObjectLMGuids _lmGuids = new DataSourcesObjectLMGuids();

		public DataSourcesObject() { }

		/// <summary>
		/// Returning false keeps the object from being placed at project top level, so it must sit
		/// under a parent that AcceptsParentObject allows.
		/// </summary>
		public bool AcceptsTopLevel(int nProjectHandle)
		{
			return false;
		}
  
		#region IObject2 Members

		public IMetaObject MetaObject
		{
			get
            {
                return this._metaObject;
            }
			set
            {
                this._metaObject = value;
            }
		}

		#region Namespace

		public Guid Namespace
		{
			get
            {
			    return Common.Namespace;
			}
		}
		#endregion
		#region Name checking and handling
		public bool CheckName(string stName)
		{
			return CheckIdentifier(stName);
		}

		/// <summary>
		/// A name is accepted when the scanner's Match for a Name token returns a positive value.
		/// Any other result, including no match, rejects it.
		/// </summary>
		public static bool CheckIdentifier(string stText)
		{
			IToken token;
			return APEnvironment.LanguageModelMgr.CreateScanner( stText, true, true, true, true ).Match( TokenType.Name, true, out token ) > 0;
		}

		public bool CanRename
		{
			get
            {
                return false;
            }
		}

		/// <summary>
		/// Wird aufgerufen, wenn das Objekt umbenannt wurde. Wird für einige Objekte 
		/// benötigt, um Aktionen durchzuführen, die mit dem Namen zusammenhängen.
		/// </summary>
		public void HandleRenamed()
		{
		}

		#endregion

		#region IObject Members

		public string GetPositionText(long nPosition)
		{
			return string.Empty;
		}

		/// <summary>
		/// Reports that there is no searchable content by setting the position to -1 and the length
		/// to 0.
		/// </summary>
		public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			nPosition = -1;
			nLength = 0;

			return string.Empty;
		}
		#endregion
		#region EmbeddedObjects

		/// <summary>
		/// Null means the object embeds no other objects.
		/// </summary>
		public IEmbeddedObject[] EmbeddedObjects
		{
			get
            {
			    return null;
			}
		}

		#endregion

		public IUniqueIdGenerator UniqueIdGenerator
		{
			get
            {
			    return _idGen;
			}
		}

		public bool AcceptsParentObject(IObject parentObject)
		{
			return Common.AcceptsParentObjectDataSources( parentObject );
		}

		/// <summary>
		/// Any type that implements IDataSourceObject may be added as a child.
		/// </summary>
		public bool AcceptsChildObject(System.Type childObjectType)
		{
			return typeof( IDataSourceObject ).IsAssignableFrom( childObjectType );
		}

		/// <summary>
		/// Returns 0 only when the parent implements IApplicationObject and has exactly one data
		/// sources child, which includes this object. A null parent, or two data sources objects
		/// under the same application (count 2), gives -1.
		/// </summary>
		public int CheckRelationships(IObject parentObject, IObject[] childObjects)
		{
			if( parentObject != null )
			{
				if( !ReflectionHelper.CheckImplementsInterface( parentObject, typeof( IApplicationObject ).FullName ) || 
                    GetDataSourcesCount( parentObject ) != 1 )
				{
					return -1;
				}
				return 0;
			}
			return -1;
		}

		/// <summary>
		/// Loads the stub of each sub-object of the parent and counts those whose type implements
		/// IDataSourcesObject.
		/// </summary>
		public static int GetDataSourcesCount(IObject parentObject)
		{
			int numDatasource = 0;
			foreach( Guid metaObjectGuid in parentObject.MetaObject.SubObjectGuids )
			{
				IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub( parentObject.MetaObject.ProjectHandle, metaObjectGuid );
				if( typeof( IDataSourcesObject ).IsAssignableFrom( metaObject.ObjectType ) )
				{
					++numDatasource;
				}
			}
			return numDatasource;
		}

		/// <summary>
		/// Builds all generated programs and GVLs into one language model. The instances builder
		/// takes the symbols model, and the GVL initializes from __datasourcesInstances.dsInst, so
		/// this order has to be kept.
		/// </summary>
		public ILanguageModel GetStructuredLanguageModel(ILanguageModelBuilder lmbuilder)
		{
			var lmb = LanguageModelUtilities.ValidateLMBuilder6( lmbuilder, this );
			var lmHelper = new LanguageModelHelper( lmb, this._metaObject.ProjectHandle, this._metaObject.ObjectGuid );

			var lmbhelper = APEnvironment.CreateLanguageModelBuilderHelper();
			lmbhelper.Initialize( lmb, this._metaObject.ProjectHandle, this._metaObject.ObjectGuid );

			// If the device or compiler does not support data sources, the else branch generates
			// only an error program.
			if( IsDataSourcesSupported() )
			{
				if( CompilerVersions.GE_V35_12 )
				{
					// The GUID is name-based, built from the plugin GUID, this object's GUID and a
					// fixed string. The same inputs give the same program identity on every build,
					// and both branches use the same name.
					var errPrgBdr = lmHelper.CreateProgramBuilder( "__datasources_error", GuidHelper.CreateNameBasedGuid( Utilities.PLUGIN_GUID, MetaObject.ObjectGuid, "__ErrorsProgramGuid" ) );
					errPrgBdr.AddAttribute( CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG, ((long)SignatureFlag.SFLAG_INTERNAL).ToString() );
					// With no children a warning message is emitted. Otherwise an empty statement
					// is added so the program still has a body.
					if( Datasources.Count() <= 0 )
					{
						errPrgBdr.AddStatement( null, lmHelper.CreateMessageStatement( Strings.DataSourcesObject_ErrorNoDataSource, Severity.Warning, true ) );
					}
					else
					{
						errPrgBdr.AddStatement( null, lmbuilder.CreateEmptyStatement(null) );
					}
					if( CompilerVersions.GE_V35_15 )
					{
						errPrgBdr.AddStatement( null, GenerateCheckForReferenceTypeDescTypes( lmHelper ) );
					}
					lmHelper.AddToLanguageModel( errPrgBdr );

					// Without data sources, generation stops after the error program. When
					// GE_V35_12 is false there is no such early return, and generation continues
					// with an empty list.
					if( Datasources.Count() <= 0 )
					{
						return lmHelper.LanguageModel;
					}
				}

				var sPrgBdr = lmHelper.CreateProgramBuilder( "__datasourcesSymbols", GuidHelper.CreateNameBasedGuid( Utilities.PLUGIN_GUID, MetaObject.ObjectGuid, "__SymbolsProgramGuid" ) );
				var symbolslm = new DatasourcesSymbolsLanguagemodel( this, lmHelper, lmbhelper, sPrgBdr );
				symbolslm.Create();

				// is there a datasource that supports default update.
				bool hasUpdateByDefault = false;
				foreach( var guid in MetaObject.SubObjectGuids )
				{
					var so = APEnvironment.ObjectMgr.GetMetaObjectStub( MetaObject.ProjectHandle, guid );
					if( typeof( DataSourceObject ).IsAssignableFrom( so.ObjectType ) )
					{
						DataSourceObject dso = APEnvironment.ObjectMgr.GetObjectToRead( so.ProjectHandle, so.ObjectGuid ).Object as DataSourceObject;
						if( dso.UpdateByDefault.Count > 0 )
						{
							hasUpdateByDefault = true;
						}
					}
				}

				// flags
				var flagsPrgBdr = lmHelper.CreateProgramBuilder( "__providerSymbols", GuidHelper.CreateNameBasedGuid( Utilities.PLUGIN_GUID, MetaObject.ObjectGuid, "__ProviderSymbolsProgramGuid" ) );
				var ProviderSymbolslm = new DatasourcesProviderSymbolsLanguagemodel( this, lmHelper, lmbhelper, flagsPrgBdr );
				ProviderSymbolslm.Create();

				// GVL
				var instancesPrgBdr = lmHelper.CreateProgramBuilder( "__datasourcesInstances", GuidHelper.CreateNameBasedGuid( Utilities.PLUGIN_GUID, MetaObject.ObjectGuid, "__InstancesProgramGuid" ) );
				var instanceslm = new DatasourcesInstanceLanguagemodel( this, lmHelper, lmbhelper, instancesPrgBdr, symbolslm );
				instanceslm.Create();

				var updatePrgBdr = lmHelper.CreateProgramBuilder( "__datasourcesUpdateByDefault", GuidHelper.CreateNameBasedGuid( Utilities.PLUGIN_GUID, MetaObject.ObjectGuid, "__UpdateByDefaultProgramGuid" ) );
				var updatelm = new DatasourcesUpdateByDefaultLanguagemodel( this, lmHelper, lmbhelper, updatePrgBdr );
				// Without update-by-default sources, TryRemove is called instead of Create.
				if( hasUpdateByDefault )
				{
				    updatelm.Create();
				}
				else
				{
				    updatelm.TryRemove();
				}

				// V35.12 LM declaring the Datasource GVL(s)
				var gvlBdr = APEnvironment.CreateGVLBuilder();
				gvlBdr.AddAttribute( CompileAttributes.ATTRIBUTE_GLOBAL_INIT_SLOT, 58000.ToString() ); // start after applications, libs and plugins (before GVLVisu)
				gvlBdr.SetSignatureFlag( SignatureFlag.SFLAG_GENERATED );
				gvlBdr.Name = "__GVL_Datasources";
				gvlBdr.Initialize( lmb, GuidHelper.CreateNameBasedGuid( Utilities.PluginGuid, _metaObject.ObjectGuid, gvlBdr.Name ), _metaObject.ObjectGuid );
				// The declared type of g_Datasources depends on GE_V35_13. Both variants are
				// initialized from the dsInst of the generated instances program.
				if( CompilerVersions.GE_V35_13)
				{
					gvlBdr.AddVariableDeclaration( null, VarFlag.VARFLAG_INTERNAL, VariableNames.Datasources, "IDatasourcesDiagnosis", lmb.ParseExpression( "__datasourcesInstances.dsInst" ) );
				}
				else
				{
					gvlBdr.AddVariableDeclaration( null, VarFlag.VARFLAG_INTERNAL, VariableNames.Datasources, Names.DataSourceManager, lmb.ParseExpression( "__datasourcesInstances.dsInst" ) );
				}
				// The frame manager is declared without an initializer.
				gvlBdr.AddVariableDeclaration( null, VarFlag.VARFLAG_INTERNAL, VariableNames.DatasourcesFrameManager, Names.DatasourcesFrameManagerFB );
				lmHelper.AddToLanguageModel( gvlBdr );

				// GVL constants
				bool error = false;
				int nVariables = GetLocalVariableCount( lmbhelper, ref error );
				if( !error )
				{
					var gvlBdrConstants = APEnvironment.CreateGVLBuilder();
					gvlBdrConstants.AddAttribute( CompileAttributes.ATTRIBUTE_GLOBAL_INIT_SLOT, 56500.ToString() ); // after application variables
					gvlBdrConstants.AddAttribute( CompileAttributes.ATTRIBUTE_HIDE );
					gvlBdrConstants.SetSignatureFlag( SignatureFlag.SFLAG_GENERATED );
					gvlBdrConstants.Name = "__GVL_Datasources_Constants";
					gvlBdrConstants.Initialize( lmb, GuidHelper.CreateNameBasedGuid( Utilities.PluginGuid, _metaObject.ObjectGuid, gvlBdrConstants.Name ), _metaObject.ObjectGuid );

					gvlBdrConstants.AddVariableDeclaration( null, VarFlag.VARFLAG_INTERNAL | VarFlag.VARFLAG_CONSTANT, VariableNames.nLocalVariables, TypeClass.UDINT, lmbhelper.Lit( nVariables ) );
					gvlBdrConstants.AddVariableDeclaration( null, VarFlag.VARFLAG_INTERNAL | VarFlag.VARFLAG_CONSTANT, VariableNames.xHasOnlyAppV3Datasources, TypeClass.BOOL, lmbuilder.CreateLiteralExpression( null, HasOnlyAppV3Datasources() ) );

					// Each data source gets a BOOL constant gc_x<Name>, plus one per alarm class
					// and alarm group from its last browse result. For example, source DS1 with
					// alarm class Warn yields gc_xDS1 and gc_xDS1_Warn.
					if( CompilerVersions.GE_V35_16 )
					{
						foreach( var guid in MetaObject.SubObjectGuids )
						{
							var mos = APEnvironment.ObjectMgr.GetMetaObjectStub( MetaObject.ProjectHandle, guid );
							if( typeof( DataSourceObject ).IsAssignableFrom( mos.ObjectType ) )
							{
								DataSourceObject dataSourceObject = APEnvironment.ObjectMgr.GetObjectToRead( mos.ProjectHandle, mos.ObjectGuid ).Object as DataSourceObject;

								// datasource specific constant
								gvlBdrConstants.AddVariableDeclaration( null, VarFlag.VARFLAG_INTERNAL | VarFlag.VARFLAG_CONSTANT, $"gc_x{dataSourceObject.MetaObject.Name}", TypeClass.BOOL, lmbuilder.CreateLiteralExpression( null, true ) );

								// alarm class and group specific constant
								if( dataSourceObject.LastAdditionalBrowseInfoResult != null )
								{
									foreach( IAdditionalBrowseInfo info in dataSourceObject.LastAdditionalBrowseInfoResult )
									{
										if( info is IAlarmConfigInfo )
										{
											IAlarmConfigInfo alarmConfigInfo = (IAlarmConfigInfo)info;
											var alarmClasses = alarmConfigInfo.GetAlarmClasses();
											var alarmGroups = alarmConfigInfo.GetAlarmGroups();

											if( alarmClasses != null )
											{
												foreach( var alarmClass in alarmClasses )
												{
													gvlBdrConstants.AddVariableDeclaration( null, VarFlag.VARFLAG_INTERNAL | VarFlag.VARFLAG_CONSTANT, $"gc_x{dataSourceObject.MetaObject.Name}_{alarmClass.Name}", TypeClass.BOOL, lmbuilder.CreateLiteralExpression( null, true ) );
												}
											}

											if( alarmGroups != null )
											{
												foreach( var alarmGroup in alarmGroups )
												{
													gvlBdrConstants.AddVariableDeclaration( null, VarFlag.VARFLAG_INTERNAL | VarFlag.VARFLAG_CONSTANT, $"gc_x{dataSourceObject.MetaObject.Name}_{alarmGroup.Name}", TypeClass.BOOL, lmbuilder.CreateLiteralExpression( null, true ) );
												}
											}
										}
									}
								}
							}
						}
					}

					// Adds an information message with the variable count, using the text length
					// as the last argument. It is added only when the builder implements
					// IGVLBuilder2.
					string text = string.Format( Strings.DataSourceNumberOfVariables_Info, nVariables );
					(gvlBdrConstants as IGVLBuilder2)?.AddMessage( text, Severity.Information, MetaObject.ObjectGuid, null, (short)text.Length );
					lmHelper.AddToLanguageModel( gvlBdrConstants );
				}
			}
			else
			{
				var errPrgBdr = lmHelper.CreateProgramBuilder( "__datasources_error", GuidHelper.CreateNameBasedGuid( Utilities.PLUGIN_GUID, MetaObject.ObjectGuid, "__ErrorsProgramGuid" ) );
				errPrgBdr.AddAttribute( CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG, ((long)SignatureFlag.SFLAG_INTERNAL).ToString() );
				errPrgBdr.AddStatement( null, lmHelper.CreateMessageStatement( Strings.DataSourcesObject_ErrorNotSupported, Severity.Error, false ) );
				lmHelper.AddToLanguageModel( errPrgBdr );
			}

			return lmHelper.LanguageModel;
		}

		/// <summary>
		/// True when every data source's provider settings carry the type GUID in
		/// _gdDataSourcesProviderApplicationV3. Null settings, or settings without a TypeGuid
		/// attribute, compare against null, which is not equal and makes the result false. With no
		/// data sources, Any is false and the method returns true.
		/// </summary>
		private bool HasOnlyAppV3Datasources()
		{
			return !Datasources.Any( dso =>
				!_gdDataSourcesProviderApplicationV3.Equals( dso?.ProviderSettings == null ? null : TypeGuidAttribute.FromObject( dso.ProviderSettings )?.Guid ) );
		}

		private IStatement GenerateCheckForReferenceTypeDescTypes( LanguageModelHelper lmh )
		{
			// Check for inconsistent types
			// Datasources.TypeDesc_Array[0] HAS TYPE REFERENCE TO TypeDesc OR Datasources.ComponentSimple._ITypeDesc HAS TYPE REFERENCE TO TypeDesc
			string reftype = $"REFERENCE TO {lmh.SymbolicVarsBaseVarString( "TypeDesc" )}";

			var exprBaseVar = lmh.LMBH.Compo( lmh.SymbolicVarsBaseVar( "TypeDesc_Array", lmh.LMBH ), "_IBaseTypeDesc" );
			var hasTypeBaseVar = lmh.LMB.CreateHasTypeExpression( null, lmh.LMB.CreateVariableReference( null, exprBaseVar ), lmh.LMB.ParseType( reftype ) );

			var exprSimple = lmh.LMBH.Compo( lmh.LMBH.Compo( "Datasources", "ComponentSimple" ), "_ITypeDesc" );
			var hasTypeSimple = lmh.LMB.CreateHasTypeExpression( null, lmh.LMB.CreateVariableReference( null, exprSimple ), lmh.LMB.ParseType( reftype ) );

			var condBoth = lmh.LMB.CreatePragmaOperatorExpression( null, Operator.Or, lmh.LMB.CreatePragmaOperatorExpression( null, Operator.And, hasTypeBaseVar, hasTypeSimple ), null );

			// statements
			var stm1 = lmh.CreateMessageStatement( Strings.InconsistentLibraries_Error, Severity.Error, true );

			// all together
			return lmh.LMB.CreatePragmaIfStatement( null, condBoth, lmh.CreateSequenceStatement( stm1 ), null );
		}

		/// <summary>
		/// Adds up the leaf counts of each data source's top-level mappings. bError is only ever
		/// set to true, never reset, so one failing mapping flags the whole total while the other
		/// counts are still added.
		/// </summary>
		private int GetLocalVariableCount(ILanguageModelBuilderHelper lmbh, ref bool bError)
		{
			int number = 0;

			foreach( var ds in Datasources )
			{
				number += CountLeafsInMappings( ds.Mapping.ToplevelMappings.Mappings, ds.Mapping, lmbh, ref bError );
			}
			return number;
		}

		/// <summary>
		/// Sums CountLeafsInMapping over a mapping list. An empty list gives 0.
		/// </summary>
		private int CountLeafsInMappings(IEnumerable<IMappingInstanceBase> mappings, IMappingInformation mappingInfo, ILanguageModelBuilderHelper lmbh, ref bool bError)
		{
			int size = 0;
			foreach( var mapping in mappings )
			{
				size += CountLeafsInMapping( mapping, mappingInfo, lmbh, ref bError );
			}
			return size;
		}

		/// <summary>
		/// A scalar or enumeration counts as 1, and a structured type counts as the sum of its
		/// members. A huge array counts as its element count times the leaves of its first member;
		/// ARRAY[1..10] of a struct with 3 scalars gives 10 * 3 = 30. An unknown type name or any
		/// other kind sets bError and contributes 0.
		/// </summary>
		private int CountLeafsInMapping(IMappingInstanceBase mapping, IMappingInformation mappingInfo, ILanguageModelBuilderHelper lmbh, ref bool bError)
		{
			int size = 0;

			// find type
			IMappingTypeBase metype = mappingInfo.GetMappingTypeByName( mapping.MappingTypeName );
			if( metype != null )
			{
				// check if the type is a scalar
				if( metype is IMappingTypeScalar || metype is IMappingTypeEnumeration )
				{
					size = 1;
				}
				else if( metype is IMappingTypeStructured )
				{
					IMappingTypeStructured mestype = metype as IMappingTypeStructured;
					IMappingTypeStructured2 mestype_user = mestype as IMappingTypeStructured2;
					// A structured type with a non-empty BaseType is first expanded so that
					// inherited base variables are counted as well.
					if( mestype_user != null && mestype_user.BaseType != null && !string.IsNullOrEmpty( mestype_user.BaseType ) )
					{
						mestype = DataSourcesUtilities.CreateMappingTypeWithBaseVariablesStatic( mestype_user, mappingInfo.MappingTypes );
					}
					// A huge array is described by one representative element rather than one
					// mapping per index. Its LocalType is parsed, and if that is not an array
					// type, the listed mappings are summed instead.
					if( IsHugeArray( mestype ) )
					{
						IArrayType arrayType = lmbh.LMB.ParseType( ((IMappingTypeBase)mestype).LocalType ) as IArrayType;
						if( arrayType == null )
						{
							size = CountLeafsInMappings( mestype.Mappings.Mappings, mappingInfo, lmbh, ref bError );
						}
						else
						{
							int dimension;
							if( GetArraySize( arrayType, out dimension ) )
							{
								size = dimension * CountLeafsInMapping( mestype.Mappings.Mappings.First(), mappingInfo, lmbh, ref bError );
							}
							else
							{
								bError = true;
							}
						}
					}
					else
					{
						size = CountLeafsInMappings( mestype.Mappings.Mappings, mappingInfo, lmbh, ref bError );
					}
				}
				else
				{
					bError = true;
				}
			}
			else
			{
				bError = true;
			}

			return size;
		}

		/// <summary>
		/// Multiplies the Range of each dimension, starting from 1. Ranges of 4 and 3 give 12, and
		/// a null arrayType gives size 1 and true.
		/// </summary>
		private static bool GetArraySize(IArrayType arrayType, out int size)
		{
			bool bError = false;
			size = 1;
			if( arrayType != null )
			{
				foreach( var arrayDimension in arrayType.Dimensions )
				{
					size = size * arrayDimension.Range( out bError, null );
				}
			}
			return !bError;
		}

		/// <summary>
		/// A structured type counts as a huge array when any of its mappings has the local variable
		/// name "[...]".
		/// </summary>
		private static bool IsHugeArray(IMappingTypeStructured structuredType)
		{
			return structuredType.Mappings.Mappings.Any( m => m.LocalVariableName.Equals( "[...]" ) );
		}

		/// <summary>
		/// Null is returned here; the generated code is supplied through
		/// GetStructuredLanguageModel.
		/// </summary>
		public string GetLanguageModel()
		{
			return null;
		}

		#endregion // IObject2 Members

		/// <summary>
		/// Asks DataSourcesEvents subscribers for context-sensitive models and appends them to the
		/// event's list. Nothing is added unless the arguments are AddLanguageModelEventArgs2
		/// carrying an ILanguageModelBuilder6.
		/// </summary>
		internal void AddLateLanguageModel(AddLanguageModelEventArgs e)
		{
			if( _metaObject == null )
			{
				return;
			}

			var exArgs = e as AddLanguageModelEventArgs2;
			var lmb = (exArgs as AddLanguageModelEventArgs2)?.LanguageModelBuilder as ILanguageModelBuilder6;
			if( lmb != null )
			{
				var models = DataSourcesEvents.Singleton.RaiseContextSensitiveLanguageModelRequested( lmb, this );
				exArgs.StructuredLanguageModelList.AddRange( models );
			}
		}

		/// <summary>
		/// Builds a new list on every access by loading each child DataSourceObject, then sorts it
		/// by name ignoring case. Callers therefore see a stable, name-ordered sequence, and
		/// generated names follow that order.
		/// </summary>
		internal IEnumerable<DataSourceObject> Datasources
		{
			get
            {
				var list = new List<DataSourceObject>();
				foreach( var guid in MetaObject.SubObjectGuids )
				{
					IMetaObjectStub mostub = APEnvironment.ObjectMgr.GetMetaObjectStub( MetaObject.ProjectHandle, guid );
					if( typeof( DataSourceObject ).IsAssignableFrom( mostub.ObjectType ) )
					{
						list.Add( (DataSourceObject)APEnvironment.ObjectMgr.GetObjectToRead( mostub.ProjectHandle, mostub.ObjectGuid ).Object );
					}
				}

				list.Sort( (left, right) => string.Compare( left.MetaObject.Name, right.MetaObject.Name, true ) );
				return list;
			}
		}

		public string LocalizedDisplayName
		{
			get
            {
			    return Strings.DataSourcesObject_Name;
			}
		}

		/// <summary>
		/// Data sources are supported only when GE_V35_10 holds and the target settings of the
		/// owning device report support.
		/// </summary>
		private bool IsDataSourcesSupported()
		{
			if( CompilerVersions.GE_V35_10 )
			{
				Targetsettings ts = new Targetsettings( Utilities.GetOwningDevice( _metaObject.ProjectHandle, _metaObject.ObjectGuid ) );

				return ts.SupportedByDevice;
			}

			return false;
		}

		#region IOpcUaTagLicensedSoftwareMetricsProvider Members
		/// <summary>
		/// Counts leaf variables with a fresh builder, the same way the constants GVL does. It
		/// returns 0 without a meta object, when the builder is not ILanguageModelBuilder6, or when
		/// the count is negative or errored, so the cast to ulong only sees values of zero or more.
		/// </summary>
		public ulong TagCount
		{
			get
            {
				if( _metaObject == null )
				{
					return 0;
				}

				ILanguageModelBuilder6 lmb = APEnvironment.LMServiceProvider.CreatorService.CreateLanguageModelBuilder() as ILanguageModelBuilder6;
				if( lmb == null )
				{
					return 0;
				}

				var lmbh = APEnvironment.CreateLanguageModelBuilderHelper();
				lmbh.Initialize( lmb, _metaObject.ProjectHandle, _metaObject.ObjectGuid );

				bool error = false;
				int nVariables = GetLocalVariableCount( lmbh, ref error );
				if( nVariables < 0 || error )
				{
					return 0;
				}
				return (ulong)nVariables;
			}
		}

		public bool IsRelevantObject
		{
			get
            {
			    return true;
			}
		}
		#endregion

		public System.Drawing.Icon Icon
		{
			get
            {
			    // Loads the small icon from the embedded resources of this assembly.
			    return APEnvironment.Engine.ResourceManager.GetIcon( this.GetType(), "PELTELOR.ElreVia.DataSourcesObject.Resources.DataSourcesSmall.ico" );
			}
		}

		public bool SupportsObjectModified
        {
			get
            {
			    return true;
			}
		}
	}
}
