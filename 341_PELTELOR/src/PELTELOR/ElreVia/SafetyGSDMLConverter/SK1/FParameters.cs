/*
 * Models the F-parameters. Each has a name, a type code and, if packed into a byte, a BitField
 * giving its first and last bit. RangeParameter adds min and max. AbstractEnumParameter adds a
 * list of allowed values and abstract mappings from each value to a symbol and a number, which
 * five concrete classes supply. InitData on both copies values from interface instances and keeps
 * the name, type and bit field as constructed. FParameterCRC reads these members to build its
 * checksums.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.ExternalConverter;

namespace PELTELOR.ElreVia.SafetyGSDMLConverter.SK1
{
	[ConditionalActivateMessages("AP.Safety")]
	internal class BitField
	{
		/// <summary>
		/// Bit ranges inside the bytes that CreateCRC1 packs. CheckiPar, SIL, CRC length and CRC
		/// seed share one byte; passivation, Block_ID and Par_Version share the other. The
		/// constructors below pass literals equal to these values.
		/// </summary>
		public const byte F_Check_iPar_FirstBit = 1;

		public const byte F_Check_iPar_LastBit = 1;

		public const byte F_SIL_FirstBit = 2;

		public const byte F_SIL_LastBit = 3;

		public const byte F_CRC_Length_FirstBit = 4;

		public const byte F_CRC_Length_LastBit = 5;

		public const byte F_CRC_Seed_FirstBit = 6;

		public const byte F_CRC_Seed_LastBit = 6;

		public const byte F_Passivation_FirstBit = 0;

		public const byte F_Passivation_LastBit = 0;

		public const byte F_Block_ID_FirstBit = 3;

		public const byte F_Block_ID_LastBit = 5;

		public const byte F_Par_Version_FirstBit = 6;

		public const byte F_Par_Version_LastBit = 7;

		internal byte FirstBit { get; private set; }

		internal byte LastBit { get; private set; }

		internal BitField(byte firstBit, byte lastBit)
		{
			this.FirstBit = firstBit;
			this.LastBit = lastBit;
		}
	}

	[ConditionalActivateMessages("AP.Safety")]
	internal abstract class AbstractFParameter<T> : IFParameter<T>
	{
		private readonly string _name;

		private readonly byte _type;

		private BitField _bitField;

		public T DefaultValue { get; set; }

		public bool Changeable { get; set; }

		public bool Visible { get; set; }

		public string Name
		{
			get
			{
				return this._name;
			}
		}

		internal byte Type
		{
			get
			{
				return this._type;
			}
		}

		/// <summary>
		/// Leaves Name null and Type 0; FParameterRecordData builds its range parameters this way.
		/// </summary>
		protected AbstractFParameter()
		{
		}

		protected AbstractFParameter(string name, byte type)
		{
			this._name = name;
			this._type = type;
		}

		internal BitField BitField
		{
			get
			{
				return this._bitField;
			}
			set
			{
				// Only type 0 parameters may have a bit field; types 2 and 3 are whole words.
				ExceptionFactory.Assert(this.Type == 0);
				this._bitField = value;
			}
		}

		internal byte BitOffset
		{
			get
			{
				// Without a bit field the offset is 0, so whole-word parameters are hashed with
				// offset 0.
				if (this.BitField == null)
				{
					return 0;
				}
				return this.BitField.FirstBit;
			}
		}

		/// <summary>
		/// For example, SIL's bits 2 to 3 give length 2. Without a bit field, type 2 gives 16 and
		/// type 3 gives 32, and any other type fails the assertion.
		/// </summary>
		internal uint BitLength
		{
			get
			{
				if (this.BitField != null)
				{
					return (uint)this.BitField.LastBit - (uint)this.BitField.FirstBit + 1U;
				}
				if (this.Type == 2)
				{
					return 16U;
				}
				ExceptionFactory.Assert(this.Type == 3);
				return 32U;
			}
		}
	}

	[ConditionalActivateMessages("AP.Safety")]
	internal class RangeParameter<T> : AbstractFParameter<T>, IRangeParameter<T>, IFParameter<T>
	{
		public T Max { get; set; }

		public T Min { get; set; }

		internal RangeParameter()
		{
		}

		internal RangeParameter(string name, byte type) : base(name, type)
		{
		}

		/// <summary>
		/// Copies visibility, changeability, default and range but not the name or type, so the
		/// target keeps its own description.
		/// </summary>
		internal void InitData(IRangeParameter<T> other)
		{
			this.Visible = other.Visible;
			this.Changeable = other.Changeable;
			this.DefaultValue = other.DefaultValue;
			this.Min = other.Min;
			this.Max = other.Max;
		}
	}

	[ConditionalActivateMessages("AP.Safety")]
	internal abstract class AbstractEnumParameter<T> : AbstractFParameter<T>, IEnumParameter<T>, IFParameter<T>
	{
		public IList<T> AllowedValues { get; private set; }

		protected AbstractEnumParameter(string name, byte type) : base(name, type)
		{
			this.AllowedValues = new System.Collections.Generic.List<T>();
		}

		/// <summary>
		/// The allowed values go into a new List, so later changes to the source's list do not
		/// reach this parameter. A null list fails the assertion.
		/// </summary>
		internal void InitData(IEnumParameter<T> other)
		{
			this.Visible = other.Visible;
			this.Changeable = other.Changeable;
			this.DefaultValue = other.DefaultValue;
			ExceptionFactory.Assert(other.AllowedValues != null);
			this.AllowedValues = new System.Collections.Generic.List<T>(other.AllowedValues);
		}

		/// <summary>
		/// GetSymbol returns null for values it does not map; GetValue in every subclass casts the
		/// enum to its number.
		/// </summary>
		internal abstract string GetSymbol(T enumValue);

		internal abstract ushort GetValue(T enumValue);
	}

	[ConditionalActivateMessages("AP.Safety")]
	internal class FCheckiPar : AbstractEnumParameter<FCheckiParValue>
	{
		internal FCheckiPar() : base("F_Check_iPar", 0)
		{
			base.BitField = new BitField(1, 1);
		}

		internal override string GetSymbol(FCheckiParValue enumValue)
		{
			switch (enumValue)
			{
			case FCheckiParValue.NoCheck:
				return "NoCheck";
			case FCheckiParValue.Check:
				return "Check";
			default:
				return null;
			}
		}

		internal override ushort GetValue(FCheckiParValue enumValue)
		{
			return (ushort)enumValue;
		}
	}

	[ConditionalActivateMessages("AP.Safety")]
	internal class FSil : AbstractEnumParameter<FSILValue>
	{
		internal FSil() : base("F_SIL", 0)
		{
			base.BitField = new BitField(2, 3);
		}

		internal override string GetSymbol(FSILValue enumValue)
		{
			switch (enumValue)
			{
			case FSILValue.NoSIL:
				return "NoSIL";
			case FSILValue.SIL1:
				return "SIL1";
			case FSILValue.SIL2:
				return "SIL2";
			case FSILValue.SIL3:
				return "SIL3";
			default:
				return null;
			}
		}

		internal override ushort GetValue(FSILValue enumValue)
		{
			return (ushort)enumValue;
		}
	}

	[ConditionalActivateMessages("AP.Safety")]
	internal class FCRCLength : AbstractEnumParameter<FCRCLengthValue>
	{
		internal FCRCLength() : base("F_CRC_Length", 0)
		{
			base.BitField = new BitField(4, 5);
		}

		internal override string GetSymbol(FCRCLengthValue enumValue)
		{
			switch (enumValue)
			{
			case FCRCLengthValue.Use3ByteCrc:
				return "3-Byte-CRC";
			case FCRCLengthValue.Use4ByteCrc:
				return "4-Byte-CRC";
			default:
				return null;
			}
		}

		internal override ushort GetValue(FCRCLengthValue enumValue)
		{
			return (ushort)enumValue;
		}
	}

	[ConditionalActivateMessages("AP.Safety")]
	internal class FCRCSeed : AbstractEnumParameter<FCrcSeedValue>
	{
		internal FCRCSeed() : base("F_CRC_Seed", 0)
		{
			base.BitField = new BitField(6, 6);
		}

		/// <summary>
		/// Only Crc24_32 has a symbol, so any other allowed value fails the symbol assertion when
		/// the description CRC is built from several values.
		/// </summary>
		internal override string GetSymbol(FCrcSeedValue enumValue)
		{
			if (enumValue == FCrcSeedValue.Crc24_32)
			{
				return "CRC24_32";
			}
			return null;
		}

		internal override ushort GetValue(FCrcSeedValue enumValue)
		{
			return (ushort)enumValue;
		}
	}

	[ConditionalActivateMessages("AP.Safety")]
	internal class FPassivation : AbstractEnumParameter<FPassivationValue>
	{
		internal FPassivation() : base("F_Passivation", 0)
		{
			base.BitField = new BitField(0, 0);
		}

		internal override string GetSymbol(FPassivationValue enumValue)
		{
			switch (enumValue)
			{
			case FPassivationValue.DeviceModule:
				return "DeviceModule";
			case FPassivationValue.Channel:
				return "Channel";
			default:
				return null;
			}
		}

		internal override ushort GetValue(FPassivationValue enumValue)
		{
			return (ushort)enumValue;
		}
	}
}
