/*
 * Adapts paste events raised with structured-view arguments to the project-structure argument
 * types that client handlers take. Each wrapper holds one client handler and returns at once when
 * that handler is null; otherwise it builds the matching argument object and invokes the handler.
 * Guids in the incoming arguments are resolved to nodes through the project structure, and the
 * conflict wrapper copies the handler's cancel and overwrite decisions back onto the original
 * arguments.
 */
using System;
using PELTELOR.ElreVia.Core.Logging;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
	internal class PasteEventHandlerWrapper
	{
		
		private readonly ProjectStructure _projectStructure;
		private readonly EventHandler<PSPasteEventArgs> _handler;

		internal PasteEventHandlerWrapper(ProjectStructure projectStructure, 
			EventHandler<PSPasteEventArgs> handler)
		{ 
			if (projectStructure == null)
				throw new ArgumentNullException("projectStructure");
			_projectStructure = projectStructure;
			_handler = handler;
		}

		internal void Call(
			object sender, 
        #pragma warning disable 1573
        #pragma warning disable 1570
        #pragma warning disable 1572
        StructuredViewPasteNodeEventArgs e)
        #pragma warning restore 1572
		{
			if (_handler == null)
				return;

			// The parent guid is turned into a node so the client receives a node rather than a
			// guid; the other fields pass through unchanged.
			IPSNode parentNode = _projectStructure.FindNode(e.ParentSVNodeGuid, true);
			PSPasteEventArgs e2 = new PSPasteEventArgs(e.Name, parentNode, e.ObjectGuid, e.Object, e.Properties, e.Exception);
			_handler(sender, e2);
		}
	}

	internal class PasteSkipEventHandlerWrapper
	{

		private readonly EventHandler<PSPasteSkipEventArgs> _handler;
		
		internal PasteSkipEventHandlerWrapper(EventHandler<PSPasteSkipEventArgs> handler)
		{
			_handler = handler;
		}

		internal void Call(
			object sender, 
            StructuredViewPasteSkipEventArgs e)
		{
			if (_handler == null)
				return;

			PSPasteSkipEventArgs e2 = new PSPasteSkipEventArgs(e.ObjectNames);
			_handler(sender, e2);
		}
	}

	internal class PasteConflictEventHandlerWrapper
	{
		private readonly ProjectStructure _projectStructure;
		private readonly EventHandler<PSPasteConflictEventArgs> _handler;

		internal PasteConflictEventHandlerWrapper(ProjectStructure projectStructure, 
			EventHandler<PSPasteConflictEventArgs> handler)
		{ 
			if (projectStructure == null)
				throw new ArgumentNullException("projectStructure");
			_projectStructure = projectStructure;
			_handler = handler;
		}

		internal void Call(
			object sender, 
            StructuredViewPasteConflictEventArgs e)
		{
			if (_handler == null)
				return;

			// One conflict is built per incoming conflict at the same index, so flags can be
			// mapped back by position.
			PSPasteConflict[] ps_conflicts = new PSPasteConflict[e.Conflicts.Length];

			for (int ii = 0; ii < ps_conflicts.Length; ii++)
			{
				PasteConflict conflict = e.Conflicts[ii];

				IPSNode existingNode = _projectStructure.FindNode(conflict.ExistingObjectGuid, true);
				IPSNode newParent = _projectStructure.FindNode(conflict.NewParentSVNodeGuid, true);
				ps_conflicts[ii] = new PSPasteConflict(conflict.Name, existingNode, 
					newParent, conflict.NewObjectGuid, conflict.NewObject, conflict.NewProperties,
					conflict.InternalData);
				// Each conflict starts with the current overwrite flag, so the handler sees the
				// existing choice.
				ps_conflicts[ii].Overwrite = e.GetOverwriteFlag(ii);
			}

			PSPasteConflictEventArgs e2 = new PSPasteConflictEventArgs(ps_conflicts);
            
			_handler(sender, e2);
			// Cancel and every overwrite flag are written back after the handler returns; without
			// this the handler's decisions would not reach the caller.
			e.Cancel = e2.Cancel;
			for (int ii = 0; ii < ps_conflicts.Length; ii++)
				e.SetOverwriteFlag(ii, e2.GetOverwriteFlag(ii));
		}
	}
}
