using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.IECCodeConverter;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.VisualElem;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter
{
	/// <summary>
	/// This class serves as an abstraction layer for the conversion of 
	/// visual elements from the internal model to IEC application objects. 
	/// </summary>
	internal sealed class ConversionApplicationGenerator
	{
		/// <summary>
		/// Standard name for the created main program. 
		/// </summary>
		private static readonly string PROGRAM_NAME = "PLC_PRG";

		/// <summary>
		/// Specifies the used undo manager.
		/// </summary>
		private UndoManager m_UndoMan = new UndoManager();

		/// <summary>
		/// Flag controlling the behaviour of the converter&#39;s debugging functionality. 
		/// </summary>
		private static bool s_bDebug = false;

		/// <summary>
		/// The application&#39;s conversion flags. 
		/// </summary>
		private ConversionFlags m_Flags;

		/// <summary>
		/// Returns if an extension shall be generated. 
		/// </summary>
		private bool GenerateExtension
		{
			get
			{
				return 0 != (m_Flags & ConversionFlags.GenerateExtension);
			}
		}

		/// <summary>
		/// C&#39;tor.
		/// </summary>
		/// <param name="undoMan">
		/// The external undo manager to be used in this operation. 
		/// <c>null</c> may be passed to force the use of an undo manager 
		/// local to this application generator. 
		/// </param>
		public ConversionApplicationGenerator(UndoManager undoMan)
		{
			if(null != undoMan)
			{
				m_UndoMan = undoMan;
			}
		}

		/// <summary>
		/// Create the interface file for the visual element library that is to be converted.
		/// </summary>
		/// <param name="stVisuElemBaseLibrary">Version number of the library to convert.</param>
		/// <param name="stPrevVisuElemBaseLibrary">Version number of the library as it was previously.</param>
		/// <param name="bOnlyComment">Return only comment.</param>
		/// <returns>The created interface.</returns>
		internal string CreatePublicElementInterface(string stVisuElemBaseLibrary, string stPrevVisuElemBaseLibrary, bool bOnlyComment)
		{
			string stInterface = string.Empty;

			IConversionService conversionService = CreateConversionService();
			Debug.Assert(null != conversionService);
			// The base flag set is given as a raw numeric value and then adjusted: the interface
			// configuration is built outside library mode, and a second configuration for the
			// standard includes has library mode switched on.
			ConversionFlags conversionFlags = (ConversionFlags)0x7000001D16L;
			conversionFlags |= ConversionFlags.GenerateVersionInfo;
			conversionFlags |= ConversionFlags.GenerateStandardIncludes;
			conversionFlags |= ConversionFlags.LogInterfaceConversion;
			conversionFlags |= ConversionFlags.EncloseSTImplementationLinesInAPersistentSection;
			conversionFlags &= ~ConversionFlags.GenerateLibraryMode;
			conversionFlags &= ~ConversionFlags.BreakAfterEachSTInstruction;
			ConversionConfiguration conversionConfiguration = new ConversionConfiguration(
				conversionService.Options,
				(TargetLanguage)0,
				string.Empty,
				conversionFlags,
				null,
				null,
				null,
				null,
				null);

			// The first configuration has already been built, so changing the flags from here on
			// only affects the configuration for the standard includes.
			conversionFlags |= ConversionFlags.GenerateLibraryMode;
			conversionFlags |= (ConversionFlags)0x2000L;

			ConversionConfiguration conversionConfigurationStandardIncludes = new ConversionConfiguration(
				conversionService.Options,
				(TargetLanguage)0,
				string.Empty,
				conversionFlags,
				null,
				null,
				null,
				null,
				null);

			List<string> tempFolders = new List<string>();
			List<string> declList = new List<string>();

			stInterface = VisualElementInterfaceUtilities.CreateVisualElementInterface(
													stVisuElemBaseLibrary,
													stPrevVisuElemBaseLibrary,
													(IConversionService3)conversionService,
													conversionConfiguration,
													conversionConfigurationStandardIncludes,
													ref tempFolders,
													ref declList,
													bOnlyComment);

			return stInterface;

		}   // internal string CreatePublicElementInterface(string stVisuElemBaseLibrary, string stPrevVisuElemBaseLibrary, bool bOnlyComment)

		/// <summary>
		/// Delegate the execution of the code converter.
		/// </summary>
		/// <param name="generationArguments">
		/// Carries the entire information about the visual element application that shall be generated. 
		/// </param>
		internal void Generate(GenerationArguments generationArguments, out Guid gdDevice, out string stInterfaceVersion)
		{
			Debug.Assert(null != generationArguments.Callback);

			stInterfaceVersion = "0.0";

			// The undo manager is used to record and possibly revoke the changes made during the conversion
			m_UndoMan.CreateSavePoint();
			List<string> tempFolders = new List<string>();
			List<IConverterMessage> messages = null;
			ConversionFlags flags = generationArguments.Flags;
			string stUserExtension = generationArguments.Extension;

			m_Flags = flags;

			IConversionService conversionService = CreateConversionService();
			Debug.Assert(null != conversionService);

			// The device is ensured before entering the try block, so a failure here neither runs
			// the message aggregation nor deletes any temporary folders.
			VisuConverterDevice.AssureDeviceIsAvailable(generationArguments.LibraryPlaceholderPath);

			try
			{
				// Interface assemblies used by user elements in addition to the standard VisuElements interface assembly
				Dictionary<string, object> targetInterfaceLibs = new Dictionary<string, object>();
				// Object factory interfaces used by user elements while an interface assembly is used
				Dictionary<FullyQualifiedInterface, object> additionalPublicObjectFactoryInterfaces = new Dictionary<FullyQualifiedInterface, object>();
				// Predefined identifiers to be preserved on conversion
				Dictionary<RequiredIdentifier, object> htRequiredIdentifiers = new Dictionary<RequiredIdentifier, object>();
				string stVersionInfo = null;
				IVisualElementInterface visualElementInterface = null;
				bool bVisuElemsGE3_5_2_0found = false;

				Guid guidApplication = CreateObjectTree(
					generationArguments.VisualElements,
					targetInterfaceLibs,
					additionalPublicObjectFactoryInterfaces,
					htRequiredIdentifiers,
					conversionService,
					generationArguments.IsCommand,
					out stVersionInfo,
					out gdDevice,
					out bVisuElemsGE3_5_2_0found);

				string stStdIncPath = null;

				// Debug mode forces interface logging and standard includes and clears library
				// mode; because of this, the element interface created below is requested for
				// non-library mode.
				if( s_bDebug )
				{
					flags |= ConversionFlags.GenerateVersionInfo;
					flags |= ConversionFlags.GenerateStandardIncludes;
					flags |= ConversionFlags.LogInterfaceConversion;
					flags |= ConversionFlags.EncloseSTImplementationLinesInAPersistentSection;
					flags &= ~ConversionFlags.BreakAfterEachSTInstruction;
					flags &= ~ConversionFlags.GenerateLibraryMode;
					stStdIncPath = Path.Combine(Path.Combine(Path.GetTempPath(), "VisuConversion"), Path.GetFileName(generationArguments.ProfileRootPath));
				}

				// This call must follow the debug adjustment of the flags, since the library-mode
				// bit selects which kind of interface is created.
				visualElementInterface = VisualElementInterfaceUtilities.CreateElementInterface(
					(flags & ConversionFlags.GenerateLibraryMode) != 0);
				if(null == visualElementInterface)
				{
					throw new ConversionException(Strings.VisualElementInterfaceNotAvailable_Error);
				}
				stInterfaceVersion = visualElementInterface.InterfaceVersion;

				ConversionConfiguration conversionConfiguration = new ConversionConfiguration(
					conversionService.Options,
					(TargetLanguage)1,
					stStdIncPath,
					flags,
					generationArguments.VisualElements,
					generationArguments.Inputs,
					targetInterfaceLibs,
					additionalPublicObjectFactoryInterfaces,
					htRequiredIdentifiers);

				// The temporary folder is recorded before the converter runs, so the finally block
				// removes it even if execution throws.
				tempFolders.Add(conversionConfiguration.TempFolder);

				generationArguments.Callback(60);

				string stVisuConverterOutput = null;

				// An extension build passes the library name to link against, which is the profile
				// path plus ".dll", together with the user extension text. Otherwise a service of
				// version 2 receives empty strings, and older services fall back to the base
				// Execute without any interface.
				if(GenerateExtension && conversionService is IConversionService2)
				{
					((IConversionService2)conversionService).Execute(
						guidApplication,
						PROGRAM_NAME,
						conversionConfiguration,
						stVersionInfo,
						out messages,
						out stVisuConverterOutput,
						generationArguments.ProfilePathToLink + ".dll",
						stUserExtension,
						visualElementInterface);
				}
				else if(conversionService is IConversionService2)
				{
					((IConversionService2)conversionService).Execute(
						guidApplication,
						PROGRAM_NAME,
						conversionConfiguration,
						stVersionInfo,
						out messages,
						out stVisuConverterOutput,
						string.Empty,
						string.Empty,
						visualElementInterface);
				}
				else
				{
					conversionService.Execute(
						guidApplication,
						PROGRAM_NAME,
						conversionConfiguration,
						stVersionInfo,
						out messages,
						out stVisuConverterOutput);
				}

				if(generationArguments.CopyResult)
				{
					// The copy is registered with the undo manager, so reverting to the save point
					// created above also removes the copied output.
					CopyFileUndoable(stVisuConverterOutput, generationArguments.ProfileRootPath);
				}

				generationArguments.Callback(98);

				if(generationArguments.ShowErrorMessages)
				{
					ShowMessages(messages);
				}
			}
			catch(ConversionException)
			{
				// Without converter messages the original exception is rethrown unchanged; with
				// messages to report it is replaced by one carrying the aggregated text, which drops the
				// original stack trace.
				if(null == messages)
					// There are no messages, no need to analyze the exception
					throw;

				Severity s;
				string stMessages = RetrieveMessages(messages, out s);
				if(string.IsNullOrEmpty(stMessages))
					throw;
				throw new ConversionException(stMessages);
			}
			catch(Exception e)
			{
				Debug.WriteLine(e.Message);
				throw;
			}
			finally
			{
				// In debug mode the temporary folders are kept so the converter output can be
				// inspected afterwards.
				if(false == s_bDebug)
				{
					SafeDeleteTempFolders(tempFolders);
				}
			}
		}

		/// <summary>
		/// Create a conversion service object.
		/// </summary>
		/// <returns>
		/// Interface providing access to services of the conversion service.
		/// </returns>
		private IConversionService CreateConversionService()
		{
			// conversion service
			IConversionService conversionService = APEnvironment.TryCreateConversionService();

			if(null == conversionService)
				throw new ConversionException(Strings.ConverterNotAvailable_Error);

			return conversionService;
		}

		/// <summary>
		/// Copies a file registering the operation with an undo manager. 
		/// </summary>
		/// <param name="stSourceFilePath">
		/// Absolute path of the source file. 
		/// </param>
		/// <param name="stProfileRootPath"></param>
		private void CopyFileUndoable(string stSourceFilePath, string stProfileRootPath)
		{
			if(null != stSourceFilePath)
			{
				// The file name is taken after the last backslash; when there is no backslash, the
				// index is -1 and the whole path is used as the name.
				int nLastBackslash = stSourceFilePath.LastIndexOf("\\");
				string stFileName = stSourceFilePath.Substring(nLastBackslash + 1);

				string stDestinationFile = Path.Combine(stProfileRootPath, stFileName);

				// Deleting an existing destination file as its own undoable action lets an undo
				// restore the previous file as well as remove the new copy.
				if(AuthFile.Exists(stDestinationFile))
				{
					DeleteFileAction deleteFile = new DeleteFileAction(stDestinationFile);
					m_UndoMan.DoAction(deleteFile);
				}

				FileCopyAction copyFile = new FileCopyAction(stSourceFilePath, stDestinationFile);
				m_UndoMan.DoAction(copyFile);
			}
		}

		/// <summary>
		/// Clean up after execution by deleting any temporary files generated. 
		/// </summary>
		/// <param name="tempFolders">
		/// Absolute paths of the temporary folders that were used during the conversion.
		/// <para>
		/// Allowed to be <c>null</c>.
		/// </para>
		/// </param>
		private void SafeDeleteTempFolders(ICollection<string> tempFolders)
		{
			try
			{
				// A null collection throws here and the exception is swallowed, which is why the
				// documentation allows null. Any failure stops the cleanup of the folders that
				// remain.
				foreach(string tempFolder in tempFolders)
				{
					if(Directory.Exists(tempFolder))
					{
						Utilities.DeleteDirectory(tempFolder);
						// The utility call presumably empties the folder, and this call then
						// removes the folder itself; any failure is ignored.
						Directory.Delete(tempFolder);
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Sets up the object tree in which the elements will be converted. 
		/// </summary>
		/// <param name="elements">
		/// The visual elements that shall be converted. 
		/// </param>
		/// <param name="additionalInterfaceAssemblies">
		/// User elements may use additional interface assemblies, which - if in common components -
		/// must be added here.
		/// </param>
		/// <param name="additionalPublicObjectFactoryInterfaces">
		/// User elements may use additional object factory interfaces when using an interface assembly.
		/// These may either stem from the VisuElements interface assembly or some other one
		/// (and <paramref name="additionalInterfaceAssemblies"/> must contain it).
		/// </param>
		/// <param name="htRequiredIdentifiers">
		/// Identifiers that were explicitly required may be contained and must be added here.
		/// </param>
		/// <param name="converter">
		/// Used to create the application library. 
		/// </param>
		/// <param name="bCommand">
		/// Determines whether the conversion process is initiated for a visual element application or a visual element command.
		/// True for command, false otherwise. 
		/// </param>
		/// <param name="stVersionInfo">
		/// Receives the version information about the installed visual elements. 
		/// </param>
		/// <param name="gdDevice">
		/// Receives the guid of the related device object. 
		/// </param>
		/// <param name="bVisuElemsGE3_5_2_0found">
		/// Receives <c>true</c> if visuelems library with version greater or equal 3.5.2.0 is used.
		/// </param>
		/// <returns>
		/// Guid of the main application object. 
		/// </returns>
		private Guid CreateObjectTree(
			InstallableVisualElement[] elements,
			Dictionary<string, object> additionalInterfaceAssemblies,
			Dictionary<FullyQualifiedInterface, object> additionalPublicObjectFactoryInterfaces,
			Dictionary<RequiredIdentifier, object> htRequiredIdentifiers,
			IConversionService converter,
			bool bCommand,
			out string stVersionInfo,
			out Guid gdDevice,
			out bool bVisuElemsGE3_5_2_0found)
		{
			Guid applicationGuid = Guid.Empty;
			stVersionInfo = string.Empty;
			bVisuElemsGE3_5_2_0found = false;

			// The object tree is built in two compound undo actions. The precompile contexts are
			// enforced between them, after the libraries have been loaded and before the program
			// is created.
			IUndoManager undoManager = APEnvironment.ObjectMgr.GetUndoManager(APEnvironment.Engine.Projects.PrimaryProject.Handle);

			undoManager.BeginCompoundAction("AddingImplicitObjects");
			bool bCompoundActionOpen = true;
			try
			{

			// create the temporary device
			gdDevice = Guid.NewGuid();

			int hNewProject = APEnvironment.Engine.Projects.PrimaryProject.Handle;

			IObjectFactory deviceObjFact = null;
			IDeviceObject deviceObject = CreateDeviceObject(out deviceObjFact);
			// The device is added at the top level of the project under a fresh guid, and its
			// factory is then told about the object so that the device children are created.
			APEnvironment.ObjectMgr.AddObject(hNewProject, Guid.Empty, gdDevice,
			deviceObject, "InternalConversionDevice", -1);
			deviceObjFact.ObjectCreated(hNewProject, gdDevice);

			Debug.Assert(null != APEnvironment.ObjectMgr.GetMetaObjectStub(hNewProject, gdDevice));

			// search for an application object
			applicationGuid = FindOrCreateApplication(hNewProject, gdDevice);

			// An empty guid skips all of the steps below. In that case the first compound action
			// is never ended and the version info stays empty.
			if(Guid.Empty != applicationGuid)
			{
				// the application is found - copy all the library entries from the pool to the application library manager
				if(bCommand)
					CopyPoolLibManToApplication(hNewProject, applicationGuid);
				else
					LoadNecessaryLibraries(elements, hNewProject, applicationGuid, out bVisuElemsGE3_5_2_0found);

				undoManager.EndCompoundAction();
				bCompoundActionOpen = false;

				((IPreCompileUtilities6) APEnvironment.LanguageModelUtilities.PreCompileUtils).EnforcePresenceOfAllPreCompileContexts(new DummyCallback());

				undoManager.BeginCompoundAction("AddingImplicitObjects2");
				bCompoundActionOpen = true;

				int nCount = 0;

				StringBuilder sbProgDecl = new StringBuilder();

				if(null != elements && elements.Length > 0)
				{
					Dictionary<RequiredIdentifier, RequiredIdentifier> ht = new Dictionary<RequiredIdentifier, RequiredIdentifier>();

					// declaring all the shapes and libraries
					for(int i = 0; i < elements.Length; i++)
					{
						// nCount is only zero before the first declaration has been added, so a
						// blank line separates the groups of each element from the following ones.
						if(0 < nCount)
						{
							sbProgDecl.AppendLine();
						}

						if(elements[i].NeedsRequiredIdentifiers)
						{
							foreach(RequiredIdentifier requiredIdentifier in elements[i].RequiredIdentifiers)
							{
								// A conflict check runs only for identifiers that are not yet
								// known. The copy, made with the last argument false, serves as
								// the comparison key, so two elements requiring identifiers that
								// compare equal under it cause a conflict error that names both
								// elements.
								if(!htRequiredIdentifiers.ContainsKey(requiredIdentifier))
								{
									RequiredIdentifier requiredIdentifierNew = new RequiredIdentifier(requiredIdentifier.Identifier, requiredIdentifier.UsingElement, false);
									RequiredIdentifier riExist = null;
									if(ht.TryGetValue(requiredIdentifierNew, out riExist))
									{
										throw new ConversionException(string.Format(Strings.RequiredIdentifierConflict_Error, "visucodeconversion_predefinedidentifiers", requiredIdentifierNew.UsingElement, requiredIdentifierNew.Identifier, riExist.UsingElement, riExist.Identifier));
									}
									htRequiredIdentifiers.Add(requiredIdentifier, null);
									ht.Add(requiredIdentifierNew, requiredIdentifierNew);
								}
							}
						}

						// Every variable that is generated takes the next value of the shared
						// counter, giving unique names var0, var1 and so on. For example, one
						// additional POU followed by the element itself gives var0 and var1.
						AddAdditionalPous(elements[i], sbProgDecl, ref nCount, GenerateExtension);

						if(!GenerateExtension)
						{
							CollectInterfaceAssembly(elements[i], additionalInterfaceAssemblies);
							CollectPublicObjectFactoryInterface(elements[i], additionalPublicObjectFactoryInterfaces);
						}
						else
						{
							// at least generate visuelems
							string visuFilePath = String.Format(@"{0}\VisuInterfaceExtensions.dll", ComponentManager.Singleton.CommonFolder);
							if(!additionalInterfaceAssemblies.ContainsKey(visuFilePath))
								additionalInterfaceAssemblies.Add(visuFilePath, null);
						}

						sbProgDecl.AppendLine(string.Format("\tvar{0} : {1};", nCount, elements[i].TypeName));
						++nCount;

						if(!GenerateExtension)
						{
							// ...generate an I/O forwarding variable for the factory interface if it wants to ...
							ProcessInputs(elements[i], sbProgDecl, ref nCount);
						}
					}
				}

				List<string> declList = new List<string>();
				List<string> implList = new List<string>();

				if(!GenerateExtension)
				{
					// create variables used for invocation of shapes in order to ensure conversion
					// e.g. FbDialogManagerConverted is always assigned, might be disposed due to dead code elimination otherwise
					sbProgDecl.AppendLine("\tdummyDialogResult : VisuElemBase.Visu_DialogResult;");
					sbProgDecl.AppendLine("\tdummyDialogManager : VisuElemBase.Visu_FbDialogManagerConverted;");
					sbProgDecl.AppendLine("\tdummyEditboxInputBorders : VisuElemBase.Visu_EditboxInputBordersConverted;");
					sbProgDecl.AppendLine("\tdummyEditboxInput : VisuElemBase.Visu_EditboxInputConverted;");
					sbProgDecl.AppendLine("\tbDummyBool : BOOL;");

					// create variables for interface elements
					VisualElementInterfaceUtilities.CreateVisualElementInterface(string.Empty, string.Empty, (IConversionService3)converter, null, null, ref declList, ref implList, false);

					AddAdditionalPousElementInterface(declList, sbProgDecl, ref nCount);

				} // if(!GenerateExtension)


				const string stProgramDeclTemplate =
					"\r\n{{implicit}}\r\n{{attribute '{0}' := '{1}'}}\r\nPROGRAM {3}\r\nVAR\r\n  {2}\r\nEND_VAR";

				string stProgramDeclaration = string.Format(stProgramDeclTemplate,
					CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG, 1073741824L,
					sbProgDecl.ToString(),
					PROGRAM_NAME);

				string stProgramImplementation = GetProgramImplementation(additionalInterfaceAssemblies, converter, applicationGuid);
				stProgramImplementation += GetProgramImplementationElementInterface(implList);

				// generate the program body
				// function is called inside of the new POU to assure the conversion
				if(GenerateExtension)
					stProgramImplementation = ";";

				CreatePou(hNewProject, applicationGuid, PROGRAM_NAME, stProgramDeclaration, stProgramImplementation);

				stVersionInfo = CreateVersionInfo(elements, hNewProject, applicationGuid);

				undoManager.EndCompoundAction();
				bCompoundActionOpen = false;
			}
			}
			catch
			{
				if(bCompoundActionOpen)
					undoManager.EndCompoundAction();
				throw;
			}



			return(applicationGuid);
		}

		/// <summary>
		/// Copies the pool library manager to the application library manager. 
		/// </summary>
		private static void CopyPoolLibManToApplication(int nProjectHandle, Guid gdAppl)
		{
			IMetaObjectStub msAppl = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdAppl);

			// Any library manager already present under the application is removed first, so that
			// the copied pool manager is the only one there.
			foreach(Guid g in msAppl.SubObjectGuids)
			{
				IMetaObjectStub ms = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, g);
				if(typeof(ILibManObject).IsAssignableFrom(ms.ObjectType))
				{
					APEnvironment.ObjectMgr.RemoveObject(nProjectHandle, g);
					break;
				}
			}

			// The pool library manager is the library manager that has no parent object. Only the
			// first one found is cloned, and the method returns straight after it has been
			// resolved.
			foreach(Guid gd in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
			{
				IMetaObjectStub msProject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gd);
				if((Guid.Empty == msProject.ParentObjectGuid) && typeof(ILibManObject).IsAssignableFrom(msProject.ObjectType))
				{
					// copy the pool library manager into the application
					ILibManObject libMan = (ILibManObject)((ICloneable)
						APEnvironment.ObjectMgr.GetObjectToRead(msProject.ProjectHandle, msProject.ObjectGuid).Object).Clone();
					Guid gdLibMan = APEnvironment.ObjectMgr.AddObject(nProjectHandle, gdAppl, Guid.NewGuid(), libMan, "LibMan", -1);

					// resolve the libraries
					((ILibraryLoader7)APEnvironment.LibraryLoader).ResolveAllLibraries(nProjectHandle, gdAppl);
					Utilities.ResolveAllUnboundPlaceholders(nProjectHandle, gdLibMan);
					return;
				}
			}
		}

		/// <summary>
		/// Extends program declaration so that all elements that would otherwise be dead code 
		/// are called with ADR() 
		/// </summary>
		private void AddAdditionalPousElementInterface(List<string> declList, StringBuilder sb, ref int j)
		{
			foreach(string elDecl in declList)
			{
				sb.AppendLine(string.Format("\tvar{0} : VisuElemBase.{1};", j, elDecl));
				++j;
			}
		}

		/// <summary>
		/// Extends program implementation so that all elements that would otherwise be dead code 
		/// are called with ADR() 
		/// </summary>
		private string GetProgramImplementationElementInterface(List<string> implList)
		{
			const string stDeclInvoc = "{ieccodeconversion_publish_function}";

			StringBuilder result = new StringBuilder();

			foreach(string elImpl in implList)
			{
				result.AppendLine(stDeclInvoc);
				// Comparing the address with NULL and assigning the result gives each element a
				// reference, which keeps it from being removed as dead code.
				result.AppendLine(string.Format("bDummyBool := ADR(VisuElemBase.{0}) <> VisuElemBase.NULL;", elImpl));   // call the function     
			}

			return(result.ToString());
		}

		/// <summary>
		/// Adds additional program variables that may be generated due to a user interface element, so that 
		/// all elements that would otherwise be dead code are called with ADR() 
		/// </summary>
		private void AddAdditionalPous(
			InstallableVisualElement element,
			StringBuilder sb,
			ref int nCounter,
			bool bGenerateExtension)
		{
			if(element.NeedsAdditionalPous)
			{
				string stAdditionalPous = element.AdditionalPous;

				// Entries are separated by semicolons, and empty entries are skipped, so "A;;B;"
				// gives the two variables A and B.
				if(false == string.IsNullOrEmpty(stAdditionalPous))
				{
					string[] splittedAdditionalPous = stAdditionalPous.Split(
						new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);

					foreach(string additionalPou in splittedAdditionalPous)
					{
						bool bAdd = true;

						// Extension builds skip entries in the VisuElemBase namespace, whatever
						// their letter case, and keep all others.
						if(bGenerateExtension)
						{
							bAdd = !additionalPou.StartsWith("VisuElemBase.", StringComparison.OrdinalIgnoreCase);
						}

						if(bAdd)
						{
							sb.AppendLine(string.Format("\tvar{0} : {1};", nCounter, additionalPou));
							nCounter++;
						}
					}
				}
			}
		}

		/// <summary>
		/// Because user visual elements may use their own interface assemblies, they must be included in project resources. 
		/// </summary>
		private void CollectInterfaceAssembly(
			InstallableVisualElement element,
			Dictionary<string, object> additionalInterfaceAssemblies)
		{
			if(element.NeedsInterfaceAssembly)
			{
				string stInterfaceAssembly = element.InterfaceAssembly;

				if(false == additionalInterfaceAssemblies.ContainsKey(stInterfaceAssembly))
				{
					additionalInterfaceAssemblies.Add(stInterfaceAssembly, null);
				}
			}
		}

		/// <summary>
		/// Because user visual elements may use their own object factory interfaces, they must be included in project resources,
		/// and the correct type reference to their defining interface assemblies has to be provided when generating variables
		/// or casting objects.
		/// </summary>
		private void CollectPublicObjectFactoryInterface(
			InstallableVisualElement element,
			Dictionary<FullyQualifiedInterface, object> additionalPublicObjectFactoryInterfaces)
		{
			if(element.NeedsPublicObjectFactoryInterface)
			{
				string stPublicObjectFactoryInterface = element.PublicObjectFactoryInterface;

				// It is expected that this is either a simple name without any scope operator
				// or a fully qualified name with the file scope operator (because an interface and therefore an interface assembly
				// is in play).

				string stInterface = stPublicObjectFactoryInterface;
				string stFileScope = string.Empty;

				// The last dotted part is the interface name and everything before it is the file
				// scope. For example, "Lib.Sub.IFoo" gives the name IFoo and the scope "Lib.Sub",
				// while a plain name gets an empty scope.
				string[] splittedParts = stPublicObjectFactoryInterface.Split('.');
				if(splittedParts.Length > 1)
				{
					string[] stPartsInScope = new string[splittedParts.Length - 1];
					Array.Copy(splittedParts, stPartsInScope, splittedParts.Length - 1);
					stInterface = splittedParts[splittedParts.Length - 1];
					stFileScope = string.Join(".", stPartsInScope);
				}

				FullyQualifiedInterface fqi = new FullyQualifiedInterface(stInterface, stFileScope);
				if(false == additionalPublicObjectFactoryInterfaces.ContainsKey(fqi))
				{
					additionalPublicObjectFactoryInterfaces.Add(fqi, null);
				}
			}
		}

		/// <summary>
		/// Generate an I/O forwarding variable for the factory interface. 
		/// </summary>
		/// <param name="element">
		/// The installable visual element in question. 
		/// </param>
		/// <param name="sb">
		/// The program body being generated for the POU holding the called instances. 
		/// </param>
		/// <param name="j">
		/// Variable counter being increased with each variable generated. 
		/// </param>
		private void ProcessInputs(
			InstallableVisualElement element,
			StringBuilder sb,
			ref int j)
		{
			if(null != element.AvailableInputs && element.AvailableInputs.Length > 0)
			{
				for(int k = 0; k < element.AvailableInputs.Length; k++)
				{
					if(element.AvailableInputs[k] is IVisualElementInputInformation4)
					{
						IVisualElementInputInformation4 visuElemInputInfo = (IVisualElementInputInformation4)element.AvailableInputs[k];

						// Only inputs of the fourth interface version can carry this attribute.
						// Its value is used directly as the declared type of the variable.
						if(visuElemInputInfo.HasAttribute("ieccodeconversion_usetypeforfactory"))
						{
							string type = visuElemInputInfo.GetAttributeValue("ieccodeconversion_usetypeforfactory");
							sb.AppendLine(string.Format("\tvar{0} : {1};", j, type));
							j++;
						}
					}
				}
			}
		}

		/// <summary>
		/// Loads the necessary libraries of the passed elements. 
		/// </summary>
		private void LoadNecessaryLibraries(
			InstallableVisualElement[] elements,
			int nProjectHandle,
			Guid gdAppl,
			out bool bVisuElemsGE3_5_2_0found)
		{
			bVisuElemsGE3_5_2_0found = false;

			Dictionary<string, object> librariesAlreadyLoaded = new Dictionary<string, object>();
			foreach(InstallableVisualElement element in elements)
			{
				foreach(string library in element.NecessaryLibraries)
				{
					// Each distinct library is loaded only once, and an exact string match counts
					// as the same library.
					if(false == string.IsNullOrEmpty(library) && false == librariesAlreadyLoaded.ContainsKey(library))
					{
						// The version check stops running once a match has been found, so the flag
						// can never be reset to false.
						if(false == bVisuElemsGE3_5_2_0found)
						{
							bVisuElemsGE3_5_2_0found = IsVisuElems_GE_3_5_2_0(library);
						}

						APEnvironment.LibraryLoader.LoadLibrary(library, nProjectHandle, gdAppl, false);
						librariesAlreadyLoaded.Add(library, null);
					}   // if(false == string.IsNullOrEmpty(library) && false == librariesAlreadyLoaded.ContainsKey(library))
				}   // foreach(string library in element.NecessaryLibraries)
			}   // foreach(InstallableVisualElement element in elements)
		}

		/// <summary>
		/// If library "VisuElems, version (System)"? Then parse th version. Return <c>true</c>, if "VisuElems" with version >= 3.5.2.0. 
		/// </summary>
		internal static bool IsVisuElems_GE_3_5_2_0(string stLib)
		{
			bool bVisuElemsGE3_5_2_0 = false;

			// parse library parameters
			char[] charSep = new char[] { ' ' };

			Version vecVisuElems3_5_2_0 = new Version("3.5.2.0");

			string[] splittedParameters = stLib.Split(charSep, StringSplitOptions.RemoveEmptyEntries);

			if((null != splittedParameters) && (3 == splittedParameters.Length))
			{
				if("VisuElems,".Equals(splittedParameters[0]) && "(System)".Equals(splittedParameters[2]))
				{
					// VisuElems, version (System)
					try
					{
						// An unparsable version string throws here, and the swallowed exception
						// leaves the result false.
						Version vecLib = new Version(splittedParameters[1]);
						bVisuElemsGE3_5_2_0 = (vecLib >= vecVisuElems3_5_2_0);
					}
					catch
					{

					}
				}
			}

			return bVisuElemsGE3_5_2_0;
		}   // bool IsVisuElems_GE_3_5_2_0(string stLib)

		/// <summary>
		/// Creates a string enumerating the related installation libraries of the passed elements. 
		/// </summary>
		private string CreateVersionInfo(
			InstallableVisualElement[] elements,
			int nProjectHandle,
			Guid gdAppl)
		{
			StringBuilder sb = new StringBuilder();

			// Elements without an installation library are left out, and the rest are joined one
			// per line with no trailing newline.
			for(int i = 0; i < elements.Length; i++)
			{
				if(false == string.IsNullOrEmpty(elements[i].InstallationLibrary))
				{
					if(sb.Length > 0)
					{
						sb.AppendLine();
					}

					sb.Append(elements[i].InstallationLibrary);
				}
			}

			return sb.ToString();
		}

		/// <summary>
		/// Obtain the output of the included function bodies. 
		/// </summary>
		/// <returns>
		/// String representation of the body of the code to be generated. 
		/// </returns>
		private string GetProgramImplementation(
			Dictionary<string, object> additionalInterfaceAssemblies,
			IConversionService converter,
			Guid gdAppl)
		{
			StringBuilder sb = new StringBuilder();

			sb.AppendLine("VisuElemBase.Visu_Prg();");

			const string stFunctionCall = "{ieccodeconversion_publish_function}";

			sb.AppendLine(stFunctionCall);
			sb.AppendLine("bDummyBool := ADR(VisuElemBase.VisuFctDrawElementErrorState) <> VisuElemBase.NULL;");   // call the function

			sb.AppendLine(stFunctionCall);
			sb.AppendLine("bDummyBool := ADR(VisuElemBase.Visu_FctGetElementTooltipConverted) <> VisuElemBase.NULL;");   // call the function

			sb.AppendLine(stFunctionCall);
			sb.AppendLine("bDummyBool := ADR(VisuElemBase.Visu_FctGetErrorTextConverted) <> VisuElemBase.NULL;");

			sb.AppendLine("Visu_FctDeriveMaximalAdditionalClientDataSizeInAllVisus();");

			// The generated assembly always comes first, followed by the collected extra
			// assemblies in dictionary order.
			string[] interfaceAssemblies = new string[1 + additionalInterfaceAssemblies.Count];
			interfaceAssemblies[0] = String.Format(@"{0}\VisuGenerated.dll", ComponentManager.Singleton.CommonFolder);
			additionalInterfaceAssemblies.Keys.CopyTo(interfaceAssemblies, 1);

			string[] dependentCallList;

			// If the fourth service version is available, the application guid is also passed so
			// that published functions are determined for this application.
			IConversionService4 converter4 = converter as IConversionService4;
			if(null != converter4)
			{
				dependentCallList = converter4.DeterminePublishedFunctions(interfaceAssemblies, gdAppl);
			}
			else
			{
				dependentCallList = converter.DeterminePublishedFunctions(interfaceAssemblies);
			}

			if(null != dependentCallList)
			{
				for(int j = 0; j < dependentCallList.Length; j++)
				{
					sb.AppendLine(stFunctionCall);
					string qualifier = string.Empty;
					// Names are given the VisuElemBase qualifier unless they already carry it,
					// whatever its letter case.
					if(!dependentCallList[j].StartsWith("VisuElemBase.", StringComparison.OrdinalIgnoreCase))
						qualifier = "VisuElemBase.";
					sb.AppendLine(string.Format("bDummyBool := ADR({0}{1}) <> VisuElemBase.NULL;", qualifier, dependentCallList[j]));
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Creates a device object in the IEC project. 
		/// </summary>
		/// <param name="objFact">
		/// The new device object's factory. 
		/// </param>
		/// <returns>
		/// A new device object. 
		/// </returns>
		private IDeviceObject CreateDeviceObject(out IObjectFactory objFact)
		{
			objFact = APEnvironment.CreateDeviceObjectFactory();
			/* device type, device id, device version
			 * 4097 (=0x1001)
			 */
			string[] deviceValues = { 4097.ToString(), "0000 0004", "3.5.17.0", "", "6" };
			IDeviceObject deviceObj = (IDeviceObject)objFact.Create(deviceValues);

			return(deviceObj);
		}

		/// <summary>
		/// Locate or create an IEC application. 
		/// </summary>
		/// <param name="projectHandle">
		/// Handle to the Project all of the objects in the hierarchy are a part of. 
		/// </param>
		/// <param name="deviceGuid">
		/// Guid of the device object forming the root of the object hierarchy. 
		/// </param>
		/// <returns>
		/// Guid of an application object. 
		/// </returns>
		private Guid FindOrCreateApplication(int projectHandle, Guid deviceGuid)
		{
			IMetaObjectStub rootDevice = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, deviceGuid);
			// A freshly created device is expected to have children, including a PLC logic object.
			// Without one, the lookup below throws instead of creating an application.
			Debug.Assert(rootDevice.SubObjectGuids.Length > 0);    // device has no children

			IMetaObjectStub plcLogicStub = null;

			foreach(Guid subObjGuid in rootDevice.SubObjectGuids)
			{
				IMetaObjectStub subObj =
					APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, subObjGuid);
				if(typeof(IPlcLogicObject).IsAssignableFrom(subObj.ObjectType))
				{
					plcLogicStub = subObj;
					break;
				}
			}

			Debug.Assert(null != plcLogicStub, "Device has no PLCLogic child object");

			IMetaObjectStub childStub =
				APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, plcLogicStub.ObjectGuid);

			// An application already under the PLC logic object is reused; otherwise a new
			// application is added beneath that object.
			if(null != childStub)
			{
				foreach(Guid childObjGuid in childStub.SubObjectGuids)
				{
					IMetaObjectStub childObjStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, childObjGuid);
					if(null != childObjStub)
					{
						if(typeof(IApplicationObject).IsAssignableFrom(childObjStub.ObjectType))
						{
							// Found an application
							return(childObjGuid);
						}
					}
				}
			}

			// create a new application
			IApplicationObject newApplObj = APEnvironment.CreateApplicationObject();
			Guid newApplGuid = Guid.NewGuid();
			APEnvironment.ObjectMgr.AddObject(projectHandle, plcLogicStub.ObjectGuid, newApplGuid,
				newApplObj, "Application", -1);

			return(newApplGuid);
		}

		/// <summary>
		/// Find an application in the hierarchy. 
		/// </summary>
		/// <param name="nProjectHandle">
		/// Handle to the Project containing the objects in question. 
		/// </param>
		/// <param name="gdSearch">
		/// Guid of the object to be searched. 
		/// <para>
		/// The method recourses into all child objects of the passed object. 
		/// </para>
		/// </param>
		/// <returns>
		/// The guid of an application object. 
		/// <para>
		/// <see cref="Guid.Empty"/>, if no application is found. 
		/// </para>
		/// </returns>
		private Guid FindApplicationGuid(int nProjectHandle, Guid gdSearch)
		{
			Guid resultGuid = Guid.Empty;

			IMetaObjectStub msSearch = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdSearch);
			if(typeof(IApplicationObject).IsAssignableFrom(msSearch.ObjectType))
			{
				resultGuid = msSearch.ObjectGuid;
			}
			else if(null != msSearch.SubObjectGuids)
			{
				// The search is depth first and stops at the first application found; the result
				// stays empty if none is found.
				for(int i = 0; i < msSearch.SubObjectGuids.Length && Guid.Empty == resultGuid; i++)
				{
					resultGuid = FindApplicationGuid(nProjectHandle, msSearch.SubObjectGuids[i]);
				}
			}

			return(resultGuid);
		}

		/// <summary>
		/// Create a new POU, which will hold the main converted code. 
		/// </summary>
		/// <param name="hNewProject">
		/// Handle to the new project. 
		/// </param>
		/// <param name="gdParent">
		/// Guid of the POU&#39;s parent object, i.e. the application. 
		/// </param>
		/// <param name="stPou">
		/// Name of the POU to be created. 
		/// </param>
		/// <param name="stPouItf">
		/// Resultant POU&#39;s interface definition. 
		/// </param>
		/// <param name="stPouBody">
		/// Resultant POU&#39;s body, i.e. code. 
		/// </param>
		/// <returns>
		/// Guid of the newly created POU. 
		/// </returns>
		private Guid CreatePou(
			int hNewProject,
			Guid gdParent,
			string stPou,
			string stPouItf,
			string stPouBody)
		{
			IPOUObject pouObject = APEnvironment.CreatePOUObject();

			// Every POU consists of an interface definition and an implementation.
			ISTImplementationObject impleObj = APEnvironment.CreateSTImplementationObject();
			// The implementation object has to be attached before its text is set, and the
			// interface is expected to be a text based declaration object.
			pouObject.Implementation = impleObj;

			impleObj.TextDocument.Text = stPouBody;
			((ITextVarDeclObject)pouObject.Interface).TextDocument.Text = stPouItf;

			return(APEnvironment.ObjectMgr.AddObject(
				hNewProject,
				gdParent,
				Guid.NewGuid(),
				pouObject,
				stPou,
				-1));
		}

		/// <summary>
		/// Retrieves an &quot;accumulated&quot; error message and determines the 
		/// most important severity. 
		/// </summary>
		/// <returns>
		/// <list type="bullet">
		/// <item>
		/// Aggregated error message text regarding all <see cref="Severity.Error"/> and 
		/// <see cref="Severity.Fatal"/> messages that occurred. 
		/// </item>
		/// <item>
		/// Aggregated warning message text regarding all <see cref="Severity.Warning"/> messages 
		/// that occurred. 
		/// </item>
		/// <item>
		/// An empty string otherwise. 
		/// </item>
		/// </list>
		/// 
		/// </returns>
		private string RetrieveMessages(List<IConverterMessage> messages, out Severity mostImportantSeverity)
		{
			StringBuilder sbMessages = new StringBuilder();
			mostImportantSeverity = Severity.Info;

			if(null != messages)
			{
				sbMessages.Append(Environment.NewLine);
				sbMessages.Append(Environment.NewLine);

				// Up to ten messages are all listed in their original order; beyond ten, errors
				// are listed first, then the list is topped up with non-error messages so that at
				// most ten bullets appear in total.
				if(messages.Count <= 10)
				{
					for(int i = 0; i < messages.Count; i++)
					{
						// Severity values compare as smaller for more important levels, so the
						// running minimum tracks the most important severity seen so far.
						if(messages[i].Severity < mostImportantSeverity)
							mostImportantSeverity = messages[i].Severity;

						sbMessages.Append("• ");
						sbMessages.Append(messages[i].Text);
						sbMessages.Append(Environment.NewLine);
					}
				}
				else
				{
					// try find error messages
					int cntMessages = 0;
					for(int i = 0; i < messages.Count; i++)
					{
						if(messages[i].Severity < mostImportantSeverity)
							mostImportantSeverity = messages[i].Severity;

						if(Severity.Error == messages[i].Severity && cntMessages < 10)
						{
							sbMessages.Append("• ");
							sbMessages.Append(messages[i].Text);
							sbMessages.Append(Environment.NewLine);
							cntMessages++;
						}
					}

					// supplement as much as possible
					if(cntMessages < 10)
					{
						// This second pass re-evaluates severities, which has no effect on the
						// result, and only appends messages that are not errors; the shared
						// counter keeps the combined total at ten.
						for(int i = 0; i < messages.Count; i++)
						{
							if(messages[i].Severity < mostImportantSeverity)
								mostImportantSeverity = messages[i].Severity;

							if(Severity.Error != messages[i].Severity && cntMessages < 10)
							{
								sbMessages.Append("• ");
								sbMessages.Append(messages[i].Text);
								sbMessages.Append(Environment.NewLine);
								cntMessages++;
							}
						}
					}
				}

				// Anything less important than a warning yields an empty string, so messages at
				// info level alone are never reported to the user.
				if(mostImportantSeverity > Severity.Warning)
					return(string.Empty);

				// The ellipsis marks that more than ten messages existed, even when fewer than ten
				// bullets were actually listed.
				if(messages.Count > 10)
				{
					sbMessages.Append("<...>");
					sbMessages.Append(Environment.NewLine);
				}

				// The heading is inserted at position zero after the list has been built, so it
				// appears ahead of the two leading line breaks.
				if(Severity.Error == mostImportantSeverity || Severity.Fatal == mostImportantSeverity)
					sbMessages.Insert(0, Strings.Conversion_Error);
				else if(Severity.Warning == mostImportantSeverity)
					sbMessages.Insert(0, Strings.Conversion_Warning);

				return(sbMessages.ToString());
			}

			return(string.Empty);
		}

		/// <summary>
		/// Shows accumulated conversion messages ordered by their severity. 
		/// </summary>
		/// <param name="messages"> Message stack from the converter. </param>
		private void ShowMessages(List<IConverterMessage> messages)
		{
			Severity mostImportantSeverity = Severity.Info;

			string stErrorMessages = RetrieveMessages(messages, out mostImportantSeverity);

			if(false == string.IsNullOrEmpty(stErrorMessages))
			{
				if(Severity.Error == mostImportantSeverity || Severity.Fatal == mostImportantSeverity)
					APEnvironment.MessageService.Error(stErrorMessages, "VisualElemRepository_Conversion_Errors");
				else if(Severity.Warning == mostImportantSeverity)
					APEnvironment.MessageService.Warning(stErrorMessages, "VisualElemRepository_Conversion_Warnings");
			}
		}

	}   // internal sealed class ConversionApplicationGenerator
}
