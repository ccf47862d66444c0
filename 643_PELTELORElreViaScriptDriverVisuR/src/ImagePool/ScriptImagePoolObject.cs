/*
 * Wraps one image pool object of a project for scripting, exposing its item collection and three
 * pool settings kept in an optional image pool property on the object's meta object. Each read
 * fetches the object from the object manager by project handle and GUID. Each change goes through
 * a Modifyable that is either committed or released. Reading a setting while the property is
 * absent returns a default; writing one first adds the property in its own commit, then applies
 * the change in a second one.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using System;

namespace PELTELOR.ElreVia.ScriptDriverVisuRelated.ImagePool
{
    /// <summary>
    /// Script wrapper object for <see cref="IImagePoolObject"/>.
    /// </summary>
    internal class ScriptImagePoolObject : IScriptImagePoolObject
    {
        /// <summary>
        /// Script object that identifies the pool by project handle and GUID; no pool data is
        /// cached here.
        /// </summary>
        private IScriptObject _baseObject;
        /// <summary>
        /// Created once in the constructor, so images returns the same collection wrapper every
        /// time.
        /// </summary>
        private ScriptImagePoolItems _images;

        internal ScriptImagePoolObject(IScriptObject baseObject)
        {
            _baseObject = baseObject;
            _images = new ScriptImagePoolItems(this);
        }

        internal IScriptImagePoolItem Wrap(IImagePoolItem2 item)
        {
            // A new wrapper is made on each call, so two lookups of one item give distinct wrapper
            // objects.
            return new ScriptImagePoolItem(this, item);
        }

        public bool is_imagepool => true;

        public IScriptImagePoolItems images => _images;

        public bool download_only_used_images
        {
            get
            {
                // False while the pool has no image pool property.
                return this.PropVal(prop => prop.DownloadOnlyUsedImages, false);
            }
            set
            {
                this.ModifyPropery(prop => prop.DownloadOnlyUsedImages = value);
            }
        }

        public bool imagepool_is_internal
        {
            get
            {
                return this.PropVal(prop => prop.Internal, false);
            }
            set
            {
                this.ModifyPropery(prop => prop.Internal = value);
            }
        }

        public string symboltextlist
        {
            get
            {
                // Null while the property is missing.
                return this.PropVal(prop => prop.SymbolTextList, default(string));
            }
            set
            {
                this.ModifyPropery(prop => prop.SymbolTextList = value);
            }
        }

        internal IImagePoolObject3 GetReadable()
        {
            // Read access cast to IImagePoolObject3; an object of another type throws
            // InvalidCastException.
            return (IImagePoolObject3)APEnvironment.ObjectMgr.GetObjectToRead(_baseObject.handle, _baseObject.guid).Object;
        }

        internal Modifyable GetModifyable()
        {
            // The caller owns the returned Modifyable and must Commit or Dispose it to hand the
            // object back to the object manager.
            return new Modifyable(APEnvironment.ObjectMgr.GetObjectToModify(_baseObject.handle, _baseObject.guid));
        }

        internal int ProjectHandle
        {
            get
            {
                return _baseObject.handle;
            }
        }

        internal Guid ObjectGuid
        {
            get
            {
                return _baseObject.guid;
            }
        }

        private IImagePoolObjectProperty3 PropertyIf
        {
            get
            {
                // Null when the meta object has no property under Guids.ImagePoolObjectProperty;
                // otherwise cast to the third property interface.
                var propertyResult = this.GetReadable().MetaObject.GetProperty(Guids.ImagePoolObjectProperty);
                if (propertyResult == null)
                {
                    return null;
                }
                return (IImagePoolObjectProperty3)propertyResult;
            }
        }

        private T PropVal<T>(Func<IImagePoolObjectProperty3, T> func, T defaultValue)
        {
            var property = this.PropertyIf;
            if (property != null)
            {
                return func(property);
            }
            return defaultValue;
        }

        private void ModifyPropery(Action<IImagePoolObjectProperty3> action)
        {
            // When the property is missing, a fresh one is added and committed first, so the
            // second modification below can find it by its GUID.
            if (this.PropertyIf == null)
            {
                using (var modifyable = this.GetModifyable())
                {
                    modifyable.ImagePool.MetaObject.AddProperty(APEnvironment.CreateImagePoolObjectProperty());
                    modifyable.Commit();
                }
            }
            using (var modifyable = this.GetModifyable())
            {
                var property = modifyable.ImagePool.MetaObject.GetProperty(Guids.ImagePoolObjectProperty);
                action((IImagePoolObjectProperty3)property);
                modifyable.Commit();
            }
        }

        internal struct Modifyable : IDisposable
        {
            /// <summary>
            /// Cleared by whichever of Commit or Dispose runs first on this instance, so that
            /// instance hands the object back only once.
            /// </summary>
            private IMetaObject _metaObject;

            internal readonly IImagePoolObject3 ImagePool;

            internal Modifyable(IMetaObject meta)
            {
                _metaObject = meta;
                this.ImagePool = (IImagePoolObject3)meta.Object;
            }

            public void Dispose()
            {
                if (_metaObject != null)
                {
                    // Hands the object back with false, the counterpart to the true that Commit
                    // passes.
                    APEnvironment.ObjectMgr.SetObject(_metaObject, false, null);
                    _metaObject = null;
                }
            }

            internal void Commit()
            {
                if (_metaObject != null)
                {
                    APEnvironment.ObjectMgr.SetObject(_metaObject, true, null);
                    _metaObject = null;
                }
            }
        }
    }
}
