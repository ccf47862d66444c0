/*
 * Displays a wait dialog with no close box whose picture box cycles through eight spinner frames.
 * The static constructor turns the icon resources into one shared image array per type. The
 * designer setup starts a 125 ms timer, and each tick shows the next frame, so one full turn takes
 * one second. A constructor flag picks which of two labels is visible.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using PELTELOR.ElreVia.Main.Properties;

#pragma warning disable 1591

namespace PELTELOR.ElreVia.Main
{
	#region Class PleaseWaitForm
	[SuppressMessage( "AP.Patterns", "Pat002", Justification = "No F1 help required" )]
	public class PleaseWaitForm : Form
	{
		#region Ctors
		public PleaseWaitForm()
			: this( false )
		{
		}

		/// <summary>
		/// Runs InitializeComponent first so that the labels exist before the flag sets their
		/// visibility; exactly one of _labelDI and _label1 ends up visible.
		/// </summary>
		public PleaseWaitForm( bool completingDeferredInstall = false )
		{
			InitializeComponent(  );

			_labelDI.Visible = completingDeferredInstall;
			_label1.Visible  = !completingDeferredInstall;
		}

		/// <summary>
		/// Fills all eight slots of IMAGES before any instance exists, so OnTimerTick never reads
		/// an empty slot.
		/// </summary>
		static PleaseWaitForm()
		{
			ResourceManager resmgr = new ResourceManager( typeof( PleaseWaitForm ) );
			IMAGES[ 0 ]            = Bitmap.FromHicon( Resources.Spin0.Handle );
			IMAGES[ 1 ]            = Bitmap.FromHicon( Resources.Spin1.Handle );
		    IMAGES[2] = Bitmap.FromHicon(Resources.Spin2.Handle);
		    IMAGES[3] = Bitmap.FromHicon(Resources.Spin3.Handle);
		    IMAGES[4] = Bitmap.FromHicon(Resources.Spin4.Handle);
		    IMAGES[5] = Bitmap.FromHicon(Resources.Spin5.Handle);
		    IMAGES[6] = Bitmap.FromHicon(Resources.Spin6.Handle);
		    IMAGES[7] = Bitmap.FromHicon(Resources.Spin7.Handle);
		}
		#endregion
		#region private methods
		private static Icon LoadIcon( Type assemblyType, string stIconName )
		{
			return new Icon( Assembly.GetAssembly( assemblyType ).GetManifestResourceStream( stIconName ) );
		}
		#endregion

		#region IDisposable Members
		protected override void Dispose( bool disposing )
		{
			// components owns _timer, so disposing it also stops the spinner ticks.
			if( disposing && components != null )
			{
				components.Dispose(  );
			}
			base.Dispose( disposing );
		}
		#endregion

		#region protected methods
		protected override void OnLoad( EventArgs e )
		{
			base.OnLoad( e );
		}
		#endregion

		#region misc generated code
		#region Fields
		private static readonly Image[] IMAGES = new Image[ 8 ];
		private int _nImage;
		private IContainer components;
		internal Label     _label1;
		private  Label     _label2;
		private  PictureBox    _pictureBox;
		private  Timer _timer;
		internal Label _labelDI;
		#endregion

		private void InitializeComponent()
		{
			components = new Container();
			var resources = new ComponentResourceManager(typeof(PleaseWaitForm));
			_label1 = new Label();
			_label2 = new Label();
			_pictureBox = new PictureBox();
			_timer = new Timer(components);
			_labelDI = new Label();
			((ISupportInitialize)(_pictureBox)).BeginInit();
			SuspendLayout();
			// 
			// _label1
			// 
			resources.ApplyResources(_label1, "_label1");
			_label1.Name = "_label1";
			// 
			// _label2
			// 
			resources.ApplyResources(_label2, "_label2");
			_label2.Name = "_label2";
			// 
			// _pictureBox
			// 
			resources.ApplyResources(_pictureBox, "_pictureBox");
			_pictureBox.Name = "_pictureBox";
			_pictureBox.TabStop = false;
			// 
			// _timer
			// 
			_timer.Enabled = true;
			_timer.Interval = 125;
			_timer.Tick += OnTimerTick;
			// 
			// _labelDI
			// 
			resources.ApplyResources(_labelDI, "_labelDI");
			_labelDI.Name = "_labelDI";
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			BackColor = Color.White;
			ControlBox = false;
			Controls.Add(_labelDI);
			Controls.Add(_pictureBox);
			Controls.Add(_label2);
			Controls.Add(_label1);
			Cursor = Cursors.WaitCursor;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "PleaseWaitForm";
			((ISupportInitialize)(_pictureBox)).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}

		/// <summary>
		/// Shows the current frame, then advances the index with wraparound: after frame 7 the
		/// index returns to 0.
		/// </summary>
		private void OnTimerTick(object sender, EventArgs e)
		{
			_pictureBox.Image = IMAGES[ _nImage ];
			_nImage = ( _nImage + 1 ) % IMAGES.Length;
		}
		#endregion
	}
	#endregion
} // namespace PELTELOR.ElreVia.Main
#pragma warning restore 1591
