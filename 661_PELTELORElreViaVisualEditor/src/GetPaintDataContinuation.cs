using System;
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Helper class for managing a GetPaintData-continuation
	/// </summary>
	internal class GetPaintDataContinuation
	{
		/// <summary>
		/// Constructor for new instance
		/// </summary>
		public GetPaintDataContinuation(uint dwContId, uint iDataSize, uint iCmdCnt, bool bIntelByteOrder)
		{
			// The continuation id is fixed at construction and identifies which continuation later
			// chunks belong to.
			this.m_dwContinuationId = dwContId;
			// The buffer is sized once to the announced total; chunks must never exceed it in sum,
			// or CopyTo throws.
			this.m_btData           = new System.Byte[iDataSize];
			this.m_CmdCnt           = iCmdCnt;
			this._bIntelByteOrder   = bIntelByteOrder;
		}

		/// <summary>
		/// Returns continuations-Id
		/// </summary>
		public uint ContinuationId
		{
			get
			{
				return this.m_dwContinuationId;
			}
		}

		/// <summary>
		/// Adds data to this instance
		/// </summary>
		/// <param name="btData">Data to add</param>
		public void AddData(byte[] btData)
		{
			// Chunks are appended in arrival order at the current fill offset, so they must be
			// added in stream order.
			btData.CopyTo(this.m_btData, this.m_iAlreadyReadBytes);
			this.m_iAlreadyReadBytes += btData.Length;
		}
		
		/// <summary>
		/// Returns how many data-bytes are missing
		/// </summary>
		public Int32 MissingBytes
		{
			get
			{
				// Reaches zero once every announced byte has arrived; Data is only valid then.
				return this.m_btData.Length - m_iAlreadyReadBytes;
			}
		}

		/// <summary>
		/// Returns the total number of visual element commands in this continuation (complete or incomplete)
		/// </summary>
		public uint CommandCount
		{
			get
			{
				return this.m_CmdCnt;
			}
		}

		/// <summary>
		/// Returns all read data
		/// </summary>
		public Byte[] Data
		{
			get
			{
				// Data is expected to be read only after MissingBytes is zero.
				Debug.Assert(this.m_btData.Length == this.m_iAlreadyReadBytes);
				return this.m_btData;
			}
		}

		/// <summary>
		/// Whether the data should be interpreted with Intel-ByteOrder
		/// </summary>
		public bool IntelByteOrder
		{
			get
			{
				return this._bIntelByteOrder;
			}
		}

		private UInt32 m_dwContinuationId;
		private Int32 m_iAlreadyReadBytes;
		private Byte[] m_btData;
		private UInt32 m_CmdCnt;
		private bool _bIntelByteOrder;
	}

}
