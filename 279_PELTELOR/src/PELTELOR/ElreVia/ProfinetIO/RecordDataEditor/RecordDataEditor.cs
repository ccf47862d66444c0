/*
 * Lets a tree-table cell edit one typed value inside a PROFINET record's byte array, described by
 * a GSDML value-item reference. ValueRef holds where the value sits (byte offset, bit offset, bit
 * length, length) and its PN data type, classifies that type, and builds enumeration choices from
 * the referenced value item. DataRefCellEditor.BeginEdit wraps the node's record bytes in a
 * ValueEncoder, reads the current value and returns an editor control chosen by data type.
 * AcceptEdit rebuilds the reference from the same node, parses the control's content and writes it
 * back into those bytes, so the control type BeginEdit creates must be the one AcceptEdit expects
 * for that data type. NumericTextBox filters keystrokes for the numeric editor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditor.IO;
using PELTELOR.ElreVia.DeviceEditor.IO.UI;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Globalization;

namespace PELTELOR.ElreVia.ProfinetIO.RecordDataEditor
{
	/// <summary>
	/// Position and type of one value within record data, taken from a GSDML value-item reference.
	/// </summary>
	class ValueRef
	{
		/// <summary>
		/// Id of the GSDML value item whose assignments become enumeration choices; when null or
		/// empty, CreateEnumValues yields an empty list.
		/// </summary>
		readonly string valueItemTarget;

		/// <summary>
		/// Built lazily on the first CreateEnumValues call and reused afterwards, so later calls
		/// return that first list whatever profile they pass.
		/// </summary>
		List<KeyValuePair<IConvertible, string>> enumValues;

		internal ValueRef (ValueItemReferenceT valueItemRef) 
		{
			this.valueItemTarget = valueItemRef.ValueItemTarget;
			this.DataType = this.GetDataType(valueItemRef);
			this.ByteOffset = valueItemRef.ByteOffset;
			this.BitOffset = valueItemRef.BitOffset;

			int value;
			// BitLength stays 0 when the attribute is empty or not an integer.
			if (!string.IsNullOrEmpty(valueItemRef.BitLength) && int.TryParse(valueItemRef.BitLength, out value))
			{
				this.BitLength = value;
			}
			this.Length = valueItemRef.Length;

		}

		/// <summary>
		/// Runs the main constructor, then sets both offsets to zero so the value is addressed from
		/// the start of the buffer.
		/// </summary>
		internal ValueRef (ValueItemReferenceT valueItemRef, UInt32 byteOffset) : this (valueItemRef)
		{
			this.ByteOffset = 0;
			this.BitOffset = 0;
		}

		internal static ValueRef Create (ValueItemReferenceT valueItemRef)
		{	
			ValueRef dRef = new ValueRef (valueItemRef);
			return dRef;
		}

		/// <summary>
		/// Only these three reference types carry a DataType; any other reference throws.
		/// </summary>
		PNDataType GetDataType (ValueItemReferenceT valueItemRef)
		{
			if (valueItemRef is RecordDataRefT)
			{
				var v = valueItemRef as RecordDataRefT;
				return PNDataTypeConverter.GetDataType (v.DataType);
			}
			else if (valueItemRef is UnitDiagTypeItemTRef)
			{
				var v = valueItemRef as UnitDiagTypeItemTRef;
				return PNDataTypeConverter.GetDataType (v.DataType);
			}
			else if (valueItemRef is ProfileUnitDiagTypeItemTRef)
			{
				var v = valueItemRef as ProfileUnitDiagTypeItemTRef;
				return PNDataTypeConverter.GetDataType (v.DataType);
			}
			else
				throw new Exception("Unknown GSDML-ValueItemType");
		}
		
		/// <summary>
		/// Each assignment's Content is converted to a number of this DataType and paired with the
		/// text its TextId resolves to, e.g. content "1" gives (1, caption). Assignments that fail
		/// to convert are left out, and non-numeric types give an empty list.
		/// </summary>
		public List<KeyValuePair<IConvertible, string>> CreateEnumValues (ISO15745Profile gsd)
		{
			if (this.enumValues == null)
			{
				this.enumValues = new List<KeyValuePair<IConvertible, string>> ();
				if (this.IsNumeric)
				{
					var factory = new GSDMLValue (this.DataType);
					if (!string.IsNullOrEmpty (this.valueItemTarget))
					{
						var valueItem = gsd.GetValueItem (this.valueItemTarget);
						if (valueItem.Assignments != null)
						{
							foreach (var a in valueItem.Assignments) 
							{						
								var capt = gsd.GetExternalText (a.TextId);
								IConvertible val = null;
								if (factory.TryConvertNumber (a.Content, out val))
								{
									var kvp = new KeyValuePair<IConvertible, string> (val, capt);
									this.enumValues.Add (kvp);
								}
							}
						}
					}
				}
			}
			return this.enumValues; 
		}

		internal PNDataType DataType { get; private set; }

		/// <summary>
		/// Recomputed from DataType on every read.
		/// </summary>
		internal TypeCode TypeCode { get { return PNDataTypeConverter.GetTypeCode(this.DataType); } }

		internal UInt32 ByteOffset { get; private set; }	

		internal bool IsBitfield { get { return this.DataType == PNDataType.Bit ||
				this.DataType == PNDataType.BitArea; } }

		internal byte BitOffset { get; private set;}

		internal int BitLength { get; private set; } 

		internal UInt16 Length { get; private set;}

		internal bool IsTimeSpan { get { return this.CheckIsTimeSpan(this.DataType); } }

		internal bool CheckIsTimeSpan (PNDataType dataType) 
		{
			if (dataType == PNDataType.TimeDifference16 ||
			    dataType == PNDataType.TimeDifference32 ||
			    dataType == PNDataType.NetworkTimeDifference)
			{
				return true;
			}
			return false;
		}

		internal bool IsDate { get { return this.CheckIsDateTime(this.DataType); } }

		internal bool CheckIsDateTime (PNDataType dataType)
		{ 
			switch (dataType) 
			{
			case PNDataType.TimeOfDaywithdateindication:
			case PNDataType.BinaryDate:
			case PNDataType.TimeOfDaywithoutdateindication:
			case PNDataType.NetworkTime:
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// Byte width of a CLR numeric type, e.g. Int16 gives 2 and Double gives 8; non-numeric
		/// codes throw.
		/// </summary>
		internal static int GetByteLength (TypeCode typeCode)
		{
			switch (typeCode) 
			{
			case TypeCode.SByte:
			case TypeCode.Byte:
				return 1;
			case TypeCode.Int16:
			case TypeCode.UInt16:
				return 2;
			case TypeCode.Int32:
			case TypeCode.UInt32:
				return 4;
			case TypeCode.Int64:
			case TypeCode.UInt64:
				return 8;
			case TypeCode.Single:
				return 4;
			case TypeCode.Double:
				return 8;
			default:
				throw new Exception("unhabdled typeCOde");
			}
		}

		/// <summary>
		/// Single and Double count as signed, so float fields accept a minus sign.
		/// </summary>
		internal bool IsSigned { get { return this.CheckIsSigned(PNDataTypeConverter.GetTypeCode(this.DataType));} }

		bool CheckIsSigned (TypeCode typeCode)
		{
			switch (typeCode) 
			{
			case TypeCode.SByte:
			case TypeCode.Int16:
			case TypeCode.Int32:
			case TypeCode.Int64:
			case TypeCode.Single:
			case TypeCode.Double:
				return true;
			default:
				return false;
			}
		}

		internal bool IsFloat { get { return PNDataTypeConverter.IsFloat(this.DataType); } }

		internal bool IsFixed { get { return PNDataTypeConverter.IsFixed(this.DataType); } }

		internal bool IsNumeric { get { return PNDataTypeConverter.CheckIsNumeric(this.DataType); } }

		/// <summary>
		/// Only VisibleString and OctetString are strings; AcceptEdit handles VisibleString as text
		/// and OctetString as a byte list.
		/// </summary>
		internal bool IsString { get { switch (this.DataType) 
			{
			case PNDataType.VisibleString:
			case PNDataType.OctetString:
				return true;
			default:
				return false;
			} } }

		internal bool IsVisibleString { get { return this.DataType == PNDataType.VisibleString; } }
	
		/// <summary>
		/// Maps a CLR numeric type code to the matching IEC type class; any other code throws.
		/// </summary>
		internal static TypeClass GetIECTypeClass (TypeCode typeCode)
		{
			switch (typeCode) 
			{
				case TypeCode.Byte:
					return TypeClass.Byte;
				case TypeCode.SByte:
					return TypeClass.SInt;
				case TypeCode.Int16:
					return TypeClass.Int;
				case TypeCode.UInt16:
					return TypeClass.UInt;
				case TypeCode.Int32:
					return TypeClass.DInt;
				case TypeCode.UInt32:
					return TypeClass.UDInt;
				case TypeCode.Int64:
					return TypeClass.LInt;
				case TypeCode.UInt64:
					return TypeClass.ULInt;
				case TypeCode.Single:
					return TypeClass.Real;
				case TypeCode.Double:
					return TypeClass.LReal;
				default:
					throw new Exception("no TypeClass");
			}
		}
	}

	/// <summary>
	/// Tree-table cell editor for record parameters: BeginEdit creates the control and AcceptEdit
	/// writes its result back into the record bytes.
	/// </summary>
	class DataRefCellEditor : ITreeTableViewEditor
	{
		#region ITreeTableViewEditor Members

		/// <summary>
		/// Returns null when the model node is not a UsrPrmNode, or when reading a date or time
		/// span throws.
		/// </summary>
		public Control BeginEdit (TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			var usrPrmNode = node.View.GetModelNode(node) as UsrPrmNode;
			if (usrPrmNode != null)
			{
				// Reads below come from the record's current bytes, so the editor opens with the
				// stored value.
				var valueEncoder = new ValueEncoder (usrPrmNode.RecordData.data);
				var tv = node.View;
				var dataRef = DataRef.Create (usrPrmNode.RecordDataRef);
				var formatter = new ValueFormatter (usrPrmNode.Gsd);
				if (dataRef.IsNumeric)
				{
					var enums = dataRef.CreateEnumValues (usrPrmNode.Gsd);
					// A numeric value with enumeration choices is edited as a dropdown list
					// instead of free text.
					if (enums.Count > 0)
					{
						var val = valueEncoder.ReadNumber ((ValueRef)dataRef);
						var comboBox = new System.Windows.Forms.ComboBox ();
						comboBox.BackColor = tv.BackColor;
						comboBox.Bounds = node.GetBounds (nColumnIndex, CellBoundsPortion.Value);
						comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
						comboBox.Font = tv.Font;
						comboBox.ForeColor = tv.ForeColor;
						comboBox.IntegralHeight = true;
						comboBox.Sorted = false;
						comboBox.DataSource = enums;
						// Symbolic mode shows the captions and otherwise the raw numbers;
						// ValueMember is Key in both, so SelectedValue is always the number.
						if (usrPrmNode.Model.Symbolic)
						{
							comboBox.DisplayMember = "Value";
						}
						else
						{
							comboBox.DisplayMember = "Key";
						}
						comboBox.ValueMember = "Key";
						// Gives the unparented combo box its own binding context so the data
						// source binds and SelectedValue can be set before the control is shown.
						comboBox.BindingContext = new BindingContext ();
						comboBox.SelectedValue = val;
						return comboBox;
					}
					else if (dataRef.DataType == PNDataType.Bit)
					{
						// A single bit gets a zero-size check box with bEditComplete set, so the
						// edit ends at once and AcceptEdit toggles the bit.
						var cBox = new CheckBox ();
						cBox.Bounds = Rectangle.Empty;
						bEditComplete = true;
						return cBox;
					}
					else
					{
						var nTextBox = new NumericTextBox ();
						nTextBox.BackColor = tv.BackColor;
						nTextBox.Bounds = node.GetBounds (nColumnIndex, CellBoundsPortion.Value);
						nTextBox.Font = tv.Font;
						nTextBox.ForeColor = tv.ForeColor;
						nTextBox.IsSigned = dataRef.IsSigned;
						nTextBox.IsFloat = dataRef.IsFloat;
						nTextBox.IsFixed = dataRef.IsFixed;
						nTextBox.Text = formatter.FormatIEC (dataRef, valueEncoder);
						return nTextBox;
					}
				}
				else if (dataRef.IsString)
				{
					if (dataRef.IsVisibleString)
					{
						var textBox = CreateTextBox (node, nColumnIndex, tv);
						// Limits the input to Length characters, one byte each in ASCII.
						textBox.MaxLength = (int)dataRef.Length;
						// Drops any key whose character does not survive an ASCII round trip;
						// non-ASCII characters come back as '?' and so differ from the input.
						textBox.KeyPress += delegate(object sender, KeyPressEventArgs e) {
							var chr = e.KeyChar.ToString();
							var arr = Encoding.ASCII.GetBytes (chr);
							// e.g. chr == ä
							if (!string.Equals (chr, Encoding.ASCII.GetString (arr)))
							{
								e.Handled = true;
							}
						};
						textBox.Text = valueEncoder.ReadVisibleString (dataRef);
						return textBox;
					}
					else
					{
						var textBox = CreateTextBox (node, nColumnIndex, tv);
						// Shows the bytes as formatted text; AcceptEdit parses that text back into
						// a byte array.
						textBox.Text = formatter.FormatIEC (dataRef, valueEncoder);
						return textBox;
					}
				}
				else if (dataRef.IsDate)
				{
					// If the stored bytes cannot be read as a date, or the picker rejects the
					// date, the exception is swallowed and no editor opens.
					try
					{
						var dateTime = valueEncoder.ReadDate (dataRef);

					    var editor = GetDateEditor(node, nColumnIndex, dataRef.DataType, dateTime);
									
					    return editor;
					}
					catch (Exception)
					{}
				}
				else if (dataRef.IsTimeSpan)
				{
					try
					{
						var textBox = CreateTextBox (node, nColumnIndex, tv);
						textBox.Text = formatter.FormatIEC (dataRef, valueEncoder);
						return textBox;
					}
					catch (Exception)
					{}
				}
				else
				{
					// Any other type, such as the composite types AcceptEdit parses, is edited as
					// formatted text.
					var textBox = CreateTextBox (node, nColumnIndex, tv);
					textBox.Text = formatter.FormatIEC (dataRef, valueEncoder);
					return textBox;
				}

			}
			return null;
		}

        /// <summary>
        /// Picker format and range depend on the date type; TimeOfDay with date allows 1984-01-01
        /// plus 65535 days up to the last millisecond of that day, and time of day without date
        /// shows only the time with spin buttons.
        /// </summary>
        private static Control GetDateEditor(TreeTableViewNode node, int nColumnIndex, PNDataType dataType, DateTime dateTime)
        {
            var dateTimePicker = new DateTimePicker
		                                 {
		                                     Format = DateTimePickerFormat.Custom
		                                 };
		    switch (dataType)
		    {
		        case PNDataType.BinaryDate:
		            dateTimePicker.CustomFormat = "yyyy-MM-dd HH:mm:ss";
		            dateTimePicker.MinDate = new DateTime(1951, 1, 1);
		            dateTimePicker.MaxDate = new DateTime(2050, 1, 1, 23, 59, 59);
		            break;
		        case PNDataType.TimeOfDaywithdateindication:
		            dateTimePicker.CustomFormat = "yyyy-MM-dd HH:mm:ss";
		            dateTimePicker.MinDate = new DateTime(1984, 1, 1);
		            dateTimePicker.MaxDate = dateTimePicker.MinDate.AddDays(65535).AddHours(23).AddMinutes(59).AddSeconds(59).AddMilliseconds(999);
		            break;
		        case PNDataType.TimeOfDaywithoutdateindication:
		            dateTimePicker.CustomFormat = "HH:mm:ss";
		            dateTimePicker.ShowUpDown = true;
		            break;
		        case PNDataType.NetworkTime:
		            dateTimePicker.CustomFormat = "yyyy-MM-dd HH:mm:ss";
		            dateTimePicker.MinDate = new DateTime(1900, 1, 1);
		            break;
		    }

		    // Set after the range, so a stored date outside MinDate or MaxDate throws here and
		    // BeginEdit returns null.
		    dateTimePicker.Value = dateTime;
		    dateTimePicker.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Value);

		    return dateTimePicker;
		}

		/// <summary>
		/// Plain text box matching the view's colours and font, placed over the cell's value area.
		/// </summary>
		private static TextBox CreateTextBox (TreeTableViewNode node, int nColumnIndex, TreeTableView view)
		{
			var textBox = new TextBox ();
			textBox.BackColor = view.BackColor;
			textBox.Bounds = node.GetBounds (nColumnIndex, CellBoundsPortion.Value);
			textBox.Font = view.Font;
			textBox.ForeColor = view.ForeColor;
			return textBox;
		}

		/// <summary>
		/// Returns the written value, the encoded bytes or true; returns null without writing when
		/// the control does not match the type or the text does not parse. IsFixed is tested before
		/// IsNumeric, so a type for which both hold takes the text-encoding path.
		/// </summary>
		public object AcceptEdit (TreeTableViewNode node, Control control)
		{
			var usrPrmNode = node.View.GetModelNode(node) as UsrPrmNode;
			if (usrPrmNode != null)
			{
				var dataRef = DataRef.Create (usrPrmNode.RecordDataRef);

				var valueEncoder = new ValueEncoder(usrPrmNode.RecordData.data);
				if (dataRef.IsFixed)
				{
					var textBox = control as NumericTextBox;
					if (textBox != null)
					{
						var text = textBox.Text.Trim ();				
						var factory = new GSDMLValue(dataRef.DataType);
						byte[] bytes = null;						
						// Encodes the trimmed text to exactly Length bytes for the fixed-point
						// type.
						if (factory.TryEncode (text, dataRef.Length, out bytes))
						{
							valueEncoder.WriteBytes (dataRef, bytes);
							return bytes;
						}						
					}
				}
				else if (dataRef.IsNumeric)
				{
					IConvertible value = null;
					if (control is System.Windows.Forms.ComboBox)
					{
						var cBox = control as System.Windows.Forms.ComboBox;
						value = cBox.SelectedValue as IConvertible;
						valueEncoder.WriteNumber (dataRef, value);
						return value;						
					}
					else if (control is System.Windows.Forms.CheckBox)
					{
						// Toggles the bit: 0 becomes 1, and any nonzero value such as 1 or 3
						// becomes 0.
						var actualValue = valueEncoder.ReadNumber ((ValueRef)dataRef);
						var ual = actualValue.ToUInt16 (null);
						ual = ual == 0 ? (UInt16)1 : (UInt16)0;
						valueEncoder.WriteNumber (dataRef, ual);
						return ual;
					}
					else if (control is NumericTextBox)
					{
						var nTextBox = control as NumericTextBox;
						var factory = new IECValue (dataRef.DataType);
						if (factory.TryConvertNumber (nTextBox.Text, out value))
						{
							// When the reference lists allowed values, a parsed value outside them
							// is not written and null is returned.
							if (!dataRef.AllowedValues.Empty)
							{
								if (dataRef.AllowedValues.Contains(value))
								{
									valueEncoder.WriteNumber(dataRef, value);
									return value;
								}
							}
							else
							{
								valueEncoder.WriteNumber (dataRef, value);
								return value;
							}
						}
					}
				}
				else if (dataRef.IsString)
				{
					if (dataRef.IsVisibleString)
					{
						if (control is System.Windows.Forms.TextBox)
						{
							var textBox = control as System.Windows.Forms.TextBox;
							valueEncoder.WriteVisibleString (dataRef, textBox.Text);
							return textBox.Text;
						}
					}	
					else if (control is System.Windows.Forms.TextBox)
					{
						var textBox = control as System.Windows.Forms.TextBox;
						
						var invalid = false;
						try
						{
							// The text is parsed as a list of byte values and written only when
							// the count equals Length, e.g. three bytes for a Length of 3.
							var intArray = ParamUtil.CreateNumericArray<byte>(textBox.Text, out invalid);
							if (!invalid)
							{
								if (intArray.Length == dataRef.Length)
								{
									valueEncoder.WriteBytes (dataRef, intArray);
									return !invalid;
								}
							}
						}
						catch (Exception)
						{}
					}
				}
				else if (dataRef.IsDate)
				{
					if (control is System.Windows.Forms.DateTimePicker)
				    {
				        var tPicker = control as System.Windows.Forms.DateTimePicker;

				        valueEncoder.WriteDate(dataRef, tPicker.Value);
				        return tPicker.Value;
				    }
				}
				else if (dataRef.IsTimeSpan)
				{
					if (control is System.Windows.Forms.TextBox)
					{
						var textBox = control as System.Windows.Forms.TextBox;
						try
						{
						    // A text that fails to parse as a time span throws; the exception is
						    // swallowed and null is returned.
						    IECValue value = new IECValue (dataRef.DataType);
							var timeSpan = value.ReadTimeSpan (textBox.Text);
							valueEncoder.WriteTimeSpan (dataRef, timeSpan);
							return timeSpan;
						}
						catch (Exception)
						{}
					}
				}
				else 
				{
					if (control is System.Windows.Forms.TextBox)
					{
						var textBox = control as System.Windows.Forms.TextBox;
						var text = textBox.Text;
						try
						{
							var iecValue = new IECValue (dataRef.DataType);
					
							// Each composite type has its own parser and encoder; the encoded
							// bytes replace the value's bytes in the record.
							switch (dataRef.DataType) 
							{
							case PNDataType.Unsigned8Unsigned8:
								Unsigned8Unsigned8 u8u8;
								if (iecValue.TryReadUnsigned8Unsigned8 (text, out u8u8))
								{
									var u8u8Bytes = ValueEncoder.EncodeUnsigned8Unsigned8 (u8u8);
									valueEncoder.WriteBytes (dataRef, u8u8Bytes);
									return u8u8;
								}
								break;
							case PNDataType.Float32Status8:
								Float32Unsigned8 f32;
								if (iecValue.TryReadFloat32Unsigned8 (text, out f32))
								{
									var f32Bytes = ValueEncoder.EncodeFloat32Unsigned8 (f32);
									valueEncoder.WriteBytes (dataRef, f32Bytes);
									return f32;
								}
								break;
							case PNDataType.OctetString2Unsigned8:
								OctetString2Unsigned8 os2;
								if (iecValue.TryReadOctetString2Unsigned8 (text, out os2))
								{
									var os2Bytes = ValueEncoder.EncodeOctetString2Unsigned8 (os2);
									valueEncoder.WriteBytes (dataRef, os2Bytes);
									return os2;
								}
								break;
							case PNDataType.Unsigned16:
							case PNDataType.Unsigned16_S:
								var factory = new IECValue (PNDataType.Unsigned16);
								IConvertible val = (UInt16)0;
								// The text is parsed with the reference's own type, then encoded
								// as Unsigned16 for both Unsigned16 variants.
								if (iecValue.TryConvertNumber (text, out val))
								{
									var u16Bytes = ValueEncoder.EncodeNumber (PNDataType.Unsigned16, val);
									valueEncoder.WriteBytes (dataRef, u16Bytes);
									return u16Bytes;
								}
								break;
							default:
								// Any other type is encoded from text to Length bytes by the GSDML
								// value factory.
								var nullFactory = new GSDMLValue (dataRef.DataType);
								byte[] bytes = null;							
								if (nullFactory.TryEncode (text, dataRef.Length, out bytes))
								{
									valueEncoder.WriteBytes (dataRef, bytes);
									return bytes;
								}
								break;
							}
						}
						catch (Exception )
						{}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Editing starts with a single click on any column.
		/// </summary>
		public bool OneClickEdit (PELTELOR.ElreVia.Controls.Controls.TreeTableViewNode node, int nColumnIndex)
		{
			return true;
		}

		#endregion
	}

	/// <summary>
	/// Text box that rejects keystrokes not fitting a decimal or 16#-prefixed hexadecimal number,
	/// depending on the flags.
	/// </summary>
	public class NumericTextBox : TextBox
	{
		public bool IsSigned { get; set; }

		public bool IsFloat { get; set; }

		public bool IsFixed { get; set; }

		protected override void OnKeyPress (KeyPressEventArgs e)
		{
			base.OnKeyPress (e);
			var sep = CultureInfo.CurrentCulture.NumberFormat;
			// The decimal point is always '.', while the negative sign comes from the current
			// culture.
			var dec = ".";
			var nsign = sep.NegativeSign;
			var chr = e.KeyChar.ToString ();

			// A non-digit is rejected unless an exception applies: the negative sign when signed,
			// e, E, + or '.' when float, '.' when fixed, backspace, '#' after a leading "16", or a
			// hex letter after "16#". Typing "16#FF" works: two digits, then '#' since the text
			// starts "16", then F twice since it starts "16#".
			if (!Char.IsDigit(e.KeyChar)) // digit
			{
				if (!(this.IsSigned && chr.Equals(nsign)))
				{
					if (!(this.IsFloat && chr.IndexOfAny(new[]{'e', 'E' , '+', dec[0] })>-1))
					{
						if (!(IsFixed && e.KeyChar=='.'))
						{
							if (e.KeyChar != 8) // is not backspace
							{
								if (!(e.KeyChar == '#' && this.Text.StartsWith("16")))
								{
									if (!(this.Text.StartsWith("16#") && chr.IndexOfAny( new[]{ 'A', 'a', 'B', 'b', 'C', 'c', 'D', 'd', 'E', 'e', 'F', 'f' }) > -1))
									{
										e.Handled = true;
									}
								}
							}
						}
					}
				}
			}
		}

	}
}
