/*
 * Implements ILxdGenerator as a thin pass-through: ClearAll goes to the LxdGenerator singleton,
 * and the folder, schema, LDP and log calls go to static LxdGeneratorHelpFunctions methods. Other
 * plugin code raises the interface's four events through the internal Fire methods. Each Fire
 * method does nothing without subscribers and swallows any exception a handler throws, so the
 * caller carries on. A throwing handler also stops any later handlers in the same invocation list.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using System.IO;

using Lanrovel.PlcDesigner.Parameter.Contracts;
using DescriptionDataFunctions.i900.Contracts;
using Lanrovel.PlcDesigner.Parameter.Plugin.SoftPlcParameter.LxdFileGenerator;


namespace Lanrovel.PlcDesigner.Parameter.Plugin
{
	internal class InterfaceImplLxdGenerator : ILxdGenerator
	{
		#region "Implementation of ILxdGenerator"

		public void ClearAll()
		{
			LxdGenerator.Instance.ClearAll();
		}

		public DirectoryInfo PrepareTempFolder()
		{
			return LxdGeneratorHelpFunctions.PrepareTempFolder();
		}

		public void DeleteTempFolder(DirectoryInfo tempDirectory)
		{
			LxdGeneratorHelpFunctions.DeleteTempFolder(tempDirectory);
		}

		public IList<SlaveLdpData> GetSlaveLdpList(PELTELOR.ElreVia.DeviceObject.IDeviceObject devicePlc)
		{
			return LxdGeneratorHelpFunctions.GetSlaveLdpList(devicePlc);
		}

		public FileInfo GetLxdSchemaPath()
		{
			return LxdGeneratorHelpFunctions.GetLxdSchemaPath();
		}

		public FileInfo GetBaseLdpFile(Guid guidPlcDevice)
		{
			return LxdGeneratorHelpFunctions.GetBaseLdpFile(guidPlcDevice);
		}

		public IDescriptionDataFunctionsLog CreateLogDescription(string logExtension)
		{
			return LxdGeneratorHelpFunctions.CreateLogDescription(logExtension);
		}

		public event EventHandler<EventArgs> OnClearAll;
		public event EventHandler<LxdGeneratorAddToLxdEventArgs> OnAddToLxdApplication;
		public event EventHandler<LxdGeneratorCreateEventArgs> OnCreate;
		public event EventHandler<LxdGeneratorAddTaDefaultsEventArgs> OnAddTaDefaults;
		
		#endregion

		#region "Implementation helper functions"

		internal void FireOnClearAll()
		{
			if (this.OnClearAll != null)
			{
				try
				{
					this.OnClearAll(this, EventArgs.Empty);
				}
				catch {}
			}
		}

		internal void FireOnCreate(Guid guidDevicePlc, out bool error)
		{
			// error defaults to false and is copied from args.Error only after all handlers
			// return, so having no subscriber or a subscriber that throws both leave it false;
			// with several handlers on the shared args, only the last Error value set counts.
			error = false;
			if (this.OnCreate != null)
			{
				try
				{
					LxdGeneratorCreateEventArgs args = new LxdGeneratorCreateEventArgs(guidDevicePlc);

					this.OnCreate(this, args);

					error = args.Error;
				}
				catch {}
		}	}

		internal void FireOnAddToLxdApplication(PELTELOR.ElreVia.DeviceObject.IDeviceObject devicePlc,
												XmlTextWriter xmlWriter, XmlTextWriter xmlWriterDe)
		{
			if (this.OnAddToLxdApplication != null)
			{
				try
				{
					// Both writers are passed in the event args so that subscribers can write into
					// them.
					this.OnAddToLxdApplication(this, new LxdGeneratorAddToLxdEventArgs(xmlWriter, xmlWriterDe, devicePlc));
				}
				catch {}
			}	
		}

		internal void FireOnAddDefaultValues(PELTELOR.ElreVia.DeviceObject.IDeviceObject devicePlc,
			List<LxdGeneratorAddTaDefaultsEventArgs.DefaultValueEntry> defaultValues)
		{
			if (this.OnAddTaDefaults != null)
			{
				try
				{
					this.OnAddTaDefaults(this, new LxdGeneratorAddTaDefaultsEventArgs(devicePlc, defaultValues));
				}
				catch {}
			}			
		}
		#endregion
	}
}
