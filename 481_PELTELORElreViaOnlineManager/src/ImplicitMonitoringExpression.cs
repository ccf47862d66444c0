using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineManager
{
    /// <summary>
    /// A variable the runtime keeps implicitly (such as the retain copy of a variable), reached by its address
    /// alone: the name it is shown under and its address information.
    /// </summary>
    internal class ImplicitVarRef : IVarRef
    {
        public ImplicitVarRef(Guid applicationGuid, string stName, IAddressInfo addressInfo)
        {
            ApplicationGuid = applicationGuid;
            Name = stName;
            AddressInfo = addressInfo;
        }

        public Guid ApplicationGuid { get; }

        public string Name { get; }

        public IAddressInfo AddressInfo { get; }

        /// <summary>There is no expression of an implicit variable, nor a source position or a constant value.</summary>
        public IExpression WatchExpression => null;

        public ISourcePosition Position => null;

        public object ConstantValue => null;

        public bool GetFlag(VarRefFlag flag) => false;

        public override string ToString() => Name;
    }

    /// <summary>
    /// A monitoring expression of an implicit variable, written together with the expression whose value it
    /// mirrors.
    /// </summary>
    internal class ImplicitMonitoringExpression : IMonitoringExpression
    {
        public ImplicitMonitoringExpression(IVarRef varRef)
        {
            VarRef = varRef;
        }

        public DateTime Timestamp { get; private set; }

        public VarRefState State { get; set; }

        public bool Forced { get; set; }

        public bool MonitoringSuspended => false;

        public object PreparedValue { get; set; }

        public byte[] PreparedRawValue { get; set; }

        public byte[] RawValue
        {
            get { return _rawValue; }
            set
            {
                _rawValue = value;
                Timestamp = DateTime.Now;
            }
        }

        public IVarRef VarRef { get; }

        private byte[] _rawValue;
    }
}
