/*
 * Defines the command category that build commands such as the library file generator report
 * through their Category property. Its identity comes from the class's TypeGuid attribute, and its
 * text and description are read from localized resources on every access.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

using PELTELOR.ElreVia.BuildCommands;

namespace _3S.ElreVia.BuildCommands
{

	#region BuildCommands Category
	/// <summary>
	/// Extension category for build commmands
	/// </summary>
	[TypeGuid("{414200CE-C35B-4217-93A1-2D86F73732B0}")]
	public class BuildCommandCategory : ICommandCategory
	{
		public static Guid Guid
		{
			get
			{
				// Reads the GUID from the TypeGuid attribute by reflection on each call; indexing
				// [0] requires that attribute to stay on this class.
				return ((TypeGuidAttribute)typeof(BuildCommandCategory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
			}
		}

		#region ICommandCategory member

		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "BuildCategory_Description");
			}
		}

		public string Text
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "BuildCategory_Text");
			}
		}

		#endregion
	}

	#endregion
}
