/*
 * Builds the compare-tree rows for a change observation. It adds one titled expression node under
 * the root, holding the observed expression as an editable node bound to the ChangeExpression
 * entry with the incoming assignment description. It adds no operator, comparison value or
 * hysteresis row.
 */
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.TreeBuilder;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Implementations.ObservationTypes
{
    internal sealed class ChangeObservationTreeBuilder : ITreeBuilder
    {
        IChangeObservation _changeObservation;

        internal ChangeObservationTreeBuilder(IObservationType observationType)
        {
            // The factory picks this builder for the Change type; an object that is not an
            // IChangeObservation makes this cast throw InvalidCastException.
            _changeObservation = (IChangeObservation)observationType;
        }

        public void AddChildNodes(TitledDiffNode rootNode, IAssignmentDescription assignmentDescription, IDiffGenericContentProviderBase provider)
        {
            var expressionNode = new TitledDiffNode(Strings.CompareExpression_Text, null);
            rootNode.AddChild(expressionNode);

            expressionNode.AddChild(new EditableDiffNode(_changeObservation.Expression, ConfigurationEntry.ChangeExpression, assignmentDescription));
        }
    }
}
