/*
 * A diagram's reference to a trace variable, stored as that variable's GUID plus a visibility
 * flag. GetVariable resolves the reference against a given trace record, so the same reference can
 * be looked up in any record.
 */
#region Using directives

using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

#endregion

namespace PELTELOR.ElreVia.TraceObject
{
    [TypeGuid("{8D42FB88-C20C-44EE-9563-111D64032744}")]
    [StorageVersion("3.5.11.0")]
    public class TraceDiagramVariable : GenericObject2, ITraceDiagramVariable2
    {
        [DefaultDuplication(DuplicationMethod.Deep)]
        [DefaultSerialization("ReferencedVarGuid")]
        [StorageVersion("3.5.11.0")]
        private readonly Guid _traceVarGuid = Guid.Empty;

        /// <summary>
        /// Defaults to true; the GUID-taking constructor leaves it at that default as well.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Shallow)]
        [DefaultSerialization("Visible")]
        [StorageVersion("4.1.0.0")]
        [StorageDefaultValue(true)]
        public bool Visible { get; set; } = true;

        public TraceDiagramVariable()
        {
        }

        internal TraceDiagramVariable(Guid traceVarGuid)
        {
            _traceVarGuid = traceVarGuid;
        }

        public Guid RelatedVariableIdentification
        {
            get
            {
                return _traceVarGuid;
            }
        }

        /// <summary>
        /// Linear scan that returns the first ITraceVariable whose guid matches the stored one.
        /// Entries of other types are skipped, and null comes back when nothing matches.
        /// </summary>
        public ITraceVariable GetVariable(ITraceRecord tr)
        {
            if (tr == null)
            {
                throw new ArgumentNullException("tr");
            }

            foreach (object o in tr.VariableList)
            {
                ITraceVariable variable = o as ITraceVariable;
                if (variable != null && variable.guid == _traceVarGuid)
                {
                    return variable;
                }
            }

            return null;
        }
    }
}
