using System;

using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.OnlineManager.ApplicationDataLoader
{
    internal partial class VarRef : IVarRef
    {
        /// <summary>
        /// Reference used only to carry an address; it reports no flags, position or constant
        /// value.
        /// </summary>
        /// <summary>A reference to the address of the application; its expression is an empty one of unknown type.</summary>
        internal VarRef(Guid applicationGuid, IAddressInfo adrInfo)
        {
            ApplicationGuid = applicationGuid;
            _adrInfo = adrInfo;
        }

        private static readonly Lazy<EmptyExpression> s_emptyExpression = new Lazy<EmptyExpression>(() => new EmptyExpression());

        private IExpression _emptyExpression => s_emptyExpression.Value;

        public Guid ApplicationGuid { get; }

        internal byte[] RawData { get; set; }

        private readonly IAddressInfo _adrInfo;

        public IExpression WatchExpression
        {
            get { return _emptyExpression; }
        }

        public bool GetFlag(VarRefFlag vrflag)
        {
            return false;
        }

        public ISourcePosition Position
        {
            get { return null; }
        }

        public IAddressInfo AddressInfo
        {
            get { return _adrInfo; }
        }

        public object ConstantValue
        {
            get { return null; }
        }
    }
}
