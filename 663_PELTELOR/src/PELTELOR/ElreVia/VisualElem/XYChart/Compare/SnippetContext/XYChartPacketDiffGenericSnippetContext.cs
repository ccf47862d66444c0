using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem.XYChart.Compare.SnippetContext
{
	/// <summary>
	/// <para>This type contains data which the XYChart diff snippet function should use.</para>
	/// </summary>
	[TypeGuid("{AD45F34A-13AA-456C-B732-E8F643840CA0}")]
	internal sealed class XYChartPacketDiffGenericSnippetContext : IXYChartPacketDiffGenericSnippetContext
	{
		/// <summary>
		/// Packet and provider are plain settable slots; nothing here checks them, so a consumer
		/// may read either one as null until both are set.
		/// </summary>
		private IXYChartPropertiesPacket _packet;
		public IXYChartPropertiesPacket Packet
		{
			get { return  _packet; }
			set { _packet = value; }
		}

		private IXYChartPacketDiffGenericContentProvider _diffGenericContentProvider;
		public IXYChartPacketDiffGenericContentProvider DiffGenericContentProvider
		{
			get { return  _diffGenericContentProvider; }
			set { _diffGenericContentProvider = value; }
		}

		/// <summary>The compare view that shows the snippet (the host's generic compare sets it).</summary>
		public _3S.ElreVia.ProjectCompare.IDiffGenericViewer ParentViewer { get; set; }
	}
}
