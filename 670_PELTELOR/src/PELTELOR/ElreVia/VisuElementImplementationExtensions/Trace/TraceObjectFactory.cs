/*
 * Builds trace manager wrappers for a visual element, passing each one the same application stub,
 * initialization parameters, element and complex element call held since construction; only the
 * packet source can be swapped afterward.
 */
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisualElem;


namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.Trace
{
    internal sealed class TraceObjectFactory : ITraceObjectFactory
    {
        /// <summary>
        /// The VisualElem packet is stored and wrapped, while CreateTraceMgrPacket returns the
        /// Core.Online packet interface.
        /// </summary>
        private VisualElem.ITraceMgrPacket _traceMgrPacket;
        private IMetaObjectStub _mosApplication;
        private IComplexElementCallInitializeParameters _initParams;
        private IVisualElem _visualElem;
        private TraceComplexElementCall2 _traceComplexElementCall2;

        internal TraceObjectFactory(VisualElem.ITraceMgrPacket traceMgrPacket, IMetaObjectStub mosApplication, IComplexElementCallInitializeParameters initParams, IVisualElem visualElem, TraceComplexElementCall2 traceComplexElementCall2)
        {
            _traceMgrPacket = traceMgrPacket;
            _mosApplication = mosApplication;
            _initParams = initParams;
            _visualElem = visualElem;
            _traceComplexElementCall2 = traceComplexElementCall2;
        }

        /// <summary>
        /// Affects only packets created after this call; wrappers already returned keep the packet
        /// reference they were built with.
        /// </summary>
        internal void SetTraceMgrPacket(VisualElem.ITraceMgrPacket traceMgrPacket)
        {
            _traceMgrPacket = traceMgrPacket;
        }

        public Core.Online.ITraceMgrPacket CreateTraceMgrPacket()
        {
            return new TraceMgrPacket(_traceMgrPacket, _mosApplication, _initParams, _visualElem, _traceComplexElementCall2);
        }

        public Core.Online.ITraceMgrVariable CreateTraceMgrVariable()
        {
            // Each call wraps a new variable obtained from APEnvironment rather than a stored one.
            return new TraceMgrVariable(APEnvironment.CreateTraceMgrVariable(), _mosApplication, _initParams, _visualElem, _traceComplexElementCall2);
        }

        public ITraceMgrInfo CreateTraceMgrVariableInfo()
        {
            // This factory does not offer variable info, so callers receive NotSupportedException.
            throw new System.NotSupportedException();
        }
    }
}
