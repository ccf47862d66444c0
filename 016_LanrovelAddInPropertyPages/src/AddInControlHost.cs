using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Xaml;
using WinFormsControl = System.Windows.Forms.Control;


namespace Lanrovel.AddIn.PropertyPages
{
	/// <summary>
	/// Control for add-ins owning a WPF control.
	/// The add-in passes the required parameters and the WPF control 'childElement' to be
	/// displayed as a child. This substructure is wrapped as an ElementHost which itself
	/// is returned from the callback overload IAddIn.GetControl (or GetControlAsync).
	/// </summary>
	public class AddInControlHost : System.Windows.Forms.UserControl, IAddInControl
	{
		#region Fields

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components;

		/// <summary>
		/// The host of the WPF child element.
		/// </summary>
		private ElementHost _elementHost;

		#endregion // Fields

		#region Constructors 

		/// <summary>
		/// Constructor for AddInControlHost.
		/// </summary>
		public AddInControlHost()
		{
			// Creates the element host and adds it to this control, so _elementHost is set before
			// Initialize or Dispose can reach it.
			InitializeComponent();
		}

		#endregion // Constructors

		#region IAddInControl implementation 

		/// <summary>
		/// Initializes the control.
		/// </summary>
		/// <param name="controlDescription">The control description.</param>
		/// <param name="childElement">The child element.</param>
		public void Initialize(IAddInControlDescription controlDescription, UIElement childElement)
		{
			// Kept so the application can match this control back to the description it was
			// created for.
			AddInControlDescription = controlDescription;
			// The WPF element is shown only once it is the host's child; until then the host has
			// no content.
			_elementHost.Child = childElement;
		}

		/// <summary>
		/// Gets the add-in control (always <c>this</c>).
		/// </summary>
		/// <value>The add-in control.</value>
		public WinFormsControl AddInControl { get { return this; } }

		/// <summary>
		/// Gets the add-in control description.
		/// </summary>
		/// <value>The add-in control description.</value>
		public IAddInControlDescription AddInControlDescription { get; private set; }

		/// <summary>
		/// Called by the application when the add-in control shall be shown.
		/// <para>Is called to enable the add-in to complete the control's layout before the control is shown.</para>
		/// </summary>
		public void OnShowAddInControl()
		{
		}

		/// <summary>
		/// Called by the application when the add-in control shall be hidden.
		/// <para>Is called to enable the add-in to perform early clean-up action while the control still belongs to the visual tree.</para>
		/// </summary>
		public void OnHideAddInControl()
		{
		}

		#endregion // IAddInControl implementation

		#region Dispose

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// The designer container is only released on explicit disposal, not from the finalizer
			// path.
			if (disposing && components != null)
			{
				components.Dispose();
			}

			// Detaching the child first lets the WPF element, and through it the view model, be
			// let go by the host before the host itself is disposed.
			if (disposing)
			{
				_elementHost.Child = null;
				_elementHost.Dispose();
			}

			// Base disposal runs last so the element host is torn down while this control still
			// owns it.
			base.Dispose(disposing);
		}

		#endregion // Dispose

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(AddInControlHost));
			_elementHost = new ElementHost();
			this.SuspendLayout();
			// 
			// elementHost
			// 
			resources.ApplyResources(_elementHost, "elementHost");
			_elementHost.Name = "elementHost";
			_elementHost.Child = null;
			// 
			// AddInControlHost
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(_elementHost);
			this.Name = "AddInControlHost";
			this.ResumeLayout(false);
		}

		#endregion // Component Designer generated code
	}
}
