/*
 * An injection value that reads the current frame's form wrapper from SystemInstances on each
 * access. Prepare does nothing, so no context setup is needed.
 */
using ELREVIA.ComponentModelWin.LegacyHacks;
using PELTELOR.ElreVia.Core.ComponentModel.Internal;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Views;

namespace ELREVIA.ComponentModelWin.InjectionValue
{
	class WinFormWrapperProxy : IWinFormWrapperProxy, IInjectionValue
	{
		public IWinFormWrapper FrameForm { get { return SystemInstances.FrameForm; } }

		public void Prepare(IComponentModelContext context) { }
	}
}
