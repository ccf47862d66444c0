using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TargetSettings;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
}
