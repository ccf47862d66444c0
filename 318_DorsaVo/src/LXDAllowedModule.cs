/*
 * Represents an AllowedModule element under a parent element and exposes its Type attribute
 * read-only, returning null while the attribute is absent.
 */
using System;

namespace DorsaVo
{
	/// <summary>
	/// Summary description for LXDAllowedModule.
	/// </summary>
	public class LXDAllowedModule : LXDElement
	{
		public const string LXD_ALLOWEDMODULE = "AllowedModule";
		public const string LXD_TYPE = "Type";

		#region constructor

		public LXDAllowedModule(LXDElement parentLXDElement) 
			: base(parentLXDElement)
		{
			_elementName = LXD_ALLOWEDMODULE;
		}


		#endregion

		#region public properties

		public string Type
		{ get
			{
				return _attributes[LXD_TYPE];
			}
		}
		#endregion
	}
}
