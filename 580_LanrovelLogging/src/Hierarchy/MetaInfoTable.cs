using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Lanrovel.Logging.Contracts;

namespace Lanrovel.Logging.Hierarchy
{
    /// <summary>
    /// MetaInfoTable is a table for managing MetaInfo
    /// </summary>
    public class MetaInfoTable : IMetaInfoTable
    {
        /// <summary>
        /// Keys are held weakly, so an entry disappears once its object is collected and the table
        /// never keeps an object alive.
        /// </summary>
        private readonly ConditionalWeakTable<object, MetaInfo> handles;

        /// <summary>
        /// Initializes a new instance of the <see cref="MetaInfoTable"/> class.
        /// </summary>
        public MetaInfoTable()
        {
            this.handles = new ConditionalWeakTable<object, MetaInfo>();
        }

        /// <summary>
        /// Decorate the source object with the specified key/value pair
        /// </summary>
        /// <param name="obj">The source object</param>
        /// <param name="key">The key</param>
        /// <param name="value">The value</param>
        public void Decorate(object obj, string key, string value)
        {
            if (obj == null || string.IsNullOrEmpty(key))
            {
                return;
            }

            // GetOrCreateValue attaches an empty MetaInfo to an object seen for the first time; a
            // later call with the same key overwrites the earlier value.
            this.handles.GetOrCreateValue(obj).Properties[key] = value;
        }

        /// <summary>
        /// Get the MetaInfo chain
        /// </summary>
        /// <param name="kid">The end of the chain</param>
        /// <returns>A MetaInfo chain</returns>
        public IEnumerable<IMetaInfo> GetChain(object kid)
        {
            while (kid != null)
            {
                // The walk stops at the first object with no entry, so an unregistered parent ends
                // the chain even when its own parent is known.
                if (this.handles.TryGetValue(kid, out MetaInfo handle))
                {
                    yield return handle;
                    // Holding the parent as an object reference here can keep it alive only while
                    // the child's entry lives.
                    kid = handle.WeakParent;
                }
                else
                {
                    yield break;
                }

                handle = null;
            }
        }

        /// <summary>
        /// Register kid-parent relation
        /// </summary>
        /// <param name="kid">The child</param>
        /// <param name="parent">The parent</param>
        public void Register(object kid, object parent)
        {
            if (kid == null || parent == null)
            {
                return;
            }

            MetaInfo kidInfo = this.handles.GetOrCreateValue(kid);
            // Both ends receive the default _ID, _TYPE and _TITLE, so any object reached by
            // GetChain carries them, and they overwrite same-named keys set earlier.
            this.AppendDefaultSettings(kid, kidInfo);

            MetaInfo parentInfo = this.handles.GetOrCreateValue(parent);
            this.AppendDefaultSettings(parent, parentInfo);

            // Registering the same child again replaces its parent, so each object has at most one
            // parent.
            kidInfo.WeakParent = parent;
        }

        /// <summary>
        /// Register an object as the root context
        /// </summary>
        /// <param name="source">The root object</param>
        public void Register(object source)
        {
            // Create generic root object
            MetaInfo info = this.handles.GetOrCreateValue(source);
            this.AppendDefaultSettings(source, info);
        }

        private void AppendDefaultSettings(object obj, MetaInfo info)
        {
            if (obj == null || info == null)
            {
                return;
            }

            // The hash code is not unique, so two objects can share an _ID; for example, hash 42
            // on type A.B gives the _TITLE "A.B@42".
            var id = obj.GetHashCode().ToString();
            var type = obj.GetType().FullName;
            info.Properties["_ID"] = id;
            info.Properties["_TYPE"] = type;
            info.Properties["_TITLE"] = type + "@" + id;
        }
    }
}
