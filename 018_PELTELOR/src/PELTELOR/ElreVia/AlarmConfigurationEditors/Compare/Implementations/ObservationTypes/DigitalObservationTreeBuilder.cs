/*
 * Builds the compare-tree rows for a digital observation, which compares an expression with a
 * second expression through an operator. Three titled nodes go under the root in the order
 * expression, operator and value to compare with. Each holds one editable node bound to its
 * Digital configuration entry and shares the incoming assignment description. The operator row
 * uses the operator-specific editable node, and no hysteresis row is added.
 */
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.TreeBuilder;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Implementations.ObservationTypes
{
    internal sealed class DigitalObservationTreeBuilder : ITreeBuilder
    {
        IDigitalObservation _digitalObservation;

        internal DigitalObservationTreeBuilder(IObservationType observationType)
        {
            // The factory picks this builder for the Digital type; an object that is not an
            // IDigitalObservation makes this cast throw InvalidCastException.
            _digitalObservation = (IDigitalObservation)observationType;
        }

        public void AddChildNodes(TitledDiffNode rootNode, IAssignmentDescription assignmentDescription, IDiffGenericContentProviderBase provider)
        {
            var expressionNode = new TitledDiffNode(Strings.CompareExpression_Text, null);
            rootNode.AddChild(expressionNode);

            expressionNode.AddChild(new EditableDiffNode(_digitalObservation.Expression, ConfigurationEntry.DigitalExpression, assignmentDescription));

            var operatorNode = new TitledDiffNode(Strings.CompareOperator_Text, null);
            rootNode.AddChild(operatorNode);

            // The comparison goes into an OperatorEditableDiffNode rather than a plain
            // EditableDiffNode, unlike the two expression rows around it.
            operatorNode.AddChild(new OperatorEditableDiffNode(_digitalObservation.Comparison, ConfigurationEntry.DigitalComparison, assignmentDescription));

            var compareValueNode = new TitledDiffNode(Strings.CompareExpressionToCompareWith_Text, null);
            rootNode.AddChild(compareValueNode);

            compareValueNode.AddChild(new EditableDiffNode(_digitalObservation.ExpressionToCompare, ConfigurationEntry.DigitalExpressionToCompareWith, assignmentDescription));
        }
    }
}
