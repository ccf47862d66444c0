/*
 * Keeps two project-wide options about text list cleanup under a fixed sub key of the project
 * option root. SaveOptions writes the whole project option root into the workspace object of the
 * primary project and commits it. Callers reach the getters and setters through the lazily created
 * single instance. When nothing is stored, the getters fall back to fixed defaults.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.WorkspaceObject;
using PELTELOR.ElreVia.Core;
using ELREVIA.AuthZipArchive;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common
{
    /// <summary>
    /// Some options are project related while others (<see cref="LocalOptions"/>)
    /// are project independent. Each option has to be accessible in various assemblies.
    /// This class encapsulates access to project related options.
    /// </summary>
    internal sealed class ProjectOptions
    {
        #region Constants and static fields

        /// <summary>
        /// Name of the sub key of the project root that holds these options.
        /// </summary>
        private const String SUB_KEY = "{03DC5B20-4217-4AD9-8A72-9DB02305FD06}";

        /// <summary>
        /// Identifies the workspace object that SaveOptions fetches from the primary project.
        /// </summary>
        private static readonly Guid GUID_WORKSPACEOBJECT =
                new Guid("{6470A90F-B7CB-43ac-9AE5-94B2338B4573}");

        private static readonly String SUPPRESS_TEXTLIST_CLEANUP_MESSAGE = "SuppressTextlistCleanupMessage";

        private static readonly String DO_TEXTLIST_CLEANUP = "DoTextlistCleanup";

        #endregion

        #region Singleton pattern

        private static ProjectOptions _instance = null;

        private ProjectOptions()
        {
            // Empty
        }

        internal static ProjectOptions Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ProjectOptions();
                }

                return _instance;
            }
        }

        #endregion

        #region Methods for setting and getting specific options

        /// <summary>
        /// Save the whole option storage for its use after reloading the project.
        /// </summary>
        internal static void SaveOptions()
        {
            IMetaObject metaObject = null;

            try
            {
                // Always the primary project, whichever project the calling editor belongs to.
                Int32 primaryProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                metaObject = APEnvironment.ObjectMgr.GetObjectToModify(primaryProjectHandle, GUID_WORKSPACEOBJECT);

                // Receives the serialized project option root; its bytes become the workspace
                // object's OptionData.
                ChunkedMemoryStream compressedStream = new ChunkedMemoryStream();
                APEnvironment.OptionStorage.Save(OptionRoot.Project, compressedStream);
                compressedStream.Close();

                IWorkspaceObject workspaceObj = metaObject.Object as IWorkspaceObject;
                System.Diagnostics.Debug.Assert(workspaceObj != null);
                workspaceObj.OptionData = compressedStream.ToArray();

                // Commits the change; null is passed where an editor controller passes itself to
                // SetObject.
                APEnvironment.ObjectMgr.SetObject(metaObject, true, null);
            }
            catch
            {
                // On any failure, an object already taken for modification is handed back with
                // commit false so it is not left open; the exception is not rethrown, so the
                // caller gets no sign of failure.
                if (metaObject != null && metaObject.IsToModify)
                {
                    APEnvironment.ObjectMgr.SetObject(metaObject, false, null);
                }
            }
        }

        internal Boolean SuppressTextlistCleanupMessage
        {
            get
            {
                // False when nothing is stored, so the message is shown until someone stores true.
                Boolean suppress = false;

                if (OptionKey.HasValue(SUPPRESS_TEXTLIST_CLEANUP_MESSAGE, typeof(Boolean)))
                {
                    suppress = (Boolean) (OptionKey[SUPPRESS_TEXTLIST_CLEANUP_MESSAGE]);
                }

                return suppress;
            }
            set
            {
                OptionKey[SUPPRESS_TEXTLIST_CLEANUP_MESSAGE] = value;
            }
        }

        internal PromptResult DoTextlistCleanup
        {
            get
            {
                // Ambiguous is the default when no choice is stored. The choice is kept as an int
                // and cast back, so setting PromptResult.Yes stores its int value and the getter
                // returns Yes again.
                int doCleanup = (int) PromptResult.Ambiguous;

                if (OptionKey.HasValue(DO_TEXTLIST_CLEANUP, typeof(int)))
                {
                    doCleanup = (int) (OptionKey[DO_TEXTLIST_CLEANUP]);
                }

                return (PromptResult) doCleanup;
            }
            set
            {
                OptionKey[DO_TEXTLIST_CLEANUP] = (int) value;
            }
        }

        #endregion

        /// <summary>
        /// Both properties go through this key, and SaveOptions persists whatever was written to
        /// it.
        /// </summary>
        private static IOptionKey OptionKey
        {
            get 
            {
                // Resolved again through CreateSubKey on the project root on every access.
                IOptionKey rootKey = APEnvironment.OptionStorage.GetRootKey(OptionRoot.Project);
                return rootKey.CreateSubKey(SUB_KEY);
            }
        }
    }
}
