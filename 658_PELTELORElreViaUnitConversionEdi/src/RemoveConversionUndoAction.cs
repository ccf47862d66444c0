/*
 * Removes a set of named unit conversions from the editor's conversion object and tree view, and
 * restores them on undo. DoRedo removes each conversion by name and keeps only the ones that were
 * actually found. It stores those conversions and their name-and-index entries in two parallel
 * arrays. DoUndo walks those arrays in the same order, putting each conversion back at its
 * recorded index and restoring its id and tree node. DoUndo reads _restoredConversions, which only
 * DoRedo fills, so a redo must run before any undo.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.UnitConversionObject;

namespace PELTELOR.ElreVia.UnitConversionEditor
{
    public class RemoveConversionUndoAction : AbstractUndoAction
    {
        /// <summary>
        /// Starts as the caller's list; after each redo it holds only the entries whose conversion
        /// was found, matching _restoredConversions position by position.
        /// </summary>
        ConversionNodeNameAndIndex[] _conversionsToDelete;
        IUnitConversionBase[] _restoredConversions;

        public RemoveConversionUndoAction(UnitConversionEditor editor, ConversionNodeNameAndIndex[] conversions)
            : base(editor)
        {
            if (conversions == null)
            {
                throw new ArgumentNullException("conversions");
            }
            _conversionsToDelete = conversions;
        }

        public override string Description
        {
            get
            {
                return "RemoveConversion";
            }
        }

        protected override object DoUndo()
        {
            //Undo the canged IUnitConversionObject and ListEntries in the TreeView:
            IUnitConversionObject ucObject = Editor.GetConversionObject(true);
            IUnitConversionBase[] list = ucObject.ConversionList.ToArray();

            for (int i = 0; i < _restoredConversions.Length; i++)
            {
                ConversionNodeNameAndIndex indexAndName = _conversionsToDelete[i];
                IUnitConversionBase ucb = _restoredConversions[i];

                // The inserted object may differ from ucb, so its id is set afterwards to the one
                // the removed conversion had.
                IUnitConversionBase restoredConversion = ucObject.InsertConversionAt(indexAndName.Index, ucb);
                ucObject.SetConversionId(restoredConversion, ucb.ConversionId);
                Editor.AddConversionNodeToView(ucb, indexAndName.Index);
            }
            Editor.ClearConversionTypeControlGroupBox();
            Editor.HideAllConditionSettings();
            return null;
        }

        protected override object DoRedo()
        {
            IUnitConversionObject ucObject = Editor.GetConversionObject(true);
            IUnitConversionBase[] list = ucObject.ConversionList.ToArray();

            List<IUnitConversionBase> deleted = new List<IUnitConversionBase>();
            List<ConversionNodeNameAndIndex> deletedNameAndIndex = new List<ConversionNodeNameAndIndex>();

            // Missing names are still passed to RemoveConversion and the view, but they are left
            // out of both result lists.
            foreach (ConversionNodeNameAndIndex nodeData in _conversionsToDelete)
            {
                IUnitConversionBase ucb = ucObject.GetConversion(nodeData.Name);
                if (ucb != null)
                {
                     deleted.Add(ucb);
                }

                ucObject.RemoveConversion(nodeData.Name);
                Editor.RemoveConversionNodeFromView(nodeData.Name);

                if (ucb != null)
                {
                    ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).RemoveLanguageModelOfObject(Editor.ProjectHandle, ucb.ConversionFBGuid);
                }
                if (ucObject is ILanguageModelProvider)
                {
                    ILanguageModelProvider prvdr = (ILanguageModelProvider)ucObject;
                    ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).PutLanguageModel(prvdr, false);
                }

                if (ucb != null)
                {
                    deletedNameAndIndex.Add(nodeData);
                }
            }
            Editor.ClearConversionTypeControlGroupBox();
            Editor.HideAllConditionSettings();


            // Both arrays are filtered by the same ucb check, so entry i of each describes the
            // same conversion.
            _restoredConversions = deleted.ToArray();
            _conversionsToDelete = deletedNameAndIndex.ToArray();

            return null;
        }

    }
}
