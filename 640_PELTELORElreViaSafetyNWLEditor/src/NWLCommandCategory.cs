using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
	/// <summary>
	/// Represents the NWL editor command category.
	/// </summary>
	[TypeGuid("{2A80AD6F-31FF-4203-8ECF-1DE48E6A3711}")]
	[StorageVersion("3.4.4.70")]
	public class NWLCommandCategory : ICommandCategory
	{
		#region ICommandCategory Members

		#region Description

		/// <summary>
		/// Gets the localized category description.
		/// </summary>
		/// <value>The localized category description.</value>
		public string Description
		{
			get
			{
				// Localized text comes from the AdStrings resources, not the command Strings
				// table.
				return AdStrings.CommandCategoryDescription;
			}
		}

		#endregion

		#region Text

		/// <summary>
		/// Gets the localized category name.
		/// </summary>
		/// <value>The localized category name.</value>
		public string Text
		{
			get
			{
				return AdStrings.CommandCategoryName;
			}
		}

		#endregion

		#endregion

		#region Techn. Properties

		/// <summary>
		/// Gets the type GUID.
		/// </summary>
		/// <value>The type GUID.</value>
		public static Guid TypeGuid
		{
			get
			{
				// Reads the Guid from this class's own TypeGuid attribute, so the value always
				// matches the attribute above the class. Indexing [0] throws if that attribute is
				// removed, so it must stay on the class.
				return ((TypeGuidAttribute)typeof(NWLCommandCategory).GetCustomAttributes(typeof(TypeGuidAttribute),
					false)[0]).Guid;
			}
		}

		#endregion
	}
}
