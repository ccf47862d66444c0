/*
 * Collects the names of the eight boolean variables that trend zoom and pan controls use, and
 * contributes BOOL declarations for them when the base modifier rewrites a visual object's
 * interface. Callers set the names through the three Set methods before the base modifier uses the
 * two overrides. DetermineVariablesToDeclare must run before AppendVariablesToDeclare, because the
 * latter only reads the fields the former fills.
 */
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.VisualEditor.Wizards.Common;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.Trend
{
    internal sealed class TrendVisualInterfaceModifier : AbstractVisualInterfaceModifier
    {
        /// <summary>
        /// Variable names as given by the caller; any not set stays null.
        /// </summary>
        private string _stZmEnableVar;
        private string _stZmHomeVar;
        private string _stZmUndoVar;
        private string _stZoomedVar;
        private string _stPanEnableVar;
        private string _stPanHomeVar;
        private string _stPannedVar;
        private string _stZmPanOnYVar;

        /// <summary>
        /// Results of DetermineVariable for the matching supplied names; these are what gets
        /// declared.
        /// </summary>
        private string _stZmEnableVarToDeclare;
        private string _stZmHomeVarToDeclare;
        private string _stZmUndoVarToDeclare;
        private string _stZoomedVarToDeclare;
        private string _stPanEnableVarToDeclare;
        private string _stPanHomeVarToDeclare;
        private string _stPannedVarToDeclare;
        private string _stZmPanOnYVarToDeclare;

        internal TrendVisualInterfaceModifier(IVisualObject vo)
            : base(vo)
        {
        }

        internal void SetZoomVariables(string stZmEnableVar, string stZmHomeVar, string stZmUndoVar, string stZmZoomedVar)
        {
            this._stZmEnableVar = stZmEnableVar;
            this._stZmHomeVar = stZmHomeVar;
            this._stZmUndoVar = stZmUndoVar;
            this._stZoomedVar = stZmZoomedVar;
        }

        /// <summary>
        /// The third argument fills the panned variable, whatever its parameter name says.
        /// </summary>
        internal void SetPanVariables(string stPanEnableVar, string stPanHomeVar, string stPanZoomedVar)
        {
            this._stPanEnableVar = stPanEnableVar;
            this._stPanHomeVar = stPanHomeVar;
            this._stPannedVar = stPanZoomedVar;
        }

        internal void SetMiscVariables(string stZmPanOnYVar)
        {
            this._stZmPanOnYVar = stZmPanOnYVar;
        }

        /// <summary>
        /// Each supplied name, null included, is checked against the variables dictionary on its
        /// own, in fixed order: zoom, pan, then misc.
        /// </summary>
        protected override void DetermineVariablesToDeclare(Dictionary<string, object> variables)
        {
            _stZmEnableVarToDeclare = DetermineVariable(_stZmEnableVar, variables);
            _stZmHomeVarToDeclare = DetermineVariable(_stZmHomeVar, variables);
            _stZmUndoVarToDeclare = DetermineVariable(_stZmUndoVar, variables);
            _stZoomedVarToDeclare = DetermineVariable(_stZoomedVar, variables);
            _stPanEnableVarToDeclare = DetermineVariable(_stPanEnableVar, variables);
            _stPanHomeVarToDeclare = DetermineVariable(_stPanHomeVar, variables);
            _stPannedVarToDeclare = DetermineVariable(_stPannedVar, variables);
            _stZmPanOnYVarToDeclare = DetermineVariable(_stZmPanOnYVar, variables);
        }

        /// <summary>
        /// Writes one BOOL declaration per determined field, in the same order the fields were
        /// determined.
        /// </summary>
        protected override void AppendVariablesToDeclare(StringBuilder sb)
        {
            AppendVarDeclaration(sb, _stZmEnableVarToDeclare, "BOOL");
            AppendVarDeclaration(sb, _stZmHomeVarToDeclare, "BOOL");
            AppendVarDeclaration(sb, _stZmUndoVarToDeclare, "BOOL");
            AppendVarDeclaration(sb, _stZoomedVarToDeclare, "BOOL");
            AppendVarDeclaration(sb, _stPanEnableVarToDeclare, "BOOL");
            AppendVarDeclaration(sb, _stPanHomeVarToDeclare, "BOOL");
            AppendVarDeclaration(sb, _stPannedVarToDeclare, "BOOL");
            AppendVarDeclaration(sb, _stZmPanOnYVarToDeclare, "BOOL");
        }
    } //TrendVisualInterfaceModifier
} //namespace PELTELOR.ElreVia.VisualEditor.Wizards.Trend
