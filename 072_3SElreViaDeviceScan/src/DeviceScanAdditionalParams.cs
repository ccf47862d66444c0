/*
 * Holds one additional column value of a scanned device for the obsolete IDeviceScanFactory.
 */
using System.Windows.Forms;

namespace _3S.ElreVia.DeviceScan
{
	/// <summary>
	/// The true argument makes every use of this class a compile error, not a warning.
	/// </summary>
	[System.Obsolete("this class is not supported any more!", true)]
    [PELTELOR.ElreVia.Core.Components.ReleasedClassAttribute]
    public class DeviceScanAdditionalParams
    {
        public int nColumnIndex;
        public int nIndex;
        public string stColumnName;
        public HorizontalAlignment alignment;
        public bool bEditable;
        public long lParameterID;
        public ushort wLen;
        public ushort wType;
        public string stValue;
        public IDeviceScanFactory factory;
    }
}
