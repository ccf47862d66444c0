/*
 * Builds the compare-tree branch for a notification action that runs an executable. Under the root
 * it adds a type node with the action's icon and a titled node holding the editable executable.
 * When the parameter array is non-null and non-empty, it adds a parameters node with one editable
 * child per parameter. Each parameter child gets its own assignment description, built from the
 * action's index and the parameter's position.
 */
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.TreeBuilder;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Implementations.NotificationActions
{
    internal sealed class ExecuteNotifiableTreeBuilder : ITreeBuilder
    {
        private IExecuteNotifiable _executeNotifiable;

        internal ExecuteNotifiableTreeBuilder(IAlarmNotifiable alarmNotifiable)
        {
            _executeNotifiable = (IExecuteNotifiable)alarmNotifiable;
        }

        public void AddChildNodes(TitledDiffNode rootNode, IAssignmentDescription assignmentDescription, IDiffGenericContentProviderBase provider)
        {
            var loggingBookNotifiableTypeNode = new TitledDiffNode(Strings.CompareExecuteNotifiable_Text,
                                                                    AlarmNotificationTreeTableModel.DetermineIcon(_executeNotifiable));
            rootNode.AddChild(loggingBookNotifiableTypeNode);

            var executableNode = new TitledDiffNode(Strings.CompareExecuteNotifiableExecutable_Text, null);
            loggingBookNotifiableTypeNode.AddChild(executableNode);

            // The executable value uses the assignment description passed in, unlike the
            // parameters below.
            executableNode.AddChild(new EditableDiffNode(_executeNotifiable.Executable, ConfigurationEntry.ExecuteNotifiableExecutable, assignmentDescription));

            var parameters = _executeNotifiable.Parameters;

            if (parameters != null && parameters.Length > 0)
            {
                // The executable-node variable is reused for the parameters node, which becomes a
                // sibling of the executable node under the type node, not a child of it.
                executableNode = new TitledDiffNode(Strings.CompareExecuteNotifiableParameters_Text, null);
                loggingBookNotifiableTypeNode.AddChild(executableNode);

                // Reached only when parameters exist; an assignment description that is not an
                // INotificationActionAssignmentDescription makes this cast throw
                // InvalidCastException.
                int parentIndex = ((INotificationActionAssignmentDescription)assignmentDescription).Index;

                for (int i = 0; i < parameters.Length; ++i)
                {
                    // For the action at index 0 with two parameters, the descriptions are (0, 0)
                    // and (0, 1), so each parameter row can be told apart.
                    var parameterAssignmentDescription = AssignmentDescriptionFactory.Instance.CreateParameterAssignmentDescription(parentIndex, i);

                    executableNode.AddChild(new EditableDiffNode(parameters[i], ConfigurationEntry.ExecuteNotifiableParameters,
                                                                        parameterAssignmentDescription));
                }
            }
        }
    }
}
