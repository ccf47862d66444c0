/*
 * Builds the compare-tree rows for an upper-limit observation. Four titled nodes go under the root
 * in the order expression, operator, value to compare with and hysteresis. Each holds one editable
 * node bound to an UpperLimit configuration entry and shares the incoming assignment description.
 * The operator row uses the operator-specific editable node. The layout mirrors the lower-limit
 * builder row for row and differs only in the interface it casts to and the entries it binds.
 */
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.TreeBuilder;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Implementations.ObservationTypes
{
    internal sealed class UpperLimitObservationTreeBuilder : ITreeBuilder
    {
        private IUpperLimitObservation _upperLimitObservation;

        internal UpperLimitObservationTreeBuilder(IObservationType observationType)
        {
            // The factory picks this builder for the UpperLimit type; an object that is not an
            // IUpperLimitObservation makes this cast throw InvalidCastException.
            _upperLimitObservation = (IUpperLimitObservation)observationType;
        }

        public void AddChildNodes(TitledDiffNode rootNode, IAssignmentDescription assignmentDescription, IDiffGenericContentProviderBase provider)
        {
            var expressionNode = new TitledDiffNode(Strings.CompareExpression_Text, null);
            rootNode.AddChild(expressionNode);

            expressionNode.AddChild(new EditableDiffNode(_upperLimitObservation.Expression, ConfigurationEntry.UpperLimitExpression, assignmentDescription));

            var operatorNode = new TitledDiffNode(Strings.CompareOperator_Text, null);
            rootNode.AddChild(operatorNode);

            // The comparison is shown through OperatorEditableDiffNode, while the expression,
            // compare value and hysteresis rows use EditableDiffNode.
            operatorNode.AddChild(new OperatorEditableDiffNode(_upperLimitObservation.Comparison, ConfigurationEntry.UpperLimitComparison, assignmentDescription));

            var compareValueNode = new TitledDiffNode(Strings.CompareExpressionToCompareWith_Text, null);
            rootNode.AddChild(compareValueNode);

            compareValueNode.AddChild(new EditableDiffNode(_upperLimitObservation.ExpressionToCompare, ConfigurationEntry.UpperLimitExpressionToCompareWith, assignmentDescription));

            var hysteresisNode = new TitledDiffNode(Strings.CompareHysteresis_Text, null);
            rootNode.AddChild(hysteresisNode);

            // Hysteresis is the last row, bound to UpperLimitHysteresis.
            hysteresisNode.AddChild(new EditableDiffNode(_upperLimitObservation.Hysteresis, ConfigurationEntry.UpperLimitHysteresis, assignmentDescription));
        }
    }
}
