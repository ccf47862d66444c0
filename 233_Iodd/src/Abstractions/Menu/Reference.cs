using System;

namespace Iodd.Abstractions.Menu
{
    /// <summary>
    /// Reference class.
    /// </summary>
    public class Reference
    {
        /// <summary>
        /// Gets gradient.
        /// </summary>
        public float Gradient { get; private set; }

        /// <summary>
        /// Gets gradient text.
        /// </summary>
        public string GradientText { get; private set; }

        /// <summary>
        /// Gets offset.
        /// </summary>
        public float Offset { get; private set; }

        /// <summary>
        /// Gets offset text.
        /// </summary>
        public string OffsetText { get; private set; }

        /// <summary>
        /// Gets unit code.
        /// </summary>
        public uint? UnitCode { get; private set; }

        /// <summary>
        /// Gets display format.
        /// </summary>
        public string DisplayFormat { get; private set; }

        /// <summary>
        /// Gets ID of variable or, in the case this is a record items, ID of record item (combined).
        /// </summary>
        public string VariableId { get; private set; }

        /// <summary>
        /// Gets access right restriction.
        /// </summary>
        public AbstractVariableT.Access AccessRightRestriction { get; private set; }

        /// <summary>
        /// Gets binding to record item (optional).
        /// </summary>
        public byte? SubIndex { get; private set; }

        /// <summary>
        /// Gets button value if this reference represents a button.
        /// </summary>
        public string ButtonValue { get; internal set; }

        /// <summary>
        /// Gets button description if this reference represents a button.
        /// </summary>
        public string ButtonDescription { get; internal set; }

        /// <summary>
        /// Gets button <see cref="string"/> that is displayed in IO-Link masters when button is pressed.
        /// </summary>
        public string ButtonActionStartedMessage { get; internal set; }

        /// <summary>
        /// Gets sub menu ID (optional).
        /// </summary>
        public string SubMenuReference { get; internal set; }

        /// <summary>
        /// Gets ID of condition variable (in the IODD simple VariableRef element)
        /// </summary>
        public string ConditionVariableId { get; internal set; }

        /// <summary>
        /// Gets condition record item (in the IODD simple VariableRef element), may be null.
        /// </summary>
        public byte? ConditionSubIndex { get; internal set; }

        /// <summary>
        /// Gets condition value (in the IODD simple VariableRef element).
        /// </summary>
        public byte ConditionValue { get; internal set; }

        /// <summary>
        /// Does the actual reading of the reference.
        /// </summary>
        /// <param name="variableId">variable ID</param>
        /// <param name="gradient">gradient</param>
        /// <param name="gradientText">gradient text</param>
        /// <param name="offset">offset</param>
        /// <param name="offsetText">offset text</param>
        /// <param name="unitCode">unit code</param>
        /// <param name="accessRightRestriction">access right restriction</param>
        /// <param name="displayFormat">display format</param>
        /// <returns>reference</returns>
        internal static Reference Read(string variableId, float gradient, string gradientText, float offset,
            string offsetText, uint? unitCode, string accessRightRestriction, string displayFormat)
        {
            // Variable and record item references must name a variable; submenu references use the
            // other overload instead.
            if (variableId == null)
            {
                throw new ArgumentNullException(nameof(variableId));
            }

            return new Reference
            {
                VariableId = variableId,
                Gradient = gradient,
                GradientText = gradientText,
                Offset = offset,
                OffsetText = offsetText,
                UnitCode = unitCode,
                AccessRightRestriction = GetAccessRights(accessRightRestriction),
                DisplayFormat = displayFormat
            };
        }

        /// <summary>
        /// Does the actual reading of the reference.
        /// </summary>
        /// <param name="subIndex">sub-index</param>
        /// <param name="variableId">variable ID</param>
        /// <param name="gradient">gradient</param>
        /// <param name="gradientText">gradient text</param>
        /// <param name="offset">offset</param>
        /// <param name="offsetText">offset text</param>
        /// <param name="unitCode">unit code</param>
        /// <param name="accessRightRestriction">access right restriction</param>
        /// <param name="displayFormat">display format</param>
        /// <returns>reference</returns>
        internal static Reference Read(byte subIndex, string variableId, float gradient, string gradientText,
            float offset, string offsetText, uint? unitCode, string accessRightRestriction, string displayFormat)
        {
            if (variableId == null)
            {
                throw new ArgumentNullException(nameof(variableId));
            }

            var reference = Read(variableId, gradient, gradientText, offset, offsetText, unitCode,
                accessRightRestriction, displayFormat);
            // Built on the variable reference so both kinds share conversion of the access
            // restriction.
            reference.SubIndex = subIndex;

            return reference;
        }

        /// <summary>
        /// Reads a reference to a sub-menu.
        /// </summary>
        /// <param name="subMenuId">sub-menu ID</param>
        /// <returns>reference</returns>
        internal static Reference Read(string subMenuId)
        {
            if (subMenuId == null)
            {
                throw new ArgumentNullException(nameof(subMenuId));
            }

            // A submenu reference only carries the menu ID; display, scaling and access fields
            // keep their defaults.
            return new Reference
            {
                SubMenuReference = subMenuId,
            };
        }

        /// <summary>
        /// text to <see cref="AbstractVariableT.Access"/> enumeration converter
        /// </summary>
        /// <param name="text">text</param>
        /// <returns>access right</returns>
        private static AbstractVariableT.Access GetAccessRights(string text)
        {
            // A missing or unrecognized restriction, including null, maps to Undefined, meaning
            // the reference adds no restriction of its own.
            switch (text)
            {
                case "ro":
                    return AbstractVariableT.Access.ReadOnly;
                case "rw":
                    return AbstractVariableT.Access.ReadWrite;
                case "wo":
                    return AbstractVariableT.Access.WriteOnly;
                default:
                    return AbstractVariableT.Access.Undefined;
            }
        }
    }
}
