// Written to join this part's classes to the host's contracts in the shapes the other parts call them (the
// host stand-in's interfaces): each member hands on to the class's own member of the same job.
using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
	/// <summary>
	/// Turns handler objects into the delegate types that this class's own paste and event members
	/// take.
	/// </summary>
	internal static class HostHandlers
	{
		/// <summary>The handler as a delegate of type T (the host hands handlers on as objects or in other delegate types).</summary>
		internal static T As<T>(object handler) where T : class
		{
			// A null handler passes through as null, and one that already has type T is returned
			// unchanged, so no wrapper is built.
			if (handler == null || handler is T)
				return (T)handler;
			Delegate d = handler as Delegate;
			// Any non-null object that is not a delegate throws here, before the caller's paste
			// starts.
			if (d == null)
				throw new ArgumentException("The handler is no delegate.", nameof(handler));
			// Binds a new delegate of type T to the source delegate's Invoke method. The
			// signatures must match or CreateDelegate throws ArgumentException.
			return (T)(object)Delegate.CreateDelegate(typeof(T), d, "Invoke");
		}
	}

	internal sealed partial class MetaObject : IMetaObjectStub
	{
		PELTELOR.ElreVia.Core.Objects.IncompleteDeserializationInfo IMetaObject7.IncompleteDeserializationInfo
		{
			get
			{
				// Only the Type is carried into the Core.Objects info. A missing value, one of
				// another type, or one without a type yields null.
				Type type = (IncompleteDeserializationInfo as IncompleteDeserializationInfo)?.Type;
				return type == null ? null : new PELTELOR.ElreVia.Core.Objects.IncompleteDeserializationInfo(type);
			}
		}

		/// <summary>
		/// A null list gives an empty array rather than null, and each call returns a fresh array.
		/// </summary>
		Guid[] IMetaObject7.EmbeddedObjectTypeGuids => EmbeddedObjectTypeGuids?.ToArray() ?? new Guid[0];

		Guid[] IMetaObject7.PropertyTypeGuids => PropertyTypeGuids?.ToArray() ?? new Guid[0];
	}

	internal partial class PSAdd
	{
		/// <summary>
		/// An addition without a pasted object reports null.
		/// </summary>
		IObject IPSAdd.PastedObject => _pastedObject?.Object;
	}

	internal partial class ProjectStructure
	{
		event PSChangedEventHandler IProjectStructure.Changed
		{
			// Wraps the handler in a new delegate. Removing works because two wrappers around the
			// same delegate compare equal (same target and Invoke method), so remove finds the
			// wrapper that add created.
			add { Changed += new EventHandler<PSChangedEventArgs>(value); }
			remove { Changed -= new EventHandler<PSChangedEventArgs>(value); }
		}

		void IProjectStructure.PasteFromStream(Stream stream, Guid archiveReaderGuid, object progressCallback, object userData, EventHandler objectSkipped)
		{
			// The object-typed arguments are converted in order: progressCallback becomes the
			// paste handler, userData the conflict handler and objectSkipped the skip handler.
			PasteFromStream(stream, archiveReaderGuid, HostHandlers.As<EventHandler<PSPasteEventArgs>>(progressCallback),
				HostHandlers.As<EventHandler<PSPasteConflictEventArgs>>(userData), HostHandlers.As<EventHandler<PSPasteSkipEventArgs>>(objectSkipped));
		}

		void IProjectStructure8.PasteFromStream(Stream stream, Guid archiveReaderGuid, object progressCallback, object userData, EventHandler objectSkipped, PasteFolderHandling folderHandling)
		{
			// Same conversion as the overload above, with the folder handling passed on.
			PasteFromStream(stream, archiveReaderGuid, HostHandlers.As<EventHandler<PSPasteEventArgs>>(progressCallback),
				HostHandlers.As<EventHandler<PSPasteConflictEventArgs>>(userData), HostHandlers.As<EventHandler<PSPasteSkipEventArgs>>(objectSkipped), folderHandling);
		}
	}

	public partial class SVNode
	{
		PELTELOR.ElreVia.Core.StructuredView.IStructuredView ISVNode.StructuredView => (PELTELOR.ElreVia.Core.StructuredView.IStructuredView)StructuredView;
	}

	public partial class StructuredView : PELTELOR.ElreVia.Core.StructuredView.IStructuredView, IStructuredView8
	{
		/// <summary>
		/// Each event wraps and unwraps the handler the same way as ProjectStructure's Changed, so
		/// add and remove pair up.
		/// </summary>
		event EventHandler<SVNodeEventArgs> IStructuredView.NodeAdded { add { NodeAdded += new SVNodeEventHandler(value); } remove { NodeAdded -= new SVNodeEventHandler(value); } }
		event EventHandler<SVNodeEventArgs> IStructuredView.NodeRemoved { add { NodeRemoved += new SVNodeEventHandler(value); } remove { NodeRemoved -= new SVNodeEventHandler(value); } }
		event EventHandler<SVNodeEventArgs> IStructuredView.NodeLoaded { add { NodeLoaded += new SVNodeEventHandler(value); } remove { NodeLoaded -= new SVNodeEventHandler(value); } }
		event EventHandler<SVNodeModifiedEventArgs> IStructuredView.NodeModified { add { NodeModified += new SVNodeModifiedEventHandler(value); } remove { NodeModified -= new SVNodeModifiedEventHandler(value); } }
		event EventHandler<SVNodeMovedEventArgs> IStructuredView.NodeMoved { add { NodeMoved += new SVNodeMovedEventHandler(value); } remove { NodeMoved -= new SVNodeMovedEventHandler(value); } }
		event EventHandler<SVNodeRenamedEventArgs> IStructuredView.NodeRenamed { add { NodeRenamed += new SVNodeRenamedEventHandler(value); } remove { NodeRenamed -= new SVNodeRenamedEventHandler(value); } }

		void IStructuredView.PasteFromStream(ISVNode destination, Stream stream, object progressCallback, object userData)
		{
			// This overload has no archive reader, so it calls the class's overload that takes
			// none.
			PasteFromStream(destination, stream, HostHandlers.As<StructuredViewPasteNodeEventHandler>(progressCallback), HostHandlers.As<StructuredViewPasteConflictEventHandler>(userData));
		}

		void IStructuredView2.PasteFromStream(ISVNode destination, Stream stream, Guid archiveReaderGuid, EventHandler<StructuredViewPasteNodeEventArgs> pasteHandler, EventHandler<StructuredViewPasteConflictEventArgs> conflictHandler, EventHandler<StructuredViewPasteSkipEventArgs> objectSkipped)
		{
			// The typed EventHandler arguments are rebound to this class's own handler delegate
			// types through their Invoke methods.
			PasteFromStream(destination, stream, archiveReaderGuid, HostHandlers.As<StructuredViewPasteNodeEventHandler>(pasteHandler),
				HostHandlers.As<StructuredViewPasteConflictEventHandler>(conflictHandler), HostHandlers.As<StructuredViewPasteSkipEventHandler>(objectSkipped));
		}

		void IStructuredView7.PasteFromStream(ISVNode destination, Stream stream, Guid archiveReaderGuid, object progressCallback, object userData, EventHandler objectSkipped, PasteFolderHandling folderHandling)
		{
			PasteFromStream(destination, stream, archiveReaderGuid, HostHandlers.As<StructuredViewPasteNodeEventHandler>(progressCallback),
				HostHandlers.As<StructuredViewPasteConflictEventHandler>(userData), HostHandlers.As<StructuredViewPasteSkipEventHandler>(objectSkipped), folderHandling);
		}
	}

	internal partial class VirtualPSNode
	{
		/// <summary>A virtual node stands in no project source.</summary>
		IProjectSourceNode IVirtualPSNode.Parent => null;

		/// <summary>
		/// Null embedded objects give an empty array; otherwise the runtime type of each embedded
		/// object, in order.
		/// </summary>
		Type[] IVirtualPSNode.EmbeddedObjectTypes => (_object.EmbeddedObjects ?? new IEmbeddedObject[0]).Select(o => o.GetType()).ToArray();
	}

	public partial class ObjectStreamEntry
	{
		/// <summary>
		/// Both entry interfaces hand out the same meta object. The cast throws
		/// InvalidCastException if it does not implement IMetaObject7.
		/// </summary>
		IMetaObject7 ISVObjectStreamEntry.MetaObject => (IMetaObject7)_metaObject;

		IMetaObject7 IPSObjectStreamEntry.MetaObject => (IMetaObject7)_metaObject;
	}

	internal partial class SVMultipleAdditionData<TCallerContext>
	{
		/// <summary>
		/// Returns the same value as the IPastedObject2 implementation, so the two interfaces
		/// cannot disagree.
		/// </summary>
		Guid IPastedObject.ParentSVNodeGuid => ((IPastedObject2)this).ParentSVNodeGuid;
	}
}
