using System.Collections.Generic;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.FunctionExtensions;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using Lanrovel.Engineering.Parameter.Contracts.Services;

// ReSharper disable once CheckNamespace
namespace Lanrovel.Engineering.DeviceI500.Strategies.FunctionStrategies
{
    /// <summary>
    /// Extension to upload service information
    /// </summary>
    public class ServiceDataFunctionExtension : IServiceDataFunctionExtension
    {
        public object Context { get; set; }

        /// <summary>
        /// Identification parameters required for remote service
        /// </summary>
        private static readonly List<IndexId> ListOfIndexIds = new List<IndexId>
        {
            new IndexId(0x2001, 0),  // ArticleCode
            new IndexId(0x2000, 0x1),  // SerialNumber
            new IndexId(0x2000, 0x2),  // Nameplate data
            new IndexId(0x2000, 0x5),  // Device firmware
            new IndexId(0x2000, 0x4),   // Device description
            new IndexId(0x2002, 4),     // IO-Link: Vendor ID
            new IndexId(0x2002, 6),     // IO-Link: Device ID
            new IndexId(0x2002, 5),     // IO-Link: Label name
            new IndexId(0x2002, 7),     // IO-Link: COM speed
        };

        /// <summary>
        /// Identification parameters required for remote service
        /// </summary>
        public IList<IParameter> IdentificationParameters
        {
            get
            {
                // With no device in Context, the device passed on is null. Whatever GetParameter
                // does with it decides the result.
                var device = Context as IDevice;

                IParameterManager ipm = SystemManager.GetService<IParameterManager>();
                // A new list is built on every read of the property, so changing it does not
                // affect later reads.
                List<IParameter> parameterList = new List<IParameter>();
                foreach (var id in ListOfIndexIds)
                {
                    var paraId = ipm.GetParameter(device, id as ParameterId);
                    if (paraId != null)
                    {
                        parameterList.Add(paraId);
                    }
                }

                return parameterList;
            }
        }
    }
}
