using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmManager;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common
{
    /// <summary>
    /// Utilities for alarm instances (alarm group instances)
    /// </summary>
    static class AlarmInstanceUtilities
    {
        #region Methods
        /// <summary>
        /// Collect all alarm group instance object
        /// </summary>
        /// <param name="controller">controller of alarm manager (instances tree in it is used)</param>
        /// <returns></returns>
        internal static IAlarmGroupObject[] CollectAllAlarmGroupInstanceObject(AlarmManagerInstancesEditorController controller)
        {
            //Get all alarm group instance node and select them
            IMetaObject metaObject = controller.GetObjectToRead();

            // Only direct sub objects that are alarm groups are collected; nested objects are not
            // searched.
            List<IAlarmGroupObject> allAlarmGrp = new List<IAlarmGroupObject>();
            foreach (Guid subObjectGuid in metaObject.SubObjectGuids)
            {
                IMetaObjectStub subObjStub = APEnvironment.ObjectMgr.GetMetaObjectStub(controller.ProjectHandle, subObjectGuid);

                if (typeof(IAlarmGroupObject).IsAssignableFrom(subObjStub.ObjectType))
                {
                    IMetaObject subObject = APEnvironment.ObjectMgr.GetObjectToRead(controller.ProjectHandle, subObjectGuid);
                    allAlarmGrp.Add((IAlarmGroupObject)subObject.Object);
                }
            }
            return allAlarmGrp.ToArray();
        }

        /// <summary>
        /// Gets a string of all alarm group object in the alarm group instance object editor
        /// </summary>
        /// <returns></returns>
        internal static string[] GetAllAlarmGroupObject()
        {
            List<string> allAlarmGroup = new List<string>();
            // Returns an empty array when the alarm manager editor is not in front.
            AlarmManagerInstancesEditorController controller = GetAlarmManagerObjectEditorController();
            if (controller != null)
            {
                //Get all alarm group instance node and select them
                IAlarmGroupObject[] subObjectsIAlarmGroupObject = CollectAllAlarmGroupInstanceObject(controller);

                foreach (IAlarmGroupObject subObj in subObjectsIAlarmGroupObject)
                {
                    IMetaObject metaObject = ((IObject)subObj).MetaObject;
                    allAlarmGroup.Add(metaObject.Name);
                }
            }
            return allAlarmGroup.ToArray();
        }

        /// <summary>
        /// Unselect all selected node in a tree table view
        /// </summary>
        /// <param name="treeTableView"></param>
        /// <returns></returns>
        internal static bool UnselectAllNodeTreeTableView(TreeTableView treeTableView)
        {
            // Only top-level rows below the sentinel are unselected; child rows keep their
            // selection.
            for (int iRow = 0; iRow < treeTableView.Model.Sentinel.ChildCount; ++iRow)
            {
                 ITreeTableNode childNode = treeTableView.Model.Sentinel.GetChild(iRow);
                 if (childNode != null)
                 {
                     TreeTableViewNode viewNode = treeTableView.GetViewNode(childNode);
                     if (viewNode != null)
                     {
                         viewNode.Selected = false;
                     }
                 }
            }
            return true;
        }

        /// <summary>
        /// Gets a alarm manager object editor
        /// </summary>
        /// <returns></returns>
        internal static AlarmManagerInstancesEditorController GetAlarmManagerObjectEditorController()
        {
            AlarmManagerInstancesEditorController controller = null;
            if (APEnvironment.Engine.Frame != null && APEnvironment.Engine.Frame.EditorViewInFront != null &&
               APEnvironment.Engine.Frame.EditorViewInFront is AlarmConfigurationEditors.AlarmManager.AlarmManagerObjectEditorView)
            {
                controller = ((AlarmConfigurationEditors.AlarmManager.AlarmManagerObjectEditorView)APEnvironment.Engine.Frame.EditorViewInFront).GetInstancesController;
            }

            return controller;
        }

        /// <summary>
        /// Asks a <see cref="TreeTableView"/> to focus on a specific node and column,
        /// and to start editing the node at the given column.
        /// </summary>
        /// <param name="treeTableView">table</param>
        /// <param name="iRow">row</param>
        /// <param name="iCol">column</param>
        /// <param name="sPositionOffset">character position to set caret to,
        /// use blanket value ( bStartEditing==false ) if no relevant position available</param>
        /// <param name="iLength">number of characters to select,
        /// use blanket value ( bStartEditing==false ) if no relevant position available</param>
        /// <param name="bStartEditing">true to start editing</param>
        /// <returns>success</returns>
        internal static bool FocusCell(TreeTableView treeTableView, int iRow, int iCol, short sPositionOffset, int iLength, bool bStartEditing)
        {
            // A row out of range, or a null view, does nothing, yet true is still returned.
            if (treeTableView != null && 0 <= iRow && iRow < treeTableView.Model.Sentinel.ChildCount)
            {
                try
                {
                    // EndUpdate in the finally block keeps BeginUpdate balanced even if focusing
                    // throws.
                    treeTableView.BeginUpdate();

                    ITreeTableNode node = treeTableView.Model.Sentinel.GetChild(iRow);
                    if (node != null)
                    {
                        TreeTableViewNode viewNode = treeTableView.GetViewNode(node);
                        if (viewNode != null)
                        {
                            // add for multi select
                            UnselectAllNodeTreeTableView(treeTableView);
                            viewNode.Selected = true;
                            viewNode.Focus(iCol, true);

                            if (bStartEditing)
                            {
                                // The caret offset and the selection length are packed into one
                                // long value for SetEditPositionOffset.
                                long iLengthAndOffset = ControlPositionHelper.CombinePosition(sPositionOffset, iLength);
                                treeTableView.SetEditPositionOffset(viewNode, iCol, iLengthAndOffset, false);
                            }
                        }
                    }
                }
                finally
                {
                    treeTableView.EndUpdate();
                }
            }
            return true;
        }

        /// <summary>
        /// Get the qualified name of the alarm group template
        /// </summary>
        /// <param name="agto">alarm group template object</param>
        /// <param name="ai">alarm instance</param>
        /// <param name="projectHandle">Id of the project</param>
        /// <param name="appObject">Object guid of the application</param>
        /// <returns>Namespace of object. Empty string if path not available</returns>
        internal static string GetAlarmGroupTemplateQualifiedName(IAlarmGroupTemplateObject agto, IAlarmInstance ai, int projectHandle, Guid appObject)
        {
            if (ai != null)
            {
                // The template is used only while its project and object still exist, and
                // otherwise the stored template name is shown with the not-existing marker.
                if (agto != null && agto.MetaObject != null && APEnvironment.ObjectMgr.ExistsProject(agto.MetaObject.ProjectHandle)
                    && APEnvironment.ObjectMgr.ExistsObject(agto.MetaObject.ProjectHandle, agto.MetaObject.ObjectGuid))
                {
                    string agtoQualifiedName = agto.GetLibraryNameSpace(projectHandle, appObject);
                    if (string.IsNullOrWhiteSpace(agtoQualifiedName))
                    {
                        return agto.MetaObject.Name;
                    }
                    return agtoQualifiedName + "." + agto.MetaObject.Name;
                }
                return ai.AlarmGroupTemplateName + string.Format(" ({0})", Strings.NotExisting);
            }
            return Strings.NotExisting;
        }
        #endregion
    }
}
