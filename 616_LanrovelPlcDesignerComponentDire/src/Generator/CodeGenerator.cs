using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.VarDeclObject;

using Lanrovel.PlcDesigner.ComponentDirectory.Plugin.Properties;
using Lanrovel.PlcDesigner.Utilities.Contracts;

namespace Lanrovel.PlcDesigner.ComponentDirectory.Plugin.Generator
{
	/// <summary>
	/// Generates the hardware component list of a controller whose device description asks for one
	/// (CreateHwComponentList): in each application below the controller a global variable list with
	/// one entry per hardware component (the controller, its EtherCAT slaves and I/O modules), a marker
	/// line with the component's object guid, then its constant: rows of asset parameters, the columns
	/// those of <see cref="Helper.AssetParameterListColumn"/>.
	/// </summary>
	internal static class CodeGenerator
	{
		/// <summary>
		/// Name of the generated global variable list
		/// </summary>
		internal const string GvlName = "GVL_HwComponentList";

		/// <summary>
		/// Type of the global variable list object
		/// </summary>
		private static readonly Guid GVLObjectTypeGuid = new Guid("{FFBFA93A-B94D-45fc-A329-229860183B1D}");

		/// <summary>
		/// Creates or renews the component list of the controller that the device belongs to.
		/// </summary>
		/// <param name="device">The controller or a device below it</param>
		public static void Create(IDeviceObject device)
		{
			int projectHandle = device.MetaObject.ProjectHandle;
			IDeviceObject plc = AssetObjectHelper.GetPlc(projectHandle, device.MetaObject.ObjectGuid);
			if (plc == null || !Helper.HasDeviceComponentDirectory(plc.MetaObject.ObjectGuid))
				return;

			IDevDescCustomItemsPlc customItemsPlc = APEnvironment.LanrovelUtilities.DevDesc.ReadDevDescCustomItemsPlc(plc);
			if (customItemsPlc == null || !customItemsPlc.CreateHwComponentList)
				return;

			string text = GenerateDeclaration(projectHandle, plc.MetaObject.ObjectGuid);
			foreach (IMetaObjectStub application in GetApplications(projectHandle, plc.MetaObject.ObjectGuid))
				WriteGvl(projectHandle, application.ObjectGuid, text);
		}

		/// <summary>
		/// Removes the component lists of all applications below the controller.
		/// </summary>
		/// <param name="plc">The controller</param>
		public static void RemoveAll(IDeviceObject plc)
		{
			int projectHandle = plc.MetaObject.ProjectHandle;
			foreach (IMetaObjectStub application in GetApplications(projectHandle, plc.MetaObject.ObjectGuid))
			{
				foreach (IMetaObjectStub gvl in GetGvls(projectHandle, application.ObjectGuid))
					APEnvironment.ObjectMgr.RemoveObject(projectHandle, gvl.ObjectGuid);
			}
		}

		/// <summary>
		/// Brings the component list of the application's controller up to date before it compiles; a
		/// failure is shown among the compiler's messages.
		/// </summary>
		/// <param name="applicationGuid">The application being compiled</param>
		public static void OnBeforeCompile(Guid applicationGuid)
		{
			IProject project = APEnvironment.Engine.Projects.PrimaryProject;
			if (applicationGuid == Guid.Empty || project == null || !APEnvironment.ObjectMgr.ExistsObject(project.Handle, applicationGuid))
				return;

			IDeviceObject plc = AssetObjectHelper.GetPlc(project.Handle, applicationGuid);
			if (plc == null)
				return;

			try
			{
				Create(plc);
			}
			catch (Exception exception)
			{
				IMessageCategory category = APEnvironment.LanrovelUtilities.Messages.GetMessageCompilerCategory();
				PELTELOR.ElreVia.Core.SystemInstances.MessageStorage.AddMessage(category, new CompilerMessage(exception.Message, Severity.Error, plc.MetaObject.ObjectGuid));
			}
		}

		/// <summary>
		/// The declaration of the list: the controller's hardware components in the order of the project.
		/// </summary>
		private static string GenerateDeclaration(int projectHandle, Guid guidPlc)
		{
			StringBuilder text = new StringBuilder("{attribute 'qualified_only'}\nVAR_GLOBAL CONSTANT\n");
			foreach (IMetaObjectStub stub in AssetObjectHelper.ObjectManagerUtilities.GetAllMetaObjectStubs(projectHandle, typeof(IDeviceObject)))
			{
				if (stub.ObjectGuid != guidPlc && !AssetObjectHelper.IsChildOfObject(guidPlc, stub))
					continue;

				IDeviceObject device = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, stub.ObjectGuid).Object as IDeviceObject;
				if (device == null || !AssetObjectHelper.IsComponentHw(device.DeviceIdentification.Type))
					continue;

				List<KeyValuePair<string, string>> parameters = new List<KeyValuePair<string, string>>
				{
					new KeyValuePair<string, string>("Category", GetCategory(device.DeviceIdentification.Type)),
					new KeyValuePair<string, string>("Name", device.DeviceInfo?.Name),
					new KeyValuePair<string, string>("Vendor", device.DeviceInfo?.Vendor),
					new KeyValuePair<string, string>("OrderNumber", device.DeviceInfo?.OrderNumber),
					new KeyValuePair<string, string>("Type", device.DeviceIdentification.Type.ToString()),
					new KeyValuePair<string, string>("Id", device.DeviceIdentification.Id),
					new KeyValuePair<string, string>("Version", device.DeviceIdentification.Version),
				};

				text.AppendFormat("\t// #{0}#\n", stub.ObjectGuid);
				text.AppendFormat("\t{0} : ARRAY[1..{1}, {2}..{3}] OF STRING := [{4}];\n", stub.Name, parameters.Count,
					(int)Helper.AssetParameterListColumn.Name, (int)Helper.AssetParameterListColumn.Value,
					string.Join(", ", parameters.Select(parameter => IecString(parameter.Key) + ", " + IecString(parameter.Value))));
			}
			text.Append("END_VAR\n");
			return text.ToString();
		}

		/// <summary>
		/// The hardware category that the device type stands for.
		/// </summary>
		private static string GetCategory(int deviceType)
		{
			switch (deviceType)
			{
				case Helper.DeviceTypeController:
					return Resources.HwCategoryController;
				case Helper.DeviceTypeEtcSlave:
					return Resources.HwCategoryEtcSlave;
				default:
					return Resources.HWCategoryIoModule;
			}
		}

		/// <summary>
		/// An IEC string literal: '$' and the quote are escaped with '$'.
		/// </summary>
		private static string IecString(string value)
		{
			return "'" + (value ?? string.Empty).Replace("$", "$$").Replace("'", "$'") + "'";
		}

		/// <summary>
		/// The applications below the controller.
		/// </summary>
		private static IEnumerable<IMetaObjectStub> GetApplications(int projectHandle, Guid guidPlc)
		{
			return AssetObjectHelper.ObjectManagerUtilities.GetAllMetaObjectStubs(projectHandle, typeof(IApplicationObject))
				.Where(application => AssetObjectHelper.IsChildOfObject(guidPlc, application)).ToList();
		}

		/// <summary>
		/// The generated lists directly below the application.
		/// </summary>
		private static IEnumerable<IMetaObjectStub> GetGvls(int projectHandle, Guid applicationGuid)
		{
			return AssetObjectHelper.ObjectManagerUtilities.GetAllMetaObjectStubs(projectHandle, typeof(IGVLObject), applicationGuid)
				.Where(gvl => gvl.Name == GvlName).ToList();
		}

		/// <summary>
		/// Adds the list below the application, or gives the existing one the text where it differs, so
		/// that an unchanged list leaves the project unchanged.
		/// </summary>
		private static void WriteGvl(int projectHandle, Guid applicationGuid, string text)
		{
			IMetaObjectStub gvlStub = GetGvls(projectHandle, applicationGuid).FirstOrDefault();
			if (gvlStub == null)
			{
				IGVLObject newGvl = (IGVLObject)ComponentManager.Singleton.CreateInstance(GVLObjectTypeGuid);
				((ITextVarDeclObject)newGvl.Interface).TextDocument.Text = text;
				APEnvironment.ObjectMgr.AddObject(projectHandle, applicationGuid, Guid.NewGuid(), newGvl, GvlName, -1);
				return;
			}

			IGVLObject gvl = (IGVLObject)APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, gvlStub.ObjectGuid).Object;
			if (((ITextVarDeclObject)gvl.Interface).TextDocument.Text == text)
				return;

			IMetaObject toModify = null;
			try
			{
				toModify = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, gvlStub.ObjectGuid);
				((ITextVarDeclObject)((IGVLObject)toModify.Object).Interface).TextDocument.Text = text;
			}
			finally
			{
				if (toModify != null)
					APEnvironment.ObjectMgr.SetObject(toModify, true, null);
			}
		}
	}
}
