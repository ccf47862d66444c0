/*
 * Holds one object opened for modification and finishes it once. Commit passes it to SetObject
 * with true, while Dispose without an earlier Commit passes it with false; both do so only when
 * IsToModify is set, and both clear the reference. Callers make their changes and then call Commit
 * inside a using block.
 */
namespace PELTELOR.ElreVia.ScriptDriverTraceObject.Utilities
{
    using System;
    using PELTELOR.ElreVia.Core.Objects;

    internal sealed class Modifyable<T> : IDisposable
        where T : class, IObject
    {
        private IMetaObject _mo;

        internal Modifyable(int projectHandle, Guid objectGuid)
        {
            _mo = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, objectGuid);
        }

        internal Modifyable(ScriptTraceObject scriptTraceObject)
        {
            _mo = APEnvironment.ObjectMgr.GetObjectToModify(scriptTraceObject.projectHandle, scriptTraceObject.objectGuid);
        }

        internal T Object => _mo.Object as T;

        internal void Commit()
        {
            if (_mo == null)
            {
                // A second Commit throws, while a second Dispose does nothing.
                throw new InvalidOperationException("object already committed or disposed");
            }

            if (_mo.IsToModify)
            {
                APEnvironment.ObjectMgr.SetObject(_mo, true, null);
            }

            _mo = null;
        }

        public void Dispose()
        {
            if (_mo != null && _mo.IsToModify)
            {
                APEnvironment.ObjectMgr.SetObject(_mo, false, null);
            }

            _mo = null;
        }
    }
}
