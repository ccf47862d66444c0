namespace PELTELOR.ElreVia.VisualEditor
{
	using System;

	/// <summary>
	/// The FrameInputAssistantItem
	/// </summary>
	public class FrameStructuredInputAssistantItem : FrameInputAssistantItemBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="FrameStructuredInputAssistantItem"/> class.
		/// </summary>
		/// <param name="stName">Name of the <see cref="FrameStructuredInputAssistantItem"/>.</param>
		/// <param name="parent">The <see cref="FrameStructuredInputAssistantItem"/> parent.</param>
		/// <param name="frameType">Type of the frame.</param>
		/// <param name="bInstance">if set to <c>true</c> the node is an instance of a visualization.</param>
		public FrameStructuredInputAssistantItem(string stName, FrameInputAssistantItemBase parent, FrameType frameType, bool bInstance)
			: base(stName, parent, frameType, bInstance)
		{
		}

		/// <see cref="FrameInputAssistantItemBase.Selectable" />
		public override bool Selectable
		{
			// Frame and tab control nodes can be chosen. Plain visualization nodes cannot.
			get { return this.FrameType != FrameType.None; }
		}
	}
}
