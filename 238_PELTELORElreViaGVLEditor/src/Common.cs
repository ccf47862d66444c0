/*
 * Helpers shared by the GVL editor commands: finding the focused GVL editor, classifying the
 * object it edits, fetching that object for modification, and obtaining an up-to-date compile
 * context. TryGetUpToDateContextWithQuery builds on TryGetUpToDateContext. When no such context
 * exists, it triggers a build of the application and, if that still yields none, informs the user.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.Utilities;
using System;

namespace PELTELOR.ElreVia.GVLEditor
{
    public static class Common
    {
        public static GVLEditor FocusedGVLEditor
        { get { return UIHelper.GetFirstFocusedUiElement<GVLEditor>(); } }

        /// <summary>
        /// True only when the edited object exists and its stub type implements
        /// IPersistentGVLObject. The existence check comes first so that no stub is requested for a
        /// missing object.
        /// </summary>
        public static bool IsPersistentObjectEditor(GVLEditor editor)
        {
            if (APEnvironment.ObjectMgr.ExistsObject(editor.ProjectHandle, editor.ObjectGuid))
            {
                IMetaObjectStub stubGVL = APEnvironment.ObjectMgr.GetMetaObjectStub(editor.ProjectHandle, editor.ObjectGuid);

                if (stubGVL != null &&
                    typeof(IPersistentGVLObject).IsAssignableFrom(stubGVL.ObjectType))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// False when no GVL editor has focus, no object can be read, or the object is not an
        /// IPersistentGVLObject2. Otherwise it returns the object's own ExtendedPersistent answer.
        /// </summary>
        public static bool ExtendedPersistent
        {
            get
            {
                GVLEditor editor = FocusedGVLEditor;

                if (editor == null) {return false;}

                IMetaObject mo = editor.GetObjectToRead();

                if (mo == null) {return false;}

                if (mo.Object is IPersistentGVLObject2)
                {
                    if ((mo.Object as IPersistentGVLObject2).ExtendedPersistent())
                        return true;
                    else
                        return false;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns the editor's object for modification only if the stub type is an IGVLObject. Any
        /// exception, from the lookup or from taking the object, yields null.
        /// </summary>
        public static IMetaObject GetGVLObjectEditedToModify(GVLEditor editor)
        {
            try
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(editor.ProjectHandle, editor.ObjectGuid);
                if (stub != null && typeof (IGVLObject).IsAssignableFrom(stub.ObjectType))
                    return editor.GetObjectToModify();
                    
                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// A context that exists but is not up to date is treated the same as no context, and null
        /// is returned.
        /// </summary>
        public static ICompileContext TryGetUpToDateContext(Guid guidApplication)
        {
            ICompileContext comcon = APEnvironment.LanguageModelMgr.GetCompileContext(guidApplication);
            if (comcon == null || !APEnvironment.LMServiceProvider.CompileService.IsUpToDate(guidApplication))
                return null;

            return comcon;
        }

        public static ICompileContext TryGetUpToDateContextWithQuery(Guid guidApplication)
        {
            ICompileContext comcon = TryGetUpToDateContext(guidApplication);
            if (comcon == null)
            {
                try
                {
                    // Builds the application by running the "project buildactiveapp" batch command
                    // with --applicationGuid set to this application, then checks the context
                    // again.
                    var cmd = APEnvironment.Engine.CommandManager.GetBatchCommand(new string[] { "project", "buildactiveapp" });
                    cmd.ExecuteBatch(new string[] { string.Format("--applicationGuid={0}", guidApplication) });

                    comcon = TryGetUpToDateContext(guidApplication);
                }
                catch
                {
                    comcon = null;

                    // don't care - we just considered the context as not existing
                }

                // Reached when the build threw or still left no up-to-date context. The user gets
                // an information message and the caller gets null.
                if (comcon == null)
                {
                    var stQuery = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Query_ProjectNeedsToBeCompiled");
                    APEnvironment.MessageService.Information(
                        stQuery,
                        "Query_ProjectNeedsToBeCompiled");
                }
            }
            return comcon;
        }
    }
}
