/*
 * Opens a WinForms text box over an element so the user can type a value, and sends the entry back
 * as a posted event. The constructor reads the element rectangle, font, alignment and raw initial
 * bytes. Execute builds the box only when the renderer has no input control yet, sizes it for the
 * zoom factor, and tags it with this command. Return posts the encoded text and leaves the box
 * open until EditBoxResponseCommand calls FinishInput. Escape posts an Escape result and closes
 * the box at once. Subclasses change the password character and string width through the virtual
 * properties.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	[TypeGuid("{A9996BFB-1A6F-4C3D-AC03-2F332E5BA995}")]
	[StorageVersion("3.3.0.0")]
	public class OpenEditControlCommand : CommandBase
	{
		private Rectangle _rElement;
		private IOnlineEditorRenderer _Renderer;
		private readonly ushort _usAlignment;
		
		private string _stInitialVal;
		private readonly RawStringHelper _rawStFontName;
		private readonly ushort _usFontHeight;
		private readonly uint _dwFlag;
		private readonly Byte[] _abyInitialVal;
		private readonly Boolean _bIntelByteOrder;
		private Encoding _encoding;
		
		public OpenEditControlCommand()
		{
			
		}
		
		public OpenEditControlCommand(ReadHelper rh)
		{
			// these two are flags and not used yet
			rh.ReadShort();
			rh.ReadShort();
			
			int left = rh.ReadShort();
			int top = rh.ReadShort();
			int right = rh.ReadShort();
			int bottom = rh.ReadShort();
			// Stored as left/top/right/bottom on the wire and turned here into location plus size.
			_rElement = Rectangle.FromLTRB(left, top, right, bottom);
			_dwFlag = rh.ReadDWord();
			_usFontHeight = rh.ReadWord();
			ushort usLenFontName = rh.ReadWord();
			_rawStFontName = rh.ReadRawString(usLenFontName, false);
			_usAlignment = rh.ReadWord();
			ushort bufferLen = rh.ReadWord();
			_abyInitialVal = rh.ReadBytes(bufferLen);
			// Keeps the stream's byte order, which later decides whether wide text is decoded big-
			// or little-endian.
			_bIntelByteOrder = rh.IntelByteOrder;
		}

		public override void Execute(Graphics g, IVisualEditorRenderer rend)
		{
			// convert byte-string into unicode string.
			_rawStFontName.convertByteToString(rend);
			
			FontStyleFlags flags = 0;
			Font eFont = new Font(_rawStFontName.String, _usFontHeight, FontCommandHelper.GetFontFlags(_dwFlag, ref flags));
			if (rend is IOnlineEditorRenderer) {
				_Renderer = (IOnlineEditorRenderer)rend;
				// Only one edit box per renderer: while one is open, more open commands do
				// nothing, until FinishInput clears InputControl.
				if (_Renderer.InputControl == null) {
					
					// calculate element location and size
					var rend2 = (IOnlineEditorRenderer2)_Renderer;
					IVisualEditor3 visualEditor3 = null;
					float zoomfactor = 1.0f;
					if (rend2 != null && rend2.Control != null) {
						visualEditor3 = rend2.Control as IVisualEditor3;
					}
					if (visualEditor3 != null) {
						zoomfactor = visualEditor3.ZoomFactor;
					}
					TextBox textInput = new TextBox();
					textInput.Font = eFont;
					textInput.TextAlign = FontCommandHelper.GetTextAlignment(_usAlignment);
					int height = (int)eFont.GetHeight(g);
					// Insets of 3 px on the left and 6 px in total width keep the box inside the
					// element's frame.
					textInput.Location = new Point(_rElement.Left + 3, GetYPos(_rElement.Top, height));
					textInput.Multiline = true;               // must be true so we can set the minimum size
					textInput.MinimumSize = new Size(_rElement.Size.Width - 6, height);
					textInput.Size = new Size(_rElement.Size.Width - 6, height);
					textInput.Multiline = false;
					
					if (zoomfactor != 1) {
						// At zoom 2 with a 20 px line height, the height becomes 20*0.7*2 = 28,
						// and that value is also used as the new font size.
						height = (int)(height * 0.7 * zoomfactor);
						textInput.Font = new Font(eFont.FontFamily, height, eFont.Style);
						// Position and width are multiplied by the zoom. The 3 px insets above are
						// therefore scaled as well.
						textInput.Location = new Point((int)(textInput.Location.X * zoomfactor), (int)(textInput.Location.Y * zoomfactor));
						int width = (int)(textInput.Size.Width * zoomfactor);
						textInput.Multiline = true;
						textInput.MinimumSize = new Size(width, height);
						textInput.Size = new Size(width, height);
						textInput.Multiline = false;
					}
					
					// offset edit control in native code when device image is shown
					if (rend2 is IOnlineEditorRenderer4) {
						((IOnlineEditorRenderer4)rend2).OffsetEditControlWhenDeviceImageIsShown(textInput, zoomfactor, true);
					}
					
					textInput.KeyPress += new KeyPressEventHandler(OnKeyPressed);
					// The Tag lets EditBoxResponseCommand find this command and call FinishInput
					// later.
					textInput.Tag = this;
					// Reading InitialVal also sets _encoding, which OnKeyPressed needs, so this
					// must happen before any key can be handled.
					textInput.Text = InitialVal;
					
					#region Specific for OpenEditControlWithFlagsCommand
					textInput.PasswordChar = PasswordChar;
					#endregion
					
					textInput.SelectAll();
					
					// Apply
					_Renderer.InputControl = textInput;
				}
			}
		}
		
		#region OpenEditControlWithFlagsCommand
		
		protected virtual char PasswordChar {
			get { return '\0';}  // Default init value for PasswordChar
		}
		protected virtual Boolean IsWString {
			get { return false;} // Default init value for IsWString
		}
		
		private string InitialVal {
			get {
				// Decoded once and cached. Later reads return the same string and leave _encoding
				// unchanged.
				if (_stInitialVal == null) {
					if (IsWString) {
						if (_bIntelByteOrder) {
							_encoding = Encoding.Unicode;
						} else {
							_encoding = Encoding.BigEndianUnicode;
						}
					} else {
						_encoding = Encoding.Default;
					}
					
					// For wide text the buffer is UTF-16, little-endian with Intel byte order and
					// big-endian otherwise.
					_stInitialVal = _encoding.GetString(_abyInitialVal, 0, _abyInitialVal.Length);
				}
				
				return _stInitialVal;
			}
		}
		
		void OnKeyPressed(object sender, KeyPressEventArgs e)
		{
			// Only Return and Escape are acted on. Other keys pass through to the text box
			// unhandled.
			if (IsFinishInputKey(e.KeyChar) && _Renderer != null && sender is TextBox) {
				if (IsReturn(e.KeyChar)) {
					TextBox eInput = (TextBox)sender;
					// For "ab" in wide mode: 4 bytes of UTF-16 plus 1 here plus 1 below gives 6,
					// and the last two bytes are the zero terminator.
					int byteCount = _encoding.GetByteCount(eInput.Text) + 1; // + 0-character
					if (IsWString) {
						byteCount++;  // second 0 character
					}
					
					Byte[] bytes = new byte[byteCount];
					_encoding.GetBytes(eInput.Text, 0, eInput.Text.Length, bytes, 0);
					bytes[bytes.Length - 1] = 0;
					ResultFlags flags = ResultFlags.Commit;
					
					#region Specific for OpenEditControlWithFlagsCommand
					if (IsWString) {
						bytes[bytes.Length - 2] = 0;
						flags = ResultFlags.CommitW;
					}
					#endregion
					
					// Prepare to commit (maybe requested by addins) - to be finished on reception of the command
					IRendererExtension3 rendererExtension3 = _Renderer as IRendererExtension3;
					if (rendererExtension3 != null) {
						rendererExtension3.CommittingEnteredValue = true;
					}

					// Return does not close the box. Closing waits for EditBoxResponseCommand.
					_Renderer.PostEvent(512, (long)flags, 0, Rectangle.Empty, bytes);
				} else {
					_Renderer.PostEvent(512, (long)ResultFlags.Escape, 0, Rectangle.Empty, null);
					FinishInput();
				}
				// Marking the key handled keeps the text box from processing Return or Escape
				// itself.
				e.Handled = true;
			}
		}

		internal void FinishInput()
		{
			// Requires _Renderer and its InputControl to be set, as they are after Execute has
			// created the box.
			_Renderer.InputControl.KeyPress -= new KeyPressEventHandler(OnKeyPressed);
			_Renderer.InputControl.Hide();
			_Renderer.InputControl.Dispose();
			// Clearing InputControl lets the next OpenEditControlCommand create a fresh box.
			_Renderer.InputControl = null;
		}
		
		Boolean IsFinishInputKey(char c)
		{
			return IsEscape(c) || IsReturn(c);
		}
		
		Boolean IsReturn(char c)
		{
			return c == '\r';
		}
		
		Boolean IsEscape(char c)
		{
			return c == 0x1b;
		}
		
		#endregion
		
		
		private int GetYPos(int iYOffset, int iHeight)
		{
			// The bottom bit is tested first, so it wins when both bits are set. With top 100,
			// element height 30 and text height 14: bottom gives 113, center gives 108, top gives
			// 103.
			if ((_usAlignment & 8) != 0) {  // bottom
				return iYOffset + _rElement.Height - iHeight - 3;
			} else if ((_usAlignment & 4) != 0) { // verticalcenter
				return iYOffset + (_rElement.Height - iHeight) / 2;
			} else { // top
				return iYOffset + 3;
			}
		}
		
		
		
		public override string ToString()
		{
			return String.Format("OpenEditControlCommand:\n\tRect: {0}", _rElement);
		}
		
		
		/// <summary>
		/// Sent as the second PostEvent argument with event 512.
		/// </summary>
		enum ResultFlags : uint
		{
			Commit = 1,
			Escape = 2,
			CommitW = 3,
		}
	}
}
