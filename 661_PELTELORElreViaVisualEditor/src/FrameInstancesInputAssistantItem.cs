namespace PELTELOR.ElreVia.VisualEditor
{
	using System;

	/// <summary>
	/// The FrameInputAssistantItem
	/// </summary>
	public class FrameInstancesInputAssistantItem : FrameInputAssistantItemBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="FrameInstancesInputAssistantItem"/> class.
		/// </summary>
		/// <param name="stName">Name of the <see cref="FrameInstancesInputAssistantItem"/>.</param>
		/// <param name="parent">The <see cref="FrameInstancesInputAssistantItem"/> parent.</param>
		/// <param name="frameType">Type of the frame.</param>
		/// <param name="bInstance">if set to <c>true</c> the node is an instance of a visualization.</param>
		public FrameInstancesInputAssistantItem(string stName, FrameInputAssistantItemBase parent, FrameType frameType, bool bInstance)
			: base(stName, parent, frameType, bInstance)
		{
		}

		/// <see cref="FrameInputAssistantItemBase.Selectable" />
		public override bool Selectable
		{
			// Only instance nodes can be chosen. Structural nodes only group them.
			get { return this.InstanceNode; }
		}
	}
}
