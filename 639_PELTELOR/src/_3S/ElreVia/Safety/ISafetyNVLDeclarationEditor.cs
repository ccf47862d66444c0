using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.UndoManager;
using PELTELOR.ElreVia.DeviceEditor;

using PELTELOR.ElreVia.SafetyChecker.CodeChecker;
using PELTELOR.ElreVia.SafetyChecker.InputAssistant;

using _3S.ElreVia.Safety.NetVar;

namespace _3S.ElreVia.Safety
{
    /// <summary>
    /// Placeholder
    /// </summary>
    public interface ISafetyNVLDeclarationEditor
    {
        /// <summary>
        /// Placeholder
        /// </summary>
        /// <param name="nAtIndex"></param>
        /// <param name="entry"></param>
        /// <param name="bIsFirst"></param>
        /// <param name="bIsLast"></param>
        void ReplaceEntry(int nAtIndex, ISafetyNVLReceiverTableEntry entry, bool bIsFirst, bool bIsLast);
        /// <summary>
        /// Placeholder
        /// </summary>
        IList SelectedNodes { get; }
        /// <summary>
        /// Placeholder
        /// </summary>
        CodeClass CodeClass { get; }
    }
}
