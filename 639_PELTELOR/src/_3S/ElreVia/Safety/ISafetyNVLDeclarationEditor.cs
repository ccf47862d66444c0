using System.Collections;
using System.Collections.Generic;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.UndoManager;
using _3S.ElreVia.DeviceEditor;

using _3S.ElreVia.SafetyChecker.CodeChecker;
using _3S.ElreVia.SafetyChecker.InputAssistant;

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
