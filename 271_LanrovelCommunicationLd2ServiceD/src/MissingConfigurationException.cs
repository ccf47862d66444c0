/*
 * InvalidOperationException whose message names the unconfigured owner and the expected
 * configuration type, for example "X is not configured. The expected configuration is of type Y."
 */
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Results;
using System;

namespace Lanrovel.Communication.Ld2.Service.Driver.Contracts
{
    public class MissingConfigurationException : InvalidOperationException
    {
        public MissingConfigurationException(string owner, Type typeOfConfig)
            : base($"{owner} is not configured. The expected configuration is of type {typeOfConfig}.")
        {

        }
    }
}
