using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PlcLogicObject;

namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// This class extends the OnlineVariable for watchable parameters of 
	/// function blocks. These parameters are stored in the variable ParameterStruct
	/// on each function block instance.
	/// </summary>
	///<remarks>
	/// There is an inconsistency in the endianness of parameters.
	/// Monitoring no longer casts the parameter data to the correct type as is normally done.
	/// Instead it tries to use the byteorder as specified in the standard, so it can 
	/// be interpreted by primitive cast operators. Unfortunately some targets 
	/// (e.g. ElreVia Runtime Toolkit for Win32) accidentially compile the parameter struct
	/// with a different byteorder (e.g. Pritatro instead of Intel as for all other
	/// variables).
	///</remarks>
	internal class OnlineParameter : OnlineVariable
	{
		private Guid _applicationguid = Guid.Empty;
		private readonly ICompiledType _compiledType;

		/// <summary>created in OnlineManager only</summary>
		internal OnlineParameter(ParameterVarRef varRef, Monitoring monitoring, IParameterAddressInfo addressInfo)
			: base(varRef, monitoring, addressInfo)
		{
			// The compiled type is captured once here and used for every later conversion in both
			// directions.
			_compiledType = addressInfo.CompiledType;

			// set ObservedType to be used for formatting
			varRef.WatchExpression = new ParameterExpression(_compiledType);

			//
			// For absolute addressed variables the application guid is unknown.
			// As the guid is required to find out the compile context for converting
			// variable values, take the IO application of the device or the
			// application below the PLC logic of the device.
			//
			if (varRef.ApplicationGuid == Guid.Empty)
			{
				IProject project = APEnvironment.Engine.Projects.PrimaryProject;
				if (project != null)
				{
					IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(project.Handle, varRef.DeviceGuid);
					if (metaObject != null)
					{
						IDeviceObject2 device = metaObject.Object as IDeviceObject2;
						if (device != null)
						{
							IDriverInfo4 info = (IDriverInfo4)device.DriverInfo;
							if (info.IoApplication != Guid.Empty)
							{
								_applicationguid = info.IoApplication;

								return;
							}

							// Only reached when the device has no IO application; the first
							// application found below a PLC logic object wins, and if none exists
							// the guid stays empty.
							foreach (Guid guidDevice in metaObject.SubObjectGuids)
							{
								IMetaObjectStub plcLogicProxy = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, guidDevice);
								if (typeof(IPlcLogicObject).IsAssignableFrom(plcLogicProxy.ObjectType))
								{
									foreach (Guid guid in plcLogicProxy.SubObjectGuids)
									{
										IMetaObjectStub subproxy = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, guid);
										if (typeof(IApplicationObject).IsAssignableFrom(subproxy.ObjectType))
										{
											_applicationguid = guid;
											break;
										}
									}
								}
							}
						}

						// Returning here skips nothing further, but leaves the guid empty when no
						// device or application could be resolved.
						return;
					}
				}						
			}
			else
			{
				// A non-empty guid on the reference is taken as is, without looking at the device.
				_applicationguid = varRef.ApplicationGuid;
			}
		}

		private IParameterAddressInfo ParameterAddressInfo
		{
			get
			{
				return (IParameterAddressInfo)AddressInfo;
			}
		}

		///<remarks>
		/// <note>
		/// This functions handles little and big endian representation. All other
		/// protocols may not handle the endinaness.
		/// </note>
		///</remarks>
		internal override object ConvertFromRaw(byte[] raw, out Exception ex)
		{
			Debug.Assert(raw != null);

			ex = null;

			try
			{
				ByteOrder byteorder = ByteOrder.Intel;
				// With an empty application guid no compile context is asked and Intel byte order
				// is assumed.
				if (_applicationguid != Guid.Empty)
				{
					ICompileContext info = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetReferenceContextIfAvailable(_applicationguid);
					if (info != null && info.Codegenerator != null)
					{
						byteorder = info.Codegenerator.PritatroByteOrder ? ByteOrder.Pritatro : ByteOrder.Intel;
					}
					else 
					{
						// A known application without a compile context or code generator yields
						// no value rather than guessing the byte order.
						ex = new NoMonitoringValueException("Unknown byteorder");
						return null;
					}
				}

				// BitOffset % 8 is always between 0 and 7, so it is never 255 and only the bit
				// size of 1 decides this branch.
				if (ParameterAddressInfo.BitSize == 1 && ParameterAddressInfo.BitOffset % 8 != 255)
				{
					try
					{
						// A single bit is read as a boolean from the first byte without any byte
						// order handling; an empty raw array ends up in the catch below.
						return raw[0] > 0 ? true : false;
					}
					catch {
						ex = new NoMonitoringValueException(Strings.ConvertingRawValueFailed);
					   return null;
					}
				}

				// Any exception from the conversion is returned through ex instead of being thrown
				// to the monitoring loop.
				return ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).ConvertRaw(raw, _compiledType, _applicationguid, byteorder);
			}
			catch(Exception e)
			{
				ex = e;
				return null;
			}
		}

		protected override byte[] ConvertToRaw(object value)
		{
			Debug.Assert(value != null);
			ByteOrder byteorder = ByteOrder.Intel;
			if (_applicationguid != Guid.Empty)
			{
				ICompileContext info = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).GetReferenceContextIfAvailable(_applicationguid);
				if (info != null && info.Codegenerator != null)
				{
					byteorder = info.Codegenerator.PritatroByteOrder ? ByteOrder.Pritatro : ByteOrder.Intel;
				}
				else
				{
					// Unlike ConvertFromRaw, a missing byte order here is thrown to the caller.
					throw new NoMonitoringValueException("Unknown byteorder");
				}
			}
			return ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).ConvertToRaw(value, _compiledType, _applicationguid, byteorder);
		}

	}
}
