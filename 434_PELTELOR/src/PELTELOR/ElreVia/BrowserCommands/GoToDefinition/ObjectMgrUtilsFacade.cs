/*
 * Looks up the object's meta stub in the object manager, then asks the object manager utilities
 * for that stub's full application name.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.BrowserCommands.GoToDefinition
{
	public class ObjectMgrUtilsFacade : IObjectMgrUtilsFacade
	{
		public string GetFullApplicationName(int projHandle, Guid objGuid)
		{
			var stub = APEnvironment.ObjectMgr.GetMetaObjectStub(projHandle, objGuid);
			return APEnvironment.ObjectMgrUtilities.GetFullApplicationName(stub);
		}

		/// <summary>
		/// The setter lets callers swap in another implementation of the interface for every use of
		/// Instance.
		/// </summary>
		internal static IObjectMgrUtilsFacade Instance { get; set; } = new ObjectMgrUtilsFacade();
	}
}
