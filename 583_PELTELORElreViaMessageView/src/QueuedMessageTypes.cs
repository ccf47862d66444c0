/*
 * Names the two kinds of queued message operation, adding and removing; because the enum is
 * internal, only code in this assembly can use it.
 */
using System.Diagnostics.CodeAnalysis;
using System.Timers;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Projects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.MessageView
{
	internal enum QueuedMessageTypes
	{
		Add,
		Remove,
	};
}
