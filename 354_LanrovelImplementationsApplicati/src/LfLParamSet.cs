/*
 * Two flags telling whether a parameter set contains communication and motor data; only this
 * assembly sets them.
 */
using Lanrovel.Engineering;

namespace Lanrovel.Implementations.ApplicationData
{
    internal class LfLParamSet
    {
        public bool ParamsetContainsCommunication 
        {
            get;
            internal set;
        }

        public bool ParamsetContainsMotor
        {
            get;
            internal set;
        }
    }
}
