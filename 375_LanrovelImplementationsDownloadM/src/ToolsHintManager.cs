using log4net;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using Lanrovel.Engineering;
using Lanrovel.Engineering.ZenmeTo.Contracts.Model;
using Lanrovel.Engineering.ZenmeTo.Contracts.Services;
using Lanrovel.Engineering.PackageManagement.Contracts;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.SystemManagement.Utilities;

using Unity;

namespace Lanrovel.Implementations.DownloadManagement
{
	#region Class - ToolsHintManager

	/// <summary>
	/// Gets stale tools and packages based on hint file on LPK server.
	/// Last installed hint file which get stored on local client which can be compared with hint file on LPK server to check 
	/// if there is an update available.
	/// </summary>
	[Component]
	internal class ToolsHintManager : IToolsHintManager
	{
		#region Fields

		/// <summary>
		/// Wrapper Instance for writing Debug, Info, Error and Fatal messages
		/// </summary>
		private static ITracing tracing;

		/// <summary>
		/// The tools hint file's name
		/// </summary>
		private const string ToolHintFile = "ToolHintFile.xml";

		/// <summary>
		/// The tools hint file's root node name
		/// </summary>
		private const string ToolsHintParentNode = "LanrovelToolHints";		

		/// <summary>
		/// Whether an update is available or not
		/// </summary>
		private static bool isUpdateAvailable;

		#endregion

		#region Constructor & Destructor

		/// <summary>
		/// Initializes a new instance of the ToolsHintManager class.
		/// </summary>
		public ToolsHintManager()
		{
			// tracing is static, so the most recently constructed instance supplies the tracer
			// used by the static helpers.
			tracing = SystemManager.GetTracing(this);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the repository to the module cache.
		/// </summary>
		/// <value>The injected module repository.</value>
		[Dependency]
		public IModuleRepository ModuleRepository { get; set; }

		/// <summary>
		/// Gets or sets the download manager.
		/// </summary>
		/// <value>The injected download manager.</value>
		[Dependency]
		public IDownloadManager DownloadManager { get; set; }

		/// <summary>
		/// Manage JalreRio.
		/// </summary>
		[Dependency]
		public IZenmeTo ZenmeTo { get; set; }

		#endregion

		#region Public Methods

		/// <summary>
		/// Lifecycle StartUp method. Called when the application gets initialized
		/// and this service gets started.
		/// </summary>
		public void StartUp()
		{
			try
			{
				// A failed injection is only logged, so the dependency properties may be null
				// later and those calls then fail inside their own catch blocks.
				SystemManager.InjectServices(this);				
			}
			catch (Exception ex)
			{
				tracing.Exception(ex);
			}
		}

		/// <summary>
		/// If the tool hint file on server is different from last installed Tool hint file, then it means update is available.
		/// </summary>
		/// <returns>Flag which returns whether update is available or not.</returns>
		public bool IsToolsUpdateAvailable()
		{
			FileInfo lastInstalledHintFilePath = null;
			FileInfo toolsHintFilePath = null;
			string lastInstalledChecksum = null;

			try
			{
				// Checking if any Hint file is there in local machine
				lastInstalledHintFilePath = ModuleRepository.GlobalInstallationFolder.AddFileName(ToolHintFile);
				toolsHintFilePath = DownloadManager.TempFolder.AddFileName(ToolHintFile);
				if (lastInstalledHintFilePath != null)
				{
					if (!lastInstalledHintFilePath.Exists)
					{
						//No Tool hint file exists in created folder. So creating with empty checksum.
						CreateDefaultClientHintFile(lastInstalledHintFilePath);
					}

					//Reading checksum values from hint files
					lastInstalledChecksum = ReadChecksumFromHintFile(lastInstalledHintFilePath.FullName);
				}

				string toolsHintFileChecksum;
				if (toolsHintFilePath != null && File.Exists(toolsHintFilePath.FullName))
				{
					toolsHintFileChecksum = ReadChecksumFromHintFile(toolsHintFilePath.FullName);
				}
				else
				{
					//No Hint file from server, so no update is indicated.
					return false;
				}

				//Compare to get indication of update
				if (lastInstalledChecksum != null && toolsHintFileChecksum != null && (lastInstalledChecksum.Trim() == toolsHintFileChecksum.Trim()))
				{
					//No update only when hint file content is same...Else, ensure update.
					isUpdateAvailable = false;
				}
				else
				{
					isUpdateAvailable = true;
				}

			}
			catch (Exception exc)
			{
				tracing.Exception(exc);
			}
			finally
			{
				lastInstalledHintFilePath = null;
				toolsHintFilePath = null;
			}
			// isUpdateAvailable is static, so when an exception is logged above this returns the
			// value from the last successful check of any instance.
			return isUpdateAvailable;
		}

		/// <summary>
		/// Read the JalreRioHints file from the server.
		/// </summary>
		/// <returns>An array of tools detected in the hints file else null.</returns>
		public LanrovelToolHintsTool[] ReadServerHintFile()
		{
			LanrovelToolHintsTool[] newTools = null;
			FileInfo toolsHintFilePath = null;

			try
			{
				//the file is opened with shared access, so that concurrent changes don't generate exceptions while reading.
				toolsHintFilePath = DownloadManager.TempFolder.AddFileName(ToolHintFile);
				if (File.Exists(toolsHintFilePath.FullName))
				{
					// Shared read-write access lets the file be rewritten while it is read without
					// failing the open.
					using (FileStream stream = File.Open(toolsHintFilePath.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
					{
						XmlReader reader = XmlReader.Create(stream);
						XmlSerializer serializer = new XmlSerializer(typeof(LanrovelToolHints));
						// A file that deserializes to something else leaves newTools null, which
						// callers treat as no server hint file.
						if (serializer.Deserialize(reader) is LanrovelToolHints lanrovelToolHints)
						{
							newTools = lanrovelToolHints.Tools;
						}
					}
				}
			}
			catch (Exception exc)
			{
				tracing.Exception(exc);
			}
			finally
			{
				toolsHintFilePath = null;
			}
			return newTools;
		}

		/// <summary>
		/// Gets new tools based on hint file and client machine tools list.
		/// </summary>
		/// <returns>The new Tools list created based on comparison of tool hint files and local tools list. Null if no hint file from the server exists.</returns>
		public IList<LanrovelToolHintsTool> RetrieveNewToolsList()
		{
			var outdatedTools = new List<LanrovelToolHintsTool>();
			try
			{
				IList<IProgram> localJalreRio = ZenmeTo.GetInstalledToolsList();
				LanrovelToolHintsTool[] serverTools = ReadServerHintFile();

				//If no hint file found on server then no new tool presumed. Return null.
				if (serverTools == null)
				{
					// Null, not an empty list, tells the caller that no server hint file exists; a
					// parse failure also ends up here.
					return null;
				}
				//server hint file might be empty or might have values
				bool found = false;
				bool color = false;
				foreach (LanrovelToolHintsTool serverTool in serverTools)
				{
					foreach (var localTool in localJalreRio)
					{
						// Whitespace is stripped from both names and the match ignores case, so
						// "Tool A" and "toola" count as the same tool.
						string mstrSToolName = Regex.Replace(serverTool.name, @"\s", "");
						string mstrLToolName = Regex.Replace(localTool.Title, @"\s", "");
						if (string.Equals(mstrSToolName, mstrLToolName, StringComparison.OrdinalIgnoreCase))
						{
							found = true;
							if (localTool.ExecutableInfos.Count == 0)
							{
								found = false;
							}
							foreach (var exeInfo in localTool.ExecutableInfos)
							{
								int res = 0;
								Version packageVersion = null;
								//If a Service Pack exists, then the version on the server is most likely the full version and the version from the package metadata is too
								//Different Service Packs do not have a different Version number, so appending that to the version from the package metadata is required
								//Also, the Version number from the package metadata may be outright false if it was not installed properly
								if (!string.IsNullOrEmpty(exeInfo.ServicePack))
								{
									// If the service pack version does not parse, packageVersion
									// stays null and this executable is treated as up to date.
									Version.TryParse(exeInfo.ServicePackVersion, out packageVersion);
								}
								else
								{
									packageVersion = exeInfo.Version;
								}
								if (!string.IsNullOrEmpty(serverTool.Version) && packageVersion != null)
								{
									Version serverVersion = null;
									string versionOnly = serverTool.Version;
									//if the string includes a build date appended via brackets "(" and ")" we have to rip it apart
									//we assume that the version number defined in your tools hints file is correct!
									int i = serverTool.Version.IndexOf('(');
									// Only an opening bracket after the first character is cut, so
									// "1.2.3 (build)" becomes "1.2.3 "; a string starting with "("
									// is parsed as it is and fails.
									if (i > 0)
									{
										versionOnly = serverTool.Version.Substring(0, i);
									}
									if (Version.TryParse(versionOnly, out serverVersion) && serverVersion != null)
									{
										res = serverVersion.CompareTo(packageVersion);
									}
								}

								// res stays 0 when the server version is missing, has no number
								// before "(", or fails to parse, or when the package version
								// cannot be read; 0 counts as up to date, so such a tool is never
								// reported as newer.
								if (res < 1)
								{
									//all packages are already there, set color to false(the tool is not stale, it has no new packages/no new version)
									color = false;
									// One executable at or above the server version ends the scan
									// for this tool, and color is reset even if earlier
									// executables were older.
									break;
								}

								color = true;
							}
							// A newer server version keeps the scan going over the remaining local
							// tools, so a later local entry with the same name can still clear
							// color.
							if (color)
							{
								continue; //show the tool regardless if it is already "checked" 
							}

							break;
						}

						// Reached only for local tools whose name does not match, so after the
						// loop found reflects only the last local tool visited, unless a match
						// broke out early.
						found = false;
					}

					// With no local tools at all the inner loop never runs and found keeps its
					// initial value, false, so the server tool is added.
					if (!found || color)
					{
						//new tool available on server
						outdatedTools.Add(serverTool);
						// color is reset so a stale tool does not carry over into the next server
						// tool; found is not reset here.
						color = false;
					}
				}
			}
			catch (Exception exc)
			{
				tracing.Exception(exc);
			}
			// On an exception the tools collected so far are returned rather than null.
			return outdatedTools;
		}

		/// <summary>
		/// Updates the local tools hints file on the client with the one the server. 
		/// </summary>
		public void SaveServerChecksum()
		{
			FileInfo localFilePath = ModuleRepository.GlobalInstallationFolder.AddFileName(ToolHintFile);
			FileInfo serverFilePath = DownloadManager.TempFolder.AddFileName(ToolHintFile);
			// File watcher events are turned off so that copying over the local hint file does not
			// trigger a handler for the hint file.
			DownloadManager.ToolHintsFileWatcher.EnableRaisingEvents = false;
			try
			{
				// Exceptions other than IOException are not caught here; the watcher is enabled
				// again in the finally block.
				File.Copy(serverFilePath.FullName, localFilePath.FullName, true);
			}
			catch (IOException)
			{
				// A single retry after one second covers a file briefly held by another process; a
				// second failure is only logged.
				Thread.Sleep(1000);
				try
				{
					File.Copy(serverFilePath.FullName, localFilePath.FullName, true);
				}
				catch (Exception ex)
				{
					tracing.Exception(ex);
				}
			}
			finally
			{
				// Runs whether or not an exception escaped the copy attempts.
				DownloadManager.ToolHintsFileWatcher.EnableRaisingEvents = true;
			}
		}

		#endregion

		/// <summary>
		/// Read the checksum value from root node from the provided hint file
		/// </summary>
		/// <param name="filePath">The path to hint file on local machine/server</param>
		/// <returns>Returns the Checksum of the xml file if exists.</returns>
		private static string ReadChecksumFromHintFile(string filePath)
		{
			string checkSum = null;
			var fi = new FileInfo(typeof(ToolsHintManager).Assembly.Location);
			DirectoryInfo directory = fi.Directory;
			if (directory != null)
			{
				// The schema sits next to this assembly under the hint file's name with "xml"
				// replaced by "xsd", giving "ToolHintFile.xsd".
				XmlSchema xsd = LoadXmlSchema(Path.Combine(directory.FullName, ToolHintFile.Replace("xml", "xsd")));
				var doc = new XmlDocument();
				var settings = new XmlReaderSettings
				{
					IgnoreWhitespace = true,
					IgnoreComments = true,
					ValidationType = ValidationType.Schema
				};
				settings.Schemas.Add(xsd);

				// A missing or invalid schema throws before this point and the exception reaches
				// the caller, unlike load and validation errors, which are logged and yield null.
				XmlReader reader = XmlReader.Create(filePath, settings);
				try
				{

					doc.Load(reader);

					XmlElement rootNode = doc.DocumentElement;
					// A root element with any other name yields a null checksum, which is treated
					// as an update.
					if (rootNode != null && (rootNode.Name == ToolsHintParentNode))
					{
						checkSum = (rootNode).GetAttribute("Checksum");
					}
				}
				catch (Exception ex)
				{
					tracing.Exception(ex);
				}
				finally
				{
					reader.Close();
				}
			}
			return checkSum;
		}

		/// <summary>
		/// Read the schema of the hint file
		/// </summary>
		/// <param name="schemaFilePath">The path to the hint file</param>
		/// <returns>The schema of the used hint file version</returns>
		private static XmlSchema LoadXmlSchema(string schemaFilePath)
		{
			if (!File.Exists(schemaFilePath))
			{
				throw new ApplicationException("[Tools hint file] Xml schema not found: \n \"" + Path.GetFileName(schemaFilePath) + "\"");
			}

			var file = new FileInfo(schemaFilePath);
			try
			{
				// Any schema warning or error reaches readSchemaEventHandler, which throws, so the
				// schema is used only when it reads without any event.
				return XmlSchema.Read(new XmlTextReader(file.FullName), readSchemaEventHandler);
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Error while reading Tools hint file schema", ex);
			}
		}

		/// <summary>
		/// This callback is called if the Xml Schema Document could not be loaded.
		/// </summary>
		/// <param name="sender">Object which sent the call back</param>
		/// <param name="validationEventArgs">The argument which is exception that gets triggered. Raising an Exception</param>
		/// <exception cref="ApplicationException">
		/// Raising an exception to let the calling method to be aware that the Hint file couldn't be read.
		/// </exception>
		private static void readSchemaEventHandler(Object sender, ValidationEventArgs validationEventArgs)
		{
			// Thrown from inside XmlSchema.Read and wrapped again by LoadXmlSchema.
			throw new ApplicationException("[Tools hint file] Error while reading Xml schema", validationEventArgs.Exception);
		}

		/// <summary>
		/// Create the default hint file with empty values.
		/// File would be created in the local installation folder.
		/// </summary>
		/// <param name="lastInstalledHintFile">The default hint file.</param>
		private void CreateDefaultClientHintFile(FileInfo lastInstalledHintFile)
		{
			var doc = new XmlDocument();
			// Create the root node 
			XmlElement rootNode = doc.CreateElement(ToolsHintParentNode);
			doc.AppendChild(rootNode);

			(rootNode).SetAttribute("SchemaVersion", "0");
			(rootNode).SetAttribute("Checksum", string.Empty);

			// As in SaveServerChecksum, the watcher is paused while the local file is written and
			// enabled again afterwards, even if an unhandled exception escapes.
			DownloadManager.ToolHintsFileWatcher.EnableRaisingEvents = false;
			try
			{
				doc.Save(lastInstalledHintFile.FullName);
			}
			catch (IOException)
			{
				Thread.Sleep(1000);
				try
				{
					doc.Save(lastInstalledHintFile.FullName);
				}
				catch (Exception ex)
				{
					tracing.Exception(ex);
				}
			}
			finally
			{
				DownloadManager.ToolHintsFileWatcher.EnableRaisingEvents = true;
			}
		}

		#region IToolsHintManager Members

		/// <summary>
		/// Gets or sets a value indicating whether [tools tab page visited].
		/// </summary>
		/// <value>
		/// <c>true</c> if [tools tab page visited]; otherwise, <c>false</c>.
		/// </value>
		public bool ToolsTabPageVisited { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether [packages tab page visited].
		/// </summary>
		/// <value>
		/// <c>true</c> if [packages tab page visited]; otherwise, <c>false</c>.
		/// </value>
		public bool PackagesTabPageVisited { get; set; }

		#endregion
	}

	#endregion
}
