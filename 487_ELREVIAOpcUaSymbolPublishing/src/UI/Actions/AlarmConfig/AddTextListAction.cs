using System;
using PELTELOR.ElreVia.Core.Objects;

namespace ELREVIA.OpcUaSymbolPublishing.UI.Actions.AlarmConfig
{
    /// <summary>
    /// Adds a text list below an alarm configuration; undo removes it by its stored GUID.
    /// </summary>
    internal sealed class AddTextListAction : AbstractObjectAddingAction, IUndoableAction
    {
        #region Fields

        /// <summary>
        /// The unique identifier of the parent alarm configuration object.
        /// </summary>
        private readonly Guid _gdAlarmConfig;

        /// <summary>
        /// The name of the object to add.
        /// </summary>
        private readonly string _stObjectName;

        /// <summary>
        /// The unique identifier of the added text list object.
        /// </summary>
        private Guid _gdTextList;

        #endregion


        #region Construction

        internal AddTextListAction(int iProjectHandle, Guid gdAlarmConfig, string stObjectName)
            : base(iProjectHandle)
        {
            _gdAlarmConfig = gdAlarmConfig;
            _stObjectName = stObjectName;
        }

        #endregion


        #region IUndoableAction

        public string Description
        {
            get
            {
                return Strings.AddTextListAction_Description;
            }
        }

        public object Undo()
        {
            // An empty GUID means nothing to remove, so undo can safely run more than once.
            if (Guid.Empty != _gdTextList)
            {
                RemoveObjects(new Guid[] { _gdTextList });
                _gdTextList = Guid.Empty;
            }
            return this;
        }

        public object Redo()
        {
            var textlist = APEnvironment.TryCreateTextListObject();
            // A new GUID per redo, so the identity of the text list changes across undo and redo
            // cycles.
            _gdTextList = AddObject(textlist, _gdAlarmConfig, _stObjectName, Guid.NewGuid());
            return this;
        }

        #endregion
    }
}
