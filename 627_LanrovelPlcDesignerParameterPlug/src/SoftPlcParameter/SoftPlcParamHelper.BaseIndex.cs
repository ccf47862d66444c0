using System;
using System.Collections.Generic;

using Lanrovel.PlcDesigner.LESAdapter.Contracts;

namespace Lanrovel.PlcDesigner.Parameter.Plugin.SoftPlcParameter
{
    internal partial class SoftPlcParamHelper
    {
        /// <summary>
        /// Registers the soft plc parameter device of the object with the controller above it when
        /// the controller does not know it yet, with the base index its node keeps or a new one.
        /// </summary>
        public static void AddSoftPlcParameterDeviceIfMissing(int projectHandle, Guid objectGuid)
        {
            if (ExistSoftPlcParameterDevice(projectHandle, objectGuid) != SoftPlcParaDeviceExistStatus.NotExist)
                return;
            var host = APEnvironment.LanrovelUtilities.DeviceObjects.GetHostStub(projectHandle, objectGuid);
            ILesControllerDevice lesController = APEnvironment.LanrovelLesAdapter.GetLesDevice(host.ObjectGuid) as ILesControllerDevice;
            AddNewSoftPlcParameterDevice(lesController, new SoftPlcParameterDevice(lesController, objectGuid));
        }

        /// <summary>
        /// A base index of the axis or axis-group range that no soft plc parameter device of the
        /// controller uses; -1 when the range is full.
        /// </summary>
        private static int GetNewBaseIndex(ILesControllerDevice lesController, SoftPlcParameterDevice.DeviceTypeDef axisType)
        {
            Dictionary<int, int> usedBaseIndices = new Dictionary<int, int>();
            foreach (ISoftPlcParameterDevice parameterDevice in lesController.SoftPlcParameterDevices)
            {
                if (!usedBaseIndices.ContainsKey(parameterDevice.BaseIndex))
                    usedBaseIndices.Add(parameterDevice.BaseIndex, parameterDevice.BaseIndex);
            }
            return GetNextBaseIndex(lesController, usedBaseIndices, axisType);
        }
    }
}
