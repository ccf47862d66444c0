/*
 * Fixed colours for parameter controls: offline values take system colours and so follow the
 * desktop theme, while device values and errors use fixed RGB shades.
 */
using System.Drawing;

namespace Lanrovel.Gui.Common
{
    /// <summary>
    /// The colours parameter controls use for values, edits and states.
    /// </summary>
    public static class Colors
    {
        public static readonly Color OfflineValue = SystemColors.Window;

        public static readonly Color OfflineReadOnlyValue = SystemColors.Control;

        public static readonly Color DeviceValue = Color.FromArgb(224, 255, 224);

        /// <summary>
        /// Each channel is lower than DeviceValue (224,255,224 against 208,232,208), so read-only
        /// device values show a darker green.
        /// </summary>
        public static readonly Color DeviceReadOnlyValue = Color.FromArgb(208, 232, 208);

        public static readonly Color ReadError = Color.FromArgb(255, 208, 208);

        /// <summary>
        /// Green and blue at 176 instead of ReadError's 208 make write errors a deeper red.
        /// </summary>
        public static readonly Color WriteError = Color.FromArgb(255, 176, 176);

        public static readonly Color EditChanged = Color.Blue;

        public static readonly Color EditInvalid = Color.Red;

        public static readonly Color StateEnabled = Color.LightGreen;

        public static readonly Color StateDisabled = SystemColors.Control;

        public static readonly Color STOActive = Color.Yellow;

        public static readonly Color DriveFault = Color.FromArgb(255, 96, 96);

        public static readonly Color FilterActiveColor = Color.LightYellow;
    }
}
