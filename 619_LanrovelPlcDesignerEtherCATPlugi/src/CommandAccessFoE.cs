/*
 * Opens the FoE transfer dialog for an EtherCAT master and carries out the file writes and reads
 * it asks for. Execute checks that the linker is online. It resolves the device model provider
 * from the selected project object once and keeps it, then fetches the model service and shows a
 * CommandAccessFoEForm bound to this command. The form later calls Download or Upload, which take
 * the online master from the stored model service, so Execute must have run to completion first.
 * Each outcome is posted to the message task bar.
 */
using Lanrovel.PlcDesigner.EtherCAT.Contracts;
using Lanrovel.PlcDesigner.EtherCAT.Controller;
using Lanrovel.PlcDesigner.EtherCAT.Plugin.Commands;
using Lanrovel.PlcDesigner.ModelService.Contract;
using Lanrovel.PlcDesigner.UI.Dialog.Messages;
using Lanrovel.PlcDesigner.UI.TaskBars.Contract;
using System;
using System.Windows.Forms;

namespace Lanrovel.PlcDesigner.EtherCAT.Plugin
{
    class CommandAccessFoE : AbstractCommand
    {
        public override void Execute()
        {
            IMessageService msgSrv = m_serviceProvider.GetMessageService();
            ITaskBar msgBar = m_serviceProvider.GetTaskBarService().GetTaskBarByName(PlcDesigner.UI.TaskBars.MessageTaskBar.Name);

            // Transfers need a live connection, so offline use only posts an info message and
            // stops before any dialog opens.
            if (!m_serviceProvider.GetLinker().IsOnline())
            {
                msgSrv.AddMessage("Command only possible in online mode", msgBar, MessageType.Info);
                return;
            }

            // The provider is kept in the field once found, so later runs skip the project-tree
            // selection entirely.
            if (m_serviceDeviceModelProvider == null)
            {
                // EtherCAT Mastergerät im Projektbaum auswählen
                ISelectionProvider selectionProvider = m_serviceProvider.GetWorkingProjectSelectionProvider();
                if (selectionProvider == null)
                {
                    msgSrv.AddMessage("WorkingProjectSelectionProvider not found", msgBar, MessageType.Info);
                    return;
                }
                else
                {

                    // A null selection or any object that is not an IDeviceModel fails this
                    // pattern test and ends the command.
                    if (!(selectionProvider.GetSelectedObject() is IDeviceModel deviceModel))
                    {
                        msgSrv.AddMessage("No EtherCAT Master selected", msgBar, MessageType.Info);
                        return;
                    }

                    m_serviceDeviceModelProvider = deviceModel.GetDeviceModelProvider();
                    if (m_serviceDeviceModelProvider == null)
                    {
                        msgSrv.AddMessage("DeviceModelProvider not found", msgBar, MessageType.Info);
                        return;
                    }
                }
            }

            try
            {
                // Fetched again on every run; any exception is shown in a dialog and the form is
                // not opened.
                m_serviceModelService = m_serviceDeviceModelProvider.GetModelService(typeof(IModelService));
            }
            catch (Exception e)
            {
                PlcDesigner.UI.Dialog.DialogManager.ShowExceptionDialog(e);
                return;
            }

            IOnlineEtherCATMaster master = (IOnlineEtherCATMaster)m_serviceModelService.GetTopLevelInstance();

            CommandAccessFoEForm frm = new CommandAccessFoEForm();
            // Init must precede Show so the form's Download and Upload buttons have a command to
            // call back into.
            frm.Init(this);
            frm.Show();
        }

        public void Download(uint slaveAddress, string slaveFile, string hostFile, uint password, uint timeout, uint maxFileSize)
        {
            IMessageService msgSrv = m_serviceProvider.GetMessageService();
            ITaskBar msgBar = m_serviceProvider.GetTaskBarService().GetTaskBarByName(PlcDesigner.UI.TaskBars.MessageTaskBar.Name);

            IOnlineEtherCATMaster master = (IOnlineEtherCATMaster)m_serviceModelService.GetTopLevelInstance();

            // The write object carries all transfer settings; Perform reports success as a bool,
            // and its Message text is appended to the task-bar entry in both outcomes.
            IOnlineEtherCATWriteFile write = master.CreateWriteFile(slaveAddress, slaveFile, hostFile, password, timeout, maxFileSize);
            if (!write.Perform())
            {
                msgSrv.AddMessage("Write File to Slave failed: " + write.Message, msgBar, MessageType.Error);
                return;
            }

            msgSrv.AddMessage("Write File to Slave finished: " + write.Message, msgBar, MessageType.Info);
        }

        public void Upload(uint slaveAddress, string slaveFile, string hostFile, uint password, uint timeout, uint maxFileSize)
        {
            IMessageService msgSrv = m_serviceProvider.GetMessageService();
            ITaskBar msgBar = m_serviceProvider.GetTaskBarService().GetTaskBarByName(PlcDesigner.UI.TaskBars.MessageTaskBar.Name);

            IOnlineEtherCATMaster master = (IOnlineEtherCATMaster)m_serviceModelService.GetTopLevelInstance();

            // Mirrors Download in the opposite direction, using a read object built from the same
            // six settings.
            IOnlineEtherCATReadFile read = master.CreateReadFile(slaveAddress, slaveFile, hostFile, password, timeout, maxFileSize);
            if (!read.Perform())
            {
                msgSrv.AddMessage("Read File from Slave failed: " + read.Message, msgBar, MessageType.Error);
                return;
            }

            msgSrv.AddMessage("Read File from Slave finished: " + read.Message, msgBar, MessageType.Info);
        }

        /// <summary>
        /// The id is not used; each call yields a fresh instance whose provider and model service
        /// are still unset.
        /// </summary>
        public override AbstractCommand CreateCommand(long id)
        {
            var command = new CommandAccessFoE();
            return command;
        }
    }
}
