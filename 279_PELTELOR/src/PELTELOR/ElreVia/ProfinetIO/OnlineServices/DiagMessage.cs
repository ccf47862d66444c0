/*
 * Carries one diagnosis-view entry: message and help text, extended text with its flag, a severity
 * and channel diagnosis data. It does this as internal fields that other code in the same assembly
 * sets and reads directly.
 */
using System.Windows.Forms;
using System.ComponentModel.Design;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineServices
{
    /// <summary>
    /// A message for the Diagnosis view
    /// </summary>
    class DiagMessage
    {
        internal string message;
        internal string help;
        internal bool hasExtDiag;
        internal string extMessage;
        internal string extHelp;
        internal DiagnosisSeverity severity;
        internal ChannelDiagnosisData channelDiag;
    }
}
