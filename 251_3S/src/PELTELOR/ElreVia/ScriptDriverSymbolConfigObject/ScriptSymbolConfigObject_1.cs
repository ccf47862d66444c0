/*
 * Base classes for the script-facing wrappers around a symbol configuration object. Wrapper
 * identity rests on the wrapped script object together with the wrapper's runtime type. The
 * generic base never holds the stored object: each read fetches it again from the object manager,
 * and each write opens it for modification through Modifyable. It then hands it back with a commit
 * flag. PerformWithWriteableCopy runs the change and then commits; if the change throws, the using
 * block's Dispose hands the object back with false instead.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.SymbolConfigObject;
using System;

namespace PELTELOR.ElreVia.ScriptDriverSymbolConfigObject {
    /// <summary>
    /// Base for objects that belong to a parent wrapper and can reach the owning
    /// ScriptSymbolConfigObject through SymbolConfig.
    /// </summary>
    internal abstract class ScriptSymbolConfigObjectRelatedObject<TParent> where TParent : class {
        protected readonly TParent _parent;

        protected ScriptSymbolConfigObjectRelatedObject(TParent parent) {
            _parent = parent;
        }

        internal TParent Parent {
            get { return _parent; }
        }

        internal abstract ScriptSymbolConfigObject SymbolConfig {
            get;
        }
    }

    /// <summary>
    /// Equality and hashing both depend only on BaseObject, so equal wrappers always share a hash
    /// code.
    /// </summary>
    internal abstract class ScriptSymbolConfigObjectBaseObject : IEquatable<ScriptSymbolConfigObjectBaseObject> {
        internal readonly IScriptObject BaseObject;

        protected ScriptSymbolConfigObjectBaseObject(IScriptObject baseObject) {
            BaseObject = baseObject;
        }

        public override int GetHashCode() {
            return BaseObject.GetHashCode();
        }

        public override bool Equals(object obj) {
            return Equals(obj as ScriptSymbolConfigObjectBaseObject);
        }

        public bool Equals(ScriptSymbolConfigObjectBaseObject other) {
            if (other == null) {
                return false;
            }

            // Two wrappers of different subclasses around the same script object count as unequal.
            return GetType().Equals(other.GetType())
                && BaseObject.Equals(other.BaseObject);
        }
    }

    internal abstract class ScriptSymbolConfigObjectBaseGeneric<T> : ScriptSymbolConfigObjectBaseObject where T : class, ISymbolConfigObject {
        protected ScriptSymbolConfigObjectBaseGeneric(IScriptObject baseObject) : base(baseObject) { }

        protected IMetaObjectStub GetMetaObjectStub() {
            return APEnvironment.ObjectMgr.GetMetaObjectStub(BaseObject.handle, BaseObject.guid);
        }

        /// <summary>
        /// The cast throws if the stored object is not a T.
        /// </summary>
        internal T GetReadable() {
            return (T)APEnvironment.ObjectMgr.GetObjectToRead(BaseObject.handle, BaseObject.guid).Object;
        }

        protected Modifyable GetModifyable() {
            return new Modifyable(APEnvironment.ObjectMgr.GetObjectToModify(BaseObject.handle, BaseObject.guid));
        }

        /// <summary>
        /// The commit happens only after the action returns; an exception skips it and leaves the
        /// handing back to Dispose.
        /// </summary>
        internal void PerformWithWriteableCopy(Action<T> action) {
            using (Modifyable modifyable = GetModifyable()) {
                action(modifyable.SymbolConfigObject);
                modifyable.Commit();
            }
        }

        /// <summary>
        /// Holds one object opened for modification; the typed SymbolConfigObject is the copy that
        /// edits go to.
        /// </summary>
        protected struct Modifyable : IDisposable {
            private IMetaObject _metaObject;
            internal readonly T SymbolConfigObject;

            internal Modifyable(IMetaObject meta) {
                _metaObject = meta;
                SymbolConfigObject = (T)meta.Object;
            }

            /// <summary>
            /// Hands the object back with false as the second argument; Commit does the same with
            /// true. Clearing the field keeps one instance from handing it back twice.
            /// </summary>
            public void Dispose() {
                if (_metaObject != null) {
                    APEnvironment.ObjectMgr.SetObject(_metaObject, false, this);
                    _metaObject = null;
                }
            }

            internal void Commit() {
                if (_metaObject != null) {
                    APEnvironment.ObjectMgr.SetObject(_metaObject, true, this);
                    _metaObject = null;
                }
            }
        }
    }
}
