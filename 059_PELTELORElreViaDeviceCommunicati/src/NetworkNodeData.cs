/*
 * Read-only holder for what the renderer needs to show one node cell. The tree string is returned
 * as the cell's text representation, and the label is what gets measured and drawn. It also
 * carries the font style and an index into the renderer's image list.
 */
#region Using directives

using System.Drawing;

#endregion


namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
	/// <summary>
	///     DataHolder, der die Werte eines NetworkNodes hält.
	/// </summary>
	public class NetworkNodeData
	{
		private readonly string _stTreeString;
		private readonly string _stLabel;
		private readonly FontStyle _fontStyle;
		private readonly int _nImageIndex;

		public NetworkNodeData(string stTreeString, string stLabel, FontStyle fontStyle, int nImageIndex)
		{
			_stLabel = stLabel;
			_stTreeString = stTreeString;
			_fontStyle = fontStyle;
			_nImageIndex = nImageIndex;
		}

		public string Label
		{
			get { return _stLabel; }
		}

		public string TreeString
		{
			get { return _stTreeString; }
		}

		public FontStyle FontStyle
		{
			get { return _fontStyle; }
		}

		/// <summary>
		/// The renderer draws image 0 when this index is not below the image list count.
		/// </summary>
		public int nImageIndex
		{
			get { return _nImageIndex; }
		}
	}
}
