/*
 * Gives package items that change the frame configuration a shared, lazily built
 * FrameConfigurationCache and a shared list of affected users. The first constructor call fills
 * the static cache, but only when the engine's frame implements IFrame7. Until the cache exists,
 * AssertEnvironmentPrerequisites returns an exception. FinalizeFrameConfiguration either queues a
 * finalization callback on contexts that support queuing or runs it at once. GetCallDataValues
 * computes the user list on first use and returns the same array on later calls.
 */
namespace PELTELOR.ElreVia.PackageManagement
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Options;
    using PELTELOR.ElreVia.Utilities;

    internal abstract class AbstractFrameConfigurationItem : AbstractItem, IItemRequiresEnvironmentPrerequisites
    {
        /// <summary>
        /// Shared by every instance of every subclass. It stays null until an instance is built
        /// while the frame implements IFrame7, and each later constructor call retries while it is
        /// still null.
        /// </summary>
        protected static FrameConfigurationCache s_cache;

        protected AbstractFrameConfigurationItem()
        {
            if (s_cache == null)
            {
                var stFrameView = APEnvironment.Engine.Frame as Core.Views.IFrame7;
                if (stFrameView != null)
                {
                    s_cache = new FrameConfigurationCache(stFrameView.Configuration);
                }
            }
        }

        public Exception AssertEnvironmentPrerequisites()
        {
            if (s_cache == null)
            {
                return new NotImplementedException(Properties.Resources.MissingFrameConfiguration);
            }
            return null;
        }

        /// <summary>
        /// On an IPackageInstallationContext2 the delegate runs later, so bNeedRestart is reported
        /// as false here. On any other context the delegate runs immediately and sets the flag
        /// itself.
        /// </summary>
        protected void FinalizeFrameConfiguration(IPackageInstallationContext context, FinalizationDelegate finalizationDelegate, object finalizationData, out bool bNeedRestart)
        {
            if (context is IPackageInstallationContext2)
            {
                ((IPackageInstallationContext2)context).EnqueueFinalization(this, finalizationDelegate, finalizationData);
                bNeedRestart = false;
            }
            else
            {
                finalizationDelegate(finalizationData, out bNeedRestart);
            }
        }

        public virtual bool AcceptsChild(object child)
        {
            return false;
        }

        protected override bool NeedOptionProtection(IPackageInstallationContext context)
        {
            return true;
        }

        static string[] s_affectedUsers;

        private static void CalculateAffectedUsers()
        {
            // Grows the array by one slot and sets that slot to null, so the list always ends with
            // a null entry after the enumerated users.
            var usersWithSIDs = Common.EnumerateUsers();
            Array.Resize(ref usersWithSIDs, usersWithSIDs.Length + 1);
            usersWithSIDs[usersWithSIDs.Length - 1] = null;
            if (APEnvironment.Engine is IOptionFileHandler)
            {
                var usersWithExistingOptionFile 
                    = new List<string>();
                // Keeps only users whose option file or its folder already exists; the null entry
                // is added back afterwards. Example: users A, B and C, where only B has an option
                // folder, give [B, null].
                foreach (var p in usersWithSIDs.Where(
                    p => p != null))
                {
                    var stPath = ((IEngine7)APEnvironment.Engine).GetUserOptionFilePath(p);
                    if (LongPathFile.Exists(stPath) ||
                        LongPathDirectory.Exists(
                            LongPath.GetDirectoryName(stPath)))
                    {
                        usersWithExistingOptionFile.Add(p);
                    }
                }
                usersWithExistingOptionFile.Add(null);

                s_affectedUsers = usersWithExistingOptionFile.ToArray();
            }
            else
            {
                s_affectedUsers = usersWithSIDs;
            }
        }

        public string[] GetCallDataValues()
        {
            if (s_affectedUsers == null)
            {
                CalculateAffectedUsers();
            }
            return s_affectedUsers;
        }
    }
}
