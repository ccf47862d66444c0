/*
 * Extends the common visual interface modifier for XY chart wizards with seven variable names,
 * four for zooming and three for panning. The wizard sets them through SetZoomVariables and
 * SetPanVariables. DetermineVariablesToDeclare passes each name, together with the variables
 * dictionary, through DetermineVariable and keeps the result. AppendVariablesToDeclare then writes
 * each kept result as a BOOL declaration.
 */
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualEditor.Wizards.Common;


namespace PELTELOR.ElreVia.VisualEditor.Wizards.XYChart
{
    internal sealed class XYChartVisualInterfaceModifier : AbstractVisualInterfaceModifier
    {
        internal XYChartVisualInterfaceModifier(IVisualObject vo)
            : base(vo)
        {
        }
        /// <summary>
        /// Names given by the wizard; any name that is never set stays null.
        /// </summary>
        private string _stZmEnableVar, _stZmHomeVar, _stZmUndoVar, _stZoomedVar, _stPanEnableVar, _stPanHomeVar, _stPannedVar;

        internal void SetZoomVariables(string stZmEnableVar, string stZmHomeVar,string stZmUndoVar,string stZmZoomedVar)
        {
            _stZmEnableVar = stZmEnableVar;
            _stZmHomeVar = stZmHomeVar;
            _stZmUndoVar = stZmUndoVar;
            _stZoomedVar = stZmZoomedVar;
        }

        internal void SetPanVariables(string stPanEnableVar, string stPanHomeVar, string stPanZoomedVar)
        {
            _stPanEnableVar = stPanEnableVar;
            _stPanHomeVar = stPanHomeVar;
            // The third argument, named as a zoomed variable, is stored as the panned variable.
            _stPannedVar = stPanZoomedVar;
        }

        /// <summary>
        /// Results of DetermineVariable, filled only by DetermineVariablesToDeclare. They stay null
        /// until it runs, so it must run before AppendVariablesToDeclare.
        /// </summary>
        private string _stZmEnableVarToDeclare, _stZmHomeVarToDeclare, _stZmUndoVarToDeclare, _stZoomedVarToDeclare, _stPanEnableVarToDeclare, _stPanHomeVarToDeclare, _stPannedVarToDeclare;

        protected override void DetermineVariablesToDeclare(Dictionary<string, object> variables)
        {
            _stZmEnableVarToDeclare = DetermineVariable(_stZmEnableVar, variables);
            _stZmHomeVarToDeclare = DetermineVariable(_stZmHomeVar, variables);
            _stZmUndoVarToDeclare = DetermineVariable(_stZmUndoVar, variables);
            _stZoomedVarToDeclare = DetermineVariable(_stZoomedVar, variables);
            _stPanEnableVarToDeclare = DetermineVariable(_stPanEnableVar, variables);
            _stPanHomeVarToDeclare = DetermineVariable(_stPanHomeVar, variables);
            _stPannedVarToDeclare = DetermineVariable(_stPannedVar, variables);
        }

        protected override void AppendVariablesToDeclare(StringBuilder sb)
        {
            // The order of these calls fixes the order of declarations in the builder: the zoom
            // variables first, then the pan variables.
            AppendVarDeclaration(sb, _stZmEnableVarToDeclare, "BOOL");
            AppendVarDeclaration(sb, _stZmHomeVarToDeclare, "BOOL");
            AppendVarDeclaration(sb, _stZmUndoVarToDeclare, "BOOL");
            AppendVarDeclaration(sb, _stZoomedVarToDeclare, "BOOL");
            AppendVarDeclaration(sb, _stPanEnableVarToDeclare, "BOOL");
            AppendVarDeclaration(sb, _stPanHomeVarToDeclare, "BOOL");
            AppendVarDeclaration(sb, _stPannedVarToDeclare, "BOOL");
        }
    }
}
