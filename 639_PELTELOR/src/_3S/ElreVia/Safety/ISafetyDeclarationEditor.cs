using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

using PELTELOR.ElreVia.SafetyChecker.CodeChecker;

using _3S.ElreVia.Safety.NetVar;

namespace _3S.ElreVia.Safety
{
    /// <summary>
    /// Placeholder
    /// </summary>
    public interface ISafetyDeclarationEditor : IEditorView
    {
        /// <summary>
        /// Placeholder
        /// </summary>
        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        ISafetyDeclarationTableEntry[] Entries { get; }
        /// <summary>
        /// Placeholder
        /// </summary>
        /// <param name="nAtIndex"></param>
        /// <param name="entry"></param>
        /// <param name="bIsFirst"></param>
        /// <param name="bIsLast"></param>
        void InsertEntry(int nAtIndex, ISafetyDeclarationTableEntry entry, bool bIsFirst, bool bIsLast);
        /// <summary>
        /// Placeholder
        /// </summary>
        /// <param name="nAtIndex"></param>
        /// <param name="entry"></param>
        /// <param name="bIsFirst"></param>
        /// <param name="bIsLast"></param>
        void ReplaceEntry(int nAtIndex, ISafetyDeclarationTableEntry entry, bool bIsFirst, bool bIsLast);
        /// <summary>
        /// Placeholder
        /// </summary>
        /// <param name="nAtIndex"></param>
        /// <param name="bIsFirst"></param>
        /// <param name="bIsLast"></param>
        void RemoveEntry(int nAtIndex, bool bIsFirst, bool bIsLast);
        /// <summary>
        /// Placeholder
        /// </summary>
        IList SelectedNodes { get; }
        /// <summary>
        /// Placeholder
        /// </summary>
        CodeClass CodeClass { get; }
        /// <summary>
        /// Placeholder
        /// </summary>
        /// <returns></returns>
        string InvokeInputAssistantForType();
        /// <summary>
        /// Placeholder
        /// </summary>
        IUndoManager UndoManager { get; }
        IMetaObject GetObjectToRead();
    }
}
