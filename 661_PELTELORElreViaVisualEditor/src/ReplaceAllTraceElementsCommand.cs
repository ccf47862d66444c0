/*
 * Replaces trace elements in every visual object of the primary project, not only in the one shown
 * in the open editor. ExecuteBatch saves the open editor and runs the trace-to-runtime-trace
 * converter over each object's element list. It collects the non-null undoable actions and hands
 * them, with the open editor, to DoReplacements for execution and the result message.
 */
using PELTELOR.ElreVia.Core;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Projects;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
    [TypeGuid("{782E71EA-2B8D-400E-A630-404A21FC699B}")]
    public class ReplaceAllTraceElementsCommand : AbstractReplaceTraceElementCommand, IStandardCommand
    {
        public bool IsVisible(bool bContextMenu)
        {
            return VisualCommandHelper.IsVisualEditorCommandVisible(bContextMenu);
        }

        public string Name
        {
            get { return Strings.ReplaceAllTraceElementsCommand_Name; }
        }

        public string Description
        {
            get { return Strings.ReplaceAllTraceElementsCommand_Description; }
        }

        public string ToolTipText
        {
            get { return Strings.ReplaceAllTraceElementsCommand_Tooltip; }
        }

        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        private static readonly string[] BATCH_COMMAND = new string[] { "visual", "replacealltraceelement" };

        public void ExecuteBatch(string[] arguments)
        {
            // Arguments are ignored. An open editor is required, and it is saved before any object
            // below is read.
            VisualEditor toReplace = VisualCommandHelper.CurrentOpenVisualEditorWithinCompoundElementList;
            toReplace.Save(true);


            IElementConverter elementReplacer = APEnvironment.CreateElementConverterTraceToRuntimeTrace();

            // Every stub of type IVisualObject in the primary project is visited, and each object
            // is read only.
            List<IMetaObjectStub> allVisuList = APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(
                APEnvironment.Engine.Projects.PrimaryProject.Handle, typeof(IVisualObject));
            List<IUndoableAction> undoableActions = new List<IUndoableAction>();

            foreach (IMetaObjectStub stub in allVisuList)
            {
                IMetaObject metaobject = APEnvironment.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid);
                IVisualObject visu = (IVisualObject)metaobject.Object;

                IUndoableAction action = elementReplacer.ReplaceElements(metaobject, visu.VisualElemList);
                // Null actions are skipped, so objects without a result add nothing.
                if (null != action)
                {
                    undoableActions.Add(action);
                }
            }

            IUndoableAction[] allActions = null;
            // An empty list becomes null, so DoReplacements skips execution and reports that
            // nothing was replaced.
            if (0 < undoableActions.Count)
            {
                allActions = undoableActions.ToArray();
            }
            // All actions are performed through the open editor, including those for other visual
            // objects.
            DoReplacements(allActions, toReplace);
        }
    }
}
