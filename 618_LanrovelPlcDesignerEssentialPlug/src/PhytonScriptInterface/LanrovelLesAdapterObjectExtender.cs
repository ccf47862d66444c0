/*
 * Adds device functionality to script objects. For each script object it looks up the meta object
 * stub by handle and Guid, and when the stub's type is a device object it yields one
 * ScriptDeviceObject wrapping it. Other script objects, and base objects that are not script
 * objects, get no extensions.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Lanrovel.PlcDesigner.Essential.Plugin.PhytonScriptInterface
{
	[PELTELOR.ElreVia.Core.Components.TypeGuid("{45E382E1-D2D5-4DD3-A311-F8AE9701E48A}")]
	public class LanrovelLesAdapterObjectExtender : IObjectExtender
	{
		public IEnumerable<Type> ExtendableTypes
		{
			get
			{
				return SUPPORTED_TYPES;
			}
		}

		public IEnumerable<object> GetExtensions<T>(IExtendedObject<T> extendedObject) where T : IBaseObject<T>
		{
			IScriptObject scriptObject = extendedObject.BaseObject as IScriptObject;
			if (scriptObject != null)
			{
				IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(scriptObject.handle, scriptObject.guid);
				if (typeof(IDeviceObject).IsAssignableFrom(metaObjectStub.ObjectType))
				{
					yield return new ScriptDeviceObject(scriptObject);
				}
			}
			yield break;
		}

		private static readonly ReadOnlyCollection<Type> SUPPORTED_TYPES = new ReadOnlyCollection<Type>(new Type[]
		{
			typeof(IScriptObject)
		});
	}
}
