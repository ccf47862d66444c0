/*
 * Base for undoable actions that edit one text list, identified by project handle and GUID.
 * ModifyObject checks the list out for modification, runs a caller-supplied edit on it and, once
 * the meta object was obtained, hands it back to the object manager in a finally block. The row
 * helpers let an edit find rows by text ID, or remove the rows that belong to published events and
 * return those removed rows to the caller.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextList;
using ELREVIA.OpcUaSymbolPublishing.Domain.Events;

namespace ELREVIA.OpcUaSymbolPublishing.UI.Actions.AlarmConfig
{
    internal abstract class AbstractTextListModifyingAction
    {
        #region Fields

        /// <summary>
        /// The handle of the project.
        /// </summary>
        private readonly int _iProjectHandle;

        /// <summary>
        /// The unique identifier of the text list to modify.
        /// </summary>
        private readonly Guid _gdTextList;

        #endregion


        #region Construction

        protected AbstractTextListModifyingAction(int iProjectHandle, Guid gdTextList)
        {
            _iProjectHandle = iProjectHandle;
            _gdTextList = gdTextList;
        }

        #endregion


        #region Delegates

        internal delegate void GenericTextListModifyingAction(ITextListObject3 textlist);

        #endregion


        #region Operations

        /// <summary>
        /// Obtains the text list to modify and performs the action to be carried out.
        /// </summary>
        protected void ModifyObject(GenericTextListModifyingAction action)
        {
            IMetaObject metaObject = null;
            bool bModified = false;
            try
            {
                // If this call throws, metaObject stays null, nothing is handed back and the
                // exception propagates.
                metaObject = APEnvironment.ObjectMgr.GetObjectToModify(_iProjectHandle, _gdTextList);
                // If the object is not an ITextListObject3 the edit is skipped, but the meta
                // object is still handed back below.
                if (metaObject.Object is ITextListObject3 textlist)
                {
                    action(textlist);
                }
                // The modified flag comes from the meta object's own state, not from whether the
                // edit ran; if the edit throws, bModified stays false and the finally block hands
                // the object back before the exception propagates.
                bModified = metaObject.IsToModify;
            }
            finally
            {
                if (null != metaObject)
                {
                    APEnvironment.ObjectMgr.SetObject(metaObject, bModified, this);
                }
            }
        }

        /// <summary>
        /// Returns only the rows actually found and removed, in event order; events whose EventId
        /// has no row are skipped.
        /// </summary>
        protected IEnumerable<ITextListRow> RemoveTextListRows(ITextListObject3 textlist, IEnumerable<PublishedEvent> eventsToRemove)
        {
            List<ITextListRow> rowsRemoved = new List<ITextListRow>();
            foreach (var @event in eventsToRemove)
            {
                var row = RemoveTextListRow(textlist, @event.EventId);
                if (null != row)
                {
                    rowsRemoved.Add(row);
                }
            }
            return rowsRemoved;
        }

        /// <summary>
        /// Linear search from row 0. iRow ends as the index of the first row whose ID equals
        /// stTextId, or as textlist.Count when none matches and null is returned. For rows with IDs
        /// A, B, C and stTextId B, the loop stops with iRow 1.
        /// </summary>
        protected ITextListRow FindTextListRow(ITextListObject3 textlist, string stTextId, out int iRow)
        {
            ITextListRow textListRow = null;
            bool bFound = false;
            iRow = 0;
            while (!bFound && (iRow < textlist.Count))
            {
                textListRow = textlist.GetTextListRowAt(iRow);
                bFound = (textListRow.ID == stTextId);
                if (!bFound)
                {
                    ++iRow;
                }
            }
            if (!bFound)
            {
                return null;
            }
            return textListRow;
        }

        private ITextListRow RemoveTextListRow(ITextListObject3 textlist, string stTextId)
        {
            ITextListRow textListRow = FindTextListRow(textlist, stTextId, out int iRow);
            if (null != textListRow)
            {
                // Removes by the index found, so only the first row with a matching ID goes; a
                // duplicate ID leaves the later rows in place.
                textlist.RemoveRow(iRow);
                return textListRow;
            }
            return null;
        }

        #endregion


        #region IUndoableAction

        /// <summary>
        /// This action shall not be merged with another action.
        /// </summary>
        public bool Merge(IUndoableAction action)
        {
            return false;
        }

        #endregion
    }
}
