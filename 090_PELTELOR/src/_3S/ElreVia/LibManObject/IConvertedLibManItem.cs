using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// Interface for a converted library within a library manager node of type <see cref="J:ILibraryManager.ITEM_CONVERTED_PATH"/> 
	/// </summary>
    [ReleasedInterface]
    [Obsolete("ConvertedLibManItems are no longer supported")]
    public interface IConvertedLibManItem : ILibManItem
	{
		/// <summary>
		/// File-system path of the converted library; the whole interface is obsolete and only kept
		/// for compatibility.
		/// </summary>
		String Path
		{
			get;
		}

		/// <summary>
		/// Identifies the converter factory that produced this item from Path.
		/// </summary>
		Guid ProjectConverterFactoryGuid
		{
			get;
		}
	}
}
