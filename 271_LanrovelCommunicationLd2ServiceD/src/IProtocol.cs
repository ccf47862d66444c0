/*
 * Defines the result of protocol initialization and the contract for a device protocol: initialize
 * from a fingerprint string, then read and write parameters, send keep-alive and reach file
 * access.
 */
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Requests;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Results;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Files;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Lanrovel.Communication.Ld2.Service.Driver.Contracts
{
    public enum ProtocolInitResult
    {
        Failed,
        AlreadyInitialized,
        Initialized
    }

    public interface IProtocol : IDisposable
    {
        IFileProtocol FileAccess { get; }

        Task<ProtocolInitResult> InitializeAsync(string fingerprint);

        Task<ReadSingleResult> ReadParameterAsync(DrvParameter parameter);

        /// <summary>
        /// Block reads here take an ICollection, whereas ILinkCommunication takes an IEnumerable.
        /// </summary>
        Task<ReadBlockResult> ReadParametersAsync(ICollection<DrvParameter> paramList);

        Task SendKeepAliveAsync(TimeSpan duration);

        Task<WriteSingleResult> WriteParameterAsync(WriteSingleRequest valuePerParameter);

        Task<WriteBlockResult> WriteParametersAsync(ICollection<WriteSingleRequest> valuesPerParameters);
    }
}
