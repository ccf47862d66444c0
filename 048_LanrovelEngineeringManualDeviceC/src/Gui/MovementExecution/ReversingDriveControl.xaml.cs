/*
 * Code-behind of the reversing drive view: it forwards the host's calls and its own Loaded and
 * Unloaded events to the view model held in MainPanel's DataContext.
 */
using System.Windows;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Contracts;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Controls;

namespace Lanrovel.Engineering.ManualDeviceControl.Functions.ReversingDrive.Gui.MovementExecution
{
	/// <summary>
	/// The view of the reversing drive function; its view model is the panel's DataContext.
	/// </summary>
	public partial class ReversingDriveControl : MovementFunctionBaseControl
	{
		public ReversingDriveControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Cast on every access, so MainPanel.DataContext must hold a ReversingDriveViewModel.
		/// </summary>
		private ReversingDriveViewModel ViewModel => (ReversingDriveViewModel)MainPanel.DataContext;

		public override void Dispose()
		{
			ViewModel.Dispose();
		}

		protected override void SetAxisInfo(IAxisInformation axis)
		{
			ViewModel.SetAxis(axis);
		}

		protected override void SetMovementFunction(IDeviceFunction f)
		{
			// Any function that is not this feature's IFunctionController reaches the view model
			// as null.
			ViewModel.SetMovementFunction(f as IFunctionController);
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			ViewModel.Initialize();
		}

		private void OnUnloaded(object sender, RoutedEventArgs e)
		{
			ViewModel.OnLeaving();
		}
	}
}
