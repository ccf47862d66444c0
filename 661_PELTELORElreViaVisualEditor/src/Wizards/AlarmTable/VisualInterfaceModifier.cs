/*
 * Builds the interface declarations for the alarm table wizard. It keeps the four variable names
 * chosen in the dialog, resolves each against the existing variables in
 * DetermineVariablesToDeclare, and writes each result as a BOOL declaration.
 * AppendVariablesToDeclare reads the fields that DetermineVariablesToDeclare fills, so it depends
 * on that method having run first.
 */
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.VisualEditor.Wizards.Common;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.AlarmTable
{
	internal sealed class VisualInterfaceModifier : AbstractVisualInterfaceModifier
	{
		internal VisualInterfaceModifier(IVisualObject vo, string stAckSelectedVariable, string stAckAllVisibleVariable, string stHistoryVariable, string stFreezeScrolingPosVariable)
			: base(vo)
		{
			_stAckSelectedVariable				= stAckSelectedVariable;
			_stAckAllVisibleVariable			= stAckAllVisibleVariable;
			_stHistoryVariable					= stHistoryVariable;
			_stFreezeScrolingPosVariable		= stFreezeScrolingPosVariable;
		}
		
		/// <summary>
		/// Each chosen name goes through DetermineVariable against the existing variables. The
		/// result, not the raw name, is what gets declared later.
		/// </summary>
		protected override void DetermineVariablesToDeclare(Dictionary<string, object> variables)
		{
			_stAckSelectedVariableToDeclare = DetermineVariable(_stAckSelectedVariable, variables);
			_stAckAllVisibleVariableToDeclare = DetermineVariable(_stAckAllVisibleVariable, variables);
			_stHistoryVariableToDeclare = DetermineVariable(_stHistoryVariable, variables);
			_stFreezeScrolingPosVariableToDeclare = DetermineVariable(_stFreezeScrolingPosVariable, variables);
		}
		
			protected override void AppendVariablesToDeclare(System.Text.StringBuilder sb)
		{
			// All four variables are declared as BOOL, matching the Boolean toggle elements the
			// command creates for them.
			AppendVarDeclaration(sb, _stAckSelectedVariableToDeclare, "BOOL");
			AppendVarDeclaration(sb, _stAckAllVisibleVariableToDeclare, "BOOL");
			AppendVarDeclaration(sb, _stHistoryVariableToDeclare, "BOOL");
			AppendVarDeclaration(sb, _stFreezeScrolingPosVariableToDeclare, "BOOL");
		}
		
		private readonly string _stAckSelectedVariable;
		private readonly string _stAckAllVisibleVariable;
		private readonly string _stHistoryVariable;
		private readonly string _stFreezeScrolingPosVariable;
		
		/// <summary>
		/// Filled by DetermineVariablesToDeclare and null until it runs.
		/// </summary>
		private string _stAckSelectedVariableToDeclare;
		private string _stAckAllVisibleVariableToDeclare;
		private string _stHistoryVariableToDeclare;
		private string _stFreezeScrolingPosVariableToDeclare;
	}
}
