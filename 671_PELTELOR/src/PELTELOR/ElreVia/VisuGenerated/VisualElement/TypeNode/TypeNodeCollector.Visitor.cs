/*
 * Walks a type node tree as a visitor and turns node values into initialize and update assignments
 * for a visual element. A CollectAssignments overload resets the shared assignment lists and
 * position, visits each top-level node with the mode set to Initialize, and returns both lists as
 * arrays, with the BeforeCollection and AfterCollection hooks around the walk. The visit overloads
 * dispatch on node kind: basic nodes carry most rules (enums, text lists, conversions, valid
 * flags), and dynamic arrays are built element by element through a processor delegate. A shared
 * mode field decides whether AddAssignment records an initialize assignment, an update assignment,
 * or both. Derived classes supply the update-assignment handling and the special-case hooks, and
 * Initialize must run before any collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.VisuGenerated.Assignments;
using PELTELOR.ElreVia.VisuGenerated.Visualisation;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisualObject;


namespace  PELTELOR.ElreVia.VisuGenerated.VisualElement.TypeNode
{
	public abstract partial class TypeNodeCollector : PELTELOR.ElreVia.VisualElem.ITypeNodeVisitor, PELTELOR.ElreVia.VisuGenerated.ITypeNodeCollector
	{
		#region C7
		#region ITypeNodeVisitor Member

		#region IChangeAttributeValueProvider Member

		/// <summary>
		/// Immutable pair of the arrays produced by one collection run; it keeps the array
		/// references it is given and hands them out unchanged.
		/// </summary>
		private class AssignmentsBundle : IAssignmentsBundle
		{
			private IAssignment[] _initializeAssignments;
			private IUpdateAssignment[] _updateAssignments;

			internal AssignmentsBundle( IAssignment[] initializeAssignments, IUpdateAssignment[] updateAssignments )
			{
				this._initializeAssignments = initializeAssignments;
				this._updateAssignments = updateAssignments;
			}

			#region IAssignmentsBundle Members

			public IAssignment[] InitializeAssignments
			{
				get { return _initializeAssignments; }
			}

			public IUpdateAssignment[] UpdateAssignments
			{
				get { return _updateAssignments; }
			}

			#endregion
		}
		#endregion

		#endregion
		#endregion

		#region IChangeControlPropertys Member
		protected VisualisationFactoryCreateArguments _createArguments;
		/// <summary>
		/// Current assignment mode read by AddAssignment. Visitors change it while descending, and
		/// it stays in effect for later nodes until the pointer visit or the next top-level node
		/// resets it to Initialize.
		/// </summary>
		private AssignmentType _assignmentType;
		/// <summary>
		/// Top-level element position of the current run; DetermineSourcePosition truncates it to a
		/// short element number.
		/// </summary>
		private int _iTopLevelPositionOrID;
		/// <summary>
		/// Fresh lists are created at the start of every CollectAssignments call and copied out to
		/// arrays at its end.
		/// </summary>
		protected List<IAssignment> _initializeAssignments;
		protected List<IUpdateAssignment> _updateAssignments;
		private IValidFlagHelper2 _validFlagHelper;
		protected bool _bIgnoreOnlineExpressionErrors;
		private IDynamicArrayProcessorDelegate _dynamicArrayProcessorDelegate;
		private IVisualisationIEC _visualisation;
		/// <summary>
		/// Lookup from element name to element used by HandleAttachedElementInstance; the
		/// three-argument overload supplies an empty dictionary.
		/// </summary>
		private Dictionary<string, IVisualElementIEC> _htAllVisualisationElements;
		private PELTELOR.ElreVia.VisualElem.ITypeNodeTree _typeNodeTree;
		protected PELTELOR.ElreVia.VisualElem.IVisualElem _visualElem;
		private PELTELOR.ElreVia.VisualElem.IWebVisualizationXmlGenerator2 _webVisualizationXmlGenerator;
		/// <summary>
		/// Maps a complete node path to an expected CRC id; CheckForWrongIds recomputes a node's id
		/// when its path is listed here and its current id differs from the stored one.
		/// </summary>
		private static Dictionary<string, long> s_dictObsoleteAndWrongPaths;
		private uint _currentLanguageModelVersion;
		/// <summary>
		/// Fills the path table once per type, before any instance can call CheckForWrongIds.
		/// </summary>
		static TypeNodeCollector()
		{
			s_dictObsoleteAndWrongPaths = new Dictionary<string, long>();
			s_dictObsoleteAndWrongPaths.Add( "m_References.iCount", 87295452L );
			s_dictObsoleteAndWrongPaths.Add( "m_StaticPosition.iPointCount", 2567711679L );
			s_dictObsoleteAndWrongPaths.Add( "Columns.iColumnCount", 1217457711L );
		}

		/// <override><paramref name="dynamicArrayProcessorDelegate"/> must not be <c>null</c>.</override>
		protected void Initialize(IVisualisationFactoryCreateArguments createArguments, IDynamicArrayProcessorDelegate dynamicArrayProcessorDelegate, EvaluationType evaluationType )
		{
			// Precondition checked before any field is set, so a rejected call leaves the
			// collector unchanged.
			if (null == dynamicArrayProcessorDelegate)
				throw new ArgumentNullException( "dynamicArrayProcessorDelegate" );

			// Stores a new arguments object built from the given one rather than the caller's
			// instance itself.
			this._createArguments = new VisualisationFactoryCreateArguments( createArguments );
			this._validFlagHelper = PELTELOR.ElreVia.VisuGenerated.APEnvironment.CreateValidFlagHelper();
			this._dynamicArrayProcessorDelegate = dynamicArrayProcessorDelegate;
			// Computed here once, so a later profile switch does not affect this collector.
			this._currentLanguageModelVersion = DeriveLanguageModelVersion();
			this._evaluationType = evaluationType;
		}

		/// <summary>
		/// Reads the language model version of the active visualization profile, or 0 when the
		/// profile does not expose it.
		/// </summary>
		private uint DeriveLanguageModelVersion()
		{
			PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationProfile3 visuProfile3 = APEnvironment.VisualProfileMgr.ActiveProfile as PELTELOR.ElreVia.VisualElemRepository.Profiles.IVisualizationProfile3;
			PELTELOR.ElreVia.VisualElemRepository.Profiles.IVersionInfo lmVersion = visuProfile3 != null ? visuProfile3.ProfileInfo2.LanguageModelVersionInfo : null;

			// Packs major into the upper 16 bits and minor into the lower 16; major 3 and minor 5
			// give 0x00030005, which is 196613. Each part is truncated to 16 bits first.
			return lmVersion != null ? ((uint)(ushort)lmVersion.MajorVersion << 16) | (ushort)lmVersion.MinorVersion : 0;
		}
		#endregion

		#region ITypeNodeVisitor Member

		#region IChangeAttributeValueProvider Member
		/// <summary>
		/// A derived hook may consume the whole structured node; otherwise each child is visited in
		/// order.
		/// </summary>
		public void visit( PELTELOR.ElreVia.VisualElem.IStructuredTypeNode node )
		{
			// fuer special handling bzgl complex inputs
			if (StructuredTypeNodeSpecialHandling( node ))
				return;

			TraverseChilds( node );
		}

		/// <summary>
		/// Array nodes contribute no assignments, and their children are not visited.
		/// </summary>
		public void visit( PELTELOR.ElreVia.VisualElem.IArrayTypeNode node )
		{
		}

		/// <summary>
		/// Pointers to animation switch the children into Update mode, unless the node carries the
		/// code conversion data type attribute and the collector is not limited to init
		/// assignments.
		/// </summary>
		public void visit( PELTELOR.ElreVia.VisualElem.IPointerTypeNode node )
		{
			if (node.IsPointerToAnimation)
			{
				PELTELOR.ElreVia.VisualElem.ITypeNode typeNode = node;
				if ((IsCollectingInitAssignmentsOnly() || !typeNode.Attributes.HasAttribute( "ieccodeconversion_datatype" )))
					_assignmentType = AssignmentType.Update;
			}
			TraverseChilds( node );
			// Restores Initialize after the children regardless of the mode that held before the
			// pointer was visited.
			_assignmentType = AssignmentType.Initialize;
		}

		/// <summary>
		/// Main rule set for leaf values: picks the mode from attributes, resolves the value
		/// (conversion, text list enum, enum, plain), adds the assignment, and finally adds a
		/// valid-flag update assignment if the helper reports a flag.
		/// </summary>
		public void visit( PELTELOR.ElreVia.VisualElem.IBasicTypeNode node )
		{
			PELTELOR.ElreVia.VisualElem.ITypeNode typeNode = node;
			object value = node.Value;

			// Both attribute checks can apply; when both are present the later one wins, so the
			// mode ends up Update.
			if (node.Attributes.HasAttribute( "ConstantWithOptionalExpression" ))
				_assignmentType = AssignmentType.ConstantWithOptionalExpression;

			if (node.Attributes.HasAttribute( "AnimationBasic" ) )
				_assignmentType = AssignmentType.Update;

			// Values beginning with this marker are skipped entirely, including the valid-flag
			// step at the end.
			if( node.Value != null && node.Value.ToString().StartsWith( "VisuDlgUtil_InitValueFromFlags" ) )
				return;

			// A null value skips the value assignment but still reaches the valid-flag step below.
			if (node.Value != null) // Schutz bei falsch geladenen Bibliotheken
			{
				// A non-empty value always qualifies; an empty value qualifies only for the
				// application and image editor types listed.
				if ( false == string.IsNullOrEmpty( node.Value.ToString() )
					 || (node.Attributes.HasAttribute( "EditorType" ) && "Application".Equals( node.Attributes.GetAttributeValue( "EditorType" ) ))
					 || (node.Attributes.HasAttribute( "EditorType" ) && "Application2".Equals( node.Attributes.GetAttributeValue( "EditorType" ) ))
					 || (node.Attributes.HasAttribute( "EditorType" ) && node.Attributes.GetAttributeValue( "EditorType" ).Equals( "ImageWithDefaultValue" ))
					 )
				{
					PELTELOR.ElreVia.VisualElem.IComplexInput[] complexInputs = null;
					// Complex inputs come from the current visual element, which is set only by
					// the element-based CollectAssignments overloads.
					if( null != this._visualElem && null != this._visualElem.InputConfiguration )
						complexInputs = this._visualElem.InputConfiguration.ComplexInputs;

					// falls ValidFlag mit von aussen gesetztem Selektor => initialisieren 
					_validFlagHelper.OptionalCalculateFlagValue(node, complexInputs);

					// Enum-typed nodes take the lookup branch below; all others first go to the
					// derived special handling, which may consume the node.
					if( false == Utilities.IsEnumBasicTypeNode(node) )
					{
						if( false == BasicTypeNodeSpecialHandling( node ) )
						{
							// Nodes with either of these two CRC ids get no assignment unless the
							// run is a multi-sample screenshot; for the first id an error is also
							// reported in online runs.
							if( ( 1285906596L == typeNode.CRCIdNumber || 3184209983L == typeNode.CRCIdNumber ) && this._evaluationType != EvaluationType.MultiSampleScreenshot )
							{
								if( 1285906596L == typeNode.CRCIdNumber )
								{
									string issue = "Dynamic polygon arrays are currently not supported";
									AddErrorIfOnline( issue, node );
								}
							} 
							else if( node.Value is PELTELOR.ElreVia.VisualElem.IVariableWithConversion )
							{
								// Values with a conversion are passed through as the conversion
								// object itself so the assignment can carry it.
								PELTELOR.ElreVia.VisualElem.IVariableWithConversion valueConversion = node.Value as PELTELOR.ElreVia.VisualElem.IVariableWithConversion;
								AddAssignment( node, valueConversion );
							}
							else if( node.Value is PELTELOR.ElreVia.TextList.ITextListEnumerationInfo )
							{
								PELTELOR.ElreVia.TextList.ITextListEnumerationInfo  el = node.Value as PELTELOR.ElreVia.TextList.ITextListEnumerationInfo;
								if( node.Attributes.HasAttribute( "AcceptsTextListEnum" ) )
								{
									bool bAssignNormally = true;

									// Climbs to the root of the node's own tree; the root's
									// attributes decide which companion nodes receive the text
									// list name.
									PELTELOR.ElreVia.VisualElem.ITypeNode composite = node;
									while( null != composite.Parent )
										composite = composite.Parent;

									// For integer combo boxes with a non-enum text list, every
									// child of the dynamic texts array marked with the list-name
									// attribute gets the text list type name, and the sub-range
									// option is forced to true.
									if( false == el.UseAsNormalEnum && composite.Attributes.HasAttribute( "ComboBoxIntegerAnalyzeNumVar" ) )
									{
										PELTELOR.ElreVia.VisualElem.ITypeNode visuStructDynTexts = GetOtherNodeByAttribute( this._typeNodeTree, "ComboBoxIntegerVisuStructDynamicTexts" );
										if( null != visuStructDynTexts )
										{
											// Takes the first child of the companion node as the
											// array whose elements are scanned.
											PELTELOR.ElreVia.VisualElem.ITypeNode arrayNode = visuStructDynTexts.GetChild( 0 );
											for( int i = 0; i < arrayNode.ChildCount; i++ )
											{
												PELTELOR.ElreVia.VisualElem.ITypeNode elem = arrayNode.GetChild( i );
												PELTELOR.ElreVia.VisualElem.IBasicTypeNode basicNode = elem as PELTELOR.ElreVia.VisualElem.IBasicTypeNode;
												if( null != basicNode && basicNode.Attributes.HasAttribute( "Textlistname" ) )
													AddAssignment( basicNode, el.Type.ToString() );
											}
										}
										PELTELOR.ElreVia.VisualElem.ITypeNode subRangeCb = GetOtherNodeByAttribute( this._typeNodeTree, "ComboBoxIntegerSubRange" );
										if( null != subRangeCb )
										{
											PELTELOR.ElreVia.VisualElem.ITypeNode subrangeNode = GetChildNodeByAttribute( subRangeCb, "SubRangeShowOnlyExistingTexts" );
											PELTELOR.ElreVia.VisualElem.IBasicTypeNode basicNode = subrangeNode as PELTELOR.ElreVia.VisualElem.IBasicTypeNode;
											if( null != basicNode )
												AddAssignment( basicNode, true );
										}
									}
									else if( composite.Attributes.HasAttribute( "VisuElemsVisuFbElemSimpleTextChanges" )
										|| composite.Attributes.HasAttribute( "VisuElemsVisuFbElemButtonTextChanges" )
										|| composite.Attributes.HasAttribute( "VisuElemsWinControlsVisuFbElemTextFieldTextChanges" ) )
									{
										// Text-change composites take the first child as the
										// dynamic texts structure and assign the type name wrapped
										// in single quotes, as an IEC string literal.
										PELTELOR.ElreVia.VisualElem.ITypeNode visuStructDynTexts = composite.GetChild( 0 );
										for( int i = 0; i < visuStructDynTexts.ChildCount; i++ )
										{
											PELTELOR.ElreVia.VisualElem.ITypeNode elem = visuStructDynTexts.GetChild( i );
											if( elem.Attributes.HasAttribute( "TextListEnumName" ) )
												AddAssignment( elem, "'" + el.Type.ToString() + "'" );
										}
									}
									else if( composite.Attributes.HasAttribute( "TableBaseElementDataArray" ) && el is PELTELOR.ElreVia.TextList.ITextListEnumerationInfo2 )
									{
										// For table data arrays the text list name goes to the
										// table text-changes node instead, and the node itself
										// gets no assignment.
										bAssignNormally = false;

										PELTELOR.ElreVia.TextList.ITextListEnumerationInfo2 tl = ( PELTELOR.ElreVia.TextList.ITextListEnumerationInfo2 )el;
										PELTELOR.ElreVia.VisualElem.ITypeNode tableElementTextChanges = GetOtherNodeByAttribute( this._typeNodeTree, "VisuElemsWinControlsVisuTableElementsTextChanges" );
										AddAssignment( tableElementTextChanges, "'" + tl.TextlistName + "'" );
									}
									// In the other cases the node also receives the enumeration
									// name.
									if( bAssignNormally )
										AddAssignment( node, el.Name );
								}
							}
							else
							{
								// Plain values are assigned unchanged; the local was captured from
								// node.Value at the start.
								AddAssignment( node, value );
							}
						}
					}
					else
					{
						// Nicht bei den dynamischen Arrays darstellen, weil dort Enums nicht als Typ auftreten dürfen
						object assignValue = null;

						// Constants with an optional expression keep the expression and only the
						// constant is translated to the generated enum value.
						if( node.Value is PELTELOR.ElreVia.VisualElem.IConstantWithOptionalExpression )
						{
							PELTELOR.ElreVia.VisualElem.IBasicTypeNode3 basicNode3 = node as PELTELOR.ElreVia.VisualElem.IBasicTypeNode3;
							PELTELOR.ElreVia.VisualElem.IConstantWithOptionalExpression constWithEx = node.Value as PELTELOR.ElreVia.VisualElem.IConstantWithOptionalExpression;

							string names = string.Empty;
							//If you change the value of the enum, the visualization crashes. Therefore, check if out sourced (value of the enum is changed) else use old behaviour
							if (constWithEx.Constant.GetType() != typeof(string))
							{
								// A non-string constant is used as an index into the enum's value
								// list; a constant of 2 yields the name of the third listed value.
								names = basicNode3.EnumInfo.EnumValues[(int)constWithEx.Constant].ValueName;
							}
							else
							{
								names = (string)constWithEx.Constant;
							}
							// Works on a clone so the constant stored in the node itself stays
							// unchanged.
							PELTELOR.ElreVia.VisualElem.IConstantWithOptionalExpression clone = ( PELTELOR.ElreVia.VisualElem.IConstantWithOptionalExpression )((ICloneable)constWithEx).Clone();
							clone.Constant = this._createArguments.EnumValueLookup.GetEnumValue( typeNode.Type.Name, names);
							assignValue = clone;
						}
						else
						{
							assignValue = this._createArguments.EnumValueLookup.GetEnumValue(typeNode.Type.Name, node.Value.ToString());
						}
						
						// A failed lookup is reported as an error at the node's source position
						// and no assignment is added.
						if ( null == assignValue)
						{
							long lSourcePosition = this.DetermineSourcePosition(node);
							string issueString = string.Format(StringsVisuGenerated.EnumValueLookupFailed_Error, typeNode.Type.Name, node.Value.ToString());
							this._createArguments.VisuMessageManager.AddError(issueString, lSourcePosition);
						}
						else
						{
							AddAssignment(node, assignValue);
						}					
					}
				}
			}
			// Runs for every basic node that passes the marker check; a non-zero flag becomes an
			// update assignment that skips the usual checks, with the flag truncated to 16 bits.
			int value1= this._validFlagHelper.GetCurrentFlagValue( node );
			if( 0 != value1 )
			{
				long lSourcePosition = DetermineSourcePosition( node );
				AddUpdateAssignmentIfNecessaryUnchecked( node, typeNode.CRCIdNumber, typeNode.CompletePath, (ushort)value1, lSourcePosition );
			}
		}

		/// <summary>
		/// Returns the first direct child carrying the attribute, or null for a null node, an empty
		/// attribute name, or no match.
		/// </summary>
		private static PELTELOR.ElreVia.VisualElem.ITypeNode GetChildNodeByAttribute( PELTELOR.ElreVia.VisualElem.ITypeNode node, string stAttribute )
		{
			if( null != node && false == string.IsNullOrEmpty( stAttribute ) )
			{
				for( int i = 0; i < node.ChildCount; i++ )
				{
					PELTELOR.ElreVia.VisualElem.ITypeNode child = node.GetChild( i );
					if( child.Attributes.HasAttribute( stAttribute ) )
						return child;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the first top-level node of the tree carrying the attribute, or null when the
		/// tree is null, the name is empty, or nothing matches. Only top-level nodes are searched,
		/// not their descendants.
		/// </summary>
		private static PELTELOR.ElreVia.VisualElem.ITypeNode GetOtherNodeByAttribute( PELTELOR.ElreVia.VisualElem.ITypeNodeTree tnt, string stAttribute )
		{
			if( false == string.IsNullOrEmpty( stAttribute ) && null != tnt )
			{
				foreach( PELTELOR.ElreVia.VisualElem.ITypeNode tn in tnt.TypeNodes )
				{
					if( tn.Attributes.HasAttribute( stAttribute ) )
						return tn;
				}
			}
			return null;
		}

		/// <summary>
		/// Builds a runtime array from the children of a dynamic array node and assigns both the
		/// array and its element count.
		/// </summary>
		public void visit( PELTELOR.ElreVia.VisualElem.IDynamicArrayNode node )
		{
			// collect data
			int arraySize = node.ChildCount;
			// An empty dynamic array produces no assignment at all, not even for its counter node.
			if ( 0 < arraySize )
			{
				PELTELOR.ElreVia.VisualElem.ITypeNode firstNode = node.GetChild(0);
				string initialClassName = firstNode.Type.Name;

				object assignValue = null;
				bool bPreventAssignment = false;
				// Arrays of visualization nodes are handled by the derived class, which may also
				// forbid the assignment.
				if( firstNode is PELTELOR.ElreVia.VisualElem.IVisualizationNode )
				{
					assignValue = GetVisualizationNodeInDynamicArrayAssignments( node, out bPreventAssignment );
				}
				else
				{
					// A derived class may consume the node before any array is created.
					if( this.DynamicArrayNodeSpecialHandling( node ) )
						return;
					// create array
					assignValue = this._dynamicArrayProcessorDelegate.CreateArray(initialClassName, arraySize);

					// assign child values
					PathCollector pathCollector = new PathCollector(this._createArguments);

					for (int index = 0; index < arraySize; index++)
					{
						// The variable is reused to hold the current element node, which
						// AddArrayAssignment below relies on.
						firstNode = node.GetChild(index);
						// Each element is flattened into path components, each a member path plus
						// its value.
						TypeNodePathComponent[] paths = pathCollector.DeterminePaths(firstNode);
						// create array element
						object arrayElement = this._dynamicArrayProcessorDelegate.CreateArrayElement(assignValue, index, initialClassName);
						// The most capable delegate interface available is used: version 3 takes
						// whole components, version 2 takes path and value, and the base delegate
						// gets values built here.
						if( this._dynamicArrayProcessorDelegate is IDynamicArrayProcessorDelegate3 )
						{
							IDynamicArrayProcessorDelegate3 dap = ( IDynamicArrayProcessorDelegate3 )this._dynamicArrayProcessorDelegate;
							for( int i = 0; i < paths.Length; i++ )
								dap.InitializeArrayElement( arrayElement, paths[i], _webVisualizationXmlGenerator );
						}
						else if( this._dynamicArrayProcessorDelegate is IDynamicArrayProcessorDelegate2 )
						{
							IDynamicArrayProcessorDelegate2 dap = ( IDynamicArrayProcessorDelegate2 )this._dynamicArrayProcessorDelegate;
							for( int i = 0; i < paths.Length; i++ )
								dap.InitializeArrayElement( arrayElement, paths[i].Path, paths[i].Value, _webVisualizationXmlGenerator );
						}
						else
						{
							for( int i = 0; i < paths.Length; i++ )
							{
								object val = null;
								// Falls es sich um eine Structure handelt, muss eine Instanz der durch "ClassName" für die Structure
								// angegebene Klasse erzeugt werden
								if( paths[i] is UserDefinedTypeNodePathComponent )
								{
									// User-defined components are materialized as an instance of
									// the named class with each member value set through its
									// generic setter.
									UserDefinedTypeNodePathComponent udtnpc = ( UserDefinedTypeNodePathComponent )paths[i];
									PELTELOR.ElreVia.ConvertedIECCode.IGenericSetterProvider classInstance = this._createArguments.AssemblyObjectFactory.CreateInstance( udtnpc.ClassName, this._createArguments.GlobalContext );
									ITypeNodePathComponent[] utdpcValues = udtnpc.Values;
									for( int j = 0; j < utdpcValues.Length; j++ )
										classInstance.SetValueGeneric( utdpcValues[j].Path, utdpcValues[j].Value );
									val = classInstance;
								}
								else if( paths[i] is ArrayTypeNodePathComponent )
								{
									ArrayTypeNodePathComponent atnpc = ( ArrayTypeNodePathComponent )paths[i];
									int size = atnpc.Size;
									// With a size of zero no array is built and the value passed
									// on stays null.
									if( 0 < size )
									{
										object[] arr = this._createArguments.AssemblyObjectFactory.CreateArray( atnpc.BaseClassName, size, this._createArguments.GlobalContext );
										ITypeNodePathComponent[][] values = atnpc.Values;
										for( int j = 0; j < values.Length; j++ )
										{
											PELTELOR.ElreVia.ConvertedIECCode.IGenericSetterProvider arrayElementInstance = this._createArguments.AssemblyObjectFactory.CreateInstance( atnpc.BaseClassName, this._createArguments.GlobalContext );
											for( int k = 0; k < values[j].Length; k++ )
												arrayElementInstance.SetValueGeneric( values[j][k].Path, values[j][k].Value );
											arr[j] = arrayElementInstance;
										}
										val = arr;
									}
								}
								else
									val = paths[i].Value;
								// Base-delegate path: the built value is stored under the member
								// path of the new element.
								this._dynamicArrayProcessorDelegate.InitializeArrayElement( arrayElement, paths[i].Path, val );
								// Constants with an optional expression also get an array
								// assignment keyed by element and path, so the expression can
								// update that element later.
								if( val is PELTELOR.ElreVia.VisualElem.IConstantWithOptionalExpression )
								{
									PELTELOR.ElreVia.VisualElem.IConstantWithOptionalExpression constWithEx = val as PELTELOR.ElreVia.VisualElem.IConstantWithOptionalExpression;
									PELTELOR.ElreVia.VisualElem.IBasicTypeNode basicNode = ( PELTELOR.ElreVia.VisualElem.IBasicTypeNode )( ( PELTELOR.ElreVia.VisualElem.ITypeNode )( firstNode as PELTELOR.ElreVia.VisualElem.IStructuredTypeNode ) ).GetChild( i );
									AddArrayAssignment( firstNode, constWithEx, arrayElement, paths[i].Path );
								}
							}
						}
					}
					// Called only on the branch where the delegate created the array.
					this._dynamicArrayProcessorDelegate.Finished(assignValue);
				}
				// Only the visualization-node branch can set this flag to true.
				if( !bPreventAssignment )
				{
					// add assignments
					DynamicArrayNodeHandled( node, assignValue );
					AddAssignment( node, assignValue );
					// The counter node receives the child count, so the array and its length stay
					// consistent.
					AddAssignment( node.CounterNode, arraySize );
				}
			}
		}

		public void visit( PELTELOR.ElreVia.VisualElem.IVisualizationNode node )
		{
			throw new Exception("visit(IVisualizationNode node) implementieren");
		}

		#endregion
		#endregion

		#region IChangeControlPropertys Member
		// versucht einen Wert zu finden, falls ein benannter Farbwert zugewiesen werden sollte
		// bei Erfolg, wird AddAssignment gerufen un als Result true zurueckgegeben
		protected bool HandleNamedColorIf( PELTELOR.ElreVia.VisualElem.IBasicTypeNode node, bool bIssueErrors )
		{
			// Applies only to named style colors on nodes whose editor type is Color; on success
			// the resolved value is assigned and true is returned.
			System.Diagnostics.Debug.Assert( null != node );

			object val = node.Value;
			PELTELOR.ElreVia.VisualElem.INamedStyleColor namedColor = val as PELTELOR.ElreVia.VisualElem.INamedStyleColor;
			// EditorType wird erst seit LM von 3.5.3.0 korrekt unterstuetzt
			if( null != namedColor && Utilities.NodeHasAttribute( node, PELTELOR.ElreVia.VisualElem.CommonAttributes.EditorType, _currentLanguageModelVersion, "EditorType" ) && node.Attributes.GetAttributeValue( "EditorType" ) == "Color" )
			{
				int alpha = Utilities.NamedColorAlphaValue( namedColor );
				val = DetermineNamedColorAssignmentValue( node, namedColor, bIssueErrors );
				// Alpha below 255 replaces the top byte through a mask: alpha 0x40 gives mask
				// 0x40FFFFFF, so an opaque 0xFF123456 becomes 0x40123456.
				if( alpha < 255 )
				{
					alpha = alpha << 24;
					alpha = alpha | 16777215;
					val = (long)val & alpha;
				}
				AddAssignment( node, val );
				return true;
			}
			return false;
		}

		/// <summary>
		/// Resolves a named color through the shared utility and, when asked, turns any reported
		/// issue into a warning at the node's position.
		/// </summary>
		private object DetermineNamedColorAssignmentValue( PELTELOR.ElreVia.VisualElem.IBasicTypeNode node, PELTELOR.ElreVia.VisualElem.INamedStyleColor namedColor, bool bIssueErrors )
		{
			string issue;
			object val = Utilities.DetermineNamedColorAssignmentValue( namedColor, this._createArguments, out issue );
			if( null != issue && bIssueErrors )
				this._createArguments.VisuMessageManager.AddWarning( issue, DetermineSourcePosition( node ) );
			return val;
		}

		// versucht einen Wert zu finden, falls ein benannter Fontwert zugewiesen werden sollte
		// bei Erfolg, wird AddAssignment gerufen un als Result true zurueckgegeben
		protected bool HandleFontDescriptionIf( PELTELOR.ElreVia.VisualElem.IStructuredTypeNode node, bool bIssueErrors )
		{
			// Requires a non-empty list value; its first entry is the font candidate.
			if( !( node is PELTELOR.ElreVia.VisualElem.IStructuredTypeNodeHasValue ) )
				return false;
			ArrayList arr = ((PELTELOR.ElreVia.VisualElem.IStructuredTypeNodeHasValue)node).Value as ArrayList;
			if( null == arr || arr.Count == 0 )
				return false;
			PELTELOR.ElreVia.VisualElem.IFontDescription fontToAssign = arr[0] as PELTELOR.ElreVia.VisualElem.IFontDescription;

			// When both the node and its list have five entries, a font is rebuilt from the raw
			// values; any missing or mistyped part keeps the first list entry as candidate
			// instead.
			if( node.ChildCount == 5 && node is PELTELOR.ElreVia.VisualElem.IStructuredTypeNodeHasValue && ((PELTELOR.ElreVia.VisualElem.IStructuredTypeNodeHasValue)node).Value is ArrayList && ((ArrayList)((PELTELOR.ElreVia.VisualElem.IStructuredTypeNodeHasValue)node).Value).Count == 5 )
			{
				// this is special treatment of default fonts from visualization styles 3.5.8.30
				string name = "Arial";
				bool ok = true;
				ArrayList value = (ArrayList)((PELTELOR.ElreVia.VisualElem.IStructuredTypeNodeHasValue)node).Value;
				var vName = value[0];
				var vSize = value[1];
				var vStyleFlags = value[2];
				var vColor = value[4];
				if( null != vName && false == string.IsNullOrEmpty( (string)vName ) )
					name = vName.ToString();
				else
					ok = false;
				// Size is rounded from a float; 11.6 becomes 12, and midpoints round to even, so
				// 12.5 also becomes 12.
				int size = 12;
				if( vSize is float )
					size = (int)Math.Round( (float)vSize, 0);
				else
					ok = false;
				// Color may arrive as uint or int; both are read as a 32-bit ARGB value.
				System.Drawing.Color color = System.Drawing.Color.Black;
				if( vColor is uint )
					color = System.Drawing.Color.FromArgb( (int)(uint)vColor );
				else if( vColor is int )  // Versehen gefixt in Comps 4.3.0.0
					color = System.Drawing.Color.FromArgb( (int)vColor );
				else
					ok = false;
				if( ! ( vStyleFlags is uint ) )
					ok = false;

				// All of name, size, style flags and color must have the expected types for the
				// rebuilt font to be used.
				if( ok )
					fontToAssign = new FontDescription( name, (uint)vStyleFlags, size, (object)color );  // color as object, because constructor is overloaded and int and uint are ambiguous
			}

			// Even with a font, the node must declare the Font editor type, or nothing is assigned
			// and false is returned.
			if( null != fontToAssign && Utilities.NodeHasAttribute( node, PELTELOR.ElreVia.VisualElem.CommonAttributes.EditorType, this._currentLanguageModelVersion, "EditorType" ) && node.Attributes.GetAttributeValue( "EditorType" ) == "Font" )
			{
				PELTELOR.ElreVia.VisualElem.IFontDescription specialFontToAssign = fontToAssign;
				PELTELOR.ElreVia.VisualElem.INamedStyleFont namedFont = fontToAssign as PELTELOR.ElreVia.VisualElem.INamedStyleFont;
				if( null != namedFont )
				{
					// Work around for DCDF_18224 -> first try to get font from style, but don't fail if no style is active or font is not defined in style at all
					// if all that fails, we at least use the fallback value
					PELTELOR.ElreVia.VisuGenerated.IVisualizationStyleProvidesFontInfo visuStyle = this.GetStyleIfAvailable() as PELTELOR.ElreVia.VisuGenerated.IVisualizationStyleProvidesFontInfo;
					string issue = null;
					if( null != visuStyle )
					{
						// try to retrieve it from visualization style:
						PELTELOR.ElreVia.ConvertedIECCode.LongWrapper result = new PELTELOR.ElreVia.ConvertedIECCode.LongWrapper();
						// A named font is taken from the active style, with its fallback value
						// passed in; a non-zero result value marks that the style had no such font
						// and triggers a warning.
						specialFontToAssign = visuStyle.GetFont( namedFont.CanonicalName, namedFont.FontColor, ( PELTELOR.ElreVia.VisualElem.IFontDescription )namedFont.FallbackValue, result, this._createArguments.GlobalContext );

						// issue a warning when no font description is found in style
						if( 0 != result.value )
							issue = string.Format( StringsVisuGenerated.StyleFontNotFoundNoStyleActive, namedFont.CanonicalName );
					}
					else
					{
						// Without a style the fallback font is used and a warning is queued.
						issue = string.Format( StringsVisuGenerated.StylFontNotFound, namedFont.CanonicalName );
						specialFontToAssign = ( PELTELOR.ElreVia.VisualElem.IFontDescription )namedFont.FallbackValue;
					}

					if( null != issue && bIssueErrors )
						this._createArguments.VisuMessageManager.AddWarning( issue, DetermineSourcePosition( node ) );
				}

				Debug.Assert( null != specialFontToAssign );

				// Children 0, 1, 2 and 4 receive name, size, style flags and color; child 3 is
				// left untouched, and true is returned even with fewer than five children.
				if( node.ChildCount >= 5)
				{
					for (int k = 0; k < 5; k++)
					{
						PELTELOR.ElreVia.VisualElem.IBasicTypeNode basicValue = node.GetChild(k) as PELTELOR.ElreVia.VisualElem.IBasicTypeNode;
						if (basicValue != null)
						{
							switch (k)
							{
								case 0:
									AddAssignment( basicValue, specialFontToAssign.Name );
									break;
								case 1:
									AddAssignment( basicValue, specialFontToAssign.Size );
									break;
								case 2:
									AddAssignment( basicValue, (ushort)Utilities.FontStyleFlagsFromFontStyle( specialFontToAssign ) );
									break;
								case 4: // can also be a named color
								{
									object val;
									PELTELOR.ElreVia.VisualElem.INamedStyleColor namedColor = specialFontToAssign.Color as PELTELOR.ElreVia.VisualElem.INamedStyleColor;
									if( null != namedColor )
									{
										int alpha = Utilities.NamedColorAlphaValue( namedColor );
										val = DetermineNamedColorAssignmentValue( basicValue, namedColor, bIssueErrors );
										if( alpha < 255 )
										{
											alpha = alpha << 24;
											alpha = alpha | 16777215;
											val = (long)val & alpha;
										}
									}
									else
									{
										// Plain colors are stored as their ARGB integer.
										val = (( System.Drawing.Color )( specialFontToAssign.Color )).ToArgb();
									}
									AddAssignment( basicValue, val );
								}
									break;
							}
						}
					}
				}
				return true;
			}
			return false;
		}

		// versucht Farbwerte einzeln zuzuweisen, falls welche benannte Farbwerte zugewiesen werden muessen
		// bei Erfolg, wird AddAssignment gerufen un als Result true zurueckgegeben
		protected bool HandleNamedColorForGradient( PELTELOR.ElreVia.VisualElem.IStructuredTypeNode node, bool bIssueErrors )
		{
			// Assigns each of the nine gradient children separately, resolving named colors with
			// the same alpha masking as HandleNamedColorIf.
			if( !( node is PELTELOR.ElreVia.VisualElem.IStructuredTypeNodeHasValue ) )
				return false;
			ArrayList arr = ((PELTELOR.ElreVia.VisualElem.IStructuredTypeNodeHasValue)node).Value as ArrayList;
			if( null == arr || arr.Count == 0 )
				return false;

			// EditorType wird erst seit LM von 3.5.3.0 korrekt unterstuetzt
			if( null != node && Utilities.NodeHasAttribute( node, PELTELOR.ElreVia.VisualElem.CommonAttributes.EditorType, this._currentLanguageModelVersion, "EditorType" ) && node.Attributes.GetAttributeValue( "EditorType" ) == "GradientColor"
				&& node.ChildCount == 9 /* 4 colors times 2 attributes plus color count */)
			{
				// this is special treatment of gradient colors from groups.visustyle
				for( int i = 0; i < 9; i++ )
				{
					// Children that are not basic nodes are skipped.
					PELTELOR.ElreVia.VisualElem.IBasicTypeNode basicValue = node.GetChild(i) as PELTELOR.ElreVia.VisualElem.IBasicTypeNode;
					if( null != basicValue )
					{
						// Non-named values are assigned as they are.
						if( basicValue.Value is PELTELOR.ElreVia.VisualElem.INamedStyleColor )
						{
							object val;
							PELTELOR.ElreVia.VisualElem.INamedStyleColor namedColor = basicValue.Value as PELTELOR.ElreVia.VisualElem.INamedStyleColor;
							if( null != namedColor )
							{
								int alpha = Utilities.NamedColorAlphaValue( namedColor );
								val = DetermineNamedColorAssignmentValue( basicValue, namedColor, bIssueErrors );
								if( alpha < 255 )
								{
									alpha = alpha << 24;
									alpha = alpha | 16777215;
									val = (long)val & alpha;
								}
								AddAssignment( basicValue, val );
							}
						}
						else
							AddAssignment( basicValue, basicValue.Value );
					}
				}
				return true;
			}
			return false;
		}

		// versucht Applicationwert zu finden, falls der Wert in der Applicationdatei gesetzt ist
		// bei Erfolg, wird AddAssignment gerufen un als Result true zurueckgegeben
		protected bool HandleApplication( PELTELOR.ElreVia.VisualElem.IBasicTypeNode node )
		{
			// For the two application editor types, a value that is a name-and-GUID object is
			// assigned by its name only; other values leave the node unhandled.
			bool result = false;

			if( node.Attributes.HasAttribute( "EditorType" ) )
			{
				if ( "Application".Equals( node.Attributes.GetAttributeValue( "EditorType" ) ) ||
					"Application2".Equals( node.Attributes.GetAttributeValue( "EditorType" ) ) )
				{
					PELTELOR.ElreVia.VisualElem.INameGuidObject nameGuidObj = node.Value as PELTELOR.ElreVia.VisualElem.INameGuidObject;
					if ( null != nameGuidObj )
					{
						string strVal = nameGuidObj.Name;
						AddAssignment( node, strVal );

						result = true;
					}
				}
			}
			
			return result;
		}

		protected bool HandleAttachedElementInstance( PELTELOR.ElreVia.VisualElem.IBasicTypeNode node )
		{
			// Links a node naming another element to the sibling member given by the
			// instance-variable attribute; returns true whenever the named value is non-empty,
			// even if the element dictionary is null and nothing is assigned.
			bool result = false;

			if( node.Attributes.HasAttribute( "AttachedInstanceType" ) && 
				node.Attributes.HasAttribute( "AttachedInstanceVariable" ) && 
				node.Attributes.HasAttribute( "EditorType" ) && 
				"AttachedElementInstance".Equals( node.Attributes.GetAttributeValue( "EditorType" )))
			{
				string strVal = node.Value as string;
				string strAttachedInstanceName = node.Attributes.GetAttributeValue( "AttachedInstanceVariable" );
				if ( !string.IsNullOrEmpty( strVal ) )
				{
					if ( null != _htAllVisualisationElements )
					{
						IVisualElementIEC ve;
						if ( _htAllVisualisationElements.TryGetValue( strVal, out ve ) )
						{
							PELTELOR.ElreVia.VisualElem.ITypeNode attachedInstOwner = null;
							bool bFound = false;
							int i = 0;
							// Top-level nodes have no parent, so the owner is searched among the
							// tree's top-level nodes; otherwise among the siblings.
							if ( null == node.Parent )
							{
								PELTELOR.ElreVia.VisualElem.ITypeNode[] tnAll = this._typeNodeTree.TypeNodes;
								while( !bFound && i < tnAll.Length )
								{
									attachedInstOwner = tnAll[i];
									bFound = attachedInstOwner.Name.Equals( strAttachedInstanceName );
									if ( !bFound )
										i++;
								}
							}
							else
							{
								PELTELOR.ElreVia.VisualElem.ITypeNode parentNode = node.Parent;
								int cnt = parentNode.ChildCount;
								while( !bFound && i < cnt )
								{
									attachedInstOwner = parentNode.GetChild( i );
									bFound = attachedInstOwner.Name.Equals( strAttachedInstanceName );
									if ( !bFound )
										i++;
								}
							}
							// The found owner node receives the element object itself as its
							// value.
							if ( bFound )
								AddAssignment( attachedInstOwner, ve );
							else
							{
								string issueString = string.Format(StringsVisuGenerated.AttachedVisualElementMemberNotFound_Error, strAttachedInstanceName, this._visualElem.TypeName);
								this._createArguments.VisuMessageManager.AddError(issueString, DetermineSourcePosition( node ));
							}
						}
						else
						{
							string issueString = string.Format(StringsVisuGenerated.AttachedVisualElementInstanceNotFound_Error, strVal);
							this._createArguments.VisuMessageManager.AddError(issueString, DetermineSourcePosition( node ));
						}
					}
					// Errors do not change the result; the node counts as handled and gets no
					// further processing.
					result = true;
				}
			}

			return result;
		}

		/// <summary>
		/// Encodes the current element number and the node's id into a source position for messages
		/// and assignments.
		/// </summary>
		protected long DetermineSourcePosition( PELTELOR.ElreVia.VisualElem.ITypeNode typeNode )
		{
			PELTELOR.ElreVia.VisualObject.IVisualSourcePosition2 position = APEnvironment.CreateVisualSourcePosition();
			position.SetElementNumber( (short)this._iTopLevelPositionOrID );
			position.SetTypeNodeId( typeNode.IdNumber );
			return position.Position;
		}

		/// <summary>Reports an issue of a type node when the collection runs for the online visualization (not when the
		/// code is generated or a static evaluation is made). Written from its caller; no part held it.</summary>
		private void AddErrorIfOnline( string issue, PELTELOR.ElreVia.VisualElem.ITypeNode typeNode )
		{
			// Only standard evaluation reports the error; other evaluation types stay silent.
			if( this._evaluationType == EvaluationType.Standard )
				this._createArguments.VisuMessageManager.AddError( issue, DetermineSourcePosition( typeNode ) );
		}

		private IVisualizationStyle GetStyleIfAvailable()
		{
			return Utilities.GetStyleIfAvailable( this._createArguments );
		}

		/// <summary>
		/// Repairs the id in place for nodes supporting id recalculation: a zero id, or a listed
		/// path whose id differs from the table value, is replaced by a freshly computed CRC id.
		/// </summary>
		private void CheckForWrongIds(PELTELOR.ElreVia.VisualElem.ITypeNode typeNode,  string stCompletePath, ref long lId )
		{
			Debug.Assert( null != typeNode );
			Debug.Assert( null != stCompletePath );

			PELTELOR.ElreVia.VisualElem.ITypeNode2 typeNode2 = typeNode as PELTELOR.ElreVia.VisualElem.ITypeNode2;
			if ( null != typeNode2 )
			{
				long lIdObsoleteAndWrong = 0;
				bool bObsolete = false;
				// Paths not in the table are left as they are unless their id is zero.
				if (lId != 0 && s_dictObsoleteAndWrongPaths.ContainsKey( stCompletePath ) )
				{
					lIdObsoleteAndWrong = s_dictObsoleteAndWrongPaths[ stCompletePath ];
					bObsolete = lId != lIdObsoleteAndWrong;
				}

				if ( 0 == lId || bObsolete)
				{
					typeNode2.UpdateCRCIdNumber();	// schon im Profile vorhandene korrekte Id nutzen
					lId = typeNode.CRCIdNumber;
				}

			}
		}

		/// <summary>
		/// Records an element-bound update assignment without the id check that AddAssignment
		/// performs.
		/// </summary>
		protected void AddArrayAssignment( PELTELOR.ElreVia.VisualElem.ITypeNode typeNode, object value, object arrayElement, string stKey )
		{
			long lId = typeNode.CRCIdNumber;
			long lSourcePosition = DetermineSourcePosition( typeNode );
			String stCompletePath = typeNode.CompletePath;
			AddUpdateAssignmentIfNecessary( typeNode, lId, stCompletePath, value, lSourcePosition, arrayElement, stKey );
		}

		/// <summary>
		/// Central sink for all values; the current mode decides whether an initialize assignment,
		/// an update assignment, or both are recorded.
		/// </summary>
		protected void AddAssignment( PELTELOR.ElreVia.VisualElem.ITypeNode typeNode, object value )
		{
			long lId = typeNode.CRCIdNumber;
			String stCompletePath = typeNode.CompletePath;
			// Runs before the switch so every assignment uses the checked id.
			CheckForWrongIds( typeNode, stCompletePath, ref lId );

			long lSourcePosition = DetermineSourcePosition( typeNode );
			switch (_assignmentType)
			{
				case AssignmentType.Initialize:
					bool bExpressionAllowed = this.IsExpressionAllowed( typeNode );
					Assignment ass = new Assignment();
					string exactType = this.GetExactType( typeNode );
					ass.Initialize( lId, value, stCompletePath, bExpressionAllowed, lSourcePosition, typeNode.Type.Name );
					ass.ExactType = exactType;
					// Static texts and tooltips, or their ids, also get an update assignment in
					// addition to the initialize assignment.
					_initializeAssignments.Add( ass );
					if( 
						VisuUtilities.TextParameterStructure.IsStaticTextOrId( typeNode.CompletePath ) ||
						VisuUtilities.TextParameterStructure.IsStaticTooltipOrId( typeNode.CompletePath )
					  )
					{
						AddUpdateAssignmentIfNecessary( typeNode, lId, stCompletePath, value, lSourcePosition );
					}
					break;
				case AssignmentType.Update:
					AddUpdateAssignmentIfNecessary( typeNode, lId, stCompletePath, value, lSourcePosition );
					break;
				// Splits the value: the constant is stored as an initialize assignment and, if
				// present, the expression object as an update assignment, through recursive calls.
				case AssignmentType.ConstantWithOptionalExpression:
					PELTELOR.ElreVia.VisualElem.IConstantWithOptionalExpression hasExpression = value as PELTELOR.ElreVia.VisualElem.IConstantWithOptionalExpression;
					object constVal = value;
					if( null != hasExpression )
					{
						constVal = hasExpression.Constant;
					}
					// Temporarily switching the mode routes the recursive calls into the other
					// cases instead of recursing into this one again.
					_assignmentType = AssignmentType.Initialize;
					this.AddAssignment( typeNode, constVal );
					if( null != hasExpression )
					{
						_assignmentType = AssignmentType.Update;
						this.AddAssignment( typeNode, hasExpression );
					}
					// Restores the mode so later nodes are handled the same way.
					_assignmentType = AssignmentType.ConstantWithOptionalExpression;
					break;
			}
		}

		protected bool IsExpressionAllowed( PELTELOR.ElreVia.VisualElem.ITypeNode typeNode )
		{
			return typeNode.Attributes.HasAttribute( "ExpressionAllowed" );
		}

		protected string GetExactType( PELTELOR.ElreVia.VisualElem.ITypeNode typeNode )
		{
			string result = null;

			if ( typeNode.Attributes.HasAttribute( "ExactType" ) )
			{
				result = typeNode.Attributes.GetAttributeValue( "ExactType" );
			}

			return result;
		}

		/// <summary>
		/// Visits children in index order; the shared mode is not reset between siblings.
		/// </summary>
		protected void TraverseChilds( PELTELOR.ElreVia.VisualElem.ITypeNode typeNode )
		{
			int count = typeNode.ChildCount;
			for (int i = 0; i < count; ++i)
				typeNode.GetChild(i).Accept( this );
		}
		#endregion

		#region ICollectTypeNodeAssignments Member

		public virtual void CollectAssignments( PELTELOR.ElreVia.VisualElem.ITypeNodeTree typeNodeTree, int iTopLevelPosition, out IAssignment[] initializeAssignments, out IUpdateAssignment[] updateAssignments )
		{
			CollectAssignments( typeNodeTree, iTopLevelPosition, out initializeAssignments, out updateAssignments, null );
		}

		/// <summary>
		/// Main entry: resets the per-run state, walks every top-level node, and copies the
		/// collected lists out.
		/// </summary>
		public virtual void CollectAssignments( PELTELOR.ElreVia.VisualElem.ITypeNodeTree typeNodeTree, int iTopLevelPosition, out IAssignment[] initializeAssignments, out IUpdateAssignment[] updateAssignments, PELTELOR.ElreVia.VisualElem.IWebVisualizationXmlGenerator2 webVisualizationXmlGenerator )
		{
			this._webVisualizationXmlGenerator = webVisualizationXmlGenerator;
			// Tree-based runs report online expression errors, while the parent-node overload
			// below ignores them.
			this._bIgnoreOnlineExpressionErrors = false;
			_initializeAssignments = new List<IAssignment>();
			_updateAssignments = new List<IUpdateAssignment>();
			_iTopLevelPositionOrID = iTopLevelPosition;

			_typeNodeTree = typeNodeTree;
			BeforeCollection();
			PELTELOR.ElreVia.VisualElem.ITypeNode[] nodes = typeNodeTree.TypeNodes;
			foreach ( PELTELOR.ElreVia.VisualElem.ITypeNode currentNode in nodes )
			{
				// Each top-level node starts in Initialize mode, so a mode set inside one node
				// does not leak into the next.
				this._assignmentType = AssignmentType.Initialize;
				currentNode.Accept( this );
			}
			AfterCollection();
			initializeAssignments = _initializeAssignments.ToArray();
			updateAssignments = _updateAssignments.ToArray();
		}

		/// <summary>
		/// Convenience form that returns only the initialize assignments and discards the update
		/// ones.
		/// </summary>
		public IAssignment[] CollectAssignments( PELTELOR.ElreVia.VisualElem.ITypeNodeTree typeNodeTree, int iTopLevelPosition )
		{
			IUpdateAssignment[] updateAssignment = null;
			IAssignment[] initAssignments = null;
			this.CollectAssignments(typeNodeTree, iTopLevelPosition, out initAssignments, out updateAssignment);
			return initAssignments;
		}

		public IAssignmentsBundle CollectAssignments( PELTELOR.ElreVia.VisuGenerated.IVisualisationElement visualisationElement )
		{
			return this.CollectAssignments( visualisationElement, null, null );
		}

		public IAssignmentsBundle CollectAssignments( PELTELOR.ElreVia.VisuGenerated.IVisualisationElement visualisationElement, PELTELOR.ElreVia.VisuGenerated.IVisualisationIEC visualisation, PELTELOR.ElreVia.VisualObject.IVisualObject visualObject )
		{
			// Starts with an empty element dictionary, so attached-instance nodes find no element
			// and report an error.
			return this.CollectAssignments( visualisationElement, visualisation, visualObject, new Dictionary<string, IVisualElementIEC>() );
		}

		/// <summary>
		/// Sets the visualization, the element dictionary and the visual element used by the
		/// visitors, then collects from the element's description tree.
		/// </summary>
		public IAssignmentsBundle CollectAssignments( PELTELOR.ElreVia.VisuGenerated.IVisualisationElement visualisationElement, PELTELOR.ElreVia.VisuGenerated.IVisualisationIEC visualisation, PELTELOR.ElreVia.VisualObject.IVisualObject visualObject, 
														Dictionary<string, PELTELOR.ElreVia.VisuGenerated.IVisualElementIEC> htAllVisualisationElements )
		{
			this._visualisation = visualisation;
			this._htAllVisualisationElements = htAllVisualisationElements;
			this._visualElem = visualisationElement.VisualElem;
			IAssignment[] initializeAssignments = null;
			IUpdateAssignment[] updateAssignments = null;
			// The element must be a VisualElement; otherwise the cast yields null and reading its
			// description tree throws.
			CollectAssignments( ( visualisationElement as VisualElement ).DescriptionTree, visualisationElement.TopLevelPosition, out initializeAssignments, out updateAssignments );

			return new AssignmentsBundle( initializeAssignments, updateAssignments );
		}

		/// <summary>
		/// Collects over the children of one node instead of a whole tree; the tree and web
		/// generator fields keep whatever an earlier call set.
		/// </summary>
		public virtual void CollectAssignments( PELTELOR.ElreVia.VisualElem.ITypeNode parentNode, int iTopLevelPosition, out IAssignment[] initializeAssignments, out IUpdateAssignment[] updateAssignments )
		{
			this._bIgnoreOnlineExpressionErrors = true;
			_initializeAssignments = new List<IAssignment>();
			_updateAssignments = new List<IUpdateAssignment>();
			_iTopLevelPositionOrID = iTopLevelPosition;
			BeforeCollection();
			int cnt = parentNode.ChildCount;
			for (int i = 0; i < cnt; i++)
			{
				PELTELOR.ElreVia.VisualElem.ITypeNode currentNode = parentNode.GetChild(i);
				this._assignmentType = AssignmentType.Initialize;
				currentNode.Accept( this );
			}
			AfterCollection();
			initializeAssignments = _initializeAssignments.ToArray();
			updateAssignments = _updateAssignments.ToArray();
		}
		#endregion

		#region ICollectTypeNodeAssignments Member

		protected PELTELOR.ElreVia.VisuGenerated.IVisualisationFactoryCreateArguments CreateArguments
		{
			get { return _createArguments; }
		}

		protected int TopLevelPosition
		{
			get { return _iTopLevelPositionOrID; }
		}

		/// <summary>
		/// 	Idea: for those branches in the typenode tree, where are pieces of assignment data stored more than once in the type node tree.
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if the node was handled completely, otherwise <c>false</c>.
		/// </returns>
		/// <remarks>This implementation returns always <c>false</c>. </remarks>
		protected virtual bool DynamicArrayNodeSpecialHandling(PELTELOR.ElreVia.VisualElem.IDynamicArrayNode node)
		{
			return false;
		}
		/// <summary>
		/// 	Idea: a structured node with _special_ content
		/// 	-> e.g. controlled widths or heights by and ratio and a starting size.
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if the node was handled completely, otherwise <c>false</c>.
		/// </returns>
		/// <remarks>This implementation returns always <c>false</c>. </remarks>
		protected virtual bool StructuredTypeNodeSpecialHandling(PELTELOR.ElreVia.VisualElem.IStructuredTypeNode node)
		{
			return false;
		}

		protected virtual void DynamicArrayNodeHandled( PELTELOR.ElreVia.VisualElem.IDynamicArrayNode node, object array )
		{
		}

		protected virtual void BeforeCollection()
		{
		}
		protected virtual void AfterCollection()
		{
		}

		protected abstract object GetVisualizationNodeInDynamicArrayAssignments( PELTELOR.ElreVia.VisualElem.ITypeNode tnVisuNodeParent, out bool bPreventAssignment );

		/// <summary>
		/// Stack of visualizations currently being processed; the top entry supplies
		/// EffectiveNamespace.
		/// </summary>
		private Stack<IVisualisationIEC> _visuCallStack = new Stack<IVisualisationIEC>();

		#endregion

		#region IChangeControlPropertys Member

		/// <summary>
		/// Must be paired with AfterProcessing so the stack stays balanced.
		/// </summary>
		public void BeforeProcessing( PELTELOR.ElreVia.VisuGenerated.IVisualisationIEC visualisation )
		{
			this._visuCallStack.Push( visualisation );
		}

		/// <summary>
		/// Pops the top entry without comparing it to the argument; an unbalanced call on an empty
		/// stack throws.
		/// </summary>
		public void AfterProcessing( PELTELOR.ElreVia.VisuGenerated.IVisualisationIEC visualisation )
		{
			this._visuCallStack.Pop();
		}

		protected abstract void AddUpdateAssignmentIfNecessary( PELTELOR.ElreVia.VisualElem.ITypeNode typeNode, long lId, string stCompletePath, object value, long lSourcePosition );

		protected abstract void AddUpdateAssignmentIfNecessary( PELTELOR.ElreVia.VisualElem.ITypeNode typeNode, long lId, string stCompletePath, object value, long lSourcePosition, object arrayElement, string stKey );

		protected abstract void AddUpdateAssignmentIfNecessaryUnchecked( PELTELOR.ElreVia.VisualElem.ITypeNode typeNode, long lId, string stCompletePath, object value, long lSourcePosition );

		protected string EffectiveNamespace
		{
			get
			{
				// Without any visualization in process the namespace is the empty string.
				if (this._visuCallStack.Count == 0)
					return string.Empty;
				return this._visuCallStack.Peek().GetNamespace( this._createArguments.GlobalContext );
			}
		}

		#endregion

		/// <summary>
		/// Hook for derived classes; returning true means the node was fully handled and the
		/// generic assignment is skipped.
		/// </summary>
		protected abstract bool BasicTypeNodeSpecialHandling( PELTELOR.ElreVia.VisualElem.IBasicTypeNode node );

		/// <summary>
		/// Set by Initialize; Standard enables online error reports, and MultiSampleScreenshot
		/// allows assignments for the two CRC ids excluded in the basic visit.
		/// </summary>
		protected EvaluationType _evaluationType;

		/// <summary>
		/// Read by the pointer visit to decide whether animation pointers switch to Update mode.
		/// </summary>
		protected abstract bool IsCollectingInitAssignmentsOnly();
	}
}
