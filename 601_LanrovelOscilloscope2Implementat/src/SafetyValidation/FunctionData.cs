/*
 * XML-serialized record of whether a function must be validated, plus its per-test statuses.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Lanrovel.Oscilloscope2.Implementations.Model.SafetyValidation
{
    public class FunctionData
    {
        public bool IsFunctionMustBeValidated { get; set; }

        public List<Test> Tests { get; set; }
    }
}
