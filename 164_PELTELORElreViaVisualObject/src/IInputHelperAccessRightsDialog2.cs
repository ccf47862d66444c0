/*
 * Adds a check for whether user management exists for use under a parent Guid.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
	[ReleasedInterface("VisualObject", "3.5.5.0", "3.5.5.10")]	
	public interface IInputHelperAccessRightsDialog2 : IInputHelperAccessRightsDialog
	{
		bool UserMgmtExistsToUse(Guid ParentGuid);
	}
}
