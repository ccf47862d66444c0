/*
 * Maps each DisplayOptionsProperty to its column index in the display options table and back. Six
 * properties have columns, 0 through 5, and for those the two methods are inverses. Any other
 * property maps to -1, and any other index maps to DisplayOptionsProperty.None. The constants are
 * also used directly by DisplayOptionsTreeTableNode. They must match the order in which
 * DisplayOptionsTreeTableModel's constructor adds its columns.
 */
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels
{
    [TypeGuid("{78FEDBF2-B42F-4351-BB23-FA13E6FDB3A5}")]
    internal sealed class DisplayOptionsTableColumns : IDisplayOptionsColumnLookup
    {

        /// <summary>
        /// These indices match the order of the AddColumn calls in DisplayOptionsTreeTableModel; if
        /// that order changes, these values have to change with it.
        /// </summary>
        internal const int COLIDX_STATE = 0;
        internal const int COLIDX_FONT = 1;
        internal const int COLIDX_BACKGROUND_COLOR = 2;
        internal const int COLIDX_BITMAP = 3;
        internal const int COLIDX_TRANSPARENT = 4;
        internal const int COLIDX_TRANSPARENT_COLOR = 5;


        #region IDisplayOptionsColumnLookup Members

        /// <param name="prop">a known {@link DisplayOptionsProperty}</param>
        /// <returns>
        /// the column containing the data for the given {@code prop};
        /// -1 if the prop is not present in the lookup
        /// </returns>
        public int GetColumnIndex(DisplayOptionsProperty prop)
        {
            // The initial 0 is always replaced by one of the switch branches.
            int iRetVal = 0;
            switch (prop)
            {
                case DisplayOptionsProperty.State:
                    iRetVal = COLIDX_STATE;
                    break;
                case DisplayOptionsProperty.Font:
                    iRetVal = COLIDX_FONT;
                    break;
                case DisplayOptionsProperty.BackgroundColor:
                    iRetVal = COLIDX_BACKGROUND_COLOR;
                    break;
                case DisplayOptionsProperty.Bitmap:
                    iRetVal = COLIDX_BITMAP;
                    break;
                case DisplayOptionsProperty.Transparent:
                    iRetVal = COLIDX_TRANSPARENT;
                    break;
                case DisplayOptionsProperty.TransparentColor:
                    iRetVal = COLIDX_TRANSPARENT_COLOR;
                    break;
                default:
                    // For example, DisplayOptionsProperty.None and any property without a column
                    // give -1.
                    iRetVal = -1;
                    break;
            }
            return iRetVal;
        }

        /// <param name="iColumnIndex">a column index</param>
        /// <returns>the enum constant if the column with the given index is stored in the lookup; <see cref="DisplayOptionsProperty.None"/> if none of the known enum values corresponds to the given column index</returns>
        public DisplayOptionsProperty GetProperty(int iColumnIndex)
        {
            // For example, index 3 gives Bitmap, while 6 or -1 give None.
            DisplayOptionsProperty retVal = DisplayOptionsProperty.None;
            switch (iColumnIndex)
            {
                case COLIDX_STATE:
                    retVal = DisplayOptionsProperty.State;
                    break;
                case COLIDX_FONT:
                    retVal = DisplayOptionsProperty.Font;
                    break;
                case COLIDX_BACKGROUND_COLOR:
                    retVal = DisplayOptionsProperty.BackgroundColor;
                    break;
                case COLIDX_BITMAP:
                    retVal = DisplayOptionsProperty.Bitmap;
                    break;
                case COLIDX_TRANSPARENT:
                    retVal = DisplayOptionsProperty.Transparent;
                    break;
                case COLIDX_TRANSPARENT_COLOR:
                    retVal = DisplayOptionsProperty.TransparentColor;
                    break;
                default:
                    retVal = DisplayOptionsProperty.None;
                    break;
            }
            return retVal;
        }

        #endregion

    }
}
