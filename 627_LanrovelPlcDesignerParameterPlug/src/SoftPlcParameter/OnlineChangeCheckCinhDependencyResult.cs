using System;
using System.Collections.Generic;

using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.PlcDesigner.Parameter.Plugin.SoftPlcParameter
{
    /// <summary>
    /// Result of SoftPlcParamHelper.CheckCinhDependency: the parameters whose axis is inhibited,
    /// or the device that could not be read.
    /// </summary>
    internal class OnlineChangeCheckCinhDependencyResult
    {
        public bool CommunicationError { get; set; }

        public Guid DeviceObjectGuidCommunicationError { get; set; }

        public List<CinhParameter> CinhParameterList { get; } = new List<CinhParameter>();

        public class CinhParameter
        {
            public CinhParameter(IIndexParameter parameter, Guid deviceObjectGuid)
            {
                Parameter = parameter;
                DeviceObjectGuid = deviceObjectGuid;
            }

            public IIndexParameter Parameter { get; private set; }

            /// <summary>
            /// The soft plc parameter device the parameter belongs to.
            /// </summary>
            public Guid DeviceObjectGuid { get; private set; }
        }
    }
}
