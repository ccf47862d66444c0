/*
 * Sets one member of a visual element, found by id and member path, as an undoable step. It keeps
 * the old and new string values and writes one or the other back. Redo writes the new value and
 * may create the member; Undo restores the old value without creating it. After each write the
 * element is updated, first with Initialize and then with ExpressionEvaluation.
 */
using System;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.Common
{
	/// <summary>Action to set a property of a visual element</summary>
	internal sealed class VisualElemMemberSettingAction : AbstractVisuAction
	{
		#region Attributes

		private int _nId;
		private string _stVisualElemMemberPath;
		/// <summary>
		/// Stays null when the member did not exist or held a non-string value, so Undo then writes
		/// null.
		/// </summary>
		private string _stOldValue;
		private string _stNewValue;

		#endregion

		#region Constructors

		internal VisualElemMemberSettingAction(VisualEditor editor, int nId, string stVisualElemMemberPath, string stOldValue, string stNewValue)
			: base(editor)
		{
		    _nId = nId;
		    _stVisualElemMemberPath = stVisualElemMemberPath;
		    _stOldValue = stOldValue;
		    _stNewValue = stNewValue;
		}

	    /// <summary>
	    /// Reads the member's current value as the old value, before any change is made. The action
	    /// must therefore be built before the member is set.
	    /// </summary>
	    internal VisualElemMemberSettingAction(VisualEditor editor, int nId, string stVisualElemMemberPath, string stNewValue)
            : base(editor)
        {
            _nId = nId;
            _stVisualElemMemberPath = stVisualElemMemberPath;
            _stNewValue = stNewValue;
            this.GetModifiableVisualElemList();
            IVisualElem8 element = _editor.FindElementById(_nId) as IVisualElem8;
            if (element != null)
            {
                IVisualElemMember visualElemMember = element.GetVisualElemMember(_stVisualElemMemberPath, false, null);
                if (visualElemMember != null)
                {
                    _stOldValue = visualElemMember.Value as string;
                }
            }
        }

	    #endregion

	    #region IUndoableAction implementation

	    /// <summary>
	    /// Returns the element, or null if no element has the id. The two updates run even when the
	    /// member is missing.
	    /// </summary>
	    private object Perform(string stValueToSet, bool bCreateMemberIfNotExists)
		{
			GetModifiableVisualElemList();
			IVisualElem8 element = _editor.FindElementById(_nId) as IVisualElem8;
			if (element != null)
			{
				// For Redo the path may be created with stValueToSet; for Undo only an existing
				// member is changed.
				IVisualElemMember visualElemMember = element.GetVisualElemMember(_stVisualElemMemberPath, bCreateMemberIfNotExists, stValueToSet);
				if (visualElemMember != null)
				{
				    visualElemMember.Value = stValueToSet;
				}
				element.Update(VisualUpdateFlags.Initialize);
				element.Update(VisualUpdateFlags.ExpressionEvaluation);
			}
			return element;
		}

		public override object Undo()
		{
			return Perform(_stOldValue, false);
		}
		
		public override object Redo()
		{
			return Perform(_stNewValue, true);
		}

		/// <summary>
		/// Always empty, so this action adds no text to undo or redo listings.
		/// </summary>
		public override string Description
		{
			get { return String.Empty; }
		}

	    #endregion
    }
}
