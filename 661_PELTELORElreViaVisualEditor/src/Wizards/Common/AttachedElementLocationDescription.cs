/*
 * Pairs an attached element location with a localized display name and an icon, for showing
 * locations in combo boxes and table cells. Instances are made only through CreateInstance, which
 * chooses the text for each location and loads the icon whose resource name is built from the enum
 * member's name.
 */
using System.Drawing;

using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.Common
{
    internal sealed class AttachedElementLocationDescription :
        IconSupportingDescription
    {
        private AttachedElementLocation _location;

        /// <summary>
        /// Every named location has its own text; any other value gets "???".
        /// </summary>
        internal static AttachedElementLocationDescription CreateInstance(AttachedElementLocation location)
        {
            string stDisplayName = null;
            switch (location)
            {
                case AttachedElementLocation.Undefined:
                    stDisplayName = Strings.ElementLocation_Undefined_Text;
                    break;
                case AttachedElementLocation.Above:
                    stDisplayName = Strings.ElementLocation_Above_Text;
                    break;
                case AttachedElementLocation.AboveLeftAligned:
                    stDisplayName = Strings.ElementLocation_AboveLeftAligned_Text;
                    break;
                case AttachedElementLocation.AboveRightAligned:
                    stDisplayName = Strings.ElementLocation_AboveRightAligned_Text;
                    break;
                case AttachedElementLocation.Below:
                    stDisplayName = Strings.ElementLocation_Below_Text;
                    break;
                case AttachedElementLocation.BelowLeftAligned:
                    stDisplayName = Strings.ElementLocation_BelowLeftAligned_Text;
                    break;
                case AttachedElementLocation.BelowRightAligned:
                    stDisplayName = Strings.ElementLocation_BelowRightAligned_Text;
                    break;
                case AttachedElementLocation.Left:
                    stDisplayName = Strings.ElementLocation_Left_Text;
                    break;
                case AttachedElementLocation.LeftTopAligned:
                    stDisplayName = Strings.ElementLocation_LeftTopAligned_Text;
                    break;
                case AttachedElementLocation.LeftBottomAligned:
                    stDisplayName = Strings.ElementLocation_LeftBottomAligned_Text;
                    break;
                case AttachedElementLocation.Right:
                    stDisplayName = Strings.ElementLocation_Right_Text;
                    break;
                case AttachedElementLocation.RightTopAligned:
                    stDisplayName = Strings.ElementLocation_RightTopAligned_Text;
                    break;
                case AttachedElementLocation.RightBottomAligned:
                    stDisplayName = Strings.ElementLocation_RightBottomAligned_Text;
                    break;
                default:
                    stDisplayName = "???";
                    break;
            }

            // The enum name is inserted into the resource name, so Above yields
            // "...LocationAbove.ico"; each location needs an icon resource with a matching name.
            string stResourceName = string.Format(
                "PELTELOR.ElreVia.VisualEditor.Resources.Location{0}.ico", location);

            Icon icon = APEnvironment.Engine.ResourceManager.GetIcon(
                typeof(AttachedElementLocationDescription), stResourceName);

            return new AttachedElementLocationDescription(location, stDisplayName, icon);
        }

        /// <summary>
        /// Private so that callers go through CreateInstance and always get a matching text and
        /// icon.
        /// </summary>
        private AttachedElementLocationDescription(AttachedElementLocation location, string stDisplayName, Icon icon) : 
            base(icon, stDisplayName)
        {
            _location = location;
        }

        internal AttachedElementLocation Location
        {
            get
            {
                return _location;
            }
        }

        /// <summary>
        /// Returns the display name, so controls that show an object by its string show the
        /// localized text.
        /// </summary>
        public override string ToString()
        {
            return this.DisplayName;
        }
    }
}
