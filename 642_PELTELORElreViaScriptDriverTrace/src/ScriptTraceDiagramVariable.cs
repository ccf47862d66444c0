using System;
using System.Linq;

using PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.ScriptDriverTraceObject
{
    /// <summary>
    /// The ScriptTraceDiagramVariable Class represents a Variable shown within a 
    /// <see cref="ScriptTraceDiagram">ScriptTraceDiagram</see> within a 
    /// <see cref="ScriptTraceObject">ScriptTraceObject</see>.
    /// With <see cref="ScriptTraceDiagramVariable.visible">visibility</see> it can be visible or not visible in the diagram.
    /// </summary>
    public class ScriptTraceDiagramVariable
    {
        /// <summary>
        /// Only the owning diagram and the related variable's Guid are stored, so every access
        /// reads the current state of the trace object and never holds a stale copy.
        /// </summary>
        private readonly ScriptTraceDiagram scriptTraceDiagram;
       
        internal readonly Guid relatedScriptTraceVariableGuid;

        private ScriptTraceDiagramVariable(ScriptTraceDiagram scriptTraceDiagram, Guid relatedScriptTraceVariableGuid)
        {
            this.scriptTraceDiagram = scriptTraceDiagram;
            this.relatedScriptTraceVariableGuid = relatedScriptTraceVariableGuid;
        }

        /// <summary>
        /// Instances are created only inside this assembly, by the collection and the diagram,
        /// never by a script.
        /// </summary>
        internal static ScriptTraceDiagramVariable CreateScriptTraceDiagramVariable(ScriptTraceDiagram scriptTraceDiagram, Guid relatedScriptTraceVariableGuid)
        {
            return new ScriptTraceDiagramVariable(scriptTraceDiagram, relatedScriptTraceVariableGuid);
        }


        internal ITraceDiagramVariable2 GetReadable()
        {
            return GetDiagramVariableChecked(scriptTraceDiagram.GetReadable<ITraceDiagram>());
        }

        /// <summary>
        /// First throws InvalidOperationException when no diagram variable refers to the Guid, for
        /// example after it was removed from the diagram; a match that is not an
        /// ITraceDiagramVariable2 yields null.
        /// </summary>
        private ITraceDiagramVariable2 GetDiagramVariableChecked(ITraceDiagram scriptTraceDiagram)
        {
            return scriptTraceDiagram.Variables.First(v => v.RelatedVariableIdentification == relatedScriptTraceVariableGuid)
                as ITraceDiagramVariable2;
        }

        /// <summary>
        /// The lookup runs inside the modification callback so that it finds the variable in the
        /// object being edited, not in an earlier readable snapshot.
        /// </summary>
        private void Modify(Action<ITraceDiagramVariable2> modifier)
        {
            scriptTraceDiagram.Modify((ITraceDiagram d, ITraceObject6 o) => {modifier(GetDiagramVariableChecked(d));});
        }

        /// <summary>
        /// The visibility of the ScriptTraceDiagramVariable in the diagram.
        /// True, if visible. False, if not visible.
        /// </summary>
        public bool visible
        {
            get{return GetReadable().Visible;}
            set
            {
                Modify(delegate(ITraceDiagramVariable2 dv) { dv.Visible = value; });
            }
        }
    }
}
