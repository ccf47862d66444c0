/*
 * Builds the compare-tree branch for a notification action that calls a function block instance.
 * Under the root it adds a type node with the action's icon and a titled node holding the editable
 * instance name. When an additional parameter structure is named, it also adds a structure node
 * that lists each structure component as a titled node with its editable right-hand value. The
 * instance name uses the assignment description passed in, while each component gets its own
 * description built from the action's index and the component's position.
 */
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.TreeBuilder;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Implementations.NotificationActions
{
    internal sealed class CallNotifiableTreeBuilder : ITreeBuilder
    {
        private ICallNotifiable _callNotifiable;

        internal CallNotifiableTreeBuilder(IAlarmNotifiable alarmNotifiable)
        {
            // The factory creates this builder only when the object implements ICallNotifiable, so
            // this cast matches that check.
            _callNotifiable = (ICallNotifiable)alarmNotifiable;
        }

        public void AddChildNodes(TitledDiffNode rootNode, IAssignmentDescription assignmentDescription, IDiffGenericContentProviderBase provider)
        {
            var advanceCallNotifiableTypeNode = new TitledDiffNode(Strings.CompareCallNotifiable_Text, 
                                                                    AlarmNotificationTreeTableModel.DetermineIcon(_callNotifiable));
            rootNode.AddChild(advanceCallNotifiableTypeNode);

            var activeFBInstanceNode = new TitledDiffNode(Strings.CompareCallNotifiableFunctionBlockInstance_Text, null);
            advanceCallNotifiableTypeNode.AddChild(activeFBInstanceNode);

            activeFBInstanceNode.AddChild(new EditableDiffNode(_callNotifiable.FunctionblockInstance, ConfigurationEntry.CallNotifiableFBInstance, assignmentDescription));

            // A null or empty structure name means no structure node is added and the components
            // are not read at all.
            if (!string.IsNullOrEmpty(_callNotifiable.AdditionalParameterStructure))
            {
                var structureNode = new TitledDiffNode(string.Format(Strings.CompareCallNotifiableAdditionalParameterStructure_Text, 
                                                                    _callNotifiable.AdditionalParameterStructure),
                                                                    AlarmConfigurationEditors.Common.Utils.GetIcon("DUTSmall"));
                advanceCallNotifiableTypeNode.AddChild(structureNode);

                var components = _callNotifiable.StructureComponents;
                
                // A named structure with a null or empty component array still shows its structure
                // node, only without children.
                if (components != null && components.Length > 0)
                {
                    // The cast to INotificationActionAssignmentDescription is reached only when
                    // components exist; a description of another type makes it throw
                    // InvalidCastException here.
                    int parentIndex = ((INotificationActionAssignmentDescription)assignmentDescription).Index;

                    for (int i = 0; i < components.Length; ++i)
                    {
                        // Pairs the parent action's index with the component's position, e.g. the
                        // third component of the action at index 2 gets (2, 2).
                        var parameterAssignmentDescription = AssignmentDescriptionFactory.Instance.CreateParameterAssignmentDescription(parentIndex, i);

                        // The variable is reused for each component node; the instance-name node
                        // it held before is already attached, so reassigning it leaves the tree
                        // unchanged.
                        activeFBInstanceNode = new TitledDiffNode(components[i].LValue, AlarmConfigurationEditors.Common.Utils.GetIcon("VarSmall"));
                        structureNode.AddChild(activeFBInstanceNode);

                        // The left-hand value is the row title and the right-hand value is the
                        // editable part, bound to the additional-parameter-assignment entry.
                        activeFBInstanceNode.AddChild(new EditableDiffNode(components[i].RValue, ConfigurationEntry.CallNotifiableAdditionalParameterAssigment,
                                                                            parameterAssignmentDescription));
                    }
                }
            }
        }
    }
}
