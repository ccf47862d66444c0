/*
 * Holds the modifier and edge markers of an operand or box in one integer bit set, with bits for
 * negation, set, jump, return, rising edge and falling edge. The negation and set bits double as a
 * two-bit modifier code: negation alone, set alone, both together meaning reset, and neither
 * meaning none, which the IFlags2 properties and Modifier read and write as a unit. When
 * Common.NewSemantics is on, changing a modifier or edge bit also marks the flags Fixed. Equality
 * and hashing look only at the bit set, not at Fixed or Extensible.
 */
using System;

using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NWLObject
{
    [TypeGuid("{668066F2-6069-46b3-8962-8DB8D13D7DB2}")]
    [StorageVersion("3.3.0.0")]
    [DebuggerDisplay("{ToString(),nq}")]
    public class Flags : GenericObject2, IFlags2, IFlags3, IEquatable<Flags>
    {
        /// <summary>
        /// Bit set read and written by all the bool flag properties below; stored under the name
        /// Flags.
        /// </summary>
        [DefaultSerialization("Flags")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.ByValue)]
        private int _iFlags = 0;

        /// <summary>
        /// Set by the modifier and edge setters when Common.NewSemantics is on; Jump and Return
        /// never touch it.
        /// </summary>
        [DefaultSerialization("Fixed")]
        [StorageVersion("3.4.5.40-3.4.999.999;3.5.2.30-3.5.2.999;3.5.3.10")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.ByValue)]
        private bool _bFixed;

        private const int _ciNegation = 1;
        private const int _ciSet      = 2;
        /// <summary>
        /// Not a separate bit: 3 is the negation bit plus the set bit, so reset is encoded as both
        /// of them on together.
        /// </summary>
        private const int _ciReset    = 3;
        private const int _ciJump     = 4;
        private const int _ciReturn   = 8;
        private const int _ciRtrig    = 16;
        private const int _ciFtrig    = 32;

        [DefaultSerialization("Extensible")]
        [StorageVersion("3.5.8.0")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.ByValue)]
        private bool _bExtensible;

        public Flags()
        {
        }

        /// <summary>
        /// The modifier is applied first, then at most one edge bit; Edge.None leaves both edge
        /// bits clear. E.g. (Set, Rising) gives bits 2 | 16 = 18.
        /// </summary>
        public Flags(FlagsModifier modifier, Edge edge)
        {
            Modifier = modifier;
            if (edge == Edge.Rising)
            {
                Rtrig = true;
            }
            if (edge == Edge.Falling)
            {
                Ftrig = true;
            }
        }

        /// <summary>
        /// Returns a new instance on every call, so a caller may change the result without
        /// affecting anyone else.
        /// </summary>
        public static Flags None
        {
            get
            {
                return new Flags(FlagsModifier.None, Edge.None);
            }
        }

        public static Flags Negated
        {
            get
            {
                return new Flags(FlagsModifier.Negation, Edge.None);
            }
        }

        #region IFlags Members
        /// <summary>
        /// Raw access to the negation bit only; it does not clear the set bit, so setting it on top
        /// of Set yields the reset code.
        /// </summary>
        public bool Negation
        {
            get
            {
                return (_iFlags & _ciNegation) != 0;
            }
            set
            {
                if (value)
                {
                    _iFlags |= _ciNegation;
                }
                else
                {
                    _iFlags &= ~_ciNegation;
                }
                if (Common.NewSemantics) _bFixed = true;
            }
        }

        [SuppressMessage("AP.Naming", "AvoidReservedWords", Justification = "Required by interface")]
        public bool Set
        {
            get
            {
                return (_iFlags & _ciSet) != 0;
            }
            set
            {
                if (value)
                {
                    _iFlags |= _ciSet;
                }
                else
                {
                    _iFlags &= ~_ciSet;
                }
                if (Common.NewSemantics) _bFixed = true;
            }
        }

        /// <summary>
        /// Jump and Return change only their own bit and, unlike the modifier and edge setters,
        /// never mark the flags Fixed.
        /// </summary>
        public bool Jump
        {
            get
            {
                return (_iFlags & _ciJump) != 0;
            }
            set
            {
                if (value)
                {
                    _iFlags |= _ciJump;
                }
                else
                {
                    _iFlags &= ~_ciJump;
                }
            }
        }

        [SuppressMessage("AP.Naming", "AvoidReservedWords", Justification = "Required by interface")]
        public bool Return
        {
            get
            {
                return (_iFlags & _ciReturn) != 0;
            }
            set
            {
                if (value)
                {
                    _iFlags |= _ciReturn;
                }
                else
                {
                    _iFlags &= ~_ciReturn;
                }
            }
        }

        public bool Rtrig
        {
            get
            {
                return (_iFlags & _ciRtrig) != 0;
            }
            set
            {
                if (value)
                {
                    _iFlags |= _ciRtrig;
                }
                else
                {
                    _iFlags &= ~_ciRtrig;
                }
                if (Common.NewSemantics) _bFixed = true;
            }
        }

        public bool Ftrig
        {
            get
            {
                return (_iFlags & _ciFtrig) != 0;
            }
            set
            {
                if (value)
                {
                    _iFlags |= _ciFtrig;
                }
                else
                {
                    _iFlags &= ~_ciFtrig;
                }
                if (Common.NewSemantics) _bFixed = true;
            }
        }
        #endregion
        #region Object implementations
        /// <summary>
        /// A null argument goes to the base comparison; any other object that is not a Flags raises
        /// InvalidCastException rather than returning false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return base.Equals(obj);
            }

            if (!(obj is Flags))
            {
                throw new InvalidCastException("obj is not a flag");
            }

            return Equals(obj as Flags);
        }

        /// <summary>
        /// Hashes the bit set, in line with Equals, which compares the same six bits through their
        /// properties.
        /// </summary>
        public override int GetHashCode()
        {
            return _iFlags.GetHashCode();
        }
        #endregion
        #region IEquatable<IFlags> Members
        public bool Equals(Flags other)
        {
            if (other.Ftrig == Ftrig && other.Rtrig == Rtrig &&
                other.Jump == Jump && other.Negation == Negation &&
                other.Return == Return && other.Set == Set)
            {
                return true;
            }
            return false;
        }
        #endregion
        #region IFlags2 Members
        /// <summary>
        /// True only when negation is on and set is off, e.g. bits 1 give true while bits 3 (reset)
        /// give false. The setter clears set first, so it switches the modifier rather than
        /// combining with it.
        /// </summary>
        public bool Negation2
        {
            get
            {
                return (_iFlags & (_ciNegation | _ciSet)) == _ciNegation;
            }
            set
            {
                _iFlags &= ~_ciSet;
                if (value)
                {
                    _iFlags |= _ciNegation;
                }
                else
                {
                    _iFlags &= ~_ciNegation;
                }
                if (Common.NewSemantics) _bFixed = true;
            }
        }

        /// <summary>
        /// Mirror of Negation2 for the set bit: clears negation first, and reads true only for set
        /// without negation.
        /// </summary>
        public bool Set2
        {
            get
            {
                return (_iFlags & (_ciNegation | _ciSet)) == _ciSet;
            }
            set
            {
                _iFlags &= ~_ciNegation;
                if (value)
                {
                    _iFlags |= _ciSet;
                }
                else
                {
                    _iFlags &= ~_ciSet;
                }
                if (Common.NewSemantics) _bFixed = true;
            }
        }

        /// <summary>
        /// True only when both the negation and set bits are on. Setting false clears both, which
        /// is how Modifier None is applied; setting true ORs in both bits.
        /// </summary>
        public bool Reset
        {
            get
            {
                return (_iFlags & (_ciNegation | _ciSet | _ciReset)) == _ciReset;
            }
            set
            {
                if (value)
                {
                    _iFlags |= _ciReset;
                }
                else
                {
                    _iFlags &= ~(_ciNegation | _ciSet);
                }
                if (Common.NewSemantics) _bFixed = true;
            }
        }
        /// <summary>
        /// A Flags source has its whole bit set copied at once; any other IFlags is copied through
        /// the six properties, each setter running its own Fixed logic. Neither path copies the
        /// source's Fixed value, and under Common.NewSemantics the target ends up Fixed.
        /// </summary>
        public void CopyFrom(IFlags flagsSource)
        {
            if (flagsSource == null)
            {
                throw new ArgumentNullException("flagsSource");
            }

            Flags flagsSourceObj = flagsSource as Flags;
            if (flagsSourceObj != null)
            {
                _iFlags = flagsSourceObj._iFlags;
            }
            else
            {
                Negation = flagsSource.Negation;
                Rtrig = flagsSource.Rtrig;
                Ftrig = flagsSource.Ftrig;
                Set = flagsSource.Set;
                Jump = flagsSource.Jump;
                Return = flagsSource.Return;
            }
            if (Common.NewSemantics) Fixed = true;

            // Because flags wasn't always properly initialized, we must check explicitelly after copy
            if (AdVanguardFlags.GetFlagsExtensible(flagsSourceObj))
            {
                AdVanguardFlags.SetFlagsExtensible(this, true);
            }
        }

        /// <summary>
        /// Checks run in the order negation, set, reset, then fall back to None, so each of the
        /// four two-bit codes maps to exactly one value.
        /// </summary>
        public FlagsModifier Modifier
        {
            get
            {
                if (Negation2)
                {
                    return FlagsModifier.Negation;
                }
                if (Set2)
                {
                    return FlagsModifier.Set;
                }
                if (Reset)
                {
                    return FlagsModifier.Reset;
                }
                return FlagsModifier.None;
            }
            set
            {
                // Each case replaces the previous modifier code: Negation2 and Set2 clear the
                // other bit, Reset sets both, and None clears both. Jump, Return and edge bits are
                // kept.
                switch (value)
                {
                    case FlagsModifier.None:
                        Reset = false;
                        break;
                    case FlagsModifier.Negation:
                        Negation2 = true;
                        break;
                    case FlagsModifier.Set:
                        Set2 = true;
                        break;
                    case FlagsModifier.Reset:
                        Reset = true;
                        break;
                }
                if (Common.NewSemantics) Fixed = true;
            }
        }
        #endregion
        #region IFlags3 Members
        public bool Fixed
        {
            get
            {
                return _bFixed;
            }
            set
            {
                _bFixed = value;
            }
        }
        #endregion
        /// <summary>
        /// Builds a modifier symbol followed by an edge symbol, and rising wins if both edge bits
        /// are set. E.g. negation with a rising edge gives "!&gt;", reset alone gives "-", and no
        /// bits give an empty string.
        /// </summary>
        public override string ToString()
        {
            string stModifier = string.Empty;
            switch (Modifier)
            {
                case FlagsModifier.Negation:
                    stModifier = "!";
                    break;
                case FlagsModifier.Set:
                    stModifier = "+";
                    break;
                case FlagsModifier.Reset:
                    stModifier = "-";
                    break;
            }

            string stEdge;
            if (Rtrig)
            {
                stEdge = ">";
            }
            else if (Ftrig)
            {
                stEdge = "<";
            }
            else
            {
                stEdge = string.Empty;
            }

            return stModifier + stEdge;
        }

        /// <summary>
        /// Kept apart from the bit set; CopyFrom turns it on when AdVanguardFlags reports the
        /// source as extensible.
        /// </summary>
        public bool Extensible 
        { 
            get 
            { 
                return _bExtensible;
            }
            set
            {
                _bExtensible = value;
            }
        }


    }
}
