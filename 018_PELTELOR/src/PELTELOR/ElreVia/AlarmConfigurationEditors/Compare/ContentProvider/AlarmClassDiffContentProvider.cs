/*
 * Builds the comparison tree for an alarm class object and narrows the base rules for accepting
 * one difference. GetTree runs once per side, reads the object read-only, and hangs groups under
 * an invisible root in a fixed order: scalar settings, then the notification actions, then display
 * options for up to three alarm states. Nodes carry attributes and assignment descriptions that
 * the inherited accept logic and the modifications table use later to locate and write back a
 * changed value. CanAcceptSingle adds one rule: relevant transitions are accepted only when both
 * sides use the same acknowledge method, found through an attribute set in GetTree.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.Nodes;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.TreeBuilder;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.ImagePool;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.ContentProvider
{
    /// <summary>
    /// The base constructor creates the modifications table, and the base GetLeftTree and
    /// GetRightTree call GetTree with each side's project handle and object guid.
    /// </summary>
    internal sealed class AlarmClassDiffContentProvider : AbstractDiffContentProvider
    {
        #region Constructor(s)
        internal AlarmClassDiffContentProvider(int nLeftProjectHandle, Guid leftObjectGuid,
                                                    int nRightProjectHandle, Guid rightObjectGuid) :
                   base(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid)
        {
        }
        #endregion Constructor(s)

        #region Private Methods
        /// <summary>
        /// Each call builds a fresh tree, so the two sides never share node instances.
        /// </summary>
        protected override IDiffGenericNode GetTree(int projectHandle, Guid objectGuid)
        {
            // A searcher scoped to this project and object is stored on AlarmTreeTableModel; the
            // assignment happens on every call, so the stored searcher belongs to whichever side
            // was built last.
            IImagePoolSearcher imagePoolSearcher =  APEnvironment.CreateImagePoolSearcher();
            imagePoolSearcher.Initialize(projectHandle, objectGuid, true);
            AlarmTreeTableModel.ImagePoolSearcher = imagePoolSearcher;

            
            // The cast requires the object to implement IAlarmClassObject3; any other object type
            // makes it throw InvalidCastException.
            IAlarmClassObject3 ac = (IAlarmClassObject3)
                APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid).Object;

            // Read once and passed to every transition and display option node, so labels on this
            // side follow this side's own setting.
            bool refAckInsteadOfConfirm = ac.AckInsteadOfConfirm;

            // Both sides are built by this same code, so their groups come out in the same order.
            InvisibleRootDiffNode root = new InvisibleRootDiffNode();

            // Each scalar setting follows one pattern: a titled group under the root holding a
            // single editable value node, tagged with the ConfigurationEntry that identifies the
            // setting.
            TitledDiffNode titledNode = new TitledDiffNode(Strings.CompareAlarmClassPriority_Text, null);
            root.AddChild(titledNode);
            EditableDiffNode node = new EditableDiffNode(ac.Priority, ConfigurationEntry.AlarmClassPriority);
            titledNode.AddChild(node);

            titledNode = new TitledDiffNode(Strings.CompareAlarmClassReAlarm_Text, null);
            root.AddChild(titledNode);
            node = new EditableDiffNode(ac.ReAlarmTime, ConfigurationEntry.ReAlarmTime);
            titledNode.AddChild(node);

            titledNode = new TitledDiffNode(Strings.CompareAlarmClassAutoResetDigitalAlarms_Text, null);
            root.AddChild(titledNode);
            node = new EditableDiffNode(ac.AutoResetDigitalAlarms, ConfigurationEntry.AutoResetDigitalAlarms);
            titledNode.AddChild(node);

            titledNode = new TitledDiffNode(Strings.CompareAlarmClassAckInsteadOfConfirm_Text, null);
            root.AddChild(titledNode);
            node = new EditableDiffNode(ac.AckInsteadOfConfirm, ConfigurationEntry.AckInsteadOfConfirm);
            titledNode.AddChild(node);

            titledNode = new TitledDiffNode(Strings.CompareAlarmClassArchiving_Text,
                                            AlarmConfigurationEditors.Common.Utils.GetIcon("AlarmStorageSmall"));
            root.AddChild(titledNode);
            titledNode.AddChild(new BoolEditableDiffNode(ac.Archiving, ConfigurationEntry.AlarmClassArchiving));

            titledNode = new TitledDiffNode(Strings.CompareAlarmClassAcknowledgmentMethod_Text, null);
            root.AddChild(titledNode);
            // The acknowledge method node gets ATTRIBUTE_ACKNOWLEDGE_METHOD, which is how
            // CanAcceptSingle finds this pair later through ParentViewer.FindNodes.
            EditableDiffNode emNode = new EditableDiffNode(ac.AcknowledgeMethod,
                                                    ConfigurationEntry.AlarmClassAcknowledgeMethod);
            emNode.AddAttribute(NodeUtilities.ATTRIBUTE_ACKNOWLEDGE_METHOD);
            titledNode.AddChild(emNode);

            
            titledNode = new TitledDiffNode(Strings.CompareAlarmClassAcknowledgeSeparately_Text, null);
            root.AddChild(titledNode);
            titledNode.AddChild(new BoolEditableDiffNode(ac.AcknowledgeSeparately, ConfigurationEntry.AlarmClassAcknowledgeSeparately));

            // first ActionGroup
            AlarmNotificationActionsDiffNode anasNode = new AlarmNotificationActionsDiffNode();
            root.AddChild(anasNode);
            IAlarmNotificationAction[] actions = ac.NotificationActions;
            // A null NotificationActions array leaves the actions node without children instead of
            // failing.
            if (null != actions)
            {
                for (int i = 0; i < actions.Length; i++)
                {
                    // The description is keyed by the action index i, so it ties every node below
                    // to the i-th action; the third action, for example, gets index 2.
                    INotificationActionAssignmentDescription notificationActionAssign =
                        AssignmentDescriptionFactory.Instance.CreateNotificationActionAssignmentDescription(i);

                    AlarmNotificationActionDiffNode anNode = new AlarmNotificationActionDiffNode(i, actions[i]);
                    // This attribute lets the base CanAcceptSingle accept an action that exists on
                    // only one side.
                    anNode.AddAttribute(NodeUtilities.ATTRIBUTE_SUPPORTS_INSERT_OR_DELETE);
                    anasNode.AddChild(anNode);

                    TitledDiffNode anDuringGroupNode = new TitledDiffNode(Strings.CompareAlarmClassExecutedDuring_Text, null);
                    anNode.AddChild(anDuringGroupNode);

                    // Transitions
                    foreach (AlarmStateTransition transition in actions[i].StateGraph.Transitions)
                    {
                        // Each transition in the action's state graph gets its own group holding a
                        // bool for whether it is relevant, with a description keyed by both action
                        // index and transition.
                        IAlarmStateTransitionAssignmentDescription transAssign =
                            AssignmentDescriptionFactory.Instance.CreateAlarmStateTransitionAssignmentDescription(i,
                                                                                                                  transition);

                        // AlarmStateTransition.None still gets nodes but is never tagged as a
                        // relevant transition, so the acknowledge method check in CanAcceptSingle
                        // does not restrict it.
                        bool relevantTransition = (AlarmStateTransition.None != transition);

                        TitledDiffNode onArrivalGroupNode = new TitledDiffNode(AlarmConfigurationEditors.Common.Utils.GetAlarmStateTransitionName(
                            transition,
                            refAckInsteadOfConfirm),
                                                                               null);
                        anDuringGroupNode.AddChild(onArrivalGroupNode);
                        BoolEditableDiffNode relevantTransNode = new BoolEditableDiffNode(actions[i].IsRelevantTransition(transition),
                                                                             ConfigurationEntry.RelevantTransition,
                                                                             transAssign);
                        onArrivalGroupNode.AddChild(relevantTransNode);
                        if (relevantTransition)
                        {
                            // Both the group and its bool child get the attribute, so the check in
                            // CanAcceptSingle applies whichever of the two is selected.
                            onArrivalGroupNode.AddAttribute(NodeUtilities.ATTRIBUTE_RELEVANT_TRANSITION);
                            relevantTransNode.AddAttribute(NodeUtilities.ATTRIBUTE_RELEVANT_TRANSITION);
                        }
                    }

                    TitledDiffNode onDeactivationGroupNode = new TitledDiffNode(Strings.
                                                                                    CompareDeactivation_Text, 
                                                                                AlarmConfigurationEditors.Common.Utils.GetIcon("StopSmall"));
                    anNode.AddChild(onDeactivationGroupNode);
                    onDeactivationGroupNode.AddChild(new EditableDiffNode(actions[i].Deactivation,
                                                                          ConfigurationEntry.NotificationActionDeactivation,
                                                                          notificationActionAssign));

                    // The executable's children come from a tree builder that TreeBuilderFactory
                    // picks for that executable; if the factory returns null, the node stays
                    // without children.
                    AlarmNotifiableTypeDiffNode executableNode =
                        new AlarmNotifiableTypeDiffNode(actions[i].Executable, notificationActionAssign);
                    anNode.AddChild(executableNode);
                    ITreeBuilder treeBuilder =
                        TreeBuilderFactory.Instance.CreateInstance(actions[i].Executable);
                    if (treeBuilder != null)
                    {
                        treeBuilder.AddChildNodes(executableNode, notificationActionAssign, null);
                    }
                }
            }

            // second ActionGroup
            DisplayOptionsDiffNode doNode = new DisplayOptionsDiffNode();
            root.AddChild(doNode);
            // loop for all possible alarmStates with a parameter (to be able to assign the AlarmState to the DisplayOptions)
            AlarmState[] alarmStates = {AlarmState.Incoming, AlarmState.Outgoing, AlarmState.Acknowledged};
            // Only Incoming, Outgoing and Acknowledged are visited; a state whose
            // GetDisplayOptions returns null gets no node, so it appears as present on one side
            // only.
            for (int i = 0; i < alarmStates.Length; i++)
            {
                // these alarmState-diff nodes are only created if DisplayOptions are existing
                IDisplayOptions options = ac.GetDisplayOptions(alarmStates[i]);
                if (null != options)
                {
                    IAlarmStateAssignmentDescription alarmStateAssign =
                        AssignmentDescriptionFactory.Instance.CreateAlarmStateAssignmentDescription(alarmStates[i]);

                    DisplayOptionDiffNode dNode = new DisplayOptionDiffNode(alarmStates[i], options, refAckInsteadOfConfirm);
                    // Like actions, a display option set carries the insert-or-delete attribute,
                    // so a set existing on one side only can be accepted through the base class.
                    dNode.AddAttribute(NodeUtilities.ATTRIBUTE_SUPPORTS_INSERT_OR_DELETE);
                    doNode.AddChild(dNode);

                    // Font
                    TitledDiffNode textNode = new TitledDiffNode(Strings.CompareDisplayOptionsFont_Text, null);
                    dNode.AddChild(textNode);

                    TitledDiffNode fNameNode = new TitledDiffNode(Strings.
                                                                       CompareDisplayOptionsFontName_Text, null);
                    textNode.AddChild(fNameNode);
                    // The font values use nullable value nodes that receive the font name as a
                    // second argument, and they share this state's assignment description.
                    fNameNode.AddChild(new NullableValueEditableDiffNode(options.FontName, options.FontName,
                                                               ConfigurationEntry.ReAlarmTime,
                                                               alarmStateAssign));

                    TitledDiffNode fSizeNode = new TitledDiffNode(Strings.
                                                                       CompareDisplayOptionsFontSize_Text, null);
                    textNode.AddChild(fSizeNode);
                    fSizeNode.AddChild(new NullableValueEditableDiffNode(options.FontSize, options.FontName,
                                                               ConfigurationEntry.AutoResetDigitalAlarms,
                                                               alarmStateAssign));

                    TitledDiffNode fStyleNode = new TitledDiffNode(Strings.
                                                                       CompareDisplayOptionsFontStyle_Text, null);
                    textNode.AddChild(fStyleNode);
                    fStyleNode.AddChild(new NullableValueEditableDiffNode(options.Style, options.FontName,
                                                               ConfigurationEntry.AckInsteadOfConfirm,
                                                               alarmStateAssign));

                    TitledDiffNode fColorNode = new TitledDiffNode(Strings.
                                                                       CompareDisplayOptionsFontColor_Text, null);
                    textNode.AddChild(fColorNode);
                    // The font color node also shows a 16-pixel icon filled with that color.
                    fColorNode.AddChild(new NullableValueEditableDiffNode(options.FontColor, options.FontName,
                                                               ConfigurationEntry.FontColor,
                                                               alarmStateAssign,
                                                               NullableColorEditableDiffNode.MakeCompletelyFilledIcon(options.FontColor, 16)));

                    // Background-Color Group
                    TitledDiffNode bgColorNode = new TitledDiffNode(Strings.
                                                                        CompareDisplayOptionsBackgroundColor_Text,
                                                                    null);
                    dNode.AddChild(bgColorNode);
                    bgColorNode.AddChild(new NullableColorEditableDiffNode(options.BackgroundColor,
                                                                 ConfigurationEntry.BackgroundColor,
                                                                 alarmStateAssign));

                    // Bitmap Group
                    TitledDiffNode bitmapNode = new TitledDiffNode(Strings.CompareDisplayOptionsBitmap_Text, null);
                    dNode.AddChild(bitmapNode);
                    TitledDiffNode bitmapIdNode = new TitledDiffNode(Strings.
                                                                          CompareDisplayOptionsBitmapID_Text,
                                                                      null);
                    bitmapNode.AddChild(bitmapIdNode);
                    // The bitmap id node's icon comes from AlarmTreeTableModel.DetermineIcon for
                    // these options.
                    bitmapIdNode.AddChild(new NullableValueEditableDiffNode(options.BitmapID, options.BitmapID,
                                                               ConfigurationEntry.BitmapID,
                                                               alarmStateAssign,
                                                               AlarmTreeTableModel.DetermineIcon(options)));

                    TitledDiffNode transparentNode = new TitledDiffNode(Strings.
                                                                             CompareDisplayOptionsBitmapTransparent_Text,
                                                                         null);
                    bitmapNode.AddChild(transparentNode);
                    // A null or empty BitmapID is passed as null, so both cases reach the node the
                    // same way.
                    transparentNode.AddChild(new BoolEditableDiffNode(options.Transparent,
                                                            string.IsNullOrEmpty(options.BitmapID) ? null : options.BitmapID,
                                                            ConfigurationEntry.Transparent,
                                                            alarmStateAssign));

                    TitledDiffNode transparentColorNode = new TitledDiffNode(Strings.
                                                                                  CompareDisplayOptionsBitmapTransparentColor_Text,
                                                                              null);
                    bitmapNode.AddChild(transparentColorNode);
                    transparentColorNode.AddChild(new NullableColorEditableDiffNode(options.TransparentColor,
                                                                      ConfigurationEntry.TransparentColor,
                                                                      alarmStateAssign));
                }
            }

            // Nothing is cached, so the next call rebuilds the whole tree from the stored object.
            return root;
        }

        /// <summary>
        /// Pairs missing one side go straight to the base, which accepts them only for nodes tagged
        /// insertable or deletable; the acknowledge method rule applies only to pairs present on
        /// both sides.
        /// </summary>
        public override bool CanAcceptSingle(IDiffGenericNodePair selection)
        {
            if ((null == selection.Left) && (null == selection.Right))
            {
                return false;
            }

            // set one of the selection items as first item to minimize the amount of null checking below
            GetFirstNode(selection);

            // a missing node on one side is handled by the base implementation
            if (null == selection.Left)
            {
                return base.CanAcceptSingle(selection);
            }
            if (null == selection.Right)
            {
                return base.CanAcceptSingle(selection);
            }

            // relevant transitions may only be accepted if both sides use the same acknowledge method
            IDiffGenericNodeWithAttribute leftAttribNode = selection.Left as IDiffGenericNodeWithAttribute;
            // Only selections tagged as relevant transitions are restricted here; every other pair
            // falls through to the base rule.
            if ((null != leftAttribNode) && leftAttribNode.HasAttribute(NodeUtilities.ATTRIBUTE_RELEVANT_TRANSITION))
            {
                // GetTree tags one acknowledge method node per side, so the viewer search finds
                // the pair that holds both methods.
                IEnumerable<IDiffGenericNodePair> methodNodes =
                    ParentViewer.FindNodes(NodeUtilities.ATTRIBUTE_ACKNOWLEDGE_METHOD);
                if (null != methodNodes)
                {
                    // The first pair with a value on both sides decides and skips the base checks:
                    // equal methods return true, different methods return false. If no pair has
                    // both values, or FindNodes returns null, the base decides.
                    foreach (IDiffGenericNodePair methodNode in methodNodes)
                    {
                        IDiffGenericNodeWithSimpleValue leftValueNode = methodNode.Left as IDiffGenericNodeWithSimpleValue;
                        IDiffGenericNodeWithSimpleValue rightValueNode = methodNode.Right as IDiffGenericNodeWithSimpleValue;
                        if ((null != leftValueNode) && (null != rightValueNode))
                        {
                            // Casting to object makes Equals compare the two values by their
                            // runtime type's Equals.
                            return ((object)leftValueNode.Value).Equals(rightValueNode.Value);
                        }
                    }
                }
            }

            // Non-transition pairs, and transitions with no usable method pair, get the base class
            // behavior.
            return base.CanAcceptSingle(selection);
        }
        #endregion Private Methods
    }
}
