using PELTELOR.ElreVia.Core.Components;
namespace PELTELOR.ElreVia.OnlineUI
{
	/// <summary>
	/// Gets the event AfterLogin and is called after login</summary>
	/// <param name="sender">object, which raised the event</param>
	/// <param name="e">object of type <see cref="OnlineUIServicesEventArgs"/>,containing the event data</param>
	[ReleasedDelegate]
	public delegate void AfterLoginEventHandler(object sender, OnlineUIServicesEventArgs e);
}
