/*
 * Builds undoable edits that point an alarm instance at a different alarm group template.
 * CreateAction filters out values that are not templates and choices that change nothing. The
 * constructor records the old and new template name and guid together with the instance's unique
 * id. Redo and Undo both go through SetTemplate, which looks the instance up again by id in the
 * configuration being modified and in the controller's tree table. It writes the chosen name and
 * guid into each one it finds, raises a change on the model for the node, and returns the edited
 * cell's editor position.
 */
using System;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmManager.Common;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmManager.Action
{
    /// <summary>
    ///     Action to change the alarm group template an alarm instance is made from (written from the instance
    ///     editor's calls, as the alarm group reference's action). The template's library stays the instance's.
    /// </summary>
    internal sealed class ChangeAlarmGroupTemplateTreeTableNodeAction : AlarmActionsCommon, IUndoableAction
    {
        /// <summary>
        /// Old and new values are captured once at construction; Undo writes the old name and guid,
        /// Redo the new ones.
        /// </summary>
        private readonly string _stOldName;
        private readonly Guid _gdOld;
        private readonly string _stNewName;
        private readonly Guid _gdNew;
        /// <summary>
        /// The instance is kept by unique id, not by object, so each Undo or Redo finds whatever
        /// instance and node carry that id at that time.
        /// </summary>
        private readonly int _uniqueId;
        private readonly AlarmManagerInstancesEditorController _controller;
        private readonly InstanceAlarmEditorPosition _editorPosition;

        /// <summary>
        ///     Creates the action; <c>null</c> if the value is no template or the template does not change.
        /// </summary>
        internal static IUndoableAction CreateAction(InstanceAlarmNodeBase node, int iCol, object value,
            AlarmManagerInstancesEditorController controller)
        {
            // An adapter is unwrapped to its template object; any other value that is not a
            // template leaves template null.
            IAlarmGroupTemplateObject template = value as IAlarmGroupTemplateObject;
            if (template == null && value is IAlarmGroupTemplateAdapter)
                template = ((IAlarmGroupTemplateAdapter)value).AlarmGroupTemplateObject;
            // Templates are compared by guid only, so reselecting the template the instance
            // already uses gives null and no undo step.
            if (template == null || template.MetaObject.ObjectGuid == node.AlarmInstance.AlarmGroupTemplateDefinitionGuid)
                return null;
            return new ChangeAlarmGroupTemplateTreeTableNodeAction(node, iCol, template, controller);
        }

        private ChangeAlarmGroupTemplateTreeTableNodeAction(InstanceAlarmNodeBase node, int iCol, IAlarmGroupTemplateObject template,
            AlarmManagerInstancesEditorController controller)
        {
            _controller = controller;
            _stOldName = node.AlarmInstance.AlarmGroupTemplateName;
            _gdOld = node.AlarmInstance.AlarmGroupTemplateDefinitionGuid;
            _stNewName = template.MetaObject.Name;
            _gdNew = template.MetaObject.ObjectGuid;
            _uniqueId = node.AlarmInstance.UniqueId;
            // The position pairs the instance's id with the edited column, and both Redo and Undo
            // return it.
            _editorPosition = new InstanceAlarmEditorPosition(_uniqueId, iCol);
        }

        public string Description
        {
            // Reads, for example, "GroupA -> GroupB".
            get { return string.Format("{0} -> {1}", _stOldName, _stNewName); }
        }

        public bool Merge(IUndoableAction action)
        {
            // Never merges, so every template change stays its own undo step.
            return false;
        }

        public object Redo()
        {
            return SetTemplate(_stNewName, _gdNew);
        }

        public object Undo()
        {
            return SetTemplate(_stOldName, _gdOld);
        }

        private static void SetTemplate(IAlarmInstance alarmInstance, string stName, Guid gdTemplate)
        {
            // Company and title are read back from the instance itself, so only the name and guid
            // change and the template's library stays the same.
            alarmInstance.SetAlarmGroupTemplateDefinitionValues(stName, gdTemplate,
                alarmInstance.AlarmGroupTemplateDefinitionLibCompany, alarmInstance.AlarmGroupTemplateDefinitionLibTitle);
        }

        private IInstanceAlarmEditorPosition SetTemplate(string stName, Guid gdTemplate)
        {
            // Either lookup may return null, and each write is skipped on its own: a missing node
            // still lets the configuration be updated, and the reverse.
            var alarmInstance = _controller.AlarmConfigurationObjectToModify.AlarmInstanceManager.FindById(_uniqueId);
            if (alarmInstance != null)
                SetTemplate(alarmInstance, stName, gdTemplate);
            InstanceAlarmNodeBase treeTableNode = _controller.GetTreeTableNode(_uniqueId);
            if (treeTableNode != null)
            {
                SetTemplate(treeTableNode.AlarmInstance, stName, gdTemplate);
                // Only a node that was found raises a change on the model.
                _controller.Model.RaiseChanged(CreateEventArgs(_controller.Model, treeTableNode));
            }
            return _editorPosition;
        }
    }
}
