/*
 * String option whose maximum length comes from the byte length of the resolved LXD data type,
 * read once at construction. Validation rejects non-string values and strings longer than that
 * length with a resource message, or returns null when the value is acceptable.
 */
using System;
using System.IO;
using Lanrovel.Engineering;
using DorsaVo;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Implementations.Parameter.ParameterOptions
{
    internal class StringOption : ParameterOptionBase, IStringOption
    {
        private readonly ITracing tracing;
        private readonly LXDElement lxdElement;
        public StringOption(IParameter parameter, LXDElement lxdElement) : base(parameter)
        {
            this.tracing = SystemManager.GetTracing(this);
            this.lxdElement = lxdElement;
            Initialize();
        }

        private void Initialize()
        {
            // If resolving the data type or its byte length throws InvalidDataException, Length
            // becomes int.MaxValue, so ValidateValue never reports a too-long input.
            try
            {
                LXDDataType dataType = lxdElement.ResolveTemplateElement<LXDDataType>();
                Length = dataType.GetByteLength();
            }
            catch (InvalidDataException)
            {
                // is no VisibleString
                Length = int.MaxValue; // no restriction
            }
        }

        public override string ValidateValue(object value)
        {
            tracing.EnterMethod(value);
            if (value == null)
                throw new ArgumentNullException(nameof(value));

            string result;
            if (!(value is string val))
            {
                result = Resources.WrongDataType;
                tracing.LeaveMethod(result);
                return result;
            }

            // Compares the character count against Length; e.g. with Length 8, a 9-character
            // string yields InputTooLong.
            if (val.Length > Length)
            {
                result = Resources.InputTooLong;
                tracing.LeaveMethod(result);
                return result;
            }

            result = null;
            tracing.LeaveMethod(result);
            return result;
        }

        public int Length { get; private set; }
    }
}
