namespace DorsaVo {
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// LXDMotorDataSet represents &lt;MotorDataSet&gt; elements.
	/// </summary>
	public class LXDMotorDataSet : LXDElement {
		/// <summary>
		/// LXD_MOTORDATASET
		/// </summary>
		public const string LXD_MOTORDATASET = "MotorDataSet";

        /// <summary>
        /// Only Partition children are accepted in a motor data set.
        /// </summary>
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            if (typeOfChild == typeof(LXDMDSPartition)) { return true; }
            return false;

        }
        /// <summary>
		/// Creates a motor data set.
		/// </summary>
		/// <param name="parentLXDElement">Parent element.</param>
		public LXDMotorDataSet(LXDElement parentLXDElement) 
            :base(parentLXDElement) {
			_elementName = LXD_MOTORDATASET;
		}
        internal override LXDElement CreateChild(string childElementName)
        {
            switch (childElementName)
            {
                case LXDMDSPartition.LXD_MDSPARTITION:
                    return new LXDMDSPartition(this);
                default:
                    return base.CreateChild(childElementName);
            }
        }
        /// <summary>
		/// Returns the LXDMDSPartition with the particular id.
		/// <param name="id"></param>
		/// </summary>
		public LXDMDSPartition GetPartition(string id) {
			// Uses ==, so a null id matches a partition that has no Id attribute.
			foreach (LXDElement child in _childList) {
				LXDMDSPartition mdsPartition = child as LXDMDSPartition;
				if (mdsPartition != null && id == mdsPartition.Id) {
					return mdsPartition;
				}
			}
			return null;
		}
		/// <summary>
		/// Removes the child partition.
		/// </summary>
		public void RemovePartition(string id) {
			LXDMDSPartition mdsPartition = null;
			foreach (LXDElement child in _childList) {
				LXDMDSPartition item = child as LXDMDSPartition;
				if (item != null && item.Id.Equals(id)) {
					mdsPartition = item;
					break;
				}
			}
			if (mdsPartition != null) {
				RemoveChild(mdsPartition);
			}
		}

        /// <summary>
        /// Creates a motor data set partition.
        /// </summary>
        /// <param name="partitionId">Id of the partition. Must not be null.</param>
        /// <returns>Partition instance</returns>
        /// <exception cref="ArgumentNullException">The partition ID must not be null.</exception>
        public LXDMDSPartition CreatePartition(string partitionId)
        {
            // A null id is rejected; duplicate ids are not checked, and GetPartition returns the
            // first one.
            if (partitionId == null) throw new ArgumentNullException(@"partitionId");

            LXDMDSPartition motorDataSetPartition = CreateChild<LXDMDSPartition>();
            motorDataSetPartition.Id = partitionId;

            return motorDataSetPartition;
        }

        /// <summary>
        /// Checks wether this motor data set contains a motor data set partition with the given partition ID.
        /// </summary>
        /// <param name="partitionId">Partition ID to check for</param>
        /// <returns>True if this motor data set contains a partition with the given ID, false otherwise.</returns>
        /// <exception cref="ArgumentNullException">The partition ID to check for must not be null.</exception>
        public bool HasPartition(string partitionId)
        {
            if (partitionId == null) throw new ArgumentNullException(@"partitionId");

            foreach (LXDMDSPartition mdsPartition in Partitions)
            {
                // Works on a fresh copy of the partitions, so no lookup changes the children.
                if (mdsPartition.Id.Equals(partitionId)) return true;
            }
            return false;
        }

        /// <summary>
		/// Returns all available partitions.
		/// </summary>
		public ICollection<LXDMDSPartition> Partitions {
			get {
				List<LXDMDSPartition> mdsPartitions = new List<LXDMDSPartition>();
				foreach (LXDElement child in _childList) {
					LXDMDSPartition mdsPartition = child as LXDMDSPartition;

					if (mdsPartition != null) {
						mdsPartitions.Add(mdsPartition);
					}
				}
				return mdsPartitions;
			}
		}
	}
}
