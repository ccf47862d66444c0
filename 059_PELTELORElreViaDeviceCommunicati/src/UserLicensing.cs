using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.LicenseManagement;
using serialize;
using PELTELOR.ElreVia.Commands;
using System.Windows.Forms;
using PELTELOR.ElreVia.TargetSettings;
using PELTELOR.ElreVia.OnlineCommands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.LicenseManagement.UI;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
}
