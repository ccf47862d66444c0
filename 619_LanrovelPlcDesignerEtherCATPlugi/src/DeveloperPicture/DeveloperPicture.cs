/*
 * Before an application is compiled, looks at its direct sub-objects and shows the modal
 * DeveloperForm only when sub-objects named "AllesWirdGut" and "WirWerdenAlleReich" are both
 * present; an empty GUID or an unreadable application does nothing.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.PlcDesigner.EtherCAT.Plugin.DeveloperPicture;


namespace Lanrovel.PlcDesigner.EtherCAT.Plugin.DeveloperPicture
{
    class DeveloperPicture
    {
        public static void BeforeCompile(Guid guidApplication)
        {
            if (guidApplication != Guid.Empty)
            {
                int nProjHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                IMetaObject moApp = APEnvironment.ObjectMgr.GetObjectToRead(nProjHandle, guidApplication);

                if (moApp == null)
                {
                    return;
                }

                bool directory1Exist = false;
                bool directory2Exist = false;
                // Each flag is set at most once, and the else branch lets a single sub-object
                // match only one of the two names, so two distinct objects are needed.
                foreach (Guid subNetworkObject in moApp.SubObjectGuids)
                {
                    IMetaObject moSubnetwork = APEnvironment.ObjectMgr.GetObjectToRead(nProjHandle, subNetworkObject);
                    if (!directory1Exist && moSubnetwork.Name == "AllesWirdGut")
                    {
                        directory1Exist = true;
                    }
                    else if (!directory2Exist && moSubnetwork.Name == "WirWerdenAlleReich")
                    {
                        directory2Exist = true;
                    }

                }

                if(directory1Exist & directory2Exist)
                {
                    DeveloperForm DeveloperForm = new DeveloperForm();
                    DeveloperForm.ShowDialog();
                }
            }
        }
    }
}
