namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Contains commands as paint data received from a visualization on the target via service interface
	/// </summary>
	public class InputCommandBuffer : VisualPaintCommands.IPaintCommandBuffer
	{
		/// <summary>
		/// The number of paint commands held in the data bytes.
		/// </summary>
		private int m_iCommandCount;
		private byte[] m_data;
		/// <summary>
		/// The byte order in which the data must be read.
		/// </summary>
		private bool _IntelByteOrder;

		public InputCommandBuffer(int iCmdCnt, byte[] data, bool btorderIntel)
		{
			m_iCommandCount = iCmdCnt;
			m_data = data;
			_IntelByteOrder = btorderIntel;
		}

		public int CommandCount
		{
			get
			{
				return m_iCommandCount;
			}
		}

		public byte[] Data
		{
			get
			{
				return m_data;
			}
		}

		public bool IntelByteOrder
		{
			get { return _IntelByteOrder; }
		}
	}

}
