namespace PELTELOR.ELREVIA.LadderEditor.Controls
{
    using System;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.IECTextEditor;

    using ActionObject = PELTELOR.ElreVia.ActionObject;
    using STObject = PELTELOR.ElreVia.STObject;
    using Objects = PELTELOR.ElreVia.Core.Objects;

    /// <summary>
    /// Derived from ActionEditor, however this implementation will not perform any metaedit operations! 
    /// Only a command to edit a snippet is allowed.
    /// </summary>
    internal class STSnippetEditor : Objects.IEditor
    {
        #region fields
        internal IIECTextEditor _textEditor;

        private readonly Objects.IMetaObject _metaObject;
        private readonly ActionObject.IActionObject2 _actionObject;

        private System.Guid _guidObject;
        private STObject.ISTImplementationObject _stImplObject = null;
        #endregion

        public STSnippetEditor(System.Guid objectguid,
            STObject.ISTImplementationObject implObj,
            Objects.IUniqueIdGenerator idGenerator)
        {
            _actionObject = APEnvironment.CreateActionObject();

            // The implementation must be set before SetUniqueIdGenerator below, which goes through
            // its TextDocument.
            _stImplObject = implObj ?? throw new ArgumentNullException("implObj");
            _actionObject.SetImplementation(_stImplObject);

            // inject the IUniqueIdGenerator which was active in the ladder diagram before!
            _stImplObject.TextDocument.SetUniqueIdGenerator(idGenerator);

            // One meta object serves both reading and modifying for the whole life of this editor.
            _metaObject = new LDSTSnippetMetaObject(_actionObject, objectguid);
            _guidObject = objectguid;

            // Editor can then be initialized by the calling command.
        }

        #region interface IEditor
        public void Initialize(IIECTextEditor textEditor)
        {
            // Throws on null so that later use of _textEditor never meets a null reference.
            _textEditor = textEditor ?? throw new ArgumentNullException("textEditor");
        }

        #endregion

        #region additional functionality

        /// <summary>
        /// Needed to set an implementation for all snippet editor. Currently
        /// RealTimeSnippetEditor
        /// </summary>
        /// <param name="implObj"></param>
        internal void UpdateImplementation(STObject.ISTImplementationObject implObj)
        {
            // No null check here, unlike the constructor; a null argument is stored and passed on
            // to the action object.
            _stImplObject = implObj;
            _actionObject.SetImplementation(_stImplObject);
        }

        #endregion

        #region properties

        public ActionObject.IActionObject2 ActionObject
        {
            get { return _actionObject; }
        }

        public STObject.ISTImplementationObject Implementation
        {
            get { return _stImplObject; }
        }

        #endregion

        #region interface IMetaObjectConsumer

        public Objects.IMetaObject GetObjectToRead()
        {
            return _metaObject;
        }

        #endregion

        #region interface IReloadable
        public void Reload()
        {
            // nothing to do (this is never initialized!)
        }
        #endregion

        #region interface IMetaObjectProvider

        // in order to support global object editor properties

        public System.Guid ObjectGuid
        {
            get { return _guidObject; }
        }

        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            // for the moment nothing to do!
        }

        public int ProjectHandle
        {
            // Always reports the primary project's handle; the values given to SetObject are
            // ignored.
            get { return APEnvironment.Engine.Projects.PrimaryProject.Handle; }
        }

        public void Save(bool bCommit)
        {
            //nothing to do!
        }

        #endregion

        #region interface IMetaObjectEditor

        /// <summary>
        /// Before this class must support IMetaObjectConsumer now also a modify is allowed (we always act as is read only)
        /// </summary>
        /// <returns></returns>
        public Objects.IMetaObject GetObjectToModify()
        {
            // Returns the same instance as GetObjectToRead, so a change to the result is also seen
            // through the read path.
            return _metaObject;
        }

        #endregion
    }
}
