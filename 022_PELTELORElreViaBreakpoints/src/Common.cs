using System;
using System.Linq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.OnlineUI;

namespace PELTELOR.ElreVia.Breakpoints
{
   internal static class Common
   {
    #pragma warning disable CA1062
    // Functions for this plugin are only relevant with an existing active online application.
    // The checks for null are removed for readability. These functions also throw on wrong usage anyway.
    public static System.Guid ActiveApplicationGuid => APEnvironment.Engine.Projects.PrimaryProject?.ActiveApplication ?? Guid.Empty;
    #pragma warning restore CA1062

      /// <summary>
      /// An application counts as hidden by its type or by any registered hidden-object adorner.
      /// </summary>
      private static bool IsHidden(IMetaObjectStub mos)
      {
         return typeof(IHiddenObject).IsAssignableFrom(mos.ObjectType) ||
                 APEnvironment.HiddenObjectAdorners.Any(hoa => hoa.ShouldBeHidden(mos));
      }

      /// <summary>
      /// Returns the visible application guids under the device, or an empty array for a null
      /// device.
      /// </summary>
      public static Guid[] GetAllApplications(IMetaObjectStub mosDevice)
      {
         if (mosDevice != null)
         {
            return APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(
               mosDevice.ProjectHandle, typeof(IApplicationObject), mosDevice.ObjectGuid)
               .Where(appMos => !IsHidden(appMos))
               .Select(appMos => appMos.ObjectGuid)
               .ToArray();
         }
         else
         {
            return Array.Empty<Guid>();
         }
      }

      /// <summary>
      /// Opens an editor at nPosition with the instance path preselected. An object guid that does
      /// not exist is ignored. The preselection is always ended, even when opening throws.
      /// </summary>
      public static void OpenOnlineEditorView(int nProjectHandle, Guid objectGuid, long nPosition, string stInstancePath)
      {
         try
         {
            OpenOnlineEditorViewUnsafe(nProjectHandle, objectGuid, nPosition, stInstancePath);
         }
         catch (InvalidObjectGuidException)
         {
         }
         finally
         {
            APEnvironment.OnlineUIMgr.EndPreselectOnlineState();
         }
      }

      /// <summary>
      /// The preselected online state must be set before OpenEditorView so that the new view opens
      /// online with that instance path.
      /// </summary>
      private static void OpenOnlineEditorViewUnsafe(int nProjectHandle, Guid objectGuid, long nPosition, string stInstancePath)
      {
         IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
         System.Diagnostics.Debug.Assert(mos != null);
         Guid guidFactory = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(
            mos.ObjectType, mos.EmbeddedObjectTypes);
         OnlineState onlineState = new OnlineState
               {
                  OnlineApplication = Common.ActiveApplicationGuid,
                  InstancePath = stInstancePath
               };
         APEnvironment.OnlineUIMgr.BeginPreselectOnlineState(onlineState);
         Core.Views.IEditorView existingEditorView = APEnvironment.Engine.Frame.OpenEditorView(mos, guidFactory, null);
         // A compiled library has no source to open, so the object is looked up again in the
         // matching source library project, which may be loaded on demand.
         if (existingEditorView == null)
         {
            IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(nProjectHandle);
            if (project != null && project.HasAttribute(ProjectAttributes.CompiledLibrary) && APEnvironment.BPMgr != null)
            {
               int nSourceLibraryHandle = ReloadedSourceLibrariesManager.Singleton.GetSourceLibraryProjectHandleOrAskForLoad(project);
               // A negative handle means no source library is available; the user then gets the
               // no-source warning below.
               if (nSourceLibraryHandle >= 0)
               {
                  try
                  {
                     mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nSourceLibraryHandle, objectGuid);
                     System.Diagnostics.Debug.Assert(mos != null);
                     guidFactory = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(mos.ObjectType, mos.EmbeddedObjectTypes);
                     existingEditorView = APEnvironment.Engine.Frame.OpenEditorView(mos, guidFactory, null);
                  }
                  catch { }
               }
            }
         }
         if (existingEditorView == null)
         {
            APEnvironment.MessageService.Warning(Strings.NoSourceCodeAvailable, "NoSourceCodeAvailable");
         }
         else
         {
            if (existingEditorView is IHasModifiableBreakpoints modBP)
            {
               // Selection length 0 places the caret without selecting text.
               modBP.SelectPositionForBreakpoint(nPosition, 0);
            }
            else
               existingEditorView.Select(nPosition, 0);
         }
      }

      /// <summary>
      ///  Returns a project with a given id
      /// </summary>
      /// <param name="stLibraryId">Library Id</param>
      /// <returns>The project or null</returns>
      public static IProject GetProjectByLibraryId(string stLibraryId)
      {
         foreach(var project in APEnvironment.Engine.Projects.Projects)
         {
            // Library ids are compared case-insensitively.
            if (string.Equals(project.Id, stLibraryId, StringComparison.InvariantCultureIgnoreCase))
            {
               return project;
            }
         }
         return null;
      }

      /// <summary>
      /// Convert string to int like CDT does, when clicking on insert.
      /// In the breakpoint property editor, clicking on insert for a breakpoint 
      /// {HitCountCondition: Equal, HitCount: x}
      /// a new breakpoint with the same hit count is inserted because the propertychom does the conversion.
      /// The conversion is copy&pasted from CDT (Main project PropertiesEditors\Objects\Breakpoints.cs)
      /// </summary>
      /// <param name="value">string to parse</param>
      /// <param name="result">result of the parsing</param>
      /// <returns>true, if parsing was successful</returns>
      internal static bool ConvertToUInt(string value, out ulong result)
      {
         // copy & pasted from CDT
         string hack = value.Trim();
         System.Globalization.NumberStyles style = System.Globalization.NumberStyles.Integer;
         // The prefixes are checked on the untrimmed value, so a leading space disables hex
         // detection; "0x1F" and "16#1F" both parse to 31.
         if (value.StartsWith("0x"))
         {
            hack = value.Substring(2);
            style = System.Globalization.NumberStyles.HexNumber;
         }
         else if (value.StartsWith("16#"))
         {
            style = System.Globalization.NumberStyles.HexNumber;
            hack = value.Substring(3);
         }
         return ulong.TryParse(hack, style, null, out result);
      }
   }
}
