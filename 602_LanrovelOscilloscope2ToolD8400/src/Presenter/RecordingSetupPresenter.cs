/*
 * Acts as this tool's settings presenter; its three methods are empty, so setting up, refreshing
 * and cleaning up a view do nothing.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts.Presenter;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;

namespace Lanrovel.Oscilloscope2.Tool.D8400.Presenter
{
	/// <summary>
	/// Empty settings presenter on device
	/// </summary>
	internal class RecordingSetupPresenter : ISettingsPresenter
	{
		public void Initialize(IView view) { }
		public void Cleanup() { }

		public void UpdateView() { }
	}
}
