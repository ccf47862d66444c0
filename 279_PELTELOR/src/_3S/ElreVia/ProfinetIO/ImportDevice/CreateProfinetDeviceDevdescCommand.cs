/*
 * Registers a command that opens the device import dialog modally over the main frame window.
 * Name, description and tooltip come from the Template resources, and the category comes from a
 * fixed GUID. The command is always enabled, is shown only outside context menus, has no icons,
 * and produces no batch arguments.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace _3S.ElreVia.ProfinetIO.ImportDevice
{
    [TypeGuid("{4E409D3D-0295-4C4B-88BB-6FC613B241BF}")]
    class CreateProfinetDeviceDevdescCommand : IStandardCommand
    {
        /// <summary>
        /// Static, so every instance reports the same Category.
        /// </summary>
        public static readonly System.Guid GUID_DEVICECMDCATEGORY = new System.Guid("61ACA6D6-F298-47be-972E-99601E7E9410");
                                                       
        #region IBatchCommand Members

        /// <summary>
        /// <copydoc cref="IBatchCommand.ExecuteBatch"/>
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            // The arguments are ignored; ShowDialog blocks until the dialog closes, and its result
            // is not used.
            ImportProfinetDeviceForm Form = new ImportProfinetDeviceForm();
            Form.ShowDialog(APEnvironment.FrameForm);
        }


        /// <summary>
        /// <copydoc cref="IBatchCommand.CreateBatchArguments"/>
        /// </summary>
        public string[] CreateBatchArguments()
        {
            // An empty array, consistent with ExecuteBatch ignoring its arguments.
            return new string[]{};
        }

        #endregion

        #region IUICommand Members

        /// <summary>
        /// <copydoc cref="IUICommand.Enabled"/>
        /// </summary>
        public bool Enabled
        {
            // No condition is checked, so the command is available at all times.
            get { return true; }
        }


        /// <summary>
        /// <copydoc cref="IUICommand.IsVisible"/>
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            // Example: for a context menu bContextMenu is true and the result is false; for other
            // menus it is true, because Enabled is always true.
            return !bContextMenu && Enabled;
        } 
        
        /// <summary>
        /// <copydoc cref="IUICommand.AddedToUI"/>
        /// </summary>
        public void AddedToUI()
        {            
        }

        /// <summary>
        /// <copydoc cref="IUICommand.RemovedFromUI"/>
        /// </summary>
        public void RemovedFromUI()
        {            
        }

        #endregion

        #region ICommand Members

        /// <summary>
        /// <copydoc cref="ICommand.Category"/>
        /// </summary>
        public Guid Category
        {
            get { return CreateProfinetDeviceDevdescCommand.GUID_DEVICECMDCATEGORY; }
        }

        /// <summary>
        /// <copydoc cref="ICommand.Name"/>
        /// </summary>
        public string Name
        {
            // The text comes from the Template resources, so it follows the resource culture.
            get { return Template.CommandName; }
        }
            
        /// <summary>
        /// <copydoc cref="ICommand.Description"/>
        /// </summary>
        public string Description
        {
            get { return Template.CommandDesc; }
        }        

        /// <summary>
        /// <copydoc cref="ICommand.ToolTipText"/>
        /// </summary>
        public string ToolTipText
        {
            get { return Template.CommandToolTip; }
        }
        
        /// <summary>
        /// <copydoc cref="ICommand.SmallIcon"/>
        /// </summary>
        public Icon SmallIcon
        {
            // Null means the command has no icon in either size.
            get { return null; }
        }
        
        /// <summary>
        /// <copydoc cref="ICommand.LargeIcon"/>
        /// </summary>
        public Icon LargeIcon
        {
            get { return null; }
        }

        /// <summary>
        /// <copydoc cref="ICommand.BatchCommand"/>
        /// </summary>
        public string[] BatchCommand
        {
            // Null means no batch command text is provided.
            get { return null; }
        }

        #endregion
    }
}
