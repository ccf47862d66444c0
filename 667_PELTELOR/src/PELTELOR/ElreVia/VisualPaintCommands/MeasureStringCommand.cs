using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
    /// <summary>
    /// Command for measuring a string in a visualization
    /// </summary>
    [TypeGuid("{1CB9B12F-15DB-4EA2-AED8-1FB677D0775F}")]
    [StorageVersion("3.5.0.0")]
    public class MeasureStringCommand : CommandBase
    {
        #region construction

        /// <summary>
        /// standard constructor
        /// </summary>
        public MeasureStringCommand()
        {
        }

        /// <summary>
        /// Constructor to create command based on plc data
        /// </summary>
        /// <param name="rh">read helper</param>
        /// <param name="bWstring">wide string?</param>
        public MeasureStringCommand( ReadHelper rh, bool bWstring )
        {
            // The count is in characters; for wide strings it is doubled into a byte count. A
            // ushort can overflow here: 40000 characters wrap around instead of giving 80000.
            ushort numOfBytesToRead = rh.ReadWord();

            if( bWstring )
            {
                numOfBytesToRead *= 2;
            }

            this.m_rawStText = rh.ReadRawString( numOfBytesToRead, bWstring );
        }

        #endregion

        #region measuring methods

        /// <summary>
        /// Measure a string with the current font of the renderer
        /// </summary>
        /// <param name="g">graphic context</param>
        /// <param name="rend">renderer</param>
        /// <param name="stString">string</param>
        /// <returns>size of string</returns>
        internal Size MeasureString(Graphics g, IVisualEditorRenderer rend, string stString )
        {   
            // Measures with TextRenderer (GDI) and no padding so the size fits the controller text
            // output; the renderer's draw-text flags are added to these.
            TextFormatFlags flags = TextFormatFlags.PreserveGraphicsClipping |
                                    TextFormatFlags.PreserveGraphicsTranslateTransform |
                                    TextFormatFlags.NoPadding;

            flags = flags | Utilities.MapDrawTextFlagsToTextFormatFlags(rend, this.m_flags);

            // -1 by -1 leaves the layout size open.
            Size sizeProposed = this.m_availabeSize;

            Font font = rend.VisuState.FontState;
            return TextRenderer.MeasureText(g, stString, font, sizeProposed, flags);
        }

		#endregion

        #region IOfflinePaintCommand Members

        /// <summary>
        /// Execute command, do measuring and save result
        /// </summary>
        /// <param name="g">graphic context</param>
        /// <param name="rend">renderer</param>
        public override void Execute( Graphics g, IVisualEditorRenderer rend)
        {
            // Relies on a StartMeasureStringCommand having set up VisuStateData and its list
            // first.
            Debug.Assert( ( rend.Data != null ) && ( rend.Data is VisuStateData) );

            // Decoding waits until now because the UTF-8 choice comes from the renderer state.
            this.m_rawStText.convertByteToString(rend); 

            VisuStateData visuState = rend.Data as VisuStateData;

            Size size = this.MeasureString(g, rend, this.m_rawStText.String);

            visuState.MeasureStringData.Add(size);
        }

        #endregion

        #region attributes

        /// <summary>
        /// Text from plc to measure
        /// </summary>
        [DefaultSerialization( "MeasureStringCommandText" )]
        [StorageVersion( "3.5.0.0" )]
        [DefaultDuplication( DuplicationMethod.Deep )]
        protected string Text
        {
            get { return this.m_rawStText.String; }
            set { this.m_rawStText.String = value; }
        }

        #endregion

        #region overrides

        public override string ToString()
        {
            return string.Format("MeasureStringCommand:\n\tText: {0}", this.m_rawStText.String);
        }

        #endregion

        #region fields

        /// <summary>
        /// m_flags is never set in the code shown, so it keeps its default value.
        /// </summary>
        protected DrawTextFlags m_flags;
        protected readonly RawStringHelper m_rawStText;
        protected Size m_availabeSize = new Size(-1, -1); // unlimited size

        #endregion        
    }
}
