using System.Collections.Generic;
using Lanrovel.Contracts.Dependencies;

namespace Devices.Tests
{
    /// <summary>
    /// The parameter set a dependency method sees: values by code and subcode, the one being set,
    /// and every write the method makes.
    /// </summary>
    internal class ParameterSetFacade : IDependencyFacade
    {
        public readonly Dictionary<(int, int), object> Values = new Dictionary<(int, int), object>();

        public ParameterSetFacade(int code, int subCode, object newValue)
        {
            Code = code;
            SubCode = subCode;
            NewValue = newValue;
        }

        public object NewValue { get; }

        public int Code { get; }

        public int SubCode { get; }

        public object this[int code, int subCode]
        {
            get { return GetValue(code, subCode); }
            set { Values[(code, subCode)] = value; }
        }

        public object GetValue(int code, int subCode) => Values.TryGetValue((code, subCode), out var value) ? value : null;

        public void SetValue(int code, int subCode, object value) => Values[(code, subCode)] = value;

        public bool IsVerified(int code, int subCode) => Values.ContainsKey((code, subCode));
    }
}
