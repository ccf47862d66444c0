/*
 * Stores the flag bits of an operand (Operand keeps one Flags instance) in a single int that is
 * serialized and copied with the object. The IFlags properties read and write single bits. The
 * IFlags2 properties and Modifier treat the two lowest bits together as one four-state field: 00
 * normal, 01 negation, 10 set and 11 reset. Most setters, CopyFrom and the Modifier setter also
 * mark the object Fixed when Common.NewSemantics is on, but Jump and Return do not. Equality
 * compares the six flag properties, and CopyFrom takes state from any IFlags implementation.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Safety.NWLImplementation
{
    #region IFlags
    [TypeGuid("{05B8AF31-F58F-4ea0-BC91-B0F03412AAF9}")]
    [StorageVersion("3.4.4.70")]
    public class Flags : GenericObject2, IFlags2, IFlags, IEquatable<Flags>
    {
        /// <summary>
        /// Bit field holding every flag, with 0 meaning no modifier and no other bit set. Its two
        /// lowest bits form the modifier field that Negation2, Set2, Reset and Modifier read
        /// together.
        /// </summary>
        [DefaultSerialization("Flags")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        // Flags of Instance/Variable
        private int _iFlags = 0;

        // true if user has changed symbol flags
        [DefaultSerialization("Fixed")]
        [StorageVersion("3.4.5.40-3.4.999.999;3.5.2.30-3.5.2.999;3.5.3.10")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private bool _bFixed = false;

        /// <summary>
        /// The first three masks share the two low bits, so the Reset pattern 0x03 is the Negation
        /// and Set bits both on. The remaining masks are single independent bits.
        /// </summary>
        const int _ciNegation = 0x01;
        const int _ciSet      = 0x02;
        const int _ciReset    = 0x03;
        const int _ciJump     = 0x04;
        const int _ciReturn   = 0x08;
        const int _ciRtrig    = 0x10;
        const int _ciFtrig    = 0x20;

        public Flags()
            : base()
        {
        }

        #region IFlags Members

        public bool Negation
        {
            // Tests only bit 0x01, so it also reads true when the modifier field holds the Reset
            // pattern 0x03.
            get { return (_iFlags & _ciNegation) != 0; }
            set
            {
                if (value)
                    _iFlags |= _ciNegation;
                else
                    _iFlags &= ~_ciNegation;

                // The flags are marked as user-changed only under the new semantics; otherwise
                // Fixed keeps its value.
                if (Common.NewSemantics)
                    _bFixed = true;
            }
        }

        /// <summary>Gets or sets the sets.</summary>
        /// <value>The sets.</value>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Naming", "AvoidReservedWords")]
        public bool Set
        {
            // Tests only bit 0x02, so like Negation it reads true in the Reset state. The setter
            // leaves the Negation bit alone, so setting Negation and then Set to true gives 0x03.
            get { return (_iFlags & _ciSet) != 0; }
            set
            {
                if (value)
                    _iFlags |= _ciSet;
                else
                    _iFlags &= ~_ciSet;

                if (Common.NewSemantics)
                    _bFixed = true;
            }
        }

        public bool Jump
        {
            get { return (_iFlags & _ciJump) != 0; }
            // Unlike the Negation, Set, Rtrig and Ftrig setters, this one changes bit 0x04 without
            // marking the flags Fixed.
            set
            {
                if (value)
                    _iFlags |= _ciJump;
                else
                    _iFlags &= ~_ciJump;
            }
        }

        /// <summary>Gets or sets the return.</summary>
        /// <value>The return.</value>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Naming", "AvoidReservedWords")]
        public bool Return
        {
            get { return (_iFlags & _ciReturn) != 0; }
            // Same as Jump: it changes bit 0x08 and leaves Fixed untouched.
            set
            {
                if (value)
                    _iFlags |= _ciReturn;
                else
                    _iFlags &= ~_ciReturn;
            }
        }

        public bool Rtrig
        {
            // Independent bit 0x10. Nothing here clears Ftrig when this is set, so both can be on
            // at once.
            get { return (_iFlags & _ciRtrig) != 0; }
            set
            {
                if (value)
                    _iFlags |= _ciRtrig;
                else
                    _iFlags &= ~_ciRtrig;

                if (Common.NewSemantics)
                    _bFixed = true;
            }
        }

        public bool Ftrig
        {
            get { return (_iFlags & _ciFtrig) != 0; }
            set
            {
                if (value)
                    _iFlags |= _ciFtrig;
                else
                    _iFlags &= ~_ciFtrig;

                if (Common.NewSemantics)
                    _bFixed = true;
            }
        }

        #endregion IFlags Members

        #region IEquatable member...

        public override bool Equals( object obj )
        {
            // A null argument goes to the base implementation, and any object that is not a Flags
            // raises InvalidCastException, so comparing against another type throws.
            if( obj == null )
                return base.Equals(obj);

            if( !(obj is Flags) )
                // Aber falscher Typ, daher InvalidCastException
                throw new InvalidCastException("obj is not a flag");

            return Equals( obj as Flags );
        }

        public override int GetHashCode()
        {
            // Hashes the raw bit field, while Equals(Flags) compares the six flag properties.
            // Fixed takes part in neither.
            return _iFlags.GetHashCode();
        }

        public bool Equals( Flags other )
        {
            // Compares each property pair. Because Negation and Set are compared as separate bits,
            // the modifier field is covered as well, so a Reset value (0x03) equals only another
            // Reset.
            return other != null
                && other.Ftrig == Ftrig
                && other.Rtrig == Rtrig
                && other.Jump == Jump
                && other.Negation == Negation
                && other.Return == Return
                && other.Set == Set
                ? true
                : false;
        }
        #endregion

        #region IFlags2 Members

        public bool Negation2
        {
            get
            {
                // True only when the two-bit field is exactly 01. In the Reset state (11),
                // Negation2 is false even though Negation is true.
                return (_iFlags & (_ciSet | _ciReset)) == _ciNegation;
            }
            set
            {
                // Clears both modifier bits first, so the field ends as 01 for true or 00 for
                // false and never carries Set alongside.
                _iFlags&= ~(_ciSet | _ciReset);

                if (value)
                    _iFlags|= _ciNegation;
                else
                    _iFlags&= ~_ciNegation;

                if (Common.NewSemantics)
                    _bFixed = true;
            }
        }

        public bool Set2
        {
            get
            {
                return (_iFlags & (_ciSet | _ciReset)) == _ciSet;
            }
            set
            {
                // Only the Negation bit is cleared first. True gives 10, and false gives 00
                // because bit 0x02 is then cleared as well.
                _iFlags&= ~_ciNegation;

                if (value)
                    _iFlags|= _ciSet;
                else
                    _iFlags&= ~_ciSet;

                if (Common.NewSemantics)
                    _bFixed = true;
            }
        }

        public bool Reset
        {
            get
            {
                return (_iFlags & (_ciSet | _ciReset)) == _ciReset;
            }
            set
            {
                // Sets or clears both low bits together: true gives 11 and false gives 00.
                // Assigning false therefore also removes a Negation or Set modifier.
                if (value)
                    _iFlags|= _ciReset;
                else
                    _iFlags&= ~_ciReset;

                if (Common.NewSemantics)
                    _bFixed = true;
            }
        }

        public void CopyFrom(IFlags flagsSource)
        {
            if(flagsSource==null) throw new ArgumentNullException("flagsSource");


            // A Flags source has its raw int copied in one step, while other IFlags
            // implementations are copied property by property below.
            Flags flags = flagsSource as Flags;
            
            if(flags!=null)
            {
                this._iFlags = flags._iFlags;
            }
            else
            {
                // Copying Negation and Set one at a time rebuilds the modifier field. A Reset
                // source reports both as true, so this object ends with both bits on (0x03).
                this.Negation = flagsSource.Negation;

                this.Rtrig = flagsSource.Rtrig;
                this.Ftrig = flagsSource.Ftrig;

                this.Set = flagsSource.Set;

                this.Jump = flagsSource.Jump;
                this.Return = flagsSource.Return;
            }
            
            // Under the new semantics the copy counts as a user change even if the individual
            // setters were bypassed by the raw copy.
            if (Common.NewSemantics)
                this.Fixed = true;

            // Extensibility is only ever added here. Copying from a source not marked extensible
            // leaves this object's marking as it was.
            if (AdVanguardFlags.GetFlagsExtensible(flags))
                AdVanguardFlags.SetFlagsExtensible(this, true);
        }


        public FlagsModifier Modifier
        {
            get
            {
                // Each check compares the two-bit field to a different value, so at most one can
                // match and the order does not change the result. Every other pattern falls
                // through to Normal.
                if (Negation2)
                    return FlagsModifier.Negation;

                if (Set2)
                    return FlagsModifier.Set;

                if (Reset)
                    return FlagsModifier.Reset;

                return FlagsModifier.Normal;
            }
            set
            {
                switch (value)
                {
                    case FlagsModifier.Normal:
                        // Normal is reached by clearing both modifier bits through Reset = false.
                        // No case touches the Jump, Return, Rtrig or Ftrig bits.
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

                // Fixed is set even for a value outside the four cases, which changes no bits.
                if (Common.NewSemantics)
                    Fixed = true;
            }
        }

        /// <summary>
        /// Plain flag with no side effect. Other members only ever set it to true, so only an
        /// assignment here turns it off again.
        /// </summary>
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
    }
    #endregion
}
