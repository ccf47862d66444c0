/*
 * Supplies test updaters by string key: one kind adds a text message to the environment's message
 * storage for each change, the other does nothing. The element lookup returns null for an unknown
 * key, which ProfileSwitchElementChangeDescription turns into an exception, while the
 * visualization lookup throws directly. The element type name and version arguments play no part
 * in the choice.
 */
using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
    /// <summary>
    /// A factory that creates some updaters with methods 
    /// - to create message box messages with information about the element instance or visualization to change
    /// </summary>
    [TypeGuid("{D44B6FF9-0C6D-40e4-B100-E21AAEABD83E}")]
    public class TestProvider : IVisualizationUpdaterProvider
    {
        public IVisualizationElementUpdater CreateElementUpdater(string stUpdaterKey, string stElementTypeName, Version changingVersion)
        {
            // The element key is "ShowMessageBoxWithInstanceNameAndDirection" while the
            // visualization factory uses "ShowMessageBoxDirection"; both produce a
            // VisuMsgBoxUpdater, and "DoNothing" works in both.
            switch (stUpdaterKey)
            {
                case "ShowMessageBoxWithInstanceNameAndDirection":
                    return new VisuMsgBoxUpdater();
                case "DoNothing":
                    return new DoNothingUpdater();
                default:
                    return null;
            }
        }

        public IVisualizationUpdater CreateVisualizationUpdater(string stUpdaterKey, Version changingVersion)
        {
            switch (stUpdaterKey)
            {
                case "ShowMessageBoxDirection":
                    return new VisuMsgBoxUpdater();
                case "DoNothing":
                    return new DoNothingUpdater();
                default:
                    // Unlike the element factory, an unknown key here throws a plain Exception
                    // instead of returning null.
                    throw new Exception("Invalid Updater requested");
            }
        }

        #region Updaters

        /// <summary>
        /// Implements both updater interfaces; each method only adds one message under the
        /// repository message category and changes neither the visualization nor the element.
        /// </summary>
        public class VisuMsgBoxUpdater : IVisualizationUpdater, IVisualizationElementUpdater
        {
            public void ChangeToNewerVersion(IVisualObject visualizationToUpdate)
            {
                // Visualization messages carry the meta object name of the visualization and the
                // direction of the change.
                VisualElementRepositoryMessage msg = new VisualElementRepositoryMessage(
                    String.Format("Changing {0} to newer", visualizationToUpdate.MetaObject.Name));
                APEnvironment.MessageStorage.AddMessage(VisualElementRepositoryMessageCategory.Singleton, msg);
            }

            public void ChangeToOlderVersion(IVisualObject visualizationToUpdate)
            {
                VisualElementRepositoryMessage msg = new VisualElementRepositoryMessage(
                    String.Format("Changing {0} to older", visualizationToUpdate.MetaObject.Name));
                APEnvironment.MessageStorage.AddMessage(VisualElementRepositoryMessageCategory.Singleton, msg);
            }

            public void ChangeToNewerVersion(int nProjectHandle, Guid gdVisualObject, IVisualElem elemInstanceToUpdate)
            {
                // Debug.Assert runs only in debug builds; in other builds a null element throws
                // when InstanceName is read for the message.
                Debug.Assert(APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, gdVisualObject));
                Debug.Assert(elemInstanceToUpdate != null);
                VisualElementRepositoryMessage msg = new VisualElementRepositoryMessage(
                    String.Format("Changing to newer version for elem instance {0}, type {1}",
                        elemInstanceToUpdate.InstanceName, elemInstanceToUpdate.TypeName));
                APEnvironment.MessageStorage.AddMessage(VisualElementRepositoryMessageCategory.Singleton, msg);
            }

            public void ChangeToOlderVersion(int nProjectHandle, Guid gdVisualObject, IVisualElem elemInstanceToUpdate)
            {
                Debug.Assert(APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, gdVisualObject));
                Debug.Assert(elemInstanceToUpdate != null);
                VisualElementRepositoryMessage msg = new VisualElementRepositoryMessage(
                    String.Format("Changing to older version for elem instance {0}, type {1}",
                        elemInstanceToUpdate.InstanceName, elemInstanceToUpdate.TypeName));
                APEnvironment.MessageStorage.AddMessage(VisualElementRepositoryMessageCategory.Singleton, msg);
            }
        }

        /// <summary>
        /// Every method is empty, so selecting "DoNothing" lets a profile switch run without
        /// changing any visualization or element.
        /// </summary>
        public class DoNothingUpdater : IVisualizationUpdater, IVisualizationElementUpdater
        {
            public void ChangeToNewerVersion(IVisualObject visualizationToUpdate)
            {
            }

            public void ChangeToOlderVersion(IVisualObject visualizationToUpdate)
            {
            }

            public void ChangeToNewerVersion(int nProjectHandle, Guid gdVisualObject, IVisualElem elemInstanceToUpdate)
            {
            }

            public void ChangeToOlderVersion(int nProjectHandle, Guid gdVisualObject, IVisualElem elemInstanceToUpdate)
            {
            }
        }
        #endregion
    }
}
