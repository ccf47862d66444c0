using System.Windows.Forms;


namespace _3S.ElreVia.DeviceScan
{
    /// <summary>
    /// Describes one extra per-device value shown as a column in the scan view, together with the
    /// factory that converts and checks it.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedClassAttribute]
	public class DeviceScanAdditionalParameters
	{
		/// <summary>
		/// The column in which the additional value shall be displayed (only 5, 6 or 7 are allowed)
		/// </summary>
		public int nColumnIndex;
		/// <summary>
		/// The index to be written in IndexAsParameterId (-1: ignore index)
		/// </summary>
		public int nIndex;
		/// <summary>
		/// The name of the column to be displayed
		/// </summary>
		public string stColumnName;
		/// <summary>
		/// The horizontal alignment of the value to be displayed
		/// </summary>
		public HorizontalAlignment alignment;
		/// <summary>
		/// whether the column is editable or read only
		/// </summary>
		public bool bEditable;
		/// <summary>
		/// The parameter id of the column
		/// </summary>
		public long lParameterID;
		/// <summary>
		/// The length of the column in bytes
		/// </summary>
		public ushort wLen;
		/// <summary>
		/// The type of the column
		/// </summary>
		public ushort wType;
		/// <summary>
		/// The value of the column
		/// </summary>
		public string stValue;
		/// <summary>
		/// The plugin's factory
		/// </summary>
		public IDeviceScannerFactory factory;
        /// <summary>
        /// Hide the additional parameter in the tree column.
        /// </summary>
        public bool bHidden = false;
        /// <summary>
        /// An editor to edit the additional parameter value
        /// (used only by .NET plug-ins)
        /// type: _3S.ElreVia.DeviceArea IColumnEditor
        /// </summary>
        public object editor = null;
	}
}
