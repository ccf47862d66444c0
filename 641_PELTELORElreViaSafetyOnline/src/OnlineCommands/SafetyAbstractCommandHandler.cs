using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.SafetyOnline.OnlineApplication;
using PELTELOR.ElreVia.SafetyOnline.OnlineDevice;
using PELTELOR.ElreVia.SafetyOnline.SK1;
using PELTELOR.ElreVia.TargetSettings;

namespace PELTELOR.ElreVia.SafetyOnline.OnlineCommands
{
    /// <summary>
    /// Guid for the CommandCategory "Online" for safety PLCs
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{6CD8CFBE-5CB7-4bfd-9A4F-ADCE6D978E84}")]
    public class SafetyOnlineCommandCategory : ICommandCategory
    {
        /// <summary>
        /// Text displayed on the UI for the command category
        /// </summary>
        public string Text { get { return "Safety Online"; } }

        /// <summary>
        /// Description of the command category displayed on the UI as a tooltip, if the user chooses the menu item
        /// </summary>
        public string Description { get { return "Online commands on a safety PLC"; } }

        /// <summary>
        /// Guid of the command category
        /// </summary>
        public static System.Guid Guid
        {
            // The guid comes from this class's own TypeGuid attribute, so the attribute and this
            // value cannot drift apart; without the attribute the [0] index throws.
            get { return ((TypeGuidAttribute)typeof(SafetyOnlineCommandCategory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; }
        }
    }

    /// <summary>
    /// an abstract base class for all safety PLCs online actions
    /// </summary>
    public abstract class AbstractSafetyOnlineCommand
    {
        /// <summary>
        /// Online commands are assigned to a commanform/ UI element
        /// </summary>
        public System.Guid Category
        {
            get { return SafetyOnlineCommandCategory.Guid; }
        }

        /// <summary>
        /// Large icon of the command, none by default
        /// </summary>
        public virtual System.Drawing.Icon LargeIcon
        {
            get { return null; }
        }

        /// <summary>
        /// Small icon of the command, none by default
        /// </summary>
        public virtual System.Drawing.Icon SmallIcon
        {
            get { return null; }
        }

        /// <summary>
        /// this command is loaded while loading the plugin and added in UI
        /// </summary>
        public virtual void AddedToUI()
        {
            // The SOS helper is set up when the command is added to the UI, so it is ready before
            // any command runs.
            CommHelper.InitializeSosHelper();
        }

        /// <summary>
        /// Whenever the plugin is closed, this commmands (online action) is removed from UI
        /// </summary>
        public virtual void RemovedFromUI()
        {
        }

        /// <summary>
        /// Computes the batch arguments for this command when I am current target
        /// </summary>
        /// <returns>Batch arguments (e.g. guid of a SafetyOnlineDevice) to be passed to ExecuteBatch</returns>
        public virtual string[] CreateBatchArguments()
        {
            return new string[0];
        }

        /// <summary>
        /// The command is visible in the main menu if it is a main menu command and in the context menu if it is a context menu command
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            // By default a command shows only in the context menu, since IsMainMenuCommand is
            // false and IsContextMenuCommand is true.
            return (!bContextMenu && IsMainMenuCommand) || (bContextMenu && IsContextMenuCommand);
        }

        /// <summary>
        /// Derived commands may be available as main menu entries.
        /// </summary>
        /// <value><c>true</c> if this command might be a main menu entry; otherwise, <c>false</c>.</value>
        protected virtual bool IsMainMenuCommand
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Derived commands may be available as context menu entries.
        /// </summary>
        /// <value><c>true</c> if this command might be a context menu entry; otherwise, <c>false</c>.</value>
        protected virtual bool IsContextMenuCommand
        {
            get
            {
                return true;
            }
        }
    }

    /// <summary>
    /// An abstract base class for all safety PLCs online actions, which don't need/request a device select.
    /// These commands connect and use the device in the safety device user interface.
    /// </summary>
    public abstract class AbstractSafetyOnlineAutoConnectCommand : AbstractSafetyOnlineCommand
    {
        /// <summary>
        /// Used to initialize base class
        /// </summary>
        private readonly string[] _batchCommand;

        /// <summary>
        /// Initial value set to empty guid. Is set within command batch execution
        /// </summary>
        private Guid _safetyOnlineDeviceGuid = Guid.Empty;

        /// <summary>
        /// The batch command is only kept for the batch argument exceptions and the BatchCommand
        /// property.
        /// </summary>
        public AbstractSafetyOnlineAutoConnectCommand(string[] batchCommand)
        {
            _batchCommand = batchCommand;
        }

        /// <summary>
        /// Compute batch arguments for this command.
        /// In a batch script this command would look like:
        ///     Command.<i>command-name</i> &lt;"Safety-Device-Guid">
        ///     
        /// Parameters can be received by ExecuteBatch
        /// </summary>
        public override string[] CreateBatchArguments()
        {
            SafetyOnlineDevice onlineDevice = CommHelper.OptDeviceInFrontEditor();
            // If no safety device is open in the front editor, no arguments are made and the
            // device guid stays Guid.Empty.
            return (null != onlineDevice && onlineDevice.DeviceObjectGuid != Guid.Empty)
                       ? new string[1] { onlineDevice.DeviceObjectGuid.ToString() }
                       : new string[0];
        }

        /// <summary>
        /// Batch command, used to read parameters of a batchscript command
        /// <c>new string[1] {guid}</c> where guid is the guid of the generic device
        /// </summary>
        /// <exception cref="T:ArgumentNullException">Argument array is null</exception>
        /// <exception cref="T:BatchTooFewArgumentsException">Received to few batch arguments, too few datas for command are available</exception>
        /// <exception cref="T:BatchTooManyArgumentsException">Received to many arguments, too much datas for command.</exception>
        public virtual void ExecuteBatch(string[] arguments)
        {
            if (null == arguments)
            {
                throw new System.ArgumentNullException("arguments");
            }
            // Zero or one argument is accepted; with zero arguments the device guid is reset to
            // Guid.Empty.
            if (arguments.Length > 1)
            {
                throw new BatchTooManyArgumentsException(_batchCommand, arguments.Length, 0);
            }
            if (arguments.Length < 0)
            {
                throw new BatchTooFewArgumentsException(_batchCommand, arguments.Length, 0);
            }
            if (1 == arguments.Length)
            {
                // The Guid constructor throws FormatException when the argument is not a valid
                // guid, and the stored guid is then not changed.
                _safetyOnlineDeviceGuid = new Guid(arguments[0]);
            }
            else
            {
                _safetyOnlineDeviceGuid = Guid.Empty;
            }
        }

        /// <summary>
        /// Returns the returned guid of the device which can be used in a cmd start.
        /// </summary>
        /// <value>Guid of the generic device, must have been received in ExecuteBatch method</value>
        protected Guid SafetyOnlineDeviceGuid
        {
            // Guid.Empty means no device was passed in the batch arguments.
            get { return _safetyOnlineDeviceGuid; }
        }

        /// <summary>
        /// Batch command. The raw arguments passed to the batch engine.
        /// </summary>
        public string[] BatchCommand
        {
            get { return _batchCommand; }
        }
    }
}
