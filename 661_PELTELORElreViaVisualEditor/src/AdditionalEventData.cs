namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Additional data of an event.
	/// </summary>
	public class AdditionalEventData
    {
        private byte[] _btData;

        public AdditionalEventData(byte[] btData)
        {
            // Null is stored as given; Data returns an empty array for it.
            _btData = btData;
        }

        /// <summary>event data</summary>
        public byte[] Data
        {
            get
            {
                // Callers never get null, but Data returns the stored array itself, not a copy.
                if (_btData == null)
                {
                    return new byte[0];
                }
                return _btData;
            }
        }


        /// <summary>
        /// indicating if the instance contains valid data
        /// </summary>
        public bool HasData
        {
            get
            {
                return (_btData != null && _btData.Length > 0);
            }
        }
    }
}
