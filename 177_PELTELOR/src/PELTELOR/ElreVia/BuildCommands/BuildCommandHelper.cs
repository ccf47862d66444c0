/*
 * Static helpers behind the build commands. Build, Clean, CleanAll and GenerateCode pass their
 * work to APEnvironment's language model manager, and GenerateHexFile and GenerateDisassemblyFile
 * write compiled output to files. Outcomes are reported through AddMessage into a message category
 * found by its GUID. Before Build or GenerateCode compiles, CompleteLanguageModel finishes loading
 * every needed project and then saves all open editors, so the compile sees current edits. The
 * remaining members read project state for the commands: the active application's names, library
 * project properties, and a device's target settings, found by walking up the object tree from an
 * application.
 */
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Device;

using System;
using System.Collections;
using System.IO;
using System.Diagnostics;

using Int = System.Int32;
using Str = System.String;

namespace PELTELOR.ElreVia.BuildCommands
{
	/// <summary>
	/// Summary description for BuildCommandHelper.
	/// </summary>
	internal abstract class BuildCommandHelper
	{
		/// <summary>
		/// Factory GUID whose views ActivateMessageView searches; the first view found becomes the
		/// active view.
		/// </summary>
		private static readonly Guid GUID_MESSAGEVIEWFACTORY       = new Guid("{0EABD42C-7E07-400b-A13F-644ED86551BC}");
		/// <summary>
		/// Object GUID read from a project to get its library version, default namespace and
		/// placeholder properties.
		/// </summary>
		private static readonly Guid GUID_PROJECTINFOOBJECT	      = new Guid("{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}");
		/// <summary>
		/// Category that AddMessage matches by TypeGuid; GenerateHexFile sends all its success and
		/// error messages here.
		/// </summary>
		public static readonly Guid  GUID_BUILDMESSAGECATEGORY    = new Guid("{97F48D64-A2A3-4856-B640-75C046E37EA9}");

		#region Build one Application
		/// <summary>
		/// Brings the message view forward, then pushes pending editor changes into the language
		/// model before compiling, so the returned compile result covers unsaved edits.
		/// </summary>
		public static bool Build(Guid guidApplication)
		{
			ActivateMessageView();
			CompleteLanguageModel();

			// build

			return APEnvironment.LanguageModelMgr.Compile(guidApplication);
		}

		public static void ForceRebuildAll(Guid guidApplication)
		{
			APEnvironment.LanguageModelMgr.ForceRebuildAll(guidApplication);
		}

		/// <summary>
		/// Marks the application for a full rebuild, drops its download context, lets every cleanup
		/// provider discard its own data, then reclaims the memory that was freed.
		/// </summary>
		public static void Clean(Guid guidApplication)
		{
			APEnvironment.LanguageModelMgr.ForceRebuildAll(guidApplication);
			APEnvironment.LanguageModelMgr.ClearDownloadContext(guidApplication);

			foreach(IBuildCleanupProvider provider in APEnvironment.CreateBuildCleanupProviders())
			{
				provider.Clean(guidApplication);
			}

			GcCollectAndCompact();
		}
		#endregion

		#region Build whole workspace
		/// <summary>
		/// The order matters: the language model is cleared and editors are saved before providers
		/// clean up, and memory is collected before each project's language model is rebuilt.
		/// </summary>
		public static void CleanAll() 
		{
			APEnvironment.LanguageModelMgr.ClearAll();
			// save all open editors
			APEnvironment.Engine.EditorManager.SaveAllEditors(true);

			// cleanup all application object data (e.g. download information, online changes data)
			foreach(IBuildCleanupProvider provider in APEnvironment.CreateBuildCleanupProviders())
			{
				provider.CleanAll();
			}

			GcCollectAndCompact();

			foreach( IProject project in APEnvironment.Engine.Projects.Projects )
			{
				try
				{
					// The finally block pairs every BeginCleanAll with an EndCleanAll, even when
					// UpdateLanguageModel throws.
					APEnvironment.Engine.BeginCleanAll();
					APEnvironment.Engine.UpdateLanguageModel(project.Handle);
				}
				finally
				{
					APEnvironment.Engine.EndCleanAll();
				}
			}

			if( APEnvironment.Engine.Projects.PrimaryProject != null )
				APEnvironment.Engine.Projects.PrimaryProject.SetDirty();
		}

		/// <summary>
		/// Asks for a one-time large object heap compaction, then forces a full collection. With
		/// CompactOnce set, that next full blocking collection also compacts the large object heap.
		/// </summary>
		private static void GcCollectAndCompact()
		{
			// The setting is made through reflection, and the empty catch lets GC.Collect still
			// run if the property or the enum type cannot be found, for example when GetProperty
			// returns null.
			try
			{
				typeof(System.Runtime.GCSettings).GetProperty("LargeObjectHeapCompactionMode").SetValue(null, GetEnumValueByReflection("System.Runtime.GCLargeObjectHeapCompactionMode", "CompactOnce"), null);
			}
			catch{}

			System.GC.Collect();
		}
		/// <summary>
		/// Type.GetType returns null for an unknown type name, and Enum.Parse then throws;
		/// GcCollectAndCompact catches that.
		/// </summary>
		internal static  object GetEnumValueByReflection(string enumName, string enumConst)
		{
			return Enum.Parse(Type.GetType(enumName), enumConst);
		}
		#endregion

		#region Generate Code
		/// <summary>
		/// Unlike Build, this does not activate the message view; it only flushes editors before
		/// generating code.
		/// </summary>
		public static bool GenerateCode(Guid guidApplication, bool bOnlineChange, bool bKeepCompileInfo)
		{
			CompleteLanguageModel();
			return APEnvironment.LanguageModelMgr.GenerateCode(guidApplication, bOnlineChange, bKeepCompileInfo);
		}
		#endregion

		#region Add Message to BuildMessage-Category
		/// <summary>
		/// Searches the categories one by one and adds the message to the first one whose TypeGuid
		/// matches. If no category matches, or Categories is null, the message is silently dropped.
		/// </summary>
		public static void AddMessage(Guid guidCategorie, BuildMessage bm)
		{
			if( APEnvironment.MessageStorage.Categories != null )
			{
				foreach( IMessageCategory mc in APEnvironment.MessageStorage.Categories )
				{
					if( TypeGuidAttribute.FromObject(mc).Guid == guidCategorie )
					{
						APEnvironment.MessageStorage.AddMessage( mc, bm );
						break;
					}
				}
			}
		}
		#endregion

		#region Hex file
		/// <summary>
		/// Generates code without online change and without keeping compile information, then
		/// writes a hex file next to the primary project. Each failure posts the same
		/// HexFileNotGenerated error and returns; success posts the file path.
		/// </summary>
		public static void GenerateHexFile(Guid guidApplication)
		{
			string stMessage = string.Empty;

			if(!GenerateCode(guidApplication, false, false))
			{
				stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "HexFileNotGenerated");
				AddMessage(GUID_BUILDMESSAGECATEGORY, new BuildMessage(stMessage, Severity.Error));
				return;
			}

			IDownloadInfo dli = APEnvironment.LanguageModelMgr.GetDownloadInfo(guidApplication, false, false);
			ICompileContext comcon = APEnvironment.LanguageModelMgr.GetCompileContext(guidApplication);
			if (dli == null || comcon == null)
			{
				stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "HexFileNotGenerated");
				AddMessage(GUID_BUILDMESSAGECATEGORY, new BuildMessage(stMessage, Severity.Error));
				return;
			}

			string stHexFile = string.Empty;
			try
			{
				// Replaces the project file's extension, so "Plant.project" becomes "Plant.hex".
				stHexFile = Path.ChangeExtension(APEnvironment.Engine.Projects.PrimaryProject.Path, "hex");
				using(AuthFileStream authFileStream = AuthFile.OpenWrite(stHexFile))
				{
					StreamWriter stw = new StreamWriter(authFileStream);
					HexFile hexFile = new HexFile(dli, comcon, guidApplication, stw);
					// A failed dump still flushes and closes the writer before reporting the
					// error.
					if(!hexFile.Dump())
					{
						stw.Flush();
						stw.Close();
						stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "HexFileNotGenerated");
						AddMessage(GUID_BUILDMESSAGECATEGORY, new BuildMessage(stMessage, Severity.Error));
						return;
					}
					stw.Flush();
					stw.Close();
				}
			}
			catch
			{
				// Any exception ends up here, including a missing primary project or a failure to
				// open or write the file.
				stMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "HexFileNotGenerated");
				AddMessage(GUID_BUILDMESSAGECATEGORY, new BuildMessage(stMessage, Severity.Error));
				return;
			}

			stMessage = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "HexFileGenerated"), stHexFile);
			AddMessage(GUID_BUILDMESSAGECATEGORY, new BuildMessage(stMessage, Severity.Information));
		}
		#endregion

		#region Disassemply file
		/// <summary>
		/// Returns false on any exception and posts no message; reporting the failure is left to
		/// the caller.
		/// </summary>
		public static bool GenerateDisassemblyFile(string stFileName, ICompileContext13 comcon)
		{
			try
			{
				using(AuthFileStream authFileStream = AuthFile.OpenWrite(stFileName))
				{
					StreamWriter stw = new StreamWriter(authFileStream);
					DisassemblyFile dasf = new DisassemblyFile(comcon);
					dasf.Dump(stw);
					stw.Flush();
					stw.Close();
				}
			}
			catch{return false;}

			return true;
		}
		#endregion

		/// <summary>
		/// Guid.Empty means that there is no primary project or that the lookup threw. The name
		/// properties below treat it as "no active application".
		/// </summary>
		public static Guid ActiveApplicationGuid
		{
			get
			{
				try
				{
					IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
					return primaryProject == null ? Guid.Empty : primaryProject.ActiveApplication;
				}
				catch
				{
					return Guid.Empty;
				}
			}
		}

		/// <summary>
		/// The extension comparison ignores case, so "Util.LIBRARY" counts as a library.
		/// </summary>
		public static bool PrimaryProjectIsLibrary
		{
			get
			{
				IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
				return primaryProject != null && string.Equals(Path.GetExtension(primaryProject.Path), ".library", StringComparison.OrdinalIgnoreCase);
			}
		}

		public static ICompileContext GetReferenceContext(Guid guidApplication)
		{
			return APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(guidApplication);
		}

		public static ICompileContext GetCompileContext(Guid guidApplication)
		{
			return APEnvironment.LanguageModelMgr.GetCompileContext(guidApplication);
		}

		public static Str NoActiveApplication
		{
			get{return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "None");}
		}

		/// <summary>
		/// Returns the full name of the active application's parent object. It returns an empty
		/// string when there is no project, no active application, no stub or parent, or when the
		/// lookup fails.
		/// </summary>
		public static Str ActiveResourceName
		{
			get
			{
				try
				{
					Guid ActiveApplicationGuid = BuildCommandHelper.ActiveApplicationGuid;
					IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
					if( primaryProject != null )
					{
						if( ActiveApplicationGuid != Guid.Empty )
						{
							IMetaObjectStub application = APEnvironment.ObjectMgr.GetMetaObjectStub( primaryProject.Handle, ActiveApplicationGuid );
							if( application != null && application.ParentObjectGuid != Guid.Empty )
							{
								return APEnvironment.ObjectMgr.GetFullName( primaryProject.Handle, application.ParentObjectGuid );
							}
							return string.Empty;
						}
						return string.Empty;
					}
					return string.Empty;
				}
				catch
				{
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// Returns the stub's short Name, where ActiveApplicationName below returns the full name.
		/// A null stub throws here and is caught, which gives the localized "None" text.
		/// </summary>
		public static Str ApplicationName
		{
			get
			{
				try
				{
					IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
					if( primaryProject != null )
					{
						Guid ActiveApplicationGuid = BuildCommandHelper.ActiveApplicationGuid;
						if( ActiveApplicationGuid != Guid.Empty )
						{
							return APEnvironment.ObjectMgr.GetMetaObjectStub( primaryProject.Handle, ActiveApplicationGuid ).Name;			
						}
					}
					return NoActiveApplication;
				}
				catch
				{
					return NoActiveApplication;
				}
			}
		}

		public static Str ActiveApplicationName
		{
			get
			{
				try
				{
					IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
					if( primaryProject != null )
					{
						Guid ActiveApplicationGuid = BuildCommandHelper.ActiveApplicationGuid;
						if( ActiveApplicationGuid != Guid.Empty )
						{
							return APEnvironment.ObjectMgr.GetFullName( primaryProject.Handle, ActiveApplicationGuid );
						}
					}
					return NoActiveApplication;
				}
				catch
				{
					return NoActiveApplication;
				}
			}
		}

		/// <summary>
		/// flush attached documents and ensure that we have correct project, object info
		/// </summary>
		internal static void CompleteLanguageModel()
		{
			// Loading is finished before editors are saved, so that the saves reach a complete
			// language model; with no primary project, nothing happens.
			if (APEnvironment.Engine.Projects.PrimaryProject != null)
			{
				// make sure primary project  and all projects with LM are up-to-date
				EnsureAllProjectsFinishedLoading();

				// make sure all changes are transferred to language model
				foreach(IEditor editor in APEnvironment.Engine.EditorManager.GetEditors())
				{
					editor.Save(true);  
				}
			}
		}

		/// <summary>
		/// Does nothing when there is no frame or when the factory has no views.
		/// </summary>
		private static void ActivateMessageView()
		{
			if (APEnvironment.Engine.Frame != null)
			{
				IView[] views = APEnvironment.Engine.Frame.GetViews(GUID_MESSAGEVIEWFACTORY);
				Debug.Assert(views != null);
				if (views.Length > 0)
				{
					APEnvironment.Engine.Frame.ActiveView = views[0];
				}
			}
		}

		/// <summary>
		/// Returns null when the project info object cannot be read or when Version is not an
		/// IVersion. The namespace and placeholder getters below return "" instead.
		/// </summary>
		internal static string GetLibraryVersion(int nProjectHandle)
		{
			IProjectInfoObject projectInfo = null;
			try
			{
				IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, GUID_PROJECTINFOOBJECT);
				Debug.Assert(metaObject != null);
				projectInfo = (IProjectInfoObject)metaObject.Object;
				Debug.Assert(projectInfo != null);
			}
			catch
			{
				return null;
			}
			IVersion version = projectInfo.GetValue(PROPERTY_VERSION) as IVersion;
			if (version == null)
			{
				return null;
			}
			return version.ToString();
		}

		internal static string GetLibraryNamespace(int nProjectHandle)
		{
			IProjectInfoObject projectInfo = null;
			try
			{
				IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, GUID_PROJECTINFOOBJECT);
				Debug.Assert(metaObject != null);
				projectInfo = (IProjectInfoObject)metaObject.Object;
				Debug.Assert(projectInfo != null);
			}
			catch
			{
				return "";
			}
			// The ?? turns a missing property into an empty string.
			return (string)(projectInfo.GetValue(PROPERTY_DEFAULTNAMESPACE))??"";
		}

		internal static string GetLibraryPlaceholder(int nProjectHandle)
		{
			IProjectInfoObject projectInfo = null;
			try
			{
				IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, GUID_PROJECTINFOOBJECT);
				Debug.Assert(metaObject != null);
				projectInfo = (IProjectInfoObject)metaObject.Object;
				Debug.Assert(projectInfo != null);
			}
			catch
			{
				return "";
			}
			return (string)(projectInfo.GetValue(PROPERTY_PLACEHOLDER))??"";
		}

		private const string PROPERTY_VERSION          = "Version";
		private const string PROPERTY_DEFAULTNAMESPACE = "DefaultNamespace";
		private const string PROPERTY_PLACEHOLDER	   = "Placeholder";
		
		/// <summary>
		/// Finds the device above the application, looks up its target settings by device
		/// identification, and reads the flag. Returns false when there is no primary project or no
		/// device.
		/// </summary>
		internal static bool PritatroByteOrder(Guid guidApplication)
		{
			//-----------------------------
			// get device object for given application
			//-----------------------------
			IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
			if( primaryProject == null ) return false;
			IDeviceObject dev = FindDeviceObject( primaryProject.Handle, guidApplication );
			if( dev == null ) return false;

			//-----------------------------
			// get  target settings 
			//-----------------------------
			IDeviceIdentification ident = dev.DeviceIdentification;
			ITargetSettings ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById( ident );

			//-----------------------------
			// return PritatroByteOrder value
			//-----------------------------
			return LocalTargetSettings.PritatroByteOrder.GetBoolValue(ts);
		}

		/// <summary>
		/// Walks up the parent chain from the application until an object is an IDeviceObject. For
		/// example, with application → folder → device, it reads the folder, then the device, and
		/// returns the device. It returns null if the stub is missing, a parent cannot be read, or
		/// an empty parent GUID marks the top of the tree.
		/// </summary>
		internal static IDeviceObject FindDeviceObject(int nProjectHandle, Guid guid)
		{
			IMetaObjectStub msoApplication = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
			if (msoApplication != null)
			{
				Guid guidNext = msoApplication.ParentObjectGuid;
				while (guidNext != Guid.Empty)
				{
					IMetaObject parentMeta = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidNext);
					if (parentMeta == null)
						return null;
					if (parentMeta.Object is IDeviceObject)
						return parentMeta.Object as IDeviceObject;
					else
						guidNext = parentMeta.ParentObjectGuid;
				}
			}
			return null;
		}

		/// <summary>
		/// Same device lookup as PritatroByteOrder, but returns the whole target settings, or null.
		/// </summary>
		internal static ITargetSettings TargetSettings(Guid guid)
		{
			//-----------------------------
			// get device object for given application
			//-----------------------------
			IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
			if( primaryProject == null ) return null;
			IDeviceObject dev = FindDeviceObject( primaryProject.Handle, guid );
			if( dev == null ) return null;

			IDeviceIdentification ident = dev.DeviceIdentification;
			return APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById( ident );
		}

		/// <summary>
		/// Works through a list that maps project handles to finished flags. Each pass picks one
		/// unfinished project, finishes loading it, and adds every project that provides a language
		/// model and has not been seen yet. For example, with primary 1, language-model project 2
		/// and plain project 3: pass one finishes 1 and adds 2, pass two finishes 2, and pass three
		/// finds nothing and exits, so project 3 is never finished.
		/// </summary>
		internal static void EnsureAllProjectsFinishedLoading()
		{
			IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
			if( primaryProject == null ) return;

			Hashtable			htStateProjectHandleToLoaded = new Hashtable();

			htStateProjectHandleToLoaded[primaryProject.Handle] = false;

			while( true )
			{
				//-----------------------------
				// find next project whose state is unfinished
				//-----------------------------
				int nNextUnfinishedProjectHandle = -1;
				// Hashtable order is unspecified, so which unfinished project is picked is
				// arbitrary; the loop still runs until none remain.
				foreach( DictionaryEntry de in htStateProjectHandleToLoaded )
				{
					if( (bool)de.Value == false )
					{
						nNextUnfinishedProjectHandle = (int)de.Key;
						break;
					}
				}

				//-----------------------------
				// all projects are finished -> leave
				//-----------------------------
				if( nNextUnfinishedProjectHandle < 0 ) break;

				IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(nNextUnfinishedProjectHandle);
				Debug.Assert( project != null );

				//-----------------------------
				// update state of project
				//-----------------------------
				APEnvironment.ObjectMgr.FinishLoadProject(project.Handle);
				// Keys are never removed and only unseen handles are added, so each project is
				// finished at most once and the loop ends.
				htStateProjectHandleToLoaded[project.Handle] = true;

				//-----------------------------
				// any referenced project with language model mightt not be finished yet
				// this must be considered to avoid building with incompleteinformation
				//-----------------------------
				foreach ( IProject refProject in APEnvironment.Engine.Projects.Projects )
				{
					if ( 
						refProject.HasAttribute(ProjectAttributes.ProvidesLanguageModel) && 
						!htStateProjectHandleToLoaded.ContainsKey(refProject.Handle)
					)
					{
						htStateProjectHandleToLoaded[refProject.Handle] = false;
					}
				}
			}
		}
	}
}
