using Lanrovel.Engineering.AddInManagement.Contracts;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Model.ProjectManager;
using Unity;
using System.Windows;
using System.Xaml;
using WinFormsControl = System.Windows.Forms.Control;

namespace Lanrovel.AddIn.PropertyPages
{
	/// <summary>
	/// Provides the PropertyPages add-in for Engineering. Shows how to display a WPF control inside the
	/// properties window of Engineering.
	/// </summary>
    public class PropertyPagesAddIn : IAddIn
    {
		#region Dependencies

		/// <summary>
		/// Gets or sets the add-in manager.
		/// </summary>
		/// <value>The add-in manager.</value>
		[Dependency]
		public IAddInManager AddInManager { get; set; }

		#endregion // Dependencies

		#region IAddIn implementation 

		/// <summary>
		/// Starts up the add-in.
		/// <para>Please do not perform long running operations. Startup may be time critical.</para>
		/// <para>The method is called from the Engineering main thread.</para>
		/// </summary>
		public void StartUpAddIn()
		{
			// Fills AddInManager; GetControlDescriptions relies on it, so startup must run before
			// any selection is handled.
			Lanrovel.Engineering.SystemManager.InjectServices(this);
		}

		/// <summary>
		/// Shuts down the add-in.
		/// <para>Please do perform neccessary clean-up operations if required. The shutdown
		/// should not be time critical.</para>
		/// <para>The method is called from the Engineering main thread.</para>
		/// </summary>
		public void ShutDownAddIn()
		{
		}

		/// <summary>
		/// Gets the set of property page control descriptions the add-in provides for the specified context.
		/// <para>The method should be as fast as possible as it is called synchronously from the main thread even with non-matching contexts.</para>
		/// <para>The method is NOT called once per context, instead it is called each time the user selects an object for which the add-in might provide a control.</para>
		/// </summary>
		/// <param name="context">The context the control shall be shown, e.g. The context may be the currently selected item in a tree view.</param>
		/// <returns>A sequence of zero, one or multiple property page control description items for the specified context.</returns>
		public Lanrovel.Engineering.ReadOnlyCollection<IAddInControlDescription> GetControlDescriptions(object context)
		{
			// providing properties for offline folder only
			if (context is IOfflineFolder)
			{
				// One description per matching selection; the id string names the page, the
				// resource supplies the tab text, and 1000 is passed as the page's numeric
				// argument.
				IAddInControlDescription descOfflineFolder = AddInManager.CreateAddInControlDescription(
					this,
					"Lanrovel.AddIn.Properties.OfflineFolder",
					AddIn.PropertyPages.Properties.Resources.TabpageHeader,
					1000,
					null); // icon is optional

				// Wrapped in a read-only collection of exactly one item, since only this page is
				// offered for an offline folder.
				return new Lanrovel.Engineering.ReadOnlyCollection<IAddInControlDescription>(new IAddInControlDescription[] { descOfflineFolder });
			}
			else
			{
				// Null, not an empty collection, is returned for every other context, and this
				// path does no work because the method runs on each selection.
				return null;
			}
		}

		/// <summary>
		/// Instantiates a control for the specified control description and context.
		/// </summary>
		/// <param name="controlDescription">The control description that holds the information about the control that shall be returned.</param>
		/// <param name="context">The control's context, e.g. The context may provide information about the control's enclosing container and the selected item.</param>
		/// <returns>If the control could be instantiated the control; otherwise null.</returns>
		public IAddInControl GetControl(IAddInControlDescription controlDescription, object context)
		{
			// check the type
			IOfflineFolder offlineFolder = context as IOfflineFolder;

			// A context that is not an offline folder yields no control, matching the filter in
			// GetControlDescriptions.
			if (offlineFolder != null)
			{
				// create the WPF view
				OfflineFolderPropertyView view = new OfflineFolderPropertyView()
				{
					DataContext = new OfflineFolderPropertyViewModel(offlineFolder)
				};

				// create the user control
				UIElement child = view;

				// create the return control now
				AddInControlHost control = new AddInControlHost();
				// The host takes the view as its child; from here the host owns the view and its
				// view model and frees them in Dispose.
				control.Initialize(controlDescription, child);

				// The caller is expected to hand this control back to ReleaseAddInControl when it
				// is no longer shown.
				return control;
			}

			// Null signals that no control could be created for this context.
			return null;
		}

		/// <summary>
		/// Releases the AddIn control for the passed control.
		/// </summary>
		/// <param name="addInControl">The add-in control that shall be released.</param>
		public void ReleaseAddInControl(IAddInControl addInControl)
		{
			// Only hosts created by this add-in are disposed; any other control passed in is left
			// untouched.
			AddInControlHost elementHost = addInControl.AddInControl as AddInControlHost;

			if (elementHost != null)
			{
				// Disposal detaches and releases the WPF view as well, so the control must not be
				// reused afterwards.
				elementHost.Dispose();
			}
		}

		#endregion // IAddIn implementation
	}
}
