using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using System.Drawing;

namespace Lanrovel.Implementations.AddInManagement
{
	/// <summary>
	/// Describes an add-in tool control.
	/// </summary>
	internal class AddInToolControlDescription : IAddInControlDescription
	{
		/// <summary>
		/// Values are stored as given with no checks, so null names, text or images are kept.
		/// </summary>
		public AddInToolControlDescription(IAddIn addIn, string systemName, string text, int displayOrder, Image image)
		{
			this.AddIn = addIn;
			this.SystemName = systemName;
			this.Text = text;
			this.DisplayOrder = displayOrder;
			this.Image = image;
		}

		/// <summary>
		/// Gets the associated add-in.
		/// </summary>
		public IAddIn AddIn { get; private set; }

		/// <summary>
		/// Gets the displayed text.
		/// </summary>
		public string Text { get; private set; }

		/// <summary>
		/// Gets the displayed image.
		/// </summary>
		public Image Image { get; private set; }

		/// <summary>
		/// Gets the name of the tool control.
		/// </summary>
		/// <remarks>
		/// This name is mainly used as tab key within a tabs control.
		/// </remarks>
		public string SystemName { get; private set; }

		/// <summary>
		/// Gets the order in which the control is shown in the gui. Smaller values are displayed first.
		/// </summary>
		public int DisplayOrder { get; private set; }

		/// <summary>
		/// Defaults to one session and device; callers may change it after creation.
		/// </summary>
		public CacheMode CacheMode { get; set; } = CacheMode.OneSessionAndDevice;
		public object Tag { get; set; }
		/// <summary>
		/// Defaults to NoRight unless the caller sets another right.
		/// </summary>
		public Engineering.Security.Contracts.Model.UserRight RequiredUserRight { get; set; } = Engineering.Security.Contracts.Model.UserRight.NoRight;
	}
}
