/*
 * Pairs a trace packet with a visual element so the two travel together as one value, as used by
 * the trace renderer and editors in this folder when reading a node's value.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem.Trace.Objects;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Trace
{
	/// <summary>
	/// Container holding a Trace packet and a VisualElement.
	/// </summary>
	[StorageVersion("3.5.2.0")]
	[TypeGuid("{DF0AEF0C-343A-4E00-B688-501971292A8D}")]
	public sealed class ElementPacketBundle : GenericObject2, ITraceMgrPacketContainer
	{
		#region Data

		/// <summary>
		/// Unlike the packet, this field has no serialization attribute, and duplication goes
		/// through a callback instead of copying the reference.
		/// </summary>
		[DefaultDuplication(DuplicationMethod.CallBack)]
		private GenericVisualElem _element;


		[StorageVersion("3.5.2.0")]
		[DefaultSerialization("Packet")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		private TraceMgrPacket _packet;

		#endregion


		#region Constructor

		/// <summary>
		/// Deserialization constructor
		/// </summary>
		public ElementPacketBundle()
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="packet">The packet to set.</param>
		internal ElementPacketBundle(TraceMgrPacket packet)
		{
			_packet = packet;
		}

		#endregion


		#region Properties

		public ITraceMgrPacket Packet
		{
			get
			{
				return _packet;
			}
			// The cast turns any value that is not a TraceMgrPacket into null, so setting another
			// ITraceMgrPacket implementation clears the packet.
			set
			{
				_packet = value as TraceMgrPacket;
			}
		}

		public IVisualElem Element
		{
			get
			{
				return _element;
			}
			// Likewise, any IVisualElem that is not a GenericVisualElem is stored as null.
			set
			{
				_element = value as GenericVisualElem;
			}
		}

		#endregion
	}
}
