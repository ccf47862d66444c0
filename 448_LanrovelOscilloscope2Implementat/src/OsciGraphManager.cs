using System;
using System.Drawing.Imaging;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;

namespace Lanrovel.Oscilloscope2.Implementations.View
{
    /// <summary>
    /// Defines methods required by IOsciGraphManager
    /// </summary>
    internal class OsciGraphManager : IOsciGraphManager
    {
        #region Constructor

        public OsciGraphManager(IToolBase toolBase)
        {
            this.ToolBase = toolBase;
        }

        private IToolBase ToolBase { get; set; }

        #endregion

        #region Public
        /// <summary>
        /// Saves the graph as bitmap.
        /// </summary>
        /// <param name="fileName">Fully qualified filename with complete path of the folder where the bitmap saved.</param>
        public void SaveOscilloscopeAsBitmap(string fileName)
        {
            // Always written as PNG, whatever the file extension. Any failure, including a bad
            // path, is shown to the user as an error message instead of reaching the caller.
            try
            {
                Common.GetAsBitmap(this.ToolBase.OscilloscopeControl.GraphView).Save(fileName, ImageFormat.Png);
            }
            catch (Exception exp)
            {
                ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowError(exp.Message);
            }
        }

        #endregion
    }
}
