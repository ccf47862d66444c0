using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.WorkspaceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.HMIProjectWizard.Navigator
{
    /// <summary>
    /// Class to stock options
    /// </summary>
    internal abstract class OptionHelper
    {
        /// <summary>
        /// GUID for the parent option key, both for user and project options
        /// </summary>
        private const string SUB_KEY = "{01976BC1-BA98-4A4D-98A8-EADC3C949CF8}}";

        /// <summary>
        /// Name of the HMI perspective boolean option key
        /// </summary>
        private const string USE_HMI_PERSPECTIVE = "UseHmiPerspective";

        /// <summary>
        /// Name of the Pous active boolean option key for expand option in the perspective
        /// </summary>
        private const string POUS_ACTIVE = "PousActive";

        /// <summary>
        /// Changes the value of the UseHmiPerspective in the <paramref name="moWorkspace"/>
        /// </summary>
        /// <param name="moWorkspace">MetaObject of the WorkspaceObject</param>
        /// <param name="value">New value of the option</param>
        internal static void SetHmiPerspectiveProjectOption(IMetaObject moWorkspace, bool value)
        {
            // Both a null workspace and one whose object is not an IWorkspaceObject are rejected
            // before any option is changed.
            if (moWorkspace == null)
            {
                throw new ArgumentNullException("moWorkspace");
            }

            if (!(moWorkspace.Object is IWorkspaceObject))
            {
                throw new ArgumentException("moWorkspace");
            }

            IWorkspaceObject wo = (IWorkspaceObject)moWorkspace.Object;

            // Setting the property writes the project option and the user option, so the choice
            // also becomes the default when no project is open.
            UseHmiPerspective = value;

            // The whole project option root is serialized, not only this sub key, and the bytes
            // replace the workspace object's OptionData wholesale.
            ChunkedMemoryStream stream = new ChunkedMemoryStream();
            APEnvironment.OptionStorage.Save(OptionRoot.Project, stream);
            // This only changes the object handed in; it is persisted when the caller passes it
            // back to SetObject.
            wo.OptionData = stream.ToArray();
        }

        /// <summary>
        /// Returns a value indicating if UseHmiPerspective option is set as true for the given project handle.
        /// </summary>
        /// <param name="projectHandle">Project's handle to check</param>
        /// <returns>A boolean indicating the value of UseHmiPerspective option for the given project handle</returns>
        internal static bool IsProjectUsingHMIPerspective(int projectHandle)
        {
            // Reads the stored option bytes of any project by handle, so it works for projects
            // other than the primary one.
            IWorkspaceObject wo = null;

            if (APEnvironment.ObjectMgr.ExistsObject(projectHandle, AbstractViewCommand.GUID_WORKSPACEOBJECT))
            {
                wo = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, AbstractViewCommand.GUID_WORKSPACEOBJECT).Object as IWorkspaceObject;
            }

            if (wo != null && wo.OptionData != null)
            {
                ChunkedMemoryStream stream = new ChunkedMemoryStream(wo.OptionData);

                // Load from stream
                IOptionKey rootOptionKey = null;
                // A stream that cannot be loaded is treated like a missing option, so the method
                // returns false instead of throwing.
                try
                {
                    rootOptionKey = APEnvironment.OptionStorage.Load(stream);
                }
                catch { }
                // A missing value or a value of another type counts as false.
                if (rootOptionKey != null && rootOptionKey.CreateSubKey(OptionHelper.SUB_KEY).HasValue(OptionHelper.USE_HMI_PERSPECTIVE, typeof(bool)))
                {
                    return (bool)rootOptionKey.CreateSubKey(OptionHelper.SUB_KEY)[OptionHelper.USE_HMI_PERSPECTIVE];
                }
            }

            return false;
        }

        /// <summary>
        /// OPTIONS HMI PERSPECTIVE
        /// </summary>
        public static bool UseHmiPerspective
        {
            get
            {
                // With a project open only the project option counts, even when the user option is
                // true.
                if (APEnvironment.Engine.Projects.PrimaryProject != null)
                {
                    // if project is open, check the project option.
                    return OptionHelper.OptionKey.HasValue(OptionHelper.USE_HMI_PERSPECTIVE, typeof(bool))
                        && (bool)OptionHelper.OptionKey[OptionHelper.USE_HMI_PERSPECTIVE];
                }
                else
                {
                    // if no project is open, use the user option
                    return OptionHelper.UseHmiPerspectiveUser;
                }
            }
            // The setter writes both roots, so it needs an open project for the project key to be
            // meaningful.
            set
            {
                // change project option
                OptionHelper.OptionKey[OptionHelper.USE_HMI_PERSPECTIVE] = value;
                // change user option
                OptionHelper.UseHmiPerspectiveUser = value;
            }
        }

        /// <summary>
        /// Gets or sets the user option indicating if the HMI perspective is used.
        /// </summary>
        /// <remarks>We use APEnvironment.OptionStorage to write the option immediately.</remarks>
        internal static bool UseHmiPerspectiveUser
        {
            get
            {
                // An unset or non-boolean user value reads as false.
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(OptionHelper.SUB_KEY).HasValue(OptionHelper.USE_HMI_PERSPECTIVE,
                    typeof(bool))
                    && (bool)APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(OptionHelper.SUB_KEY)[OptionHelper.USE_HMI_PERSPECTIVE];
            }
            set
            {
                APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(OptionHelper.SUB_KEY)[OptionHelper.USE_HMI_PERSPECTIVE] = value;
            }
        }

        /// <summary>
        /// OPTIONS POUS ACTIVE --> refer to a user option
        /// </summary>
        public static bool PousActive
        {
            get
            {
                // Like the perspective user option, an unset value reads as false, so the expand
                // state defaults to off.
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(OptionHelper.SUB_KEY).HasValue(OptionHelper.POUS_ACTIVE,
                    typeof(bool))
                    && (bool)APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(OptionHelper.SUB_KEY)[OptionHelper.POUS_ACTIVE];
            }
            set
            {
                APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(OptionHelper.SUB_KEY)[OptionHelper.POUS_ACTIVE] = value;
            }
        }

        /// <summary>
        /// Project-root sub key; CreateSubKey is used as a get-or-create, so this never returns a
        /// missing key.
        /// </summary>
        private static IOptionKey OptionKey
        {
            get
            {
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Project).CreateSubKey(OptionHelper.SUB_KEY);
            }
        }

        private static IOptionKey OptionKeyUser
        {
            get
            {
                return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(OptionHelper.SUB_KEY);
            }
        }
    }
}
