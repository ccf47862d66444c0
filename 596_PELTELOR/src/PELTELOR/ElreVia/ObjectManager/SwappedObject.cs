// Written from its callers (the undo actions of this part): the base of the undo actions that hold object
// copies, and the holder of such a copy. This plain form keeps every copy in memory (nothing here writes objects
// out): a memory-optimizing step marks one copy as done, so that the undo manager's optimization comes to an end.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
	internal sealed class SwappedObject : IDisposable
	{
		private IObject _object;

		private SwappedObject(IObject obj)
		{
			_object = obj;
		}

		/// <summary>Replaces the holder in <paramref name="target"/> by one for <paramref name="obj"/>.</summary>
		public static void Set(ref SwappedObject target, IObject obj)
		{
			Common.DisposeAndReset(ref target);
			if (obj != null)
				target = new SwappedObject(obj);
		}

		public bool IsSwapped { get; private set; }

		public IObject GetObject()
		{
			return _object;
		}

		/// <summary>Marks the copy as done: it is no longer offered for optimizing.</summary>
		public void Swap()
		{
			IsSwapped = true;
		}

		public void Dispose()
		{
			_object = null;
		}
	}

	internal abstract class AbstractMemoryOptimizableUndoableAction : IMemoryOptimizableUndoableAction
	{
		public abstract string Description { get; }

		protected abstract object DoUndo();

		protected abstract object DoRedo();

		protected abstract bool DoMerge(IUndoableAction action);

		protected abstract IEnumerable<SwappedObject> GetSwappedObjects();

		protected abstract void Dispose(bool disposing);

		public object Undo()
		{
			return DoUndo();
		}

		public object Redo()
		{
			return DoRedo();
		}

		public bool Merge(IUndoableAction action)
		{
			return DoMerge(action);
		}

		public bool IsMemoryOptimized => GetSwappedObjects().All(o => o.IsSwapped);

		public void OptimizeMemoryOneStep()
		{
			GetSwappedObjects().FirstOrDefault(o => !o.IsSwapped)?.Swap();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
