using System;
using _3S.ElreVia.Core.Components;

namespace _3S.ElreVia.OnlineUI
{
	/// <summary>
	/// Represents an MultipleDownload CheckBoxItem.</summary>
	[ReleasedInterface]
	public interface IMultipleDownloadCheckBoxItem
	{
		/// <summary>
        /// Destination Guid
		/// </summary>
		Guid ApplicationGuid{ get; }
        /// <summary>
        /// Extension
        /// </summary>
		IMultipleDownloadExtension Extension{ get; }
        /// <summary>
        /// Selection state
        /// </summary>
		bool IsChecked{ get; set; }
        /// <summary>
        /// Visible name
        /// </summary>
		string VisibleName{ get; }
	}
}
