/*
 * Holds a test name with its status; both properties can be set freely.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation
{
    public class Test
    {
        public string TestName { get; set; }

        public TestStatus TestStatus { get; set; }
    }
}
