/*
 * Builds the compare-tree rows for an area observation, which checks an expression against a lower
 * and an upper bound. Six titled nodes are added directly under the root, in the order lower
 * bound, lower operator, expression, upper operator, upper bound and hysteresis. The order makes
 * the rows read like the range condition. Each node holds one editable node bound to its Area
 * configuration entry and shares the incoming assignment description. The two operator rows use
 * the operator-specific editable node.
 */
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.TreeBuilder;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Implementations.ObservationTypes
{

    internal sealed class AreaObservationTreeBuilder : ITreeBuilder
    {
        private IAreaObservation _areaObservation;

        internal AreaObservationTreeBuilder(IObservationType observationType)
        {
            // The factory sends both AreaInside and AreaOutside observations here; an object of
            // either type that does not implement IAreaObservation makes this cast throw
            // InvalidCastException.
            _areaObservation = (IAreaObservation)observationType;
        }

        public void AddChildNodes(TitledDiffNode rootNode, IAssignmentDescription assignmentDescription, IDiffGenericContentProviderBase provider)
        {
            var lowerBoundNode = new TitledDiffNode(Strings.CompareLowerBound_Text, null);
            rootNode.AddChild(lowerBoundNode);

            lowerBoundNode.AddChild(new EditableDiffNode(_areaObservation.LowerBound, ConfigurationEntry.AreaLowerBoundExpression, assignmentDescription));

            var operatorLowerBoundNode = new TitledDiffNode(Strings.CompareOperatorLowerBound_Text, null);
            rootNode.AddChild(operatorLowerBoundNode);

            // Operator rows use OperatorEditableDiffNode with the comparison value, while the
            // bound, expression and hysteresis rows use EditableDiffNode.
            operatorLowerBoundNode.AddChild(new OperatorEditableDiffNode(_areaObservation.ComparisonLowerBound,ConfigurationEntry.AreaLowerBoundOperator, assignmentDescription));

            var expressionNode = new TitledDiffNode(Strings.CompareExpression_Text, null);
            rootNode.AddChild(expressionNode);

            expressionNode.AddChild(new EditableDiffNode(_areaObservation.Expression, ConfigurationEntry.AreaExpression, assignmentDescription));

            var operatorUpperBoundNode = new TitledDiffNode(Strings.CompareOperatorUpperBound_Text, null);
            rootNode.AddChild(operatorUpperBoundNode);

            operatorUpperBoundNode.AddChild(new OperatorEditableDiffNode(_areaObservation.ComparisonUpperBound,ConfigurationEntry.AreaUpperBoundOperator, assignmentDescription));

            var upperBoundNode = new TitledDiffNode(Strings.CompareUpperBound_Text, null);
            rootNode.AddChild(upperBoundNode);

            upperBoundNode.AddChild(new EditableDiffNode(_areaObservation.UpperBound, ConfigurationEntry.AreaUpperBoundExpression, assignmentDescription));

            var hysteresisNode = new TitledDiffNode(Strings.CompareHysteresis_Text, null);
            rootNode.AddChild(hysteresisNode);

            // The hysteresis row comes last and applies to the whole range rather than to one
            // bound.
            hysteresisNode.AddChild(new EditableDiffNode(_areaObservation.Hysteresis, ConfigurationEntry.AreaHysteresis, assignmentDescription));
        }
    }
}
