/*
 * Writes the visualization files for one application of a project when offline boot application
 * files are created. CreateOfflineBootApplicationFiles resolves the project, uses
 * GetVisualManagerObjectFromApplication to find the visualization manager directly under the
 * application, and asks that manager to create the files in the folder of the given path. If the
 * project, the manager or the needed interface is missing, the call returns without doing
 * anything.
 */
using System;
using System.IO;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.OnlineCommands;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    [TypeGuid("{B0752DD6-8D8E-4B05-8015-64FAC70C0827}")]
    public class OfflineBootApplicationFilesProvider : IOfflineBootApplicationFilesProvider
    {
        #region IOfflineBootApplicationFilesProvider Members

        public void CreateOfflineBootApplicationFiles(int projectHandle, Guid applicationGuid, string path)
        {
            IProject oProj = APEnvironment.Engine.Projects.GetProjectByHandle(projectHandle);
            if (null != oProj)
            {
                Guid visuManagerGuid = GetVisualManagerObjectFromApplication(oProj.Handle, applicationGuid);
                if (Guid.Empty != visuManagerGuid)
                {
                    IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(oProj.Handle, visuManagerGuid);
                    // Only managers implementing IVisualManagerObject4 can create the files; the
                    // directory part of path is passed, so boot\app.app gives boot.
                    if (null != mo && mo.Object is IVisualManagerObject4)
                    {
                        ((IVisualManagerObject4)mo.Object).CreateVisualizationFiles(Path.GetDirectoryName(path), true);
                    }
                }
            }
        }

        #endregion

        #region Helpermethods

        /// <summary>
        /// Scans every object of the project and returns the first visualization manager whose
        /// parent is appGuid. An empty appGuid or any exception during the scan yields Guid.Empty,
        /// which the caller treats as no manager.
        /// </summary>
        private Guid GetVisualManagerObjectFromApplication(int nProjectHandle, Guid appGuid)
        {
            try
            {
                if (Guid.Empty != appGuid)
                {
                    foreach (Guid objGuid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
                    {
                        IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objGuid);
                        if (typeof(IVisualManagerObject).IsAssignableFrom(mos.ObjectType) && mos.ParentObjectGuid == appGuid)
                        {
                            return objGuid;
                        }
                    }
                }
            }
            catch
            {
            }
            return Guid.Empty;
        }

        #endregion
    }
}
