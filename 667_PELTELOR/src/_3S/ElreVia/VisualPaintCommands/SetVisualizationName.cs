using System;
using System.Drawing;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualEditor;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	/// <summary>
	/// Implements the paint operation SetVisualizationName used by visualization
	/// </summary>
	public class SetVisualizationName : CommandBase
	{
		private readonly RawStringHelper m_rawStVisualizationName;

		public SetVisualizationName ()
		{
		}

		public SetVisualizationName (ReadHelper rh)
		{
		   // Read the visualization name
		   ushort bLen = rh.ReadWord ();
           // The word read first is the length passed to ReadRawString. The bytes are only turned
           // into text later, in Execute, using the renderer.
           m_rawStVisualizationName = rh.ReadRawString(bLen, false);
		}

		/// <summary>
		/// The drawing method the editor calls
		/// </summary>
		/// <param name="g">The graphics object for drawing.</param>
		/// <param name="rend">The Renderer where the command takes place.</param>
		public override void Execute (Graphics g, IVisualEditorRenderer rend)
		{
          // convert to string
          m_rawStVisualizationName.convertByteToString(rend);

          // This is a direct cast, so the renderer must implement IOnlineEditorRenderer2. Any
          // other renderer throws InvalidCastException.
          IOnlineEditorRenderer2 pRend = (IOnlineEditorRenderer2) rend;
          if (pRend.Control != null)
          {
            IVisualEditor2 pVisEd2 = pRend.Control as IVisualEditor2;
		       if (pVisEd2 != null)
		       {
                pVisEd2.VisualizationName = m_rawStVisualizationName.String;
		       }
          }
        }

      #region Properties

      /// <summary>
		/// ElreVia internal. The visualization name.
		/// </summary>
		[DefaultDuplication (DuplicationMethod.Reference)]
		protected string VisualizationName
		{
			get { return m_rawStVisualizationName.String; }
			set { m_rawStVisualizationName.String = value; }
		}

    #endregion

    /// <summary>
		/// Worker method for debugging purpose. Used for debug output.
    /// </summary>
    /// <returns>a string describing the content of the class members</returns>
    public override string ToString ()
		{
			return string.Format ("SetVisualizationName:\nVisualizationName: {0}", m_rawStVisualizationName.String);
		}
	}
}
