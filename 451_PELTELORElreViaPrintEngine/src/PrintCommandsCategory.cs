/*
 * Provides the command category that the print commands return from their Category property, with
 * text and description taken from resource strings. TypeGuid reads the class's own TypeGuid
 * attribute by reflection on every call, so the GUID is written only once, on the class.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.PrintEngine;

namespace PELTELOR.ElreVia.PrintEngine
{
	[TypeGuid("{21ED0FEE-175D-48ac-AFB4-18A6B1FD884F}")]
	public class PrintCommandsCategory : ICommandCategory
	{
		#region ICommandCategory members
		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString( typeof( Strings ), "PrintCommandsCategoryDescription" );
			}
		}

		public string Text
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString( typeof( Strings ), "PrintCommandsCategoryText" );
			}
		}
		#endregion

		/// <summary>
		/// Get the type guid of the print commands category
		/// </summary>
		public static Guid TypeGuid
		{
			get
			{
				// Only attributes declared on this class are searched, not inherited ones, and the
				// first match supplies the GUID.
				TypeGuidAttribute guidAttributeExecution = (TypeGuidAttribute)( typeof( PrintCommandsCategory ).
					GetCustomAttributes( typeof( TypeGuidAttribute ), false )[0] );

				// return type guid from attribute
				return guidAttributeExecution.Guid;
			}
		}
	}
}
