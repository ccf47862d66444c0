/*
 * Defines paint commands that drive native and ActiveX controls hosted in the visual editor, plus
 * a helper that derives shaded color ramps. Each command is built from a ReadHelper stream in a
 * fixed field order. Its Execute looks up the target control by ID through the
 * NativeControlManager on the renderer's VisuStateData. CallNativeControlMethodCommand decodes
 * typed arguments and calls a method or property by reflection through the static CallMethod. When
 * its flags ask for a result, it encodes the returned value into bytes and posts it back through
 * an IOnlineEditorRenderer2. ColorCalculator converts a base color to HSL, varies only the
 * luminance, and converts back to fill its dark and light arrays.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using System.Reflection;
using PELTELOR.ElreVia.Core.Properties;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	/// <summary>
	/// Calls a named member of a native control by reflection. The name may be a dotted path and
	/// the arguments come from the stream. When m_dwFlags equals 2, the return value is sent back
	/// to the renderer.
	/// </summary>
	[TypeGuid("{74E4FCC5-7946-4ba7-8102-71A9FFE36FCC}"), StorageVersion("3.4.3.0")]
	public class CallNativeControlMethodCommand : CommandBase
	{
        /// <summary>
        /// Callback that CallMethod uses to hand over the value returned by the invoked member;
        /// Execute passes SendResult, while the ActiveX overload accepts any callback or null.
        /// </summary>
        internal delegate void SendRetrieveResultMethod(object result, IVisualEditorRenderer rend);

		/// <summary>
		/// Key used with NativeControlManager to find both the control and its type; it is also
		/// echoed in the posted result event.
		/// </summary>
		private uint m_dwID;
		/// <summary>
		/// Read from the stream and sent back unchanged in the result event; it is not used to pick
		/// the member.
		/// </summary>
		private uint m_dwMethodID;
		private string m_stMethodName;
		/// <summary>
		/// A value of 2 means a result is expected: the constructor then reads a result type,
		/// SendResult posts the value, and the property fallback reads instead of writing. Other
		/// values leave the result path off.
		/// </summary>
		private uint m_dwFlags;
		private NativeControlParam[] m_Paramters;
		/// <summary>
		/// Holds only the expected result type and byte size, since no value is read for it;
		/// GetByteArrayFromResult uses both to encode the return value.
		/// </summary>
		private NativeControlParam m_ResultParameter;

		public CallNativeControlMethodCommand()
		{
		}

		/// <summary>
		/// Reads, in order: control ID, method ID, a 16-bit length followed by the name, flags, a
		/// 16-bit parameter count, then type, size and value for each parameter. When flags equal 2
		/// it finally reads the result type and size. Every field is read in sequence, so this
		/// order must match the stream exactly.
		/// </summary>
		public CallNativeControlMethodCommand(ReadHelper rh)
		{
			m_dwID = rh.ReadDWord();
			m_dwMethodID = rh.ReadDWord();
			ushort sName = rh.ReadWord();
			m_stMethodName = rh.ReadString(sName, Encoding.Default);

			m_dwFlags = rh.ReadDWord();
			
			ushort sParams = rh.ReadWord();
			m_Paramters = new NativeControlParam[sParams];

			for (int i=0; i< sParams; i++)
			{
				m_Paramters[i].dwType = rh.ReadDWord();
				m_Paramters[i].dwSize = rh.ReadDWord();
				// The element is passed by ref so GetObjectFromTypeClass can mark it valid or
				// invalid in place; the value it returns is stored alongside.
				m_Paramters[i].obj = GetObjectFromTypeClass(ref m_Paramters[i], rh);
			}			

			if (m_dwFlags == 2)
			{
				m_ResultParameter.dwType = rh.ReadDWord();
				m_ResultParameter.dwSize = rh.ReadDWord();
			}
		}

		/// <summary>
		/// Posts the encoded result as event 515 together with the control ID and method ID. It
		/// does nothing unless a result was requested and the renderer supports
		/// IOnlineEditorRenderer2.
		/// </summary>
		private void SendResult(object result, IVisualEditorRenderer rend)
		{
            if (m_dwFlags == 2 && rend is IOnlineEditorRenderer2)
			{
				IOnlineEditorRenderer2 oer2 = (IOnlineEditorRenderer2)rend;
				byte[] bResult = GetByteArrayFromResult(result);
				oer2.PostEvent(515, m_dwID, m_dwMethodID, Rectangle.Empty, bResult);
			}
		}

		/// <summary>
		/// Encodes the boxed return value according to the declared result type, using BitConverter
		/// and therefore the machine's byte order. Each cast unboxes, so the object must be exactly
		/// that type: a member returning int when T_UINT was declared throws InvalidCastException,
		/// which CallMethod catches and reports. Types without a case return null.
		/// </summary>
		private byte[] GetByteArrayFromResult(object obj)
		{
			byte[] bResult = null;
			switch((TypeClass)m_ResultParameter.dwType)
			{
				case TypeClass.T_BOOL:  
				case TypeClass.T_BIT:		
					bResult = BitConverter.GetBytes((bool)obj); 
					break;
				case TypeClass.T_BYTE:  
				case TypeClass.T_USINT: 
					bResult = BitConverter.GetBytes((byte)obj); 
					break;
				case TypeClass.T_SINT: 
					bResult = BitConverter.GetBytes((sbyte)obj); 
					break;
				case TypeClass.T_WORD:  
				case TypeClass.T_UINT: 
					bResult = BitConverter.GetBytes((ushort)obj); 
					break;
				case TypeClass.T_INT:   
					bResult = BitConverter.GetBytes((short)obj); 
					break;
				case TypeClass.T_DWORD: 
				case TypeClass.T_UDINT:  
					bResult = BitConverter.GetBytes((uint)obj); 
					break;
				case TypeClass.T_DINT:  
					bResult = BitConverter.GetBytes((int)obj); 
					break;
				case TypeClass.T_LINT:   
					bResult = BitConverter.GetBytes((long)obj); 
					break;
				case TypeClass.T_LWORD:  
				case TypeClass.T_ULINT:  
					bResult = BitConverter.GetBytes((ulong)obj); 
					break;
				case TypeClass.T_REAL:	
					bResult = BitConverter.GetBytes((float)obj); 
					break;
				case TypeClass.T_LREAL: 
					bResult = BitConverter.GetBytes((double)obj); 
					break;
				// Strings fill a buffer of the declared size, with a zero byte written right after
				// the encoded characters. The wide variant places that byte at twice the character
				// count, because each UTF-16 character takes two bytes.
				case TypeClass.T_STRING: 
					bResult = new byte[m_ResultParameter.dwSize];
					Encoding.Default.GetBytes(obj.ToString(), 0, obj.ToString().Length, bResult, 0);
					bResult[obj.ToString().Length] = (byte)'\0';
					break;
				case TypeClass.T_WSTRING: 
					bResult = new byte[m_ResultParameter.dwSize];
					Encoding.Unicode.GetBytes(obj.ToString(), 0, obj.ToString().Length, bResult, 0);
					bResult[obj.ToString().Length*2] = (byte)'\0';
					break;
				// These types, like any type without a case, leave the result null, so PostEvent
				// receives no payload bytes.
				case TypeClass.T_TIME:	
					break;
				case TypeClass.T_DATE:	
					break;
				case TypeClass.T_DATEANDTIME:	
					break;
				case TypeClass.T_TIMEOFDAY:		
					break;
				case TypeClass.T_POINTER:  
					break;
				case TypeClass.T_REFERENCE:	
					break;
				case TypeClass.T_SUBRANGE:				
					break;
				case TypeClass.T_ENUM:			
					break;
				case TypeClass.T_ARRAY:				
					break;
				case TypeClass.T_PARAMS:			
					break;
				case TypeClass.T_USERDEF:	
					break;
				case TypeClass.T_NONE:			
					break;
				case TypeClass.T_ANY:		
					break;
				case TypeClass.T_ANYBIT:	
					break;
				case TypeClass.T_ANYDATE:			
					break;
				case TypeClass.T_ANYINT:			
					break;
				case TypeClass.T_ANYNUM:		
					break;
				case TypeClass.T_ANYREAL:	
					break;
				case TypeClass.T_LAZY:				
					break;
				case TypeClass.T_LTIME:				
					break;
			}

			return bResult;
		}

		/// <summary>
		/// Reads one parameter value, with the encoding chosen by param.dwType, and returns it
		/// boxed in the matching .NET type so reflection can bind it. It sets bValid false only for
		/// types that fall to the default branch.
		/// </summary>
		private object GetObjectFromTypeClass(ref NativeControlParam param, ReadHelper rh)
		{
			string stTemp = string.Empty;
			
			object obj = null;
			param.bValid = true;
			switch ((TypeClass)param.dwType)
			{
				case TypeClass.T_BIT:
				case TypeClass.T_BOOL:
					// Any nonzero byte counts as true.
					obj = (rh.ReadByte() != 0) ? true : false;
					break;
				case TypeClass.T_BYTE:
				case TypeClass.T_USINT:
					obj = (byte)rh.ReadByte();
					break;
				case TypeClass.T_SINT:
					// The unsigned byte is reinterpreted, so 0xFF becomes -1; the 16-bit and
					// 32-bit signed cases below work the same way.
					obj = (SByte)(sbyte)rh.ReadByte();
					break;
				case TypeClass.T_WORD:
				case TypeClass.T_UINT:
					obj = (UInt16)rh.ReadWord();
					break;
				case TypeClass.T_INT:
					obj = (Int16)rh.ReadWord();
					break;
				case TypeClass.T_DWORD:
				case TypeClass.T_UDINT:
					obj = (UInt32)rh.ReadDWord();
					break;
				case TypeClass.T_DINT:
					obj = (Int32)rh.ReadDWord();
					break;
				case TypeClass.T_LINT:
					obj = (Int64)rh.ReadLWord();
					break;
				case TypeClass.T_LWORD:
				case TypeClass.T_ULINT:
					obj = (UInt64)rh.ReadLWord();
					break;
				case TypeClass.T_REAL:
					obj = rh.ReadReal();
					break;
				case TypeClass.T_LREAL:
					obj = rh.ReadLReal();
					break;
				case TypeClass.T_STRING:
					// Reads the declared byte count, then cuts the text at the first null
					// character so padding after the terminator is dropped. For example, 8 bytes
					// holding "ON", a zero and padding yield "ON".
					stTemp = rh.ReadString((int)param.dwSize, System.Text.Encoding.Default);
					while (stTemp.IndexOf('\0') >= 0)
					{
						stTemp = stTemp.Remove(stTemp.IndexOf('\0'));
					}

					obj = stTemp;
					break;
				case TypeClass.T_WSTRING:
					stTemp = rh.ReadWString((int)param.dwSize, System.Text.Encoding.Unicode);
					while (stTemp.IndexOf('\0') >= 0)
					{
						stTemp = stTemp.Remove(stTemp.IndexOf('\0'));
					}

					obj = stTemp;
					break;
				// These types stay valid but read nothing from the stream and yield a null
				// argument.
				case TypeClass.T_TIME:
					break;
				case TypeClass.T_DATE:
					break;
				case TypeClass.T_DATEANDTIME:
					break;
				case TypeClass.T_TIMEOFDAY:
					break;
				case TypeClass.T_ARRAY:
					break;
				case TypeClass.T_LTIME:
					break;
				// Unknown types mark the parameter invalid; Execute then drops all arguments and
				// logs a warning.
				default:
					param.bValid = false;
					break;
			}

			return obj;
		}


        /// <summary>
        /// Resolves a dotted member path on the control and invokes the last segment, first as a
        /// method and then, if that throws, as a property. Intermediate segments are walked before
        /// the last one, and every call receives the same args array. The caller is used only to
        /// name the expected result type in the cast error message.
        /// </summary>
        internal static void CallMethod(Control control, string stMethodName, object[] args, Type type, IVisualEditorRenderer rend, uint dwFlags, SendRetrieveResultMethod resultSendMethod, CallNativeControlMethodCommand caller)
        {
            // Walks all but the last segment. For "A.B.C", the loop reads property A on the
            // control, invokes B as a method on A's value, and leaves "C" as the member to call.
            string[] tokens = stMethodName.Split('.');
            object currObject = null;
            while (tokens.Length > 1)
            {
                if (currObject == null)
                {
                    // The first segment is read as a property of the underlying object, which for
                    // ActiveX hosts is the wrapped OCX rather than the host control.
                    currObject = type.InvokeMember(tokens[0], BindingFlags.GetProperty, null, GetUnderlyingObject(control), args);
                }
                else
                {
                    currObject = currObject.GetType().InvokeMember(tokens[0], BindingFlags.InvokeMethod, null, currObject, args);
                }

                // Drops the leading segment, so the loop ends when one name remains in both
                // stMethodName and tokens[0].
                stMethodName = stMethodName.Substring(stMethodName.IndexOf('.') + 1);
                tokens = stMethodName.Split('.');
            }

            bool bInvokeAsMethod = true;
            try
            {
                //try to invoke as a method
                object result = null;
                // Without a path, currObject stays null and the member is called on the control
                // itself.
                if (currObject == null)
                {
                    result = type.InvokeMember(stMethodName, BindingFlags.InvokeMethod, null, GetUnderlyingObject(control), args);
                }
                else
                {
                    result = currObject.GetType().InvokeMember(stMethodName, BindingFlags.InvokeMethod, null, currObject, args);
                }

                // The callback runs inside the try, so an exception it throws is handled by the
                // catches below like a failed call.
                if (resultSendMethod != null)
                {
                    resultSendMethod(result, rend);
                }
            }
            catch (System.InvalidCastException)
            {
                string message;
                // Only the instance call passes a caller, so only it can name the declared result
                // type; the ActiveX overload gets the generic message.
                if (caller != null)
                    message = string.Format(Strings.InvalidCastToTypeInNativeControlElement_Error,
                                                       control.Name, (TypeClass)caller.m_ResultParameter.dwType);
                else
                    message = string.Format(Strings.IvalidCastInNativeControlElement_Error, control.Name);
                
                APEnvironment.MessageStorage.AddMessage(APEnvironment.VisualMessageCategory,
                    new VisualMessage(Guid.Empty, -1, message, Severity.Error));
                bInvokeAsMethod = false;
            }
            catch //failed, try to invoke as a property
            {
                // Any other failure, such as a missing method, is silent and only switches to the
                // property attempt.
                bInvokeAsMethod = false;
            }

            if (!bInvokeAsMethod)
            {
                // Failures of this attempt, including a callback that throws, are swallowed
                // without a message.
                try
                {
                    // Writes the property with args by default. When a result is requested (flags
                    // equal 2), it reads the property instead and the value goes to the callback.
                    BindingFlags flags = BindingFlags.SetProperty;
                    if (dwFlags == 2)
                    {
                        flags = BindingFlags.GetProperty;
                    }

                    object result = null;
                    if (currObject == null)
                    {
                        // tokens[0] is the last path segment here, the same name that was just
                        // tried as a method.
                        result = type.InvokeMember(tokens[0], flags, null, GetUnderlyingObject(control), args);
                    }
                    else
                    {
                        result = currObject.GetType().InvokeMember(tokens[0], flags, null, currObject, args);
                    }

                    if (resultSendMethod != null)
                    {
                        resultSendMethod(result, rend);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// <para>Gets the underlying object of AX controls, because we want to access the wrapped .Net object not the OCX</para>
        /// <para>All other controls, just pass through the control it received as a parameter for the InvokeMember.</para>
        /// </summary>
        private static object GetUnderlyingObject(Control control)
        {
            if (control is ActiveXControl)
            {
                return (control as ActiveXControl).GetOcx();
            }
            else
            {
                return control;
            }
        }

        /// <summary>
        /// ActiveX entry point for callers that hold the control directly; it passes no caller, so
        /// cast errors use the generic message.
        /// </summary>
        internal static void CallMethod(ActiveXControl axCtrl, string stMethodName, object[] args, Type type, IVisualEditorRenderer rend, uint dwFlags, SendRetrieveResultMethod resultSendMethod)
        {
            CallMethod(axCtrl, stMethodName, args, type, rend, dwFlags, resultSendMethod, null);
        }


        /// <summary>
		/// This command exectues one method of the underlying control.
		/// It uses reflection to find the method to call and to find the arguments to pass.
		/// </summary>
		public override void Execute(Graphics g, IVisualEditorRenderer rend)
		{
			// The renderer data must be a VisuStateData; without a NativeControlManager the
			// command does nothing.
			Debug.Assert(rend.Data != null && rend.Data is VisuStateData);

			VisuStateData data = rend.Data as VisuStateData;
			if (data.NativeControlManager != null)
			{
				// Both lookups use the same ID: the type is what reflection binds against, while
				// the control supplies the instance.
				Type type = data.NativeControlManager.FindType(m_dwID);
				Control control = data.NativeControlManager.FindControl(m_dwID);
				object[] args = null;
				
				// With no parameters, args stays null.
				if (m_Paramters.Length > 0)
				{
					args = new object[m_Paramters.Length];
					
					//adda values to args
					for (int i=0; i<m_Paramters.Length; i++)
					{
						// One invalid parameter discards the whole array: args becomes null, a
						// warning is logged once and the loop stops. The call below still happens,
						// with null args.
						if (m_Paramters[i].bValid)
							args[i] = m_Paramters[i].obj;
						else
						{
							args = null;
							string stLogMessage = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InvalidMethodCallParameters");
							APEnvironment.MessageStorage.AddMessage(APEnvironment.VisualMessageCategory,
								new VisualMessage(Guid.Empty, -1, stLogMessage, Severity.Warning));
							break;
						}
					}
				}

				string method;
                // For ActiveX hosts, the stored name is first mapped by
                // CommonNativeControlsManager using the control's CommonNativeControl, and the
                // mapped name is what gets invoked.
                if (control is ActiveXControl)
                {
                    method = CommonNativeControlsManager.DetermineCommonNativeControlMethod(m_stMethodName, (control as ActiveXControl).CommonNativeControl);
                }
                else
                {
                    method = m_stMethodName;
                }
                // SendResult is the callback and this is the caller, so a requested result is
                // posted back and cast errors can name the expected type.
                CallMethod(control, method, args, type, rend, m_dwFlags, SendResult, this);
			}

		}
	
		/// <summary>
		/// Accessor for m_dwID carrying its serialization key and storage version.
		/// </summary>
		[DefaultSerialization("CallNativeControlMethodCommandID"), StorageVersion("3.4.3.0"), DefaultDuplication(DuplicationMethod.Ignore)]
		protected uint ID
		{
			get
			{
				return m_dwID;
			}
			set
			{
				m_dwID = value;
			}
		}

		/// <summary>
		/// Holds the unmapped name; the ActiveX mapping happens in Execute on each run.
		/// </summary>
		[DefaultSerialization("CallNativeControlMethodCommandMethodName"), StorageVersion("3.4.3.0"), DefaultDuplication(DuplicationMethod.Ignore)]
		protected string MethodName
		{
			get
			{
				return m_stMethodName;
			}
			set
			{
				m_stMethodName = value;
			}
		}

		public override string ToString()
		{
			return string.Format("CallNativeControlMethodCommand:\n" +
				"\tID: {0}, Name: {1}",
				m_dwID, m_stMethodName);
		}
	}

	/// <summary>
	/// Moves and resizes a native control to a rectangle read from the stream.
	/// </summary>
	[TypeGuid("{FEC478C1-B5D1-4c38-B54D-4A1FB3123F25}"), StorageVersion("3.4.3.0")]
	public class MoveNativeControlCommand : RectangleCommandBase
	{
		private uint m_dwID;
		
		public MoveNativeControlCommand()
		{
		}

		/// <summary>
		/// Reads the control ID, then two points as pairs of 16-bit values; GetRectangle from the
		/// base class turns them into the stored Rectangle.
		/// </summary>
		public MoveNativeControlCommand(ReadHelper rh)
		{
			m_dwID = rh.ReadDWord();

			Point[] vals = new Point[2];
			for (int i=0; i<2; i++)
			{
				vals[i].X = rh.ReadShort();
				vals[i].Y = rh.ReadShort();
			}

			Rectangle = GetRectangle(vals[0].X, vals[0].Y, vals[1].X, vals[1].Y);
		}

		public override void Execute(Graphics g, IVisualEditorRenderer rend)
		{
			Debug.Assert(rend.Data != null && rend.Data is VisuStateData);
			
			VisuStateData data = rend.Data as VisuStateData;
			if (data.NativeControlManager != null)
			{
				Control control = data.NativeControlManager.FindControl(m_dwID);
				if (control != null)
				{
                    // A renderer implementing IOnlineEditorRenderer3 is asked to set the bounds
                    // itself; otherwise the control's SetBounds is called directly. An unknown ID
                    // does nothing.
                    if (rend is IOnlineEditorRenderer3)
                    {
                        (rend as IOnlineEditorRenderer3).SetBoundsOfControl(control, Rectangle.X, Rectangle.Y, Rectangle.Width, Rectangle.Height);
                    }
                    else
                    {
                        control.SetBounds(Rectangle.X, Rectangle.Y, Rectangle.Width, Rectangle.Height);
                    }
				}
			}
		}

		[DefaultSerialization("MoveNativeControlCommandID"), StorageVersion("3.4.3.0"), DefaultDuplication(DuplicationMethod.Ignore)]
		protected uint ID
		{
			get
			{
				return m_dwID;
			}
			set
			{
				m_dwID = value;
			}

		}

		/// <summary>
		/// Always reports 0 and ignores assignments.
		/// </summary>
		[DefaultSerialization("MoveNativeControlCommandAngle"), StorageVersion("3.4.3.0"), DefaultDuplication(DuplicationMethod.Ignore)]
		protected float Angle
		{
			get
			{
				return 0;
			}
			set
			{
			}

		}

		public override string ToString()
		{
			return string.Format("MoveNativeControlCommand:\n" +
				"\tID: {0}, \r\n\t{1}",
				m_dwID, base.ToString());
		}

	}

	/// <summary>
	/// Shows or hides a native control according to flags read from the stream.
	/// </summary>
	[TypeGuid("{AF6398B6-0A90-4193-BA10-C7349C4146AB}"), StorageVersion("3.4.3.0")]
	public class ShowNativeControlCommand : CommandBase
	{
		private uint m_dwID;
		private uint m_dwFlags;

		public ShowNativeControlCommand()
		{
		}

		public ShowNativeControlCommand(ReadHelper rh)
		{
			m_dwID = rh.ReadDWord();
			m_dwFlags = rh.ReadDWord();
		}

		public override void Execute(Graphics g, IVisualEditorRenderer rend)
		{
			Debug.Assert(rend.Data != null && rend.Data is VisuStateData);
			
			VisuStateData data = rend.Data as VisuStateData;
			if (data.NativeControlManager != null)
			{
				Control control = data.NativeControlManager.FindControl(m_dwID);
				
				// Acts only when the control exists and the renderer is an IOnlineEditorRenderer2
				// whose Control is set.
				if (control != null && rend is IOnlineEditorRenderer2 && (rend as IOnlineEditorRenderer2).Control != null)
				{
                    if (m_dwFlags == 2 /* hide */)
                    {
                        control.Visible = false;
                        return;
                    }
                    // Flags other than 1 or 2 leave visibility unchanged.
                    if (m_dwFlags == 1 /* show */)
                    {
                        control.Visible = true;
                    }
				}
			}
		}

		[DefaultSerialization("ShowNativeControlCommandID"), StorageVersion("3.4.3.0"), DefaultDuplication(DuplicationMethod.Ignore)]
		protected uint ID
		{
			get
			{
				return m_dwID;
			}
			set
			{
				m_dwID = value;
			}
		}

		[DefaultSerialization("ShowNativeControlCommandFlags"), StorageVersion("3.4.3.0"), DefaultDuplication(DuplicationMethod.Ignore)]
		protected uint Flags
		{
			get
			{
				return m_dwFlags;
			}
			set
			{
				m_dwFlags = value;
			}
		}

		public override string ToString()
		{
			return string.Format("ShowNativeControlCommand:\n" +
				"\tID: {0}, Flags: {1}",
				m_dwID,
				m_dwFlags);
		}

	}

	/// <summary>
	/// Calculates light and dark colors from a given base color.
	/// </summary>
	public class ColorCalculator
	{
		/// <summary>
		/// Dark colors run from darkest at index 0 upward, while light colors are stored in
		/// reverse, with the lightest at index 0.
		/// </summary>
		private Color[]		_darkColors;
		private Color[]		_lightColors;

		/// <summary>
		/// Initializes and calculates dark and light colors.
		/// </summary>
		/// <param name="iColorCount">Number of colors in both arrays.</param>
		/// <param name="dwBaseColor">The base color, that is used to calculate the dark and the light color arrays</param>
		public ColorCalculator(int iColorCount, uint dwBaseColor)
		{
			_darkColors = new Color[iColorCount];
			_lightColors = new Color[iColorCount];

			byte btBaseH, btBaseS, btBaseL, btAlpha;
			// Only luminance varies between entries; the base color's hue, saturation and alpha
			// are reused for every entry.
			ColorRGB_2_HSL(dwBaseColor, out btBaseH, out btBaseS, out btBaseL, out btAlpha);

			// Both formulas use integer arithmetic. With btBaseL 100 and 4 colors, light luminance
			// steps by (128 - 50) / 4 to give 119, 139, 158, 178, capped at 255. Dark luminance is
			// 100/3 plus i*200/3/4, giving 33, 49, 66, 83. Dark entries therefore sit at or below
			// the base and light entries at or above it.
			for (int i=0; i<iColorCount; i++)
			{
				// calculate the light colors
				byte	btL = Real2Byte(Math.Min(255, btBaseL + ((i+1) * (128-btBaseL / 2)/iColorCount)));
				// The index iColorCount-1-i reverses the order, so the brightest value, from i =
				// iColorCount-1, lands at index 0.
				_lightColors[iColorCount-1-i] = GetColorFromHSL(btBaseH, btBaseS, btL, btAlpha);

				//calculate the dark colors
				btL = Real2Byte((btBaseL/3 + i*2*btBaseL/3/iColorCount));
				_darkColors[i] = GetColorFromHSL(btBaseH, btBaseS, btL, btAlpha);
			}
		}

		/// <summary>
		/// Returns the number of colors in the color arrays.
		/// </summary>
		public int ColorCount
		{
			get
			{
				// The constructor sizes both arrays alike, so either length is the count.
				System.Diagnostics.Debug.Assert(_darkColors.Length == _lightColors.Length);
				return _darkColors.Length;
			}
		}

		/// <summary>
		/// Returns the dark color with the passed index.
		/// </summary>
		/// <param name="iIndex">The index of the dark color to be returned.</param>
		/// <returns>The required color</returns>
		public Color GetDarkColor(int iIndex)
		{
			return _darkColors[iIndex];
		}

		/// <summary>
		/// Returns the light color with the passed index.
		/// </summary>
		/// <param name="iIndex">The index of the light color to be returned.</param>
		/// <returns>The required color</returns>
		public Color GetLightColor(int iIndex)
		{
			return _lightColors[iIndex];
		}

		/// <summary>
		/// Returns a System.Drawing.Color calculated from the HSL values.
		/// </summary>
		/// <param name="btH">Hue</param>
		/// <param name="btS">Saturation</param>
		/// <param name="btL">Luminance</param>
		/// <param name="btAlpha">Transparency</param>
		/// <returns>The resulting color.</returns>
		private Color GetColorFromHSL(byte btH, byte btS, byte btL, byte btAlpha)
		{
			// When CompilerVersions.GE_V35_6 is true, the base color's alpha is kept; otherwise
			// the top byte is set and the result is fully opaque.
			if (CompilerVersions.GE_V35_6)
			{
				int alpha = Convert.ToInt32(btAlpha);
				int rgb = (int)ColorHSL_2_RGB(btH, btS, btL);
				return Color.FromArgb(alpha, Color.FromArgb(rgb));
			}
			return Color.FromArgb((int)ColorHSL_2_RGB(btH, btS, btL) | unchecked((int)0xFF000000));
		}

		/// <summary>
		/// Calculates HSL values from RGB values.
		/// <para>
		/// See also <a href="http://www.easyrgb.com/math.php">http://www.easyrgb.com/math.php</a>.
		/// </para>
		/// </summary>
		/// <param name="dwBaseColor">The base color to be converted. Coded in RGB format (System.Drawing.Color.ToArgbValue()</param>
		/// <param name="btH">The output value of the calculated HSL-Hue. Max value = 0xFF.</param>
		/// <param name="btS">The output value of the calculated HSL-Saturation. Max value = 0xFF.</param>
		/// <param name="btL">The output value of the calculated HSL-Luminance. Max value = 0xFF.</param>
		/// <param name="btAlpha">The output value of the calculated transparency. Max value = 0xFF.</param>
		private void ColorRGB_2_HSL(uint dwBaseColor, out byte btH, out byte btS, out byte btL, out byte btAlpha)
		{
			// determine r, g, b values first
			float	r, g, b, a;
			float	h = 0f, s, l;

			// dwBaseColor is read as 0xAARRGGBB and each channel is scaled to 0..1. For 0xFF336699
			// this gives a=1, r=0.2, g=0.4, b=0.6.
			a = (float)((0xFF000000 & dwBaseColor) >> 24) / 255f;
			r = (float)((0x00FF0000 & dwBaseColor) >> 16) / 255f;
			g = (float)((0x0000FF00 & dwBaseColor) >> 8) / 255f;
			b = (float)(0x000000FF & dwBaseColor) / 255f;

			float delta, floatMin, floatMax;
			floatMin = Math.Min(Math.Min(r, g), b);
			floatMax = Math.Max(Math.Max(r, g), b);
			delta = floatMax - floatMin;
			// Lightness is the midpoint of the extremes: 0.4 for the example.
			l = (floatMin + floatMax) / 2;
			// Equal channels mean gray, so hue and saturation are 0.
			if (delta == 0)
			{
				h = s = 0;
			}
			else
			{
				// determine saturation
				if (l < 0.5)
					s = delta / (floatMax + floatMin);
				else
					s = delta / (2 - floatMax - floatMin);

				// determine hue
				float dR = ((floatMax-r)/6 + delta/2) / delta;
				float dG = ((floatMax-g)/6 + delta/2) / delta;
				float dB = ((floatMax-b)/6 + delta/2) / delta;

				// In the example l is 0.4, so s = 0.4/0.8 = 0.5. Blue is largest, so h = 2/3 + dG
				// - dR = 0.667 + 0.583 - 0.667 = 0.583.
				if (r == floatMax)
					h = dB - dG;
				else if (g == floatMax)
					h = 1/3f + dR - dB;
				else if (b == floatMax)
					h = 2/3f + dG - dR;

				// Wraps the hue back into 0..1.
				if (h < 0)
					h += 1;
				if (h > 1)
					h -= 1;
			}

			// convert values to range 0 - 255 and round them to long integers
			btH = Real2Byte((h*255));
			btS = Real2Byte(s*255);
			btL = Real2Byte(l*255);
			btAlpha = Real2Byte(a*255);
		}

		/// <summary>
		/// Calculates RGB values from HSL values.
		/// </summary>
		/// <param name="btH">Hue</param>
		/// <param name="btS">Saturation</param>
		/// <param name="btL">Luminance</param>
		/// <returns>The resulting color in RGB format (System.Drawing.Color.ToArgbValue())</returns>
		private uint ColorHSL_2_RGB(byte btH, byte btS, byte btL)
		{
			//convert values to range 0 - 1
			float h = btH / 255f;
			float s = btS / 255f;
			float l = btL / 255f;

			float v1, v2;
			byte btR, btG, btB;
			//gray
			if (btS == 0)
			{
				// Zero saturation gives a gray whose three channels all equal the luminance byte.
				btR = btG = btB = btL;
			}
			else
			{
				// v2 is the upper and v1 the lower bound of the channel range, symmetric around l.
				if (l < 0.5)
					v2 = l * (1 + s);
				else
					v2 = (l + s) - (s * l);

				v1 = 2 * l - v2;

				// Red, green and blue sample the hue a third ahead of h, at h, and a third behind
				// it; Hue_2_RGB wraps values outside 0..1.
				btR = Real2Byte(255 * Hue_2_RGB(v1, v2, h + 1/3f));
				btG = Real2Byte(255 * Hue_2_RGB(v1, v2, h));
				btB = Real2Byte(255 * Hue_2_RGB(v1, v2, h - 1/3f));
			}

			// Packs the channels as 0x00RRGGBB without alpha; GetColorFromHSL adds the alpha.
			return    (((uint)btR) << 16)
					+ (((uint)btG) << 8)
					+ (uint)btB;

		}

		/// <summary>
		/// Returns the float value (0 - 1) of a color in the RGB-value that represents a part of a HSL-hue.
		/// </summary>
		/// <returns>The RGB-color value</returns>
		private float Hue_2_RGB(float f1, float f2, float fH)
		{
			// Brings fH into 0..1, then maps it onto a trapezoid: rising from f1 to f2 below 1/6,
			// flat at f2 up to 1/2, falling back to f1 by 2/3, and f1 beyond that.
			if (fH < 0)
				fH += 1f;
			if (fH > 1)
				fH -= 1f;

			if (6*fH < 1)
				return 	f1 + (f2-f1)*6*fH;
			if (2*fH < 1)
				return f2;
			if (3*fH < 2)
				return f1 + (f2-f1)* (2/3f - fH) * 6;

			return f1;
		}

		/// <summary>
		/// Converts a float value into a byte value
		/// </summary>
		/// <param name="f">The float value to be converted.</param>
		/// <returns>The rounded integer value of the parameter f.</returns>
		private byte Real2Byte(float f)
		{
			// Rounds half up by adding 0.5 before truncating: 127.5 becomes 128 and 102.4 becomes
			// 102.
			return (byte)(f+0.5);
		}
	}
}
