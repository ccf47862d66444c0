using System.Windows;
using System.Windows.Controls;


namespace Lanrovel.AddIn.PropertyPages
{
	/// <summary>
	/// Interaction logic for OfflineFolderPropertyView.xaml
	/// </summary>
	public partial class OfflineFolderPropertyView : UserControl
	{
		#region Constructors 

		/// <summary>
		/// Constructor for OfflineFolderPropertyView.
		/// </summary>
		public OfflineFolderPropertyView()
		{
			// Builds the XAML content; the DataContext is assigned by the caller after
			// construction.
			InitializeComponent();
		}

		#endregion // Constructors
	}
}
