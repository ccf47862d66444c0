/*
 * Supplies the safety editor's colour palette and icon set through ISafetyColorsProvider. The
 * constructor fills two static fields once, and the Colors and Icons properties hand back those
 * shared objects. So every instance returns the same SafetyColors and SafetyIcons objects.
 */
using PELTELOR.ElreVia.Core.Components;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.Safety
{
    [TypeGuid("{DE65D390-026E-4AC9-B88F-4FA3CE25114E}")]
    public class DefaultSafetyColorsProvider : ISafetyColorsProvider
    {
        /// <summary>
        /// Shared by every instance; it stays null until the first constructor call fills it, and
        /// later instances reuse it as it is.
        /// </summary>
        private static SafetyColors _colors;
        private static SafetyIcons _icons;

        [SuppressMessage("Major Code Smell", "S3010:Static fields should not be updated in constructors", Justification = "Should not be static but for reflection-access reasons (LibMan) has to be.")]
        public DefaultSafetyColorsProvider()
        {
            // The null check makes the colours get set only on the first construction. Later
            // constructions leave the shared object untouched, including any values a caller
            // changed on it.
            if (_colors == null)
            {
                _colors = new SafetyColors();
                _colors.SafetyColorLight = System.Drawing.Color.FromArgb(0xff, 0xff, 0xb9); // Safe state AND modifiable
                _colors.SafetyColorStandard = System.Drawing.Color.FromArgb(0xfa, 0xfa, 0x05); // Safe state
                _colors.SafetyColorDark = System.Drawing.Color.FromArgb(0xf0, 0xf0, 0x0a); // Safe state AND read-only
                _colors.SafetyColorDarkDark = System.Drawing.Color.FromArgb(0xff, 0xd7, 0x00); // Read-only and value not validated
                _colors.SafetyColorInvalidAssignment = System.Drawing.Color.FromArgb(0xc8, 0x00, 0x00); // Invalid assignment
                // The Edit colours mark compare results: SafetyLabelTreeTableViewRenderer in this
                // document reads Changed, Inserted and Deleted through APEnv.SafetyColors.Colors
                // to frame cells and draw deleted-line badges.
                _colors.SafetyColorEditChanged = System.Drawing.Color.FromArgb(0xff, 0x63, 0x47);
                _colors.SafetyColorEditAdded = System.Drawing.Color.FromArgb(0x7c, 0xfc, 0x00);
                // Added and Inserted get the same value, so these two states can't be told apart
                // by colour.
                _colors.SafetyColorEditInserted = System.Drawing.Color.FromArgb(0x7c, 0xfc, 0x00);
                _colors.SafetyColorEditDeleted = System.Drawing.Color.FromArgb(0x64, 0x95, 0xed);
                _colors.SafetyColorWarning = System.Drawing.Color.FromArgb(0xff, 0x00, 0x00); // Unsafe state
                _colors.SafetyColorOkay = System.Drawing.Color.FromArgb(0x00, 0x80, 0x00); // Safe state
                // Same value as SafetyColorLight.
                _colors.SafetyColorOnlineDeviceStateSafe = System.Drawing.Color.FromArgb(0xff, 0xff, 0xb9); // Safe state AND read-only
                _colors.SafetyColorOnlineDeviceStateUnsafe = System.Drawing.Color.FromArgb(0xff, 0x00, 0x00); //  Unsafe state
            }

            // Checked separately from the colours, so each set is built on its own first
            // construction.
            if (_icons == null)
            {
                _icons = new SafetyIcons();
                // Each icon is taken from a Resources property when the set is first built; later
                // instances keep these references.
                _icons.SafetyIconLogic = Resources.LogicSmall;
                _icons.SafetyIconApplication = Resources.ApplicationSmall;
                _icons.SafetyIconApplicationLarge = Resources.ApplicationLarge;
                _icons.SafetyIconTask = Resources.TaskEditorSmall;
                _icons.SafetyIconTaskLarge = Resources.TaskEditorLarge;
                _icons.SafetyIconNWL = Resources.NWLSmall;
                _icons.SafetyIconNWLBasic = Resources.NWLSmallBasic;
                _icons.SafetyIconNWLExtended = Resources.NWLSmallExtended;
                _icons.SafetyIconPou = Resources.POUSmall;
                _icons.SafetyIconPouLarge = Resources.POULarge;
                _icons.SafetyIconGvlIos = Resources.GVLIosSmall;
                _icons.SafetyIconModule = Resources.ModuleSmall;
                _icons.SafetyIconModuleLarge = Resources.ModuleLarge;
                _icons.SafetyIconIoGroups = Resources.IOGroupsSmall;
                _icons.SafetyIconInsertVariable = Resources.InsertVariable;
                _icons.SafetyIconGvl = Resources.GVLSmall;
                _icons.SafetyIconNetVarReceiver = Resources.SNVLReceiverSmall;
                _icons.SafetyIconNetVarSender = Resources.SNVLSenderSmall;
            }
        }

        /// <summary>
        /// Returns the shared static object itself, so a change to its properties is seen through
        /// every provider instance.
        /// </summary>
        public SafetyColors Colors
        {
            get
            {
                return _colors;
            }
        }

        /// <summary>
        /// Returns the shared static icon set, built by the first constructor call.
        /// </summary>
        public SafetyIcons Icons
        {
            get
            {
                return _icons;
            }
        }
    }
}
