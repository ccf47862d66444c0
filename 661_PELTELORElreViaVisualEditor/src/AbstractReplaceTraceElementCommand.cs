/*
 * Holds the members shared by the trace-replacement commands: the icon, the category, the enabled
 * test and DoReplacements. A derived command builds undoable replacement actions and passes them
 * to DoReplacements together with the open editor. DoReplacements adds up the replacement count of
 * each action and runs the actions through the editor's PerformUndoActions. It then shows the
 * total to the user in an information message. IStandardCommand is declared by the derived
 * classes, not here.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
    public abstract class AbstractReplaceTraceElementCommand
    {
        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }

        public Guid Category
        {
            get { return VisualEditorCommandCategory.Guid; }
        }

        public System.Drawing.Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.ReplaceTraceSmall.ico"); }
        }

        public System.Drawing.Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public bool Enabled
        {
            // Enabled only while VisualCommandHelper finds an open visual editor. The derived
            // ExecuteBatch methods use that editor directly, so this is their precondition.
            get { return null != VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList; }
        }

        /// <summary>
        /// start the replacement actions and display info messages about the result
        /// </summary>
        protected void DoReplacements(IUndoableAction[] replacementActions, VisualEditor editor)
        {
            // The total stays 0 when replacementActions is null. That also skips
            // PerformUndoActions and selects the nothing-replaced message.
            int countReplacements = 0;
            if (null != replacementActions)
            {
                for (int i = 0; i < replacementActions.Length; i++)
                {
                    IElementReplacementAction elementReplacementAction = replacementActions[i] as IElementReplacementAction;
                    if (null == elementReplacementAction)
                    {
                        // An action that is not an IElementReplacementAction trips the assertion
                        // in debug builds and adds nothing to the count. It stays in the array
                        // handed to PerformUndoActions.
                        Debug.Assert(false, "elementReplacementAction is no IElementReplacementAction instance");
                        continue;
                    }
                    countReplacements += elementReplacementAction.CountReplacements;
                }

                // Counts are read from every action before any of them is performed.
                editor.PerformUndoActions(replacementActions, true);
            }

            string message = null;
            // Picks the text by total: 0 and 1 get fixed texts. Any other total, for example 4, is
            // inserted into ReplaceTraceElementsDone_Text through String.Format.
            switch (countReplacements)
            {
                case 0:
                    message = Strings.ReplaceTraceElementDoneNothing_Text;
                    break;

                case 1:
                    message = Strings.ReplaceTraceElementDone_Text;
                    break;

                default:
                    message = String.Format(Strings.ReplaceTraceElementsDone_Text, countReplacements);
                    break;
            }

            // Shown even when nothing was replaced, with an empty string as the second argument.
            APEnvironment.MessageService.Information(message, string.Empty);
        }
    }
}
