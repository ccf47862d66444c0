/*
 * Holds per-renderer state for running paint commands and is stored in the renderer's Data slot.
 * AssureAvailable and FromExisting convert whatever state is already there into this class, which
 * then keeps the clipping stack, native control manager, tooltip rectangle and string measurement
 * results between commands. Logout destroys the native controls.
 */
using System.Drawing;
using System.Collections.Generic;

using PELTELOR.ElreVia.VisualEditor;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	internal class VisuStateData : IVisuStateData3, INotifyOnLogout
	{
        #region construction

        public VisuStateData()
        {            
        }

        /// <summary>
        /// The result is always written back to rend.Data, so after this call the renderer holds a
        /// VisuStateData even if it held null or another IVisuStateData implementation before.
        /// </summary>
        internal static VisuStateData AssureAvailable( IVisualEditorRenderer rend )
        {
            System.Diagnostics.Debug.Assert( rend != null , "rend != null" );

            VisuStateData result = VisuStateData.FromExisting( rend.Data );
            rend.Data = result;
            return result;
        }

        public static VisuStateData FromExisting( IVisuStateData data)
        {
            if( data == null )
                return new VisuStateData();

            // An existing instance is returned as is, so its clipping stack and measurement data
            // are kept.
            if( data is VisuStateData )
                return (VisuStateData) data;

            // Only Tag, RenderLocation, AutoFontSizeReduction and Utf8Encoding are copied; the
            // rest start at their defaults.
            VisuStateData result = new VisuStateData();

            result._obj = data.Tag;
            result._rendLoc = data.RenderLocation;

            if( data is IVisuStateData2 )
                result._bAutoFontSizeReduction = ( ( IVisuStateData2 ) data ).AutoFontSizeReduction;

            if( data is IVisuStateData3 )
                result.Utf8Encoding = ( ( IVisuStateData3 ) data ).Utf8Encoding;

            return result;
        }

        #endregion

        #region IVisuStateData Members

        public object Tag
        {
            get { return _obj; }
            set { _obj = value; }
        }

        public RenderLocation RenderLocation
        {
            get{ return _rendLoc; }
            set{ _rendLoc = value; }
        }

        public bool AutoFontSizeReduction
        {
            get { return _bAutoFontSizeReduction; }
            set { _bAutoFontSizeReduction = value; }
        }

        /// <summary>
        /// An auto-property, unlike the other members; EncodingHelper.IsUTF8Encoding2 reads it to
        /// decide whether command strings are decoded as UTF-8.
        /// </summary>
        public bool Utf8Encoding
        {
            get;
            set;
        }

        #endregion

        public ClippingStack ClippingStack
        {
            get
            {
                return _clippingStack;
            }
        }

        #region INotifyOnLogout Members

        /// <summary>
        /// Only the native controls are destroyed; all other state, including the clipping stack,
        /// is kept.
        /// </summary>
        public void Logout()
        {
            if( _nativeControlManager != null )
                _nativeControlManager.DestroyNativeControls();
        }

        #endregion

        public NativeControlManager NativeControlManager
        {
            get { return _nativeControlManager; }
            set { _nativeControlManager = value; }
        }

        /// <summary>
        /// Null until it is set; StartMeasureStringCommand assigns a fresh list, and each executed
        /// MeasureStringCommand appends one Size to it.
        /// </summary>
        public List<Size> MeasureStringData
        {
            get { return _measureStringData; }
            set { _measureStringData = value; }
        }

        public short[] MeasureString2Data
        {
            get { return _measureString2Data; }
            set { _measureString2Data = value; }
        }

        public int MeasureString2ResultIndex
        {
            get { return _iMeasureString2ResultIndex; }
            set { _iMeasureString2ResultIndex = value; }
        }

        internal Rectangle PreviousTooltipRect
        {
            get { return _previousTooltipRect; }
            set { _previousTooltipRect = value; }
        }

		#region Fields

        /// <summary>
        /// Created with the instance and never reassigned here, so every caller gets the same stack
        /// for this state object.
        /// </summary>
        private ClippingStack _clippingStack = new ClippingStack();

        private object _obj;
		private RenderLocation _rendLoc;
		private NativeControlManager _nativeControlManager;
		private List<Size> _measureStringData;
		private short[] _measureString2Data;
		private int _iMeasureString2ResultIndex;
		private Rectangle _previousTooltipRect;
        private bool _bAutoFontSizeReduction;

        #endregion
    }
}
