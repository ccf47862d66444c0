namespace PELTELOR.ElreVia.ScriptDriverVisualization.VisualObject
{
    using System;

    using PELTELOR.ElreVia.Core.Objects;

    /// <summary>
    /// Helper class to make a <see cref="IMetaObject"/> modifyable.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal sealed class Modifyable<T> : IDisposable
    {
        #region Fields

        /// <summary>
        /// Indicates whether the object was held before or a new lock is created.
        /// </summary>
        private bool _bBeginModify;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Modifyable&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="meta">The <see cref="IMetaObject"/> to be made modifyable. Cannot be null.</param>
        internal Modifyable(IMetaObject meta)
        {
            MetaObject = meta;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Indicates whether an object was held before this instance tries to get it or a new lock is created while calling <see cref="IObject"/>. Read/write.
        /// </summary>
        internal bool BeginModify
        {
            get { return _bBeginModify; }
            set { _bBeginModify = value; }
        }

        /// <summary>
        /// Gets or sets the meta object this instance holds. Read/write.
        /// </summary>
        /// <value>
        /// The meta object.
        /// </value>
        private IMetaObject MetaObject { get; set; }

        /// <summary>
        /// Gets the object of the type declared within <see cref="Modifyable&lt;T&gt;"/> from this <see cref="IMetaObject"/>. Read-only.
        /// </summary>
        /// <value>
        /// The object.
        /// </value>
        public T Object
        {
            get { return (T)MetaObject.Object; }
        }

        #endregion
        #region IDisposable implementation

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // When the object was already held by an outer holder, neither Dispose nor Commit
            // releases it; the outer owner does.
            if (BeginModify)
            {
                return;
            }
            if (MetaObject != null)
            {
                // Release without saving; after Commit MetaObject is null, so a Dispose following
                // Commit does nothing.
                APEnvironment.ObjectMgr.SetObject(MetaObject, false, null);
                MetaObject = null;
            }
        }

        #endregion

        public void Commit()
        {
            if (BeginModify)
            {
                return;
            }
            if (MetaObject != null)
            {
                // Save and release; clearing MetaObject makes a second Commit or Dispose a no-op.
                APEnvironment.ObjectMgr.SetObject(MetaObject, true, null);
                MetaObject = null;
            }
        }
    }
}
