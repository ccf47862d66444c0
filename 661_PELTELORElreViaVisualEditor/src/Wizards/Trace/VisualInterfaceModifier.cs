/*
 * Builds the interface declarations for the trace wizard from the dialog's generation info. It
 * keeps only the entries whose variable still needs declaring, then writes one declaration for
 * each kept entry using that entry's own type. AppendVariablesToDeclare uses the list that
 * DetermineVariablesToDeclare builds, so it depends on that method having run first.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualEditor.Wizards.Common;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.Trace
{
	internal sealed class VisualInterfaceModifier : AbstractVisualInterfaceModifier
	{
		internal VisualInterfaceModifier(IVisualObject vo, ICollection<TraceControlVariableGenerationInfo> generationInfo)
			: base(vo)
		{
			_generationInfo = generationInfo;
		}
		
		protected override void DetermineVariablesToDeclare(Dictionary<string, object> variables)
		{
			_generationInfoToDeclare = new List<TraceControlVariableGenerationInfo>();
			
			foreach(TraceControlVariableGenerationInfo info in _generationInfo)
			{
				// An entry is kept when DetermineVariable returns a non-empty name. The
				// declaration below writes the entry's own m_stVariable, not that returned name.
				if(string.IsNullOrEmpty(DetermineVariable(info.m_stVariable, variables)) == false)
				{
					_generationInfoToDeclare.Add(info);
				}
			}
		}
		
		protected override void AppendVariablesToDeclare(System.Text.StringBuilder sb)
		{
			foreach(TraceControlVariableGenerationInfo info in _generationInfoToDeclare)
			{
				AppendVarDeclaration(sb, info.m_stVariable, info.m_stType);
			}
		}
		
		private readonly ICollection<TraceControlVariableGenerationInfo> _generationInfo;
		private ICollection<TraceControlVariableGenerationInfo> _generationInfoToDeclare;
	}
}
