/*
 * Implements a console tool that manages library repositories, compiles and signs libraries,
 * installs and imports device descriptions, and produces reports and reduced delivery lists of
 * libraries and devices. RunRepTool first hands every visualization-related switch to
 * RepToolVisu.exe with the unchanged argument string. Otherwise it starts the component manager
 * and engine for the named profile, maps the switches to one Action, and calls the handler for
 * that action. Handlers share the lazily created library manager behind ManagedLibraryMgr and the
 * engine's object manager; most return 0 on success, 1 for bad input or a missing target, and 255
 * after an exception. Library-writing actions first attach OnObjectModificationRequested, so while
 * they run only project information objects may be changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Licensing;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.Utilities;
using static PELTELOR.ElreVia.Core.SystemInstances;

namespace PELTELOR.ElreVia.RepTool
{
	/// <summary>
	/// All members are static apart from the nested ListOfDevicesEntry class, so state lives in the
	/// static fields below for the whole process.
	/// </summary>
	internal class RepTool
	{
		/// <summary>
		/// Component and object-type GUIDs: GUID_MANAGEDLIBRARYMANAGER creates the library manager,
		/// GUID_SOURCECONTROL keys the profile's version constraint that compileLibsRecurs clears,
		/// and GUID_LIBMANOBJECT creates and registers the library manager object of the temporary
		/// project.
		/// </summary>
		private static readonly Guid GUID_MANAGEDLIBRARYMANAGER     = new Guid("{2846AD45-4AB1-4511-8FB7-FA0376C588D6}");
  		private static readonly Guid GUID_PROJECTINFOOBJECTTYPE    = new Guid("{085AFE48-C5D8-4ea5-AB0D-B35701FA6009}");
  		private static readonly Guid GUID_SOURCECONTROL            = new Guid("{51F0CA45-BDB5-40bf-B598-E54EE8410AAB}");
  		private static readonly Guid GUID_LIBMANOBJECT             = new Guid("{ADB5CB65-8E1D-4a00-B70A-375EA27582F3}");
  		private static readonly Guid GUID_TEXTLISTEXPORTER         = new Guid("{60D653EB-4AA4-42C6-9BCC-36D9CB315F0C}");
  		private static readonly Guid GUID_LOCALIZATIONIMPORTER     = new Guid("{5DEB3601-0B1C-4873-8AAA-18F78B6AE3D8}");

		/// <summary>
		/// Cache behind ManagedLibraryMgr; it stays null until first use, which must come after
		/// RunRepTool has set up the component manager.
		/// </summary>
		private static IManagedLibraryManager s_managedLibraryMgr = null;

		/// <summary>
		/// Switches that are reported to the licensing initialization; only the keys matter and
		/// every value stays null.
		/// </summary>
		private static Dictionary<string, object> s_LicencedPluginRequieringCommands = new Dictionary<string, object>();

		static RepTool()
		{
			s_LicencedPluginRequieringCommands.Add("installVisuElements", null);
			s_LicencedPluginRequieringCommands.Add("uninstallVisuElements", null);
			s_LicencedPluginRequieringCommands.Add("installVisuElementsToExtension", null);
			s_LicencedPluginRequieringCommands.Add("uninstallVisuElementsFromExtension", null);
			s_LicencedPluginRequieringCommands.Add("createVisualElementInterface", null);
			s_LicencedPluginRequieringCommands.Add("checkVisualElementInterface", null);
		}

		/// <summary>
		/// Returns true as soon as any switch equals a key exactly (case-sensitive); an empty
		/// switch array gives false.
		/// </summary>
		private static bool UsesLicencedPlugin(string[] stSwitches)
		{
			foreach (string stSwitch in stSwitches)
			{
				if (s_LicencedPluginRequieringCommands.ContainsKey(stSwitch))
				{
					return true;
				}
			}

			return false;
		}
  		
  		/// <summary>
  		/// The order of steps is fixed: print banner and arguments, validate the command line,
  		/// delegate visualization switches, start the plug-in cache and engine under the requested
  		/// profile, pick one action, run it, and in finally restore the profile and shut the engine
  		/// down.
  		/// </summary>
  		internal static int RunRepTool()
        {
			bool bWaitForKey = false;
			bool bCompileLibsRecurs = false;
			VersionConstraint originalVersionConstraints = null;
			Profile profile = null;

	        // Version Information	
			Console.WriteLine(((AssemblyTitleAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyTitleAttribute), false)).Title);
			Console.WriteLine(((AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyCopyrightAttribute), false)).Copyright);
  			Console.WriteLine();
			// Log command line
			string stArguments = CommandLine.CommandLineWithoutExeName;
  			// The argument string without the executable name is kept because it is passed
  			// unchanged to RepToolVisu.exe below.
  			Console.WriteLine("Arguments: " + stArguments);
  			Console.WriteLine();

            // Command line
            CommandLine cmdLine = new CommandLine();
			Action action = Action.None;
			// A parse error prints the message and the usage text and ends with 1 before any
			// component is started.
			if (cmdLine.HasError)
			{
				Error(cmdLine.Error);
				return 1;
			}
				
			// Ensure profile is specified
			string stProfileName = cmdLine.GetOptionValue("profile");;
			// Every action, including the delegated ones, needs the profile option; without it the
			// run ends with 1.
			if (stProfileName == null)
			{
				Error("No profile name specified.");
				return 1;
			}

            try
            {
	            // Temporarily save actions and prompt
	            foreach (string stSwitch in cmdLine.Switches)
	            {
		            // This first pass runs before any engine start-up; the first visualization
		            // switch met in switch order causes the delegation and returns from the
		            // method.
		            switch (stSwitch)
		            {
			            case "createVisuElemRepos" :
			            case "clearVisuElemRepos" :
			            case "removeVisuElemRepos" :
			            case "destroyVisuElemRepos" :
			            case "moveVisuElemRepos" :
			            case "installVisuElements" :
			            case "uninstallVisuElements" :
			            case "createVisualElementInterface" :
			            case "checkVisualElementInterface" :
			            case "checkVisualElementProfile" :
						case "installHtml5Element" :
						case "uninstallHtml5Element" :
			            case "createVisuStylesRepos" :
			            case "removeVisuStylesRepos" :
			            case "destroyVisuStylesRepos" :
			            case "moveVisuStylesRepos" :
			            case "installVisuStyle":
			            case "uninstallVisuStyle" :
			            case "exportImportElementTextLists" :
			            case "installVisuElementsToExtension" :
			            case "uninstallVisuElementsFromExtension" :
			            case "exportVisuProfileLocalization" :
			            case "exportVisuExtensionLocalization" :
			            case "importVisuProfileLocalization" :
			            case "importVisuExtensionLocalization" :
			            {
							// Starts RepToolVisu.exe from the folder of this assembly with the
							// same arguments and captured standard output; the finally block
							// further down belongs to the second stage and is not reached from
							// here, so a prompt flag has no effect on delegated runs.
							ProcessStartInfo psi	= new ProcessStartInfo();
						    psi.UseShellExecute	= false;
						    psi.RedirectStandardOutput = true;
						    psi.FileName	= Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "RepToolVisu.exe");
					    	psi.Arguments	= stArguments;
  							Console.WriteLine("Starting RepToolVisu.exe..");

  							using (Process process	= Process.Start(psi))
						    {
							    // Reading the whole output before WaitForExit lets the child keep
							    // writing into the redirected pipe; the collected output is
							    // printed only after the child ends, and its exit code becomes
							    // this tool's exit code.
							    string stOutput			= process.StandardOutput.ReadToEnd();
							    process.WaitForExit();
  								Console.WriteLine(stOutput);
								return process.ExitCode;
							}
						}

				        // The prompt switch only sets the flag; the second stage's finally block
				        // waits for a key when it is set.
				        case "prompt":
							bWaitForKey = true;
							break;
		            }
	            }
            } catch (Exception e)
            {
	            // Any failure while starting or reading the child process ends the run with 255.
	            Console.WriteLine(e.Message);
	            return 255;
            }

            try
            {
				// Set up profile and load active profile
	            ComponentManager compManager = new ComponentManager4();
	            bool bRemotingServicesAvailable = false;
	            // The plug-in cache is initialized before the profile is read or made active; the
	            // licensing reporter is told whether any switch is one of the licensed-plug-in
	            // commands.
	            compManager.InitializePlugInCache(null, new ConsoleLicensingInitializationReporter(UsesLicencedPlugin(cmdLine.Switches)), ref bRemotingServicesAvailable);
	            
	            // Only the compileLibsRecurs switch triggers the source-control change below;
	            // compileAndSignLibsRecurs does not.
	            foreach (string stSwitch in cmdLine.Switches)
	            {
		            if (stSwitch == "compileLibsRecurs")
		            {
						bCompileLibsRecurs = true;
		            }
	            }

	            // switch SourceControl off ?
				if (bCompileLibsRecurs) {
	            	// The profile's source-control version constraint is kept in
	            	// originalVersionConstraints, set to null and the profile saved before it
	            	// becomes active, so the run works under the changed profile; the finally
	            	// block writes the kept constraint back.
	            	profile = compManager.ProfileList.GetProfile(stProfileName);
	            	originalVersionConstraints = profile.GetVersionConstraint(GUID_SOURCECONTROL);
	            	profile.SetVersionConstraint(GUID_SOURCECONTROL, null);
	            	compManager.ProfileList.SaveProfile(stProfileName, profile);
				}
				compManager.ActiveProfileName = stProfileName;
	            
	            // Create system instances, and shut down on exit
				compManager.CreateSystemInstances();
				// The engine is initialized right after the system instances exist and before any
				// handler uses it, ObjectMgr or the device repository; engines without IEngine2 or
				// IEngine7 simply skip those two steps.
				SystemInstances.Engine.Initialize();
				if (SystemInstances.Engine is IEngine2)
				{
					((IEngine2)SystemInstances.Engine).SetMessageService(new MessageService());
				}
				if (SystemInstances.Engine is IEngine7)
				{
					((IEngine7)SystemInstances.Engine).ReportConsoleReady();
				}
	            
	            // Process the remaining switches
	            foreach (string stSwitch in cmdLine.Switches)
	            {
		            // Each switch overwrites action, so with several action switches the last one
		            // wins; any switch not listed here prints the usage text and ends with 1
		            // before any action runs.
		            switch (stSwitch)
		            {
			            case "createLibRepos" :
				            action = Action.CreateLibRepos;
				            break;
			            case "removeLibRepos" :
				            action = Action.RemoveLibRepos;
				            break;
						case "destroyLibRepos" :
				            action = Action.DestroyLibRepos;
				            break;
			            case "moveLibRepos" :
				            action = Action.MoveLibRepos;
				            break;
			            case "checkLibRepos" :
				            action = Action.CheckLibRepos;
				            break;
			            case "dumpLibsAsCSV" :
				            action = Action.DumpLibsAsCSV;
				            break;
			            case "installLib" :
				            action = Action.InstallLib;
				            break;
			            case "installLibsRecurs" :
				            action = Action.InstallLibsRecurs;
				            break;
			            case "compileLib":
				            action = Action.CompileLib;
				            break;
			            case "compileLibsRecurs":
				            action = Action.CompileLibsRecurs;
				            break;
						case "compileAndSignLib":
							action = Action.CompileAndSignLib;
							break;
						case "compileAndSignLibsRecurs":
							action = Action.CompileAndSignLibsRecurs;
							break;
						case "calculateReducedListOfLibraries":
				            action = Action.CalculateReducedListOfLibraries;
				            break;
			            case "calculateReducedListOfDevices":
				            action = Action.CalculateReducedListOfDevices;
				            break;
						case "checkLibraryAndDeviceRepository":
				            action = Action.CheckLibraryAndDeviceRepository;
				            break;
						case "adaptLibsRecurs" :
				            action = Action.AdaptLibsRecurs;
				            break;
						case "uninstallLib" :
				            action = Action.UninstallLib;
				            break;
			            case "installDevice" :
				            action = Action.InstallDevice;
				            break;
			            case "importDevice":
				            action = Action.ImportDevice;
				            break;
			            case "uninstallDevice" :
				            action = Action.UninstallDevice;
				            break;
                        case "installDevicesRecurs":
                            action = Action.InstallDevicesRecurs;
                            break;
                        case "checkLibAttributesSvn":
                            action = Action.CheckLibAttributesSvn;
                            break;
			            default:
				            Error(string.Format("Unknown action '{0}' specified.", stSwitch));
				            return 1;
		            }
	            }

	            // Each case checks the number of positional subjects before calling its handler,
	            // and the handler's return value becomes the process exit code.
	            switch (action)
	            {
		            case Action.CreateLibRepos:
						if (cmdLine.Subjects.Length != 2)
						{
							Error("--createLibRepos requires two parameters.");
							return 1;
						}
						return CreateLibRepos(cmdLine.Subjects[0], cmdLine.Subjects[1]);
		            case Action.RemoveLibRepos:
				    case Action.DestroyLibRepos:
						if (cmdLine.Subjects.Length != 1)
						{
							Error(string.Format("{0} requires one parameter.", (action == Action.RemoveLibRepos) ? "--removeLibRepos" : "--destroyLibRepos"));
							return 1;
						}
						return RemoveLibRepos(cmdLine.Subjects[0], action == Action.DestroyLibRepos);
                    case Action.MoveLibRepos:
						if (cmdLine.Subjects.Length != 2)
						{
							Error("--moveLibRepos requires two parameters.");
							return 1;
						}
						// Int32.Parse accepts any signed integer text; non-numeric or out-of-range
						// text lands in the catch and ends with 1, and the parsed value goes to
						// MoveRepository unchanged.
						Int32 iIndex = -1;
						try
						{
							iIndex = Int32.Parse(cmdLine.Subjects[1]);
						}
						catch
						{
							Error("--moveLibRepos requires a positive integer as <index> parameter");
							return 1;
						}
						return MoveLibRepos(cmdLine.Subjects[0], iIndex);
		            case Action.CheckLibRepos:
						if (cmdLine.Subjects.Length != 1)
						{
							Error("--checkLibRepos requires one parameter.");
							return 1;
						}
						return CheckLibRepos(cmdLine.Subjects[0]);
		            case Action.DumpLibsAsCSV:
						// The modification guard is attached before the argument check and stays
						// attached for the rest of the process.
						ObjectMgr.ObjectModificationRequested += OnObjectModificationRequested;
						if (cmdLine.Subjects.Length != 2)
						{
							Error("--dumpLibsAsCSV requires two parameters.");
							return 1;
						}
						return DumpLibsAsCSV(cmdLine.Subjects[0], cmdLine.Subjects[1]);
		            case Action.InstallLib:
						ObjectMgr.ObjectModificationRequested += OnObjectModificationRequested;
						if (cmdLine.Subjects.Length != 1)
						{
							Error("--installLib requires one parameter.");
							return 1;
						}
						return InstallLib(cmdLine.GetOptionValue("repos"), cmdLine.Subjects[0]);
		            case Action.InstallLibsRecurs:
						ObjectMgr.ObjectModificationRequested += OnObjectModificationRequested;
						if (cmdLine.Subjects.Length != 1)
						{
							Error("--installLibsRecurs requires one parameter.");
							return 1;
						}

                        // Maps the kind option to a flag set; without it all three kinds are
                        // selected. Example: --kind=compiled selects only CompiledLibrary, so only
                        // *.compiled-library files are installed.
                        EKindOfLibrary kindOfLibrary = EKindOfLibrary.None;
						if (cmdLine.GetOptionValue("kind") != null)
						{
							switch (cmdLine.GetOptionValue("kind"))
							{
								case "compiled":
									kindOfLibrary = EKindOfLibrary.CompiledLibrary;
									break;
								case "compiled-v3":
									kindOfLibrary = EKindOfLibrary.CompiledLibraryV3;
									break;
								case "uncompiled":
									kindOfLibrary = EKindOfLibrary.SourceLibrary;
									break;
								case "all":
									kindOfLibrary = EKindOfLibrary.SourceLibrary | EKindOfLibrary.CompiledLibrary | EKindOfLibrary.CompiledLibraryV3;
									break;
								default:
									Error("--kind accepts one of 'compiled', 'compiled-v3', 'uncompiled', or 'all'");
									return 1;
								}
						}
						else
						{
							kindOfLibrary = EKindOfLibrary.SourceLibrary | EKindOfLibrary.CompiledLibrary | EKindOfLibrary.CompiledLibraryV3;
						}

						int nRes = 0;
						// Runs one complete recursive install per selected flag, in the order
						// Enum.GetValues returns them (ascending underlying value), and stops
						// before the next kind once a pass returns nonzero; for example, if the
						// first selected pass returns 255, the later kinds are skipped.
						foreach (EKindOfLibrary kindOfLibraryFlag in Enum.GetValues(typeof(EKindOfLibrary)).Cast<EKindOfLibrary>())
						{
							if (nRes != 0)
							{
								break;
							}
							// Nothing and All are not valid flags
							if (kindOfLibraryFlag != EKindOfLibrary.None && ((kindOfLibraryFlag & kindOfLibrary) != 0))
							{
								nRes = InstallLibsRecurs(cmdLine.GetOptionValue("repos"), cmdLine.Subjects[0], kindOfLibraryFlag);
							}
						}

						return nRes;
		            case Action.CompileLib:
						ObjectMgr.ObjectModificationRequested += OnObjectModificationRequested;
						if (cmdLine.Subjects.Length != 1)
						{
							Error("--compileLib requires one parameter.");
							return 1;
						}
						return CompileLib(cmdLine.Subjects[0]);
		            case Action.CompileLibsRecurs:
						ObjectMgr.ObjectModificationRequested += OnObjectModificationRequested;
						if (cmdLine.Subjects.Length != 1)
						{
							Error("--compileLibsRecurs requires one parameter.");
							return 1;
						}
						return CompileLibsRecurs(cmdLine.Subjects[0]);
					case Action.CompileAndSignLib:
					{
						ObjectMgr.ObjectModificationRequested += OnObjectModificationRequested;
						if (cmdLine.Subjects.Length != 1)
						{
							Error("--compileAndSignLib requires one parameter.");
							return 1;
						}
						// The thumbprint is mandatory; the timestamping URL may be missing and is
						// then passed on as null.
						var stSignatureThumbprint = cmdLine.GetOptionValue("signaturethumbprint");
						if (String.IsNullOrEmpty(stSignatureThumbprint))
						{
							Error("--compileAndSignLib requires option --signaturethumbprint");
							return 1;
						}
						var stTimestampingServerUrl = cmdLine.GetOptionValue("timestampingserverurl");
						return CompileAndSignLib(cmdLine.Subjects[0], stSignatureThumbprint, stTimestampingServerUrl);
					}
					case Action.CompileAndSignLibsRecurs:
					{
						ObjectMgr.ObjectModificationRequested += OnObjectModificationRequested;
						if (cmdLine.Subjects.Length != 1)
						{
							Error("--compileAndSignLibsRecurs requires one parameter.");
							return 1;
						}
						var stSignatureThumbprint = cmdLine.GetOptionValue("signaturethumbprint");
						if (String.IsNullOrEmpty(stSignatureThumbprint))
						{
							Error("--compileAndSignLibsRecurs requires option --signaturethumbprint");
							return 1;
						}
						var stTimestampingServerUrl = cmdLine.GetOptionValue("timestampingserverurl");
						return CompileAndSignLibsRecurs(cmdLine.Subjects[0], stSignatureThumbprint, stTimestampingServerUrl);
					}
		            case Action.CalculateReducedListOfLibraries:
						// All eight positions must be present; the dependency log, device folder,
						// placeholder file, resolver list and ignore list may be given as empty
						// strings, which switches those steps off in the handler.
						if (cmdLine.Subjects.Length != 8)
						{
							Error("--calculateReducedListOfLibraries requires 8 parameters. The following parameters are possible: " + 
							"\r\n- Original list of libraries file (Input)" +
							"\r\n- Folder with all available libraries (Input)" +
							"\r\n- Placeholder xml file (Input)" +
							"\r\n- Configuration file of repository element resolver (Input)" +
							"\r\n- File of reduced libraries (Output)" +
							"\r\n- Folder of device repository (Input)" +
							"\r\n- File for logging dependencies (Output)" +
							"\r\n- File of libraries to be ignored (Input)");
							return 1;
						}
						// cmdLine.Subjects[0]: Original list of libraries file (Input)
						// cmdLine.Subjects[1]: Folder with all available libraries (Input)
						// cmdLine.Subjects[2]: Placeholder xml file (Input)
						// cmdLine.Subjects[3]: Configuration file of repository element resolver (Input)
						// cmdLine.Subjects[4]: File of reduced libraries (Output)
						// cmdLine.Subjects[5]: Folder of device repository (Input)
						// cmdLine.Subjects[6]: File for logging dependencies (Output)
						// cmdLine.Subjects[7]: File of libraries to be ignored (Input)
		            	return CalculateReducedListOfLibraries(cmdLine.Subjects[0],cmdLine.Subjects[1],cmdLine.Subjects[2],cmdLine.Subjects[3],cmdLine.Subjects[4],cmdLine.Subjects[5],cmdLine.Subjects[6], cmdLine.Subjects[7]);
       		        case Action.CalculateReducedListOfDevices:
						if (cmdLine.Subjects.Length != 2)
						{
							Error("--calculateReducedListOfDevices requires two parameters.");
							return 1;
						}
						return CalculateReducedListOfDevices(cmdLine.Subjects[0], cmdLine.Subjects[1]);
                    case Action.CheckLibraryAndDeviceRepository:
                        if (cmdLine.Subjects.Length != 1)
						{
							Error("--checkLibraryAndDeviceRepository requires one parameter.");
							return 1;
						}
						return CheckLibraryAndDeviceRepository(cmdLine.Subjects[0]);
       		        case Action.AdaptLibsRecurs: 
						ObjectMgr.ObjectModificationRequested += OnObjectModificationRequested;
						if (cmdLine.Subjects.Length != 1)
						{
							Error("--adaptLibsRecurs requires one parameter.");
							return 1;
						}
						return AdaptLibsRecurs(cmdLine.Subjects[0]);
		            case Action.UninstallLib:
						ObjectMgr.ObjectModificationRequested += OnObjectModificationRequested;
						if (cmdLine.Subjects.Length != 1)
						{
							Error("--uninstallLib requires one parameter.");
							return 1;
						}
						return UninstallLib(cmdLine.GetOptionValue("repos"), cmdLine.Subjects[0]);
		            case Action.None:
			            Error("No action specified.");
			            return 1;
			        case Action.InstallDevice:
						// Every subject is a device description file, and all of them go into the
						// first repository source.
						if (cmdLine.Subjects.Length < 1)
						{
							Error("--installDevice requires at least one file to install");
							return 1;
						}
						return InstallDevices(cmdLine.Subjects);
			        case Action.ImportDevice:
			            if (cmdLine.Subjects.Length < 1)
						{
							Error("--importDevice requires at least one file to install");
							return 1;
						}
						// The converter option must parse as a Guid; it names the converter
						// factory component used for every file.
						string stConverterGuid = cmdLine.GetOptionValue("converter");
						if (stConverterGuid == null)
						{
							Error("--importDevice requires option --converter");
							return 1;
						}
						Guid converterGuid;
						try
						{
							converterGuid = new Guid(stConverterGuid);
						}
						catch (Exception)
						{
							Error("Illegal --converter specification");
							return 1;
						}
						return ImportDevices(cmdLine, converterGuid);
		            case Action.UninstallDevice:
			            if (cmdLine.Subjects.Length != 3)
						{
							Error("--uninstallDevice requires arguments <type> <id> <version>");
							return 1;
						}
						return UninstallDevice(cmdLine.Subjects[0], cmdLine.Subjects[1], cmdLine.Subjects[2]);
                    case Action.InstallDevicesRecurs:
			            if (cmdLine.Subjects.Length != 1)
						{
							Error("--installDevicesRecurs requires one argument <folder>");
							return 1;
						}
						return InstallDevicesRecurs(cmdLine.Subjects[0]);
                    case Action.CheckLibAttributesSvn:
			            // With two subjects no reduced list is used: an empty path is passed,
			            // File.Exists returns false for it, and every library found is checked.
			            if (cmdLine.Subjects.Length < 2 || cmdLine.Subjects.Length>3)
						{
							Error("--checkLibAttributesSvn requires two <folder>, <outputfile> or three arguments <folder>, <ReducedListOfLibs>, <outputfile>");
							return 1;
						}
						if(cmdLine.Subjects.Length == 2)
						{
							return CheckLibAttributesSvn(cmdLine.Subjects[0], "", cmdLine.Subjects[1]);
						}
						else
						{
							return CheckLibAttributesSvn(cmdLine.Subjects[0], cmdLine.Subjects[1], cmdLine.Subjects[2]);
						}
			        default:
			            Error(string.Format("Unknown action '{0}' specified.", action.ToString()));
			            return 1;
	            }
            }
            catch (Exception e)
            {
	            // Any exception from start-up or a handler ends the run with 255; the finally
	            // block still runs.
	            Console.WriteLine(e.Message);
	            return 255;
			}
            finally
            {
	          	// restore the source control version constraint of the profile and shut down the engine
              	try {
	          		// The constraint is written back only when one existed before; exceptions here
	          		// and in Shutdown are swallowed so they cannot replace the exit code already
	          		// chosen.
	          		if (bCompileLibsRecurs && profile != null && originalVersionConstraints != null) {
						profile.SetVersionConstraint(GUID_SOURCECONTROL, originalVersionConstraints);
						ComponentManager.Singleton.ProfileList.SaveProfile(stProfileName, profile);
	          		}
					if (SystemInstances.Engine != null) {
						SystemInstances.Engine.Shutdown();
					}
              	} catch {
              		// ignore exceptions during shutdown
              	}
				// The key wait comes after shutdown, so the console stays open only once all work
				// is done.
				if (bWaitForKey)
				{
					Console.WriteLine("Press any key to exit...");
					Console.ReadKey(true);
				}
            }
        }

		/// <summary>
		/// Returns 1 only for a missing root folder or a report file that cannot be deleted;
		/// failures while reading single libraries are printed and the report is still written with
		/// 0.
		/// </summary>
		private static int CheckLibAttributesSvn(string stLibraryRootFolder, string stReducedListOfLibraries, string stOutputFile)
		{
			
			// This method:
			//  - Searches for all libraries in the library root folder and its subfolder
			//  - Reads the version, vendor, title and attributes of each library
			//  - If there are libraries with same name and different version, only use the latest version.
			//    Only exception is trunk. In this case, only use the trunk library. Libraries from tags and branches will not be used
			//  - Check which libraries have the attribute "qualified_only"
			//  - Check which libararies are referencing qualified_only libraries. These libraries may not be released as binary libararies.
			//    Instead, they have to be released as sources
			
			
			// There are two differences between the normal and the delivery build
			//	1. The normal build takes each and every library available in the library folder, so each and every depedencies gets resolved
			// 	2. The delivery build just takes a reduced list of libraries 
			//	3. The normal build only checks the trunk of the library repository

			bool bReducedListProvided = false;

			// The root folder is the only required input path; the reduced list is optional and
			// detected by File.Exists.
			if (!Directory.Exists(stLibraryRootFolder))
			{
				Console.WriteLine("Error: Library root folder does not exist.");
				return 1;
			}

			// Test if a reduced list of libraries was provided
			if(File.Exists(stReducedListOfLibraries))
			{
				bReducedListProvided = true;
			}

			// Delete report file, so we can append every library to a new file
			try
			{	
				// Only UnauthorizedAccessException is turned into exit code 1 here; other I/O
				// errors propagate to RunRepTool, which returns 255.
				if(File.Exists(stOutputFile))
				{
					File.Delete(stOutputFile);
				}
			}
			catch(System.UnauthorizedAccessException) 
			{
				Console.WriteLine("Error: No write access to file " + stOutputFile);
				return 1;
			}

			// Update library directory
			Subversion.Update(stLibraryRootFolder, "");

			// Search for all libraries in the library root folder and its subfolders
			List<string> stLibraries = new List<string>();
			// stRuntimeLibraries maps a title to the descriptors of qualified_only libraries with
			// that title, stLibrariesToBeChecked maps a descriptor to the dependency strings read
			// from that library, and stIgnoredLibraries collects unmatched reduced-list entries
			// and paths with an already seen descriptor.
			Dictionary<string, string[]> stRuntimeLibraries = new Dictionary<string, string[]>();
			Dictionary<string, string[]> stLibrariesToBeChecked = new Dictionary<string, string[]>();
			List<string> stIgnoredLibraries = new List<string>();
			
			stLibraries.AddRange(Directory.GetFiles(stLibraryRootFolder, "*.library", SearchOption.AllDirectories));

			// Remove library duplicates
			// Remove all libraries which have another version in trunk
			for (int i = stLibraries.Count-1; i >= 0; i--)
			{
				string stPattern = "\\trunk\\";

				if(stLibraries[i].Contains(stPattern))
				{
					string stName = stLibraries[i];
					// Remove repository and trunk from path, so we can compare
					stName = stName.Substring(stName.IndexOf(stPattern)+stPattern.Length);

					foreach(string stLibItem in stLibraries)
					{
						if(stLibItem.EndsWith(stName) && !stLibItem.Equals(stLibraries[i]))
						{
							stLibraries.RemoveAt(i);
							break;
						}
					}
				}
			}

			// Remove all libraries which are not on the reduced list of libraries
			if(bReducedListProvided)
			{
				// Reduced-list lines are trimmed, blank lines and lines starting with an
				// apostrophe are skipped, and forward slashes become backslashes so they match the
				// found file paths.
				List<string> stHelpLibraries = new List<string>();

				using(StreamReader stReader = File.OpenText(stReducedListOfLibraries))
				{
					string strLibrary = "";
					while (!stReader.EndOfStream)
					{
						strLibrary = stReader.ReadLine().Trim(); // read line and remove begin and end white spaces
						if(!strLibrary.StartsWith("'") && !string.IsNullOrEmpty(strLibrary))
						{
							strLibrary = strLibrary.Replace("/", "\\");
							stHelpLibraries.Add(strLibrary);
						}
					}
				}

				// Remove libraries which are not on the reduced list of libraries => Add all others to help list
				List<string> stHelpLibraries2 = new List<string>();

				// i never moves because the decrement and increment cancel, and every pass removes
				// the entry at index 0, so entries are handled in file order until the list is
				// empty. Each entry keeps every found path that contains it as a substring, so one
				// entry can keep several paths and one path can be kept twice; entries matching
				// nothing are listed as ignored.
				for(int i=0; i<stHelpLibraries.Count; i--, i++)
				{
					bool bPathFound = false;
					foreach(string item in stLibraries)
					{
						if(item.Contains(stHelpLibraries[i]))
						{
							stHelpLibraries2.Add(item);
							bPathFound = true;
						}
					}

					if(!bPathFound)
					{
						stIgnoredLibraries.Add(stHelpLibraries[i]);
					}

					stHelpLibraries.RemoveAt(i);
				}
				
				stLibraries = stHelpLibraries2;
			}

			// Declared outside the loop so the finally block can close the project opened in the
			// current iteration.
			IProject project = null ;

			foreach(string stLibrary in stLibraries)
			{
				try
				{
					IVersion stVersion = null;
					string stTitle = "";
					string stVendor = "";
					string[] stDependenciesList = new string[]{};
					bool bQualifiedOnly = false;

					// Each library is opened as a project only to read its objects; the finally
					// block below closes it whatever happens.
					project = SystemInstances.Engine.Projects.OpenProject(stLibrary);
					Debug.Assert(project != null,"Bad project");

					// Get all objects in project
					Guid[] stObjects = ObjectMgr.GetAllObjects(project.Handle);
					Debug.Assert(stObjects != null,"Bad objects");

					// Go over all objects in project and find the library attributes
					foreach (Guid guidObject in stObjects)
					{
						IMetaObjectStub stub = ObjectMgr.GetMetaObjectStub(project.Handle, guidObject);
						Debug.Assert(stub != null,"Bad obj");

						// The project information object supplies version, title, company and the
						// qualified_only marker.
						if (typeof(IProjectInfoObject).IsAssignableFrom(stub.ObjectType)) // is a library
						{
							IMetaObject metaObjectProjectInfo = ObjectMgr.GetObjectToRead(project.Handle, guidObject);
							Debug.Assert(metaObjectProjectInfo != null,"No metaObjectProjectInfo");

							IProjectInfoObject projInfoObject = metaObjectProjectInfo.Object as IProjectInfoObject;

							if (projInfoObject != null)
							{
								// Version, Title and Company are read only when the stored value
								// has the expected type; otherwise the defaults set above stay.
								object objVersion = projInfoObject.GetValue("Version");
								if (objVersion != null && objVersion is IVersion)
								{
									stVersion = (IVersion)objVersion;

									if(!stLibrary.Contains(stVersion.ToString()))
									{
										// Hack! Take version from folder, because of trunk
										string stPath = stLibrary.Substring(0, stLibrary.LastIndexOf("\\"));
										stPath = stPath.Substring(stPath.LastIndexOf("\\")+1);
										stVersion.FromString(stPath);
									}
								}
								
								object objTitle = projInfoObject.GetValue("Title");
								if (objTitle != null && objTitle is string)
								{
									stTitle = (string)objTitle;
								}

								object objVendor = projInfoObject.GetValue("Company");
								if (objVendor != null && objVendor is string)
								{
									stVendor = (string)objVendor;
								}

								// check whether a 'qualified_only' is present for this library
								foreach(string key in projInfoObject.Keys)
								{
									if(key == "LanguageModelAttribute" && ((projInfoObject.GetValue(key)).ToString()).Equals("qualified_only"))
									{
										bQualifiedOnly = true;
									}
								}
							}
						}
						else if (typeof(ILibManObject).IsAssignableFrom(stub.ObjectType) && stub.ParentObjectGuid == Guid.Empty) // is a reference to a library
						{

							// Only top-level library managers count, because ParentObjectGuid must
							// be Guid.Empty; managers nested under other objects are passed over.
							IMetaObject metaObjectLibRef = ObjectMgr.GetObjectToRead(project.Handle, guidObject);
							Debug.Assert(metaObjectLibRef != null,"no metaObj");

							ILibManObject libRefObject = metaObjectLibRef.Object as ILibManObject;

							if (libRefObject != null)
							{
								ArrayList stDependencies = new ArrayList();

								ILibManItem[] libRefItems = libRefObject.GetAllLibraries(false);
								Debug.Assert(libRefItems != null, "No libs");

								foreach(ILibManItem item in libRefItems)
								{
									// Placeholders keep the text before the first comma of their
									// default resolution and '*' references the text before the
									// first comma of their name, both giving a title such as
									// "Util" from "Util, * (V)"; other references keep their full
									// trimmed name. Text without a comma makes Substring throw,
									// and the outer catch then skips the whole library.
									string stLibName = "";
									if(typeof(IPlaceholderLibManItem).IsAssignableFrom(item.GetType()))
									{
										IPlaceholderLibManItem placeholder = (IPlaceholderLibManItem)item;
										stLibName = placeholder.DefaultResolution.Substring(0, placeholder.DefaultResolution.IndexOf(","));
									}
									else if(item.Name.Contains("*"))
									{
										stLibName = item.Name.Substring(0, item.Name.IndexOf(","));
									}
									else
									{
										stLibName = item.Name.Trim();
									}
									
									stDependencies.Add(stLibName);
								}

								stDependenciesList = new string[stDependencies.Count];
								stDependencies.CopyTo(stDependenciesList);
							}
						}
					}

					StringBuilder libraryDescriptor = new StringBuilder();
					libraryDescriptor.Append(stTitle);
					libraryDescriptor.Append(", ");
					libraryDescriptor.Append(stVersion.ToString());
					libraryDescriptor.Append(" (");
					libraryDescriptor.Append(stVendor);
					libraryDescriptor.Append(")");

					// Write to qualified only list
					if (bQualifiedOnly)
					{
						// The descriptor is added under its title unless that exact descriptor is
						// already present, so each version of a qualified_only title is listed
						// once.
						if(stRuntimeLibraries.ContainsKey(stTitle))
						{
							ArrayList stExisting = new ArrayList();
							bool bAlreadyThere = false;
							stExisting.AddRange(stRuntimeLibraries[stTitle]);
							foreach(object i in stExisting)
							{
								if(((string)i).Equals(libraryDescriptor.ToString()))
								{
									bAlreadyThere = true;
									break;
								}
							}
							if(!bAlreadyThere)
							{
								stExisting.Add(libraryDescriptor.ToString());
								string[] newList = new string[stExisting.Count];
								stExisting.CopyTo(newList);
								stRuntimeLibraries[stTitle] = newList;
							}
						}
						else
						{
							string[] helpList = new string[1];
							helpList[0] = libraryDescriptor.ToString();
							stRuntimeLibraries.Add(stTitle,helpList);
						}
					}

					// Write to library report
					if(stLibrariesToBeChecked.ContainsKey(libraryDescriptor.ToString()))
					{
						// A library whose descriptor was already seen is not checked again; its
						// path goes to the ignored list instead.
						stIgnoredLibraries.Add(stLibrary);
					}
					else
					{
						stLibrariesToBeChecked.Add(libraryDescriptor.ToString(), stDependenciesList);
					}
				}
				catch (Exception e)
				{
					Console.WriteLine(e.ToString());
				}
				finally
				{
					if (project != null)
						project.Close();
				}
			}

			// Write all results into report file
			using (StreamWriter sw = File.CreateText(stOutputFile))
			{
				// File.CreateText overwrites the report, which has three sections: qualified_only
				// descriptors, libraries whose dependency strings equal a qualified_only title,
				// and ignored entries.
				sw.Write("Library attribute check ");
               	sw.Write(DateTime.Now.ToLongDateString());
               	sw.Write(" ");
               	sw.Write(DateTime.Now.ToLongTimeString());
               	sw.WriteLine();

				sw.WriteLine("---------------------------------------------------");
				sw.WriteLine();
				sw.WriteLine("The follow libraries have the attribute qualified_only:");

				foreach(string key in stRuntimeLibraries.Keys)
				{
					foreach(string value in stRuntimeLibraries[key])
					{
						sw.WriteLine(value);
					}
				}

				sw.WriteLine();
				sw.WriteLine("---------------------------------------------------");
				sw.WriteLine("---------------------------------------------------");
				sw.WriteLine();
				sw.WriteLine("The following libraries are referencing libraries with the attribute qualified_only:");
				sw.WriteLine();

				// A dependency matches only when its string equals a title key exactly, which
				// holds for the names cut at the comma above; a library's heading is written once
				// before its first match and followed by a blank line.
				foreach(string libr in stLibrariesToBeChecked.Keys)
				{
					bool bFirst = false;
					foreach(string dependency in stLibrariesToBeChecked[libr])
					{
						if(stRuntimeLibraries.ContainsKey(dependency))
						{
							if(!bFirst)
							{
								sw.Write(libr);
								sw.Write(" references:");
								sw.WriteLine();
								bFirst = true;
							}
							sw.Write("      >>> The library \"");
							sw.Write(dependency);
							sw.Write("\"");
							sw.WriteLine();
						}
					}

					if(bFirst)
					{
						sw.WriteLine();
					}
				}

				sw.WriteLine("---------------------------------------------------");
				sw.WriteLine("---------------------------------------------------");
				sw.WriteLine();
				sw.WriteLine("The following libraries are ignored:");
				sw.WriteLine();

				foreach(string libr in stIgnoredLibraries)
				{
					sw.WriteLine(libr);
				}

				sw.WriteLine();
			}

			return 0;
		}

		/// <summary>
		/// Cancels every requested modification of an object that is not a project information
		/// object, passing an exception that names the denied object; actions that attach this
		/// handler can therefore change project information and nothing else.
		/// </summary>
		private static void OnObjectModificationRequested(object sender, ObjectCancelEventArgs e)
		{
			IMetaObjectStub metaObjectStub = ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
			Debug.Assert(metaObjectStub != null);
			if (!typeof(IProjectInfoObject).IsAssignableFrom(metaObjectStub.ObjectType))
			{
				e.Cancel(new ApplicationException(string.Format("Denied write access to object '{0}'",
				                                                ObjectMgr.GetFullName(e.ProjectHandle, e.ObjectGuid))));
			}
		}
		
		/// <summary>
		/// Prints the command summary; Error shows it after every error message.
		/// </summary>
		private static void Usage()
		{
			Console.WriteLine("Usage: RepTool --profile=[profile] [action]");
			Console.WriteLine();
			Console.WriteLine("where [action] is one of:");
			Console.WriteLine("   --createLibRepos <rootpath> <name>");
			Console.WriteLine("                    Create a new library repos");
			Console.WriteLine("   --removeLibRepos <rootpath>");
			Console.WriteLine("                    Remove the specified library repos, but keep its contents");
			Console.WriteLine("   --removeLibRepos <name>");
			Console.WriteLine("                    Remove the specified library repos, but keep its contents");
			Console.WriteLine("   --destroyLibRepos <rootpath>");
			Console.WriteLine("                    Remove the specified library repos and delete its contents");
			Console.WriteLine("   --destroyLibRepos <name>");
			Console.WriteLine("                    Remove the specified library repos and delete its contents");
			Console.WriteLine("   --moveLibRepos --repos=<rootpath> <index>");
			Console.WriteLine("                    Move the specified library repos to another index");
			Console.WriteLine("   --moveLibRepos --repos=<name> <index>");
			Console.WriteLine("                    Move the specified library repos to another index");
			Console.WriteLine("   --installLib <libpath>");
			Console.WriteLine("                    Install library to the system repos");
			Console.WriteLine("   --installLib --repos=<rootpath> <libpath>");
			Console.WriteLine("                    Install library to the specified repos");
			Console.WriteLine("   --installLib --repos=<name> <libpath>");
			Console.WriteLine("                    Install library to the specified repos");
			Console.WriteLine("   --installLibsRecurs <folderpath>");
			Console.WriteLine("                    Install all libraries in a folder to the system repos");
			Console.WriteLine("   --installLibsRecurs --repos=<rootpath> <libpath>");
			Console.WriteLine("                    Install all libraries in a folder to the specified repos");
			Console.WriteLine("   --installLibsRecurs --repos=<name> <libpath>");
			Console.WriteLine("                    Install all libraries in a folder to the specified repos");
			Console.WriteLine("   --compileLib <libpath>");
			Console.WriteLine("                    Compiles the specified library into a .compiled-library");
			Console.WriteLine("   --compileLibsRecurs <folderpath>");
			Console.WriteLine("                    Compiles all libraries in a folder into .compiled-library's");
			Console.WriteLine("   --compileAndSignLib <libpath> --signaturethumbprint=<Thumbprint of digital signature> --timestampingserverurl=<Optional URL of RFC-3161 timestamping server> ");
			Console.WriteLine("                    Compiles the specified library into a .compiled-library-v3");
			Console.WriteLine("   --compileAndSignLibsRecurs <folderpath> --signaturethumbprint=<Thumbprint of digital signature> --timestampingserverurl=<Optional URL of RFC-3161 timestamping server> ");
			Console.WriteLine("                    Compiles all libraries in a folder into .compiled-library-v3's");
			Console.WriteLine("   --uninstallLib <libname>");
			Console.WriteLine("                    Uninstall library from the system repos");
			Console.WriteLine("   --uninstallLib --repos=<rootpath> <libname>");
			Console.WriteLine("                    Uninstall library from the specified repos");
			Console.WriteLine("   --uninstallLib --repos=<name> <libname>");
			Console.WriteLine("                    Uninstall library from the specified repos");
			Console.WriteLine("   --createVisuElemRepos <reposname> <rootfolder>");
			Console.WriteLine("                    Create a repository for visuelements at the specified rootfolder.");
			Console.WriteLine("   --createVisuElemRepos --internal=<boolvalue> <reposname> <rootfolder>");
			Console.WriteLine("\t\t\t\t\t   Create a repository for visuelements at the specified rootfolder.");
			Console.WriteLine("   --clearVisuElemRepos <reposname> <visuprofilename>");
			Console.WriteLine("                    Remove all installed elements from the specified profile in the specified repos");
			Console.WriteLine("   --removeVisuElemRepos <reposname>");
			Console.WriteLine("                    Remove a repository for visual elements");
			Console.WriteLine("   --destroyVisuElemRepos <reposname>");
			Console.WriteLine("                    Remove a repository for visual elements");
			Console.WriteLine("   --moveVisuElemRepos <reposname> <index>");
			Console.WriteLine("                    Move the specified visualelement repos to another index");
			Console.WriteLine("   --installVisuElements <reposname> <libname> <mainlibname> <visuprofilename> <element_1,...,element_n>");
			Console.WriteLine("                    Install the specified elements (comma separated list) from the specified library to the specified profile (will be created if not yet existing) in the specified repository.");
			Console.WriteLine("                    The <mainlibname> must be passed to be able to resolve the placeholders within the element libraries correctly. Normally, this is the library VisuElems in its according version.");
			Console.WriteLine("                    If you want to install elements that do not use placeholders, you can pass \"none\" to omit this parameter");
			Console.WriteLine("                    The libraries (<libname> <mainlibname>) must be specified with its displayname consisting of (Title, Vendor, Version).");
			Console.WriteLine("   --uninstallVisuElements <reposname> <libname> <visuprofilename> <element_1,...,element_n>");
			Console.WriteLine("                    Uninstall the specified elements (comma separated list) from the specified library from the specified profile in the specified repository. The library must be specified with its displayname consisting of (Title, Vendor, Version)");
			Console.WriteLine("   --installDevice <deviceName> [<deviceName_2>...<deviceName_n>]");
            Console.WriteLine("                    Install the specified devdesc files");
            Console.WriteLine("   --importDevice --converter=<guid> [--parameters=\"key1=vallue1;...keyn=valluen;\"] <deviceName> [<deviceName_2>...<deviceName_n>]");
            Console.WriteLine("                    Import the specified device description files using the specified converter");
            Console.WriteLine("                    Currently supported:");
            Console.WriteLine("                    EthernetIP  {a9889815-3b0a-4024-9177-73e55bbd6fd7}");
            Console.WriteLine("                    GSD         {bc118cc4-7273-4ba0-ad4c-07eb2b94f315}");
            Console.WriteLine("                    Sercos3     {cdde0374-9efd-401e-93c8-f19443fb60ed}");
            Console.WriteLine("                    Native      {d0f8e825-cb17-4699-ac62-b6878fc5b404}");
            Console.WriteLine("                    EDS         {1ce4a9c1-37d3-496c-9e80-cd99ad3807ee}");
            Console.WriteLine("                    Ethercat    {3992c588-7bdb-4a7c-908d-f444808d8cd2}");
            Console.WriteLine("                    GSDML       {6066aef4-f19a-41ac-a249-721bdae32d40}");
            Console.WriteLine("   --installDevicesRecurs <folderpath>");
            Console.WriteLine("                    Install all devdesc files in a folder to the system repository.");
            Console.WriteLine("   --createVisuStylesRepos <reposname> <rootfolder>");
            Console.WriteLine("                    Create a repository for visualization styles at the specified rootfolder.");
            Console.WriteLine("   --createVisuStylesRepos --internal=<boolvalue> <reposname> <rootfolder>");
            Console.WriteLine("\t\t\t\t\t   Create an optionally internal repository for visualization styles at the specified rootfolder.");
            Console.WriteLine("   --removeVisuStylesRepos <reposname>");
            Console.WriteLine("                    Remove a repository for visualization styles");
            Console.WriteLine("   --destroyVisuStylesRepos <reposname>");
            Console.WriteLine("                    Remove and destroy a repository for visualization styles");
            Console.WriteLine("   --moveVisuStylesRepos <reposname> <index>");
            Console.WriteLine("                    Move the specified repository for visualization styles to another index");
            Console.WriteLine("   --installVisuStyle <reposname> <stylepath>");
            Console.WriteLine("                    Install the style defintion from the specified file path to the specified repostory for visualization styles (will be created if not yet existing).");
            Console.WriteLine("   --uninstallVisuStyle <reposname> <styledisplayname>");
            Console.WriteLine("                    Uninstall the specified visualization style identified by the specified displayname from the specified repository. The style must be specified with its displayname consisting of \"<Name>, <Version> (Vendor)\"");
            Console.WriteLine("   --exportImportElementTextLists <librarypath> <export|imort>");
            Console.WriteLine("                    Export or import all language specific element text of visual element libraries.");
            Console.WriteLine("   --installVisuElementsToExtension <reposname> <libname> <profileToLink> <company> <version> <extensionName> <element_1,...,element_n>");
            Console.WriteLine("                    Install the specified elements (comma separated list) from the specified library <libname> into the specified visualization extension (identified by <company> <version> <extensionName>);");
            Console.WriteLine("                    the extension will be created if it is not yet existing.");
            Console.WriteLine("                    The visualization profile <profileToLink> is used as the base profile the resulting extension is linked against.");
            Console.WriteLine("                    The library <libname> must be specified with its displayname consisting of (Title, Vendor, Version).");
            Console.WriteLine("   --uninstallVisuElementsFromExtension <reposname> <libname> <profileToLink> <company> <version> <extensionName> <element_1,...,element_n>");
            Console.WriteLine("                    Uninstall the specified elements (comma separated list) from the specified library from the specified visualization extenstion (identified by <company> <version> <extensionName>) in the specified repository.");
	        Console.WriteLine("                    The visualization profile <profileToLink> is used as the base profile the resulting extension is linked against.");
            Console.WriteLine("                    The library must be specified with its displayname consisting of (Title, Vendor, Version)");
            Console.WriteLine("   --installHtml5Element <reposname> <elementpath>");
            Console.WriteLine("                    Install the specified html5 element into the specified repository.");
            Console.WriteLine("   --uninstallHtml5Element <reposname> <company> <elementname> <version>");
            Console.WriteLine("                    Uninstall the specified html5 element from the specified repository.");
        }

        /// <summary>
        /// Every error message is followed by the full usage text, including the per-device
        /// failures reported by InstallDevices and ImportDevices.
        /// </summary>
        private static void Error(string stError)
        {
	        Console.WriteLine(stError);
	        Console.WriteLine();
	        Usage();
        }
        
        private static int CreateLibRepos(string stRootPath, string stName)
        {
            try
            {
				// Inserting at RepositoryCount appends the new repository after all existing ones.
				ManagedLibraryMgr.InsertRepository(ManagedLibraryMgr.RepositoryCount, stRootPath, stName);
				return 0;
            }
            catch (Exception e)
            {
	            Console.WriteLine(e.Message);
	            return 255;
	        }
        }

		private static int RemoveLibRepos(string stRootPathOrName, bool bDestroy)
		{
			try
			{
				IManagedLibraryRepository repos = FindLibraryRepos(stRootPathOrName, false);
				if (repos == null)
				{
					Console.WriteLine("The specified library repository does not exist.");
					return 1;
				}
				// bDestroy is true only for the destroyLibRepos switch and is passed straight to
				// RemoveRepository.
				ManagedLibraryMgr.RemoveRepository(repos, bDestroy);
				return 0;
            }
            catch (Exception e)
            {
	            Console.WriteLine(e.Message);
	            return 255;
			}
		}
  		
		private static int MoveLibRepos(string stRootPathOrName, int nIndex)
		{
			try
			{
				IManagedLibraryRepository repos = FindLibraryRepos(stRootPathOrName, false);
				if (repos == null)
				{
					Console.WriteLine("The specified library repository does not exist.");
					return 1;
				}
				// The index parsed in RunRepTool is passed to MoveRepository as given.
				ManagedLibraryMgr.MoveRepository(repos, nIndex);
				return 0;
            }
            catch (Exception e)
            {
	            Console.WriteLine(e.Message);
	            return 255;
			}
		}
  
		/// <summary>
		/// Checks only the newest version of each title and company pair, printing '*' references
		/// and references that publish symbols in their container; per-library failures are printed
		/// and the method still returns 0.
		/// </summary>
		private static int CheckLibRepos(string stRootPathOrName)
		{
			try
			{
				IManagedLibraryRepository repos = FindLibraryRepos(stRootPathOrName, false);
				if (repos == null)
				{
					Console.WriteLine("The specified library repository does not exist.");
					return 1;
				}

				Dictionary<string, IManagedLibrary> libs = new Dictionary<string, IManagedLibrary>();
				IManagedLibrary[] libList = ManagedLibraryMgr.GetAllLibraries(repos);
				Debug.Assert(libList != null);
				foreach (IManagedLibrary lib in libList)
				{
					// The key "Title, Company" groups all versions; an entry is replaced only by a
					// strictly higher Version, so of equal versions the first one listed is kept.
					string stKey = string.Format("{0}, {1}", lib.Title, lib.Company);
					if (libs.ContainsKey(stKey))
					{
						Version version = libs[stKey].Version;
						if (lib.Version > version)
						{
							libs[stKey] = lib;
						}
					}
					else
					{
						libs[stKey] = lib;
					}
				}

				foreach (IManagedLibrary lib in libs.Values)
				{
					string stLibraryPath = ManagedLibraryMgr.GetFilePath(lib);
					IProject project = null;
					try
					{
						// Opened as primary project; an exception while reading is printed with
						// the library's display name, the next library follows, and the project is
						// closed either way.
						project = SystemInstances.Engine.Projects.OpenProject(stLibraryPath, ProjectAttributes.Primary);
						Debug.Assert(project != null);
						Guid[] allObjectIds = ObjectMgr.GetAllObjects(project.Handle);
						Debug.Assert(allObjectIds != null);
						foreach (Guid objectId in allObjectIds)
						{
							IMetaObjectStub stub = ObjectMgr.GetMetaObjectStub(project.Handle, objectId);
							Debug.Assert(stub != null);
							if (typeof(ILibManObject).IsAssignableFrom(stub.ObjectType))
							{
								IMetaObject libManIf = ObjectMgr.GetObjectToRead(project.Handle, objectId);
								Debug.Assert(libManIf != null);
								ILibManObject libMan = libManIf.Object as ILibManObject;
								if (libMan == null)
								{
									// An ILibManObject stub whose loaded object does not cast to
									// ILibManObject is reported as loaded as UnknownObject.
									Console.WriteLine(">>> {0}: A library manager was loaded as UnknownObject.", lib.DisplayName);
								}
								else
								{
									ILibManItem[] libItems = libMan.GetAllLibraries(false);
									Debug.Assert(libItems != null);
									foreach (ILibManItem item in libItems)
									{
										if (item.Name.Contains("*"))
										{
											Console.WriteLine(">>> {0}: Library {1} is referenced as newest version.", lib.DisplayName, item.Name);
										}
										if ((item is IExtendedLibManItemAttributes) && ((IExtendedLibManItemAttributes)item).PublishSymbolsInContainer)
										{
											Console.WriteLine(">>> {0}: Library {1} publishes symbols in container.", lib.DisplayName, item.Name);
										}
									}
								}
							}
						}
					}
					catch (Exception e)
					{
						Console.WriteLine(">>> {0}: {1}", lib.DisplayName, e.Message);
					}
					finally
					{
						if (project != null)
							project.Close();
					}
				}
				return 0;
            }
            catch (Exception e)
            {
	            Console.WriteLine(e.Message);
	            return 255;
			}
		}
  		
		/// <summary>
		/// Writes one semicolon-separated row per library of the repository with every field in
		/// double quotes; a row whose data throws is left out without a message.
		/// </summary>
		private static int DumpLibsAsCSV(string stReposPathOrName, string stCSVFile)
  		{
			try
			{
				IManagedLibraryRepository repos = FindLibraryRepos(stReposPathOrName, false);
				if (repos == null)
				{
					Console.WriteLine("The specified library repository does not exist.");
					return 1;
				}

  				// The writer is closed explicitly after the loop rather than by a using block.
  				StreamWriter sw = new StreamWriter(stCSVFile);
  				sw.WriteLine(QuoteString("Overview Of Libraries In ElreVia V3.x"));
  				sw.WriteLine();
				sw.WriteLine(QuoteString(string.Format("Automatically generated on {0}", DateTime.Now.ToShortDateString())));
				sw.WriteLine();
  				sw.WriteLine("{0};{1};{2};{3};{4};{5};{6};{7};{8};{9};{10};{11}", 
  				             QuoteString("Name"), 
  				             QuoteString("Version"), 
  				             QuoteString("Company"), 
  				             QuoteString("Categories"), 
  				             QuoteString("Dependencies"), 
  				             QuoteString("Depends on RTS"),
  				             QuoteString("Depends on PS"),  				             
  				             QuoteString("Licensed"),
  				             QuoteString("Description"),
  				             QuoteString("Documentation/Specification"),
  				             QuoteString("Released"),
  				             QuoteString("Filename"));

  				foreach (IManagedLibrary lib in ManagedLibraryMgr.GetAllLibraries(repos))
  				{
  					try
  					{
  						string stTitle = (lib.ProjectInfo.GetValue("Title") as string) ?? "";
  						IVersion version = lib.ProjectInfo.GetValue("Version") as IVersion;
  						string stCompany = (lib.ProjectInfo.GetValue("Company") as string) ?? "";
						string stFile = Path.GetFileNameWithoutExtension(ManagedLibraryMgr.GetFilePath(lib));

						// Category paths are built from the leaf up to the root and joined with
						// '|'; category Timers under Utilities gives "Utilities|Timers". Without
						// IManagedLibrary2 the list stays empty, and without
						// IManagedLibraryManager2 each entry is an empty string.
						string[] stCategories = new string[0];
						if (lib is IManagedLibrary2)
						{
							Guid[] categoryIds = ((IManagedLibrary2)lib).CategoryIds;
							if (categoryIds != null)
							{
								stCategories = new string[categoryIds.Length];
								for (int i = 0; i < stCategories.Length; i++)
								{
									if (ManagedLibraryMgr is IManagedLibraryManager2)
									{
										StringBuilder categoryPath = new StringBuilder();
										ILibraryCategory category = ((IManagedLibraryManager2)ManagedLibraryMgr).GetLibraryCategory(categoryIds[i]);
										while (category != null)
										{
											if (categoryPath.Length > 0)
											{
												categoryPath.Insert(0, '|');
											}
											categoryPath.Insert(0, category.GetLocalizedName(CultureInfo.CurrentUICulture, true));
											if (category.ParentCategoryId == Guid.Empty)
											{
												break;
											}
											category = ((IManagedLibraryManager2)ManagedLibraryMgr).GetLibraryCategory(category.ParentCategoryId);
										}
										stCategories[i] = categoryPath.ToString();
									}
									else
									{
										stCategories[i] = "";
									}
								}
							}
						}

						string[] stDependencies = lib.Dependencies;						
  						// Missing or non-boolean values count as false and give an empty cell;
  						// true gives X.
  						bool bRTS = (lib.ProjectInfo.GetValue("Depends on RTS") as bool?) ?? false;
						bool bPS = (lib.ProjectInfo.GetValue("Depends on PS") as bool?) ?? false;
  						bool bLicensed = (lib.ProjectInfo.GetValue("Licensed") as bool?) ?? false;
  						bool bReleased = (lib.ProjectInfo.GetValue("Released") as bool?) ?? false;
  						string stDescription = (lib.ProjectInfo.GetValue("Description") as string) ?? "";
  						string stDoc = (lib.ProjectInfo.GetValue("Documentation") as string) ?? "";

						sw.WriteLine("{0};{1};{2};{3};{4};{5};{6};{7};{8};{9};{10};{11}", QuoteString(stTitle), QuoteString((version!=null) ? version.ToString() : ""), QuoteString(stCompany), QuoteString(stCategories), QuoteString(stDependencies), QuoteString(bRTS ? "X" : ""), QuoteString(bPS ? "X" : ""), QuoteString(bLicensed ? "X" : ""), QuoteString(stDescription), QuoteString(stDoc), QuoteString(bReleased ? "X" : ""), QuoteString(stFile));
  					}
  					catch {}
  				}

  				sw.Close();
            }
            catch (Exception e)
            {
	            Console.WriteLine(e.Message);
	            return 255;
			}
  			
  			return 0;
  		}
  		
  		/// <summary>
  		/// Wraps the text in double quotes; null gives an empty quoted field.
  		/// </summary>
  		private static string QuoteString(string st)
  		{
  			if (st == null)
  			{
  				return "\"\"";
  			}
  			return string.Format("\"{0}\"", st);
  		}
  		
  		/// <summary>
  		/// Joins the items with a newline inside one quoted field, so a multi-value cell spans
  		/// several lines of the file; null gives an empty field.
  		/// </summary>
  		private static string QuoteString(string[] arr)
  		{
  			if (arr == null)
  			{
  				return "\"\"";
  			}
			return string.Format("\"{0}\"", string.Join("\n", arr));
  		}
  		
		/// <summary>
		/// A null repos option selects the first non-editable repository through FindLibraryRepos.
		/// </summary>
		private static int InstallLib(string stRepositoryRootPathOrName, string stLibPath)
		{
			try
			{
				IManagedLibraryRepository repository = FindLibraryRepos(stRepositoryRootPathOrName, true);
				if (repository == null)
				{
					Console.WriteLine("The specified library repository does not exist.");
					return 1;
				}

				// Console output during the install is discarded, and the original writer is
				// restored in finally even when InstallLibrary throws.
				TextWriter stdout = Console.Out;
				Console.SetOut(new StreamWriter(Stream.Null)); // avoid single line output since cmd charcount is limited
				
				try
				{
					ManagedLibraryMgr.InstallLibrary(repository, stLibPath, true);
				}
				finally
				{
					Console.SetOut(stdout);
				}
				return 0;
            }
            catch (Exception e)
            {
	            Console.WriteLine(e.Message);
	            return 255;
			}
		}

		/// <summary>
		/// Collects the failed files of the whole tree and returns 255 after listing them; a
		/// missing repository gives 1.
		/// </summary>
		private static int InstallLibsRecurs(string stRepositoryRootPathOrName, string stFolder, EKindOfLibrary eKindOfLibrary)
		{
			try
			{
				IManagedLibraryRepository repos = FindLibraryRepos(stRepositoryRootPathOrName, true);
				if(repos == null)
				{
					Console.WriteLine("The specified library repository does not exist.");
					return 1;
				}
				
				List<string> failedLibraries = new List<string>();

				InstallLibsRecurs(repos, stFolder, eKindOfLibrary, ref failedLibraries);

				if (failedLibraries.Count > 0)
				{
					Console.WriteLine();
					Console.WriteLine("The following libraries failed to install:");
					foreach (string failedLibrary in failedLibraries)
					{
						Console.WriteLine(failedLibrary);
					}
					return 255;
				}

				return 0;
            }
            catch (Exception e)
            {
	            Console.WriteLine(e.Message);
	            return 255;
			}
		}

		/// <summary>
		/// Installs the files of the single kind given by the flag, first in this folder, then
		/// depth-first in each subfolder; per-file errors are collected in failedLibraries and do
		/// not stop the walk, while errors listing a folder propagate to the caller.
		/// </summary>
		private static void InstallLibsRecurs(IManagedLibraryRepository repos, string stFolder, EKindOfLibrary eKindOfLibrary, ref List<string> failedLibraries)
		{
			Debug.Assert(repos != null);

			// Each single flag maps to one file pattern; a value without a case keeps the empty
			// pattern.
			string libExt = string.Empty;
			switch (eKindOfLibrary)
			{
				case EKindOfLibrary.None:
					break;
				case EKindOfLibrary.SourceLibrary:
					libExt = "*.library";
					break;
				case EKindOfLibrary.CompiledLibrary:
					libExt = "*.compiled-library";
					break;
				case EKindOfLibrary.CompiledLibraryV3:
					libExt = "*.compiled-library-v3";
					break;
			}

			string[] afiles = Directory.GetFiles(stFolder, libExt);
			string[] adirs	= Directory.GetDirectories(stFolder);
				
			foreach (string stLibPath in afiles)
			{
				// Output is silenced per file and restored before the result line, so only the
				// success or failure line for that file is printed.
				TextWriter stdout = Console.Out;
				bool bError		= false;
				string stMessage= "";
				try
				{
					Console.SetOut(new StreamWriter(Stream.Null)); // avoid single line output since cmd charcount is limited
					ManagedLibraryMgr.InstallLibrary(repos, stLibPath, true);
				}
				catch (Exception e)
				{
					bError = true;
					stMessage = e.Message;
					failedLibraries.Add(stLibPath);
				}
				finally
				{
					Console.SetOut(stdout);
					if (bError)
					{
						Console.WriteLine("Failed to install library: " + Environment.NewLine + "{0}", stMessage);
					}
					else
					{
						Console.WriteLine("Library installed: {0}", stLibPath);
					}
				}
			}

			foreach (string dir in adirs)
			{
				InstallLibsRecurs(repos, dir, eKindOfLibrary, ref failedLibraries);
			}
		}
		
		/// <summary>
		/// Wraps DoCompileLib: 0 on success, otherwise the message is printed and 255 returned.
		/// </summary>
		private static int CompileLib(string stLibPath)
		{
			try
			{
				DoCompileLib(stLibPath);
				return 0;
            }
            catch (Exception e)
            {
	            Console.WriteLine(e.Message);
	            return 255;
			}
		}

		/// <summary>
		/// Wraps DoCompileAndSignLib the same way: 0 on success, printed message and 255 on any
		/// exception.
		/// </summary>
		private static int CompileAndSignLib(string stLibPath, string stSignatureThumbprint, string stTimestampingServerUrl)
		{
			try
			{
				DoCompileAndSignLib(stLibPath, stSignatureThumbprint, stTimestampingServerUrl);
				return 0;
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
				return 255;
			}
		}
  		
		/// <summary>
		/// Compiles every *.library of this folder, then recurses; a failed file or subfolder sets
		/// the result to 255 but compiling goes on, so one run reports every failure.
		/// </summary>
		private static int CompileLibsRecurs(string stFolder)
		{
			try
			{
				string[] afiles = Directory.GetFiles(stFolder, "*.library");
				string[] adirs	= Directory.GetDirectories(stFolder);
				int nResult = 0;
				
				foreach (string file in afiles)
				{
					try
					{
						// CompileLib already catches and prints its own exceptions; a nonzero
						// result only skips the success line.
						if (CompileLib(file) != 0)
						{
							nResult = 255;
							continue;
						}
						Console.WriteLine("{0} compiled.", file);
					}
					catch (Exception e)
					{
		            	Console.WriteLine(e.Message);
					}
				}
				
				foreach (string dir in adirs)
				{
					if (CompileLibsRecurs(dir) != 0)
					{
						nResult = 255;
					}
				}
				return nResult;
            }
            catch (Exception e)
            {
	            Console.WriteLine(e.Message);
	            return 255;
			}
		}

		/// <summary>
		/// Same walk as CompileLibsRecurs, using the same thumbprint and timestamping URL for every
		/// file.
		/// </summary>
		private static int CompileAndSignLibsRecurs(string stFolder, string stSignatureThumbprint, string stTimestampingServerUrl)
		{
			try
			{
				string[] afiles = Directory.GetFiles(stFolder, "*.library");
				string[] adirs = Directory.GetDirectories(stFolder);
				int nResult = 0;

				foreach (string file in afiles)
				{
					try
					{
						if (CompileAndSignLib(file, stSignatureThumbprint, stTimestampingServerUrl) != 0)
						{
							nResult = 255;
							continue;
						}
						Console.WriteLine("{0} compiled and signed.", file);
					}
					catch (Exception e)
					{
						Console.WriteLine(e.Message);
					}
				}

				foreach (string dir in adirs)
				{
					if (CompileAndSignLibsRecurs(dir, stSignatureThumbprint, stTimestampingServerUrl) != 0)
					{
						nResult = 255;
					}
				}
				return nResult;
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
				return 255;
			}
		}

   		/// <summary>
   		/// Turns any exception from DoCalculateReducedListOfLibraries, including its final error
   		/// summary, into a printed message and 255.
   		/// </summary>
   		private static int CalculateReducedListOfLibraries
   			(string stListOfLibrariesOriginal, 
   			 string stLibraryPath, 
   			 string stPlaceholderXml, 
   			 string stResolverListOfLibraries, 
   			 string stListOfLibrariesReduced, 
   			 string stDeviceRepository,
   			 string stDependenciesLog,
   			 string stLibrariesToBeIgnored
   			)
   		{
			try
			{
				return DoCalculateReducedListOfLibraries(stListOfLibrariesOriginal,stLibraryPath,stPlaceholderXml,stResolverListOfLibraries,stListOfLibrariesReduced,stDeviceRepository,stDependenciesLog,stLibrariesToBeIgnored);
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
				return 255;
			}
		}
			
		/// <summary>
		/// Any exception from reading or writing the device lists is printed and gives 255.
		/// </summary>
		private static int CalculateReducedListOfDevices(string stListOfDevicesOriginal, string stListOfDevicesReduced)
		{
			try
			{
				DoCalculateReducedListOfDevices(stListOfDevicesOriginal, stListOfDevicesReduced);
				return 0;
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
				return 255;
			}
		}
			
        /// <summary>
        /// Any exception from the repository check is printed and gives 255; otherwise the report
        /// file holds the findings and the result is 0.
        /// </summary>
        private static int CheckLibraryAndDeviceRepository(string stErrorList)
		{
			try
			{
				DoCheckLibraryAndDeviceRepository(stErrorList);
				return 0;
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
				return 255;
			}

		}
        
		/// <summary>
		/// The library is opened as primary, language-model-providing and read-only, and closed in
		/// finally only after the save; the save call receives only the target path, which sits
		/// next to the source, e.g. C:\L\Util.library becomes C:\L\Util.compiled-library.
		/// </summary>
		private static void DoCompileLib(string stLibPath)
		{
			if (!(ManagedLibraryMgr is IManagedLibraryManager3))
			{
				throw new InvalidOperationException("This operation requires at least IManagedLibraryManager3");
			}
			IProject project = SystemInstances.Engine.Projects.OpenProject(stLibPath, new Guid[]{ProjectAttributes.Primary, ProjectAttributes.ProvidesLanguageModel, ProjectAttributes.ReadOnly});
			try
			{
				Debug.Assert(project != null);
				// Use approbiate save function in manager
				string stCompiledLibPath = Path.ChangeExtension(stLibPath, ".compiled-library");
				((IManagedLibraryManager3)ManagedLibraryMgr).SavePrimaryProjectAsCompiledLibrary(stCompiledLibPath);
			}
			finally
			{
				project.Close();
			}
		}

		/// <summary>
		/// Same steps as DoCompileLib but through IManagedLibraryManager15, writing
		/// Util.compiled-library-v3 next to Util.library and passing thumbprint and optional
		/// timestamping URL.
		/// </summary>
		private static void DoCompileAndSignLib(string stLibPath, string stSignatureThumbprint, string stTimestampingServerUrl)
		{
			var libraryMgr15 = ManagedLibraryMgr as IManagedLibraryManager15;
			if (libraryMgr15 == null)
			{
				throw new InvalidOperationException("This operation requires at least IManagedLibraryManager15");
			}
			IProject project = SystemInstances.Engine.Projects.OpenProject(stLibPath, new Guid[] { ProjectAttributes.Primary, ProjectAttributes.ProvidesLanguageModel, ProjectAttributes.ReadOnly });
			try
			{
				Debug.Assert(project != null);
				// Use approbiate save function in manager
				string stCompiledLibPath = Path.ChangeExtension(stLibPath, ".compiled-library-v3");

				libraryMgr15.SavePrimaryProjectAsCompiledLibrary(stCompiledLibPath, stSignatureThumbprint, stTimestampingServerUrl);
			}
			finally
			{
				project.Close();
			}
		}

		/// <summary>
		/// The category definition and mapping files are read from the top folder itself.
		/// </summary>
		private static int AdaptLibsRecurs(string stFolder)
		{
			return AdaptLibsRecurs(stFolder, stFolder);
		}

		/// <summary>
		/// Reads LibraryCategoryBase.libcat.xml for the category set and the Mapping elements of
		/// LibraryCategoryBase.libcatmap.xml; each lowercased Folder attribute maps to its Category
		/// Guid and a repeated folder keeps the last one. A Category that is not a Guid throws out
		/// of this method; both files are read once and handed down the recursion.
		/// </summary>
		private static int AdaptLibsRecurs(string stFolder, string stCategoriesFilesFolder)
		{
			Guid[] idCategories;
			Array categories = LibraryCategoryUtil.ParseLibraryCategoriesFile(Path.Combine(stCategoriesFilesFolder, "LibraryCategoryBase.libcat.xml"), out idCategories);

			XmlDocument mapping = new XmlDocument();
			string stCategoriesMappingFile = Path.Combine(stCategoriesFilesFolder, "LibraryCategoryBase.libcatmap.xml");
			mapping.Load(stCategoriesMappingFile);
			Dictionary<string, Guid> mappingDictionary = new Dictionary<string, Guid>();
			foreach (XmlNode node in mapping.DocumentElement)
			{
				if ((node is XmlElement) && (node.Name == "Mapping"))
				{
					string stMappingFolder = ((XmlElement)node).GetAttribute("Folder");
					Guid idCategory = new Guid(((XmlElement)node).GetAttribute("Category"));
					mappingDictionary[stMappingFolder.ToLowerInvariant()] = idCategory;
				}
			}
			return AdaptLibsRecurs(stFolder, categories, mappingDictionary);
		}

		/// <summary>
		/// Returns 0 even when libraries failed; per-library errors are only printed.
		/// </summary>
		private static int AdaptLibsRecurs(string stFolder, Array categories, Dictionary<string, Guid> mapping)
		{
            string[] afiles = Directory.GetFiles(stFolder, "*.library");
            string[] adirs	= Directory.GetDirectories(stFolder);

			foreach (string stLibPath in afiles)
			{
				// The mapping key is the folder three levels above the file:
				// D:\Libs\Util\Timers\1.0\Timers.library gives D:\Libs\Util, compared in lowercase
				// with the Folder attributes, which must therefore hold the same path text.
				string stCategoryFolder = Path.GetDirectoryName(Path.GetDirectoryName(Path.GetDirectoryName(stLibPath)));
				IProject project = null;
				IMetaObject projInfoObjObj = null;
				try
				{
					Console.WriteLine(">> {0}", stLibPath);

					project = SystemInstances.Engine.Projects.OpenProject(stLibPath);
					Debug.Assert(project != null);
					// Get project info object
					Guid[] allObjects = ObjectMgr.GetAllObjects(project.Handle);
					Debug.Assert(allObjects != null);
					foreach (Guid guidObj in allObjects)
					{
						IMetaObjectStub metaObjectStub = ObjectMgr.GetMetaObjectStub(project.Handle, guidObj);
						Debug.Assert(metaObjectStub != null);
						if (typeof(IProjectInfoObject).IsAssignableFrom(metaObjectStub.ObjectType))
						{
							projInfoObjObj = ObjectMgr.GetObjectToRead(project.Handle, guidObj);
							Debug.Assert(projInfoObjObj != null);
							break;
						}
					}
					// A library without a project information object is passed over; continue
					// inside try still runs the finally block, which closes the project.
					if (projInfoObjObj == null)
					{
						// Ignore this
						continue;
					}

					IProjectInfoObject projInfoObj = projInfoObjObj.Object as IProjectInfoObject;
					Debug.Assert(projInfoObj != null);

					string stCompany = projInfoObj.GetValue("Company") as string;		
					
					if (string.IsNullOrEmpty(stCompany))
					{
						continue;
					}
					// A company whose lowercase text contains the checked token but not "systems"
					// is replaced by the fixed company name; the change goes through
					// GetObjectToModify and SetObject, which the modification guard allows for
					// project information objects.
					if (stCompany.ToLowerInvariant().Contains("3s") 
						&& !stCompany.ToLowerInvariant().Contains("systems"))
					{
						string stNewCompany = "Example Vendor Ltd";
						if (stNewCompany != stCompany)
						{
							projInfoObjObj = ObjectMgr.GetObjectToModify(projInfoObjObj.ProjectHandle, projInfoObjObj.ObjectGuid);
							Debug.Assert(projInfoObjObj != null);
							IProjectInfoObject projInfoObjNew = projInfoObjObj.Object as IProjectInfoObject;
							Debug.Assert(projInfoObjNew != null);
							projInfoObjNew.PutValue("Company", stNewCompany);
							Console.WriteLine("Company '{0}' -> '{1}'", stCompany, stNewCompany);
							ObjectMgr.SetObject(projInfoObjObj, true, null);
						}
					}
					
					// A mapped folder sets both the full category list from the .libcat file and a
					// single category id; libraries in folders without a mapping keep their
					// categories.
					Guid guidCategory;
					if (mapping.TryGetValue(stCategoryFolder.ToLowerInvariant(), out guidCategory))
					{
						projInfoObjObj = ObjectMgr.GetObjectToModify(projInfoObjObj.ProjectHandle, projInfoObjObj.ObjectGuid);
						Debug.Assert(projInfoObjObj != null);
						IProjectInfoObject projInfoObjNew = projInfoObjObj.Object as IProjectInfoObject;
						Debug.Assert(projInfoObjNew != null);
						projInfoObjNew.PutValue("LibraryCategories", categories);
						projInfoObjNew.PutValue("LibraryCategoryIds", new Guid[]{guidCategory});
						Console.WriteLine("Modified category");
						ObjectMgr.SetObject(projInfoObjObj, true, null);
					}
					continue;
				}
				catch (Exception e)
				{
					Console.WriteLine(e.Message);
					continue;
				}
				finally
				{
					// Saves only if the project reports changes, then always closes it; a save
					// error is printed and closing still happens.
					if (project != null)
					{
						try
						{
							if (project.Dirty)
							{
								project.Save();
							}
						}
						catch (Exception e)
						{
							Console.WriteLine(e.Message);
						}
						
						project.Close();
					}
				}
			}

			// Subfolders follow the files of this folder and reuse the same categories and
			// mapping.
			foreach (string dir in adirs)
			{
				AdaptLibsRecurs(dir, categories, mapping);
			}
            return 0;		
		}
		
		private static int UninstallLib(string stRepositoryRootPathOrName, string stLibName)
		{
			try
			{
				IManagedLibraryRepository repository = FindLibraryRepos(stRepositoryRootPathOrName, true);
				if (repository == null)
				{
					Console.WriteLine("The specified library repository does not exist.");
					return 1;
				}

				// The library name is looked up only within the chosen repository; an unknown name
				// gives 1.
				IManagedLibrary library = ManagedLibraryMgr.GetLibrary(repository, stLibName);
				if (library == null)
				{
					Console.WriteLine("The specified library does not exist.");
					return 1;
				}

				ManagedLibraryMgr.UninstallLibrary(repository, library);
				return 0;
            }
            catch (Exception e)
            {
	            Console.WriteLine(e.Message);
	            return 255;
			}
		}
  		
  		/// <summary>
  		/// Created once through the component manager and reused for the whole run; every library
  		/// handler and FindLibraryRepos go through it.
  		/// </summary>
  		private static IManagedLibraryManager ManagedLibraryMgr
  		{
  			get
  			{
				if (s_managedLibraryMgr == null)
					s_managedLibraryMgr = ComponentManager.Singleton.CreateInstance<IManagedLibraryManager>(GUID_MANAGEDLIBRARYMANAGER);

				return s_managedLibraryMgr;
  			}
  		}
  		
		/// <summary>
		/// Scans repositories in manager order and returns the first match. A null argument with
		/// bReturnSystemReposIfNull true returns the first non-editable repository; otherwise the
		/// argument must equal Name or RootFolder ignoring case, and a null argument with the flag
		/// false gives null.
		/// </summary>
		private static IManagedLibraryRepository FindLibraryRepos(string stRootPathOrName, bool bReturnSystemReposIfNull)
		{
			foreach (IManagedLibraryRepository repos in ManagedLibraryMgr.GetAllRepositories())
			{
				if (!repos.Editable && stRootPathOrName == null && bReturnSystemReposIfNull)
					return repos;

				if ((stRootPathOrName != null)
				 && String.Compare(repos.Name, stRootPathOrName, StringComparison.OrdinalIgnoreCase) == 0)
					return repos;

				if ((stRootPathOrName != null)
				 && String.Compare(repos.RootFolder, stRootPathOrName, StringComparison.OrdinalIgnoreCase) == 0)
					return repos;
			}
			return null;
		}
  		
		/// <summary>
		/// Fetched from the component manager's system instances on every access.
		/// </summary>
		private static IDeviceRepository DeviceRepository
        {
            get
            {
	            return ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>();
            }
        }
		
		/// <summary>
		/// Every file goes to the first repository source; a failed file prints an error and sets
		/// 1, but the remaining files are still tried.
		/// </summary>
		private static int InstallDevices(string[] stDeviceFiles)
        {
	        int returnValue = 0;
	        IRepositorySource source = DeviceRepository.Sources[0];
	        foreach (string stDeviceFile in stDeviceFiles)
	        {
	            try
	            {
	                DeviceRepository.ImportDevice(stDeviceFile, source);
	                Console.WriteLine("Device installed: {0}", stDeviceFile);
	            }
	            catch (Exception e)
	            {
	                Error(String.Format("Could not import device {0}: {1}", stDeviceFile, e.Message));
	                returnValue = 1;
	            }
	        }
	        return returnValue;
        }
		
		/// <summary>
		/// Creates a new converter per file from the factory Guid; a converter that cannot be
		/// created ends the whole import with 1, while other per-file failures set 1 and move on to
		/// the next file.
		/// </summary>
		private static int ImportDevices(CommandLine cmdLine, Guid deviceDescriptionConverterFactoryGuid)
        {
            string[] stDeviceFiles = cmdLine.Subjects;
            int returnValue = 0;
            foreach (string stDeviceFile in stDeviceFiles)
            {
                IDeviceDescriptionConverter deviceDescriptionConverter;
                
                try
                {
                    IDeviceDescriptionConverterFactory deviceDescriptionCoverterFactory = ComponentManager.Singleton.CreateInstance<IDeviceDescriptionConverterFactory>(deviceDescriptionConverterFactoryGuid);
                    Debug.Assert(deviceDescriptionCoverterFactory != null);
                    deviceDescriptionConverter = deviceDescriptionCoverterFactory.Create();
                }
                catch (Exception e)
                {
                    Error(String.Format("Could not create the device description converter '{0}': {1}",
                    	deviceDescriptionConverterFactoryGuid, e.Message));
                    return 1;
                }
                
                if (deviceDescriptionConverter == null)
                {
                    Error(String.Format("Could not create the device description converter '{0}'",
                        deviceDescriptionConverterFactoryGuid));
                    return 1;
                }
                
                string stParameters = cmdLine.GetOptionValue("parameters");
				// A converter without ICustomParametersReceiver gives null here, so
				// ApplyCustomParameters returns false and the list is reported as not accepted.
				ICustomParametersReceiver parametersReceiver = deviceDescriptionConverter as ICustomParametersReceiver;
				
				try
				{
					// Custom parameters are applied only when the parameters option is non-empty;
					// a rejected list or a format error skips just this file.
					if (!string.IsNullOrEmpty(stParameters) && !ApplyCustomParameters(parametersReceiver, stParameters))
					{
						Error("Converter does not accept custom paramters list !");
						returnValue = 1;
						continue;
					}
				}
				catch (Exception e)
				{
					Error(String.Format("Error when setting custom paramters list : {0}", e.Message));
					returnValue = 1;
					continue;
				}
                
                bool bRes;
                try
                {
                    using (FileStream stream = File.OpenRead(stDeviceFile))
                    {
                        // Import gets the open stream and the file path; a false result marks the
                        // file as failed.
                        bRes = deviceDescriptionConverter.Import(stream,stDeviceFile);
                    }
                }
                catch (Exception e)
                {
                    Error(String.Format("Could not import device file '{0}': {1}",
                        stDeviceFile, e.Message));
                    returnValue = 1;
                    continue;
                }
                if (!bRes)
                {
                    Error(String.Format("Could not import device file '{0}'",
                    	stDeviceFile));
                    returnValue = 1;
                }
                else
                {
                    // One imported file can yield several descriptions, each imported separately;
                    // a failure on one sets 1 and the others still run.
                    for (int i = 0; i < deviceDescriptionConverter.DeviceDescriptionCount; i++)
                    {
                        try
                        {
                            // Each description is written to memory and Position reset to 0
                            // because writing leaves it at the end, so the import reads from the
                            // start; the folder of the source file is passed along.
                            MemoryStream stream = new MemoryStream();
                            deviceDescriptionConverter.GetDeviceDescription(i, stream);
                            stream.Position = 0;
                            string stFilePath = Path.GetDirectoryName(stDeviceFile);
                            DeviceRepository.ImportDevice(stream, DeviceRepository.Sources[0], stFilePath);
                            stream.Close();
                        }
                        catch (Exception e)
                        {
                            Error(String.Format("Could not import device file '{0}': {1}",
                                stDeviceFile, e.Message));
                            returnValue = 1;
                        }
                    }
                    // The success line appears only while no file has failed so far, so after one
                    // failure later successes are not printed.
                    if (returnValue == 0)
                    {
                        Console.WriteLine("Device imported: {0}", stDeviceFile);
                    }
                }
            }
            return returnValue;
        }

		/// <summary>
		/// Parses "key=value;key=value" into a dictionary, e.g. "a=1;b=2" gives a→1 and b→2. Every
		/// ';'-separated item, including an empty one left by a trailing ';', must split on '='
		/// into exactly two parts or an exception is thrown; a repeated key makes Dictionary.Add
		/// throw. The caller reports both.
		/// </summary>
		private static bool ApplyCustomParameters(ICustomParametersReceiver parametersReceiver, string stParameters)
		{
			if (parametersReceiver != null && !String.IsNullOrEmpty(stParameters))
			{
				var customParameters = new Dictionary<string, string>();
				string[] parameterList = stParameters.Split(';');
				foreach (var item in parameterList)
				{
					string[] keyvalue = item.Split('=');

					if (keyvalue != null && keyvalue.Length == 2)
					{
						string key = keyvalue[0];
						string val = keyvalue[1];
						customParameters.Add(key, val);
					}
					else
					{
						throw new Exception("Invalid parameter format !");
					}
				}

				return parametersReceiver.ApplyCustomParameters(customParameters);
			}

			return false;
		}
		
		/// <summary>
		/// The type text must parse as an integer; type, id and version form the identification
		/// removed from the first repository source, and any parse or removal error gives 1.
		/// </summary>
		private static int UninstallDevice(string stType, string stId, string stVersion)
        {
	        try
	        {
		        IRepositorySource source = DeviceRepository.Sources[0];
		        int nType = Int32.Parse(stType);
		        IDeviceIdentification systemDeviceIdentification = DeviceRepository.CreateDeviceIdentification(nType, stId, stVersion);
		        DeviceRepository.RemoveDevice(systemDeviceIdentification, source);
		        return 0;
	        }
	        catch (Exception e)
	        {
		        Error(String.Format("Could not uninstall device {0}: {1}", stId, e.Message));
		        return 1;
	        }
        }

        /// <summary>
        /// Finds *.devdesc.xml files in all subfolders and installs them through InstallDevices; an
        /// error listing the folder gives 1.
        /// </summary>
        private static int InstallDevicesRecurs(string stFolder) 
        {
            string[] stFiles; 
            
            try
            {
                stFiles = Directory.GetFiles(stFolder, "*.devdesc.xml", SearchOption.AllDirectories);
                return InstallDevices(stFiles);
            }
            catch (Exception e)
            {
                Error(String.Format("Error during installation of devices: {0}", e.Message));
                return 1;
            }
        }
        
		/// <summary>
		/// Installs every library named in the original list into a temporary repository, takes
		/// their newest versions plus libraries required by the placeholder file, the resolver list
		/// and device descriptions, closes that set over library dependencies, and writes the
		/// matching list lines to the reduced file and the placeholder-only lines to a second file.
		/// Problems set bApplicationError and processing goes on; one exception at the end reports
		/// them after cleanup.
		/// </summary>
		private static int DoCalculateReducedListOfLibraries
			(string stListOfLibrariesOriginal,
     		 string stLibraryPath, 
     		 string stPlaceholderXml,
     		 string stResolverListOfLibraries, 
     		 string stListOfLibrariesReduced,
     		 string stDeviceRepository,
     		 string stDependenciesLog,
     		 string stLibrariesToBeIgnored
     		)
		{

			bool bApplicationError				= false;
			// Empty paths switch the dependency log and the device scan off.
			bool bLogDependencies				= !stDependenciesLog.Equals(string.Empty);
			bool bSearchDevicesForLibDepend		= !stDeviceRepository.Equals(string.Empty);

			// library repository
         	string stLibraryRepository 			= Path.GetTempFileName();
			// GetTempFileName creates a unique empty file; deleting it and creating a directory
			// with the same name gives a unique folder for the temporary repository.
			AuthFile.Delete(stLibraryRepository);
			Directory.CreateDirectory(stLibraryRepository);

			//StreamWriter for logging dependencies
			IManagedLibraryRepository repos = null;
			StreamWriter dependenciesLogFile = null;
			if (bLogDependencies)
			{
				dependenciesLogFile = new StreamWriter(new AuthFileStream(stDependenciesLog, FileMode.Create, FileAccess.Write), new UTF8Encoding(false));
			}

			//List of libraries to be ignored
			List<string> stLibrariesToBeIgnoredList = new List<string>();
			// Ignore-list lines are trimmed and blank or apostrophe lines skipped; entries are
			// compared with library titles (display name text before the first comma) or with
			// bracketed placeholder names such as [Name]. A missing ignore file counts as an error
			// but processing continues.
			if (!stLibrariesToBeIgnored.Equals(string.Empty))
			{
				if(AuthFile.Exists(stLibrariesToBeIgnored))
				{
					foreach (string strLibrary in AuthFile.ReadAllLines(stLibrariesToBeIgnored))
					{
						if(!strLibrary.StartsWith("'") && strLibrary.Trim().Length!=0)
						{
							stLibrariesToBeIgnoredList.Add(strLibrary.Trim());
						}
					}
				}
				else
				{
					Console.WriteLine(string.Format("{0}: The file for the libraries to be ignored was not found: {1}", DateTime.Now, stLibrariesToBeIgnored));
					bApplicationError=true;
				}
			}

			// cleanup library repository at the end
			try
			{
				//create temporary library repository
				repos = ManagedLibraryMgr.InsertRepository(0, stLibraryRepository, "Temporary repository");
				// The temporary repository was inserted at index 0, ahead of all others, and is
				// removed with its contents in the outer finally; OmitUpdateLibraryBrowserCache is
				// set when the repository supports it.
				if (repos is IManagedLibraryRepository5)
		        {
					// perform performance tuning to speed up processing persistently
			        ((IManagedLibraryRepository5)repos).OmitUpdateLibraryBrowserCache=true;
		        }			

				Console.WriteLine(string.Format("{0} Install all libraries", DateTime.Now));
				//the installed libraries Key = display name in upper case, Value = line of the original list
				Dictionary<string, string> displayNameToPath = new Dictionary<string, string>();

				//The installed libraries Key = "Title, * (Vendor)", Value = null
				Dictionary<string, object> result = new Dictionary<string, object>();

				string[] libPaths = AuthFile.ReadAllLines(stListOfLibrariesOriginal);

				// Roots are searched in this order: tags, branches\CurrentDeliveryVersion, trunk;
				// if none exists, the library path itself is the only root.
				List<string> possibleRootFolders = new List<string>();

				// First look into tags
				if (Directory.Exists(Path.Combine(stLibraryPath, "tags")))
				{
					possibleRootFolders.Add(Path.Combine(stLibraryPath, "tags"));
				}

				// Then look into branches/CurrentDeliveryVersion
				if (Directory.Exists(Path.Combine(stLibraryPath, @"branches\CurrentDeliveryVersion")))
				{
					possibleRootFolders.Add(Path.Combine(stLibraryPath, @"branches\CurrentDeliveryVersion"));
				}

				// At last look into trunk
				if (Directory.Exists(Path.Combine(stLibraryPath, "trunk")))
				{
					possibleRootFolders.Add(Path.Combine(stLibraryPath, "trunk"));
				}

				
				string[] possibleRootFolderArray = null;
				
				// If we have found something
				if (possibleRootFolders.Count > 0)
				{
					possibleRootFolderArray = possibleRootFolders.ToArray();
				}
				else
				{
					// Search everything
					possibleRootFolderArray = new string[] { stLibraryPath } ;
				}


				foreach ( string stLibName in libPaths )
				{
					// Each remaining line is a folder path relative to a root; blank lines and
					// apostrophe lines are skipped.
					if (stLibName.StartsWith("'") || stLibName.Trim().Length == 0)
					{
					//Line is a comment or	empty	
					continue;
					}
					// Search for library in given directory. Either in tags, trunk or branch
					string[] paths = FindLibraryInDirectories(stLibName.Trim(), possibleRootFolderArray);

					// A line whose folder holds no library file marks the run as failed, but the
					// other lines are still installed.
					if (paths == null || paths.Length == 0)
					{
						//If tests should pass, every library has to be found!
						bApplicationError=true;
						continue;
					}

					foreach (string pathsIteration in paths)
					{
						// Every file found for the line is installed; a single failed install
						// returns 1 at once, which bypasses the final exception while the finally
						// blocks still close the log and remove the repository.
						try
						{					
							//install library
							IManagedLibrary installedLibrary = ManagedLibraryMgr.InstallLibrary(repos, pathsIteration, true);
							Console.WriteLine("Installing library '{0}'", pathsIteration);
							// In DisplayName the newest version is simulated
							// That means instead of the library version the version is replaces by *
							displayNameToPath[installedLibrary.DisplayName.ToUpperInvariant()] = stLibName;
							result[string.Format("{0}, * ({1})", installedLibrary.Title, installedLibrary.Company)] = null;
						}
						catch(Exception e)
						{
							System.Console.WriteLine("Exception message: {0}", e.Message);
							System.Console.WriteLine("The following library was not installed: {0}", pathsIteration);
							return 1;
						}
					}
				}

			//	Clear cached newst version
			((repos.GetType().BaseType.GetField("_cachedNewestVersions", (BindingFlags.Instance | BindingFlags.NonPublic))
				.GetValue(repos)) as IDictionary<string, Version>).Clear();

				//at this point all versions of the installed libs are saved is libitem knows nothing about dependencies
				
				System.Console.WriteLine(string.Format("{0} Evaluate new versions of installed libraries", DateTime.Now));

				//The results of the calculation Key = display name, Value = null
				Dictionary<string, object> reducedLibraries = new Dictionary<string, object>();
				//The libraries required by the placeholder list Key = display name, Value = null
				Dictionary<string, object> placeholderLibraries = new Dictionary<string, object>();
					
				// Secondly, evaluate the newest version of each installed library.
				foreach (string displayName in result.Keys)
				{
					IManagedLibrary lib = ManagedLibraryMgr.GetLibrary(repos, displayName);
					if (lib != null && !stLibrariesToBeIgnoredList.Contains(lib.DisplayName.Substring(0, lib.DisplayName.IndexOf(','))))
					{
						reducedLibraries[lib.DisplayName] = null;
					}
				}

				// Parse placeholder.xml
				System.Console.WriteLine(string.Format("{0} Parse placeholder.xml", DateTime.Now));
				// The placeholder file is optional, but a named one must exist. Values come from
				// setting elements of the placeholder-libraries section inside library-management,
				// in the ts namespace; each value's parent setting name is the placeholder name,
				// its text the library descriptor, and neither may start or end with a space.
				if (!String.IsNullOrEmpty(stPlaceholderXml))
				{
					if (AuthFile.Exists(stPlaceholderXml))
					{
						try
						{
							XmlDocument xmlDoc = new XmlDocument();
							xmlDoc.Load(new AuthFileStream(stPlaceholderXml, FileMode.Open, FileAccess.Read));

							// Add namespace so we can access contents
							XmlNamespaceManager nsManager = new XmlNamespaceManager(xmlDoc.NameTable);
							nsManager.AddNamespace("ts", "http://www.vendor.example/schemas/TargetSettings-0.1.xsd");

							// Finding no value is recorded as an error; the loop below then has
							// nothing to do.
							if (xmlDoc.DocumentElement.SelectNodes("ts:section[@name='library-management']/ts:section[@name='placeholder-libraries']/ts:setting/ts:value", nsManager).Count == 0)
							{
								System.Console.WriteLine(String.Format("Error: No placeholder definition found in file \"{0}\".", stPlaceholderXml));
								bApplicationError = true;
							}

							foreach (XmlElement node in xmlDoc.DocumentElement.SelectNodes("ts:section[@name='library-management']/ts:section[@name='placeholder-libraries']/ts:setting/ts:value", nsManager))
							{
								// Load Placeholder name and library name 
								string stPlaceholderName = node.ParentNode.Attributes["name"].Value;
								string stLibName = node.InnerText;

								if (stLibName.StartsWith(" "))
								{
									System.Console.WriteLine(String.Format("The resolution of the placeholder \"{0}\" defined in the placeholder.xml starts with a space: \"{1}\".", stPlaceholderName, stLibName));
									bApplicationError = true;
								}
								else if (stLibName.EndsWith(" "))
								{
									System.Console.WriteLine(String.Format("The resolution of the placeholder \"{0}\" defined in the placeholder.xml ends with a space: \"{1}\".", stPlaceholderName, stLibName));
									bApplicationError = true;
								}

								if (stPlaceholderName.StartsWith(" "))
								{
									System.Console.WriteLine(String.Format("The placeholder \"{0}\" defined by the placeholder.xml starts with a space.", stPlaceholderName));
									bApplicationError = true;
								}
								else if (stPlaceholderName.EndsWith(" "))
								{
									System.Console.WriteLine(String.Format("The placeholder \"{0}\" defined by the placeholder.xml ends with a space.", stPlaceholderName));
									bApplicationError = true;
								}
								
								// An entry is only logged, not checked, when "[placeholder name]"
								// or the title before the first comma is on the ignore list; a
								// value without a comma makes Substring throw, which the catch
								// reports as a parse error for the whole file. Otherwise the
								// library must exist in the temporary repository and joins both
								// the reduced and the placeholder sets.
								if(stLibrariesToBeIgnoredList.Contains("[" + stPlaceholderName + "]"))
								{
									//logging
									if(bLogDependencies)
									{
										dependenciesLogFile.WriteLine("The Placeholder.xml files requires the library " + stLibName +". The dependecy is not checked because the placeholder is in the libraries to be ignored list.");
									}
								}
								else if(stLibrariesToBeIgnoredList.Contains(stLibName.Substring(0,stLibName.IndexOf(','))))
								{
									if(bLogDependencies)
									{
										dependenciesLogFile.WriteLine("The Placeholder.xml files requires the library " + stLibName + ". The dependecy is not checked because the library name is in the libraries to be ignored list.");
									}
								}
								else
								{
									//standart case
									IManagedLibrary lib = ManagedLibraryMgr.GetLibrary(repos, stLibName);
									if (lib != null)
									{
										//logging
										if (bLogDependencies)
										{
											dependenciesLogFile.WriteLine("The Placeholder.xml files requires the library " + lib.DisplayName);
										}

										//add to list of found dependecies
										reducedLibraries[lib.DisplayName] = null;
										//add to placeholder list
										placeholderLibraries[lib.DisplayName] = null;
									}
									else
									{
										System.Console.WriteLine("The following library required by the placeholder list was not found : " + stLibName);
										bApplicationError = true;
									}
								}
							}
						}
						catch (Exception e)
						{
							System.Console.WriteLine("Error while parsing placeholder file " + e.ToString());
							bApplicationError = true;
						}
					}
					else
					{
						System.Console.WriteLine("The file " + stPlaceholderXml + " for the placeholder list was not found.");
						bApplicationError = true;
					}
				}

				// Parse libraries.xml of Repository Element Resolver
				System.Console.WriteLine(string.Format("{0} Parse libraries.xml from RepositoryElementsResovler", DateTime.Now));
				if (!String.IsNullOrEmpty(stResolverListOfLibraries))
				{
					if (AuthFile.Exists(stResolverListOfLibraries))
					{
						try
						{
							XmlDocument xmlDoc = new XmlDocument();
							xmlDoc.Load(new AuthFileStream(stResolverListOfLibraries, FileMode.Open, FileAccess.Read));

							foreach (XmlElement node in xmlDoc.DocumentElement.SelectNodes("Library"))
							{
								// Save library name to stLibName
								StringBuilder libDescriptor = new StringBuilder();
								libDescriptor.Append(node.GetAttribute("libname"));
								libDescriptor.Append(", ");
								libDescriptor.Append(node.GetAttribute("version"));
								libDescriptor.Append(" (");
								libDescriptor.Append(node.GetAttribute("vendor"));
								libDescriptor.Append(")");

								IManagedLibrary lib = ManagedLibraryMgr.GetLibrary(repos, libDescriptor.ToString());
								if (lib != null)
								{
									//logging
									if (bLogDependencies)
									{
										dependenciesLogFile.WriteLine("Libraries.xml file requires the library " + lib.DisplayName);
									}

									//add to list of found dependecies
									reducedLibraries[lib.DisplayName] = null;
								}
								else
								{
									System.Console.WriteLine("The following library required by the Repository Element Resolver library list was not found : " + libDescriptor.ToString());
									bApplicationError = true;
								}
							}
						}
						catch (Exception e)
						{
							System.Console.WriteLine("Error while parsing Repository Element Resolver library list " + e.ToString());
							bApplicationError = true;
						}
					}
					else
					{
						System.Console.WriteLine("The file " + stResolverListOfLibraries + " for the Repository Element Resolver library list was not found.");
						bApplicationError = true;
					}
				}

				// The device scan adds libraries that device descriptions require; a missing
				// folder or any parse exception counts as an error and ends the scan.
				if(bSearchDevicesForLibDepend)
				{
					System.Console.WriteLine(string.Format("{0} Check devices for required libraries", DateTime.Now));
					if(Directory.Exists(stDeviceRepository))
					{
						try
						{
							// Every device.xml below the folder is streamed; version, name and
							// vendor are reset per file and only label the log lines for
							// requirements that follow them.
							string[] files = Directory.GetFiles(stDeviceRepository, "device.xml", SearchOption.AllDirectories);
							foreach (string file in files)
							{
								string stFile = file.Replace('/','\\');

								XmlReaderSettings readerSettings = new XmlReaderSettings();
								readerSettings.ValidationType = ValidationType.None;
								XmlReader reader = XmlReader.Create(new AuthFileStream(stFile, FileMode.Open, FileAccess.Read),readerSettings);
								string stDeviceVersion = "";
								string stDeviceName = "";
								string stDeviceVendor = "";

								while (reader.Read())
								{
									if (reader.NodeType == XmlNodeType.Element && reader.Name =="DeviceIdentification")
									{
										// ReadToDescendant and ReadToFollowing move the reader
										// forward; Type and Id are read only to pass over them
										// before Version.
										if (reader.ReadToDescendant("Type"))
											reader.ReadString();
										if (reader.ReadToFollowing("Id"))
											reader.ReadString();
										if (reader.ReadToFollowing("Version"))
											stDeviceVersion = reader.ReadString();
									}
									else if (reader.NodeType == XmlNodeType.Element && reader.Name =="DeviceInfo")
									{
										if (reader.ReadToDescendant("Name"))
											stDeviceName = reader.ReadString();
										if (reader.ReadToFollowing("Vendor"))
											stDeviceVendor = reader.ReadString();
									}
									else if (reader.NodeType == XmlNodeType.Element && reader.Name =="RequiredLib")
									{
										string stDeviceLibVersion = "";
										string stDeviceLibName = "";
										string stDeviceLibVendor = "";
										string stDevicePlaceholder = "";

										// RequiredLib attributes are read in document order; the
										// identifier value is read and not used.
										while (reader.MoveToNextAttribute())
										{
											if (reader.Name == "identifier")
											{
												string stIgnored = reader.Value;
											}
											else if (reader.Name == "libname")
											{
												stDeviceLibName = reader.Value;
											}
											else if (reader.Name == "vendor")
											{
												stDeviceLibVendor = reader.Value;
											}
											else if (reader.Name == "version")
											{
												stDeviceLibVersion = reader.Value;
											}
											else if (reader.Name == "placeholderlib")
											{
												stDevicePlaceholder = reader.Value;
											}
										}
										
										string stRequiredLibDescriptor = stDeviceLibName + ", " + stDeviceLibVersion + " (" + stDeviceLibVendor + ")";

										// With placeholderlib set the named library is only a
										// default resolution and is logged, not added; otherwise
										// the descriptor goes straight into the reduced set with
										// no ignore-list check, and the dependency walk below
										// looks it up.
										if(!stDevicePlaceholder.Equals(string.Empty))
										{
											if (bLogDependencies)
											{
												StringBuilder strStrBld = new StringBuilder();
												strStrBld.Append("The device \"");
												strStrBld.Append(stDeviceName);
												strStrBld.Append(", ");
												strStrBld.Append(stDeviceVersion);
												strStrBld.Append(" (");
												strStrBld.Append(stDeviceVendor);
												strStrBld.Append(")\" requires as default resolution the library \"");
												strStrBld.Append(stRequiredLibDescriptor);
												strStrBld.Append("\". The default resolution is ignored.");
												dependenciesLogFile.WriteLine(strStrBld.ToString());
											}
										}
										else
										{
											//list of dependencies
											reducedLibraries[stRequiredLibDescriptor] = null;

											//logging
											if (bLogDependencies)
											{
												StringBuilder strStrBld = new StringBuilder();
												strStrBld.Append("The device \"");
												strStrBld.Append(stDeviceName);
												strStrBld.Append(", ");
												strStrBld.Append(stDeviceVersion);
												strStrBld.Append(" (");
												strStrBld.Append(stDeviceVendor);
												strStrBld.Append(")\" requires the library \"");
												strStrBld.Append(stRequiredLibDescriptor);
												strStrBld.Append("\"");
												dependenciesLogFile.WriteLine(strStrBld.ToString());
											}
										}
									}
									else if (reader.NodeType == XmlNodeType.Element && reader.Name =="ts:section" && reader.GetAttribute("name") == "placeholder-libraries")
									{
										// A ts:section named placeholder-libraries is read through
										// a subtree reader, and the element name is compared with
										// the literal prefix ts. Each setting's value must not be
										// empty; the same bracket and title ignore checks as for
										// the placeholder file apply before the value joins the
										// reduced set.
										XmlReader libsReader = reader.ReadSubtree();

										string stPlaceholderName = "";
										string stDevicePlaceholder = "";

										while (libsReader.ReadToFollowing("ts:setting"))
										{
											stPlaceholderName = libsReader.GetAttribute("name");
											libsReader.ReadToDescendant("ts:value");
											stDevicePlaceholder = libsReader.ReadString();

											if(stDevicePlaceholder.Equals(string.Empty))
											{
												System.Console.WriteLine("Error: The device " + stDeviceName + " version " + stDeviceVersion + " with the path " + stFile + " has an empty placeholder section for the placeholder " + stPlaceholderName + ".");
												bApplicationError = true;
											}
											else
											{
												StringBuilder libBdr = new StringBuilder();
												libBdr.Append("The device \"");
												libBdr.Append(stDeviceName);
												libBdr.Append(", ");
												libBdr.Append(stDeviceVersion);
												libBdr.Append(" (");
												libBdr.Append(stDeviceVendor);
												libBdr.Append(")\" ");

												if(stLibrariesToBeIgnoredList.Contains("[" + stPlaceholderName + "]"))
												{
													if (bLogDependencies)
													{
														libBdr.Append("requires the library \"");
														libBdr.Append(stDevicePlaceholder);
														libBdr.Append("\". The dependecy is not checked because the placeholder is in the libraries to be ignored list.");
														dependenciesLogFile.WriteLine(libBdr.ToString());
													}
												}
												else if(stLibrariesToBeIgnoredList.Contains(stDevicePlaceholder.Substring(0,stDevicePlaceholder.IndexOf(','))))
												{
													if (bLogDependencies)
													{
														libBdr.Append("requires the library \"");
														libBdr.Append(stDevicePlaceholder);
														libBdr.Append("\". The dependecy is not checked because the library is in the libraries to be ignored list.");
														dependenciesLogFile.WriteLine(libBdr.ToString());
													}
												}
												else
												{
													reducedLibraries[stDevicePlaceholder] = null;

													//logging
													if (bLogDependencies)
													{
														libBdr.Append("requires the library \"");
														libBdr.Append(stDevicePlaceholder);
														libBdr.Append("\"");
														dependenciesLogFile.WriteLine(libBdr.ToString());
													}
												}
											}
										}
									}
								}
								reader.Close();
							}
						}
						catch (Exception e)
						{
							System.Console.WriteLine("Exception while parsing device repository: " + e.Message);
							bApplicationError = true;
						}
					}
					else
					{
						System.Console.WriteLine("The directory " + stDeviceRepository + " for the device repository was not found.");
						bApplicationError = true;
					}
				}

				// determine default resolution of placeholder libs
				System.Console.WriteLine(string.Format("{0} Determine default resolution with temporary project", DateTime.Now));
				// The same temporary-file step gives a unique folder for a throw-away project that
				// hosts the library manager used in the dependency walk.
				string stTempFolder		= Path.GetTempFileName();
				string stTempFileName	= "Temp.project";
				AuthFile.Delete(stTempFolder);
				Directory.CreateDirectory(stTempFolder);

				//project for evaluation of dependcies
				IProject projectAdaptLibRefs = SystemInstances.Engine.Projects.CreateProject(stTempFolder, stTempFileName, new Guid[]{ProjectAttributes.Primary, ProjectAttributes.ProvidesLanguageModel});
				try
				{
					// Add library manager
					ILibManObject libMan = ComponentManager.Singleton.CreateInstance<ILibManObject>(GUID_LIBMANOBJECT);
					// The library manager object is added at the project root so libraries can be
					// added to it and loaded.
					ObjectMgr.AddObject(projectAdaptLibRefs.Handle, Guid.Empty, GUID_LIBMANOBJECT, libMan, "Library Manager", -1);

					// evaluate dependencies
					Stack<string> dependencies = new Stack<string>(reducedLibraries.Keys);
					// The stack starts as a copy of the reduced set's keys, so adding to
					// reducedLibraries during the walk is allowed; visitedLibs makes each
					// descriptor processed once, so cycles end, and a descriptor GetLibrary cannot
					// find is an error.
					Dictionary<string, object> visitedLibs = new Dictionary<string, object>();
					while (dependencies.Count > 0)
					{
						string stLib = dependencies.Pop();
						if (!visitedLibs.ContainsKey(stLib))
						{
							visitedLibs[stLib] = null;
							IManagedLibrary lib = ManagedLibraryMgr.GetLibrary(repos, stLib);
							if (lib == null)
							{
								System.Console.WriteLine("The following library required by another library was not found : " + stLib);
								bApplicationError = true;
							}
							else
							{
								// The library is added to the manager, loaded to read its
								// dependencies, then released and removed, so the manager holds
								// one item at a time.
								int index = libMan.Add(libMan.CreateManagedLibManItem(lib));
								IManagedLibManItem libManItem = libMan[index] as IManagedLibManItem;
								libManItem.Load();
								foreach (ILibManItem depend in libManItem.GetDependencies())
								{
									// check string of dependencie ; if lib is placeholder, get resoultion from parent object. If the dependencie is not empty="" then take the resolved value of the placeholder!
									string stLibFromDependencies = "";

									// Placeholder dependencies follow their default resolution,
									// others their name; the title before the first comma is
									// compared with the ignore list, and a string without a comma
									// makes Substring throw, which the catch below records as an
									// error and ends the walk.
									if(depend is IPlaceholderLibManItem)
									{
										stLibFromDependencies = ((IPlaceholderLibManItem)depend).DefaultResolution; 
									}
									else
									{
										stLibFromDependencies = depend.Name; 
									}

									if(stLibrariesToBeIgnoredList.Contains(stLibFromDependencies.Substring(0,stLibFromDependencies.IndexOf(','))))
									{
										System.Console.WriteLine(string.Format("The library \"{0}\" requires the library \"{1}\", this lib is listed on the list of libraries to be ignored and therefore not checked.",stLib,stLibFromDependencies));
									}
									else
									{
										// Every dependency not ignored is pushed and added to
										// reducedLibraries, so the final set is the transitive
										// closure; already visited ones are popped and skipped.
										dependencies.Push(stLibFromDependencies);
										reducedLibraries[stLibFromDependencies] = null;
										
										//logging
										if(bLogDependencies)
										{
											StringBuilder libBuilder = new StringBuilder();
											libBuilder.Append("The library \"");
											libBuilder.Append(stLib);
											libBuilder.Append("\" requires the library \"");
											libBuilder.Append(stLibFromDependencies);
											libBuilder.Append("\"");
											if(depend is IPlaceholderLibManItem)
											{
												libBuilder.Append(" as default resolution of the placeholder \"");
												libBuilder.Append(((IPlaceholderLibManItem)depend).PlaceholderName);
												libBuilder.Append("\"");
											}
											dependenciesLogFile.WriteLine(libBuilder.ToString());
										}
									}
								}
								libManItem.Release();
								libMan.RemoveAt(index);
							}
						}
					}
				}
				catch (Exception e)
				{
					bApplicationError = true;
					System.Console.WriteLine("Error: Exception during determining default resolution of placeholder libs.");
					System.Console.WriteLine(e.Message);
				}
				finally
				{
					if (projectAdaptLibRefs != null)
					{
						projectAdaptLibRefs.Close();
					}
				}

				//clean up temp folders
				try
				{
					// Failing to delete the temporary project folder only prints a warning.
					Directory.Delete(stTempFolder, true);
				}
				catch (Exception e)
				{
					Console.WriteLine("Warning: Deleting temporary folder " + stTempFolder + " failed. " + e.Message);
				}
					
				// Save the reduced list of libraries and the list of libraries required by the placeholders
				string strListOfLibrariesPlaceholder = stListOfLibrariesReduced.Replace(Path.GetFileNameWithoutExtension(stListOfLibrariesReduced), "ListOfLibrariesPlaceholder");
				// The placeholder list goes next to the reduced list: every occurrence of the
				// reduced file's base name in the path is replaced, so C:\out\Reduced.txt becomes
				// C:\out\ListOfLibrariesPlaceholder.txt; errors from both writes are ORed into
				// bApplicationError.
				bApplicationError |= WriteToResultsFile(stListOfLibrariesOriginal, stPlaceholderXml, stListOfLibrariesReduced, repos, displayNameToPath, reducedLibraries);
				bApplicationError |= WriteToResultsFile(stListOfLibrariesOriginal, stPlaceholderXml, strListOfLibrariesPlaceholder, repos, displayNameToPath, placeholderLibraries);
			}
			finally
			{
				// The dependency log is closed and the temporary repository removed with its
				// contents even after an early return or exception; a failed removal only prints a
				// warning.
				if (bLogDependencies && dependenciesLogFile != null)
				{
					dependenciesLogFile.Close();
				}
				//cleanup repository
				try
				{
					if (repos != null)
					{
						ManagedLibraryMgr.RemoveRepository(repos, true);
					}
				}
				catch (Exception)
				{
					System.Console.WriteLine("Warning: Deleting temporary library repository \"" + stLibraryRepository + "\" failed.");
				}
			}

			// All collected problems end in one exception after cleanup, which the wrapper prints
			// and turns into 255; the output files are written before this check.
			if (bApplicationError)
			{
				throw new Exception("One or more required libraries can not be found");
			}

			System.Console.Write(string.Format("{0} Finished CalculateReducedListOfLibraries", DateTime.Now));
			return 0;
		}

		/// <summary>
		/// Writes the original list lines behind the given display names, sorted, into one file and
		/// returns true if any name could not be mapped. Keys containing '*' are only checked for
		/// existence and never written; every other key is looked up uppercased in
		/// displayNameToPath, and a missing one is reported as an internal error.
		/// </summary>
		private static bool WriteToResultsFile(string stListOfLibrariesOriginal, string stPlaceholderXml, string stListOfLibrariesReduced, 
			IManagedLibraryRepository repos, Dictionary<string, string> displayNameToPath, Dictionary<string, object> result)
		{
			bool bError = false;
			using (StreamWriter outFile = new StreamWriter(new AuthFileStream(stListOfLibrariesReduced, FileMode.Create, FileAccess.Write), new UTF8Encoding(false)))
			{
				// Header lines start with an apostrophe, the comment marker the list readers skip.
				outFile.WriteLine("' This list has been automatically generated by RepTool.");
				outFile.WriteLine("' It contains the minimal set of libraries to be delivered to the customer.");
				outFile.WriteLine("'");
				List<string> libraryPaths	= new List<string>();

				foreach (string libraryDescr in result.Keys)
				{
					if (libraryDescr.Contains("*"))
					{
						if (ManagedLibraryMgr.GetLibrary(repos, libraryDescr) == null)
						{
							Console.WriteLine("Error: No newest version for library " + libraryDescr + " was found.");
							bError = true;
						}
					}
					else
					{
						string libraryPath;
						if (displayNameToPath.TryGetValue(libraryDescr.ToUpperInvariant(), out libraryPath))
						{
							libraryPaths.Add(libraryPath);
						}
						else
						{
							bError = true;
							Console.WriteLine("Internal Error: Path to library " + libraryDescr + " not avaible.");
						}
					}
				}
				// Sorted ignoring case, then adjacent equal entries are removed walking backward,
				// so several libraries installed from one list line give that line once; Equals is
				// case-sensitive, so lines differing only in case both stay.
				StringComparer orderByOperator = StringComparer.InvariantCultureIgnoreCase;
				libraryPaths.Sort(orderByOperator); // Sort library paths alphabetically
				if (libraryPaths.Count > 1)
				{
					for (var i = libraryPaths.Count - 1; i > 0; i--)
					{
						if (libraryPaths[i].Equals(libraryPaths[i - 1]))
						{
							libraryPaths.RemoveAt(i);
						}
					}
				}
				foreach (string path in libraryPaths)
				{
					outFile.WriteLine(path);
				}
			}
			return bError;
		}
		
		private static string[] FindLibraryInDirectories(string stLine, string[] astDirectories)
		{
			string stUrlLib = "";
			foreach (string dir in astDirectories)
			{
				// Search for library in given directory. Either in tags, trunk or branch
				stUrlLib = Path.Combine(dir, stLine.Trim());
				try
				{
					// The " draft" folder is tried only when the plain folder is missing; a root
					// with neither moves on to the next root.
					if (!Directory.Exists(stUrlLib))
					{
						stUrlLib += " draft";
						if (!Directory.Exists(stUrlLib))
						{
							continue;
						}
					}

					string[] astDirCompLib = Directory.GetFiles(stUrlLib, "*.compiled-library-v3");
					if (astDirCompLib != null && astDirCompLib.Length != 0)
						return astDirCompLib;

					astDirCompLib = Directory.GetFiles(stUrlLib, "*.compiled-library");
					if (astDirCompLib != null && astDirCompLib.Length != 0)
						return astDirCompLib;

					astDirCompLib = Directory.GetFiles(stUrlLib, "*.library");
					if (astDirCompLib != null && astDirCompLib.Length != 0)
						return astDirCompLib;

				}

				catch (Exception ex)
				{
						// An access error is printed and the next root is tried.
						System.Console.WriteLine(ex.ToString());
				}
			}
			// Reached when no root yields a file; the caller treats null as a failed line.
			System.Console.WriteLine("Error: The library '{0}' was not found.", stLine);
			return null;
		}
		
		private class ListOfDevicesEntry : IComparable
		{
			private string _strDeviceName = "";
			public string DeviceName
			{
				get { return _strDeviceName;}
				set { _strDeviceName = value;}
			}
			private Version _verDeviceVersion = new Version("0.0.0.0");
			public Version DeviceVersion
			{
				get { return _verDeviceVersion;}
				set { _verDeviceVersion = value;}
			}
			/// <summary>
			/// A line without '/' or whose last part Version.Parse rejects (it needs two to four
			/// numeric parts) throws, and the message is wrapped with the offending line.
			/// </summary>
			public ListOfDevicesEntry(string strInputString)
			{
				char[] achSeparator = {'/'};
				try
				{
					string[] astParts = strInputString.Split(achSeparator);
					int nLen = astParts.Length;
					
					if(nLen>1)
					{
						try
						{
							_verDeviceVersion = Version.Parse(astParts[nLen-1]);
						}
						catch
						{
							throw new Exception("Last part of line is no valid version number");
						}
					}
					else
					{
						throw new Exception("Format <Devicename>/<Version> required");
					}

					for(int i=0;i<nLen-1;i++)
					{
						_strDeviceName += astParts[i] + "/";
					}
				}
				catch (Exception ex)
				{
					throw new Exception("Error parsing line \""+strInputString + "\": " + ex.Message);
				}
			}
			public int CompareTo(object objectToCompare)
			{
				return CompareTo((ListOfDevicesEntry)objectToCompare);
			}

			/// <summary>
			/// Orders by name with string.CompareTo, then by Version; nValue carries the first
			/// nonzero result.
			/// </summary>
			public int CompareTo(ListOfDevicesEntry listOfDevicesEntry)
			{
				int nValue = -2;
				if((nValue = _strDeviceName.CompareTo(listOfDevicesEntry._strDeviceName)) != 0)
				{
					return nValue;
				}
				else if((nValue = _verDeviceVersion.CompareTo(listOfDevicesEntry._verDeviceVersion)) != 0)
				{
					return nValue;
				}
				else
				{
					return 0;
				}
			}
		}
		
		/// <summary>
		/// Reads "name/version" lines, keeps only the highest version per name, and writes the
		/// survivors sorted by name; Dev/1.0 and Dev/1.2 leave Dev/1.2. A missing or empty input
		/// path throws before anything is written.
		/// </summary>
		private static void DoCalculateReducedListOfDevices(string stListOfDevicesOriginal, string stListOfDevicesReduced)
		{
			// Check if original list of devices exists
			if (stListOfDevicesOriginal.Length == 0 || !File.Exists(stListOfDevicesOriginal))
			{
				throw new Exception("File " + stListOfDevicesOriginal + " not found");
			}
			
			// Read original list of devices into dictionary
			Dictionary<string, ListOfDevicesEntry> dicListOfDevicesOriginal = new Dictionary<string, ListOfDevicesEntry>();
			try 
			{
				string[] astListOfDevicesOriginal = File.ReadAllLines(stListOfDevicesOriginal);
				foreach (string strLine in astListOfDevicesOriginal)
				{
					string strTrimmedLine = strLine.Trim(); 					// Remove whitespaces
					// In this list ';' marks comments, unlike the apostrophe used by the library
					// lists.
					if(strTrimmedLine.StartsWith(";") || strTrimmedLine.Length==0)
					{
						continue; 												// Ignore comments and empty lines
					}
					ListOfDevicesEntry DeviceEntry = new ListOfDevicesEntry(strTrimmedLine);
					
					// An equal version keeps the earlier line; only a strictly higher one replaces
					// it.
					if (dicListOfDevicesOriginal.ContainsKey(DeviceEntry.DeviceName))
					{
						// Test if latest version is listed in original list, if yes replace it
						if (DeviceEntry.DeviceVersion.CompareTo(dicListOfDevicesOriginal[DeviceEntry.DeviceName].DeviceVersion) > 0)
						{
							dicListOfDevicesOriginal[DeviceEntry.DeviceName] = DeviceEntry;
						}
					}
					else
					{
						dicListOfDevicesOriginal[DeviceEntry.DeviceName] = DeviceEntry;
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception("Error parsing file \"" + stListOfDevicesOriginal + "\": " + ex.Message);
			}
			
			try
			{
				// The output uses Encoding.Default and overwrites any existing file; any error is
				// rethrown with the file name.
				using (StreamWriter StreamWriterReducedListOfDevices = new StreamWriter(new FileStream(stListOfDevicesReduced, FileMode.Create, FileAccess.Write), System.Text.Encoding.Default))
				{
					List<string> listNames = new List<string>(dicListOfDevicesOriginal.Keys);	
					listNames.Sort(); // Sort devices alphabetically
					
					foreach (string strName in listNames)
					{
						ListOfDevicesEntry entry = dicListOfDevicesOriginal[strName];
						// The name already ends with '/', so appending the version rebuilds the
						// line form, e.g. "Dev/" plus "1.2" gives "Dev/1.2".
						string strReducedListOfDevices = entry.DeviceName;
						strReducedListOfDevices+=entry.DeviceVersion.ToString();
						StreamWriterReducedListOfDevices.WriteLine(strReducedListOfDevices);
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception("Error writing file " + stListOfDevicesReduced + ": " + ex.Message);
			}
		}
		
		/// <summary>
		/// Writes a report of dependencies that cannot be found: libraries required by device
		/// descriptions, placeholder resolutions in device files, and the dependency strings of
		/// every installed library. Device files are read first so the placeholders they provide
		/// are known when dependencies starting with '#' are checked.
		/// </summary>
		private static void DoCheckLibraryAndDeviceRepository(string stErrorList)
		{
			try
			{
				List<IManagedLibrary> list_Libs	= new List<IManagedLibrary>();
				List<string> stErrorList_lib	= new List<string>();

				// All libraries of all repositories are collected before any check.
				foreach (IManagedLibraryRepository repos in ManagedLibraryMgr.GetAllRepositories())
				{
					list_Libs.AddRange(ManagedLibraryMgr.GetAllLibraries(repos));
				}

				// stRequiredLibs collects placeholder names from device placeholder sections and
				// placeholderlib attribute values. Device files are searched below the first
				// repository source: the first eight characters of its LocationUrl are dropped and
				// the rest is used as the folder.
				List<string> stRequiredLibs = new List<string>();

				// Search for Device.xml
				foreach (string file in Directory.GetFiles(DeviceRepository.Sources[0].LocationUrl.Substring(8), "device.xml", SearchOption.AllDirectories))
				{
					// XmlResolver is set to null so the reader does not fetch external DTDs or
					// entities.
					XmlTextReader reader = new XmlTextReader(file.Replace('/','\\'));
					reader.XmlResolver = null;
					
					string stDeviceVersion = "";
					string stDeviceName = "";
					string stDeviceVendor = "";
					
					while (reader.Read())
					{
						if (reader.NodeType == XmlNodeType.Element && reader.Name =="DeviceIdentification")
						{
							if (reader.ReadToDescendant("Type"))
								reader.ReadString();
							if (reader.ReadToFollowing("Id"))
								reader.ReadString();
							if (reader.ReadToFollowing("Version"))
								stDeviceVersion = reader.ReadString();
						}
						else if (reader.NodeType == XmlNodeType.Element && reader.Name =="DeviceInfo")
						{
							if (reader.ReadToDescendant("Name"))
								stDeviceName = reader.ReadString();
							if (reader.ReadToFollowing("Vendor"))
								stDeviceVendor = reader.ReadString();
						}
						else if (reader.NodeType == XmlNodeType.Element && reader.Name =="RequiredLib")
						{
							// Extract all name, version, vendor, placeholder information from RequiredLibs
							// Check later in the library list, if these libraries are existing
							string stDeviceLibVersion = "";
							string stDeviceLibName = "";
							string stDeviceLibVendor = "";
							string stDevicePlaceholder = "";
							
							while (reader.MoveToNextAttribute())
							{
								if (reader.Name == "identifier")
								{
									string stIgnored = reader.Value;
								}
								else if (reader.Name == "libname")
								{
									stDeviceLibName = reader.Value;
								}
								else if (reader.Name == "vendor")
								{
									stDeviceLibVendor = reader.Value;
								}
								else if (reader.Name == "version")
								{
									stDeviceLibVersion = reader.Value;
								}
								else if (reader.Name == "placeholderlib")
								{
									stDevicePlaceholder = reader.Value;
								}
							}
							
							// Without placeholderlib the library must be found as
							// "name,version(vendor)", with no spaces around the separators; with
							// placeholderlib set only that value is recorded in stRequiredLibs.
							if (stDevicePlaceholder.Equals(string.Empty))
							{
								IManagedLibraryRepository reposUnused;
								if (ManagedLibraryMgr.FindLibrary(stDeviceLibName + "," + stDeviceLibVersion + "(" + stDeviceLibVendor + ")", out reposUnused) == null)
								{
									stErrorList_lib.Add("The device " + stDeviceName + " " + stDeviceVersion + " (" + stDeviceVendor + ") requires as dependancy " + stDeviceLibName + " " + stDeviceLibVersion + "");
								}
							}
							else if (!stRequiredLibs.Contains(stDevicePlaceholder))
							{
								stRequiredLibs.Add(stDevicePlaceholder);
							}
						}
						else if (reader.NodeType == XmlNodeType.Element && reader.Name =="ts:section" && reader.GetAttribute("name") == "placeholder-libraries")
						{
							// Each setting of a placeholder-libraries section must name a library
							// FindLibrary can find; when found, the placeholder name is recorded
							// as provided.
							XmlReader libsReader = reader.ReadSubtree();

							string stPlaceholderName = "";
							string stDevicePlaceholder = "";

							while (libsReader.ReadToFollowing("ts:setting"))
							{
								stPlaceholderName = libsReader.GetAttribute("name");
								libsReader.ReadToDescendant("ts:value");
								stDevicePlaceholder = libsReader.ReadString();

								IManagedLibraryRepository reposUnused;
								if (ManagedLibraryMgr.FindLibrary(stDevicePlaceholder, out reposUnused) == null)
								{
									stErrorList_lib.Add("The device " + stDeviceName + " " + stDeviceVersion + " (" + stDeviceVendor + ") requires as dependancy " + stDevicePlaceholder);
								}
								else if (!stRequiredLibs.Contains(stPlaceholderName))
								{
									stRequiredLibs.Add(stPlaceholderName);
								}
							}
						}
					}
				}					
					
				// A temporary project is created in a unique temp folder and closed, with the
				// folder deleted, in the finally block below.
				string stFolder		= Path.GetTempFileName();
				string stFileName	= "Temp.project";
				File.Delete(stFolder);
				Directory.CreateDirectory(stFolder);
				
				// Build project to evaluate the dependencies
				IProject projectLoadLibs = SystemInstances.Engine.Projects.CreateProject(stFolder, stFileName, new Guid[]{ProjectAttributes.Primary, ProjectAttributes.ProvidesLanguageModel});
				try
				{
					//go over all libraries in the repository
					foreach (IManagedLibrary lib in list_Libs)
					{
						// Dependency strings come in three forms: a plain library name,
						// "#placeholder", and "#placeholder#resolver-guid".
						foreach (string stDependency in lib.Dependencies)
						{
							// A plain name counts as found only when FindLibrary sets the
							// repository out parameter.
							if (!stDependency.StartsWith("#"))
							{
								//that means it is no placeholder 
								//test if it can be found in repository
								IManagedLibraryRepository reposUnused;
								ManagedLibraryMgr.FindLibrary(stDependency, out reposUnused);
								if (reposUnused == null)
								{
									stErrorList_lib.Add("The library " + lib.DisplayName + " " + lib.Version + " requires as dependancy " + stDependency);
								}
							}
							else
							{
								//It is a placeholder
								string stDependencyUpdated	= stDependency.Substring(1);

								// "#name" passes only if a device provided that placeholder;
								// "#name#guid" splits at the second '#', creates the resolver
								// component from the Guid and asks it to resolve the name with no
								// target settings and an empty default, reporting a null result or
								// any failure.
								if (stDependencyUpdated.IndexOf("#") == -1)
								{
									//It is a placeholder without a resolver defaultresolution can not be determined
									//just check for its existance in the Profile
									if (!stRequiredLibs.Contains(stDependencyUpdated))
									{
										stErrorList_lib.Add("The library " + lib.DisplayName + " " + lib.Version + " requires as dependancy the placeholder #" + stDependencyUpdated);
									}
								}
								else
								{
									//It is a placeholder with a resolver
									Guid guidResolver			= new Guid(stDependencyUpdated.Substring(stDependencyUpdated.IndexOf("#") + 1));
									stDependencyUpdated			= stDependencyUpdated.Substring(0, stDependencyUpdated.IndexOf("#"));
									string stResolvedPlaceholder= "";

									try
									{
										object objResolver = ComponentManager.Singleton.CreateInstance<object>(guidResolver);
										string stReplaceValue;

										if(objResolver is ILibraryPlaceholderResolution)
										{
											stReplaceValue = ((ILibraryPlaceholderResolution) objResolver).ResolvePlaceholder((ITargetSettings)null, stDependencyUpdated, "", out stResolvedPlaceholder);
										}
										else if (objResolver is ILibraryPlaceholderResolutionEx)
										{
											stReplaceValue = ((ILibraryPlaceholderResolutionEx) objResolver).ResolvePlaceholder(Guid.Empty, stDependencyUpdated, "", out stResolvedPlaceholder);
										}
										else
										{
											stReplaceValue = null;
										}

										// Either resolver interface may be implemented; an object
										// with neither counts as unresolved.
										if (stReplaceValue == null)
										{
											stErrorList_lib.Add("The library " + lib.DisplayName + " " + lib.Version + " requires as dependancy the placeholder #" + stDependencyUpdated + ". It's not possible to resolve this placeholder with the given plugin guid.");
										}
									}
									catch
									{
										stErrorList_lib.Add("The library " + lib.DisplayName + " " + lib.Version + " requires as dependancy the placeholder #" + stDependencyUpdated + ". It's not possible to load the resolver for the placeholder.");
									}
								}
							}
						}
					}
				}
				catch (Exception ex)
				{
					System.Console.WriteLine(ex.Message);
				}
				finally
				{
					if (projectLoadLibs != null)
					{
						projectLoadLibs.Close();
					}
					// The temporary folder is deleted recursively even if checking failed; an
					// error while deleting it propagates.
					Directory.Delete(stFolder, true);
				}

				using (StreamWriter outFile = File.CreateText(stErrorList))
				{
					// The report overwrites the file: apostrophe-prefixed header with the time,
					// then one line per missing dependency.
					outFile.WriteLine("' Check from " + DateTime.Now.ToLongTimeString());
					outFile.WriteLine("' The following library dependencies were not found");
					outFile.WriteLine("'");

					foreach (string strDependency in stErrorList_lib)
					{
						outFile.WriteLine(strDependency);
					}

					outFile.Close();
				}
			}
			catch (Exception)
			{
				// Exceptions are passed on unchanged to CheckLibraryAndDeviceRepository, which
				// prints them and returns 255.
				throw;
			}
		}
	}
}
