/*
 * Titled diff node for one additional latch variable. The given number is formatted into a
 * localized title template and is also kept in a field.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes
{
    using System.Drawing;
    using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription;

    /// <summary>
    /// A specialized node representing an additinal latch variable.
    /// </summary>
    /// <seealso cref="PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes.TitledDiffNode" />
    internal sealed class AdditionalLatchVariableDiffNode : TitledDiffNode
    {
        private int _iWhichLatchVariable;

        /// <summary>
        /// The number goes into the title unchanged, without the +1 that AlarmDiffNode adds to its
        /// index.
        /// </summary>
        internal AdditionalLatchVariableDiffNode(int iWhichLatchVariable, Icon latchVarIcon)
            : base(string.Format(Strings.CompareAlarmLatchVar_Text, iWhichLatchVariable), latchVarIcon)
        {
            _iWhichLatchVariable = iWhichLatchVariable;
        }
    }
}
