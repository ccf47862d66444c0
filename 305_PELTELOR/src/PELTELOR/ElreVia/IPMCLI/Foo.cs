/*
 * Runs a console tool that reads one action option plus optional modifier options, prepares the
 * component manager and calls the one handler for that action, or prints the usage text when no
 * action was chosen. The handlers install, uninstall, defer or prepare plug-ins, edit profiles, or
 * write diagnostic dumps and checks. InnerMain validates the options and takes a machine-wide
 * named mutex when the plug-in cache is to be initialized. It then initializes the component
 * manager, checks that the modifiers fit the action and returns the handler's result as the exit
 * code. Handlers share state through the ComponentManager singleton, its plug-in cache and its
 * profile list, and several of them set install flags and a trace listener on that singleton and
 * restore them in finally blocks. Exit codes are 0 for success and 1 for failure, with 2 for
 * initialization errors, type-load errors during install and exceptions while resolving GAC
 * references.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Collections;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml;
using System.Text;
using System.Resources;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Licensing;

namespace PELTELOR.ElreVia.IPMCLI
{
	/// <summary>
	/// Holds only static members; InnerMain is the only non-private method, and each handler
	/// reports to the console and returns an exit code.
	/// </summary>
	class Foo
	{
		/// <summary>
		/// Named mutex held for the run whenever the plug-in cache is initialized; a second process
		/// using the same name blocks in WaitOne until the first releases it. It stays null for the
		/// deferred-install options, which skip cache initialization, and InnerMain's finally block
		/// releases it only when it was created.
		/// </summary>
		static Mutex s_mutex;

		/// <summary>
		/// Supplies the console messages, such as the usage text and the error strings, looked up
		/// by key from the Strings resources.
		/// </summary>
		private static ResourceManager s_resourceMgr = new ResourceManager(typeof(Strings));

		/// <summary>
		/// The command one invocation performs. Unknown is the starting value; when no option
		/// replaces it, InnerMain prints the usage text and returns 1.
		/// </summary>
		private enum Action
		{
			Install,
			Install_DisableReferenceChecks,
			DeferInstall,
			DeferInstall_DisableReferenceChecks,
			DeferInstall_Prepare, 
			CompleteDeferredInstallations,
			CleanUpDeferredInstallations,
			Uninstall,
			File,
			DumpTypes,
			DumpTypesXml,
			DumpPrelim,
			DumpSerializationInfo,
			CleanupProfile,
			CheckRTProt,
			SetStartupCulture,
			AddExtension,
			RemoveExtension,
			AddPlugIn,
			RemovePlugIn,
			CheckProfile,
			CheckProfile2,
			ResolveGacReferences,
			CheckOLH,
			UpdatePlugIn,
			InstallCompatibilityInterface,
			Unknown,
            DumpPluginCacheFilePath
		}

		#region [Main]

		/// <summary>
		/// Handles the command line in four stages: map each option to an action or a modifier and
		/// reject a second action; take the mutex and initialize the component manager; check that
		/// the modifiers fit the chosen action; dispatch. Example: 'i' followed by 'gacsearchpath'
		/// is accepted because the second option is a modifier, whereas 'i' followed by 'u' fails
		/// with MoreThanOneOption. When args is null or empty, nothing is parsed and the usage text
		/// is printed with exit code 1.
		/// </summary>
		[SuppressMessage(
			"Critical Code Smell",
			"S3776:Cognitive Complexity of methods should not be too high",
			Justification = "Should be resolved with FENVAVEL-77810")]
		static internal int InnerMain(String[] args)
		{
			Console.WriteLine(((AssemblyTitleAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyTitleAttribute), false)).Title);
			Console.WriteLine(((AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyCopyrightAttribute), false)).Copyright);
			Console.WriteLine();

            // Set to false by the deferred-install options; that both skips the mutex and stops
            // InitializeComponentManager from building the plug-in cache.
            bool bNeedPlugInCacheInitialization = true;	// Needs plug-in cache initialization on default

			if (args != null && args.Length > 0)
			{
				try
				{
					// CommandLine is built without the args array, which is only checked above for
					// being non-empty. A parse error stops the run with exit code 1 before any
					// option is handled.
					CommandLine cm = new CommandLine();
					if(cm.HasError)
					{
						Console.WriteLine(cm.Error);
						return 1;
					}
					_ = cm.Switches;
					String[] subjects = cm.Subjects;
					String[] options = cm.Options;

					// Subjects are bare arguments that are not options. None are accepted, and the
					// first one is named in the error.
					if (subjects != null && subjects.Length > 0)
					{
						Console.WriteLine(s_resourceMgr.GetString("UnrecognizedSubject"), subjects[0]);
						return 1;
					}

					string stOptionValue = null;
					Action action = Action.Unknown;
					bool action_found = false;
					// need_cm_init false skips plug-in cache initialization even though the mutex
					// is still taken, as for 'ici' and 'setstartupculture'.
					// need_compmanager_filehandling marks the actions that accept 'gacsearchpath'.
					bool need_cm_init = true;
					bool need_compmanager_filehandling = false;
					string[] stAdditionalGacSearchPathes = null;
					bool bCheckOlhFlagFromParameter = false;
					string stCulture = null;
					// Set true by the 'allowdowngrade' switch and passed to UpdatePlugIn as its
					// bAllowDowngrade argument.
					bool disable_downgrade = false;
					// Additional root folder from 'af' or 'additionalfolder'. An empty value is
					// turned into null, so no folder is set.
					string value = null;
					string stBootStrapFilePath = null;

					// The 'cdi' switch selects its action before the loop but does not set
					// action_found. Any action option later in the loop therefore replaces it
					// instead of causing a MoreThanOneOption error.
					if (cm.ContainsSwitch("cdi") || cm.ContainsSwitch("completedeferredinstallations"))
					{
						action = Action.CompleteDeferredInstallations;
						need_compmanager_filehandling = true;
					}

					foreach (string option in options)
					{
						// Starts by assuming the option names an action. Modifier options clear
						// the flag, so they neither count as an action nor collide with one.
						bool hadSwitchToResetActionFound = true;
                        switch (option)
						{
							case "install":
							case "i":
								stOptionValue = cm.GetOptionValue(option);
								action = Action.Install;							
								if (Assembly.GetEntryAssembly().GetName().Version < new Version(3, 4, 0, 0))
									action = Action.Install_DisableReferenceChecks;
								need_compmanager_filehandling = true;
								break;
							case "deferinstall":
							case "di":
								stOptionValue = cm.GetOptionValue(option);
                                action = Action.DeferInstall;
                                need_compmanager_filehandling = true;
								// Deferred installs skip both the mutex and the plug-in cache
								// initialization.
								bNeedPlugInCacheInitialization = false;
								break;
							case "deferinstalldisablereferencechecks":
							case "didrc":
								stOptionValue = cm.GetOptionValue(option);
                                action = Action.DeferInstall_DisableReferenceChecks;
                                need_compmanager_filehandling = true;
								bNeedPlugInCacheInitialization = false;
								break;
							case "deferinstallprepare":
							case "dip":
								stOptionValue = cm.GetOptionValue(option);
                                action = Action.DeferInstall_Prepare;
                                need_compmanager_filehandling = true;
                                // Preparing only records the file path for later, so the plug-in
                                // cache is not initialized for it.
                                need_cm_init = false;
                                bNeedPlugInCacheInitialization = false;
								break;
							case "cleanupdeferinstall":
							case "cldi":
								stOptionValue = cm.GetOptionValue(option);
                                action = Action.CleanUpDeferredInstallations;
                                need_compmanager_filehandling = true;
								bNeedPlugInCacheInitialization = false;
								break;
							case "installdisablereferencechecks":
							case "idrc":
								stOptionValue = cm.GetOptionValue(option);
								action = Action.Install_DisableReferenceChecks;
								need_compmanager_filehandling = true;
								break;
							case "uninstall":
							case "u":
								stOptionValue = cm.GetOptionValue(option);
								action = Action.Uninstall;
								break;
							case "file":
							case "f":
								stOptionValue = cm.GetOptionValue(option);
								action = Action.File;
								need_compmanager_filehandling = true;
								break;
							case "installcompatibilityinterface":
							case "ici":
								stOptionValue = cm.GetOptionValue(option);
								action = Action.InstallCompatibilityInterface;
								need_cm_init = false;
								break;
							case "dumptypes":
								stOptionValue = cm.GetOptionValue(option);
								action = Action.DumpTypes;
								break;
							case "dumptypesxml":
								stOptionValue = cm.GetOptionValue(option);
								action = Action.DumpTypesXml;
								break;
							case "dumpprelim":
								stOptionValue = cm.GetOptionValue(option);
								action = Action.DumpPrelim;
								break;
							case "dumpserializationinfo":
								stOptionValue = cm.GetOptionValue(option);
								action = Action.DumpSerializationInfo;
								break;
							case "cleanupprofile":
								stOptionValue = cm.GetOptionValue(option);
								action = Action.CleanupProfile;
								break;
							case "checkrtprot":
								stOptionValue = cm.GetOptionValue(option);
								action = Action.CheckRTProt;
								break;
							case "setstartupculture":
								stOptionValue = cm.GetOptionValue(option);
								action = Action.SetStartupCulture;
								need_cm_init = false;
								break;
							case "addextension":
								stOptionValue = cm.GetOptionValue(option);
								action = Action.AddExtension;
								break;
							case "removeextension":
								stOptionValue = cm.GetOptionValue(option);
								action = Action.RemoveExtension;
								break;
							case "addplugin":
								stOptionValue = cm.GetOptionValue(option);
								action = Action.AddPlugIn;
								break;
							case "removeplugin":
								stOptionValue = cm.GetOptionValue(option);
								action = Action.RemovePlugIn;
								break;
							case "checkprofile":
								stOptionValue = cm.GetOptionValue(option);
								action = Action.CheckProfile;
								break;
							case "checkprofile2":
								stOptionValue = cm.GetOptionValue(option);
								action = Action.CheckProfile2;
								break;
							case "resolvegacreferences":
								stOptionValue = cm.GetOptionValue(option);								
								action = Action.ResolveGacReferences;
								need_compmanager_filehandling = true;
								break;
							case "checkolh":
								stOptionValue = cm.GetOptionValue(option);
                                action = Action.CheckOLH;
								bCheckOlhFlagFromParameter = true;
								break;
							case "gacsearchpath":
								// Only one 'gacsearchpath' is allowed. Its value is a
								// semicolon-separated list, so 'C:\a;C:\b' yields two folders; a
								// blank or whitespace-only value is rejected.
								if (stAdditionalGacSearchPathes != null)
								{
									Console.WriteLine(s_resourceMgr.GetString("MoreThanOneOption"));
									return 1;
								}

								var gacsearchpath = cm.GetOptionValue("gacsearchpath");
								if (string.IsNullOrWhiteSpace(gacsearchpath))
								{									
									Console.WriteLine(string.Format(s_resourceMgr.GetString("InvalidGACSearchPath"), gacsearchpath));
									return 1;
								}

								stAdditionalGacSearchPathes = gacsearchpath.Split(';');
								hadSwitchToResetActionFound = false; // is only valid, if action was set to action_found before
								break;
							case "culture":
								// A second 'culture' is rejected. Whether a culture fits the
								// chosen action is checked after the loop.
								if (stCulture != null)
								{
									Console.WriteLine(s_resourceMgr.GetString("MoreThanOneOption"));
									return 1;
								}

								stCulture = cm.GetOptionValue("culture");
								hadSwitchToResetActionFound = false; // is only valid, if action was set to action_found before
								break;
							case "updateplugin":
								stOptionValue = cm.GetOptionValue(option);
								action = Action.UpdatePlugIn;
								break;
							case "af":
							case "additionalfolder":
								{
									string szrf = cm.GetOptionValue(option);
									if (string.IsNullOrEmpty(szrf))
										szrf = null;
									value = szrf;
									hadSwitchToResetActionFound = false; // is only valid, if action was set to action_found before
								}
								break;
							case "bootstrapfile":
								{
									// The bootstrap file path is handed to ComponentManager at
									// once, before InitializeComponentManager runs. An empty value
									// aborts with exit code 1.
									stBootStrapFilePath = cm.GetOptionValue(option);
									if (!string.IsNullOrEmpty(stBootStrapFilePath))
									{
										ComponentManager.SetBootStrapFilePath(stBootStrapFilePath);
									}										
									else
									{
										Console.WriteLine(s_resourceMgr.GetString("BootStrapFileDoesNotExist"));
										return 1;
									}

									hadSwitchToResetActionFound = false; // is only valid, if action was set to action_found before							
								}
								break;
							// Accepted and counted as a modifier only; its value is never read
							// here.
							case "callingprocessid":
								hadSwitchToResetActionFound = false; // is only valid, if action was set to action_found before
								break;
							case "dumpplugincachefilepath":
								stOptionValue = cm.GetOptionValue(option);
								action = Action.DumpPluginCacheFilePath;
								break;
							// Any option not listed ends the run with exit code 1 and names that
							// option.
							default:
								Console.WriteLine(s_resourceMgr.GetString("UnrecognizedOption"), option);
								return 1;
						}

						// A second action-type option fails the run. Modifiers have cleared the
						// flag and pass through, and the first action option sets action_found
						// through the OR below.
						if (hadSwitchToResetActionFound && action_found)
						{
							Console.WriteLine(s_resourceMgr.GetString("MoreThanOneOption"));
							return 1;
						}

						action_found |= hadSwitchToResetActionFound;
					}

					// acquire mutex for acting exclusively on plugin cache
					if(bNeedPlugInCacheInitialization)
					{
						bool bInitialOwn;
						// Requests initial ownership. If another process already holds the mutex,
						// bInitialOwn is false and WaitOne blocks until that process releases it,
						// so only one instance at a time initializes and changes the cache.
						s_mutex = new Mutex(true, @"Global\TorreLorIpm", out bInitialOwn);
						if (!bInitialOwn)
							s_mutex.WaitOne();
					}

					// The cache is built only when the action needs it and no deferred-install
					// option cleared the default; 'ici', for example, still takes the mutex above
					// but passes false here. A non-zero result, which is always 2, ends the run.
					int ret = InitializeComponentManager(need_cm_init && bNeedPlugInCacheInitialization, value);					
					if (ret != 0)
						return ret;				

					// add additional folders for GAC resolution if there are any
					if (stAdditionalGacSearchPathes != null)
					{
						// GAC search folders are accepted only for the actions that handle plug-in
						// files: install, the deferred variants, prepare, clean-up, file,
						// resolvegacreferences and the 'cdi' switch. With any other action the
						// option is an error.
						if (need_compmanager_filehandling)
						{
							foreach (string stPath in stAdditionalGacSearchPathes)
								ComponentManager.Singleton.AdditionalGacSearchPathesDuringInstall.Add(stPath);
						}
						else
						{
							Console.WriteLine(s_resourceMgr.GetString("GacSearchPathInvalidForCommand"));
							return 1;
						}
					}

					// 'culture' and 'checkolh' must come together: a culture without checkolh is
					// rejected, and checkolh without a culture is rejected, because CheckOLH uses
					// the culture as a folder name.
					if(stCulture != null)
					{
						if(!bCheckOlhFlagFromParameter)
						{
							Console.WriteLine(s_resourceMgr.GetString("CultureInvalidForCommand"));
							return 1;
						}
					}
					else
					{
						if(bCheckOlhFlagFromParameter)
						{
							Console.WriteLine(s_resourceMgr.GetString("CultureRequiredForCommand"));
							return 1;
						}
					}

					if(cm.ContainsSwitch("allowdowngrade"))
						disable_downgrade = true;

					switch (action)
                    {
						
                        case Action.Install:
						case Action.Install_DisableReferenceChecks:
							// Before a direct install, prepared deferred installations are
							// completed first if the Prepare folder or any of its subfolders holds
							// a .txt file. The result of that step is ignored, and the install
							// runs in any case.
							var prepareFolder = System.IO.Path.Combine(ComponentManager.Singleton.DeferredInstallFolder, "Prepare");
							if (System.IO.Directory.Exists(prepareFolder) &&
								System.IO.Directory.GetFiles(prepareFolder, "*.txt", System.IO.SearchOption.AllDirectories).Length > 0)
								CompleteDeferredInstallations();
                            return Install(stOptionValue, action == Action.Install_DisableReferenceChecks, false);
                        case Action.DeferInstall:
                            return Install(stOptionValue,false, true);
						case Action.DeferInstall_DisableReferenceChecks:
							return Install(stOptionValue, true, true);
                        case Action.DeferInstall_Prepare:
                            return PrepareDeferredInstall(stOptionValue);
						case Action.CompleteDeferredInstallations:
                            return CompleteDeferredInstallations();
                        case Action.CleanUpDeferredInstallations:
                            // keepPrepared is true only when the option value is 'true' in any
                            // letter case, since true.ToString() gives 'True'. Any other value,
                            // including none, means false.
                            return CleanUpDeferredInstallations(StringComparer.OrdinalIgnoreCase.Equals(stOptionValue, true.ToString()));
						case Action.Uninstall:
							return Uninstall(stOptionValue);
						case Action.File:
							return File(stOptionValue);
						case Action.DumpTypes:
							return DumpTypes(stOptionValue);
						case Action.DumpTypesXml:
							return DumpTypesXml(stOptionValue);
						case Action.DumpPrelim:
							return DumpPrelim(stOptionValue);
						case Action.DumpSerializationInfo:
							return DumpSerializationInfo(stOptionValue);
						case Action.CleanupProfile:
							return CleanupProfile(stOptionValue);
						case Action.CheckRTProt:
							return CheckRuntimeProtection(stOptionValue);
						case Action.SetStartupCulture:
							return SetStartupCulture(stOptionValue);
						case Action.AddExtension:
							return AddExtension(stOptionValue);
						case Action.RemoveExtension:
							return RemoveExtension(stOptionValue);
						case Action.AddPlugIn:
							return AddPlugIn(stOptionValue);
						case Action.RemovePlugIn:
							return RemovePlugIn(stOptionValue);
						case Action.CheckProfile:
							return CheckProfile(stOptionValue);
						case Action.CheckProfile2:
							return CheckProfile2(stOptionValue);
						case Action.ResolveGacReferences:
							return ResolveGacReferences(stOptionValue);
						case Action.CheckOLH:
							return CheckOLH(stOptionValue,stCulture);
						case Action.UpdatePlugIn:
							return UpdatePlugIn(stOptionValue, disable_downgrade);
						case Action.InstallCompatibilityInterface:
							return InstallCompatibilityInterface(stOptionValue);
						case Action.DumpPluginCacheFilePath:
							{
								DumpPluginCacheFilePath(stOptionValue);
								// This case exits with 0, since DumpPluginCacheFilePath returns no
								// result.
								return 0;
							}
                    }

					// Reached when no action was chosen, for example when only modifier options
					// such as 'culture' were given.
					Console.WriteLine(s_resourceMgr.GetString("CommandLineUsage"));
					return 1;					
				}
				finally
				{					
					// Runs on every exit after parsing began, including early returns and
					// exceptions from handlers. The mutex is released only when it was created
					// above.
					if (s_mutex != null)
						s_mutex.ReleaseMutex();
				}				
			}

			Console.WriteLine(s_resourceMgr.GetString("CommandLineUsage"));
			return 1;
		}

		/// <summary>
		/// Writes to standard output the plug-in cache file path that
		/// ComponentManager.CalculatePlugInCacheFile derives from the given root folder. A null
		/// result prints an empty line, so there is always one line of output.
		/// </summary>
		private static void DumpPluginCacheFilePath(string rootFolder)
		{
			var retVal = ComponentManager.CalculatePlugInCacheFile(rootFolder, false);
            Console.Out.WriteLine(retVal ?? "");
		}

		#endregion
		#region [Functions]

		/// <summary>
		/// Passes the option value straight to the singleton's InstallCompatibilityInterface;
		/// InnerMain runs this without plug-in cache initialization. An exception's message is
		/// printed, and the exit code is 1.
		/// </summary>
		private static int InstallCompatibilityInterface(string stValue)
		{
			try
			{
				ComponentManager.Singleton.InstallCompatibilityInterface(stValue);
				return 0;
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
				return 1;
			}
		}

        /// <summary>
        /// Applies the additional root folder, when one is given, before constructing
        /// ComponentManager3, then builds the plug-in cache only when asked. Any exception returns
        /// 2; a ReflectionTypeLoadException also prints, after a blank line, the message of each
        /// loader exception.
        /// </summary>
        private static int InitializeComponentManager(bool bNeedPlugInCacheInitialization, string stAdditionalFolder)
		{
			if (!string.IsNullOrEmpty(stAdditionalFolder))
			{
				ComponentManager.SetAdditionalRootFolder(stAdditionalFolder);
			}
			ComponentManager3 cm3 = new ComponentManager3();
			try
			{				
				if(bNeedPlugInCacheInitialization)
					cm3.InitializePlugInCache(null, null, out bool _);
				return 0;
			}
			catch(ReflectionTypeLoadException ex)
			{
				Console.WriteLine(ex.Message);
				Console.WriteLine();
				foreach (Exception exLoader in ex.LoaderExceptions)
					Console.WriteLine(exLoader.Message);
				return 2;
			}
			catch(Exception ex)
			{
				Console.WriteLine(ex.Message);
				return 2;
			}
		}

		/// <summary>
		/// Resolves the dependencies of the plug-in file in stValue and prints them grouped by how
		/// each was resolved: main plug-in path, interfaces path, GAC, failed but present in the
		/// GAC, and failed. The out collection of unresolvable files is not printed. The exit code
		/// is 1 when any reference carries the Fail flag, and 2 on an exception.
		/// </summary>
		private static int ResolveGacReferences(string stValue)
		{
			try
			{
				ICollection<string> pluginNorResolvableFiles;
				var references = ComponentManager.Singleton.ResolvePluginDependencies(stValue, out pluginNorResolvableFiles);

				PrintReferences("Main Plugin: {0}", references, ComponentManager.ReferencedAssembly.AssemblyResolutionType.AssemblyPath);
				PrintReferences("Interfaces: {0}", references, ComponentManager.ReferencedAssembly.AssemblyResolutionType.InterfacesPath);
				PrintReferences("GAC Binaries: {0}", references, ComponentManager.ReferencedAssembly.AssemblyResolutionType.Gac);
				PrintFailedReferences("Failed (but exist in GAC): {0}", references, ComponentManager.ReferencedAssembly.AssemblyResolutionType.FailButExistInGac);
				PrintFailedReferences("Failed: {0}", references, ComponentManager.ReferencedAssembly.AssemblyResolutionType.Failed);

				foreach (var ar in references)
				{
					// HasFlag tests bits rather than equality, so any resolution type whose value
					// includes all bits of Fail counts as a failure here.
					if (ar.ResolutionType.HasFlag(ComponentManager.ReferencedAssembly.AssemblyResolutionType.Fail))
						return 1;
				}

				return 0;
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
				return 2;
			}			
		}

		/// <summary>
		/// Prints the count line for one resolution type, then each matching reference with its
		/// explanation in place of a location.
		/// </summary>
		private static void PrintFailedReferences(string stTitle, ICollection<ComponentManager.ReferencedAssembly> references, ComponentManager.ReferencedAssembly.AssemblyResolutionType type)
		{
			PrintCount(stTitle, references, type);

			foreach (var ar in references)
			{				
				if (ar.ResolutionType == type)
				{
					Console.WriteLine(string.Format("{0}: {1}", ar.FullName, ar.Explanation));										
				}
			}			
		}
		
		/// <summary>
		/// Counts the references whose resolution type equals type exactly, and passes stTitle as
		/// the format string, so '{0}' in the title becomes the count: 'Failed: {0}' with three
		/// matches prints 'Failed: 3'.
		/// </summary>
		private static void PrintCount(string stTitle, ICollection<ComponentManager.ReferencedAssembly> references, ComponentManager.ReferencedAssembly.AssemblyResolutionType type)
		{
			int count = 0;
			foreach (var ar in references)
			{
				if (ar.ResolutionType == type)
					count++;
			}

			Console.WriteLine(stTitle, count);
		}
		
		/// <summary>
		/// Works like PrintFailedReferences, but prints each match's location, followed by its
		/// related files indented three spaces, each with its type and relative path.
		/// </summary>
		private static void PrintReferences(string stTitle, ICollection<ComponentManager.ReferencedAssembly> references, ComponentManager.ReferencedAssembly.AssemblyResolutionType type)
		{
			PrintCount(stTitle, references, type);

			foreach (var ar in references)
			{
				if (ar.ResolutionType == type)
				{
					Console.WriteLine(string.Format("{0}: {1}", ar.FullName, ar.Location));

					foreach (var f in ar.RelatedFiles)
					{
						Console.WriteLine(string.Format("   {0}: {1}", f.Type, f.RelPath));
					}
				}
			}
		}

        /// <summary>
        /// Holds the Prepare folder path set by the most recent PrepareDeferredInstall call; it
        /// starts empty.
        /// </summary>
        static string DeferredPreparationFolder = String.Empty;

        /// <summary>
        /// Records a plug-in file for later installation by writing its path into a text file in
        /// the Prepare subfolder of the deferred install folder, creating that folder when it is
        /// absent. ProcessPreparedInstallation later reads the first line of each such file. The
        /// file name combines the plug-in's file version and file name, so preparing the same file
        /// at the same version twice overwrites the earlier record. Exceptions are reported with
        /// exit code 1.
        /// </summary>
        private static int PrepareDeferredInstall(string value)
        {
            try
            {
                Trace.Listeners.Add(CMTraceListener.SINGLETON);
                DeferredPreparationFolder = System.IO.Path.Combine(ComponentManager.Singleton.DeferredInstallFolder, "Prepare");
                if (!System.IO.Directory.Exists(DeferredPreparationFolder))
                {
                    System.IO.Directory.CreateDirectory(DeferredPreparationFolder);
                }
                var fileName = System.IO.Path.GetFileName(value);
                var prepareFileName =
                    FileVersionInfo.GetVersionInfo(value).FileVersion + "_" +
                    fileName;
                var preparationFileFullName = System.IO.Path.Combine(DeferredPreparationFolder,
                    "prepare_" + prepareFileName + ".txt");
                if (System.IO.File.Exists(preparationFileFullName))
                {
                    Console.WriteLine("PrepareDeferredInstall: override existing prepare file for (" + fileName + ") ");
                }
                using (var stream = System.IO.File.CreateText(preparationFileFullName))
                {
                    stream.WriteLine(value);
                }

                // Success is reported only when the file exists after writing; the exit code is 0
                // either way.
                if (System.IO.File.Exists(preparationFileFullName))
                {
                    Console.WriteLine("PrepareDeferredInstall: succeeded (" + fileName + ") ");
                }

                return 0;
            }
            catch (Exception e)
            {
                Console.WriteLine("PrepareDeferredInstall failed: (" + value + "): " + e.Message);
                return 1;
            }
            finally
            {
                Trace.Listeners.Remove(CMTraceListener.SINGLETON);
            }

        }

        /// <summary>
        /// Installs one plug-in file through the singleton, or, with deferInstall, registers it for
        /// later installation. The install flags on the shared singleton are set before the call
        /// and reset to false in finally, so a later call, such as the next line in File, starts
        /// from the defaults. A null PlugInInformation means failure (exit 1); type-load errors
        /// give 2 and list every loader message; other exceptions give 1 and name the path.
        /// </summary>
        private static int Install(string value, bool disableReferenceChecks, bool deferInstall)
        {
            try
            {
                ComponentManager.Singleton.PermitUnresolvedAssembliesIfPresentInGAC = true;
                if (disableReferenceChecks)
                    ComponentManager.Singleton.DisableReferenceChecksDuringInstall = true;
                Trace.Listeners.Add(CMTraceListener.SINGLETON);
                PlugInInformation pii = deferInstall ? ComponentManager.Singleton.DeferInstallPlugIn(value) : ComponentManager.Singleton.InstallPlugIn(value);
                if (pii != null)
                {
                    Console.WriteLine(s_resourceMgr.GetString("InstallPlugInSucceeded"));
                    return 0;
                }
                Console.WriteLine(s_resourceMgr.GetString("InstallPlugInFailed"));
                return 1;
            }
            catch (ReflectionTypeLoadException ex)
            {
                Console.WriteLine(ex.Message);
                Console.WriteLine();
                foreach (Exception exLoader in ex.LoaderExceptions)
                    Console.WriteLine(exLoader.Message);
                return 2;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Install: (" + value + "): " + ex.Message);
                return 1;
            }
            finally
            {
                ComponentManager.Singleton.PermitUnresolvedAssembliesIfPresentInGAC = false;
                ComponentManager.Singleton.DisableReferenceChecksDuringInstall = false;
                Trace.Listeners.Remove(CMTraceListener.SINGLETON);
            }
        }

        /// <summary>
        /// Clears the bootstrap file path set by the 'bootstrapfile' option, then asks the
        /// singleton to clean up deferred installations, passing keepPrepared through. Exceptions
        /// are not caught here and propagate out of InnerMain, whose finally still releases the
        /// mutex.
        /// </summary>
        private static int CleanUpDeferredInstallations(bool keepPrepared)
        {
            ComponentManager.SetBootStrapFilePath(null);
            ComponentManager.Singleton.CleanUpDeferredPlugInInstallation(keepPrepared);
            return 0;
        }

        /// <summary>
        /// First re-defers every plug-in recorded in the Prepare folder, then completes all
        /// deferred installations, passing the same exception list to both steps. It prints the
        /// count and names of the installed plug-ins, then the failed-header line, which appears
        /// even when nothing failed, followed by each exception message. The exit code is 0 only
        /// when the list stays empty.
        /// </summary>
        private static int CompleteDeferredInstallations()
        {
            try
            {
                ComponentManager.Singleton.PermitUnresolvedAssembliesIfPresentInGAC = true;
                Trace.Listeners.Add(CMTraceListener.SINGLETON);
                var deferredInstallFolder = ComponentManager.Singleton.DeferredInstallFolder;
                var prepareFolder = Path.Combine(deferredInstallFolder, "Prepare");
                IList<Exception> exceptions = new List<Exception>();
                ProcessPreparedInstallation(prepareFolder, exceptions);
                IList<PlugInInformation> pii = ComponentManager.Singleton.CompleteDeferredPlugInInstallations(exceptions);

                Console.WriteLine(string.Format(s_resourceMgr.GetString("InstallPlugInsSucceeded"), pii.Count));
                foreach (PlugInInformation info in pii)
                    Console.WriteLine("\t" + info.Name?.ToString());

                Console.WriteLine(s_resourceMgr.GetString("InstallPlugInsFailed"));
                foreach (var exception in exceptions)
                    Console.WriteLine("\t" + exception.Message);

                return exceptions.Count == 0 ? 0 : 1;
            }
            catch (Exception ex)
            {
                Console.WriteLine("CompleteDeferredInstallations:" + ex.Message);
                return 1;
            }
            finally
            {
                ComponentManager.Singleton.PermitUnresolvedAssembliesIfPresentInGAC = false;
                Trace.Listeners.Remove(CMTraceListener.SINGLETON);
            }
        }

        /// <summary>
        /// Reads the first line of every entry in the Prepare folder as a plug-in path and defers
        /// its installation. A failure for one entry is added to exceptions and processing
        /// continues. Nothing happens when the folder is missing, and the prepare files are left in
        /// place.
        /// </summary>
        private static void ProcessPreparedInstallation(string prepareFolder, IList<Exception> exceptions)
        {
            if (!System.IO.Directory.Exists(prepareFolder))
                return;

            Console.WriteLine(string.Format("Start processing deferred installations: {0}", DateTime.Now));

            var preparedPlugIns = System.IO.Directory.GetFileSystemEntries(prepareFolder);
            int total = preparedPlugIns.Length;
            int count = 1;
            foreach (var preparedPlugIn in preparedPlugIns)
            {
                // Integer percentage of entries reached so far: with 3 entries the steps print
                // 33%, 66% and 100%. Inside the loop total is at least 1, so the division is never
                // by zero.
                var percentage = count * 100 / total;
                Console.WriteLine(string.Format("Processing deferred installations ({0} of {1}; {2}%)", count, total, percentage));
                try
                {
                    using (var stream = System.IO.File.OpenText(preparedPlugIn))
                    {
                        var line = stream.ReadLine();
                        ComponentManager.Singleton.DeferInstallPlugIn(line);
                    }
                    // count advances on both the success path and the failure path, so the
                    // progress numbers stay in step with the loop.
                    count++;
                } catch(Exception ex)
                {
                    exceptions.Add(ex);
                    count++;
                }
            }
            Console.WriteLine(string.Format("Finished processing deferred installations: {0}", DateTime.Now));

        }


        private static int Uninstall(string stValue)
		{
			try
			{
				PlugInName pin = null;
				string[] stSubjects = stValue.Split(',');
				if(stSubjects != null && stSubjects.Length == 2)
				{
					try
					{
						pin = new PlugInName(new System.Guid(stSubjects[0]), new Version(stSubjects[1]));
					}
					catch {}
				}
				if(pin == null)
				{
					Console.WriteLine(s_resourceMgr.GetString("InvalidPlugInName"));
					return 1;
				}
				ComponentManager.Singleton.UninstallPlugIn(pin);
				Console.WriteLine(s_resourceMgr.GetString("UninstallPlugInSucceeded"));
				return 0;
			}
			catch (Exception ex)
			{
				Console.WriteLine("Uninstall: (" + stValue + ") " + ex.Message);
				return 1;
			}
		}
	
		/// <summary>
		/// Installs each line of the text file at stValue as a plug-in path, one after another,
		/// continuing after failures, and returns 1 if any install failed. A missing or unreadable
		/// list file throws out of this method, because there is no catch here.
		/// </summary>
		private static int File(string stValue)
		{
			Boolean allValid = true;
			using (System.IO.StreamReader fileReader = new System.IO.StreamReader(stValue))
			{
				String line = fileReader.ReadLine();
				while (line != null)
				{
					Console.WriteLine();
					Console.WriteLine("{0}...", line);
					// Install is called before the && so that it runs for every line; with
					// allValid first, the first failure would short-circuit and skip all later
					// installs.
					allValid = (0 == Install(line, false, false)) && allValid;
					line = fileReader.ReadLine();
				}
			}
			if (!allValid)
			{
				return 1;
			}
			return 0;
		}

		/// <summary>
		/// Writes a text report of every type known to the plug-in cache, using the newest version
		/// of each and sorting by type name. Each block shows the name, the GUID, the sorted
		/// interfaces and the system interface, and for plug-in owned types the owning plug-in's
		/// GUID, title and company from its newest version. An exception prints its message and
		/// returns 1; the writer is closed in finally.
		/// </summary>
		private static int DumpTypes(string stValue)
		{
			System.IO.TextWriter writer = null;

			try
			{
				writer = new System.IO.StreamWriter(stValue);
				Debug.Assert(writer != null);

				Hashtable table = new Hashtable();

				Guid[] guids = ComponentManager.Singleton.PlugInCache.GetTypesFast();
				foreach (Guid guid in guids)
				{
					TypeInformation ti = ComponentManager.Singleton.PlugInCache.GetTypeInformation(guid, new NewestVersionConstraint());
					// The table is keyed by type name, so when two GUIDs report the same name the
					// later one replaces the earlier and only one block is written.
					if (ti != null)
						table[ti.TypeName] = ti;
				}

				ArrayList typeList = new ArrayList(table.Keys);
				// Sorted with the default comparer, which compares strings using the current
				// culture.
				typeList.Sort();

				foreach (string stType in typeList)
				{					
					TypeInformation ti = (TypeInformation)table[stType];
					Debug.Assert(ti != null);

					bool firstItfPrinted = true;

					writer.WriteLine();
					writer.WriteLine("--------------------------------------------------------------------------------");

					writer.WriteLine("Type name:        " + stType);
					writer.WriteLine("Type GUID:        " + ti.TypeGuid.ToString("B"));
					
					writer.Write("Interfaces:       ");
					ArrayList itfList = new ArrayList(ti.ItfTypes);
					itfList.Sort();
					foreach (string stItf in itfList)
					{
						// The first interface goes on the label's line; the rest are indented 18
						// spaces to line up under it.
						if (firstItfPrinted)
						{
							writer.WriteLine(stItf);
							firstItfPrinted = false;
						}
						else
							writer.WriteLine("                  " + stItf);
					}

					if (ti.SystemItf != null)
						writer.WriteLine("System interface: " + ti.SystemItf);
					else
						writer.WriteLine("System interface: (none)");

					// Types not owned by a plug-in print Guid.Empty in B format and get no title
					// or company lines.
					Guid plugInGuid = (ti.OwningComponent is OwningPlugInComponent) ? ((OwningPlugInComponent)ti.OwningComponent).PlugInName.Guid : Guid.Empty;
					writer.WriteLine("PlugIn GUID:      " + plugInGuid.ToString("B"));
					if (plugInGuid != Guid.Empty)
					{
						PlugInInformation pii = ComponentManager.Singleton.PlugInCache.GetPlugInInformation(new PlugInName(plugInGuid, new NewestVersionConstraint().FindVersionFast(ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(plugInGuid))));
						writer.WriteLine("PlugIn title:     " + pii.Title);
						writer.WriteLine("PlugIn company:   " + pii.Company);
					}
				}

				return 0;
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
				return 1;
			}
			finally
			{
				if (writer != null)
					writer.Close();
			}
		}
	
		/// <summary>
		/// Writes the same data as DumpTypes as indented UTF-8 XML. The Types root holds one Type
		/// element per type name, with Name, TypeGUID, Interfaces, an optional SystemInterface,
		/// PlugInGUID and, for plug-in owned types, PlugInTitle and PlugInCompany. There is no
		/// catch here, so an exception escapes to the caller; the using block still closes the
		/// file.
		/// </summary>
		private static int DumpTypesXml(string stValue)
		{
			using (XmlTextWriter xmlWriter = new XmlTextWriter(stValue, Encoding.UTF8))
			{
				xmlWriter.Formatting = Formatting.Indented;
				Dictionary<string, TypeInformation> tableInfos = new Dictionary<string, TypeInformation>();

				Guid[] typeGuids = ComponentManager.Singleton.PlugInCache.GetTypesFast();
				foreach (Guid guid in typeGuids)
				{
					TypeInformation typeInfo = ComponentManager.Singleton.PlugInCache.GetTypeInformation(guid, new NewestVersionConstraint());
					if (typeInfo != null)
						tableInfos[typeInfo.TypeName] = typeInfo;
				}

				List<string> typeInfoList = new List<string>(tableInfos.Keys);
				typeInfoList.Sort();
				xmlWriter.WriteStartDocument();
				xmlWriter.WriteStartElement("Types");
				foreach (string stTypeName in typeInfoList)
				{
					xmlWriter.WriteStartElement("Type");

					xmlWriter.WriteElementString("Name", stTypeName);
					xmlWriter.WriteElementString("TypeGUID", tableInfos[stTypeName].TypeGuid.ToString("B"));

					xmlWriter.WriteStartElement("Interfaces");
					List<string> itfTypeList = new List<string>(tableInfos[stTypeName].ItfTypesFast);
					itfTypeList.Sort();
					foreach (string stInterface in itfTypeList)
						xmlWriter.WriteElementString("Interface", stInterface);
					xmlWriter.WriteEndElement();

					if (tableInfos[stTypeName].SystemItf != null)
						xmlWriter.WriteElementString("SystemInterface", tableInfos[stTypeName].SystemItf);

					Guid plugInGuid = (tableInfos[stTypeName].OwningComponent is OwningPlugInComponent) ? ((OwningPlugInComponent)tableInfos[stTypeName].OwningComponent).PlugInName.Guid : Guid.Empty;
					xmlWriter.WriteElementString("PlugInGUID", plugInGuid.ToString("B"));

					if (plugInGuid != Guid.Empty)
					{
						PlugInInformation plugInInformation = ComponentManager.Singleton.PlugInCache.GetPlugInInformation(new PlugInName(plugInGuid, new NewestVersionConstraint().FindVersionFast(ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(plugInGuid))));
						xmlWriter.WriteElementString("PlugInTitle", plugInInformation.Title);
						xmlWriter.WriteElementString("PlugInCompany", plugInInformation.Company);
					}
					xmlWriter.WriteEndElement();
				}
				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndDocument();
				return 0;
			}

		}

		
		/// <summary>
		/// For every profile, finds the assembly behind each plug-in that the profile's version
		/// constraints select, loads each assembly it references that has no public key token, and
		/// lists the public types and enum members there that lack the matching Released attribute.
		/// For each profile it prints counts to the console and writes the sorted names to the
		/// report file. The active profile is switched for each profile and stays on the last one
		/// afterwards.
		/// </summary>
		private static int DumpPrelim(string stValue)
		{
			System.IO.TextWriter writer = null;

			try
			{
				writer = new StreamWriter (stValue);
				Debug.Assert(writer != null);

				ProfileList profileList = ComponentManager.Singleton.ProfileList;
				Debug.Assert(profileList != null);
				string[] stProfiles = profileList.GetProfiles();
				Debug.Assert(stProfiles != null);
				foreach (string stProfile in stProfiles)
				{
					ComponentManager.Singleton.ActiveProfileName = stProfile;

					writer.WriteLine();
					writer.WriteLine("--------------------------------------------------------------------------------");
					writer.WriteLine("Preliminary types in profile '{0}'", stProfile);
					writer.WriteLine("--------------------------------------------------------------------------------");

					Console.WriteLine();
					Console.WriteLine("Checking profile '{0}'...", stProfile);

					Hashtable interfaces = new Hashtable();
					Hashtable enumMembers = new Hashtable();
					Hashtable delegates = new Hashtable();
					Hashtable classesAndStructures = new Hashtable();

					Guid[] pluginGuids = ComponentManager.Singleton.PlugInCache.GetPlugIns();
					Debug.Assert(pluginGuids != null);
					Console.WriteLine("   {0} plug-ins", pluginGuids.Length);
					foreach (Guid pluginGuid in pluginGuids)
					{
						IEnumerable<Version> versions = ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(pluginGuid);
						Debug.Assert( versions != null);
						// Plug-ins that the profile does not constrain, or that have no installed
						// version matching the constraint, are skipped.
						VersionConstraint vc = ComponentManager.Singleton.ActiveProfile.GetVersionConstraint(pluginGuid);
						if (vc == null)
							continue;
						Version v = vc.FindVersionFast(versions);
						if (v == null)
							continue;
						PlugInName pin = new PlugInName(pluginGuid, v);
			
						PlugInInformation pii = ComponentManager.Singleton.PlugInCache.GetPlugInInformation(pin);
						Debug.Assert(pii != null);
						TypeInformation[] tis = pii.TypeInfos;
						Type t = null;
						if (tis != null)
						{
							// The first type that loads gives access to the plug-in's assembly.
							// Types that fail to load are passed over in turn, and a plug-in with
							// no loadable type is skipped.
							foreach (TypeInformation ti in tis)
							{
								try
								{
									t = ComponentManager.Singleton.GetPlugInType(ti.TypeGuid,false);
									break;
								}
								catch {}
							}
						}
						if (t == null)
							continue;
						Assembly assembly = t.Assembly;
						Debug.Assert(assembly != null);
						AssemblyName[] ans = assembly.GetReferencedAssemblies();
						if (ans != null)
						{
							foreach (AssemblyName an in ans)
							{
								byte[] bPublicKeyToken = an.GetPublicKeyToken();
								// Only references without a public key token are examined;
								// references that carry a token are skipped.
								if (bPublicKeyToken == null || bPublicKeyToken.Length == 0)
								{
									ResolveEventHandler rdHandler = null;
									Assembly a2 = null;
									try
									{
										// Temporary resolver: while the referenced assembly loads,
										// any name that cannot be resolved is looked for as
										// '<name>.dll' in the folder of the plug-in assembly's
										// CodeBase and loaded from the file's bytes. Errors are
										// printed and return null, so the load fails in the usual
										// way.
										rdHandler = new ResolveEventHandler(
											delegate (object sender, ResolveEventArgs args)
											{
												try
												{
													string decompressedPath = Path.GetDirectoryName(new Uri(assembly.CodeBase).LocalPath);
													if (decompressedPath != null)
													{
														string assemblyname = new AssemblyName(args.Name).Name;
														string candidatePath = Path.Combine(decompressedPath, assemblyname + ".dll");
														if (System.IO.File.Exists(candidatePath))
														{
															return Assembly.Load(System.IO.File.ReadAllBytes(candidatePath));
														}
													}
												}
												catch (Exception ex)
												{
													Console.WriteLine(ex.Message);
												}
												return null;
											}
										);

										// The handler is attached only around this Assembly.Load
										// and removed in finally, so it does not serve loads for
										// other plug-ins. A load that still fails throws to the
										// outer catch and ends the whole dump with exit code 1.
										AppDomain.CurrentDomain.AssemblyResolve += rdHandler;
										a2 = Assembly.Load(an);
									}
									finally
									{
										if (rdHandler != null)
										{
											AppDomain.CurrentDomain.AssemblyResolve -= rdHandler;
										}
									}

									Type[] types = a2 != null ? a2.GetTypes() : null;
									if (types != null)
									{
										foreach (Type t2 in types)
										{
											// Hashtables act as sets keyed by Type or FieldInfo
											// with null values, so an assembly referenced by
											// several plug-ins adds each member once per profile.
											// Delegates are tested before classes because delegate
											// types are also classes.
											if (t2.IsPublic)
											{
												if (t2.IsInterface)
												{
													interfaces[t2] = null;
												}
												else if (t2.IsEnum)
												{
													foreach (string stName in t2.GetEnumNames())
													{
														// Each enum name is looked up as its field, so the
														// ReleasedEnumMember attribute can be read from the
														// member itself.
														FieldInfo fi = t2.GetField(stName);
														enumMembers[fi] = null;
													}
												}
												else if (typeof(Delegate).IsAssignableFrom(t2))
												{
													delegates[t2] = null;
												}
												else if (t2.IsClass || IsStruct(t2))
												{
													classesAndStructures[t2] = null;
												}
											}
										}
									}
								}
							}
						}
					}

					Console.WriteLine("   {0} interfaces total", interfaces.Count);
					Console.WriteLine("   {0} enum members total", enumMembers.Count);
					Console.WriteLine("   {0} classes total", classesAndStructures.Count);
					Console.WriteLine("   {0} delegates total", delegates.Count);

					ArrayList preliminaryInterfaces = new ArrayList();
					ArrayList preliminaryEnumMembers = new ArrayList();
					ArrayList preliminaryClasses = new ArrayList();
					ArrayList preliminaryDelegates = new ArrayList();

					// Only names lacking the Released attribute of their kind go into the
					// preliminary lists, which are then sorted before writing.
					CollectUnreleasedInterfaces(interfaces, preliminaryInterfaces);
					CollectUnreleasedEnumMembers(enumMembers, preliminaryEnumMembers);
					CollectUnreleasedClasses(classesAndStructures, preliminaryClasses);
					CollectUnreleasedDelegates(delegates, preliminaryDelegates);

					Console.WriteLine("   {0} interfaces not released", preliminaryInterfaces.Count);
					Console.WriteLine("   {0} enum members not released", preliminaryEnumMembers.Count);
					Console.WriteLine("   {0} classes not released", preliminaryClasses.Count);
					Console.WriteLine("   {0} delegates not released", preliminaryDelegates.Count);

					preliminaryInterfaces.Sort();
					preliminaryEnumMembers.Sort();
					preliminaryClasses.Sort();
					preliminaryDelegates.Sort();

					DumpPrelimeryResult(preliminaryInterfaces, writer, preliminaryEnumMembers, preliminaryClasses, preliminaryDelegates);
				}

				return 0;
			}
			catch(Exception ex)
			{
				Console.WriteLine(ex.Message);
				return 1;
			}
			finally
			{
				if (writer != null)
					writer.Close();
			}
		}

		/// <summary>
		/// Writes the four sorted name lists in the order interfaces, enum members, classes,
		/// delegates, prefixing each line with a kind label padded to a common width.
		/// </summary>
		private static void DumpPrelimeryResult(ArrayList unreleasedInterfaces, TextWriter writer, ArrayList unreleasedEnumMembers,
												ArrayList unreleasedClasses, ArrayList unreleasedDelegates)
		{
			foreach (string stName in unreleasedInterfaces)
				writer.WriteLine("Interface:   " + stName);
			foreach (string stName in unreleasedEnumMembers)
				writer.WriteLine("Enum member: " + stName);
			foreach (string stName in unreleasedClasses)
				writer.WriteLine("Class:       " + stName);
			foreach (string stName in unreleasedDelegates)
				writer.WriteLine("Delegate:    " + stName);
		}

		/// <summary>
		/// Adds the full name of every delegate type without ReleasedDelegateAttribute. Attributes
		/// are read with inherit set to false, as in the other Collect methods.
		/// </summary>
		private static void CollectUnreleasedDelegates(Hashtable allDelegates, ArrayList unreleasedDelegates)
		{
			foreach (System.Type t in allDelegates.Keys)
			{
				object[] attributes = t.GetCustomAttributes(typeof(ReleasedDelegateAttribute), false);
				if (attributes == null || attributes.Length == 0)
					unreleasedDelegates.Add(t.FullName);
			}
		}

		/// <summary>
		/// Adds the full name of every class or struct without ReleasedClassAttribute declared
		/// directly on it.
		/// </summary>
		private static void CollectUnreleasedClasses(Hashtable allClasses, ArrayList unreleasedClasses)
		{
			foreach (System.Type t in allClasses.Keys)
			{
				object[] attributes = t.GetCustomAttributes(typeof(ReleasedClassAttribute), false);
				if (attributes == null || attributes.Length == 0)
					unreleasedClasses.Add(t.FullName);
			}
		}

		/// <summary>
		/// Names are formed from the declaring type's full name, a dot and the member name, for
		/// example 'Ns.Color.Red'.
		/// </summary>
		private static void CollectUnreleasedEnumMembers(Hashtable allEnumMembers, ArrayList unreleasedEnumMembers)
		{
			foreach (FieldInfo fi in allEnumMembers.Keys)
			{
				object[] attributes = fi.GetCustomAttributes(typeof(ReleasedEnumMemberAttribute), false);
				if (attributes == null || attributes.Length == 0)
					unreleasedEnumMembers.Add(fi.DeclaringType.FullName + "." + fi.Name);
			}
		}

		/// <summary>
		/// Adds the full name of every interface without ReleasedInterfaceAttribute declared
		/// directly on it.
		/// </summary>
		private static void CollectUnreleasedInterfaces(Hashtable allInterfaces, ArrayList unreleasedInterfaces)
		{
			foreach (System.Type t in allInterfaces.Keys)
			{
				object[] attributes = t.GetCustomAttributes(typeof(ReleasedInterfaceAttribute), false);
				if (attributes == null || attributes.Length == 0)
					unreleasedInterfaces.Add(t.FullName);
			}
		}

		/// <summary>
		/// Treats value types that are neither enums nor primitives as structs: DateTime qualifies,
		/// while int and enums do not.
		/// </summary>
		private static bool IsStruct(Type type)
		{
			return (type.IsValueType && !type.IsEnum && !type.IsPrimitive);
		}

		/// <summary>
		/// For every profile and every type GUID in the cache, loads the type and reports
		/// IArchivable types that are neither interfaces nor enums. The report covers whether they
		/// also implement IArchivable2, their StorageVersion attribute, and each member marked with
		/// DefaultSerialization together with that member's StorageVersion. Missing pieces are
		/// written as ERROR lines, but the exit code stays 0 unless an exception escapes.
		/// </summary>
		private static int DumpSerializationInfo(string stValue)
		{
			System.IO.TextWriter writer = null;

			try
			{
				writer = new StreamWriter(stValue);
				Debug.Assert(writer != null);

				ProfileList profileList = ComponentManager.Singleton.ProfileList;
				Debug.Assert(profileList != null);
				string[] stProfiles = profileList.GetProfiles();
				Debug.Assert(stProfiles != null);
				foreach (string stProfile in stProfiles)
				{
					ComponentManager.Singleton.ActiveProfileName = stProfile;

					writer.WriteLine();
					writer.WriteLine("--------------------------------------------------------------------------------");
					writer.WriteLine("Serialization information in profile '{0}'", stProfile);
					writer.WriteLine("--------------------------------------------------------------------------------");

					Console.WriteLine();
					Console.WriteLine("Checking profile '{0}'...", stProfile);

					Guid[] typeGuids = ComponentManager.Singleton.PlugInCache.GetTypes();
					Debug.Assert(typeGuids != null);
					Console.WriteLine("   {0} types", typeGuids.Length);
					foreach (Guid typeGuid in typeGuids)
					{
						Type type = null;
						// Any failure to load or inspect a type skips that type, so one broken
						// type does not stop the report.
						try
						{
							type = ComponentManager.Singleton.InstanceFactory.GetPlugInType(typeGuid, null, true);
							if (type == null)
								continue;
							if (type.IsInterface || type.IsEnum)
								continue;
							if (!typeof(IArchivable).IsAssignableFrom(type))
								continue;
						}
						catch
						{
							continue;
						}

						writer.WriteLine();
						writer.WriteLine("Type: {0} ({1})", typeGuid, type.FullName);
						if (!typeof(IArchivable2).IsAssignableFrom(type))
							writer.WriteLine("   ERROR: This type does not implement IArchivable2!");
						object[] atts = type.GetCustomAttributes(typeof(StorageVersionAttribute), false);
						// Only the first StorageVersion attribute is used; atts is reused below
						// for the member attributes.
						StorageVersionAttribute sva = (atts != null && atts.Length > 0) ? atts[0] as StorageVersionAttribute : null;
						if (sva != null)
							writer.WriteLine("   StorageVersion: {0}", sva.VersionRangeList);
						else
							writer.WriteLine("   ERROR: This type does not have the StorageVersionAttribute!");

						// Covers public and non-public instance members of the type.
						const BindingFlags bindingFlags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance |
														  BindingFlags.FlattenHierarchy;

						foreach (MemberInfo mi in type.GetMembers(bindingFlags))
						{
							atts = mi.GetCustomAttributes(typeof(DefaultSerializationAttribute), false);
							DefaultSerializationAttribute dsa = (atts != null && atts.Length > 0) ? atts[0] as DefaultSerializationAttribute : null;
							if (dsa != null)
							{
								writer.WriteLine("      Element: {0} ({1})", dsa.ValueName, mi.Name);
								atts = mi.GetCustomAttributes(typeof(StorageVersionAttribute), false);
								sva = (atts != null && atts.Length > 0) ? atts[0] as StorageVersionAttribute : null;
								if (sva != null)
									writer.WriteLine("         StorageVersion: {0}", sva.VersionRangeList);
								else
									writer.WriteLine("         ERROR: This member does not have the StorageVersionAttribute!");
							}
						}
					}
				}

				return 0;
			}
			catch(Exception ex)
			{
				Console.WriteLine(ex.Message);
				return 1;
			}
			finally
			{
				if (writer != null)
					writer.Close();
			}
		}

		/// <summary>
		/// Runs the ComponentManager3 profile check with a CleanupProfileReporter on the named
		/// profile, then saves that profile object back under the same name. Any other component
		/// manager type is refused with exit code 1.
		/// </summary>
		private static int CleanupProfile(string stValue)
		{
			if(!(ComponentManager.Singleton is ComponentManager3))
			{
				Console.WriteLine("This operation can only be performed with ComponentManager3");
				return 1;
			}

			try
			{
				Profile profile = ComponentManager.Singleton.ProfileList.GetProfile(stValue);
				Debug.Assert(profile != null);
				((ComponentManager3)ComponentManager.Singleton).CheckProfile(profile, new CleanupProfileReporter(profile));
				ComponentManager.Singleton.ProfileList.SaveProfile(stValue, profile);
				return 0;
			}
			catch(Exception ex)
			{
				Console.WriteLine(ex.Message);
				return 1;
			}
		}

		/// <summary>
		/// For each cached plug-in whose version the named profile selects, loads its assembly from
		/// the CodeBase property, read by reflection with non-public binding flags allowed. It then
		/// checks two assembly attributes: a DebuggableAttribute whose DebuggingFlags are None, and
		/// a SuppressIldasmAttribute. Each missing one is printed; the exit code is 1 if any
		/// plug-in lacked either, and also on an exception.
		/// </summary>
		private static int CheckRuntimeProtection(string stValue)
		{
			try
			{
				Profile profile = ComponentManager.Singleton.ProfileList.GetProfile(stValue);
				Debug.Assert(profile != null);
				bool bFound = false;

				// Walks all cached plug-ins rather than the profile's entries; the profile only
				// filters them through its version constraints.
				Guid[] guids = ComponentManager.Singleton.PlugInCache.GetPlugInsFast();
				foreach (Guid g in guids)
				{
					VersionConstraint vc = profile.GetVersionConstraint(g);
					if (vc == null)
						continue;
					IEnumerable<Version> versions = ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(g);
					Version v = vc.FindVersionFast(versions);
					if (v == null)
						continue;
					PlugInName pin = new PlugInName(g, v);
			
					PlugInInformation pii = ComponentManager.Singleton.PlugInCache.GetPlugInInformation(pin);
					Debug.Assert(pii != null);

					// Bug 8624: Since we really want to verify the assembly, we need to load it into a context, which we can unload afterwards.
					// Assembly.ReflectionOnlyLoadFrom will not return a fully verified asssembly, so that the test fails
					// for missing SuppressIldasmAttributes and give a wrong minor error for the debugbility attribute
					PropertyInfo pi = pii.GetType().GetProperty("CodeBase", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
					Debug.Assert(pi != null);
					// LoadFrom loads the assembly into the running process, where it stays for the
					// rest of the run.
					var asm = Assembly.LoadFrom((string)(pi.GetValue(pii)));

					object[] atts = asm.GetCustomAttributes(false);
					bool foundDebuggableAtt = false;
					bool foundSuppressIldasmAtt = false;
					foreach (object att in atts)
					{
						// An assembly with no DebuggableAttribute at all is reported the same way
						// as one whose attribute has other debugging flags.
						if (att is DebuggableAttribute && ((DebuggableAttribute)att).DebuggingFlags == DebuggableAttribute.DebuggingModes.None)
							foundDebuggableAtt = true;
						if (att is SuppressIldasmAttribute)
							foundSuppressIldasmAtt = true;
					}
					if (!foundDebuggableAtt)
					{
						Console.WriteLine("The plug-in assembly '{0}' does not contain the correct DebuggableAttribute", asm.FullName);
						bFound = true;
					}
					if (!foundSuppressIldasmAtt)
					{
						Console.WriteLine("The plug-in assembly '{0}' does not contain a SuppressIldasmAttribute", asm.FullName);
						bFound = true;
					}
				}
				return bFound ? 1 : 0;
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
				return 1;
			}
		}

		/// <summary>
		/// 'default' makes the startup culture follow the operating system; any other value must be
		/// a culture name such as 'de-DE'. The CultureInfo is built before either setting changes,
		/// so an unknown name throws, prints its message and leaves both settings untouched.
		/// </summary>
		private static int SetStartupCulture(string stValue)
		{
			try
			{
				if (stValue == "default")
				{
					ComponentManager.Singleton.SameStartupCultureAsOS = true;
				}
				else
				{
					CultureInfo ci = new CultureInfo(stValue);
					ComponentManager.Singleton.SameStartupCultureAsOS = false;
					ComponentManager.Singleton.SpecificStartupCulture = ci;
				}
				return 0;
			}
			catch(Exception ex)
			{
				Console.WriteLine(ex.Message);
				return 1;
			}
		}

		/// <summary>
		/// Expects 'profile;guid;version'. Pins the plug-in to that exact version in the profile,
		/// marks it as an extension and saves. Too few parts, a bad GUID or a bad version throws
		/// and gives exit code 1 before anything is saved.
		/// </summary>
		private static int AddExtension(string stValue)
		{
			try
			{
				string[] stParams = stValue.Split(';');
				string stProfileName = stParams[0];
				Guid plugInGuid = new Guid(stParams[1]);
				Version version = new Version(stParams[2]);
				Profile profile = ComponentManager.Singleton.ProfileList.GetProfile(stProfileName);
				profile.SetVersionConstraint(plugInGuid, new ExactVersionConstraint(version));
				profile.SetExtension(plugInGuid, true);
				ComponentManager.Singleton.ProfileList.SaveProfile(stProfileName, profile);
				return 0;
			}
			catch(Exception ex)
			{
				Console.WriteLine(ex.Message);
				return 1;
			}
		}

		/// <summary>
		/// Expects 'profile;guid'. Removes the version constraint by setting null, clears the
		/// extension mark and saves; extra parts are ignored.
		/// </summary>
		private static int RemoveExtension(string stValue)
		{
			try
			{
				string[] stParams = stValue.Split(';');
				string stProfileName = stParams[0];
				Guid plugInGuid = new Guid(stParams[1]);
				Profile profile = ComponentManager.Singleton.ProfileList.GetProfile(stProfileName);
				profile.SetVersionConstraint(plugInGuid, null);
				profile.SetExtension(plugInGuid, false);
				ComponentManager.Singleton.ProfileList.SaveProfile(stProfileName, profile);
				return 0;
			}
			catch(Exception ex)
			{
				Console.WriteLine(ex.Message);
				return 1;
			}
		}

		/// <summary>
		/// Takes the same input as AddExtension but only sets the exact version constraint; the
		/// extension flag is not touched.
		/// </summary>
		private static int AddPlugIn(string stValue)
		{
			try
			{
				string[] stParams = stValue.Split(';');
				string stProfileName = stParams[0];
				Guid plugInGuid = new Guid(stParams[1]);
				Version version = new Version(stParams[2]);
				Profile profile = ComponentManager.Singleton.ProfileList.GetProfile(stProfileName);
				profile.SetVersionConstraint(plugInGuid, new ExactVersionConstraint(version));
				ComponentManager.Singleton.ProfileList.SaveProfile(stProfileName, profile);
				return 0;
			}
			catch(Exception ex)
			{
				Console.WriteLine(ex.Message);
				return 1;
			}
		}

		/// <summary>
		/// Removes the plug-in's version constraint from the profile by setting null, leaving its
		/// extension flag as it was.
		/// </summary>
		private static int RemovePlugIn(string stValue)
		{
			try
			{
				string[] stParams = stValue.Split(';');
				string stProfileName = stParams[0];
				Guid plugInGuid = new Guid(stParams[1]);
				Profile profile = ComponentManager.Singleton.ProfileList.GetProfile(stProfileName);
				profile.SetVersionConstraint(plugInGuid, null);
				ComponentManager.Singleton.ProfileList.SaveProfile(stProfileName, profile);
				return 0;
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
				return 1;
			}
		}

		/// <summary>
		/// Returns the plug-in title for the given version or, when version is null, for the first
		/// version the cache lists. When no version or no information is found, it returns the GUID
		/// in braces format instead.
		/// </summary>
		private static string GetPlugInDisplayName(Guid plugInGuid, Version version)
		{
			if(version == null)
				version = ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(plugInGuid).FirstOrDefault<Version>();
			if(version != null)
			{
				PlugInName pin = new PlugInName(plugInGuid, version);
				PlugInInformation pii = ComponentManager.Singleton.PlugInCache.GetPlugInInformation(pin);
				if (pii != null)
					return pii.Title;
			}
			return plugInGuid.ToString("B");
		}

		/// <summary>
		/// Lists each plug-in entry of the profile as OK or MISSING, with its constraint in
		/// brackets. MISSING covers both a missing constraint and the absence of an installed
		/// version that satisfies it. The exit code is 1 when at least one entry is missing.
		/// </summary>
		private static int CheckProfile(string stValue)
		{
			try
			{
				int nErrorCount = 0;
				Profile profile = ComponentManager.Singleton.ProfileList.GetProfile(stValue);
				Guid[] entries = profile.GetEntries();
				foreach(Guid plugInGuid in entries)
				{
					VersionConstraint vc = profile.GetVersionConstraint(plugInGuid);
					IEnumerable<Version> availableVersions = ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(plugInGuid);
					Version version = vc != null && availableVersions != null ? vc.FindVersionFast(availableVersions) : null;

					string stDisplayName = GetPlugInDisplayName(plugInGuid, version);
					if(version == null)
					{
						Console.WriteLine("MISSING " + stDisplayName + " [" + vc + "]");
						nErrorCount++;
					}
					else
						Console.WriteLine("OK      " + stDisplayName + " [" + vc + "]");
				}
				Console.WriteLine();
				Console.WriteLine(nErrorCount.ToString() + " error(s) found.");
				return nErrorCount > 0 ? 1 : 0;
			}
			catch(Exception ex)
			{
				Console.WriteLine(ex.Message);
				return 1;
			}
		}

		/// <summary>
		/// Works like CheckProfile, but for each installed entry it also resolves every dependency
		/// the plug-in declares against a resolve context built from the profile. Each failed
		/// dependency, each missing plug-in and each plug-in whose dependencies cannot be analyzed
		/// counts as one error. A plug-in that declares no dependencies is only a warning, and the
		/// exit code is 1 only when there are errors.
		/// </summary>
		private static int CheckProfile2(string value)
		{
			try
			{
				Profile profile = ComponentManager.Singleton.ProfileList.GetProfile(value);
				IDependencyResolveContext context = ComponentModel.Singleton.CreateDependencyResolveContext(profile);
				int nErrorCount = 0;
				int nWarningCount = 0;

				Guid[] entries = profile.GetEntries();
				foreach(Guid plugInGuid in entries)
				{
					VersionConstraint vc = profile.GetVersionConstraint(plugInGuid);
					IEnumerable<Version> avails = ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(plugInGuid);
					Version version = vc != null ? vc.FindVersionFast(avails) : null;

					string stDisplayName = GetPlugInDisplayName(plugInGuid, version);
					
					Console.WriteLine();
					Console.WriteLine("-------------------------------------------------------------------------------");
					Console.WriteLine("{0} [{1} => {2}]", stDisplayName, vc, version);
					Console.WriteLine("-------------------------------------------------------------------------------");

					if(version == null)
					{
						Console.WriteLine("Error: required by profile, but not installed");
						nErrorCount++;
					}
					else
					{
						try
						{
							bool bFoundDependency = false;
							foreach(IDependency dep in ComponentModel.Singleton.GetDependencies(plugInGuid, version))
							{
								bFoundDependency = true;
								Console.WriteLine(dep.ToString(true));
								DependencyResolveResult resolveResult = dep.Resolve(context);
								Console.WriteLine("   " + resolveResult.ToString());
								if(!resolveResult.Success)
									nErrorCount++;
							}
							if(!bFoundDependency)
							{
								Console.WriteLine("Warning: plug-in does not declare any dependencies");
								nWarningCount++;
							}
						}
						catch(Exception e)
						{
							Console.WriteLine("Error: could not analyze the dependencies");
							Console.WriteLine("Reason: {0}", e.ToString());
							nErrorCount++;
						}
					}
				}
				Console.WriteLine();
				Console.WriteLine("{0} error(s) and {1} warning(s) occurred.", nErrorCount, nWarningCount);
				return nErrorCount > 0 ? 1 : 0;
			}
			catch(Exception ex)
			{
				Console.WriteLine(ex.Message);
				return 1;
			}
		}

		/// <summary>
		/// Checks that the online help topics named by the plug-ins of profile stValue exist in the
		/// compiled help files for stCulture. It gathers every topic URL from that culture's .chm
		/// files, loads the profile's optional urlmapping file of alternative URLs, then checks the
		/// assembly default topic and each type's topics for every installed plug-in. It prints
		/// each error and a summary of errors and affected plug-ins; the summary does not change
		/// the exit code, which is 0 unless setup fails.
		/// </summary>
		private static int CheckOLH(string stValue, string stCulture)
		{
			try
			{
				HashSet<string> knownUrls = new HashSet<string>();
				
				// collect all URLs from all chm
				var chms = Directory.GetFiles(Path.Combine(ComponentManager.Singleton.RootFolder, "Online Help", stCulture), "*.chm");
			    // A missing culture folder makes GetFiles throw before this loop, which ends the
			    // check with exit code 1.
			    foreach (var chm in chms)
			    {
			        try
			        {
			            var collection = new ITStorageWrapper(chm, true).foCollection;
			            foreach (var file in collection)
			            {
			                // Each entry becomes '<chm file name>::/<internal path>' in lower
			                // case, the same form CheckOLHUrl lowercases its input to, so lookups
			                // ignore case. A .chm that cannot be read is skipped.
			                string url = string.Format("{0}::/{1}", Path.GetFileName(chm), file.FileName).ToLowerInvariant();
			                knownUrls.Add(url);
			            }
			        }
			        catch
			        {
			            // ignore
			        }
			    }

				Dictionary<string, List<string>> urlMapping = new Dictionary<string, List<string>>();
				
				// collect URL mapping
				String extensionUrlMappingFile = Path.Combine(
					new string[] { ComponentManager.Singleton.RootFolder, "Online Help", "Extensions", stValue, 
						"urlmapping" });
				// check if the file exists (may not exist, also this isn't an error)
				if (System.IO.File.Exists(extensionUrlMappingFile)) 
				{
					try
					{
						// fill dictionary with serialized mappings
						XmlDocument xmldoc = new XmlDocument();
						xmldoc.Load(extensionUrlMappingFile);
						// Each UrlMapping element needs From and To children, both lowercased; one
						// From may map to several To values, kept in file order. A missing child
						// or malformed XML lands in the catch and aborts with exit code 1.
						foreach (XmlElement elem in xmldoc.DocumentElement.GetElementsByTagName("UrlMapping"))
						{
							string urlfrom = elem["From"].InnerText.ToLowerInvariant();
                            string urlto = elem["To"].InnerText.ToLowerInvariant();
							List<string> mappings;
							urlMapping.TryGetValue(urlfrom, out mappings);
							if (mappings == null)
							{
								mappings = new List<string>();
								urlMapping[urlfrom] = mappings;
							}
							mappings.Add(urlto);
						}
					}
					catch
					{
						System.Console.WriteLine("FATAL ERROR: Invalid urlmapping file at {0}", extensionUrlMappingFile);
						return 1;
					}
				}

				int nErrorCount = 0;
				int nSubjectWithErrCount = 0;

				Profile profile = ComponentManager.Singleton.ProfileList.GetProfile(stValue);
				foreach(var plugInGuid in profile.GetEntries())
				{
					// Snapshot of the running error count; the plug-in counts toward the affected
					// total only when its checks raise the count.
					int nCurrErrorCount = nErrorCount;
					var stPlugInDisplayName = "";

					VersionConstraint vc = profile.GetVersionConstraint(plugInGuid);
					IEnumerable<Version> avails = ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(plugInGuid);
					var version = vc != null && avails != null ? vc.FindVersionFast(avails) : null;
					// Plug-ins without a matching installed version, or whose assembly cannot be
					// loaded, are skipped without any report.
					Assembly asm = version != null ? LoadPlugIn(plugInGuid, version, out stPlugInDisplayName) : null;
					if(asm != null)
					{
						object[] atts = asm.GetCustomAttributes(typeof(AssociatedOnlineHelpDefaultTopicAttribute), false);
						var olhAtts = atts != null ? atts.Select(dt => ((AssociatedOnlineHelpDefaultTopicAttribute)dt).Url) : null;
						ProcessOLHSubject(knownUrls, urlMapping, olhAtts, stPlugInDisplayName + ": default topic", ref nErrorCount);

						// to improve result, we'll check all types as well (see bug 8576)
						try
						{
							// If GetTypes fails, the type-level checks stop silently; results for
							// the default topic and for types already checked are kept.
							foreach (var t in asm.GetTypes())
							{
								atts = t.GetCustomAttributes(typeof(AssociatedOnlineHelpTopicAttribute), false);
								olhAtts = atts != null ? atts.Select(dt => ((AssociatedOnlineHelpTopicAttribute)dt).Url) : null;
								ProcessOLHSubject(knownUrls, urlMapping, olhAtts, stPlugInDisplayName + ": " + t.FullName, ref nErrorCount);
							}
						}
						catch
						{
						}

						if (nCurrErrorCount != nErrorCount)
						{
							nSubjectWithErrCount++;
						}
					}
				}

				Console.WriteLine();
				Console.WriteLine("{0} error(s) in {1} plug-in(s)", nErrorCount, nSubjectWithErrCount);

				return 0;
			}
			catch(Exception ex)
			{
				Console.WriteLine(ex.Message);
				return 1;
			}
		}

		/// <summary>
		/// Reports one subject, such as a plug-in's default topic or a type. A null or empty URL
		/// list prints nothing, so subjects without help attributes stay silent. Otherwise the URLs
		/// are tried in order until one resolves. The header is then followed by OK, or, when none
		/// resolves, one error is counted and every candidate tried is listed with whether it came
		/// from the mapping.
		/// </summary>
		private static void ProcessOLHSubject(HashSet<string> knownUrls, Dictionary<string, List<string>> urlmapping, IEnumerable<string> specifiedUrls, 
			string header, ref int errorCount)
		{
			if (specifiedUrls == null)
				return;

			bool bFoundOne = false;
			bool bFoundAny = false;
			List<Tuple<string, bool>> candidateUrls = new List<Tuple<string, bool>>();

			foreach (var u in specifiedUrls)
			{
				bFoundOne = true;
				if (CheckOLHUrl(knownUrls, urlmapping, u, candidateUrls))
				{
					bFoundAny = true;
					break;
				}
			}

			if (!bFoundOne)
				return;

			Console.WriteLine(header);
			if (bFoundAny)
            {
				Console.WriteLine("   OK");
            }
            else
            {
                errorCount++;
                Console.WriteLine("   FAILED. Topic could not be found. I checked these candidates:");
                foreach (Tuple<string, bool> u in candidateUrls)
                {
                    Console.WriteLine("      {0} (urlmapping={1})", u.Item1, u.Item2);
                }
            }
		}

		/// <summary>
		/// Returns whether the URL or a derived candidate is among the known topics; only on
		/// failure are the candidates appended to candidateUrls for reporting. Example:
		/// 'a.chm::/x.htm' mapped to 'b.chm::/x.htm' yields 'a.chm::/x.htm', the alternative-file
		/// form of x.htm, 'b.chm::/x.htm', and the same alternative form again flagged true.
		/// </summary>
		private static bool CheckOLHUrl(HashSet<string> knownUrls, Dictionary<string, List<string>> urlmapping, 
			string specifiedUrl, List<Tuple<string, bool>> candidateUrls)
		{
			specifiedUrl = specifiedUrl.ToLowerInvariant();
			List<Tuple<string, bool>> candidates = new List<Tuple<string, bool>>();

			// Candidates are tried in this order: the URL itself, the same topic in elrevia.chm,
			// then each mapped URL and its elrevia.chm form. The flag records whether a candidate
			// came from the mapping file.
			candidates.Add(new Tuple<string, bool>(specifiedUrl, false));			
			candidates.Add(new Tuple<string, bool>(GetAlternativeOLHUrl(specifiedUrl), false));
			
			List<string> urlMappings;
			urlmapping.TryGetValue(specifiedUrl, out urlMappings);
			if (urlMappings != null)
			{
				candidates.AddRange(urlMappings.Select(u => new Tuple<string, bool>(u, true)));
				candidates.AddRange(urlMappings.Select(u => new Tuple<string, bool>(GetAlternativeOLHUrl(u), true)));
			}

			// Tuple equality compares both fields, so a URL reached both directly (flag false) and
			// through the mapping (flag true) stays twice; only identical pairs are removed.
			IEnumerable<Tuple<string, bool>> candidates2 = candidates.Distinct(); // remove duplicates canonicalized urls

			// A candidate with null text, which comes from a URL without '::/', never matches,
			// because the set contains no null.
			var bFoundAny = candidates2.Any(t => knownUrls.Contains(t.Item1));
			if (!bFoundAny)
			{
				candidateUrls.AddRange(candidates2);
			}

			return bFoundAny;
		}

		static string GetAlternativeOLHUrl(string url)
		{
			//
			// E.g.:
			//   "01_programming_manual.chm::/peltelor_component_manager.htm".
			//                                 -> "elrevia.chm::/peltelor_component_manager.htm"
			//

			const string delimiter = "::/";

			// Uses the first '::/' in the URL. A URL without it returns null, which CheckOLHUrl
			// still adds as a candidate that can never match.
			var pos = url.IndexOf(delimiter);
			if (pos < 0)
			{
				return null;
			}
			var restUrl = url.Substring(pos + delimiter.Length);

			return "elrevia.chm" + delimiter + restUrl;
		}

		/// <summary>
		/// Finds a plug-in's assembly by loading the first type recorded for that exact version and
		/// taking that type's assembly. name starts as 'guid (version)' and becomes 'title
		/// (version)' once the plug-in information is read. Any exception, including one from a
		/// missing information record, returns null with whichever name was set last.
		/// </summary>
		private static Assembly LoadPlugIn(Guid plugInGuid, Version version, out string name)
		{
			name = string.Format("{0} ({1})", plugInGuid.ToString(), version);
			try
			{
				PlugInName pin = new PlugInName(plugInGuid, version);
				PlugInInformation pii = ComponentManager.Singleton.PlugInCache.GetPlugInInformation(pin);
				name = string.Format("{0} ({1})", pii.Title, version);

				IEnumerable<TypeInformation> typeInfos = pii != null ? pii.TypeInfosFast : null;
				TypeInformation ti = typeInfos != null ? typeInfos.FirstOrDefault() : null;
				Type t = ti != null ? ComponentManager.Singleton.InstanceFactory.GetPlugInType(ti.TypeGuid, new ExactVersionConstraint(version), false) : null;
				return t != null ? t.Assembly : null;
			}
			catch { }
			return null;
		}

		/// <summary>
		/// Expects 'profile;guid;version' and acts only when the profile pins the plug-in with an
		/// exact constraint; otherwise it returns 0 and changes nothing. An equal version returns 0
		/// without saving; a higher version, or a lower one when allowdowngrade was given, is
		/// stored and saved; a lower one without that switch fails with exit code 1.
		/// </summary>
		private static int UpdatePlugIn(string stValue, bool bAllowDowngrade)
		{
			try
			{
				string[] stParams = stValue.Split(';');
				string stProfileName = stParams[0];
				Guid plugInGuid = new Guid(stParams[1]);
				Version version = new Version(stParams[2]);
				Profile profile = ComponentManager.Singleton.ProfileList.GetProfile(stProfileName);
				VersionConstraint vc = profile.GetVersionConstraint(plugInGuid);
				if (vc != null && vc is ExactVersionConstraint)
				{
					Version versionOnly = ((ExactVersionConstraint)vc).Version;
					if (version == versionOnly)
						return 0;

					if (version > versionOnly || bAllowDowngrade)
					{
						profile.SetVersionConstraint(plugInGuid, new ExactVersionConstraint(version));
						ComponentManager.Singleton.ProfileList.SaveProfile(stProfileName, profile);
					}
					else
					{
						Console.WriteLine("Downgrade plugin " + plugInGuid.ToString() + " from version " + versionOnly.ToString() + " to " + version.ToString() + " failed.");
						Console.WriteLine("Use the allowdowngrade parameter if you need an downgrade.");
						return 1;
					}
				}

				return 0;
			}
			catch(Exception ex)
			{
				Console.WriteLine(ex.Message);
				return 1;
			}
		}

		#endregion
	}
}
