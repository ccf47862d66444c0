/*
 * Holds the outcome of adding one parameter: the parameter information it was built from, its node
 * id, a client handle, and error and existed flags.
 */
using Lanrovel.OpcUaClient.Contracts;
using Opc.Ua;

namespace Lanrovel.OpcUaClient.ControllerEngineeringInterface
{
    public class AddPariResult
    {
        public ParameterInformation ParameterInfo { get; set; }
        public NodeId Node { get; set; }
        public bool Error { get; set; }
        public int ClientHandle { get; set; }
        public bool Existed { get; set; }

        /// <summary>
        /// Only the parameter information is set here; the other properties keep their defaults
        /// until assigned.
        /// </summary>
        public AddPariResult(ParameterInformation parameter)
        {
            ParameterInfo = parameter;
        }

    }
}
