/*
 * Editable diff node that shows a boolean as localized yes or no text. The third constructor also
 * takes a related object; if that object is null, GetString returns an empty string instead of yes
 * or no. The value itself is the base class's _value.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes
{
    using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription;

    /// <summary>
    /// A node which represents editable boolean values.
    /// </summary>
    internal sealed class BoolEditableDiffNode : EditableDiffNode
    {

        private object _valueToCheckAgainstNull;

        /// <summary>
        /// This flag is needed because a null in _valueToCheckAgainstNull alone cannot tell "not
        /// given" from "given as null".
        /// </summary>
        private bool _bValueToCheckAgainstNullSet;

        /// <summary>
        /// Creates an editable diff node for a bool value.
        /// </summary>
        /// <param name="bValue">The value itself.</param>
        /// <param name="eConfigurationEntry">The configuration entry type.</param>
        internal BoolEditableDiffNode(bool bValue, ConfigurationEntry eConfigurationEntry)
            : base(bValue, eConfigurationEntry)
        {
        }

        internal BoolEditableDiffNode(bool bValue, ConfigurationEntry eConfigurationEntry, IAssignmentDescription assignmentDescription)
            : base(bValue, eConfigurationEntry, assignmentDescription)
        {
        }

        internal BoolEditableDiffNode(bool bValue, object valueToCheckAgainstNull, ConfigurationEntry eConfigurationEntry, IAssignmentDescription assignmentDescription)
            : base(bValue, eConfigurationEntry, assignmentDescription)
        {
            _valueToCheckAgainstNull = valueToCheckAgainstNull;
            _bValueToCheckAgainstNullSet = true;
        }

        /// <summary>
        /// <see cref="PELTELOR.ElreVia.ProjectCompare.IDiffGenericNode.GetString"/>
        /// </summary>
        public override string GetString()
        {
            // If the stored value is null, the text is blank no matter which constructor was used.
            if (_value == null)
            {
                return string.Empty;
            }
            // The blanking applies only to nodes built with the third constructor.
            if (_bValueToCheckAgainstNullSet && _valueToCheckAgainstNull == null)
            {
                return string.Empty;
            }
            else
            {
                // The value is cast to bool, so _value must hold a bool here. For example, true
                // yields CompareYes_Text.
                return ((bool)_value) ? Strings.CompareYes_Text : Strings.CompareNo_Text;
            }
        }
    }
}
