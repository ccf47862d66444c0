/*
 * Turns the selected enumeration DUTs of the primary project into text-list enumerations.
 * ExecuteBatch accepts no arguments and hands the selected nodes to ConvertToTextListEnumeration.
 * For each enumeration node, that method gathers the project's local text lists, asks the user to
 * pick one in a dialog, and lets TextListEnumerationHelper replace the object, all inside one
 * compound undo action. Only after that action closes does ExecuteBatch raise a change
 * notification for each node that was actually converted.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DUTObject;

namespace PELTELOR.ElreVia.TextList
{
    /// <summary>
    /// Convert enumeration to a textlist-enumeration.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{592AD39B-097B-47F2-83E6-B59E8C590C3D}")]
    public class ConvertToTextListEnumerationCommand : PELTELOR.ElreVia.Core.Commands.IStandardCommand
    {
        /// <summary>
        /// Holds a stub for an object before and after conversion; both are set only by the
        /// constructor and exposed read-only.
        /// </summary>
        class ConvertedObjects
        {
            IMetaObjectStub _oldMos;
            IMetaObjectStub _newMos;

            public ConvertedObjects(IMetaObjectStub oldMos, IMetaObjectStub newMos)
            {
                _oldMos = oldMos;
                _newMos = newMos;
            }

            public IMetaObjectStub OldMos
            {
                get
                {
                    return _oldMos;
                }
            }

            public IMetaObjectStub NewMos
            {
                get
                {
                    return _newMos;
                }
            }
        }


        #region IBatchCommand Member

        /// <summary>
        /// Two-part batch path that identifies this command; BatchCommand returns this same static
        /// array.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "enum", "convert_to_text_list_enum" };

        /// <summary>
        /// The batch command.
        /// </summary>
        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }
        #endregion
        #region ICommand Member
        /// <summary>
        /// The text list command category.
        /// </summary>
        public Guid Category
        {
            get { return TextListCommandCategory.Guid; }
        }

        /// <summary>
        /// The description - in this case the same as the name.
        /// </summary>
        public string Description
        {
            get { return Name; }
        }

        /// <summary>
        /// Is the command active.
        /// </summary>
        public bool Enabled
        {
            // Depends only on a primary project existing, not on the selection; ExecuteBatch and
            // ConvertToTextListEnumeration both dereference PrimaryProject without a null check.
            get { return APEnvironment.Engine.Projects.PrimaryProject != null; }
        }

        /// <summary>
        /// The large icon.
        /// </summary>
        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        /// <summary>
        /// Name of the command.
        /// </summary>
        public string Name
        {
            get { return Strings.ConvertToTextListEnumeration_Name; }
        }

        /// <summary>
        /// The small icon.
        /// </summary>
        public Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.TextList.Resources.TextListEnumerationSmall.ico");
            }
        }

        /// <summary>
        /// The tooltip text - in this case the same as the name.
        /// </summary>
        public string ToolTipText
        {
            get { return Name; }
        }
        #endregion
        #region ICommand Member

        /// <summary>
        /// The command has been added to the UI.
        /// </summary>        
        public void AddedToUI()
        {
        }

        #endregion
        #region IBatchCommand Member

        /// <summary>
        /// No batch arguments used.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            return new string[] { };
        }

        /// <summary>
        /// Convert an enumeration into a textlist-enumeration.
        /// </summary>
        /// <param name="arguments">No arguments supported.</param>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
            {
                throw new System.ArgumentNullException("arguments");
            }

            // Only an empty array is accepted; the exception reports the count received against an
            // expected count of 0.
            if (arguments.Length != 0)
            {
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 0);
            }

            // Notifications are raised only once the whole compound action is closed, and only for
            // returned nodes, so skipped, cancelled or failed nodes are never notified.
            foreach (ISVNode node in ConvertToTextListEnumeration(APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes))
            {
                TextListObjectChangeNotifier.Singleton.RaiseEnumerationConvertedToTextListEnumeration(this, node.ProjectHandle, node.ObjectGuid);
            }
        }


        #endregion
        #region ICommand Member

        /// <summary>
        /// The command is visible if it's not a context menu or if the DUTtype is executable.
        /// </summary>
        /// <param name="bContextMenu">Whether the toolbar or the contextmenu is requested.</param>
        /// <returns>Whether the command should be shown.</returns>
        public bool IsVisible(bool bContextMenu)
        {
            // Visibility logic lives in the shared helper; AddTextList selects this command's
            // case, while the opposite conversion passes RemoveTextList.
            return TextListEnumerationHelper.IsVisible(bContextMenu, UpdateType.AddTextList);
        }

        #endregion
        #region ICommand Member

        /// <summary>
        /// The commmand has been removed from the UI.
        /// </summary>
        public void RemovedFromUI()
        {
        }

        #endregion

        private IEnumerable<ISVNode> ConvertToTextListEnumeration(ISVNode[] selectedNodes)
        {
            // Collects only nodes whose conversion finished without an exception.
            List<ISVNode> convertedEnums = new List<ISVNode>();
            // Uses the primary project's undo manager, although each object is addressed through
            // its own stub's ProjectHandle.
            IUndoManager undoMgr = APEnvironment.ObjectMgr.GetUndoManager(APEnvironment.Engine.Projects.PrimaryProject.Handle);
            {
                try
                {
                    // Groups every conversion in this run under one compound action, so a single
                    // undo reverts the whole batch; the finally block closes it even if an
                    // exception escapes the loop.
                    undoMgr.BeginCompoundAction(Strings.ConvertToTextListEnumeration_Name);

                    foreach (ISVNode node in selectedNodes)
                    {
                        IMetaObjectStub selectedMos = node.GetMetaObjectStub();

                        // The stub's type is checked before the object is loaded, so non-DUT nodes
                        // are skipped cheaply; IsEnum then drops DUTs that are not enumerations.
                        if (typeof(IDUTObject).IsAssignableFrom(selectedMos.ObjectType))
                        {
                            IDUTObject dutObject = APEnvironment.ObjectMgr.GetObjectToRead(selectedMos.ProjectHandle, selectedMos.ObjectGuid).Object as IDUTObject;
                            if (dutObject != null)
                            {
                                if (TextListEnumerationHelper.IsEnum(dutObject))
                                {
                                    //replace DUT(enum) with textlist enum
                                    try
                                    {
                                        // Maps names to stubs of text-list objects in the same
                                        // project, excluding global text lists.
                                        Dictionary<string, IMetaObjectStub> existingTextLists = new Dictionary<string, IMetaObjectStub>();
                                        foreach (Guid objectId in APEnvironment.ObjectMgr.GetAllObjects(selectedMos.ProjectHandle))
                                        {
                                            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(selectedMos.ProjectHandle, objectId);
                                            if (mos != null && typeof(ITextListObject).IsAssignableFrom(mos.ObjectType) && !typeof(IGlobalTextListObject).IsAssignableFrom(mos.ObjectType))
                                            {
                                                // Dictionary.Add throws on a repeated name; the
                                                // catch below then swallows it and this node is left
                                                // unconverted.
                                                existingTextLists.Add(mos.Name, mos);
                                            }
                                        }

                                        // One dialog is shown per enumeration node, so selecting
                                        // three enums can open it three times; the using block
                                        // disposes each one.
                                        using (AddTextListToEnumDialog addTextListDlg = new AddTextListToEnumDialog(selectedMos.Name, existingTextLists))
                                        {
                                            // This fixed GUID is the key under which the dialog's
                                            // size and position are restored and saved.
                                            Guid dlgGuid = new Guid("{03FC4F46-F3BD-4911-BF1C-533E457731C1}");
                                            DialogHelper.RestoreStateWithPosition(addTextListDlg, dlgGuid);

                                            if (addTextListDlg.ShowDialog() == DialogResult.OK)
                                            {
                                                // State is saved only on OK; on cancel the node is
                                                // neither converted nor returned.
                                                DialogHelper.StoreState(addTextListDlg, dlgGuid);

                                                // Passing the old stub's name and index lets the
                                                // replacement keep them, together with the text list
                                                // the user chose.
                                                TextListEnumerationHelper.ConvertToTextListEnumeration(dutObject, selectedMos.ProjectHandle, selectedMos.ObjectGuid, selectedMos.Name, selectedMos.Index, addTextListDlg.SelectedTextList);
                                                // Reached only if the helper returned normally; any
                                                // exception in this block is caught and discarded so
                                                // the remaining nodes are still processed.
                                                convertedEnums.Add(node);
                                            }
                                        }
                                    }
                                    catch
                                    {
                                        //maybe IEC-Check not working
                                    }
                                }
                            }
                        }
                    }
                }
                finally
                {
                    // Must run even when a conversion throws, otherwise the compound action would
                    // stay open.
                    undoMgr.EndCompoundAction();
                }
            }

            // Empty when nothing in the selection was converted, which leaves ExecuteBatch's loop
            // with nothing to notify.
            return convertedEnums;
        }

    }
}
