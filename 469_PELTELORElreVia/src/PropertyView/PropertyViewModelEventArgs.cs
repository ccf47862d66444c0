using System;

namespace PELTELOR.ElreVia.PropertyView
{
	/// <summary>
	/// PropertyViewModelEventArgs. 
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedClass()]
	public class PropertyViewModelEventArgs : EventArgs
	{
		/// <summary>
		/// Both fields are set only by the constructors and are exposed read-only.
		/// </summary>
		private IPropertyViewNode[] _changedNodes;
		private System.Collections.ArrayList _values;
		/// <summary>
		/// Left false by the two-argument constructor.
		/// </summary>
		private bool _bImmediateUpdate;

        /// <summary>
        /// Constructor of PropertyViewModelEventArgs.
        /// </summary>
        /// <param name="changedNodes">Changed nodes (array).</param>
        /// <param name="values">IO values.</param>
		public PropertyViewModelEventArgs(IPropertyViewNode[] changedNodes, System.Collections.ArrayList values)
		{
			// Both arguments are stored as given; null is not rejected, so handlers must check
			// Nodes and Values.
			_changedNodes = changedNodes;
			_values = values;
		}

        /// <summary>
        /// Constructor of PropertyViewModelEventArgs.
        /// </summary>
        /// <param name="changedNodes">Changed nodes (array).</param>
        /// <param name="values">IO values.</param>
        /// <param name="bImmediateUpdate">Force immediate update of the connected property view with the result, that the input fields lose the focus before the update</param>
        public PropertyViewModelEventArgs(IPropertyViewNode[] changedNodes, System.Collections.ArrayList values, bool bImmediateUpdate)
            : this(changedNodes, values)
        {
            // Runs after the chained constructor has stored nodes and values.
            _bImmediateUpdate = bImmediateUpdate;
        }

        /// <summary>
        /// Nodes (array)
        /// </summary>
		public IPropertyViewNode[] Nodes
		{
			get
			{
				return _changedNodes;
			}
		}

        /// <summary>
        /// IO values.
        /// </summary>
		public System.Collections.ArrayList Values
		{
			get
			{
				return _values;
			}
		}

        /// <summary>
        /// Force immediate update of the connected property view with the result, that the input fields lose the focus before the update
        /// </summary>
        public bool ImmediateUpdate
        {
            get
            {
                return _bImmediateUpdate;
            }
        }
	}
}
