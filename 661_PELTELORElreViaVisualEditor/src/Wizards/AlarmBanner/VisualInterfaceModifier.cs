/*
 * Extends AbstractVisualInterfaceModifier for the alarm banner wizard with three variable names:
 * switch next, switch previous and multiple alarms active. DetermineVariablesToDeclare stores, for
 * each name, whatever DetermineVariable returns for the given dictionary. AppendVariablesToDeclare
 * then writes a BOOL declaration for each stored result, so it relies on the first method having
 * run.
 */
using System.Collections.Generic;
using System.Text;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualEditor.Wizards.Common;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.AlarmBanner
{
	#region VisualObjectInterfaceModifier

	sealed class VisualInterfaceModifier : AbstractVisualInterfaceModifier
	{
		internal VisualInterfaceModifier(IVisualObject vo, 
			string stSwitchNextVariable, string stSwitchPrevVariable, string stMultipleAlarmsActiveVariable) 
			: base(vo)
		{
			// The visual object goes to the base; the three names are kept as given.
			_stSwitchNextVariable = stSwitchNextVariable;
			_stSwitchPrevVariable = stSwitchPrevVariable;
			_stMultipleAlarmsActiveVariable = stMultipleAlarmsActiveVariable;
		}

		protected override void DetermineVariablesToDeclare(Dictionary<string, object> variables)
		{
			_stSwitchNextVariableToDeclare = DetermineVariable(_stSwitchNextVariable, variables);
			_stSwitchPrevVariableToDeclare = DetermineVariable(_stSwitchPrevVariable, variables);
			_stMultipleAlarmsActiveVariableToDeclare = DetermineVariable(_stMultipleAlarmsActiveVariable, variables);
		}	
	
		protected override void AppendVariablesToDeclare(StringBuilder sb)
		{
			AppendVarDeclaration(sb, _stSwitchNextVariableToDeclare, "BOOL");
			AppendVarDeclaration(sb, _stSwitchPrevVariableToDeclare, "BOOL");
			AppendVarDeclaration(sb, _stMultipleAlarmsActiveVariableToDeclare, "BOOL");
		}

		string _stSwitchNextVariable;
		string _stSwitchPrevVariable;
		string _stMultipleAlarmsActiveVariable;

		/// <summary>
		/// Set only in DetermineVariablesToDeclare and null until then, together with the two
		/// fields below.
		/// </summary>
		string _stSwitchNextVariableToDeclare;
		string _stSwitchPrevVariableToDeclare;
		string _stMultipleAlarmsActiveVariableToDeclare;
	}
	#endregion VisualObjectInterfaceModifier
}
