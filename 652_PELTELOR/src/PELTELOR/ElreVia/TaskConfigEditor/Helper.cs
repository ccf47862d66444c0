/*
 * Walks the object tree of the primary project to find the device, application or application GUID
 * above a given object. It also provides small editor utilities: resource-string lookup with
 * optional formatting, an online check, renaming and identifier validation. The lookups either
 * load ancestors for reading or only inspect their stubs, and they return null, Guid.Empty or "."
 * when the chain breaks.
 */
#pragma warning disable 1591

namespace PELTELOR.ElreVia.TaskConfigEditor
{
    using System;
    using System.Diagnostics;

    using PELTELOR.ElreVia.ApplicationObject;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.TaskConfig;

    public static class Helper
    {
        /// <summary>
        /// Looks the key up in the Resources type. string.Format runs only when arguments are
        /// given, so a text that contains braces comes back unchanged when called without
        /// arguments.
        /// </summary>
        public static string I18N(string st, params object[] args)
        {
            string stText = APEnvironment.Engine.ResourceManager.GetString(typeof(Resources), st);

            if (args == null || args.Length == 0)
            {
                return stText;
            }

            return string.Format(stText, args);
        }

        public static bool IsOnline(ITaskConfigObject tco)
        {
            // If the owning project is no longer open, this returns false before the online
            // manager is asked.
            if (!APEnvironment.ObjectMgr.ExistsProject(tco.MetaObject.ProjectHandle))
            {
                return false;
            }

            // The online application is keyed by the task configuration's parent object. Offline
            // means either no application is returned or the application is not logged in.
            IOnlineApplication onlineApplication = APEnvironment.OnlineMgr.GetApplication(tco.MetaObject.ParentObjectGuid);

            return onlineApplication != null && onlineApplication.IsLoggedIn;
        }

        /// <summary>
        /// The search starts at the object's parent, so an object that is itself a device is not
        /// returned.
        /// </summary>
        public static IDeviceObject FindDeviceObject(Guid guid)
        {
            return FindParentObject<IDeviceObject>(guid);
        }

        public static IDeviceObject FindDeviceObject(IMetaObject mo)
        {
            if (mo == null)
            {
                return null;
            }

            return FindDeviceObject(mo.ObjectGuid);
        }

        /// <summary>
        /// Like FindDeviceObject, only ancestors are tested, never the object itself.
        /// </summary>
        public static IApplicationObject FindApplicationObject(Guid guid)
        {
            return FindParentObject<IApplicationObject>(guid);
        }

        public static IApplicationObject FindApplicationObject(IMetaObject mo)
        {
            return FindApplicationObject(mo.ObjectGuid);
        }

        /// <summary>
        /// Walks up using stubs only and tests the stub's ObjectType, so no ancestor object is
        /// loaded. A missing stub, a root with an empty parent GUID, or any exception yields
        /// Guid.Empty.
        /// </summary>
        public static Guid GetApplicationGuid(IMetaObject mo)
        {
            try
            {
                int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, mo.ObjectGuid);

                if (mos != null)
                {
                    Guid guidParent = mos.ParentObjectGuid;

                    while (guidParent != Guid.Empty)
                    {
                        IMetaObjectStub parentStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidParent);

                        if (parentStub == null)
                        {
                            return Guid.Empty;
                        }

                        if (typeof(IApplicationObject).IsAssignableFrom(parentStub.ObjectType))
                        {
                            return parentStub.ObjectGuid;
                        }

                        guidParent = parentStub.ParentObjectGuid;
                    }
                }
            }
            catch
            {
            }

            return Guid.Empty;
        }

        /// <summary>
        /// For device "PLC" above application "App", this yields "PLC.App.". Without both, the
        /// result is ".".
        /// </summary>
        public static string GetDeviceAppPath(Guid guidApplication)
        {
            IDeviceObject device = FindDeviceObject(guidApplication);

            if (device != null)
            {
                IMetaObjectStub mosApplication = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, guidApplication);

                if (mosApplication != null)
                {
                    return device.MetaObject.Name + "." + mosApplication.Name + ".";
                }
            }

            return ".";
        }

        /// <summary>
        /// Any exception from the object manager becomes false, so callers only learn success or
        /// failure.
        /// </summary>
        public static bool RenameObject(Guid objectGuid, string stNewName)
        {
            try
            {
                APEnvironment.ObjectMgr.RenameObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, objectGuid, stNewName);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool CheckIdentifier(string stText)
        {
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stText, true, true, true, true);
            Debug.Assert(scanner != null);

            IToken token;
            // Match returns a count, and a value above zero means the scanner recognised an
            // identifier token in the text.
            return scanner.Match(TokenType.Identifier, true, out token) > 0;
        }

        /// <summary>
        /// Loads each ancestor for reading and returns the first whose Object is a T. The search
        /// returns null when the start stub is missing, when an ancestor cannot be loaded, or when
        /// it reaches an empty parent GUID.
        /// </summary>
        private static T FindParentObject<T>(Guid guid) where T : class
        {
            int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);

            if (mos == null)
            {
                return null;
            }

            Guid guidParent = mos.ParentObjectGuid;

            while (guidParent != Guid.Empty)
            {
                IMetaObject moParent = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidParent);

                if (moParent == null)
                {
                    return null;
                }

                T found = moParent.Object as T;

                if (found != null)
                {
                    return found;
                }

                guidParent = moParent.ParentObjectGuid;
            }

            return null;
        }
    }
}
