/*
 * Reads and writes the TA settings of a controller device object: product code, TA name, version,
 * description and manufacturer. These are stored as host parameters whose ids come from the LES
 * controller device's description items. Interface methods resolve the LES controller device for
 * the device object's Guid and delegate to static helpers, which use the first connector carrying
 * the wanted parameter id. The product code keeps the TA number in its low 10 bits and takes its
 * upper 22 bits from the default code when that is nonzero, otherwise from the current code. The
 * product code revision packs firmware major, firmware minor and TA version into one number.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using System;

namespace Lanrovel.PlcDesigner.Essential.Plugin.TaSettings
{
	/// <summary>
	/// Erweiterung des Standardverhaltens für die maschinell widungsfreie Programmierung
	/// </summary>
	internal class TaIdentification : Contracts.ILanrovelTaIdentification
	{
		/// <summary>
		/// Returned by the static GetProductCode when no connector has the product code parameter;
		/// all 32 bits are set.
		/// </summary>
		public const uint InvalidProductCode = 0xFFFFFFFF;
		/// <summary>
		/// The low 10 bits, 0x3FF, hold the TA number, so TA numbers range from 0 to 1023.
		/// </summary>
		private const uint maskTAPartOfProductCode = 0b_0000_0000_0000_0000_0000_0011_1111_1111;

		#region Interface implementation
		public uint TaPtaSelectionNumber { get { return 10000; } }
		public uint TaPtaNumber { get { return 100; } }
		/// <summary>
		/// Always the same as TaPtaSelectionNumber, 10000.
		/// </summary>
		public uint TaFirstPtaNumber { get { return TaPtaSelectionNumber; } }
		/// <summary>
		/// Returns 0 when there is no LES controller device, which differs from InvalidProductCode,
		/// the helper's result for a missing parameter. A non-numeric value throws from the helper.
		/// </summary>
		public uint GetProductCode(IDeviceObject devObjPlc)
		{
			LESAdapter.Contracts.ILesControllerDevice hilfeTACompiler = APEnvironment.LanrovelLesAdapter.GetLesDevice(devObjPlc.MetaObject.ObjectGuid) as LESAdapter.Contracts.ILesControllerDevice;
			if (hilfeTACompiler != null)
			{
				return GetProductCode(hilfeTACompiler, devObjPlc);
			}
			return 0;
		}
		/// <summary>
		/// Returns 0 without a LES controller device; otherwise combines the description's firmware
		/// version with the device's TA version.
		/// </summary>
		public uint GetProductCodeRevision(IDeviceObject devObjPlc)
		{
			LESAdapter.Contracts.ILesControllerDevice hilfeTACompiler = APEnvironment.LanrovelLesAdapter.GetLesDevice(devObjPlc.MetaObject.ObjectGuid) as LESAdapter.Contracts.ILesControllerDevice;
			if (hilfeTACompiler != null)
			{
				return GetProductCodeRevision(hilfeTACompiler, devObjPlc);
			}
			return 0;
		}
		/// <summary>
		/// Same packing as the static overload, without reading any device.
		/// </summary>
		public uint GetProductCodeRevisionFromFirmwareVersion(Version firmwareVersion, uint taVersion)
		{
			return GetProductCodeRevision(firmwareVersion, taVersion);
		}
		/// <summary>
		/// 0 means there is no LES controller device; the helper itself returns 1 as the default
		/// version.
		/// </summary>
		public byte GetTaVersion(IDeviceObject devObjPlc)
		{
			LESAdapter.Contracts.ILesControllerDevice hilfeTACompiler = APEnvironment.LanrovelLesAdapter.GetLesDevice(devObjPlc.MetaObject.ObjectGuid) as LESAdapter.Contracts.ILesControllerDevice;
			if (hilfeTACompiler != null)
			{
				return GetTaVersion(hilfeTACompiler, devObjPlc);
			}
			return 0;
		}
		/// <summary>
		/// Extracts the low 10 bits; for example, 0x0001000C gives 12.
		/// </summary>
		public uint GetTaNumber(uint productCode)
		{
			return GetTaNumberFromProductCode(productCode);
		}
		/// <summary>
		/// The empty string comes only from a missing LES controller device; the helper falls back
		/// to the project file name.
		/// </summary>
		public string GetTaName(IDeviceObject devObjPlc)
		{
			LESAdapter.Contracts.ILesControllerDevice hilfeTACompiler = APEnvironment.LanrovelLesAdapter.GetLesDevice(devObjPlc.MetaObject.ObjectGuid) as LESAdapter.Contracts.ILesControllerDevice;
			if (hilfeTACompiler != null)
			{
				return GetTaName(hilfeTACompiler, devObjPlc);
			}
			return "";
		}
		public string GetTaDescription(IDeviceObject devObjPlc)
		{
			LESAdapter.Contracts.ILesControllerDevice hilfeTACompiler = APEnvironment.LanrovelLesAdapter.GetLesDevice(devObjPlc.MetaObject.ObjectGuid) as LESAdapter.Contracts.ILesControllerDevice;
			if (hilfeTACompiler != null)
			{
				return GetTaDescription(hilfeTACompiler, devObjPlc);
			}
			return "";
		}
		public string GetTaManufacturer(IDeviceObject devObjPlc)
		{
			LESAdapter.Contracts.ILesControllerDevice hilfeTACompiler = APEnvironment.LanrovelLesAdapter.GetLesDevice(devObjPlc.MetaObject.ObjectGuid) as LESAdapter.Contracts.ILesControllerDevice;
			if (hilfeTACompiler != null)
			{
				return GetTaManufacturer(hilfeTACompiler, devObjPlc);
			}
			return "";
		}
		/// <summary>
		/// Writes name, manufacturer and version as text into the first connector whose parameter
		/// set has the product code parameter, then recomputes that connector's product code with
		/// taNumber. Returns false only when guidController has no LES controller device;
		/// exceptions during writing are swallowed and true is still returned.
		/// </summary>
		public bool SetAllTaSettings(Guid guidController, string taName, uint taNumber, byte taVersion, string manufactor)
		{
			LESAdapter.Contracts.ILesControllerDevice lesDevice = APEnvironment.LanrovelLesAdapter.GetLesDevice(guidController) as LESAdapter.Contracts.ILesControllerDevice;
			if (lesDevice == null) { return false; }
			int nProject = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			PELTELOR.ElreVia.Core.Objects.IMetaObject metaDeviceObject = null;
			long parameterIdProductCode = lesDevice.DevDescCustomItems.ProductCodeTAEditor.ParameterIdProductCode;
			long parameterIdTaName = lesDevice.DevDescCustomItems.ProductCodeTAEditor.ParameterIdName;
			long parameterIdTaVersion = lesDevice.DevDescCustomItems.ProductCodeTAEditor.ParameterIdVersion;
			long parameterIdManufacturer = lesDevice.DevDescCustomItems.ProductCodeTAEditor.ParameterIdManufacturer;
			try
			{
				// The object is taken for modification here and handed back in finally, whether or
				// not writing succeeded.
				metaDeviceObject = APEnvironment.ObjectMgr.GetObjectToModify(nProject, guidController);
				IDeviceObject dev = metaDeviceObject.Object as IDeviceObject;
				if (dev != null)
				{
					foreach (IConnector c in dev.Connectors)
					{
						IParameter param = c.HostParameterSet.GetParameter(parameterIdProductCode);
						if (param != null)
						{
							IParameter paramTaName = c.HostParameterSet.GetParameter(parameterIdTaName);
							if (paramTaName != null)
							{
								paramTaName.Value = taName;
							}
							paramTaName = c.HostParameterSet.GetParameter(parameterIdManufacturer);
							if (paramTaName != null)
							{
								paramTaName.Value = manufactor;
							}
							paramTaName = c.HostParameterSet.GetParameter(parameterIdTaVersion);
							if (paramTaName != null)
							{
								// Stored as decimal text; for example, version 3 becomes "3".
								paramTaName.Value = taVersion.ToString();
							}
							uint productCode;
							// A product code that is not an unsigned decimal is left unchanged,
							// although name, manufacturer and version are already set.
							if (!uint.TryParse(param.Value, out productCode)) { break; }
							uint newProductCode = CalculateNewProductCode(lesDevice, productCode, taNumber);
							param.Value = newProductCode.ToString();
							// Only the first connector that has the product code parameter is
							// written.
							break;
						}
					}
				}
			}
			catch { }
			finally
			{
				if (metaDeviceObject != null)
				{
					// If exactly one editor is open, it is passed to SetObject; with zero or
					// several editors, null is passed.
					PELTELOR.ElreVia.Core.Objects.IEditor[] editors = APEnvironment.Engine.EditorManager.GetEditors(metaDeviceObject);
					PELTELOR.ElreVia.Core.Objects.IEditor editor = null;
					if (editors.Length == 1)
					{
						editor = editors[0];
					}
					APEnvironment.ObjectMgr.SetObject(metaDeviceObject, true, editor);
				}
			}
			return true;
		}
		/// <summary>
		/// Recomputes the product code with the TA number it already holds. The code therefore
		/// changes only when DefaultProductCode is nonzero and its upper 22 bits differ; with no
		/// default, the result equals the old code. Example: current 0x0001000C with default
		/// 0x00020000 gives 0x0002000C.
		/// </summary>
		public void CheckAndUpdateProductCode(Guid guidController)
		{
			IDeviceObject readDevObj = APEnvironment.ObjectMgr.
				GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, guidController)?.Object as IDeviceObject;
			if (readDevObj == null) { return; }
			LESAdapter.Contracts.ILesControllerDevice lesControllerDevice = APEnvironment.LanrovelLesAdapter.GetLesDevice(guidController) as LESAdapter.Contracts.ILesControllerDevice;
			if (lesControllerDevice == null) { return; }
			// Throws if the stored value is not an unsigned integer. A missing parameter yields
			// InvalidProductCode, whose TA number is 0x3FF.
			uint productCode = GetProductCode(lesControllerDevice, readDevObj);
			uint newProductCode = CalculateNewProductCode(lesControllerDevice, productCode, GetTaNumberFromProductCode(productCode));
			bool bWasAlreadyModifed = false;
			IDeviceObject modifyDevObj = null;
			if (productCode != newProductCode)
			{
				// The object re-read and modified here is the one named by the LES controller
				// device's DeviceObjectGuid, not guidController itself.
				var lesDevObj = APEnvironment.ObjectMgr.
				GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, lesControllerDevice.DeviceObjectGuid);
				if ((lesDevObj == null ? null : lesDevObj.Object) as IDeviceObject == null) { return; }
				try
				{
					// bWasAlreadyModifed becomes true when IsObjectToModify reports false for the
					// read copy; only then does finally write the object back with SetObject.
					if (!APEnvironment.ObjectMgr.IsObjectToModify(lesDevObj)) { bWasAlreadyModifed = true; }

					modifyDevObj = APEnvironment.ObjectMgr.GetObjectToModify(APEnvironment.Engine.Projects.PrimaryProject.Handle,
						lesControllerDevice.DeviceObjectGuid).Object as IDeviceObject;
					IParameter productCodeParameter = null;
					long id = lesControllerDevice.DevDescCustomItems.ProductCodeTAEditor.ParameterIdProductCode;
					if (modifyDevObj != null)
					{
						foreach (IConnector connector in modifyDevObj.Connectors)
						{
							productCodeParameter = connector.HostParameterSet.GetParameter(id);
							if (productCodeParameter != null)
							{
								break;
							}
						}
					}
					if (productCodeParameter != null)
					{
						productCodeParameter.Value = newProductCode.ToString();
					}
				}
				finally
				{
					if (bWasAlreadyModifed && modifyDevObj != null)
					{
						PELTELOR.ElreVia.Core.Objects.IEditor[] editors = APEnvironment.Engine.EditorManager.GetEditors(modifyDevObj.MetaObject);
						PELTELOR.ElreVia.Core.Objects.IEditor editor = null;
						if (editors.Length == 1)
						{
							editor = editors[0];
						}
						APEnvironment.ObjectMgr.SetObject(modifyDevObj.MetaObject, true, editor);
					}
				}
			}
		}
		/// <summary>
		/// Resolves the LES controller device for the PLC object; returns 0 when there is none.
		/// </summary>
		public uint CalculateNewProductCode(IDeviceObject devObjPlc, uint oldProductCode, uint newTaNumer)
		{
			LESAdapter.Contracts.ILesControllerDevice hilfeTACompiler = APEnvironment.LanrovelLesAdapter.GetLesDevice(devObjPlc.MetaObject.ObjectGuid) as LESAdapter.Contracts.ILesControllerDevice;
			if (hilfeTACompiler != null)
			{
				return CalculateNewProductCode(hilfeTACompiler, oldProductCode, newTaNumer);
			}
			return 0;
		}
		#endregion

		#region internal methodes using Contracts.ILesControllerDevice
		/// <summary>
		/// Searches connectors in order and uses the first one holding the product code parameter.
		/// A missing parameter gives InvalidProductCode; a non-numeric value throws.
		/// </summary>
		internal static uint GetProductCode(LESAdapter.Contracts.ILesControllerDevice lesControllerDevice, IDeviceObject devObjPlc)
		{
			long parameterIdProductCode = lesControllerDevice.DevDescCustomItems.ProductCodeTAEditor.ParameterIdProductCode;
			IParameter parameterProductCode = null;
			foreach (IConnector connector in devObjPlc.Connectors)
			{
				parameterProductCode = connector.HostParameterSet.GetParameter(parameterIdProductCode);
				if (parameterProductCode != null)
				{
					break;
				}
			}
			if (parameterProductCode == null)
			{
				return InvalidProductCode;
			}
			uint intValue = InvalidProductCode;
			if (!uint.TryParse(parameterProductCode.Value, out intValue))
			{
				throw new Exception("No valid product code value in parameter in DevDesc");
			}
			return intValue;
		}
		public static uint GetProductCodeRevision(LESAdapter.Contracts.ILesControllerDevice lesControllerDevice, IDeviceObject devObjPlc)
		{
			// new Version throws on a malformed FirmwareVersion string.
			Version firmwareVersion = new Version(lesControllerDevice.DevDescCustomItems.FirmwareVersion);
			uint taVersion = GetTaVersion(lesControllerDevice, devObjPlc);
			return GetProductCodeRevision(firmwareVersion, taVersion);
		}
		public static uint GetProductCodeRevision(LESAdapter.Contracts.ILesControllerDevice lesControllerDevice, uint taVersion)
		{
			return GetProductCodeRevision(new Version(lesControllerDevice.DevDescCustomItems.FirmwareVersion), taVersion);
		}
		/// <summary>
		/// Major goes in bits 16 and up and minor in bits 8 to 15, with the TA version added in the
		/// low byte; build and revision are ignored. Example: firmware 3.2 with TA version 1 gives
		/// 0x030201, which is 197121.
		/// </summary>
		public static uint GetProductCodeRevision(Version firmwareVersion, uint taVersion)
		{
			uint firmwareRev = (uint)(firmwareVersion.Major << 16);
			firmwareRev += (uint)(firmwareVersion.Minor << 8);
			return firmwareRev + taVersion;
		}
		public static uint GetTaNumberFromProductCode(uint productCode)
		{
			return productCode & maskTAPartOfProductCode;
		}
		/// <summary>
		/// Berechnung der neuen ProductCode unter Berücksichtigung der neuen TA-Nummer, wenn diese in einer Lasche eingestellt wurde.
		/// </summary>
		public static uint CalculateNewProductCode(LESAdapter.Contracts.ILesControllerDevice lesControllerDevice, uint oldProductCode, uint newTaNumer)
		{
			// A nonzero DefaultProductCode supplies the upper 22 bits instead of oldProductCode.
			// newTaNumer is masked to 10 bits, so 1030 (0x406) becomes 6. Example: old code
			// 0x00010005 with TA number 12 and no default gives 0x0001000C.
			uint defaultProductCode = lesControllerDevice.DevDescCustomItems.ProductCodeTAEditor.DefaultProductCode;
			if (defaultProductCode > 0)
			{
				return (defaultProductCode & 0xfffffc00) | (newTaNumer & maskTAPartOfProductCode);
			}
			return (oldProductCode & 0xfffffc00) | (newTaNumer & maskTAPartOfProductCode);
		}
		/// <summary>
		/// A parameter id of -1, or no connector with that id, gives version 1. Values outside 0 to
		/// 255 or non-numeric text throw.
		/// </summary>
		public static byte GetTaVersion(LESAdapter.Contracts.ILesControllerDevice lesControllerDevice, IDeviceObject devObjPlc)
		{
			long parameterTaVersion = lesControllerDevice.DevDescCustomItems.ProductCodeTAEditor.ParameterIdVersion;
			if (parameterTaVersion == -1)
			{
				return 1;
			}
			IParameter parameterProductCode = null;
			foreach (IConnector connector in devObjPlc.Connectors)
			{
				parameterProductCode = connector.HostParameterSet.GetParameter(parameterTaVersion);
				if (parameterProductCode != null)
				{
					break;
				}
			}
			if (parameterProductCode == null)
			{
				return 1;
			}
			byte intValue;
			if (!byte.TryParse(parameterProductCode.Value, out intValue))
			{
				throw new Exception("No valid TA version value in parameter in DevDesc");
			}
			return intValue;
		}
		/// <summary>
		/// Id -1 gives an empty name. A missing or empty parameter falls back to the primary
		/// project's file name without extension, or an empty string if that is null.
		/// </summary>
		public static string GetTaName(LESAdapter.Contracts.ILesControllerDevice lesControllerDevice, IDeviceObject devObjPlc)
		{
			long parameterTaVersion = lesControllerDevice.DevDescCustomItems.ProductCodeTAEditor.ParameterIdName;
			if (parameterTaVersion == -1)
			{
				return "";
			}
			IParameter parameterProductCode = null;
			foreach (IConnector connector in devObjPlc.Connectors)
			{
				parameterProductCode = connector.HostParameterSet.GetParameter(parameterTaVersion);
				if (parameterProductCode != null)
				{
					break;
				}
			}
			if (parameterProductCode == null || string.IsNullOrEmpty(parameterProductCode.Value))
			{
				var name = System.IO.Path.GetFileNameWithoutExtension(APEnvironment.Engine.Projects.PrimaryProject.Path);
				return name == null ? "" : name;
			}			
			return parameterProductCode.Value;
		}
		/// <summary>
		/// Id -1 or a missing parameter gives an empty string; otherwise the stored value is
		/// returned unchanged.
		/// </summary>
		public static string GetTaDescription(LESAdapter.Contracts.ILesControllerDevice lesControllerDevice, IDeviceObject devObjPlc)
		{
			long parameterTaVersion = lesControllerDevice.DevDescCustomItems.ProductCodeTAEditor.ParameterIdDescription;
			if (parameterTaVersion == -1)
			{
				return "";
			}
			IParameter parameterProductCode = null;
			foreach (IConnector connector in devObjPlc.Connectors)
			{
				parameterProductCode = connector.HostParameterSet.GetParameter(parameterTaVersion);
				if (parameterProductCode != null)
				{
					break;
				}
			}
			if (parameterProductCode == null)
			{
				return "";
			}
			return parameterProductCode.Value;
		}
		/// <summary>
		/// Id -1, a missing parameter or an empty value all give "User".
		/// </summary>
		public static string GetTaManufacturer(LESAdapter.Contracts.ILesControllerDevice lesControllerDevice, IDeviceObject devObjPlc)
		{
			long parameterIdManufacturer = lesControllerDevice.DevDescCustomItems.ProductCodeTAEditor.ParameterIdManufacturer;
			if (parameterIdManufacturer == -1)
			{
				return "User";
			}
			IParameter parameterManufacturer = null;
			foreach (IConnector connector in devObjPlc.Connectors)
			{
				parameterManufacturer = connector.HostParameterSet.GetParameter(parameterIdManufacturer);
				if (parameterManufacturer != null)
				{
					break;
				}
			}
			if (parameterManufacturer == null || string.IsNullOrEmpty(parameterManufacturer.Value))
			{
				return "User";
			}
			return parameterManufacturer.Value;
		}
		#endregion
	}
}
