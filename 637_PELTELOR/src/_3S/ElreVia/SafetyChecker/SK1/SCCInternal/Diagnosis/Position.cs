/*
 * Wraps an output position so diagnostics can be attached to it. PositionProvider stores one
 * SCCOutputPosition, given directly or read from another provider at construction.
 * ObjGenericPosition builds one from an object's containing project and object, passing -1 when no
 * position is given.
 */
using CM = PELTELOR.ElreVia.Core.Messages;
using CS = _3S.ElreVia.Safety;
using _3S.ElreVia.SafetyChecker.CodeChecker;

namespace _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis
{
    [ConditionalActivateMessages("AP.Safety")]
    internal class PositionProvider : IPositionProvider
    {
        private SCCOutputPosition _p;
        internal PositionProvider(SCCOutputPosition p)
        {
			_p = p;
        }
        internal PositionProvider(IPositionProvider pp)
        {
			_p = pp.PPosition;
        }
        public SCCOutputPosition PPosition 
		{
			get { return _p; } 
		}
    }
    
    [ConditionalActivateMessages("AP.Safety")]
    internal class ObjGenericPosition : PositionProvider
    {
        internal ObjGenericPosition(CodeObjectPositions copo) : base(new SCCOutputPosition(copo.ContainingProject, copo.ContainingObject, -1))
        {
        }
        internal ObjGenericPosition(CodeObjectPositions copo, long pos) : base(new SCCOutputPosition(copo.ContainingProject, copo.ContainingObject, pos))
        {
        }
    }
}
