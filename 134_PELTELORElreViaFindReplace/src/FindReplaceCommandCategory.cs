using System;
using System.Text;

using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.FindReplace
{
	[TypeGuid("{D805D57C-8B85-4d83-9437-BCC81C4DFCA3}")]
	public class FindReplaceCommandCategory : ICommandCategory
	{
		#region ICommandCategory Members

		/// <summary>
		/// Provides information about what the command category contains.
		/// </summary>
		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),
					"FindReplaceCommandCategory_Description");
			}
		}

		/// <summary>
		/// The text used to display this category.
		/// </summary>
		public string Text
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),
					"FindReplaceCommandCategory_Name");
			}
		}

		/// <summary>
		/// Returns a Global Unique Identifier for the class.
		/// </summary>
		public static Guid TypeGuid
		{
			get
			{
				// The Guid is read from this class's own TypeGuid attribute. Removing the
				// attribute makes the [0] index throw.
				return ((TypeGuidAttribute)typeof(FindReplaceCommandCategory).GetCustomAttributes(
					typeof(TypeGuidAttribute), false)[0]).Guid;
			}
		}
		#endregion
	}
}
