/*
 * Configures the appearance of the trend selected in the open visual editor by building an
 * appearance-settings dialog over that trend's trace packet. The base command gets the element
 * through GetVisualElemToConfigure and its packet container, then asks CreateConfigurationDialog
 * for the dialog it shows. This class supplies the element lookup, name, icon and dialog setup.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.VisualEditor.Wizards.Trace;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.Trend
{
    [Core.Components.TypeGuid("{7CF1ACCE-5A50-479B-8C25-8C1E2E1088FA}")]
    [Core.OnlineHelp.AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_cmd_trend_configure_appearance_settings.htm")]
    public sealed class TrendAppearanceConfigCommand : CmpTraceMgrUsingElementConfigCommand
    {
        /// <summary>
        /// Fixed batch command path; the same array instance is returned on every BatchCommand
        /// read.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "visual", "trendconfig" };

        #region ICommand Members

        public override string[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }

        #endregion

        #region IStandardCommand Member

        public override Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.AppearanceSettingsSmall.ico");
            }
        }

        #endregion

        #region Abstracts
        /// <summary>
        /// Returns whatever the editor reports as the selected trend; the trend id from the out
        /// parameter is discarded.
        /// </summary>
        protected override IVisualElem8 GetVisualElemToConfigure(VisualEditor editor) {
            int nIdSelectedTrend = 0;
            return editor.GetCurrentlySelectedTrend(out nIdSelectedTrend);
        }
        #endregion

        #region Overrides

        public override string Name
        {
            get
            {
                return Strings.TrendConfigAppearance_Name;
            }
        }

        protected override IConfigurationDialog CreateConfigurationDialog(
            IMetaObject moVisu,
            int nProjectHandle,
            IVisualElem8 selectedElementToConfigure,
            ITraceMgrPacketContainer traceMgrPacketContainer)
        {
            ITraceAppearanceSettingsDialog dialog = APEnvironment.CreateAppearanceSettingsDialog();

            ITraceMgrPacket packet = traceMgrPacketContainer.Packet;

            // BGN (0004334): prevent dialog from modifying the input packet object
            ITraceMgrPacket4 packet4 = packet as ITraceMgrPacket4;
            // The copy is made only when the packet supports deep copies and the dialog implements
            // IConfigurationDialog2; in every other case the dialog is initialised with the
            // container's own packet.
            if (packet4 != null && dialog is IConfigurationDialog2)
            {
                packet = packet4.GetDeepCopy(packet);
            }
            // END (0004334)

            ulong? packetConstantId = null;
            // No constant packet id is supplied, so both Initialize overloads receive null. The
            // newer dialog interface also receives the selected element, while older dialogs get
            // the same arguments without it. Both are tagged as trend recording consumers.
            if (dialog is ITraceAppearanceSettingsDialog2)
            {
                ((ITraceAppearanceSettingsDialog2)dialog).Initialize(packet,
                    packetConstantId,
                    nProjectHandle,
                    moVisu.ObjectGuid,
                    ETraceMgrPacketConsumer.TrendRecording,
                    selectedElementToConfigure);
            }
            else
            {
                dialog.Initialize(packet,
                    packetConstantId,
                    nProjectHandle,
                    moVisu.ObjectGuid,
                    ETraceMgrPacketConsumer.TrendRecording);
            }

            return dialog;
        }

        #endregion
    }
} //namespace PELTELOR.ElreVia.VisualEditor.Wizards.Trend
