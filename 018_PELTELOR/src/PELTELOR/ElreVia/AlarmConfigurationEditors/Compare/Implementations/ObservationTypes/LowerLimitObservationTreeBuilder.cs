/*
 * Builds the compare-tree rows for a lower-limit observation. Four titled nodes go under the root
 * in the order expression, operator, value to compare with and hysteresis. Each holds one editable
 * node bound to a LowerLimit configuration entry and shares the incoming assignment description.
 * The operator row uses the operator-specific editable node. The layout matches the upper-limit
 * builder row for row and differs only in the interface it casts to and the entries it binds.
 */
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.TreeBuilder;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Implementations.ObservationTypes
{
    internal sealed class LowerLimitObservationTreeBuilder : ITreeBuilder
    {
        private ILowerLimitObservation _lowerLimitObservation;

        internal LowerLimitObservationTreeBuilder(IObservationType observationType)
        {
            // The factory picks this builder for the LowerLimit type; an object that is not an
            // ILowerLimitObservation makes this cast throw InvalidCastException.
            _lowerLimitObservation = (ILowerLimitObservation)observationType;
        }

        public void AddChildNodes(TitledDiffNode rootNode, IAssignmentDescription assignmentDescription, IDiffGenericContentProviderBase provider)
        {
            var expressionNode = new TitledDiffNode(Strings.CompareExpression_Text, null);
            rootNode.AddChild(expressionNode);

            expressionNode.AddChild(new EditableDiffNode(_lowerLimitObservation.Expression, ConfigurationEntry.LowerLimitExpression, assignmentDescription));

            var operatorNode = new TitledDiffNode(Strings.CompareOperator_Text, null);
            rootNode.AddChild(operatorNode);

            // The comparison is shown through OperatorEditableDiffNode, while the other three rows
            // use EditableDiffNode.
            operatorNode.AddChild(new OperatorEditableDiffNode(_lowerLimitObservation.Comparison, ConfigurationEntry.LowerLimitComparison, assignmentDescription));

            var compareValueNode = new TitledDiffNode(Strings.CompareExpressionToCompareWith_Text, null);
            rootNode.AddChild(compareValueNode);

            compareValueNode.AddChild(new EditableDiffNode(_lowerLimitObservation.ExpressionToCompare, ConfigurationEntry.LowerLimitExpressionToCompareWith, assignmentDescription));

            var hysteresisNode = new TitledDiffNode(Strings.CompareHysteresis_Text, null);
            rootNode.AddChild(hysteresisNode);

            // The hysteresis row is what sets the limit builders apart from the digital builder,
            // which otherwise adds the same first three rows.
            hysteresisNode.AddChild(new EditableDiffNode(_lowerLimitObservation.Hysteresis, ConfigurationEntry.LowerLimitHysteresis, assignmentDescription));
        }
    }
}
