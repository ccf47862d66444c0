/*
 * Holds a visualization variable in memory rather than on a controller: the value lives in one
 * object field, the state is always Good, and Resume, Suspend and Release do nothing. Initialize
 * sets the path, a zero or empty default of the matching CLR type and the compiled type for a
 * TypeClass. The internal constructor then tries to parse an initial string into that same CLR
 * type and keeps the default when parsing fails. Writes replace the value and raise Changed.
 */
using System;
using System.Windows.Forms;
using System.Globalization;
using System.Diagnostics;

using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.VisuGenerated.Online.LocalVar
{
	[TypeGuidAttribute("{D6BC57C4-08CE-4564-A14B-9E23C2C325C8}")]
	[DebuggerDisplay("LocalVisualizationVariable: {_value}")]
	internal sealed class LocalVisualizationVariable : ILocalVisualizationVariable
	{
		/// <summary>
		/// Every entry has its own case in both Initialize and the parsing constructor; any other
		/// TypeClass takes the default branch, leaving a plain object and a null Type.
		/// </summary>
		internal static readonly TypeClass[] SUPPORTED_TYPES = new TypeClass[] { 
				TypeClass.Bool, 
				TypeClass.String, TypeClass.WString, 
				TypeClass.USInt, TypeClass.Byte, 
				TypeClass.UInt, TypeClass.Word, 
				TypeClass.UDInt, TypeClass.DWord, 
				TypeClass.ULInt, TypeClass.LWord, 
				TypeClass.SInt, 
				TypeClass.Int, 
				TypeClass.DInt, 
				TypeClass.LInt, 
				TypeClass.Real, 
				TypeClass.LReal,
				TypeClass.Time,
				TypeClass.Date,
				TypeClass.DateAndTime,
				TypeClass.TimeOfDay,
				TypeClass.LTime,
				TypeClass.LTimeOfDay,
				TypeClass.LDate,
				TypeClass.LDateAndTime
			};

		/// <summary>
		/// Fields stay null until Initialize is called.
		/// </summary>
		public LocalVisualizationVariable()
			: base()
		{
		}

		internal LocalVisualizationVariable(string stInstancePath, string stInitialValue, TypeClass typeClass)
		{
			// Initialize runs first so a skipped or failed parse keeps the typed zero; for example
			// "abc" for DInt leaves (Int32)0, and "70000" for Int overflows Int16 and leaves
			// (Int16)0.
			Initialize(stInstancePath, typeClass);
			if (!String.IsNullOrEmpty(stInitialValue))
			{
				unchecked
				{
					long temp = 0;
					switch (typeClass)
					{
						// Parsing is case-insensitive for "true" and "false", while "1" fails and
						// the value stays false.
						case TypeClass.Bool:
							bool boolValue = false;
							if (Boolean.TryParse(stInitialValue, out boolValue))
							{
								_value = boolValue;
							}
							break;
						case TypeClass.USInt:
						case TypeClass.Byte:
							byte byteValue = 0;
							if (Byte.TryParse(stInitialValue, out byteValue))
							{
								_value = byteValue;
							}
							break;
						// Integer cases use the default integer style of the current culture, so
						// "0x10" fails and the zero default remains.
						case TypeClass.UInt:
						case TypeClass.Word:
							ushort UIntValue = 0;
							if (UInt16.TryParse(stInitialValue, out UIntValue))
							{
								_value = UIntValue;
							}
							break;
						case TypeClass.UDInt:
						case TypeClass.DWord:
							uint UDIntValue = 0;
							if (UInt32.TryParse(stInitialValue, out UDIntValue))
							{
								_value = UDIntValue;
							}
							break;
						case TypeClass.ULInt:
						case TypeClass.LWord:
							ulong ULIntValue = 0;
							if (UInt64.TryParse(stInitialValue, out ULIntValue))
							{
								_value = ULIntValue;
							}
							break;
						case TypeClass.SInt:
							sbyte SIntValue = 0;
							if (SByte.TryParse(stInitialValue, out SIntValue))
							{
								_value = SIntValue;
							}
							break;
						case TypeClass.Int:
							short IntValue = 0;
							if (Int16.TryParse(stInitialValue, out IntValue))
							{
								_value = IntValue;
							}
							break;
						case TypeClass.DInt:
							int DintValue = 0;
							if (Int32.TryParse(stInitialValue, out DintValue))
							{
								_value = DintValue;
							}
							break;
						case TypeClass.LInt:
							if (Int64.TryParse(stInitialValue, out temp))
							{
								_value = temp;
							}
							break;
						case TypeClass.String:
						case TypeClass.WString:
							_value = stInitialValue;
							break;
						case TypeClass.Real:
							float fltValue = 0;
							// The invariant culture makes "1.5" parse to 1.5 whatever the locale,
							// while "1,5" fails and leaves 0.
							if (Single.TryParse(stInitialValue, NumberStyles.Float, CultureInfo.InvariantCulture, out fltValue))
							{
								_value = fltValue;
							}
							break;
						case TypeClass.LReal:
							double dblValue = 0;
							if (Double.TryParse(stInitialValue, NumberStyles.Float, CultureInfo.InvariantCulture, out dblValue))
							{
								_value = dblValue;
							}
							break;
						// Time and date values are taken as raw unsigned counts, so "1000" becomes
						// (UInt32)1000 while a literal such as T#1s fails and stays 0.
						case TypeClass.Time:
						case TypeClass.Date:
						case TypeClass.DateAndTime:
						case TypeClass.TimeOfDay:
							uint timeValue = 0;
							if (UInt32.TryParse(stInitialValue, out timeValue))
							{
								_value = timeValue;
							}
							break;
						// The long time and date types are handled the same way but stored as
						// 64-bit unsigned counts.
						case TypeClass.LTime:
						case TypeClass.LTimeOfDay:
						case TypeClass.LDate:
						case TypeClass.LDateAndTime:
							ulong unsignedValue = 0;
							if (UInt64.TryParse(stInitialValue, out unsignedValue))
							{
								_value = unsignedValue;
							}
							break;
						default:
							break;
					}
				}
			}
		}

		private object _value;
		private ICompiledType _type;
		private string _stInstancePath;

		#region ILocalVisualizationVariable Members

		public bool IsGood(IGlobalContext globalContext)
		{
			// Always true, since GetState returns Good unconditionally.
			return this.GetState(globalContext) == VarRefState.Good;
		}

		public VarRefState GetState(IGlobalContext globalContext)
		{
			return VarRefState.Good;
		}

		public object GetValue(IGlobalContext globalContext)
		{
			return _value;
		}

		public double GetValueAsDouble(IGlobalContext globalContext)
		{
			return Utilities.ConvertToDouble(this.GetValue(globalContext));
		}

		public string GetValueAsString(IGlobalContext globalContext)
		{
			return Convert.ToString(this.GetValue(globalContext));
		}

		public bool Resume(IGlobalContext globalContext)
		{
			return true;
		}

		public void Release(IGlobalContext globalContext)
		{
		}

		public void Suspend(IGlobalContext globalContext)
		{
		}

		public void WriteValue(object obj, IGlobalContext globalContext)
		{
			// The == operator on object compares references, so writing an equal number in a new
			// box still counts as a change; writing 5.0 twice through WriteValueAsDouble raises
			// Changed twice.
			bool bChanged = !(obj == _value);
			// The value is stored as given with no conversion to the declared type, so a double
			// written to a DInt variable stays a double.
			_value = obj;
			if (bChanged)
			{
				this.RaiseChanged();
			}
		}

		public void WriteValueAsDouble(double obj, IGlobalContext globalContext)
		{
			this.WriteValue(obj, globalContext);
		}

		public void WriteValueAsString(string obj, IGlobalContext globalContext)
		{
			this.WriteValue(obj, globalContext);
		}

		public long GetChecksum(IGlobalContext globalContext)
		{
			// The checksum is the hash code of the current value, widened to long, so it follows
			// value changes.
			return _value.GetHashCode();
		}


		public void Dispose()
		{
		}

		public PELTELOR.ElreVia.Core.LanguageModel.ICompiledType Type
		{
			get
			{
				return _type;
			}
		}

		#endregion

		#region IVisuOnlineVariable Members

		public IVisualElementIEC OwningElement
		{
			get
			{
				// This variable is not attached to any visual element.
				return null;
			}
		}

		public string InstancePath
		{
			get
			{
				return _stInstancePath;
			}
		}

		public void Initialize(string stInstancePath, TypeClass typeClass)
		{
			// A null path is rejected before any field changes.
			if (stInstancePath == null)
			{
				throw new ArgumentNullException("stInstancePath");
			}
			_stInstancePath = stInstancePath;
			switch (typeClass)
			{
				case TypeClass.Bool:
					_value = false;
					_type = TypeUtilities.BoolType;
					break;
				// String and WString share an empty-string default but receive different compiled
				// types.
				case TypeClass.WString:
					_value = String.Empty;
					_type = TypeUtilities.WStringType;
					break;
				case TypeClass.USInt:
				case TypeClass.Byte:
					_value = (Byte)0;
					_type = TypeUtilities.USintType;
					break;
				case TypeClass.UInt:
				case TypeClass.Word:
					_value = (UInt16)0;
					_type = TypeUtilities.UIntType;
					break;
				case TypeClass.UDInt:
				case TypeClass.DWord:
					_value = (UInt32)0;
					_type = TypeUtilities.UDIntType;
					break;
				case TypeClass.ULInt:
				case TypeClass.LWord:
					_value = (UInt64)0;
					_type = TypeUtilities.ULIntType;
					break;
				case TypeClass.SInt:
					_value = (SByte)0;
					_type = TypeUtilities.SintType;
					break;
				case TypeClass.Int:
					_value = (Int16)0;
					_type = TypeUtilities.IntType;
					break;
				case TypeClass.DInt:
					_value = (Int32)0;
					_type = TypeUtilities.DIntType;
					break;
				case TypeClass.LInt:
					_value = (Int64)0;
					_type = TypeUtilities.LIntType;
					break;
				case TypeClass.Real:
					_value = (Single)0;
					_type = TypeUtilities.RealType;
					break;
				case TypeClass.LReal:
					_value = (Double)0;
					_type = TypeUtilities.LRealType;
					break;
				case TypeClass.Time:
					_value = (UInt32)0;
					_type = TypeUtilities.TimeType;
					break;
				case TypeClass.Date:
					_value = (UInt32)0;
					_type = TypeUtilities.DateType;
					break;
				case TypeClass.DateAndTime:
					_value = (UInt32)0;
					_type = TypeUtilities.DateAndTimeType;
					break;
				case TypeClass.TimeOfDay:
					_value = (UInt32)0;
					_type = TypeUtilities.TimeOfDayType;
					break;
				case TypeClass.LTime:
					_value = (UInt64)0;
					_type = TypeUtilities.LTimeType;
					break;
				case TypeClass.LDate:
					_value = (UInt64)0;
					_type = TypeUtilities.LDateType;
					break;
				case TypeClass.LDateAndTime:
					_value = (UInt64)0;
					_type = TypeUtilities.LDateAndTimeType;
					break;
				case TypeClass.LTimeOfDay:
					_value = (UInt64)0;
					_type = TypeUtilities.LTimeOfDayType;
					break;
				case TypeClass.String:
					_value = String.Empty;
					_type = TypeUtilities.StringType;
					break;
				default:
					// Unsupported classes get a bare object, so GetValueAsString yields the
					// object's type name and Type is null.
					_value = new object();
					_type = null;
					break;
			}
		}

		#endregion

		#region Event hosting
		public event EventHandler Changed;

		private void RaiseChanged()
		{
			// Handlers are invoked only when at least one is subscribed.
			if (null != Changed)
				Changed(this, EventArgs.Empty);
		}
		#endregion
	}
}
