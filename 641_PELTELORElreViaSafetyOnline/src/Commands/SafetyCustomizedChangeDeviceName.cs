/*
 * Replaces the standard change-device-name command when the device selected in the front editor is
 * a safety device, and otherwise hands the work back to the original command. CreateBatchArguments
 * and ExecuteBatchSpecific each repeat the same safety-device check, so both calls take the same
 * branch for an unchanged selection. For a safety device, argument creation saves all editors and
 * yields no arguments. Execution then sets the node name on the safety online device only while it
 * is disconnected, and runs a command looked up by GUID. Failures are turned into error dialogs,
 * except for the one exception type that ends silently.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.DeviceIdentification;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.SafetyOnline.SK1;

namespace PELTELOR.ElreVia.SafetyOnline.Commands
{
    // Handler for changing the node name of a safety device
    [TypeGuid("{8847AADC-DB46-4fe8-810B-64E7A2909961}")]
    internal class SafetyCustomizedChangeDeviceName : AbstractSafetyCustomizedOnlineCommand, IIsTightCommandCustomization, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// GUID of the standard command this customization stands in for, handed to the framework
        /// through OriginalCommandGuid.
        /// </summary>
        private Guid _guidCommandChangeDeviceName = new Guid("{A101E9EA-181F-4f34-B417-59E36089BF09}");

        #region ICustomizedStandardCommand Members

        /// <summary>
        /// Builds the arguments later passed to ExecuteBatchSpecific. For a non-safety selection
        /// the original command builds them. For a safety device the result is an empty array,
        /// after the editors are saved with a prompt to the user.
        /// </summary>
        public override string[] CreateBatchArguments(bool bInvokedByContextMenu, IStandardCommand originalCommand)
        {
            string[] strTexts = null;
            IMetaObject moSelectedSafetyDeviceObject = null;

            // The out object is not used here; only the yes/no result picks the branch.
            if (CommHelper.CheckIfEditorInFrontSelectedDeviceIsSafetyDev(out moSelectedSafetyDeviceObject) == false)
            {
                strTexts = originalCommand.CreateBatchArguments();
            }
            else
            {
                // Save all editors, otherwise error message appears when activeSafetyApplicationchanges when changing active application
                ((IEngine)APEnvironment.Engine).EditorManager.SaveAllEditors(bPromptUser: true);
                // No name is collected here, so for safety devices execution sees zero arguments.
                strTexts = new string[0];
            }

            return strTexts;
        }

        #endregion

        #region IHasOriginalCommandGuid Members

        public override Guid OriginalCommandGuid
        {
            get { return this._guidCommandChangeDeviceName; }
        }

        #endregion

        #region AbstractCustomizedCommand Members

        /// <summary>
        /// Runs the rename. For a non-safety selection it only forwards the arguments to the
        /// original command. For a safety device, any exception thrown while renaming is caught
        /// below and reported, so nothing propagates to the caller.
        /// </summary>
        protected override void ExecuteBatchSpecific(string[] arguments, ICommand originalCommand)
        {
            IMetaObject moSelectedSafetyDeviceObject = null;
            string sFailMessage = string.Empty;

            if (CommHelper.CheckIfEditorInFrontSelectedDeviceIsSafetyDev(out moSelectedSafetyDeviceObject) == false)
            {
                originalCommand.ExecuteBatch(arguments);
            }
            else
            {
                try
                {
                    // Placeholder node name, used unless exactly one argument passes the character
                    // check. With the empty array built above for safety devices, Length is 0, so
                    // the placeholder is what SetNodeName receives.
                    string nodeName = "<DUMMY>";

                    if (arguments != null && arguments.Length == 1 &&
                        Helper.CheckTextForValidCharacters(arguments[0]))
                    {
                        nodeName = arguments[0];
                    }

                    // Looks the device up by the selected object's GUID. An exception from this
                    // lookup lands in the catch below and shows the generic rename-failed message.
                    SafetyOnlineDevice safetyOnlineDevice = CommHelper.GetSafetyOnlineDevice(moSelectedSafetyDeviceObject.ObjectGuid);
                    if (safetyOnlineDevice.IsConnected == false)
                    {
                        //! OnlineRequests.TryChangeNodeName() wird hier nicht benötigt, da wie beim PLC-Reset offline connected wird.
                        safetyOnlineDevice.SetNodeName(nodeName);
                        // cmdDevConnect is found by this GUID in the engine's command manager and
                        // run with no arguments right after the name is set.
                        Guid cmdDeviceGuid = new Guid("{A7B4ADCF-98FE-4f29-AACD-F23422CDE222}");

                        ICommand cmdDevConnect = ((IEngine)APEnvironment.Engine).CommandManager.GetCommand(cmdDeviceGuid);
                        // If no command is registered under the GUID, the name is still set but
                        // nothing further runs.
                        if (null != cmdDevConnect)
                        {
                            cmdDevConnect.ExecuteBatch(new string[0]);
                        }
                    }
                    else // Should not be connected
                    {
                        // A connected device is not renamed at all; the user only sees the
                        // aborted-operation error.
                        SosMessageService.ShowMessage(string.Empty, ResourcesSK1.FeedbackErrOnlineOperationAborted,
                                                "SafetyOnline_NotAllowed", Severity.Error, PromptChoice.OK, true);
                    }
                }
                catch (Exception ex)
                {
                    Debug.WriteLine(ex.Message + " " + ex.StackTrace);

                    // This exception ends execution with no dialog of its own.
                    if (ex is DeviceConnectFailedException)
                    {
                        return; // Fehlermeldung von DevCon reicht
                    }

                    // Generic message for every other failure, replaced below by the exception's
                    // own text when the device was not connected.
                    sFailMessage = ResourcesSK1.DialogConnectRenameFailed;

                    if (ex is DeviceNotConnectedException)
                    {
                        sFailMessage = ex.Message;
                    }

                    SosMessageService.ShowMessage(string.Empty, sFailMessage,
                        "SafetyOnline_RenameFailed", Severity.Error, PromptChoice.OK, true);
                }
            }
        }

        #endregion

        #region IHasAssociatedOnlineHelpTopic Members

        /// <summary>
        /// Help keyword is always the change-device-name keyword, whichever branch the command
        /// takes.
        /// </summary>
        public string GetOnlineHelpKeyword()
        {
            return Strings.CommandChangeDeviceNameKeyWord;
        }

        /// <summary>
        /// Gives the safety help topic only while a safety application is active; null otherwise.
        /// </summary>
        public string GetOnlineHelpUrl()
        {
            if (CommHelper.CheckIfSafetyAppIsActive() == true)
            {
                return OnlineHelpTopics.CMD_CHANGE_DEV_NAME_SIL3;
            }

            return null;
        }
        #endregion
    }
}
