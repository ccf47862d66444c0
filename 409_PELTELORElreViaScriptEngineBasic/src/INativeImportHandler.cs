namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    using System;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// This interface describes the callback interface which is passed to
    /// pou.import(), pou.getminiobjectenum() etc.
    /// </summary>
    [ReleasedInterface]
    public interface INativeImportHandler
    {
        /// <summary>
        /// Decides how an imported object whose name clashes with an existing object is resolved;
        /// newguid is the identity of the incoming object.
        /// </summary>
        NativeImportResolve conflict(string name, IExtendedObject<IScriptObject> existingObject, Guid newguid);

        /// <summary>
        /// Reports each pasted object during import; exception carries the failure for that object,
        /// if any.
        /// </summary>
        void progress(string name, IExtendedObject<IScriptObject> pastedObject, Exception exception);


        /// <summary>
        /// Receives the names of objects that were skipped during import.
        /// </summary>
        void skipped(IList<object> name);
    }
}
