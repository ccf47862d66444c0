/*
 * Gets the full application name of an object, given its project handle and object GUID.
 */
using System;

namespace PELTELOR.ElreVia.BrowserCommands.GoToDefinition
{
	public interface IObjectMgrUtilsFacade
	{
		string GetFullApplicationName(Int32 projHandle, Guid objGuid);
	}
}
