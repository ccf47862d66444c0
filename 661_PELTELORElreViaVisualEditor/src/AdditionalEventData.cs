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
        /// <summary>
        /// The tags of the events the online renderer posts: the mouse and keyboard messages (as MouseMessages and
        /// KeyboardMessages number them) and the visualization's own requests, numbered above the window messages.
        /// WM_UNDEFINED marks an event that is not posted.
        /// </summary>
        public enum WMessages : uint
        {
            WM_UNDEFINED = 0,
            WM_KEYDOWN = KeyboardMessages.WM_KEYDOWN,
            WM_KEYUP = KeyboardMessages.WM_KEYUP,
            WM_CHAR = KeyboardMessages.WM_CHAR,
            WM_MOUSEMOVE = MouseMessages.WM_MOUSEMOVE,
            WM_LBUTTONDOWN = MouseMessages.WM_LBUTTONDOWN,
            WM_LBUTTONUP = MouseMessages.WM_LBUTTONUP,
            WM_VISU_SET_AREA_AND_SCALING_MODE = 0x8001,
            WM_VISU_SET_CLIENT_VERSION = 0x8002,
        }
    }
}
