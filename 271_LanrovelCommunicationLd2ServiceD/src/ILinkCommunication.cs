/*
 * Contract for reading and writing device parameters, singly or in blocks; each write request
 * pairs a DrvParameter with its value, and the results carry per-parameter outcomes.
 */
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Requests;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Results;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Lanrovel.Communication.Ld2.Service.Driver.Contracts
{
    public interface ILinkCommunication
    {
        bool IsConnected { get; }

        Task<ReadSingleResult> ReadParameterAsync(DrvParameter parameter);

        Task<ReadBlockResult> ReadParametersAsync(IEnumerable<DrvParameter> parameters);
     
        Task<WriteSingleResult> WriteParameterAsync(WriteSingleRequest valuePerParameter);

        Task<WriteBlockResult> WriteParametersAsync(ICollection<WriteSingleRequest> valuesPerParameters);
    }
}
