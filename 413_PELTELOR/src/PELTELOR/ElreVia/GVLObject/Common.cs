using System;
using System.Diagnostics;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.GVLObject
{
	/// <summary> Common functions of the GVL objects and their factories. </summary>
	internal abstract class Common
	{
		/// <summary>
		/// A list holds properties and the sub-objects that add implicit declarations, so any child is accepted.
		/// </summary>
		public static bool AcceptsChildObject(Type childObjectType)
		{
			return true;
		}

		/// <summary>
		/// A list belongs to an application, or to no parent (the top level of a library).
		/// </summary>
		public static bool AcceptsParentObject(IObject parentObject)
		{
			if (parentObject != null)
				return ReflectionHelper.CheckImplementsInterface(parentObject, typeof(IApplicationObject).FullName);
			return true;
		}

		/// <summary>
		/// Returns 0 for no parent, an application or a PLC logic parent, and -1 for any other parent. Child objects
		/// are not inspected.
		/// </summary>
		public static int CheckRelationships(IObject parentObject, IObject[] childObjects)
		{
			if (parentObject == null)
				return 0;
			if (ReflectionHelper.CheckImplementsInterface(parentObject, typeof(IApplicationObject).FullName))
				return 0;
			if (ReflectionHelper.CheckImplementsInterface(parentObject, typeof(IPlcLogicObject).FullName))
				return 0;
			return -1;
		}

		/// <summary>
		/// Whether the text scans as one identifier.
		/// </summary>
		public static bool CheckIdentifier(string stName)
		{
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stName, true, true, true, true);
			Debug.Assert(scanner != null);
			IToken token;
			return 0 < scanner.Match(TokenType.Ident, true, out token);
		}

		/// <summary>
		/// The target settings of the device that is the object or holds it; null where no device holds it.
		/// </summary>
		public static ITargetSettings GetTargetSettings(int nProjectHandle, Guid objectGuid)
		{
			Guid guid = objectGuid;
			while (guid != Guid.Empty)
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
				if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
				{
					IDeviceObject device = (IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guid).Object;
					return APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(device.DeviceIdentification);
				}
				guid = mos.ParentObjectGuid;
			}
			return null;
		}
	}
}
