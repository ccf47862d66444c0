/*
 * Builds the runtime objects behind visualization references found in type-node trees.
 * VisualizationNodeProcessor fills arrays of child visualizations through a factory, and passes
 * resolved parameters from a referencing visualization to the one it references.
 * DynamicArrayProcessor creates typed arrays and elements by type name through the assembly object
 * factory held by its create arguments, then sets element members by key. FrameParametersCollector
 * visits a type-node tree and gathers frame parameter assignments, reporting missing values
 * through the message manager. It needs Initialize (or its internal constructor) and the
 * VisualisationFactoryCreateArguments property set before CollectAssignments, which resets the
 * per-call state and then runs the walk.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisuGenerated.Assignments;
using PELTELOR.ElreVia.VisuGenerated.Visualisation;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ConvertedIECCode;
namespace PELTELOR.ElreVia.VisuGenerated.VisualElement.TypeNode
{
	/// <summary>
	/// Each child visualization is created through the factory stored by Initialize, so
	/// CreateInstance or Initialize must run before any other member is used.
	/// </summary>
	[ TypeGuidAttribute( "{FA678BD1-F67D-4017-91E2-E656A584EC72}" ) ]
	internal sealed class VisualizationNodeProcessor :  IVisualizationNodeProcessorDelegate
	{
		private IVisualisationFactory _visualisationFactory;
		private VisualisationFactoryCreateArguments _createArguments;

		internal static VisualizationNodeProcessor CreateInstance(
			IVisualisationFactory visualisationFactory,
			VisualisationFactoryCreateArguments createArguments)
		{
			VisualizationNodeProcessor instance = new VisualizationNodeProcessor();
			instance.Initialize(visualisationFactory, createArguments);
			return instance;
		}

		public void Initialize(IVisualisationFactory visualisationFactory, IVisualisationFactoryCreateArguments createArguments)
		{
			_visualisationFactory = visualisationFactory;
			// The interface argument is cast to the concrete type so CreateArrayElement can pass
			// it to that type's constructor; another implementation of the interface throws
			// InvalidCastException here.
			_createArguments = (VisualisationFactoryCreateArguments) createArguments;
		}

		#region IVisualizationNodeProcessorDelegate Members

		/// <summary>
		/// Returns iChildCount null slots, which are filled later by CreateArrayElement or
		/// StoreArrayElement; a negative count throws from array creation.
		/// </summary>
		public object CreateArray( int iChildCount )
		{
			return new IVisualisationIEC[iChildCount];
		}

		public object CreateArrayElement( object array, int iIndex, int iProjectHandle, Guid gdVisualObject, string stVisualizationName )
		{
			// The array must be one returned by CreateArray, or this cast throws.
			IVisualisationIEC[] childArray = (IVisualisationIEC[]) array;

			//Ensure, that the child visualization can resolve its variables
			VisualisationFactoryCreateArguments childArgs = new VisualisationFactoryCreateArguments( _createArguments );
			// Only the visual object and project handle are set on the new arguments object; the
			// stored _createArguments instance is not modified, so later elements start from the
			// same settings.
			childArgs.VisualObject = gdVisualObject;
			childArgs.VisuContainingProjectHandle = iProjectHandle;

			IVisualisationIEC childVisualization = _visualisationFactory.CreateVisualization( childArgs );

			// The child is stored at iIndex and also returned so the caller can keep working with
			// it; an index outside the array throws IndexOutOfRangeException.
			childArray[iIndex] = childVisualization;

			return childVisualization;
		}

		/// <summary>
		/// Resolves the parameters through the referencing visualization and stores the result as
		/// the frame parameters of the referenced one.
		/// </summary>
		public void ProcessVisualizationParameters( IVisualisationIEC referencingVisualisation, object referencedVisualisation,
			IVisualisationParameters2 visualisationParameters )
		{
			// processing this visualization, but not the array
			if ( !(referencedVisualisation is IVisualisationIECParameterAccess) || !(referencingVisualisation is IVisualisationIECParameterAccess) )
				return;

			IVisualisationIECParameterAccess targetVisualisation = (IVisualisationIECParameterAccess) referencedVisualisation;
			// Beyond the check above, the referencing visualization must implement
			// IVisualisationIECParameterAccess3 and the parameters IVisualisationParameters3, or
			// these casts throw InvalidCastException.
			IVisualisationIECParameterAccess3 currentVisualisation = (IVisualisationIECParameterAccess3) referencingVisualisation;

			IVisualisationParameters3 result = (IVisualisationParameters3) currentVisualisation.ResolveParameters(
				(IVisualisationParameters3) visualisationParameters, (IVisualisationIEC) targetVisualisation );

			targetVisualisation.FrameParameters = result;
		}

		/// <summary>
		/// Puts an already created element into its slot without going through the factory.
		/// </summary>
		public void StoreArrayElement( object array, int iIndex, object arrayElement )
		{
			IVisualisationIEC[] childArray = (IVisualisationIEC[]) array;
			IVisualisationIEC childVisualization = (IVisualisationIEC) arrayElement;
			childArray[iIndex] = childVisualization;
		}
		#endregion
	}


	/// <summary>
	/// Arrays and elements are created by type name through AssemblyObjectFactory together with
	/// GlobalContext, both read from the stored arguments on every call, so they must be set before
	/// first use.
	/// </summary>
	[ TypeGuidAttribute( "{E8C08507-531D-4659-96E6-BB46C8E8AD81}" ) ]
	internal sealed class DynamicArrayProcessor :  IDynamicArrayProcessorDelegate
	{
		private IVisualisationFactoryCreateArguments _createArguments;

		internal static DynamicArrayProcessor CreateInstance(IVisualisationFactoryCreateArguments createArguments )
		{
			DynamicArrayProcessor instance = new DynamicArrayProcessor();

			instance.Initialize( createArguments );

			return instance;
		}

		public void Initialize(IVisualisationFactoryCreateArguments createArguments)
		{
			_createArguments = createArguments;
		}

		#region IDynamicArrayProcessorDelegate Members

		public object CreateArray( string stTypeName, int iChildCount )
		{
			// The factory result is cast to object[] because CreateArrayElement later indexes the
			// array as object[].
			return (object[]) _createArguments.AssemblyObjectFactory.CreateArray( stTypeName, iChildCount, _createArguments.GlobalContext );
		}

		public object CreateArrayElement( object array, int iIndex, string stTypeName )
		{
			// The new element is stored at iIndex and also returned to the caller.
			IGenericSetterProvider arrayElement = _createArguments.AssemblyObjectFactory.CreateInstance( stTypeName, _createArguments.GlobalContext );

			object[] childArray = (object[]) array;
			childArray[iIndex] = arrayElement;

			return arrayElement;
		}

		/// <summary>
		/// Elements that do not implement IGenericSetterProvider are ignored. A value carrying a
		/// constant with an optional expression is unwrapped, so the setter receives the constant
		/// and not the wrapper.
		/// </summary>
		public void InitializeArrayElement( object arrayElement, string stKey, object value )
		{
			if ( !(arrayElement is IGenericSetterProvider) )
				return;

			IGenericSetterProvider parameter = (IGenericSetterProvider) arrayElement;

			if ( value is IConstantWithOptionalExpression )
				parameter.SetValueGeneric(
					stKey, (object) ((IConstantWithOptionalExpression) value).Constant );
			else
				parameter.SetValueGeneric( stKey, value );
		}

		/// <summary>
		/// Nothing has to be done once all elements are stored.
		/// </summary>
		public void Finished( object array )
		{
		}
		#endregion
	}

	/// <summary>
	/// Structured nodes that carry a value and a VariableNameToGenerate attribute become a single
	/// assignment without descending into them; other container nodes are traversed, and basic
	/// nodes are checked one by one.
	/// </summary>
	internal sealed class FrameParametersCollector : ITypeNodeVisitor 
	{
		public FrameParametersCollector()
		{
		}

		/// <summary>
		/// These defaults stay in place until CollectAssignments sets them; InterfaceVariables
		/// reads them when it loads its list.
		/// </summary>
		private int _iVisuContainingProjectHandle = -1;
		private Guid _gdVisualObject = Guid.Empty;

		/// <summary>
		/// visualizationData is required and cast to the concrete VisualizationData, so another
		/// implementation throws InvalidCastException; the message manager is stored without a
		/// check.
		/// </summary>
		public void Initialize(long lSourcePosition, IVisuMessageManager messageManager, IVisualizationData visualizationData, Guid onlineApplication, EvaluationType evaluationType)
		{
			if (visualizationData == null)
				throw new ArgumentNullException ("visualizationData");

			_lSourcePosition = lSourcePosition;
			_messageManager = messageManager;
			_visualizationData = (VisuGenerated.Visualisation.VisualizationData) visualizationData;
			_onlineApplication = onlineApplication;
			_evaluationType = evaluationType;
		}

		
		internal FrameParametersCollector(long lSourcePosition, IVisuMessageManager messageManager, VisuGenerated.Visualisation.VisualizationData visualizationData, Guid onlineApplication, EvaluationType evaluationType)
		{
			Initialize(lSourcePosition, messageManager, visualizationData, onlineApplication, evaluationType);
		}

		/// <summary>
		/// Passed into the FrameParameterAssignment created for structured and basic nodes; it
		/// stays null until the caller sets it.
		/// </summary>
		internal VisualisationFactoryCreateArguments VisualisationFactoryCreateArguments
		{
			get;
			set;
		}


		public void visit( IStructuredTypeNode node )
		{
			// if It is a container instance variable create a frame parameter assignment
			if ( node is IStructuredTypeNodeHasValue && node.Attributes.HasAttribute( "VariableNameToGenerate" ) )
			{
				// Returning here means the members nested in this instance add no assignments of
				// their own.
				_assignments.Add(
					new FrameParameterAssignment( node, VisualisationFactoryCreateArguments ) );
				return;
			}

			TraverseChilds( node );
		}

		public void visit( IArrayTypeNode node )
		{
			TraverseChilds( node );
		}

		public void visit( IPointerTypeNode node )
		{
			TraverseChilds( node );
		}

		public void visit( IBasicTypeNode node )
		{
			// only assign set instance path, instance path and parameter to scalar types...
			if ( !(node is IBasicTypeNode2) )
				return;

			bool bIncludeInFrameParameters = false;
			IBasicTypeNode2 typeNode = (IBasicTypeNode2) node;

			if ( typeNode.HasFlag( BasicTypeNodeFlags.SetInstancePath )
				|| typeNode.HasFlag( BasicTypeNodeFlags.InstancePath )
				|| typeNode.HasFlag( BasicTypeNodeFlags.ResponseParameter ) )
				bIncludeInFrameParameters = true;
			else
			{
				// The interface variables are loaded only when none of the three flags is set.
				IVisualInterfaceVariable[] ifVars = this.InterfaceVariables;
				if ( ifVars != null && ifVars.Length > 0 )
				{
					int i = 0;
					// Stops at the first interface variable whose name equals the node name, or
					// the VariableNameToGenerate attribute value, ignoring case; for example, a
					// node named Speed matches an interface variable SPEED.
					while ( !bIncludeInFrameParameters && i < ifVars.Length )
					{
						if ( Utilities.EqualsIgnoreCase( node.Name, ifVars[i].Name ) )
							bIncludeInFrameParameters = true;

						// element name is set by user else typenode name is used
						else if ( node.Attributes.HasAttribute( "VariableNameToGenerate" )
							&& Utilities.EqualsIgnoreCase( node.Attributes.GetAttributeValue( "VariableNameToGenerate" ), ifVars[i].Name ) )
						{
							bIncludeInFrameParameters = true;
							break;
						}
						else
							++i;

					}
				}
			}

			if ( bIncludeInFrameParameters )
			{

				bool bIsEmpty = typeNode.Value == null || String.IsNullOrEmpty( typeNode.Value.ToString() );
				// A true result means the ParameterStringOf handler has either added an assignment
				// or reported an error, so nothing more is done; false falls through to the normal
				// handling.
				if ( typeNode.Attributes.HasAttribute( "ParameterStringOf" ) && this.HandleParameterStringOfAssignment( typeNode ) )
					return;

				// For Compile evaluation, an empty value still produces a plain assignment in the
				// else branch. Otherwise an empty value is filled from the initial value, where
				// FillInitValueIfEmpty adds the assignment itself, or an error is reported.
				if ( bIsEmpty && (_evaluationType != EvaluationType.Compile) )
				{
					if ( !FillInitValueIfEmpty( typeNode ) )
					{
						string msg = string.Format( StringsVisuGenerated.NoParameterValue_Error, typeNode.Name );
						_messageManager.AddError( msg, _lSourcePosition );
						return;
					}
				}
				else
				{
					_assignments.Add(
						new FrameParameterAssignment( typeNode,
							VisualisationFactoryCreateArguments, _visualElem ) );
				}
			}
		}

		/// <summary>
		/// Applies only when the flags equal InstancePath alone and the type is scalar. The initial
		/// value comes from the precompile utilities in the context of the online application and
		/// visual object; an ArgumentException there, or a null utilities object, gives false and
		/// the caller reports an error.
		/// </summary>
		private bool FillInitValueIfEmpty( IBasicTypeNode2 typeNode )
		{
			if ( typeNode.Flags != BasicTypeNodeFlags.InstancePath 
				|| !TypeUtilities.IsScalarType(typeNode.Type.Class) )
				return false;

			IPreCompileUtilities5 preCompile = (IPreCompileUtilities5) APEnvironment.LanguageModelUtilities.PreCompileUtils;
			if ( preCompile != null )
			{
				IExpression expression;
				try
				{
					IEvaluationContext context = preCompile.CreateContext( _onlineApplication, _gdVisualObject );
					IEvaluationContext context2;
					preCompile.DetermineInitialValue( context, typeNode.Name.ToString(), out expression, out context2);
				}
				catch ( ArgumentException )
				{
					return false;
				}
				string strValue;
				
				// Without an initial-value expression, the type default is used; for an INT node
				// this is "0", which QuoteValueIfNecessary turns into "INT#0".
				if (expression != null)
					strValue = expression.ToString();
				else
					strValue =	GetTypeNodeDefaultValue(typeNode);

				string strFinalValue = QuoteValueIfNecessary( typeNode , strValue);

				string strVarName = typeNode.Name;
				// A non-empty VariableNameToGenerate value replaces the node name in the
				// assignment.
				if ( typeNode.Attributes.HasAttribute( "VariableNameToGenerate" ) )
				{
					string strVarNameTMP = typeNode.Attributes.GetAttributeValue( "VariableNameToGenerate" );
					if ( !String.IsNullOrEmpty( strVarNameTMP ) )
						strVarName = strVarNameTMP;
				}

				//generate an assignment out of the type node...
				FrameParameterAssignment assignment = new FrameParameterAssignment( strVarName, strFinalValue, typeNode.Flags, typeNode.Type.Name );
				_assignments.Add( assignment );
				return true;
			}
			return false;
		}

		/// <summary>
		/// String types default to an empty text, date and time types to epoch or zero literals,
		/// and every other class to "0".
		/// </summary>
		private string GetTypeNodeDefaultValue( IBasicTypeNode2 typeNode )
		{
			switch ( typeNode.Type.Class )
			{
				case TypeClass.CLASS_STRING:
				case TypeClass.CLASS_WSTRING:
					return "";
				case TypeClass.CLASS_DATE_T:
					return "LDATE#1970-1-1";
				case TypeClass.CLASS_DATE:
					return "DATE#1970-1-1";
				case TypeClass.CLASS_TOD:
					return "TOD#0:0:0";
				case TypeClass.CLASS_TOD_T:
					return "LTOD#0:0:0";
				case TypeClass.CLASS_DT:
					return "DT#1970-1-1-0:0:0";
				case TypeClass.CLASS_DT_T:
					return "LDT#1970-1-1-0:0:0";
				case TypeClass.CLASS_TIME_T:
					return "LTIME#0ms";
				case TypeClass.CLASS_TIME:
					return "TIME#0ms";
			}

			return "0";
		}

		/// <summary>
		/// A non-empty value that does not parse as a double is returned unchanged, for example
		/// "TIME#0ms" or an expression. Numeric or empty values get a type prefix or quotes: "5"
		/// for DINT gives "DINT#5", and "" for STRING gives "''". Parsing uses the current culture.
		/// </summary>
		private string QuoteValueIfNecessary( IBasicTypeNode2 typeNode, string value )
		{
			double dValue;
			if ( !double.TryParse( value, out dValue ) && value != "" )
				return value;

			//quote the default value..
			switch ( typeNode.Type.Class )
			{
				case TypeClass.CLASS_BOOL :
					return String.Format( "BOOL#{0}", value );
				case TypeClass.CLASS_STRING:
					return String.Format( "\'{0}\'", value );
				case TypeClass.CLASS_WSTRING:
					return String.Format( "\"{0}\"", value );
				case TypeClass.CLASS_REAL:
					return String.Format( "REAL#{0}", value );
				case TypeClass.CLASS_LREAL:
					return String.Format( "LREAL#{0}", value );
				case TypeClass.CLASS_BYTE:
					return String.Format( "BYTE#{0}", value );
				case TypeClass.CLASS_WORD:
					return String.Format( "WORD#{0}", value );
				case TypeClass.CLASS_DWORD:
					return String.Format( "DWORD#{0}", value );
				case TypeClass.CLASS_LWORD:
					return String.Format( "LWORD#{0}", value );
				case TypeClass.CLASS_SINT:
					return String.Format( "SINT#{0}", value );
				case TypeClass.CLASS_USINT:
					return String.Format( "USINT#{0}", value );
				case TypeClass.CLASS_INT:
					return String.Format( "INT#{0}", value );
				case TypeClass.CLASS_UINT:
					return String.Format( "UINT#{0}", value );
				case TypeClass.CLASS_DINT:
					return String.Format( "DINT#{0}", value );
				case TypeClass.CLASS_UDINT:
					return String.Format( "UDINT#{0}", value );
				case TypeClass.CLASS_LINT:
					return String.Format( "LINT#{0}", value );
				case TypeClass.CLASS_ULINT:
					return String.Format( "ULINT#{0}", value );
			}

			// Classes without a case get the parsed number back as text, so "" becomes "0" and
			// "1.50" becomes "1.5".
			return dValue.ToString();
		}


		public void visit( IDynamicArrayNode node )
		{
			TraverseChilds( node );
		}

		public void visit( IVisualizationNode node )
		{
			TraverseChilds( node );
		}

		/// <summary>
		/// Returns true when the node needs no further handling, either because an assignment was
		/// added or because the source variable was not found. A missing attribute value is
		/// reported but returns false, as do response parameters and a source node without a value,
		/// so the caller goes on handling the node.
		/// </summary>
		private bool HandleParameterStringOfAssignment( IBasicTypeNode2 btn )
		{
			bool processed = false;
			try
			{
				// Messages raised while this runs are tied to the referenced visualization; the
				// finally block removes it again on every exit path, including the early returns.
				if ( _referencedVisualization != null )
					_messageManager.SetCurrentVisualization( _referencedVisualization );

				Debug.Assert( btn != null );

				if ( btn.HasFlag( BasicTypeNodeFlags.ResponseParameter ) )
					return false;

				//read attribute value, find the basic node with that value as its instance path
				//create a frame assignment...
				ITypeNode typeNode = ( ITypeNode ) btn;
				String source = typeNode.Attributes.GetAttributeValue( "ParameterStringOf" );
				if ( String.IsNullOrEmpty( source ) )
				{
					string msg = String.Format( StringsVisuGenerated.ParameterStringOfMissingSource_Error_Pattern,
						"ParameterStringOf" );
					_messageManager.AddError( msg, _lSourcePosition );
					return processed;
				}

				//get source basic node corresponding with the instance path..
				IBasicTypeNode sourceNode = null;
				// The search covers only the siblings under the same parent and skips the node
				// itself. Names are compared ignoring case, and the first match wins.
				ITypeNode container = typeNode.Parent;
				for ( int i = 0; i < container.ChildCount; i++ )
				{
					IBasicTypeNode2 snCandidate = container.GetChild( i ) as IBasicTypeNode2;
					if ( snCandidate != btn && Utilities.EqualsIgnoreCase( VisuUtilities.FrameInterfaceUtils.GetVariableNameFromTypeNode(snCandidate), source ) )
					{
						sourceNode = snCandidate;
						break;
					}
				}

				if ( sourceNode == null )
				{
					string msg = String.Format( StringsVisuGenerated.ParameterStringOfMissingSourceVar_Error_Pattern, source, "ParameterStringOf" );
					_messageManager.AddError( msg, _lSourcePosition );
					processed = true;
					return true;
				}

				string paramValue = String.Empty;
				if ( sourceNode.Value == null )            //auto generate.
					return false;
				else
					paramValue = sourceNode.Value.ToString();

				// The source value is wrapped in single quotes so it becomes a string literal, for
				// example A.b gives 'A.b'.
				string strQuotedPath = String.Format( "'{0}'", paramValue );
				//generate an assignment out of the type node...
				InstancePathFrameParameterAssignment assignment = new InstancePathFrameParameterAssignment( btn.Name, strQuotedPath, btn.Flags );
				_assignments.Add( assignment );
				processed = true;
			}
			finally
			{
				if ( _referencedVisualization != null )
					_messageManager.RemoveCurrentVisualization();
			}
			return processed;
		}

		/// <summary>
		/// Each child's Accept calls back the visit overload matching its node kind, so the whole
		/// tree is walked depth-first in child index order.
		/// </summary>
		private void TraverseChilds( ITypeNode typeNode )
		{
			int count = typeNode.ChildCount;
			for ( int i = 0 ; i < count ; i++ )
				typeNode.GetChild( i ).Accept( this );
		}

		/// <summary>
		/// Loaded on first access from the object at the stored project handle and visual object,
		/// then cached. CollectAssignments does not clear the cache, so one collector keeps using
		/// the first loaded list on later calls.
		/// </summary>
		private IVisualInterfaceVariable[] InterfaceVariables
		{
			get
			{
				if ( _interfaceVars == null )
				{
					IMetaObject metaObj = PluginAccess.ObjectManagerAccess.GetObjectToRead( _iVisuContainingProjectHandle, _gdVisualObject );
					IVisualInterfaceService utils = APEnvironment.CreateVisualInterfaceService();
					utils.Initialize( (IVisualObject) metaObj.Object );
					_interfaceVars = utils.GetVariables( GetVariablesRequest.CompatibileInputVisu );
				}

				return _interfaceVars;
			}
		}

		/// <summary>
		/// Every call starts with a new assignment list and stores the handle, visual object,
		/// referenced visualization and element used during the walk. The collected assignments are
		/// then passed with the message manager and visualization data to a new parameters object.
		/// </summary>
		internal VisuGenerated.Assignments.VisualisationParameters CollectAssignments( 
			ITypeNode typeNode, int iVisuContainingProjectHandle, Guid gdVisualObject, IVisualisationIEC referencedVisualization, IVisualElem visualElem )
		{
			_assignments = new System.Collections.Generic.List<FrameParameterAssignment>();

			_iVisuContainingProjectHandle = iVisuContainingProjectHandle;
			_gdVisualObject = gdVisualObject;
			_referencedVisualization = referencedVisualization;
			_visualElem = visualElem;

			typeNode.Accept( (ITypeNodeVisitor) this );

			IFrameParameterAssignment[] assignments = null;

			// Array covariance lets the FrameParameterAssignment array be held as
			// IFrameParameterAssignment[].
			assignments = _assignments.ToArray();

			IVisualisationParameters3 parameters = APEnvironment.CreateVisualisationParameters();
			parameters.Initialize( assignments, _messageManager, _visualizationData );
			// The new parameters object must be the concrete VisualisationParameters, or this cast
			// throws.
			return (VisualisationParameters) parameters;
		}

		private IVisualElem _visualElem;
		private System.Collections.Generic.List<FrameParameterAssignment> _assignments;
		private IVisuMessageManager _messageManager;
		long _lSourcePosition;
		private IVisualisationIEC _referencedVisualization;
		private IVisualInterfaceVariable[] _interfaceVars;
		private VisuGenerated.Visualisation.VisualizationData _visualizationData;
		private Guid _onlineApplication;
		private EvaluationType _evaluationType;
	}
}
