using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineStatus
{
    /// <summary>
    /// A row of a submodule's channel diagnosis in the status page: the message text with the icon of its severity,
    /// or a help text under it without an icon.
    /// </summary>
    class ChannelDiagNode : DiagNodeBase
    {
        internal enum Type
        {
            ErrorText,
            ErrorHelp
        }

        internal Type MessageType { get; set; }
        internal string MessageText { get; set; }
        internal DiagnosisSeverity Severity { get; set; }

        public override object GetValue(int nColumnIndex)
        {
            if (nColumnIndex != 0)
                return string.Empty;
            if (MessageType == Type.ErrorHelp)
                return MessageText ?? string.Empty;
            return new IconLabelTreeTableViewCellData(SeverityIcon(Severity).ToBitmap(), MessageText ?? string.Empty);
        }

        /// <summary>Fault: error icon; maintenance required or demanded: warning icon; else the info icon.</summary>
        internal static Icon SeverityIcon(DiagnosisSeverity severity)
        {
            switch (severity)
            {
                case DiagnosisSeverity.Fault:
                    return DiagRes.eventlogError;
                case DiagnosisSeverity.MaintenanceRequired:
                case DiagnosisSeverity.MaintenanceDemanded:
                    return DiagRes.eventlogWarn;
                default:
                    return DiagRes.eventlogInfo;
            }
        }
    }

    /// <summary>
    /// The state of a submodule that needs attention (SubmoduleNode.CheckNeedStatus), shown under the submodule: with
    /// the format indicator its ident info and AR info, else its detail.
    /// </summary>
    class SubmoduleStatusNode : DiagNodeBase
    {
        private readonly string state;
        private readonly Icon icon;

        internal SubmoduleStatusNode(SubmoduleState submoduleState, bool hasDiagnosis)
        {
            bool error;
            if (submoduleState.FormatIndicator)
            {
                string ident = submoduleState.IdentInfo.ToString();
                state = submoduleState.ARInfo == SubmoduleState.ARInfos.Own ? ident : ident + ", " + submoduleState.ARInfo;
                if (submoduleState.TakeoverNotAllowed)
                    state += ", takeover not allowed";
                error = submoduleState.IdentInfo == SubmoduleState.IdentInfos.Wrong || submoduleState.IdentInfo == SubmoduleState.IdentInfos.NoSubmodule;
            }
            else
            {
                state = submoduleState.Detail.ToString();
                error = submoduleState.Detail == SubmoduleState.Details.No_submodule || submoduleState.Detail == SubmoduleState.Details.Wrong_submodule;
            }
            icon = error ? DiagRes.eventlogError : hasDiagnosis ? DiagRes.eventlogWarn : DiagRes.eventlogInfo;
        }

        public override object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == 0)
                return new IconLabelTreeTableViewCellData(icon.ToBitmap(), "Submodule-State: " + state);
            return string.Empty;
        }
    }
}
