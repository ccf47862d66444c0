using System;
using System.Drawing;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualEditor;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	/// <summary>
	/// Command to draw a standard button on the client
	/// </summary>
	[TypeGuid("{1CEC4139-947D-48E8-953A-30F16C264473}")]
	[StorageVersion("3.3.0.0")] // version of file storage subsystem where this command was introduced
	public class DrawButtonOnClientCommand : RectangleCommandBase
	{
		/// <summary>
		/// Implementation object for the button drawing
		/// </summary>
		[DefaultDuplication(DuplicationMethod.Copy)]
		private DrawButtonImplementation _impl;

		/// <summary>
		/// Current button state (on / off)
		/// </summary>
		private bool _bPressed;

		/// <summary>
		/// Creates an empty command
		/// </summary>
		public DrawButtonOnClientCommand( )
		{
		}

		/// <summary>
		/// Creates a command with an implementation and read a ReadHelper instance completely
		/// </summary>
		/// <param name="rh">An array with all necessary data</param>
		public DrawButtonOnClientCommand(ReadHelper rh)
		{
			// The edge points come in clockwise order, so index 0 and index 2 are diagonally
			// opposite corners and together fix the rectangle.
			Point[] arrEdgePoints = Read4PointRectangle(rh);
			Rectangle = GetRectangle(arrEdgePoints[0].X, arrEdgePoints[0].Y,
				arrEdgePoints[2].X, arrEdgePoints[2].Y);

			// The field order is fixed by the controller's binary layout: pressed flag byte, then
			// type byte, then the data for that type. Reading them in another order shifts every
			// later field.
			_bPressed = rh.ReadByte() != 0;

			// Read the type of button we want to draw and create the appropriate object
			byte type = rh.ReadByte();
			// Type codes 1 to 4 pick the raised, flat, raised gradient and flat gradient variants.
			// Any other value still gives a working command that draws a placeholder instead of
			// throwing.
			if (type == 1)
			{
				_impl = new DrawButtonOnClientCommand.DrawHighButtonImplementation(this);
			}
			else if (type == 2)
			{
				_impl = new DrawButtonOnClientCommand.DrawNormalButtonImplementation(this);
			}
			else if (type == 3)
			{
				_impl = new DrawButtonOnClientCommand.DrawHighButtonGradientImplementation(this);
			}
			else if (type == 4)
			{
				_impl = new DrawButtonOnClientCommand.DrawNormalGradientButtonImplementation(this);
			}
			else
			{
				// The unknown variant reads no further data, so its FillData leaves the reader
				// where it stands.
				_impl = new DrawButtonOnClientCommand.DrawUnknownButtonImplementation(this);
			}
			// FillData must run after the implementation exists and before the first Execute,
			// because it is the only place on this path where the colors are set.
			_impl.FillData(rh);
		}

		/// <summary>
		/// Property to set and retrieve the implementation object for the command instance
		/// </summary>
		[DefaultSerialization("DrawButtonImplementation")]
		[StorageVersion("3.3.0.0")]
		public DrawButtonImplementation ImplementationObject
		{
			get { return _impl; }
			set { _impl = value; }
		}

		/// <summary>
		/// Overridden from GenericObject2: Initializes the parent of the implementation object
		/// </summary>
		public override void AfterDeserialize()
		{
			// The parent reference is not part of the stored data, so it is set again after
			// loading. Without this, Execute in every variant would dereference a null parent.
			base.AfterDeserialize();
			if (_impl != null)
			{
				_impl.Parent = this;
			}
		}

		/// <summary>
		/// Overridden from PaintCommandBase: Draws the command on the given graphics using the renderer
		/// Notifies the current implementation object for painting itself.
		/// </summary>
		/// <param name="g">Graphics object for drawing the rectangle.</param>
		/// <param name="rend">Renderer on whichs behalf to draw.</param>
		public override void Execute(Graphics g, IVisualEditorRenderer rend)
		{
			// The implementation is null only for a command built with the empty constructor that
			// never got one assigned or loaded.
			Debug.Assert(_impl != null);

			_impl.Execute(g, rend, _bPressed);
		}

		/// <summary>
		/// Helper method to draw the outer frame rectangle and fill it.
		/// </summary>
		/// <param name="g">Graphics where to draw.</param>
		/// <param name="r">Rectangle definition.</param>
		/// <param name="cBase">Base color for filling.</param>
		/// <param name="cFrame">Frame line (single pixel) color.</param>
		private void DrawBaseRectangle(Graphics g, Rectangle r, Color cBase, Color cFrame)
		{
			// The frame is drawn after the fill so that the one-pixel border stays visible on top
			// of the fill color.
			g.FillRectangle(new SolidBrush(cBase), r);
			g.DrawRectangle(new System.Drawing.Pen(cFrame), r);
		}

		/// <summary>
		/// Helper method to draw the outer frame rectangle and fill it, uses the brush from visu
		/// state if the renderer supports gradients 
		/// </summary>
		/// <param name="g">Graphics where to draw.</param>
		/// <param name="r">Rectangle definition.</param>
		/// <param name="cFrame">Frame line (single pixel) color.</param>
		/// <param name="rend">visu renderer</param>
		private void DrawBaseRectangle(Graphics g, Rectangle r, Color cFrame, IVisualEditorRenderer rend)
		{
			// Set brush to fill the rectangle

			Brush brush = rend.VisuState.FillState;

			// Only renderers whose state also implements IVisuState3 can carry a gradient. Any
			// other renderer falls back to the plain fill brush.
			IVisuState3 visuExt = rend.VisuState as IVisuState3;
			if (visuExt != null && visuExt.CurrentGradient != null && visuExt.bUseGradient)
			{
				// The gradient rectangle is one pixel larger on each side. For r = (10,10,20,20)
				// it is (9,9,22,22), so the gradient ends sit just outside the filled area.
				Rectangle rcFill = new Rectangle(r.X - 1, r.Y - 1, r.Width + 2, r.Height + 2);
				brush = visuExt.CurrentGradient.CreateGradientBrush(rcFill);
			}

			g.FillRectangle(brush, r);
			g.DrawRectangle(new Pen(cFrame), r);

			// reset gradient flag

			if (visuExt != null && visuExt.bUseGradient)
			{
				// The gradient flag applies to a single fill only. Clearing it here makes the next
				// fill go back to the plain brush unless a new gradient is set first.
				visuExt.bUseGradient = false;
			}
		}

		/// <summary>
		/// Base class of all button implementations
		/// </summary>
		[TypeGuid("{F24352B5-5580-4abb-931F-E0D20257E992}")]
		[StorageVersion("3.3.0.0")]
		public abstract class DrawButtonImplementation : GenericObject2
		{
			/// <summary>
			/// Reference to the parent command holding the implementation
			/// </summary>
			protected DrawButtonOnClientCommand _parent;

			/// <summary>
			/// Fills the implementation from the dword array delivered from the engine
			/// </summary>
			/// <param name="rh">Parser for the array.</param>
			public abstract void FillData(ReadHelper rh);

			/// <summary>
			/// Draws the button, has to be defined by derived class
			/// </summary>
			public abstract void Execute(Graphics g, IVisualEditorRenderer rend, bool bPressed);

			/// <summary>
			/// Default constructor for a ButtonImplementation
			/// Sets the Parent to null
			/// </summary>
			public DrawButtonImplementation()
			{
			}

			/// <summary>
			/// Constructor for a ButtonImplementation from deserialization
			/// </summary>
			/// <param name="parentCmd">The DrawButtonCommand object holding the Implementation.</param>
			public DrawButtonImplementation(DrawButtonOnClientCommand parentCmd)
			{
				// Only this constructor enforces a non-null parent. The parameterless constructor
				// leaves the parent null until AfterDeserialize sets it.
				if (parentCmd == null)
					throw new ArgumentNullException("parentCmd");
				_parent = parentCmd;
			}

			/// <summary>
			/// Gets sets the parent to the Implementation object
			/// </summary>
			public DrawButtonOnClientCommand Parent
			{
				get	{ return _parent; }
				set	{ _parent = value; }
			}
		}

		/// <summary>
		/// Implementation object for a Normal Button Draw Command
		/// </summary>
		[TypeGuid("{CD674444-61ED-46ce-8C5E-4AD36AE52E88}")]
		[StorageVersion("3.3.0.0")]
		public class DrawNormalButtonImplementation : DrawButtonImplementation
		{
			/// <summary>
			/// Base color.
			/// </summary>
			[DefaultDuplication(DuplicationMethod.Copy)]
			private Color _cBase;

			/// <summary>
			/// Light border color.
			/// </summary>
			[DefaultDuplication(DuplicationMethod.Copy)]
			private Color _cLight;

			/// <summary>
			/// Dark border color.
			/// </summary>
			[DefaultDuplication(DuplicationMethod.Copy)]
			private Color _cDark;

			/// <summary>
			/// Default constructor for a DrawControlButton, sets the Parent to null
			/// </summary>
			public DrawNormalButtonImplementation()
			{
			}

			/// <summary>
			/// Constructor for a DrawNormalButton from deserialization
			/// </summary>
			/// <param name="parentCmd">The DrawButtonCommand object holding the Implementation.</param>
			public DrawNormalButtonImplementation(DrawButtonOnClientCommand parentCmd)
				:base(parentCmd)
			{
			}

			/// <summary>
			/// Gets / sets the base color
			/// </summary>
			[DefaultSerialization("BaseColor")]
			[StorageVersion("3.3.0.0")]
			public SerializableColor BaseColor
			{
				get { return new SerializableColor(_cBase); }
				set { _cBase = value.LoadedColor; }
			}

			/// <summary>
			/// Gets / sets the light (high) color
			/// </summary>
			[DefaultSerialization("LightColor")]
			[StorageVersion("3.3.0.0")]
			public SerializableColor LightColor
			{
				get { return new SerializableColor(_cLight); }
				set { _cLight = value.LoadedColor; }
			}

			/// <summary>
			/// Gets / sets the dark (low) color
			/// </summary>
			[DefaultSerialization("DarkColor")]
			[StorageVersion("3.3.0.0")]
			public SerializableColor DarkColor
			{
				get { return new SerializableColor(_cDark); }
				set { _cDark = value.LoadedColor; }
			}

			/// <summary>
			/// Overridden from DrawButtonImplementation: Fills the internal data structures from the dword array.
			/// </summary>
			/// <param name="rh">Parser for the array.</param>
			public override void FillData(ReadHelper rh)
			{
				uint dwData;
				
				// Newer compiler output carries its own alpha channel. Older data has no usable
				// alpha, so alpha is forced to 255, which makes the color opaque.
				if (CompilerVersions.GE_V35_6)
				{
					dwData = rh.ReadDWord();
					_cBase = ReadHelper.FromDWord(dwData);
					dwData = rh.ReadDWord();
					_cLight = ReadHelper.FromDWord(dwData);
					dwData = rh.ReadDWord();
					_cDark = ReadHelper.FromDWord(dwData);
				}
				else
				{
					// Example: 0x00336699 becomes 0xFF336699.
					dwData = rh.ReadDWord() | 0xff000000;
					_cBase = ReadHelper.FromDWord(dwData);
					dwData = rh.ReadDWord() | 0xff000000;
					_cLight = ReadHelper.FromDWord(dwData);
					dwData = rh.ReadDWord() | 0xff000000;
					_cDark = ReadHelper.FromDWord(dwData);
				}
				
			}

			/// <summary>
			/// Overridden from DrawButtonImplementation: Peforms the Drawing operation.
			/// </summary>
			public override void Execute(Graphics g, IVisualEditorRenderer rend, bool bPressed)
			{
				// ugly workarround to compensate V3 behavior, because we cannot change the binary file:
				// we need to reset the semi transparency

				IRendererExtension2 ext = rend as IRendererExtension2;
				// These colors are overwritten in place, so once a renderer without
				// semi-transparency has drawn them, they stay opaque for any later renderer too.
				if (ext != null && !ext.SemiTransparentDrawing)
				{
					_cBase = Color.FromArgb(255, _cBase);
					_cLight =Color.FromArgb(255, _cLight);
					_cDark = Color.FromArgb(255, _cDark);
				}

				Rectangle r = _parent.TransformedRectangle(rend);
				// A pressed button gets only a dark frame and no bevel. A released button gets a
				// black frame with a light and dark bevel inside it.
				Color cFrame = bPressed? _cDark: Color.Black;

				_parent.DrawBaseRectangle(g, r, _cBase, cFrame);
				if (bPressed)
				{
					return;
				}

				// Define corner points
				int iLeft      = r.Left;
				// Right and Bottom lie one pixel outside the rectangle, so one is subtracted to
				// keep the bevel on the last pixel row and column inside it.
				int iRight     = r.Right-1;
				int iTop       = r.Top;
				int iBottom    = r.Bottom-1;

				// draw inner frame
				Point[] arr = new Point[3];	// Only three interesting points, as they are connected in one line

				// The light line runs from the bottom-left corner up to the top-left and across to
				// the top-right, which gives the highlight of a raised edge.
				arr[0] = new Point(iLeft, iBottom);
				arr[1] = new Point(iLeft, iTop);
				arr[2] = new Point(iRight, iTop);
				g.DrawLines(new Pen(_cLight), arr);

				// The dark line starts one pixel below the top and ends one pixel right of the
				// left edge, so it does not overwrite the corner pixels the light line already
				// set.
				arr[0] = new Point(iRight, iTop+1);
				arr[1] = new Point(iRight, iBottom);
				arr[2] = new Point(iLeft+1, iBottom);
				g.DrawLines(new Pen(_cDark), arr);
			}
		}

		/// <summary>
		/// Implementation object for a Normal Button Draw Command using Gradients
		/// </summary>
		[TypeGuid("{BFC256AF-B175-4F42-A329-40155D2D8E4E}")]
		[StorageVersion("3.5.0.0")]
		public class DrawNormalGradientButtonImplementation : DrawButtonImplementation
		{
			/// <summary>
			/// Base color.
			/// </summary>
			[DefaultDuplication(DuplicationMethod.Copy)]
			private Color _cBase;

			/// <summary>
			/// Light border color.
			/// </summary>
			[DefaultDuplication(DuplicationMethod.Copy)]
			private Color _cLight;

			/// <summary>
			/// Dark border color.
			/// </summary>
			[DefaultDuplication(DuplicationMethod.Copy)]
			private Color _cDark;

			/// <summary>
			/// Default constructor for DrawNormalGradientButtonImplementation, sets the Parent to null
			/// </summary>
			public DrawNormalGradientButtonImplementation()
			{
			}

			/// <summary>
			/// Constructor for DrawNormalGradientButtonImplementation from deserialization
			/// </summary>
			/// <param name="parentCmd">The DrawButtonCommand object holding the Implementation.</param>
			public DrawNormalGradientButtonImplementation(DrawButtonOnClientCommand parentCmd)
				:base(parentCmd)
			{
			}

			/// <summary>
			/// Gets / sets the base color
			/// </summary>
			[DefaultSerialization("BaseColor")]
			[StorageVersion("3.5.0.0")]
			public SerializableColor BaseColor
			{
				get { return new SerializableColor(_cBase); }
				set { _cBase = value.LoadedColor; }
			}

			/// <summary>
			/// Gets / sets the light (high) color
			/// </summary>
			[DefaultSerialization("LightColor")]
			[StorageVersion("3.5.0.0")]
			public SerializableColor LightColor
			{
				get { return new SerializableColor(_cLight); }
				set { _cLight = value.LoadedColor; }
			}

			/// <summary>
			/// Gets / sets the dark (low) color
			/// </summary>
			[DefaultSerialization("DarkColor")]
			[StorageVersion("3.5.0.0")]
			public SerializableColor DarkColor
			{
				get { return new SerializableColor(_cDark); }
				set { _cDark = value.LoadedColor; }
			}

			/// <summary>
			/// Overridden from DrawButtonImplementation: Fills the internal data structures from the dword array.
			/// </summary>
			/// <param name="rh">Parser for the array.</param>
			public override void FillData(ReadHelper rh)
			{
				uint dwData;
				
				// This follows the same alpha rule as the flat button: alpha comes from the data
				// only for newer compiler output.
				if (CompilerVersions.GE_V35_6)
				{
					dwData = rh.ReadDWord();
					_cBase = ReadHelper.FromDWord(dwData);
					dwData = rh.ReadDWord();
					_cLight = ReadHelper.FromDWord(dwData);
					dwData = rh.ReadDWord();
					_cDark = ReadHelper.FromDWord(dwData);
				}
				else
				{
					dwData = rh.ReadDWord() | 0xff000000;
					_cBase = ReadHelper.FromDWord(dwData);
					dwData = rh.ReadDWord() | 0xff000000;
					_cLight = ReadHelper.FromDWord(dwData);
					dwData = rh.ReadDWord() | 0xff000000;
					_cDark = ReadHelper.FromDWord(dwData);
				}
				
			}

			/// <summary>
			/// Overridden from DrawButtonImplementation: Peforms the Drawing operation.
			/// </summary>
			public override void Execute(Graphics g, IVisualEditorRenderer rend, bool bPressed)
			{
				// ugly workarround to compensate V3 behavior, because we cannot change the binary file:
				// we need to reset the semi transparency

				IRendererExtension2 ext = rend as IRendererExtension2;
				// The colors are overwritten in place here as well, so they stay opaque after the
				// first draw with a renderer that does not allow semi-transparency.
				if (ext != null && !ext.SemiTransparentDrawing)
				{
					_cBase = Color.FromArgb(255, _cBase);
					_cLight =Color.FromArgb(255, _cLight);
					_cDark = Color.FromArgb(255, _cDark);
				}

				Rectangle r = _parent.TransformedRectangle(rend);
				Color cFrame = bPressed? _cDark: Color.Black;

				// This variant takes its fill from the renderer state, which may be a gradient,
				// instead of from _cBase, so the stored base color is not used for the fill.
				_parent.DrawBaseRectangle(g, r, cFrame, rend);
				if (bPressed)
				{
					return;
				}

				// Define corner points
				int iLeft      = r.Left;
				int iRight     = r.Right-1;
				int iTop       = r.Top;
				int iBottom    = r.Bottom-1;

				// draw inner frame
				Point[] arr = new Point[3];	// Only three interesting points, as they are connected in one line

				arr[0] = new Point(iLeft, iBottom);
				arr[1] = new Point(iLeft, iTop);
				arr[2] = new Point(iRight, iTop);
				g.DrawLines(new Pen(_cLight), arr);

				arr[0] = new Point(iRight, iTop+1);
				arr[1] = new Point(iRight, iBottom);
				arr[2] = new Point(iLeft+1, iBottom);
				g.DrawLines(new Pen(_cDark), arr);
			}
		}

		/// <summary>
		/// Implementation object for a High Button Draw Command
		/// </summary>
		[TypeGuid("{E7B43181-9548-44eb-9128-8DCAEDDF0D45}")]
		[StorageVersion("3.3.0.0")]
		public class DrawHighButtonImplementation : DrawButtonImplementation
		{
			/// <summary>
			/// Class for calculation of the drawing colors.
			/// </summary>
			private ColorCalculator _colorCalc;

			/// <summary>
			/// Base color
			/// </summary>
			[DefaultSerialization("BaseColor")]
			[StorageVersion("3.3.0.0")]
			[DefaultDuplication(DuplicationMethod.Copy)]
			private uint _dwBaseColor;

			/// <summary>
			/// Number of frames to draw
			/// </summary>
			[DefaultSerialization("ColorCount")]
			[StorageVersion("3.3.0.0")]
			[DefaultDuplication(DuplicationMethod.Copy)]
			private int _iColorCount;

			/// <summary>
			/// Default constructor for DrawCommandButton without parent command object
			/// </summary>
			public DrawHighButtonImplementation()
			{
			}

			/// <summary>
			/// Constructor for a DrawCommandButton with parent command object
			/// </summary>
			/// <param name="parentCmd"></param>
			public DrawHighButtonImplementation(DrawButtonOnClientCommand parentCmd)
				: base(parentCmd)
			{
			}

			/// <summary>
			/// Overridden from GenericObject2
			/// </summary>
			public override void AfterDeserialize()
			{
				base.AfterDeserialize ();

				// create the ColorCalculator with the streamed members in case it is not yet initialized

				if (_colorCalc == null)
				{
					// The calculator itself is not stored, so it is rebuilt from the stored count
					// and base color. Without this, Execute would find it null.
					_colorCalc = new ColorCalculator(_iColorCount, _dwBaseColor);
				}
			}

			/// <summary>
			/// Overridden from DrawButtonImplementation: Fills the internal data structures 
			/// from the dword array.
			/// </summary>
			/// <param name="rh">Parser for the array.</param>
			public override void FillData(ReadHelper rh)
			{
				int iData = rh.ReadWord();
				// The count is clamped to the range 1 to 127. A value of 0 gives one frame and 500
				// gives 127, so at least one bevel ring is always drawn.
				_iColorCount = Math.Max(1, Math.Min(iData, 127));
				_dwBaseColor = rh.ReadDWord();
				// The calculator must be built after both fields are read, because it is derived
				// from them.
				_colorCalc = new ColorCalculator(_iColorCount, _dwBaseColor);
			}

			/// <summary>
			/// Overridden from DrawButtonImplementation: Peforms the Drawing operation.
			/// </summary>
			public override void Execute(Graphics g, IVisualEditorRenderer rend, bool bPressed)
			{
				Debug.Assert(_colorCalc != null);

				// ugly workarround to compensate V3 behavior, because we cannot change the binary file:
				// we need to reset the semi transparency

				IRendererExtension2 ext = rend as IRendererExtension2;
				if (ext != null && !ext.SemiTransparentDrawing)
				{
					Color c = new Color();
					// The stored uint is reinterpreted as a signed ARGB value, so the alpha byte
					// ends up in the high bits.
					c = Color.FromArgb((int)_dwBaseColor);
					c = Color.FromArgb(255, c);
					// The calculator is rebuilt because it was built from the original alpha.
					// Updating only _dwBaseColor would leave the bevel colors still translucent.
					_colorCalc = new ColorCalculator(_iColorCount, (uint)c.ToArgb());
					_dwBaseColor = (uint)c.ToArgb();
				}

				Rectangle r = _parent.TransformedRectangle(rend);
				// Index 0 is the outermost ring, so a pressed button is framed in the outermost
				// dark shade.
				Color cFrame = bPressed? _colorCalc.GetDarkColor(0): System.Drawing.Color.Black;

				_parent.DrawBaseRectangle(g, r, System.Drawing.Color.FromArgb((int)_dwBaseColor), cFrame);
				if (bPressed)
				{
					return;
				}

				// Define corner points
				int iLeft      = r.Left;
				int iRight     = r.Right-1;
				int iTop       = r.Top;
				int iBottom    = r.Bottom-1;

				Point[] arr = new Point[3];	// Only three interesting points, as they are connected in one line

				// Each step moves one pixel inward. With a count of 3, rings are drawn at offsets
				// 0, 1 and 2 from the edge. A count larger than half the button size makes the
				// rings cross over each other.
				for (int i = 0; i < _colorCalc.ColorCount; i++)
				{
					int iDistance = i;
					Color darkColor = _colorCalc.GetDarkColor(i);
					Color lightColor = _colorCalc.GetLightColor(i);

					// draw inner frame
					arr[0] = new Point(iLeft+iDistance, iBottom-iDistance);
					arr[1] = new Point(iLeft+iDistance, iTop+iDistance);
					arr[2] = new Point(iRight-iDistance, iTop+iDistance);
					g.DrawLines(new Pen(lightColor), arr);

					arr[0] = new Point(iRight-iDistance, iTop+1+iDistance);
					arr[1] = new Point(iRight-iDistance, iBottom-iDistance);
					arr[2] = new Point(iLeft+1+iDistance, iBottom-iDistance);
					g.DrawLines(new Pen(darkColor), arr);
				}
			}
		}

		/// <summary>
		/// Implementation object for a High Gradient Button Draw Command
		/// </summary>
		[TypeGuid("{83C3330F-2160-40F2-8580-0581151AC0CB}")]
		[StorageVersion("3.5.0.0")]
		public class DrawHighButtonGradientImplementation : DrawButtonImplementation
		{
			/// <summary>
			/// Class for calculation of the drawing colors.
			/// </summary>
			private ColorCalculator _colorCalc;

			/// <summary>
			/// Base color
			/// </summary>
			[DefaultSerialization("BaseColor")]
			[StorageVersion("3.5.0.0")]
			[DefaultDuplication(DuplicationMethod.Copy)]
			private uint _dwBaseColor;

			/// <summary>
			/// Number of frames to draw
			/// </summary>
			[DefaultSerialization("ColorCount")]
			[StorageVersion("3.5.0.0")]
			[DefaultDuplication(DuplicationMethod.Copy)]
			private int _iColorCount;

			/// <summary>
			/// Default constructor for DrawHighButtonGradientImplementation without parent command object
			/// </summary>
			public DrawHighButtonGradientImplementation()
			{
			}

			/// <summary>
			/// Constructor for a DrawCommandButton with parent command object
			/// </summary>
			/// <param name="parentCmd"></param>
			public DrawHighButtonGradientImplementation(DrawButtonOnClientCommand parentCmd)
				: base(parentCmd)
			{
			}

			/// <summary>
			/// Overridden from GenericObject2
			/// </summary>
			public override void AfterDeserialize()
			{
				base.AfterDeserialize ();

				// create the ColorCalculator with the streamed members in case it is not yet initialized

				if (_colorCalc == null)
				{
					_colorCalc = new ColorCalculator(_iColorCount, _dwBaseColor);
				}
			}

			/// <summary>
			/// Overridden from DrawButtonImplementation: Fills the internal data structures 
			/// from the dword array.
			/// </summary>
			/// <param name="rh">Parser for the array.</param>
			public override void FillData(ReadHelper rh)
			{
				int iData = rh.ReadWord();
				// This uses the same 1 to 127 clamp as the raised button, so a zero or oversized
				// count never gives an empty or runaway loop.
				_iColorCount = Math.Max(1, Math.Min(iData, 127));
				_dwBaseColor = rh.ReadDWord();
				_colorCalc = new ColorCalculator(_iColorCount, _dwBaseColor);
			}

			/// <summary>
			/// Overridden from DrawButtonImplementation: Peforms the Drawing operation.
			/// </summary>
			public override void Execute(Graphics g, IVisualEditorRenderer rend, bool bPressed)
			{
				Debug.Assert(_colorCalc != null);

				// ugly workarround to compensate V3 behavior, because we cannot change the binary file:
				// we need to reset the semi transparency

				IRendererExtension2 ext = rend as IRendererExtension2;
				// Only the calculator is made opaque here. _dwBaseColor is left as it is, because
				// this variant fills from the renderer state and not from the base color.
				if (ext != null && !ext.SemiTransparentDrawing)
				{
					Color c = new Color();
					c = Color.FromArgb((int)_dwBaseColor);
					c = Color.FromArgb(255, c);
					_colorCalc = new ColorCalculator(_iColorCount, (uint)c.ToArgb());
				}

				Rectangle r = _parent.TransformedRectangle(rend);
				Color cFrame = bPressed? _colorCalc.GetDarkColor(0): System.Drawing.Color.Black;

				// As with the flat gradient variant, the fill comes from the renderer's brush or
				// gradient, and only the frame and bevels use the calculator colors.
				_parent.DrawBaseRectangle(g, r, cFrame, rend);
				if (bPressed)
				{
					return;
				}

				// Define corner points
				int iLeft      = r.Left;
				int iRight     = r.Right-1;
				int iTop       = r.Top;
				int iBottom    = r.Bottom-1;

				Point[] arr = new Point[3];	// Only three interesting points, as they are connected in one line

				for (int i = 0; i < _colorCalc.ColorCount; i++)
				{
					int iDistance = i;
					Color darkColor = _colorCalc.GetDarkColor(i);
					Color lightColor = _colorCalc.GetLightColor(i);

					// draw inner frame
					arr[0] = new Point(iLeft+iDistance, iBottom-iDistance);
					arr[1] = new Point(iLeft+iDistance, iTop+iDistance);
					arr[2] = new Point(iRight-iDistance, iTop+iDistance);
					g.DrawLines(new Pen(lightColor), arr);

					arr[0] = new Point(iRight-iDistance, iTop+1+iDistance);
					arr[1] = new Point(iRight-iDistance, iBottom-iDistance);
					arr[2] = new Point(iLeft+1+iDistance, iBottom-iDistance);
					g.DrawLines(new Pen(darkColor), arr);
				}
			}
		}

		/// <summary>
		/// ImplementationObject for all Button types not defined (for future use)
		/// </summary>
		[TypeGuid("{1D99A7D6-4DB5-4c82-9D16-DDB79B3F6198}")]
		[StorageVersion("3.3.0.0")]
		public class DrawUnknownButtonImplementation : DrawButtonImplementation
		{
			/// <summary>
			/// Creates a normal command without filling data and parent command object
			/// </summary>
			public DrawUnknownButtonImplementation()
			{
			}

			/// <summary>
			/// Creates a normal command without filling data from a parent draw command object
			/// </summary>
			/// <param name="parentCmd"></param>
			public DrawUnknownButtonImplementation(DrawButtonOnClientCommand parentCmd)
				: base(parentCmd)
			{
			}

			/// <summary>
			/// Overridden from DrawButtonImplementation: Fills the internal data structures from the dword array.
			/// </summary>
			/// <param name="rh">Parser for the array.</param>
			public override void FillData(ReadHelper rh)
			{
				// don't do anything with the array, is empty in case of unknown button recipe
			}

			/// <summary>
			/// Overridden from DrawButtonImplementation: Peforms the Drawing operation.
			/// </summary>
			public override void Execute(Graphics g, IVisualEditorRenderer rend, bool bPressed)
			{
				// This variant uses the untransformed Rectangle instead of TransformedRectangle,
				// and it ignores the pressed state.
				Draw(g, rend, _parent.Rectangle);
			}

			/// <summary>
			/// Little helper driver method to draw the 'Unknown Buttontype' rectangle.
			/// </summary>
			/// <param name="g">Graphics where to draw.</param>
			/// <param name="rend">Renderer where to draw.</param>
			/// <param name="r">Rectangle where to draw.</param>
			public static void Draw(Graphics g, IVisualEditorRenderer rend, Rectangle r)
			{
				// set color according to given renderer
				g.DrawRectangle(Pens.LightSalmon, r);
				// The text is clipped and wrapped within the command's rectangle, using the
				// renderer's current font and font brush.
				g.DrawString("Unknown Buttontype", rend.VisuState.FontState,
					rend.VisuState.FontBrush, r);
			}
		}
	}
}
