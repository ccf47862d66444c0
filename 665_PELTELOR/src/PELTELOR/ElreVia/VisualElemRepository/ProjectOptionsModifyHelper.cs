/*
 * Opens the primary project's workspace object for modification on construction and, on disposal,
 * can write the current option storage into it as bytes before returning it to the object manager.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.WorkspaceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    internal class ProjectOptionsModifyHelper : IDisposable
    {
        private bool disposedValue;

        private readonly IMetaObject _mo;

        internal static IMetaObject GetOptionsObjectToModify()
        {
            return APEnvironment.ObjectMgr.GetObjectToModify(APEnvironment.Engine.Projects.PrimaryProject.Handle, Guids.WorkspaceObject);
        }

        internal bool SaveOnDispose { get; set; } = true;

        internal ProjectOptionsModifyHelper()
        {
            // The object is fetched once here, and Dispose later works on this same instance.
            this._mo = GetOptionsObjectToModify();
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    if (this.SaveOnDispose)
                    {
                        // Options are serialized at disposal time, so changes made after
                        // construction are included.
                        ChunkedMemoryStream chunkedMemoryStream = new ChunkedMemoryStream();
                        APEnvironment.OptionStorage.Save(OptionRoot.None, chunkedMemoryStream);
                        ((IWorkspaceObject)this._mo.Object).OptionData = chunkedMemoryStream.ToArray();
                    }
                    // This runs even when SaveOnDispose is false and passes that flag on, while
                    // OptionData keeps its previous bytes.
                    APEnvironment.ObjectMgr.SetObject(this._mo, this.SaveOnDispose, null);
                }
                // The flag is set outside the disposing check, so any later Dispose call does
                // nothing.
                this.disposedValue = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
