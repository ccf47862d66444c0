using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using Properties = Lanrovel.PlcDesigner.EtherCAT.Plugin.Properties;

namespace Lanrovel.PlcDesigner.EtherCAT.Plugin.EtherCATMessageWindow
{
    /// <summary>
    /// ICommand used to create an view of type ProjectStatisticsViewFactory. 
    /// </summary>
    [TypeGuid("{96D8BD62-753B-44f4-BFE7-815406848E53}")]
    public class ViewEtherCATMessageWindowCommand : IStandardCommand
    {
        /// <summary>
        /// Batch keyword path; the view has no parameters, so CreateBatchArguments returns an empty
        /// array and ExecuteBatch rejects any argument.
        /// </summary>
        readonly static string[] BATCH_COMMAND = new string[] { "view", "EtherCAT messages window" };

        readonly static Guid GUID_VIEWCOMMANDCATEGORY = new Guid("{7550CC92-8A35-4635-A6A8-7B1882215928}");

        /// <summary>
        /// Must match the TypeGuid attribute on ProjectStatisticsViewFactory; OpenView locates the
        /// factory by this value.
        /// </summary>
        readonly static Guid GUID_ETHERCATMESSAGEFACTORY = new Guid("{399125FA-0984-48c3-9491-EA79CF0F6CA1}");

        /// <summary>
        /// method defined through <see cref="IBatchCommand"/>
        /// </summary>
        /// <returns></returns>
        public string[] CreateBatchArguments()
        {
            return new string[] { };
        }

        /// <summary>
        /// method defined through <see cref="ICommand"/>
        /// </summary>
        public void AddedToUI()
        {

        }

        /// <summary>
        /// get-method defined through <see cref="IBatchCommand"/>
        /// </summary>
        public string[] BatchCommand => BATCH_COMMAND;

        /// <summary>
        /// get-method defined through <see cref="ICommand"/>
        /// </summary>
        public Guid Category => GUID_VIEWCOMMANDCATEGORY;

        /// <summary>
        /// get-method defined through <see cref="ICommand"/>
        /// </summary>
        public string Description => Properties.Resources.ETCMessagesDescription;

        /// <summary>
        /// get-method defined through <see cref="ICommand"/>
        /// </summary>
        public bool Enabled => true;

        /// <summary>
        /// method defined through <see cref="IBatchCommand"/>
        /// </summary>
        /// <param name="arguments"></param>
        public void ExecuteBatch(string[] arguments)
        {
            // Checks run in order: null array, then argument count, then whether a UI frame
            // exists.
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }
            // Any argument fails here, for example one argument reports 1 given where 0 are
            // allowed.
            if (arguments.Length != 0)
            {
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
            }
            // Without a frame there is no window to open into, so the command fails as
            // interactive-only instead of dereferencing null.
            if (APEnvironment.Engine.Frame == null)
            {
                throw new BatchInteractiveException(BatchCommand);
            }
            APEnvironment.Engine.Frame.OpenView(GUID_ETHERCATMESSAGEFACTORY, null);
        }

        /// <summary>
        /// method defined through <see cref="ICommand"/>
        /// </summary>
        /// <param name="bContextMenu"></param>
        /// <returns></returns>
        public bool IsVisible(bool bContextMenu)
        {
            // Shown in the menu only, never in context menus.
            return !bContextMenu;
        }

        /// <summary>
        /// get-method defined through <see cref="ICommand"/>
        /// </summary>
        public System.Drawing.Icon LargeIcon => SmallIcon;

        /// <summary>
        /// get-method defined through <see cref="ICommand"/>
        /// </summary>
        public string Name => Properties.Resources.ETCMessages;

        /// <summary>
        /// method defined through <see cref="ICommand"/>
        /// </summary>
        public void RemovedFromUI()
        {
        }

        /// <summary>
        /// get-method defined through <see cref="ICommand"/>
        /// </summary>
        public System.Drawing.Icon SmallIcon
        {
            get
            {
                return Properties.Resources.ETCMsgIcon;
            }
        }

        /// <summary>
        /// get-method defined through <see cref="ICommand"/>
        /// </summary>
        public string ToolTipText => Name;
    }
}
