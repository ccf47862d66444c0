/*
 * Builds the compare-view subtree for a notification action that assigns one value to a variable.
 * The builder keeps the notifiable it was created with, and AddChildNodes hangs a new subtree
 * under the given root. That subtree is a titled node showing the notifiable's icon, with two
 * titled children: one holds an editable node for LValue and the other one for RValue.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Implementations.NotificationActions
{
    using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription;
    using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes;
    using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.TreeBuilder;
    using PELTELOR.ElreVia.AlarmConfigurationObjects;
    using PELTELOR.ElreVia.ProjectCompare;

    internal sealed class VariableNotifiableTreeBuilder : ITreeBuilder
    {
        /// <summary>
        /// The underlying variable notifiable object.
        /// </summary>
        private IVariableNotifiable _variableNotifiable;

        /// <summary>
        /// Creates a tree builder for notification action nodes.
        /// </summary>
        /// <param name="alarmNotifiable">The notifiable object.</param>
        internal VariableNotifiableTreeBuilder(IAlarmNotifiable alarmNotifiable)
        {
            // This is a direct cast, so any other kind of notifiable throws InvalidCastException
            // here, while a null passes through unchanged.
            _variableNotifiable = (IVariableNotifiable)alarmNotifiable;
        }

        /// <summary>
        /// <see cref="T:PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.TreeBuilder.ITreeBuilder"/>
        /// </summary>
        public void AddChildNodes(TitledDiffNode rootNode, IAssignmentDescription assignmentDescription, IDiffGenericContentProviderBase provider)
        {
            // The title node is attached to the root before its children are added, so the whole
            // subtree becomes visible through rootNode.
            TitledDiffNode node = new TitledDiffNode(Strings.CompareVariableNotifiable_Text, AlarmConfigurationEditors.AlarmClass.TableModels.AlarmNotificationTreeTableModel.DetermineIcon(_variableNotifiable));
            rootNode.AddChild(node);
            
            TitledDiffNode childNode = new TitledDiffNode(Strings.CompareVariableNotifiableLValue_Text, null);
            node.AddChild(childNode);
            // Passing the ConfigurationEntry and the assignment description ties the editable
            // value to the field it changes when the user accepts it.
            childNode.AddChild(new EditableDiffNode(_variableNotifiable.LValue, ConfigurationEntry.VariableNotifiableLValue, assignmentDescription));
            childNode = new TitledDiffNode(Strings.CompareVariableNotifiableRValue_Text, null);
            node.AddChild(childNode);
            childNode.AddChild(new EditableDiffNode(_variableNotifiable.RValue, ConfigurationEntry.VariableNotifiableRValue, assignmentDescription));
        }
    }
}
