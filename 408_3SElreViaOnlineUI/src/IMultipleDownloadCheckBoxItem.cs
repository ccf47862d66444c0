using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.OnlineUI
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
