using System;
using PELTELOR.ElreVia.Core.Objects;
using ELREVIA.OpcUaSymbolPublishing.Domain.SymbolMapping;
using ELREVIA.OpcUaSymbolPublishing.Infrastructure;
using ELREVIA.OpcUaSymbolPublishing.UI.Presenter;

namespace ELREVIA.OpcUaSymbolPublishing.UI.Actions
{
    /// <summary>
    /// This action adds a new symbol to the published symbols.
    /// </summary>
    internal sealed class AddNewSymbolAction : IUndoableAction
    {
        #region Fields

        /// <summary>
        /// The project handle and object GUID are kept instead of a metaobject, so that each step
        /// loads the current object again.
        /// </summary>
        private readonly int _iProjectHandle;
        private readonly Guid _gdOpcUaSymbolPublishingObject;
        private readonly SymbolMappedToNew _symbol;

        #endregion


        #region Construction

        internal AddNewSymbolAction(int iProjectHandle, Guid gdOpcUaSymbolPublishingObject, SymbolMappedToNew symbol)
        {
            _iProjectHandle = iProjectHandle;
            _gdOpcUaSymbolPublishingObject = gdOpcUaSymbolPublishingObject;
            _symbol = symbol;
        }

        #endregion


        #region Operations

        /// <summary>
        /// Any failure while loading is swallowed and gives null.
        /// </summary>
        private IMetaObject GetObjectToModify()
        {
            try
            {
                return APEnvironment.ObjectMgr.GetObjectToModify(_iProjectHandle, _gdOpcUaSymbolPublishingObject);
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Loads the object to modify and performs the action to be carried out.
        /// </summary>
        private void ModifyOpcUaSymbolPublishingObject(GenericOpcUaSymbolPublishingObjectModifyingAction action)
        {
            // If loading failed, metaObject is null. The cast then fails and is caught, but
            // SetObject in finally still gets null.
            IMetaObject metaObject = GetObjectToModify();
            bool bModified = false;
            try
            {
                var opcUaSymbolPublishingObject = (OpcUaSymbolPublishingObject)metaObject.Object;
                action(opcUaSymbolPublishingObject);
                // Set only when the delegate did not throw, so a failed edit is handed back as
                // unmodified.
                bModified = true;
            }
            catch
            {
            }
            finally
            {
                // The object is always handed back to the object manager, modified or not.
                APEnvironment.ObjectMgr.SetObject(metaObject, bModified, this);
            }
        }

        /// <summary>
        /// The OPC UA symbol publishing object is adressed with GUIDs.
        /// Therefore, MetaObjects do not have to be held throughout the Undo()/Redo() operation.
        /// On the contrary, this would lead to problems as with Undo() the metaobjects are automatically deleted from the project tree.
        /// </summary>
        public object Undo()
        {
            ModifyOpcUaSymbolPublishingObject(delegate(OpcUaSymbolPublishingObject opcUaSymbolPublishingObject)
            {
                // The delegate's result is not checked by ModifyOpcUaSymbolPublishingObject; only
                // an exception marks the edit as failed.
                opcUaSymbolPublishingObject.SymbolRepository.Remove(_symbol);
                return true;   // Everything worked fine.
            });
            return this;
        }

        /// <summary>
        /// The OPC UA symbol publishing object is adressed with GUIDs.
        /// Therefore, MetaObjects do not have to be held throughout the Undo()/Redo() operation.
        /// On the contrary, this would lead to problems as with Undo() the metaobjects are automatically deleted from the project tree.
        /// </summary>
        public object Redo()
        {
            ModifyOpcUaSymbolPublishingObject(delegate(OpcUaSymbolPublishingObject opcUaSymbolPublishingObject)
            {
                opcUaSymbolPublishingObject.SymbolRepository.Add(_symbol);
                return true;   // Everything worked fine.
            });
            return this;
        }

        public bool Merge(IUndoableAction action)
        {
            return false;
        }

        public string Description
        {
            get
            {
                return string.Format(Strings.AddNewSymbolAction_Description, _symbol.Name);
            }
        }

        #endregion
    }
}
