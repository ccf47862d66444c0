/*
 * Models one machine register for the allocator, tracking a use count, a lock flag and whether it
 * was ever used. Aliases are other registers sharing its storage: allocation succeeds only when
 * neither this register nor any alias is used or locked. For general-purpose registers, Use on a
 * register already in use asks the CPU to emit a push and raises the count, and Free lowers it
 * with a matching pop, so Use and Free must be called in balanced pairs.
 */
namespace PELTELOR.ElreVia.Codex86_64.V351400
{
    public class Register
    {
        CPUx86_64 _cpu;
        Register[] _aliases;
        Register _partnerReg;

        public Register(CPUx86_64 cpu, byte num, Registername name, RegisterType type)
        {
            _cpu = cpu;
            _name = name;
            _num = num;
            _type = type;
        }


        public Register PartnerReg
        {
            get
            {
                return _partnerReg;
            }
            set
            {
                _partnerReg = value;
            }
        }

        public void SetAliases(params Register[] aliases)
        {
            _aliases = aliases;
        }

        readonly Registername _name;
        readonly byte _num;
        readonly RegisterType _type;

        int _used = 0;
        bool _locked = false;
        bool _everUsed = false;

        public bool IsXMMReg
        {
            get { return _type != RegisterType.GP; }
        }

        public bool IsGP
        {
            get { return _type == RegisterType.GP; }
        }

        public byte Num
        {
            get { return _num; }
        }

        public byte NumMod8
        {
            get { return (byte)(_num % 8); }
        }

        public Registername Name
        {
            get { return _name; }
        }

        public RegisterType Type
        {
            get { return _type; }
        }

        /// <summary>
        /// The setter collapses the count to 0 or 1, discarding any nested push depth.
        /// </summary>
        public bool Used
        {
            get { return _used > 0; }
            set { _used = value ? 1 : 0; }
        }

        public bool CanBeAllocated()
        {
            if (Locked) return false;
            if (Used) return false;
            if (_aliases != null)
            {
                foreach (Register other in _aliases)
                {
                    if (other.Used || other.Locked) return false;
                }
            }
            return true;
        }

        public int Usage
        {
            get { return _used; }
        }

        public bool EverUsed
        {
            get { return _everUsed; }
            set { _everUsed = value; }
        }


        public bool IsAllocated()
        {
            return Used;
        }

        public bool Allocate()
        {
            if (!CanBeAllocated()) return false;

            Used = true;
            EverUsed = true;
            return true;
        }

        /// <summary>
        /// Expects PartnerReg cleared and the count back at exactly 1; a failed check only raises a
        /// CPU assertion, and Used is still cleared.
        /// </summary>
        public void Deallocate()
        {
            if (PartnerReg != null)
            {
                _cpu.Assert(PartnerReg == null, $"Partner Register must be set to null before deallocating.");
            }
            if (Used)
            {
                _cpu.Assert(Usage == 1, "Register was pushed to stack, but never poped.");
                Used = false;
            }
        }


        public bool Locked
        {
            get { return _locked; }
            set { _locked = value; }
        }

        public void Lock()
        {
            _locked = true;
        }

        public void Unlock()
        {
            _locked = false;
        }




        /// <summary>
        /// Free GP registers and all non-GP registers go through Allocate, which can return false.
        /// Example: the first Use sets the count to 1, a second pushes and sets 2, and two Free
        /// calls pop and then deallocate.
        /// </summary>
        public bool Use()
        {
            if (IsGP && _used > 0)
            {
                _cpu.CodePush(this);
                _used++;
                EverUsed = true;
                return true;
            }
            else return Allocate();
        }

        public void Free()
        {
            // Only GP registers may be freed this way; for any other register it asserts and
            // changes nothing.
            if (IsGP)
            {
                if (_used > 1)
                {
                    --_used;
                    _cpu.CodePop(this);
                }
                else Deallocate();
            }
            else _cpu.Assert(false, $"Invalid register usage");
        }


        /// <summary>
        /// GP registers decide by their name's value because their Num holds only the low three
        /// bits; other registers decide by Num.
        /// </summary>
        public bool NeedsREX
        {
            get
            {
                if (!IsGP) return _num >= 8;
                return (byte)Name >= 8;
            }
        }

        public bool NeedsREXForByteAccess
        {
            get
            {
                if (!IsGP) return false;
                // True only for GP names with values 4 to 7; every other register, extended ones
                // included, reports false.
                if ((byte)Name >= 4 && (byte)Name <= 7) return true;
                return false;
            }
        }

        public bool UpToDate
        {
            get
            {
                return EverUsed;
            }
        }
    }
}
