/*
 * Reacts to a compiler version change by checking the storage profile the project pins for the
 * alarm configuration plugin. Each upgrade step whose compiler threshold the change crosses upward
 * is checked against the pinned version, and only a profile pinned to an exact version below the
 * step's requirement leads to work. For such a step, objects of the listed types are gathered, the
 * user is asked once to upgrade the profile, and those objects are then fetched and saved back. If
 * the user refuses, the compiler change is cancelled and nothing is saved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using Strings = PELTELOR.ElreVia.AlarmConfigurationObjects.Strings;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// <para>This class automatically updates storage profiles when changing the compiler version.</para>
    /// </summary>
    internal sealed class StorageProfileUpdater
    {
        private readonly int _iProjectHandle;
        private readonly UpgradeVersion[] _upgradeCheckVersions = new [] {
            new UpgradeVersion (new Version (3, 5, 6, 20), new Version (3, 5, 6, 0),
                typeof (AlarmClassObject), typeof (AlarmGroupObject), typeof (AlarmConfigurationObject)),
            new UpgradeVersion (new Version (3, 5, 8, 0), new Version (3, 5, 8, 0),
                typeof (AlarmGroupObject))
        };
                
        internal StorageProfileUpdater(int iProjectHandle)
        {
            _iProjectHandle = iProjectHandle;
        }

        /// <summary>
        /// <para>Tries to update the storage profile and touch aggregated objects if necessary.</para>
        /// </summary>
        internal void TryUpgradeIfNecessary(CompilerVersionChangingEventArgs args)
        {
            string stMessage = null;
            Profile profile = null;

            // If the profile cannot be read, no upgrade is done and the compiler change goes
            // ahead.
            if (!APEnvironment.ObjectMgr.GetProfile(_iProjectHandle, out profile, out stMessage))
            {
                return;
            }
            
            VersionConstraint constraint = profile.GetVersionConstraint(Guids.ALARM_CONFIGURATION_OBJECT_PLUGIN);
            // A newest-version constraint already has the latest storage format, so there is
            // nothing to upgrade.
            if (constraint is NewestVersionConstraint)
                return;
            
            // Any constraint that is neither newest nor exact ends up here as null and is left
            // alone.
            ExactVersionConstraint exactVersion = constraint as ExactVersionConstraint;
            if (exactVersion != null)
            {
                bool setProfileDone = false;
                foreach (var upgradeVersion in _upgradeCheckVersions)
                {
                    // This holds only when the previous version is below the threshold and the new
                    // one is at or above it. Downgrades and changes that stay on one side of it
                    // skip the step.
                    if ((args.NewCompilerVersion >= upgradeVersion.CompilerVersion) &&
                        (args.PreviousCompilerVersion < upgradeVersion.CompilerVersion))
                    {
                        if (exactVersion.Version < upgradeVersion.RequiredPluginStorageVersion)
                        {
                            List<IMetaObjectStub> affectedObjs =
                                GetUpgradeAffectedObjects(upgradeVersion.AffectedTypes);

                            // Without affected objects there is neither a prompt nor a profile
                            // change.
                            if (affectedObjs.Count > 0)
                            {

                                if (!setProfileDone)
                                {
                                    setProfileDone = true; // never ask twice
                                    // The first affected object's Guid goes with the prompt;
                                    // setProfileDone is already set, so later steps never prompt,
                                    // whatever the answer.
                                    if (!APEnvironment.ObjectMgr.UpgradeStorageProfileWithUserInteraction(
                                        _iProjectHandle, affectedObjs[0].ObjectGuid))
                                    {
                                        // Cancelling returns before any object is saved and before
                                        // the remaining steps run.
                                        args.Cancel(new Exception(Strings.CancelledUpdateCompilerVersionDueToStorageProfile));
                                        return;
                                    }
                                }
                                
                                TouchObjects(affectedObjs);
                            }
                        }
                    }
                }
            }
        }

        private void TouchObjects(List<IMetaObjectStub> affectedObjs)
        {
            Debug.Assert(affectedObjs != null, "affectedObjs != null");
            foreach (IMetaObjectStub mos in affectedObjs)
            {
                IMetaObject mo = null;
                try
                {
                    // A failure while fetching skips that object. The finally block runs on
                    // continue as well, but mo is still null then, so nothing is written.
                    mo = APEnvironment.ObjectMgr.GetObjectToModify(mos.ProjectHandle, mos.ObjectGuid);
                }
                catch
                {
                    // continue anyway
                    continue;
                }
                finally
                {
                    if (mo != null)
                        APEnvironment.ObjectMgr.SetObject(mo, true, null);
                }
            }
        }

        /// <summary>
        /// An object that matches more than one listed type is added once for each match.
        /// </summary>
        private List<IMetaObjectStub> GetUpgradeAffectedObjects(Type[] types)
        {
            List<IMetaObjectStub> result = new List<IMetaObjectStub>();
            foreach (var type in types)
            {
                result.AddRange(FindObjectsByType(_iProjectHandle, type));  
            }
            return result;
        }

        /// <summary>
        /// Finds all objects of the given type, even if the type is an ancestor of the real type of the object.
        /// </summary>
        internal IEnumerable<IMetaObjectStub> FindObjectsByType(int projectHandle, Type t)
        {
            // This is a lazy iterator, so the project is scanned only when AddRange consumes it.
            // IsAssignableFrom also matches derived object types.
            foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(projectHandle))
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guid);
                if (t.IsAssignableFrom(mos.ObjectType))
                {
                    yield return mos;
                }
            }
        }
    
        /// <summary>
        /// Describes one upgrade step: the compiler version threshold, the minimum plugin storage
        /// version, and the object types to save again.
        /// </summary>
        private class UpgradeVersion
        {
            /// <summary>The compiler version that is then used the first time (this does not mean that settings are
            /// deleted or changed when saving).</summary>
            internal readonly Version CompilerVersion;

            /// <summary>At compiler version switch, this is the minimum version the plugin must have.</summary>
            internal readonly Version RequiredPluginStorageVersion;

            /// <summary>The type of objects to update.</summary>
            internal readonly Type[] AffectedTypes;

            internal UpgradeVersion(Version compilerVersion, Version requiredPluginStorageVersion, params Type[] affectedTypes)
            {
                CompilerVersion = compilerVersion;
                RequiredPluginStorageVersion = requiredPluginStorageVersion;
                AffectedTypes = affectedTypes;
            }
        }
    }
}
