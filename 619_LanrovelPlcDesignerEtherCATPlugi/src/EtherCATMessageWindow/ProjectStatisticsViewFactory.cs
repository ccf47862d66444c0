using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Commands;

namespace Lanrovel.PlcDesigner.EtherCAT.Plugin.EtherCATMessageWindow
{
    /// <summary>
    /// Class handling the creation of the EtherCAT messages view.
    /// </summary>
    [TypeGuid("{399125FA-0984-48c3-9491-EA79CF0F6CA1}")]
    public class ProjectStatisticsViewFactory : IViewFactory
    {
        /// <summary>
        /// create command defined through <see cref="IViewFactory"/>
        /// </summary>
        /// <returns>new instance of <see cref="ETCMsgWindow"/></returns>
        public IView Create()
        {
            // Each call returns a new window instance, so no state is shared between opened views.
            return new ETCMsgWindow();
        }

        /// <summary>
        /// get method defined through <see cref="IViewFactory"/>
        /// </summary>
        public string Description => Properties.Resources.ETCMessagesDescription;

        /// <summary>
        /// get method defined through <see cref="IViewFactory"/>
        /// </summary>
        public System.Drawing.Icon LargeIcon => SmallIcon;

        /// <summary>
        /// get method defined through <see cref="IViewFactory"/>
        /// </summary>
        public string Name => Properties.Resources.ETCMessages;

        /// <summary>
        /// get method defined through <see cref="IViewFactory"/>
        /// </summary>
        public System.Drawing.Icon SmallIcon
        {
            // Both icon properties resolve to this one resource, since LargeIcon returns
            // SmallIcon.
            get
            {
                // The factory type GUID above must stay equal to the GUID the command passes to
                // OpenView, or the command opens nothing.
                return Lanrovel.PlcDesigner.EtherCAT.Plugin.Properties.Resources.ETCMsgIcon;
            }
        }
    }
}
