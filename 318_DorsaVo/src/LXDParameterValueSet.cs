/*
 * Maps a ParameterValueSet element onto its Partition children. CreateChild builds an
 * LXDPVSPartition for each child named "Partition", and IsAllowedChildType admits that type alone.
 * GetPartition and Partitions both filter the shared _childList by type, scanning in document
 * order, so with duplicate ids the first partition wins.
 */
namespace DorsaVo {
	using System;
	using System.Collections.Generic;
	/// <summary>
	/// LXDParameterValueSet represents &lt;ParameterValueSet&gt; elements.
	/// </summary>
	public class LXDParameterValueSet : LXDElement {
		/// <summary>
		/// LXD_PARAMETERVALUESET
		/// </summary>
		public const string LXD_PARAMETERVALUESET = "ParameterValueSet";

        /// <summary>
        /// The check compares exact types, so a subclass of LXDPVSPartition is not accepted as a
        /// child.
        /// </summary>
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            if (typeOfChild == typeof(LXDPVSPartition)) { return true; }
            return false;

        }
        /// <summary>
		/// Creates a parameter value set.
		/// </summary>
		/// <param name="parentLXDElement">Parent element.</param>
		public LXDParameterValueSet(LXDElement parentLXDElement) 
            :base(parentLXDElement) {
			_elementName = LXD_PARAMETERVALUESET;
		}
        internal override LXDElement CreateChild(string childElementName)
        {
            switch (childElementName)
            {
                case LXDPVSPartition.LXD_PVSPARTITION:
                    return new LXDPVSPartition(this);
                default:
                    // Any other element name is left to the base class.
                    return base.CreateChild(childElementName);
            }
        }
        /// <summary>
		/// Returns the LXDPVSPartition with the particular id.
		/// <param name="id"></param>
		/// </summary>
		public LXDPVSPartition GetPartition(string id) {
			foreach (LXDElement child in _childList) {
				LXDPVSPartition pvsPartition = child as LXDPVSPartition;
				// String == compares by value; if no partition matches, the loop ends and null is
				// returned.
				if (pvsPartition != null && id == pvsPartition.Id) {
					return pvsPartition;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns all available partitions.
		/// </summary>
		public ICollection<LXDPVSPartition> Partitions {
			get {
				// A fresh list is built on each read, so adding to or removing from it leaves the
				// element's children unchanged.
				List<LXDPVSPartition> pvsPartitions = new List<LXDPVSPartition>();
				foreach (LXDElement child in _childList) {
					LXDPVSPartition pvsPartition = child as LXDPVSPartition;

					if (pvsPartition != null) {
						pvsPartitions.Add(pvsPartition);
					}
				}
				return pvsPartitions;
			}
		}
	}
}
