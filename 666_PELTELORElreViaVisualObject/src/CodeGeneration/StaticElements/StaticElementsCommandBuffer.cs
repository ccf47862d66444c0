/*
 * Adapts a static element buffer to the IPaintCommandBuffer interface. Data and CommandCount read
 * through to the wrapped buffer on each access, and IntelByteOrder reports the byte order that was
 * fixed when the buffer was constructed.
 */
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.StaticElements
{
	internal sealed class StaticElementsCommandBuffer : IPaintCommandBuffer
	{
		#region Fields

		private IStaticElementBuffer _staticElementBuffer;
		private ByteOrder _byteOrder;

		#endregion

		#region Constructor

		internal StaticElementsCommandBuffer(IStaticElementBuffer 
			staticElementBuffer, ByteOrder byteOrder)
		{
			_staticElementBuffer = staticElementBuffer;

			_byteOrder = byteOrder;
		}

		#endregion

		#region Properties

		public byte[] Data
		{
			get 
			{	
				return _staticElementBuffer.ByteArray;
			}
		}

		public int CommandCount
		{
			get 
			{ 
				return _staticElementBuffer.CommandCount;
			}
		}

		public bool IntelByteOrder
		{
			get 
			{ 
				// Any byte order other than Intel yields false.
				return _byteOrder == ByteOrder.Intel;
			}
		}

		#endregion
	}
}
