/*
 * Describes one menu entry: either the parameter it shows or the variable id and subindex of a
 * parameter that could not be found. It also holds the display format, decimals, gradient, offset,
 * unit, access restriction and an optional button. IsIdentical compares two entries field by
 * field, and Name picks a label from the button or the parameter.
 */
using Iodd.Abstractions;

namespace Engineering.Model.IoLink.Menu
{
    public class MenuEntry
    {
        /// <summary>
        /// When ioLinkParameter is null, IoLinkParameter stays null and the variable id and
        /// subindex are kept instead; otherwise those two stay null.
        /// </summary>
        public MenuEntry(
            string variableId,
            byte? subIndex,
            IoLinkParameter ioLinkParameter,
            DisplayFormat displayFormat,
            int? decimals,
            float? gradient,
            string gradientText,
            float? offset,
            string offsetText,
            string unit,
            VariableDescription.AccessRights accessRightRestriction)
        {
            if (ioLinkParameter != null)
            {
                IoLinkParameter = ioLinkParameter;
            }
            else
            {
                VariableIdOfMissedParameter = variableId;
                SubIndexOfMissedParameter = subIndex;
            }

            DisplayFormat = displayFormat;
            Decimals = decimals;
            Gradient = gradient;
            GradientText = gradientText;
            Offset = offset;
            OffsetText = offsetText;
            Unit = unit;
            AccessRightRestriction = accessRightRestriction;
        }


        /// <summary>
        /// Returns false when either entry has no parameter address. Strings compare by value, and
        /// null equals only null. Gradient and Offset numbers are not compared, only their texts,
        /// and buttons are compared only by whether both or neither have one.
        /// </summary>
        public bool IsIdentical(MenuEntry otherMenuEntry)
        {
            if (otherMenuEntry == null)
            {
                return false;
            }

            // For example, an entry built for a missing parameter has IoLinkParameter null, so
            // this returns false even when compared with itself.
            if (IoLinkParameter?.Address == null || otherMenuEntry.IoLinkParameter?.Address == null)
            {
                return false;
            }

            if (!IoLinkParameter.Address.Equals(otherMenuEntry.IoLinkParameter.Address))
            {
                return false;
            }

            if ((GradientText == null && otherMenuEntry.GradientText != null) || (GradientText != null && otherMenuEntry.GradientText == null))
            {
                return false;
            }

            if (GradientText != null && otherMenuEntry.GradientText != null && !GradientText.Equals(otherMenuEntry.GradientText))
            {
                return false;
            }

            if ((OffsetText == null && otherMenuEntry.OffsetText != null) || (OffsetText != null && otherMenuEntry.OffsetText == null))
            {
                return false;
            }

            if (OffsetText != null && otherMenuEntry.OffsetText != null && !OffsetText.Equals(otherMenuEntry.OffsetText))
            {
                return false;
            }

            if (DisplayFormat != otherMenuEntry.DisplayFormat)
            {
                return false;
            }

            if ((!Decimals.HasValue && otherMenuEntry.Decimals.HasValue) || (Decimals.HasValue && !otherMenuEntry.Decimals.HasValue))
            {
                return false;
            }

            if (Decimals.HasValue && otherMenuEntry.Decimals.HasValue && Decimals.Value != otherMenuEntry.Decimals.Value)
            {
                return false;
            }

            if ((Unit == null && otherMenuEntry.Unit != null) || (Unit != null && otherMenuEntry.Unit == null))
            {
                return false;
            }

            if (Unit != null && otherMenuEntry.Unit != null && !Unit.Equals(otherMenuEntry.Unit))
            {
                return false;
            }

            if (AccessRightRestriction != otherMenuEntry.AccessRightRestriction)
            {
                return false;
            }

            if ((Button == null && otherMenuEntry.Button != null) || (Button != null && otherMenuEntry.Button == null))
            {
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Null when the entry was built for a missing parameter.
        /// </summary>
        public IoLinkParameter IoLinkParameter { get; }
        
        public Button Button { get; set; }

        public VariableDescription.AccessRights AccessRightRestriction { get; private set; }

        /// <summary>
        /// Uses the button value's name if set, else the button value's text, else the parameter's
        /// name; with no button and no parameter this throws NullReferenceException.
        /// </summary>
        public string Name
        {
            get
            {
                if (Button?.Value?.Name != null)
                {
                    return Button.Value.Name;
                }

                if (Button?.Value != null)
                {
                    return Button.Value.GetValueText();
                }

                return IoLinkParameter.Name;
            }
        }

        public int? Decimals { get; private set; }


        public DisplayFormat DisplayFormat { get; private set; }


        public float? Gradient { get; private set; }


        public string GradientText { get; private set; }


        public float? Offset { get; private set; }


        public string OffsetText { get; private set; }


        public string Unit { get; private set; }

        /// <summary>
        /// Set only when the constructor received no parameter.
        /// </summary>
        public string VariableIdOfMissedParameter { get; }
        public byte? SubIndexOfMissedParameter { get; }
    }
}
