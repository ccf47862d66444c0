using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Defines the methods an input action config control must implement, 
	/// if it needs to position on current selection.
	/// </summary>
	[ReleasedInterface]
	public interface IInputActionControl
	{
        /// <summary>
        /// Initializes the bounds of represented node.
        /// </summary>
        /// <param name="nodeBounds">The Node's bounds.</param>
        /// <param name="viewBounds">The region bounds.</param>
		void InitializeBounds( System.Drawing.Rectangle nodeBounds, System.Drawing.Rectangle viewBounds );

        /// <summary>
		/// Sets the position offset.
		/// </summary>
		/// <param name="lPositionOffset">The position offset.</param>
        /// <param name="control">Control containing the position.</param>
		void SetPositionOffset( long lPositionOffset, Control control );

        /// <summary>
		/// Gets the position offset.
		/// </summary>
        /// <param name="control">Control containing the position.</param>
		/// <returns>The <see cref="PELTELOR.ElreVia.Core.Compression.LongCompressing.HandledLong">HandledLong</see> of the node.</returns>
		long GetPositionOffset( Control control );
	}
}
