using System;
using System.Collections.Generic;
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
    /// Command for starting a measurement of strings in a visualization
    /// </summary>
    [TypeGuid( "{8E203021-F555-4702-8750-51260849E5BA}" )]
    [StorageVersion( "3.5.0.0" )]
    public class StartMeasureStringCommand : CommandBase
    {
        #region construction

        /// <summary>
        /// standard constructor
        /// </summary>
        public StartMeasureStringCommand()
        {
        }

        /// <summary>
        /// Constructor to create command based on plc data
        /// </summary>
        /// <param name="rh">read helper</param>
        public StartMeasureStringCommand( ReadHelper rh )
        {
            // read data

            this.m_dwFlags = rh.ReadDWord();
            // Flags and count are read but not used by Execute; they are kept for serialization
            // and ToString.
            this.m_dwCount = rh.ReadDWord();
        }

        #endregion

        #region IOfflinePaintCommand Members

        /// <summary>
        /// Execute command, create measuring data
        /// </summary>
        /// <param name="g">graphic context</param>
        /// <param name="rend">renderer</param>
        public override void Execute( Graphics g, IVisualEditorRenderer rend )
        {
            // Starts a new measuring run: earlier results are dropped and the following
            // MeasureString commands add to a fresh list.
            VisuStateData visuState = null;

            // Any other kind of data in rend.Data is replaced, not converted, so its Tag and
            // render location are lost.
            if( ( rend.Data != null ) && ( rend.Data is VisuStateData ) )
            {
                visuState = rend.Data as VisuStateData;
            }
            else
            {
                visuState = new VisuStateData();
                rend.Data = visuState;
            }

            // Must run before any MeasureStringCommand, which adds to this list without checking
            // it for null.
            visuState.MeasureStringData = new List<Size>();
        }

        #endregion

        #region attributes

        /// <summary>
        /// Flags from plc
        /// </summary>
        [DefaultSerialization( "StartMeasureStringCommandFlags")]
        [StorageVersion( "3.5.0.0" )]
        [DefaultDuplication(DuplicationMethod.Deep)]
        protected uint Flags
        {
            get { return this.m_dwFlags; }
            set { this.m_dwFlags = value; }
        }

        /// <summary>
        /// Measuring count, so is any measurements in following MeasureString Command
        /// </summary>
        [DefaultSerialization( "StartMeasureStringCommandCount" )]
        [StorageVersion( "3.5.0.0" )]
        [DefaultDuplication( DuplicationMethod.Deep )]
        protected uint Count
        {
            get { return this.m_dwCount; }
            set { this.m_dwCount = value; }
        }

        #endregion

        #region fields

        protected uint m_dwFlags;
        protected uint m_dwCount;

        #endregion

        #region overrides

        public override string ToString()
        {
            return string.Format("StartMeasureStringCommand:\n\tFlags: {0}, Count: {1}", this.m_dwFlags, this.m_dwCount);
        }

        #endregion
    }
}
