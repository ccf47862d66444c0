/*
 * Replaces one ladder network inside a stored object with its normalized form.
 * PerformNetworkNormalization checks the object out for modification, finds the network the path
 * names, normalizes it and stores a new data model with the result at the same index. Its finally
 * block hands the object back whenever one was obtained, committing only after the swap succeeded,
 * and only then clears the inspection messages recorded at the old network's position.
 */
using _3S.ELREVIA.LadderEditor.Indication;
using PELTELOR.ELREVIA.LadderObject;
using PELTELOR.ELREVIA.LadderObject.Identification;
using _3S.ELREVIA.LadderObjectAP;
using PELTELOR.ELREVIA.LadderObjectAP;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace _3S.ELREVIA.LadderEditor.Editing
{
    static class Actions
    {
        internal static void PerformNetworkNormalization(int nProjectHandle, Guid guidObject, ILadderPath path)
        {
            // Stays false on every early return and on an exception, so the finally block then
            // hands the object back without committing it.
            bool changesSucceeded = false;

            IMetaObject metaObj = null;
            long pos = -1;

            try
            {
                metaObj = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, guidObject);
                if (metaObj == null)
                    return;

                ILadderImplementationObject implObj = (ILadderImplementationObject)
                    metaObj.Object.EmbeddedObjects.OfType<ILadderImplementationObject>().LastOrDefault();

                if (implObj == null)
                    return;

                IIdentificationModel id = APEnvironment.IdentificationService.CreateIdentificationModel(implObj.DataModel);

                Network[] networksOld = implObj.DataModel.Networks;
                // The network must be found both by id in the array, to know where the replacement
                // goes, and through the identification model below; if either lookup fails nothing
                // is changed.
                int oldIndex = GetIndexOfNetworkWithId(networksOld, path);
                if (oldIndex == -1)
                    return;

                Network networkOld = id.GetObject(path) as Network;
                if (networkOld == null)
                    return;

                // Taken from the old network before normalization, because the messages to clear
                // were recorded against this position.
                pos = id.GetPositionId(networkOld);

                Network networkNew = APEnvironment.NormalizationService.Normalize(networkOld, out _, out _);
                if (networkNew == null)
                    return;

                //Netzwerke ersetzen
                List<Network> networksNew = networksOld.ToList();
                // Removing and inserting at the same index keeps every other network in place,
                // e.g. networks A, B, C with B normalized become A, B', C.
                networksNew.RemoveAt(oldIndex);
                networksNew.Insert(oldIndex, networkNew);

                implObj.SetModels(new LadderDataModel(networksNew.ToArray()), null);

                changesSucceeded = true;
            }
            finally
            {
                if (metaObj != null)
                {
                    APEnvironment.ObjectMgr.SetObject(metaObj, changesSucceeded);
                }

                if (changesSucceeded)
                {
                    APEnvironment.MessageStorage.RemoveMessages(AnalysisIndicationHelper.GetLadderInspectionCategory, msg => msg.ProjectHandle == nProjectHandle
                        && msg.ObjectGuid == guidObject
                        && msg.Position == pos);
                }
            }
        }

        /// <summary>
        /// Linear scan returning the first index whose network id equals the path's network id, or
        /// -1 when none does, including for an empty array.
        /// </summary>
        private static int GetIndexOfNetworkWithId(Network[] networksOld, ILadderPath path)
        {
            for (int ii = 0; ii < networksOld.Length; ii++)
            {
                if (networksOld[ii].Id == path.NetworkId)
                    return ii;
            }
            return -1;
        }
    }
}
