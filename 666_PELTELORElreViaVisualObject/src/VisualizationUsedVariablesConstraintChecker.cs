/*
 * Counts the variables a visualization or visual manager uses and records each one, with a weight
 * factor, in VisualConstraintCheckerCache. The eight-argument Init builds a VisualizationChecker
 * over the object and registers this instance as its reporter. CheckOfSingleVisualObjectCompleted
 * runs every check, which calls back ElementFound for each element and ExprementFound for each
 * expression. ElementFound resets the per-element state, so tables, alarm tables and histograms
 * can treat the first expression after an element specially. A factor defaults to 1 and is derived
 * per element type; 0 drops the expression, and local variables are never recorded.
 */
using System;
using System.Diagnostics;
using JetBrains.Annotations;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using PELTELOR.ElreVia.VisualObject.VisualizationChecking;
using PELTELOR.ElreVia.VisualStyles;

namespace PELTELOR.ElreVia.VisualObject
{
    internal class VisualizationUsedVariablesConstraintChecker : BaseConstraintChecker,
        IVisualConstraintChecker3, IVisualConstraintChecker2, IVisualConstraintChecker, 
        IVisualConstraintCheckerUpdateObject2, IVisualConstraintCheckerUpdateObject,
        IVisualizationCheckerResultReporter3, IVisualizationCheckerResultReporter2, IVisualizationCheckerResultReporter, IVisualizationCheckerResultReporterForTypeNodes
    {
        private IMetaObject _metaObject;
        private VisualConstraintCheckerCache _constraintCheckerCache;
        private VisualizationChecker _visualizationChecker;
        /// <summary>
        /// Set by ElementFound. It is cleared when a table, alarm or histogram routine consumes the
        /// element's first relevant expression, so each of these computations runs once per
        /// element.
        /// </summary>
        private bool _bElementStarts;
        /// <summary>
        /// Holds the array and factor of the current table element. It is null before that
        /// element's first parseable INDEX expression and after every ElementFound.
        /// </summary>
        private TableInformation _tableInfo;
        private static class SimpleTableArrayIndexParser
        {
            /// <summary>
            /// The greedy group keeps everything before the last '[' whose bracket ends in INDEX
            /// and optional spaces. For example, "MAIN.arr[ INDEX ].x" gives "MAIN.arr".
            /// </summary>
            private static System.Text.RegularExpressions.Regex s_regexIndex =
                new System.Text.RegularExpressions.Regex(@"(.*)\[.*INDEX\s*\].*");

            /// <summary>
            /// The lazy group stops before a final bracket pair that contains no nested brackets
            /// and ends the string. For example, "x[1][2]" gives "x[1]".
            /// </summary>
            private static System.Text.RegularExpressions.Regex s_regexEnd =
                new System.Text.RegularExpressions.Regex(@"(.*?)(\[[^\[\]]*\])$");

            /// <summary>
            /// Returns null when the text has no bracketed INDEX, for example a name that merely
            /// contains INDEX.
            /// </summary>
            internal static string ParseArray([NotNull]string indexExpression)
            {
                Debug.Assert(indexExpression != null, "indexExpression != null");
                System.Text.RegularExpressions.Match m = s_regexIndex.Match(indexExpression);
                if (m.Success)
                {
                    return RemoveUnnecessaryWhitespace(m.Groups[1].ToString());
                }
                return null;
            }

            internal static string ParseArrayEnd([NotNull]string indexExpression)
            {
                Debug.Assert(indexExpression != null, "indexExpression != null");
                System.Text.RegularExpressions.Match m = s_regexEnd.Match(indexExpression);
                if (m.Success)
                {
                    return RemoveUnnecessaryWhitespace(m.Groups[1].ToString());
                }
                return null;
            }
        }
        /// <summary>
        /// Assigned to the first expression of a histogram after ElementFound, and to trend, trace
        /// and XY-chart expressions at the editor end position.
        /// </summary>
        private const int CHART_VARIABLE_FACTOR = 100;

        /// <summary>
        /// When a derivation returns this value, ExprementFound drops the expression without
        /// recording it.
        /// </summary>
        private const int IGNORE_FACTOR = 0;

        #region Init

        public override void Init(IAvailableTargetProvider[] targetProviders, IVisualErrorHandler errorHandler)
        {
        }

        public override bool CheckOnlyElement()
        {
            return true;
        }

        public override void Check(ITypeNode node, IVisualElem elem, int iElemIndexOrID)
        {
            // is only called when CheckOnlyElement() returns false
        }

        public void Init(IAvailableTargetProvider[] targetProviders, IVisualErrorHandler errorHandler, 
            IVisualConstraintCheckerCache constraintCheckerCache,
            IMetaObject metaObject, IVisualizationStyle activeStyle)
        {
            // This overload stores only the meta object. Without the eight-argument Init the cache
            // stays null, and CheckOfSingleVisualObjectCompleted returns at once.
            _metaObject = metaObject;
        }

        // This is used for the checking variables in visu files
        public void Init(IAvailableTargetProvider[] targetProviders, IVisualErrorHandler errorHandler, 
            IVisualConstraintCheckerCache constraintCheckerCache,
            IMetaObject metaObject, IVisualizationStyle activeStyle,
            int nProjectHandle, Guid gdApplication, Guid gdVisuManager)
        {
            _metaObject = metaObject;

            // A cache of any other type yields null here, and then nothing is recorded.
            _constraintCheckerCache = constraintCheckerCache as VisualConstraintCheckerCache;
            var v = (ILanguageModelManager21) APEnvironment.LanguageModelMgr;
            _visualizationChecker = new VisualizationChecker();
            IPreCompileContext precomconLive = v.GetPrecompileContext(gdApplication);

            // Only visual objects and visual manager objects are handed to the checker. Passing
            // this instance as the reporter routes the results back through the callbacks below.
            if (metaObject.Object is IVisualObject)
            {
                _visualizationChecker.Initialize(metaObject.Object as IVisualObject, precomconLive, this, true);
            }
            else if (metaObject.Object is IVisualManagerObject)
            {
                _visualizationChecker.Initialize(metaObject.Object as IVisualManagerObject, precomconLive, this, true);
            }
        }

        #endregion

        
        #region event handlers, callbacks

        public void CheckOfSingleVisualObjectCompleted()
        {
            if (_constraintCheckerCache == null)
            {
                return;
            }

            try
            {
                const VisualizationChecks vcSelection = VisualizationChecks.All;
                _visualizationChecker.Check(vcSelection);
            }
            // generate error message in case there is an exception in the visualization picture
            catch (Exception e)
            {
                // Records one error entry for the object, built by CreateErrorInfo. Entries
                // recorded before the exception stay in the cache, and the exception text goes
                // only to debug output.
                _constraintCheckerCache.AddVariable(new ObjectInfo(_metaObject), VisualVariableInfo.CreateErrorInfo());
                Debug.WriteLine("-- Exception during counting variables --");
                Debug.WriteLine(e.Message);
                Debug.WriteLine(e.StackTrace);
            }
        }

        public void UpdateObjectAfterLastCheck()
        {
        }

        #endregion

        #region IVisualizationCheckerResultReporter

        public void ExprementFound(IVisualizationExprementInfo expr, IVisualizationExprementContext ctx)
        {
            Debug.Assert(expr.Exprement != null, "expr.Exprement != null");

            IVisualElem visualElem = null;
            // Only an element context supplies an element. Otherwise the element stays null, the
            // factor stays 1, and the stored entry gets element id -1.
            if (ctx is IVisualizationElementExprementContext)
            {
                visualElem = ((IVisualizationElementExprementContext) ctx).ElementReference.Element;
            }
            const int iDefaultEdited = 1;
            int factor = iDefaultEdited;

            if (visualElem != null)
            {
                factor = DeriveFactor(expr, ctx, visualElem, factor);
                if (factor == IGNORE_FACTOR)
                {
                    return;
                }
            }
            ExprementFoundAddFactorToCache(expr, visualElem, factor);
        }

        /// <summary>
        /// Chooses the derivation by ElementName; any name not listed keeps the incoming factor.
        /// Trend, Trace and XYChart change the factor only for a TraceVariableExperimentContext. A
        /// histogram gets CHART_VARIABLE_FACTOR only on its first expression after ElementFound,
        /// and its later expressions keep 1.
        /// </summary>
        private int DeriveFactor(IVisualizationExprementInfo expr, IVisualizationExprementContext ctx, IVisualElem visualElem,
            int factor)
        {
            if (visualElem.ElementName.Equals("Table"))
            {
                factor = DeriveTableExprementFactor(expr, visualElem, factor);
            }
            else if (visualElem.ElementName.Equals("ComboBoxTable"))
            {
                factor = DeriveComboBoxTableExprementFactor(expr, factor);
            }
            else if (visualElem.ElementName.Equals("AlarmTable") || visualElem.ElementName.Equals("AlarmBanner"))
            {
                factor = ExprementFoundDetermineFactorForAlarmTableAlarmBanner(visualElem, factor, expr);
            }
            else if (visualElem.ElementName.Equals("Trend") || visualElem.ElementName.Equals("Trace") ||
                     visualElem.ElementName.Equals("XYChart"))
            {
                if (ctx is TraceVariableExperimentContext)
                {
                    factor = ExprementFoundDetermineFactorForTrendTraceXYChart(ctx, factor);
                }
            }
            else if (visualElem.ElementName.Equals("Histogram") && _bElementStarts)
            {
                factor = CHART_VARIABLE_FACTOR;
                _bElementStarts = false;
            }
            return factor;
        }

        /// <summary>
        /// Every expression containing INDEX gets 0 and is ignored. The first one after
        /// ElementFound that ParseArray can read stores the array and the column-based factor.
        /// Later expressions equal to that array get the stored factor. For example, "arr[INDEX].a"
        /// returns 0 and stores "arr"; a later "arr" then gets the table factor. If ParseArray
        /// returns null, the flag stays set, so a later INDEX expression can still set up the
        /// table.
        /// </summary>
        private int DeriveTableExprementFactor(IVisualizationExprementInfo expr, IVisualElem elem, int defaultFactor)
        {
            const int iDefaultNotARow = 0;
            var exprString = expr.Exprement.ToString();
            if (exprString.Contains("INDEX"))
            {
                if (_bElementStarts)
                {
                    string ar = SimpleTableArrayIndexParser.ParseArray(exprString);
                    if (ar != null)
                    {
                        _tableInfo = new TableInformation(ar, ExprementFoundDetermineFactorForTable(elem));
                        _bElementStarts = false;
                    }
                }
                return iDefaultNotARow;
            }
            if (_tableInfo != null && ArrayExpressionEquals(exprString, _tableInfo.Array))
            {
                return _tableInfo.ArrayFactor;
            }
            return defaultFactor;
        }

		/// <summary>
		/// Spaces are removed only from the stored array; exprString is compared as given, ignoring
		/// case. If the full text does not match, the stored array without its final bracket is
		/// tried, so a stored "x[2]" from "x[2][INDEX]" also matches "x".
		/// </summary>
		private bool ArrayExpressionEquals(string exprString, String exprToCheck)
        {
            if (exprString.Equals(RemoveUnnecessaryWhitespace(exprToCheck), StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            string ar = SimpleTableArrayIndexParser.ParseArrayEnd(exprToCheck);
            if (!string.IsNullOrEmpty(ar) && exprString.Equals(RemoveUnnecessaryWhitespace(ar), StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return false;
        }

        private int DeriveComboBoxTableExprementFactor(IVisualizationExprementInfo expr, int defaultFactor)
        {
            const int iDefaultNotARow = 0;
            // Only an expression that is exactly "INDEX", with case-sensitive comparison, is
            // ignored.
            if ("INDEX".Equals(expr.Exprement.ToString()))
            {
                return iDefaultNotARow;
            }
            return defaultFactor;
        }

		private class TableInformation
        {
            public int ArrayFactor { get; }

            public string Array { get; }

            public TableInformation(string array, int arrayFactor)
            {
                Debug.Assert(array != null, "array != null");
                ArrayFactor = arrayFactor;
                Array = array;
            }
        }

        [NotNull]
        private static string RemoveUnnecessaryWhitespace(string st)
        {
            Debug.Assert(st != null, "st != null");
            // Only ' ' characters are removed; tabs and other whitespace stay.
            return st.Replace(" ", ""); //Exchange ST Parser with space in brackets seen as one variable, i.g. pointer[ index] -> invalid result
        }

        private void ExprementFoundAddFactorToCache(IVisualizationExprementInfo expr, IVisualElem visualElem, int factor)
        {
            var oi = new ObjectInfo(_metaObject);
            // An entry reaches the cache only when the cache exists and the expression is not a
            // local variable of the visualization.
            if (_constraintCheckerCache != null && !IsLocalVar(expr))
            {
                _constraintCheckerCache.AddVariable(oi, new VisualVariableInfo(expr, visualElem, factor));
            }
        }

        private static int ExprementFoundDetermineFactorForTrendTraceXYChart(IVisualizationExprementContext ctx, int factor)
        {
            int iDummy;
            // The cast relies on DeriveFactor passing only a TraceVariableExperimentContext. Only
            // the eEP_End position changes the factor; any other position returns it unchanged,
            // and the second output is discarded.
            EEditorPosition editorPosition = APEnvironment.EditorPositionCalculator.DetermineEditorPosition(
                ((TraceVariableExperimentContext) ctx).Position, out iDummy);
            if (editorPosition == EEditorPosition.eEP_End)
            {
                factor = CHART_VARIABLE_FACTOR;
            }
            return factor;
        }

        private int ExprementFoundDetermineFactorForAlarmTableAlarmBanner(IVisualElem visualElem, int factor, IVisualizationExprementInfo expr)
        {
            // Runs once per element, on its first non-local expression. A local expression does
            // not use up the flag.
            if (_bElementStarts && !IsLocalVar(expr))
            {
                IAlarmTableComplexElementDelegate2 alarmTableHelper = APEnvironment.TryCreateAlarmTableComplexElementDelegate();
                alarmTableHelper.Initialize(visualElem);

                int iVisibleRows = alarmTableHelper.GetMaximumNumberOfVisibleRows();
                // A row count of zero or less is raised to 1, so the product below is never zero
                // because of the row count.
                iVisibleRows = Math.Max(1, iVisibleRows);

                IVisualElemMember varColumns = visualElem.GetVisualElemMember("Columns");
                ITypeNode columnsType = varColumns == null ? null : varColumns.Value as ITypeNode;
                // When Columns is a type node with exactly two children, the factor is the second
                // child's value times the row count; for example, 5 × 10 rows = 50. The unboxing
                // cast needs that value to be a boxed short. In any other shape the factor is
                // kept, but the flag is still cleared.
                if ((columnsType != null) && (columnsType.ChildCount == 2))
                {
                    factor = (short)((columnsType.GetChild(1) as IBasicTypeNode).Value) * iVisibleRows;
                }
                _bElementStarts = false;
            }
            return factor;
        }

        private int ExprementFoundDetermineFactorForTable(IVisualElem visualElem)
        {
            ITableComplexElementDelegate5 tableHelper = APEnvironment.TryCreateTableComplexElementDelegate();
            tableHelper.Initialize(visualElem);

            int iColumns = tableHelper.GetColumnCount();
            int iVisibleRows = GetVisibleRowCountTable(visualElem, tableHelper.GetVisibleRowCount());
            int iFactor = 0;
            // Each column adds the visible row count, and a column with a selected template adds
            // it twice. For example, 3 columns, one with a template, and 4 rows give 8 + 4 + 4 =
            // 16.
            for (int i = 0; i < iColumns; i++)
            {
                if (tableHelper.IsTemplateSelected(i))
                {
                    iFactor += iVisibleRows * 2;
                }
                else
                {
                    iFactor += iVisibleRows;
                }
            }
            return iFactor;
        }

        private int GetVisibleRowCountTable(IVisualElem visualElem, int tableVisibleRowCount)
        {
            IVisualElemMember member = visualElem.GetVisualElemMember("ShowColumnHeader");
            bool bColHeaders = false;
            if(member != null && member.Value is bool)
            {
                bColHeaders = (bool)member.Value;
            }
            int rowHeight = GetVisualElemMemberIntValue(visualElem, "RowHeight", 20);
            int totalEditHeight = GetVisualElemMemberIntValue(visualElem, "m_StaticPosition.iHeight", 1) - 2;
            if(bColHeaders)
            {
                totalEditHeight -= rowHeight;
            }
            // The height minus 2, minus one row height when column headers are shown, is divided
            // by the row height and rounded up. For example, a height of 102 and a row height of
            // 20 give 5 rows, or 4 with headers; a height of 105 without headers gives ceil(103 /
            // 20) = 6. The result is then capped at the helper's count.
            int visibleRows = (int)Math.Ceiling(totalEditHeight * 1d / rowHeight);
            if(visibleRows > tableVisibleRowCount)
            {
                return tableVisibleRowCount;
            }
            return visibleRows;
        }

        /// <summary>
        /// Accepts a boxed short or int. A missing member, a null value or any other type returns
        /// the given default.
        /// </summary>
        public int GetVisualElemMemberIntValue(IVisualElem visualElem, string sMember, int iDefaultValue)
        {
            int iRetVal = iDefaultValue;
            IVisualElemMember varRowHeight = visualElem.GetVisualElemMember(sMember);
            if (varRowHeight != null && varRowHeight.Value != null)
            {
                if (varRowHeight.Value is short)
                {
                    iRetVal = (short)varRowHeight.Value;
                }
                else if(varRowHeight.Value is int)
                {
                    iRetVal = (int)varRowHeight.Value;
                }
            }
            return iRetVal;
        }

        /// <summary>
        /// Returns false for objects that are not IVisualObject, such as visual managers. It
        /// re-reads the object's declarations on every call, using Declaration for dialog
        /// visualizations and None otherwise.
        /// </summary>
        private bool IsLocalVar(IVisualizationExprementInfo expr)
        {
            IVisualObject visu = _metaObject.Object as IVisualObject;
            if (visu == null)
            {
                return false;
            }
            GetVariablesRequest request = Utilities.IsDialogVisualization(_metaObject)
                ? GetVariablesRequest.Declaration /*Dialog*/
                : GetVariablesRequest.None; /*no in visu or visu manager*/
            VarInfoInterfaceHelper vii = new VarInfoInterfaceHelper(request);
            vii.ParseObject(visu, false);
            foreach (VarInfo vi in vii.Variables)
            {
                // The prefix test alone would also accept a different name that merely starts with
                // the local's name, so the placeholder replacement below decides.
                if (vi.GetVarFlags() == VarFlag.Local && 
                    expr.Exprement.ToString().StartsWith(vi.name))
                {
                    var rep = new ExprementPlaceholderReplacer(new FrameParameterAssignmentInfo(vi.name, "__TestReplacedVariableName__"));
                    rep.ReplacePlaceholders(expr.Exprement);
                    // The expression counts as local only when its replaced text begins with the
                    // substitute name, meaning the local's name was replaced at the start.
                    if (rep.Result.StartsWith("__TestReplacedVariableName__"))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        #endregion

        #region IVisualizationCheckerResultReporter3

        public void FrameVisualizationReferenceInfoFound(IFrameVisualizationReferenceInfo frameVisualizationReferenceInfo)
        {
            ObjectInfo oi = new ObjectInfo(_metaObject);
            if (_constraintCheckerCache != null)
            {
                // Frame references are forwarded to the cache only when a cache exists.
                _constraintCheckerCache.AddFrameVisualizationReferenceInfo(oi, frameVisualizationReferenceInfo);
            }
        }

        public void MessageNotification(IMessage msg)
        {
        }

        #endregion

        #region IVisualizationCheckerResultReporterForTypeNodes

        public void ElementFound(IVisualizationElementReference veref)
        {
            // Clearing the table state here keeps one table's array and factor from being applied
            // to the next element's expressions.
            _bElementStarts = true;
            _tableInfo = null;
        }

        public bool TypeNodeFound(IVisualizationElementReference elemRef, ITypeNode node)
        {
            // Returns true for every node.
            return true;
        }

        #endregion
    }
}
