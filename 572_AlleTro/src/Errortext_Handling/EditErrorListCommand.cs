/*
 * Context-menu command that edits the error or alarm list of a selected DUT. Enabled and IsVisible
 * show it only when a primary project has the command active, the active application is not
 * online, and the selection passes IsValidPosition. ExecuteBatch loads the DUT into a DUTWrapper,
 * shows EditErrorListDialog, and on OK writes the wrapper's generated declaration back into the
 * DUT. It does this through GetObjectToModify followed by SetObject.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.Utilities.Dialogs;

namespace AlleTro.Errortext_Handling
{
    /// <summary>
    /// The GUID under which the environment identifies this command type.
    /// </summary>
    [TypeGuid("{F10900FC-79EB-41B4-9A61-9701D0D1DB37}")]
    public class EditErrorListCommand : IStandardCommand
    {
        #region IStandardCommand Members

        public string[] CreateBatchArguments()
        {
            return new string[] { };
        }

        public void AddedToUI()
        {
        }

        public string[] BatchCommand
        {
            get { return new string[] { }; }
        }

        public Guid Category
        {
            get { return AlleTroCategory.Guid; }
        }

        public string Description
        {
            get { return AlleTro.Properties.Resources.DescriptionEditErrorList; }
        }

        /// <summary>
        /// Evaluated each time it is read. It returns false without a primary project, when the
        /// command is inactive for that project, when the active application is online, or when
        /// nothing is selected.
        /// </summary>
        public bool Enabled
        {
            get
            {
                
                if (APEnvironment.Engine.Projects.PrimaryProject == null)
                    return false;

                if (!AlleTroHelper.IsCommandActive(APEnvironment.Engine.Projects.PrimaryProject.Handle)
                    || AlleTroHelper.IsActiveApplicationOnline())
                {
                    return false;
                }

                var mo = AlleTroHelper.GetSelectedObject();
                if (mo == null)
                    return false;
                else
                    return  IsValidPosition(mo);  
            }
        }

        /// <summary>
        /// The arguments are ignored, and the selection is read again here instead of being taken
        /// from the batch arguments.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            EditErrorListDialog dialog = new EditErrorListDialog();
            var mo = AlleTroHelper.GetSelectedObject();
            if (IsValidPosition(mo))
            {
                IMetaObjectStub moMachineModule = AlleTroHelper.GetMachineModule(mo);
                DUTWrapper wrapper = new DUTWrapper(mo.ProjectHandle, mo.ObjectGuid, mo.Name, moMachineModule.Name);
                // Init runs before Parse, so whatever the dialog attaches to the wrapper during
                // Init is in place when Parse raises RaiseAddErrorLine for each entry.
                dialog.Init(wrapper);
                wrapper.Parse();
            }
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // The text comes from the dialog's wrapper, so edits made in the dialog through
                // AddErrorMessage or RemoveErrorMessage are included.
                string stImpl = dialog.DUTWrapper.GetImplementation();
                IMetaObject meta = null;
                try
                {
                    meta = APEnvironment.ObjectMgr.GetObjectToModify(mo.ProjectHandle, mo.ObjectGuid);
                    IDUTObject dut = meta.Object as IDUTObject;
                    ITextVarDeclObject impl = dut.Interface as ITextVarDeclObject;
                    impl.TextDocument.Text = stImpl;
                }
                finally
                {
                    if (meta != null && meta.IsToModify)
                        APEnvironment.ObjectMgr.SetObject(meta, true, null);
                }
            }
        }

        /// <summary>
        /// The command appears only in context menus, and only while Enabled is true and a frame
        /// exists.
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            var mo = AlleTroHelper.GetSelectedObject();
            if (APEnvironment.Engine.Frame == null)
                return false;

            return (bContextMenu && Enabled);
        }

        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public string Name
        {
            get
            {

                IMetaObjectStub mo = AlleTroHelper.GetSelectedObject();
                if (mo == null)
                    return string.Empty;

                // A name containing PACKML_POSTFIX gets the alarm-list label, and any other name
                // gets the error-list label.
                if (mo.Name.Contains(RefactoringConstants.PACKML_POSTFIX))
                    return AlleTro.Properties.Resources.EditAlarmListName;
                else
                    return AlleTro.Properties.Resources.EditErrorListName;
            }
        }

        public void RemovedFromUI()
        {
        }

        public Icon SmallIcon
        {
            get { return null; }
        }

        public string ToolTipText
        {
            get { return Description; }
        }

        #endregion

        /// <summary>
        /// Throws for a null stub. It returns true only when the node from GetSVNode has a name
        /// starting with ERRORLIST_STRUCTURE_PREFIX and the object type is a DUT.
        /// </summary>
        private bool IsValidPosition(IMetaObjectStub mos)
        {
            if (mos == null) 
                throw new ArgumentNullException("mos == null");

            var xe = AlleTroHelper.GetSVNode(mos.ObjectGuid, mos.ProjectHandle);

            if (xe.Name.StartsWith(RefactoringConstants.ERRORLIST_STRUCTURE_PREFIX)
                && typeof(IDUTObject).IsAssignableFrom(mos.ObjectType))
            {
                return true;
            }
            else
                return false;
        }
    }
}
