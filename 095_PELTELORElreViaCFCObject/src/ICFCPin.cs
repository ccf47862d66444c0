/*
 * Describes a pin of a CFC item: a read-only direction, a negation flag and a set/reset mode;
 * ICFCPin2 adds a SetResetRef mode.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CFCObject
{
    [Core.Components.ReleasedInterface]
	public interface ICFCPin : ICFCItem
	{
		PinDirection Direction {get;}

		bool Negated {get; set;}	
		
		bool HasSetReset { get; }
		
		SetReset SetReset { get; set; }
	}

    [Core.Components.ReleasedInterface]
    public interface ICFCPin2 : ICFCPin
    {
        SetResetRef SetResetRef
        {
            get;
            set;
        }
    }
}
