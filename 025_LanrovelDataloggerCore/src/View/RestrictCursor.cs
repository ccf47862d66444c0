namespace Lanrovel.Datalogger.Core.View
{
    /// <summary>
    /// Class RestrictCursor.
    /// </summary>
    public class RestrictCursor
    {
        /// <summary>
        /// Struct RECT
        /// </summary>
        public struct RECT
        {
            /// <summary>
            /// The left
            /// </summary>
            public int Left;
            /// <summary>
            /// The top
            /// </summary>
            public int Top;
            /// <summary>
            /// The right
            /// </summary>
            public int Right;
            /// <summary>
            /// The bottom
            /// </summary>
            public int Bottom;
            /// <summary>
            /// Initializes a new instance of the <see cref="RECT" /> struct.
            /// </summary>
            /// <param name="left">The left.</param>
            /// <param name="top">The top.</param>
            /// <param name="right">The right.</param>
            /// <param name="bottom">The bottom.</param>
            public RECT(int left, int top, int right, int bottom)
            {
                Left = left;
                Top = top;
                Right = right;
                Bottom = bottom;
            }
        }

        /// <summary>
        /// Clips the cursor.
        /// </summary>
        /// <param name="lpRect">The lp rect.</param>
        /// <returns><c>true</c> if the operation is successful, <c>false</c> otherwise.</returns>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern bool ClipCursor(ref RECT lpRect);

        /// <summary>
        /// Clips the cursor.
        /// </summary>
        /// <param name="lpRect">The lp rect.</param>
        /// <returns><c>true</c> if the operation is successful, <c>false</c> otherwise.</returns>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern bool ClipCursor([System.Runtime.InteropServices.In] System.IntPtr lpRect);
    }
}
