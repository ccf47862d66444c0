using System;

using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TaskConfigEditor.Common
{
	internal abstract class AbstractAction
	{
		/*! Merges this action with another action.
		 *
		 * As a compound action is represented by a single action, this method is invoked on the first 
		 * action of a compound action when an undoable action is added  while a compound action is active.
		 *
		 * \param action The action to merge with the compound action.
		 * \return Returns whether the actions could be merged.
		 */
		public bool Merge( IUndoableAction action )
		{
			return false;
		}
		
		protected EEditorPosition GetEditorPosition( int iIndex
		                                           , EEditorPosition eColumnPosition )
		{
			// Packs a row index into the high 16 bits and a position into the low 16, e.g. index 3
			// with 0x0004 gives 0x00030004; indexes over 0xFFFF lose their high bits.
			return (EEditorPosition) ( ((UInt32) iIndex << 16) | (UInt32) eColumnPosition );
		}
	}
}
