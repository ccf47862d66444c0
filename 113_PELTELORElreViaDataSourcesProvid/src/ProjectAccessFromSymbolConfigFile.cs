/*
 * Opens the project named in a symbol configuration file read-only, and looks up the device and
 * application that the file names. The constructor does all the work: it stops at the first
 * failure and records a message, and Problems lists the parser's messages first and then its own.
 * Dispose closes the project, so callers should wrap it in using once they have read
 * ApplicationMos.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic
{
	/// <summary>
	/// Via a symbol config file, opens the referenced project and finds the reverenced application.
	/// This project is opened just for a short time and closed afterwards. In case there was already an opened 
	/// project instance, the opened project is figured out.
	/// </summary>
	internal class ProjectAccessFromSymbolConfigFile : IDisposable
	{
		#region fields

		/// <summary>
		/// Holds at most one message, because the constructor stops at the first failure.
		/// </summary>
		private List<string> _problems = new List<string>();
		private Core.IProject _project;
		private IMetaObjectStub _mosApp;
		private readonly SimpleSymbolConfigParser _symbolFileInfo;
		private bool _disposed;

		#endregion

		#region constructors

		internal ProjectAccessFromSymbolConfigFile(SimpleSymbolConfigParser symbolFileInfo)
		{
			_symbolFileInfo = symbolFileInfo;

			// If the file could not be parsed, the project path, device or application name may be
			// null, so no open is attempted.
			if (_symbolFileInfo.Problems.Any())
				return;

			string problem = CheckedOpenProject();

			if (problem == null)
			{
				problem = CheckedFindApplication();

				if (problem != null)
					_problems.Add(problem);

				return;
			}

			_problems.Add(problem);
		}

		internal ProjectAccessFromSymbolConfigFile(string path) : this(new SimpleSymbolConfigParser(path))
		{
		}

		#endregion

		#region properties

		/// <summary>
		/// Built lazily, so each enumeration reflects both lists at that moment.
		/// </summary>
		internal IEnumerable<string> Problems => _symbolFileInfo.Problems.Concat(_problems);

		internal IMetaObjectStub ApplicationMos => _mosApp;

		#endregion
		#region methods

		private string CheckedFindApplication()
		{
			// Guid.Empty and false include every visible device. The match ignores case and takes
			// the first one in name order.
			var mosDev = Utilities.GetAllPlcLogicDevices(_project.Handle, Guid.Empty, false).Where(mos => mos.Name.Equals(_symbolFileInfo.DeviceName, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
			if (mosDev != null)
			{
				var mosPlc = Utilities.FindPlcLogicObject(mosDev.ProjectHandle, mosDev.ObjectGuid);
				// Only applications that are direct children of the device's PLC logic object are
				// searched.
				_mosApp = Utilities.GetSubApplications(mosPlc.ProjectHandle, mosPlc.ObjectGuid).Where(mos => mos.Name.Equals(_symbolFileInfo.ApplicationName, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();

				if (_mosApp != null)
				{
					// ok
					return null;
				}

				return string.Format(Strings.Project_AppNotFound, _symbolFileInfo.DeviceName, _symbolFileInfo.ApplicationName);
			}

			return string.Format(Strings.Project_DeviceNotFound, _symbolFileInfo.DeviceName);
		}

		private string CheckedOpenProject()
		{
			if (!AuthFile.Exists(_symbolFileInfo.ProjectFilePath))
			{
				return string.Format(Strings.Project_NotFound, _symbolFileInfo.ProjectFilePath);
			}

			try
			{
				// Opened read-only. Any exception becomes a problem message instead of
				// propagating.
				_project = APEnvironment.Engine.Projects.OpenProject(_symbolFileInfo.ProjectFilePath, new Guid[] { ProjectAttributes.ReadOnly });
				return null;
			}
			catch
			{
				return string.Format(Strings.Project_CouldNotOpen, _symbolFileInfo.ProjectFilePath);
			}
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!_disposed)
			{
				if (disposing)
				{
					_project?.Close();
					_project = null;
				}
			}
			// Set even when disposing is false, so later calls never try to close the project.
			_disposed = true;
		}

		public void Dispose()
		{
			Dispose(true);
		}

		#endregion
	}
}
