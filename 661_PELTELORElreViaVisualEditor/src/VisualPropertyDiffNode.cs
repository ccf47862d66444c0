/*
 * Wraps one visual property value as a node in a compare tree, so that two versions of the value
 * can be shown and matched. GetString turns the value into display text, mapping the usage-type
 * and size-mode enums to localized strings and using ToString for anything else. EqualsFlat
 * compares two nodes by that text only. AssignValue replaces the stored value and, when the target
 * object has a meta object, passes the new value to the stored delegate together with that
 * object's visual property.
 */
using System;
using System.Text;

using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Attributes;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.UndoManager;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.VisualEditor
{
    internal sealed class VisualPropertyDiffNode : VisualDiffNodeBase, IDiffGenericNodeWithSimpleValue
    {
        /// <summary>
        /// Not readonly because AssignValue replaces it; Value and GetString read the current
        /// value.
        /// </summary>
        private Object _value;
        /// <summary>
        /// Invoked by AssignValue with the target's visual property and the new value.
        /// </summary>
        private readonly VisualPropertyDiffDelegate _delegate;


        internal VisualPropertyDiffNode(IDiffGenericContentProviderBase provider, Object value, VisualPropertyDiffDelegate propDelegate)
            : base(provider)
        {
            _value = value;
            _delegate = propDelegate;
        }

        public override bool EqualsFlat(IDiffGenericNode other)
        {
            VisualPropertyDiffNode node = other as VisualPropertyDiffNode;
            if (node == null)
                return false;
            // Equality is by display text. For example, a null value and an unmapped enum value
            // both yield "" and so count as equal.
            return GetString() == node.GetString();
        }

        public object Value
        {
            get { return _value; }
        }

        public void AssignValue(IObject modifiableObject, object value)
        {
            _value = value;
            // Without a meta object, only the node's own value changes and the delegate is not
            // called.
            if (modifiableObject.MetaObject != null)
            {
                IVisualProperty6 property = Utilities.GetVisualProperty(modifiableObject.MetaObject);
                _delegate(property, value);
            }
        }

        public override string GetString()
        {
            if (_value == null)
                return "";
            // Enum types with localized names are matched before the ToString fallback. For
            // example, VisualUsageType.Dialog shows as Strings.VisualPropertyUsageType_Dialog
            // rather than as its member name.
            switch (_value)
            {
                case VisualUsageType us:
                    return GetUsageTypeText(us);
                case VisualVisuSizeMode sm:
                    return GetVisuSizeModeText(sm);
                default:
                    return _value.ToString();
            }
        }

        private string GetUsageTypeText(VisualUsageType us)
        {
            switch (us)
            {
                case VisualUsageType.Visualization:
                    return Strings.VisualPropertyUsageType_Visualization;
                case VisualUsageType.Dialog:
                    return Strings.VisualPropertyUsageType_Dialog;
                case VisualUsageType.NumKeypad:
                    return Strings.VisualPropertyUsageType_Numpad;
                case VisualUsageType.Login:
                    return Strings.VisualPropertyUsageType_Login;
                // Unlisted usage types show as empty text, so EqualsFlat treats them as equal to
                // each other.
                default:
                    return string.Empty;
            }
        }

        private string GetVisuSizeModeText(VisualVisuSizeMode sm)
        {
            switch (sm)
            {
                case VisualVisuSizeMode.AutoDetect:
                    return Strings.VisualPropertySizeMode_AutoDetect;
                case VisualVisuSizeMode.AutoDetectWithBgImage:
                    return Strings.VisualPropertySizeMode_AutoDetectBg;
                case VisualVisuSizeMode.Specified:
                    return Strings.VisualPropertySizeMode_Specified;
                default:
                    return string.Empty;
            }
        }
    }
}
