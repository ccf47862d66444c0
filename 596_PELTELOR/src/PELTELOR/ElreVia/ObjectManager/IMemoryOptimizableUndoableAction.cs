/*
 * Undoable, disposable action whose memory can be reduced one step at a time, with a flag that
 * reports its optimized state.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
    internal interface IMemoryOptimizableUndoableAction : IUndoableAction, IDisposable
    {
        bool IsMemoryOptimized { get; }

        void OptimizeMemoryOneStep();
    }
}
