/*
 * Builds the tree that the project compare view shows for one alarm group. GetTree opens the group
 * for reading and hangs top-level sections under an invisible root: text list, deactivation, the
 * alarm-definition type (only for template groups), and an alarms node with one subtree per alarm.
 * All editable nodes of one alarm share a single assignment description that carries the alarm's
 * array index. Additional latch variables each get their own description that also carries the
 * latch number. Before any node is built, an image pool searcher for the requested project and
 * object is stored in a static property of AlarmTreeTableModel, so each call replaces the searcher
 * from the previous call.
 */
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.TreeBuilder;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.ImagePool;
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.ContentProvider
{
	/// <summary>
	/// <see cref="AbstractDiffContentProvider"/> for object type alarm group
	/// </summary>
	sealed internal class AlarmGroupDiffContentProvider : AbstractDiffContentProvider
	{
		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="nLeftProjectHandle">Handle of left object's project</param>
		/// <param name="leftObjectGuid">Guid of left object</param>
		/// <param name="nRightProjectHandle">Handle of right object's project</param>
		/// <param name="rightObjectGuid">Guid of right object</param>
		internal AlarmGroupDiffContentProvider(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid)
			:base(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid)
		{
		}

		/// <summary>
		/// gets the tree of diffview nodes.
		/// </summary>
		/// <param name="projectHandle">A handle to a project which contains an object.</param>
		/// <param name="objectGuid">The GUID of an object.</param>
		/// <returns>returns a tree of diffview nodes.</returns>
		protected override IDiffGenericNode GetTree(int projectHandle, Guid objectGuid)
		{
			// until now, there is no possibility to initialize the IImagePoolSearcher in the tree table model constructor
			// so the model is initialized now
			IImagePoolSearcher imagePoolSearcher = APEnvironment.CreateImagePoolSearcher();
			// The searcher is initialized for the project and object passed to this call, not for
			// the pair given to the constructor, so each compared side gets its own setup.
			imagePoolSearcher.Initialize(projectHandle, objectGuid, true);
			AlarmTreeTableModel.ImagePoolSearcher = imagePoolSearcher;

			// The direct cast throws InvalidCastException if the object read is not an
			// IAlarmGroupObject.
			IAlarmGroupObject alarmGroup = (IAlarmGroupObject)APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid).Object;
			InvisibleRootDiffNode rootNode = new InvisibleRootDiffNode();

			TitledDiffNode titledNode;
			EditableDiffNode editableNode;
			
			titledNode = new TitledDiffNode(Strings.CompareTextlist_Text, AlarmConfigurationEditors.Common.Utils.GetIcon("TextListSmall"));
			rootNode.AddChild(titledNode);

			editableNode = new ObjectEditableDiffNode(alarmGroup.TextList, ConfigurationEntry.TextList);
			titledNode.AddChild(editableNode);

			titledNode = new TitledDiffNode(Strings.DiffviewDeactivation_Text, AlarmConfigurationEditors.Common.Utils.GetIcon("StopSmall"));
			rootNode.AddChild(titledNode);

			editableNode = new EditableDiffNode(alarmGroup.Deactivation, ConfigurationEntry.AlarmGroupDeactivation);
			titledNode.AddChild(editableNode);

			// Only template groups get a third top-level section; plain groups skip it.
			IAlarmGroupTemplateObject alarmGroupTemplate = alarmGroup as IAlarmGroupTemplateObject;
			if (alarmGroupTemplate != null)
			{
				titledNode = new TitledDiffNode(Strings.DiffviewTypeForAlarmDefinition_Text, AlarmConfigurationEditors.Common.Utils.GetIcon("DUTSmall"));
				rootNode.AddChild(titledNode);

				editableNode = new EditableDiffNode(alarmGroupTemplate.TypeForAlarmDefinition, ConfigurationEntry.TypeForAlarmDefinition);
				titledNode.AddChild(editableNode);
			}

			AlarmsDiffNode alarmsNode = new AlarmsDiffNode();
			rootNode.AddChild(alarmsNode);

			// A null array leaves the alarms node without children instead of failing.
			IAlarm[] alarms = alarmGroup.Alarms;
			if (alarms != null)
			{
				for (int iAlarm = 0; iAlarm != alarms.Length; ++iAlarm)
				{
					// This description is created once per alarm and passed to every editable node
					// below it, tying those values to alarm index iAlarm.
					IAlarmAssignmentDescription alarmAssignmentDescription = AssignmentDescriptionFactory.Instance.CreateAlarmAssignmentDescription(iAlarm);
					
					AlarmDiffNode alarmNode = new AlarmDiffNode(iAlarm, alarms[iAlarm]);
					// Marks each alarm node as a unit that the compare may treat as inserted or
					// deleted as a whole.
					alarmNode.AddAttribute(NodeUtilities.ATTRIBUTE_SUPPORTS_INSERT_OR_DELETE);
					alarmsNode.AddChild(alarmNode);

					titledNode = new TitledDiffNode(Strings.CompareAlarmID_Text, AlarmConfigurationEditors.Common.Utils.GetIcon("IDSmall"));
					alarmNode.AddChild(titledNode);

					editableNode = new EditableDiffNode(alarms[iAlarm].ID, ConfigurationEntry.AlarmID, alarmAssignmentDescription);
					titledNode.AddChild(editableNode);

					AlarmObservationTypeDiffNode observationTypeDiffNode = new AlarmObservationTypeDiffNode(alarms[iAlarm].ObservationType, alarmAssignmentDescription);
					alarmNode.AddChild(observationTypeDiffNode);

					titledNode = new TitledDiffNode(((IConfigurable)alarms[iAlarm].ObservationType).Name, AlarmTreeTableModel.DetermineIcon(alarms[iAlarm].ObservationType));
					observationTypeDiffNode.AddChild(titledNode);

					// The factory may return null for an observation type; the titled node then
					// stays without detail children.
					ITreeBuilder treeBuilder = TreeBuilderFactory.Instance.CreateInstance(alarms[iAlarm].ObservationType);
					if (treeBuilder != null)
					{
						treeBuilder.AddChildNodes(titledNode, alarmAssignmentDescription, null);
					}

					titledNode = new TitledDiffNode(Strings.CompareDeactivation_Text, AlarmConfigurationEditors.Common.Utils.GetIcon("StopSmall"));
					alarmNode.AddChild(titledNode);

					editableNode = new EditableDiffNode(alarms[iAlarm].Deactivation, ConfigurationEntry.AlarmDeactivation, alarmAssignmentDescription);
					titledNode.AddChild(editableNode);

					// If the alarm class cannot be resolved in this project, a generic icon is
					// used. The editable node below is still added, with a null class.
					Icon iconAlarmClass = null;
					IAlarmClassObject alarmClass = alarms[iAlarm].GetAlarmClass(projectHandle);
					if (alarmClass == null)
					{
						iconAlarmClass = AlarmConfigurationEditors.Common.Utils.GetIcon("AlarmClassSmall");
					}
					else
					{
						iconAlarmClass = AlarmTreeTableModel.DetermineIcon(alarmClass);
					}

					titledNode = new TitledDiffNode(Strings.CompareAlarmClass_Text, iconAlarmClass);
					alarmNode.AddChild(titledNode);

					editableNode = new ObjectEditableDiffNode(alarmClass, ConfigurationEntry.AlarmAlarmClass, alarmAssignmentDescription);
					titledNode.AddChild(editableNode);
					
					// alarm3 is checked twice: once for extra messages and once for latch
					// variables 3 and up.
					IAlarm3 alarm3 = alarms[iAlarm] as IAlarm3;

					if (alarm3 != null)
					{
						// Extra message IDs start at 2 and the upper bound is inclusive.
						// CountMessages 3 yields nodes for messages 2 and 3; a count of 1 or less
						// yields none. These nodes are non-editable and carry no assignment
						// description.
						for (int iMsg = 2; iMsg <= alarm3.CountMessages; iMsg++)
						{
							titledNode = new TitledDiffNode(String.Format(Strings.CompareAdditionalMessageID_Text, iMsg), AlarmConfigurationEditors.Common.Utils.GetIcon("TextListSmall"));
							alarmNode.AddChild(titledNode);

							titledNode.AddChild(new NonEditableDiffNode(alarm3.GetMessageID(iMsg)));
						}
					}

					titledNode = new TitledDiffNode(Strings.CompareAlarmMinPendingTime_Text, AlarmConfigurationEditors.Common.Utils.GetIcon("TimeSmall"));
					alarmNode.AddChild(titledNode);

					editableNode = new EditableDiffNode(alarms[iAlarm].MinPendingTime, ConfigurationEntry.MinPendingTime, alarmAssignmentDescription);
					titledNode.AddChild(editableNode);

					// The off-delay time section exists only when the alarm implements IAlarm5.
					IAlarm5 alarm5 = alarms[iAlarm] as IAlarm5;
					if (alarm5 != null)
					{
						titledNode = new TitledDiffNode(Strings.CompareAlarmOffDelayTime_Text, AlarmConfigurationEditors.Common.Utils.GetIcon("TimeSmall"));
						alarmNode.AddChild(titledNode);

						editableNode = new EditableDiffNode(alarm5.OffDelayTime, ConfigurationEntry.OffDelayTime, alarmAssignmentDescription);
						titledNode.AddChild(editableNode);
					}

					// One icon instance is reused for every latch variable title of this alarm.
					Icon iconLatchVar = AlarmConfigurationEditors.Common.Utils.GetIcon("VarSmall");

					titledNode = new TitledDiffNode(String.Format(Strings.CompareAlarmLatchVar_Text, 1), iconLatchVar);
					alarmNode.AddChild(titledNode);

					editableNode = new EditableDiffNode(alarms[iAlarm].LatchVariable1, ConfigurationEntry.LatchVar1, alarmAssignmentDescription);
					titledNode.AddChild(editableNode);

					titledNode = new TitledDiffNode(String.Format(Strings.CompareAlarmLatchVar_Text, 2), iconLatchVar);
					alarmNode.AddChild(titledNode);

					editableNode = new EditableDiffNode(alarms[iAlarm].LatchVariable2, ConfigurationEntry.LatchVar2, alarmAssignmentDescription);
					titledNode.AddChild(editableNode);
					
					if (alarm3 != null)
					{
						// Latch variables 1 and 2 are added above for every alarm. This loop adds
						// 3 through CountLatchVariables inclusive, each with its own description
						// holding the alarm index and latch number.
						for (int iLatchVar = 3; iLatchVar <= alarm3.CountLatchVariables; iLatchVar++)
						{
							ILatchVariableAssignmentDescription latchVariableAssignmentDescription = AssignmentDescriptionFactory.Instance.CreateLatchVariableAssignmentDescription(iAlarm, iLatchVar);
							AdditionalLatchVariableDiffNode latchVariableDiffNode = new AdditionalLatchVariableDiffNode(iLatchVar, iconLatchVar);
							alarmNode.AddChild(latchVariableDiffNode);

							// The entry value is derived by offsetting the latch number: latch
							// variable 4 gives 1004 and latch variable 3 gives 1003.
							ConfigurationEntry configEntry = (ConfigurationEntry)(1000 + iLatchVar);
							latchVariableDiffNode.AddChild(new EditableDiffNode(alarm3.GetLatchVariable(iLatchVar), configEntry, latchVariableAssignmentDescription));
						}
					}

					titledNode = new TitledDiffNode(Strings.CompareAlarmHigherPrioAlarm_Text, AlarmConfigurationEditors.Common.Utils.GetIcon("HigherPrioAlarmSmall"));
					alarmNode.AddChild(titledNode);

					// The higher-priority alarm is stored as an ID string and resolved by a linear
					// search over this group's alarms. The search stops at the first match, which
					// can be the alarm itself. For example, if alarms[2].ID equals the stored ID,
					// iHigherPrioAlarm ends at 2.
					string idHigherPrioAlarm = alarms[iAlarm].HigherPrioAlarm;
					Icon higherPrioAlarmIcon = null;
					IAlarm higherPrioAlarm = null;
					if (!String.IsNullOrEmpty(idHigherPrioAlarm))
					{
						bool higherPrioAlarmFound = false;
						int iHigherPrioAlarm = 0;
						while (iHigherPrioAlarm < alarms.Length && !higherPrioAlarmFound)
						{
							if (idHigherPrioAlarm.Equals(alarms[iHigherPrioAlarm].ID))
							{
								higherPrioAlarmFound = true;
							}
							else
							{
								iHigherPrioAlarm++;
							}
						}
						// With no match, or with a null or empty ID, both higherPrioAlarm and its
						// icon stay null.
						if (higherPrioAlarmFound)
						{
							higherPrioAlarm = alarms[iHigherPrioAlarm];
							higherPrioAlarmIcon = AlarmTreeTableModel.DetermineIcon(higherPrioAlarm.ObservationType);
						}
					}
					// This node is always added, even when no higher-priority alarm was found, so
					// every alarm subtree ends with the same section.
					titledNode.AddChild(new HigherPrioAlarmEditableDiffNode(higherPrioAlarm, ConfigurationEntry.HigherPrioAlarm, alarmAssignmentDescription, higherPrioAlarmIcon));
				}
			}
			// The tree is returned without a cached copy, so each call reads the object and
			// rebuilds all nodes.
			return rootNode;
		} 
	}
}
