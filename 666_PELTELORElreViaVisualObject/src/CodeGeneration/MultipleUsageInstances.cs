/*
 * Collects the multiple-usage structures of a visual object by variable type and turns their
 * stored property values into assignment statements. DoAddInstance, an override of the base class,
 * files each structure under its type in a case-insensitive map. Types and GetByType read the map
 * back, and GetAssignments walks it in sorted type order. Each nested MultipleUsageStructure keeps
 * one value per instance path. It emits either its non-animated values or only its animated ones,
 * depending on whether the target method is the one named Initialize.
 */
namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    using System.Collections.Generic;

    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.VisualElem;
    using PELTELOR.ElreVia.Core;

    /// <summary>
    /// This class handles multiple usage instances for VisualObject
    /// </summary>
    internal class MultipleUsageInstances : MultipleUsageInstances_Base
    {
        #region Fields

        private LanguageModelHelper        _lmHelp;
        /// <summary>
        /// Keys compare case-insensitively, so types that differ only in letter case share one
        /// list. Being a SortedDictionary, it also makes Types enumerate in sorted key order, which
        /// fixes the order of the generated statements.
        /// </summary>
        private SortedDictionary<string, List<MultipleUsageStructure_Base>> _varType2Instances
                                                = new SortedDictionary<string, List<MultipleUsageStructure_Base>>(System.StringComparer.OrdinalIgnoreCase);
        #endregion


        #region Construction

        /// <summary>
        /// Constructor for multiple usage instances
        /// </summary>
        /// <param name="dynInsts"> the database for unique names across different elements</param>
        /// <param name="context"> the code gen context</param>
        internal MultipleUsageInstances(IUniqueNameProvider dynInsts, CodeGenContext context): base(dynInsts, context)
		{            
            System.Diagnostics.Debug.Assert(context != null, "context != null");
            
            _lmHelp = context.LMHelp;
		}

		#endregion


        #region Methods

        /// <summary>
        /// The method name alone picks the mode: exactly "Initialize" (case-sensitive) collects the
        /// non-animated values, and any other name collects the animated ones. Statements are
        /// grouped by type in sorted order, and within a type they keep insertion order.
        /// </summary>
        internal ISequenceStatement2 GetAssignments(Method methodName)
        {
			bool                bIsInitMethod = methodName.Name == "Initialize";
            ISequenceStatement2 seqStmt       = _lmHelp.CreateSequenceStatement();

			foreach (string stType in Types)
			{
				foreach (MultipleUsageStructure_Base mus in GetByType(stType))
				{
					// The cast relies on the stored structures being the MultipleUsageStructure
					// objects built by CreateMultipleUsageStructure in this class.
					seqStmt.AddStatement(((MultipleUsageStructure)mus).GetAssignments(bIsInitMethod));
				}
			}

			return seqStmt;
		}


        protected override MultipleUsageStructure_Base CreateMultipleUsageStructure(ITypeNode tnBase, string stInstanceName)
        {
            return new MultipleUsageStructure(tnBase, stInstanceName, _context);
        }

        /// <summary>
        /// Both branches append to the type's list and register the structure through the base
        /// indexer under type and key. Adding the same structure twice leaves two list entries, so
        /// its statements would be emitted twice.
        /// </summary>
        protected override void DoAddInstance(string stType, MultipleUsageStructure_Base mus)
        {
            List<MultipleUsageStructure_Base> instances;
            if (_varType2Instances.TryGetValue(stType, out instances))
			{
				instances.Add(mus);
				this[stType, mus.Key] = mus;
			}
			else
			{
				instances = new List<MultipleUsageStructure_Base>();
				instances.Add(mus);
                _varType2Instances.Add(stType, instances);
				this[stType, mus.Key] = mus;
			}
		}

		protected override IEnumerable<string> Types
		{
			get
			{
				return _varType2Instances.Keys;
			}
		}

		/// <summary>
		/// For an unknown type this returns an empty array instead of null, so callers can loop
		/// without a check.
		/// </summary>
		protected override IEnumerable<MultipleUsageStructure_Base> GetByType(string type)
		{
			List<MultipleUsageStructure_Base> resultList;
			if (_varType2Instances.TryGetValue(type, out resultList))
				return resultList;
			else
				return new MultipleUsageStructure_Base[] {};
		}

		#endregion

        
        private class MultipleUsageStructure : MultipleUsageStructure_Base
        {
            #region Fields

            private LanguageModelHelper                         _lmHelp;
			/// <summary>
			/// Maps each instance path to its value. A later value for the same path, ignoring
			/// case, replaces the earlier one through AssignVariableValue.
			/// </summary>
			private SortedDictionary <string, IAssignmentValue>	_instancePath2AssignmentValue
                                                                = new SortedDictionary <string, IAssignmentValue>(System.StringComparer.OrdinalIgnoreCase);
            #endregion


            #region Construction

            internal MultipleUsageStructure
	            (
	            ITypeNode       tnBase
	            ,string         stInstanceName
	            ,CodeGenContext context
	            ): base(tnBase, stInstanceName, context)
			{
                System.Diagnostics.Debug.Assert(context != null, "context != null");

                _lmHelp = context.LMHelp;
				
				// NOTE: The order is relevant, "Init()" should be called at the end of the constructor.
                Init(tnBase);
			}
            #endregion

			
            #region Methods

            protected override void AssignVariableValue(string instancePath, IAssignmentValue value)
			{
				_instancePath2AssignmentValue[instancePath] = value;
			}

        	protected override bool TryGetVariableValue(string instancePath, out IAssignmentValue value)
			{
				return _instancePath2AssignmentValue.TryGetValue(instancePath, out value);
			}
		
        	protected override int VariableValueCount
			{
				get { return _instancePath2AssignmentValue.Count; }
			}
		
			
        	/// <summary>
        	/// Passes bUpdate as false, so a node holding a constant with optional expression
        	/// yields its constant, not its expression. A null expression gives a null value rather
        	/// than an AssignmentValue.
        	/// </summary>
        	protected override IAssignmentValue GetAssignmentValue(IBasicTypeNode tn)
			{
                IExpression expression = TypeNodeValueAssignmentHelper.GetBasicNodeAssignmentValue(tn, _context, LazySourcePosition.EmptyPosition, _lmHelp, false);
                if (expression == null)
                    return null;

                return new AssignmentValue(expression, _lmHelp);
			}

			/// <summary>
			/// Each entry is emitted in one mode only. AssignmentValue entries flagged Animation
			/// are emitted when bInitMethod is false, and every other entry when it is true.
			/// Example: a non-animated color value lands in the Initialize body, while an animated
			/// one lands in the other method.
			/// </summary>
			internal IStatement GetAssignments(bool bInitMethod)
			{
				ISequenceStatement          seqStmt     = _lmHelp.CreateSequenceStatement();

				foreach (var pv in _instancePath2AssignmentValue)
				{
					AssignmentValue animationValue = pv.Value as AssignmentValue;
					bool            bAnimation     = animationValue != null && animationValue.Animation;

					if (bInitMethod && bAnimation)
						continue;
					if (!bInitMethod && !bAnimation)
						continue;

					// Null entries count as non-animated, so they reach this check only in init
					// mode and are dropped here.
					if (pv.Value == null)
                        continue;
					
					InitializationStatement multipleInitValue = pv.Value as InitializationStatement;
					if (multipleInitValue != null)
					{
						// An initialization statement brings its own statement text, which is
						// completed with the instance name and parsed as a snippet.
						string stReplacedStmt = multipleInitValue.ReplacedStmt(_stInstance);
						seqStmt.AddStatement(_lmHelp.Builder.ParseSTSnippet(stReplacedStmt, true));
					}
					else
					{
						AssignmentValue     regularValue = pv.Value as AssignmentValue;
						
						System.Diagnostics.Debug.Assert(regularValue != null, "value != null");

						// The target is built as text and then parsed, e.g. instance inst1 and
						// path Color give inst1.Color. The right side reuses the stored
						// expression.
						IExpression         lValue = _lmHelp.Builder.ParseExpression(string.Format("{0}.{1}", _stInstance, pv.Key), true);
						IExpression         rValue = regularValue.Expression;
						seqStmt.AddStatement(_lmHelp.Builder.CreateAssignmentStatement(null, lValue, rValue));
					}
				}

				return seqStmt;
			}


			#endregion


			#region Nested class AssignmentValue

			/// <summary>
			/// Keeps an expression together with its cached text. InsertAnyToStringCast replaces
			/// both at once, so StringRepresentation matches Expression.
			/// </summary>
			private class AssignmentValue : IAssignmentValue
			{
				#region Data
				private string                          _stringValue;
				private IExpression                     _expr;
                private readonly LanguageModelHelper    _lmHelp;
				#endregion


				#region Construct
				public AssignmentValue(IExpression expr, LanguageModelHelper lmHelp)
				{
					System.Diagnostics.Debug.Assert(expr != null, "expr != null");
                    System.Diagnostics.Debug.Assert(lmHelp != null, "lmHelp != null");

					_expr           = expr;
				    _stringValue    = _expr.ToString();
                    _lmHelp         = lmHelp;
				}
				#endregion
                
				
                internal IExpression Expression
                {
                    get { return _expr; }
                }

                #region IAssignmentValue interface implementation

                public string StringRepresentation
				{
					get { return _stringValue; }
				}

				public void InsertAnyToStringCast()
				{
					_expr           = _lmHelp.CreateAnyToStringCast(_expr);
					_stringValue    = _expr.ToString();
				}
				
				/// <summary>
				/// Defaults to false; GetAssignments treats only a value set to true as animated.
				/// </summary>
				public bool Animation { get; set; }
                #endregion
			}
			#endregion
		}
    }
}
