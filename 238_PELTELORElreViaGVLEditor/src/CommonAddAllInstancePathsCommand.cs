/*
 * Base for commands that add generated declarations to a GVL. ExecuteBatch starts from the focused
 * editor's object and finds its owning application. It then gets an up-to-date compile context
 * (building if needed), the precompile context and the GVL's signature. With these it asks the
 * subclass, through CollectVariableDeclarations, for declarations, declares them in the GVL and
 * stores the object back. Subclasses supply the category, texts, batch keywords, the declaration
 * list and the rule for which editors qualify.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.GVLEditor
{
    public abstract class CommonAddAllInstancePathsCommand : IStandardCommand
    {
        #region IStandardCommand Members

        public abstract Guid Category { get; }

        public abstract string Name { get; }

        public abstract string Description { get; }

        public string ToolTipText { get { return Description; } }

        public Icon SmallIcon { get { return null; } }

        /// <summary>
        /// Same as SmallIcon, which is null, so the command has no icons.
        /// </summary>
        public Icon LargeIcon { get { return SmallIcon; } }

        public abstract string[] BatchCommand { get; }

        /// <summary>
        /// Requires a focused GVL editor that the subclass accepts in IsValidEditor; IsVisible
        /// applies the same test for both menus and context menus.
        /// </summary>
        public bool Enabled
        {
            get
            {
                GVLEditor editor = Common.FocusedGVLEditor;
                if (editor == null) {return false;}

                return IsValidEditor(editor);
            }
        }

        public bool IsVisible(bool bContextMenu) { return Enabled; }

        public virtual string[] CreateBatchArguments()
        {
            return Array.Empty<string>();
        }

        public void AddedToUI() { }

        public void RemovedFromUI() { }

        public void ExecuteBatch(string[] arguments)
        {
            GVLEditor editor;
            int iProjectHandle;
            Guid gdObject;
            if (!ValidateBatchArgumentsAndDetermineObjectToModify(arguments, out editor, out iProjectHandle, out gdObject)) {return;}

            IMetaObjectStub mo = APEnvironment.ObjectManagerUtiltities.FindOwningObject(
                iProjectHandle,
                gdObject,
                typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject));

            // Stops silently when the object has no owning application or that application's guid
            // is empty; no message is shown in either case.
            if (mo == null){return;}

            Guid gdApp = mo.ObjectGuid;
            if (gdApp == Guid.Empty) { return; }

            ICompileContext comcon = Common.TryGetUpToDateContextWithQuery(gdApp);
            if (comcon == null) { return; }

            IPreCompileContext precom = APEnvironment.LanguageModelMgr.GetPrecompileContext(gdApp);
            if (precom == null) { return; }

            ISignature signGvl = precom.GetSignature(gdObject);
            if (signGvl == null) { return; }

            List<IVarDeclaration> list = CollectVariableDeclarations(comcon, precom, signGvl);
            // A null or empty list ends the command without ever taking the object for
            // modification.
            if (list == null || list.Count == 0) {return;}

            bool bFinish = false;

            // get the meta object to modify AFTER data collection, since the data collection may take a while
            IMetaObject metaObject
                = editor == null
                ? GetGVLObjectToModify(iProjectHandle, gdObject)
                : Common.GetGVLObjectEditedToModify(editor);

            // A null here means the object could not be taken for modification.
            // GetGVLObjectToModify is used only when an override of the validation returns true
            // without an editor, since the default validation never does.
            if (metaObject == null) {return;}

            try
            {
                // Declarations are made only if the GVL's interface is an IVarDeclObject2;
                // otherwise bFinish stays false.
                IVarDeclObject2 vdo = ((IGVLObject)(metaObject.Object)).Interface as IVarDeclObject2;
                if (vdo != null)
                {
                    foreach (IVarDeclaration item in list)
                    {
                        vdo.Declare(item);                        
                    }
                    bFinish = true;                
                }
            }
            finally
            {
                // Runs even if Declare throws, so the object taken for modification is always
                // handed back. It passes bFinish, which is false unless every declaration was
                // made.
                APEnvironment.ObjectMgr.SetObject(metaObject, bFinish, editor);
            }

            if (bFinish)
            {
                if (editor != null)
                {
                    // Reloads an open editor after a completed change.
                    editor.Reload();
                }
            }
        }

        #endregion

        private static IMetaObject GetGVLObjectToModify(int iProjectHandle, Guid gdObject)
        {
            try
            {
                return APEnvironment.ObjectMgr.GetObjectToModify(iProjectHandle, gdObject);
            }
            catch
            {
                return null;
            }
        }

        public abstract List<IVarDeclaration> CollectVariableDeclarations(ICompileContext comcon, IPreCompileContext precom, ISignature signGvl);

        protected abstract bool IsValidEditor(GVLEditor editor);

        #region Batch command parsing/validation

        /// <summary>
        /// Default rule: there must be exactly zero arguments, or an exception is thrown. The
        /// target is the focused GVL editor; without one the method returns false with handle -1
        /// and an empty guid.
        /// </summary>
        protected virtual bool ValidateBatchArgumentsAndDetermineObjectToModify(
            string[] arguments,
            out GVLEditor editor,
            out int iProjectHandle,
            out Guid gdObject)
        {
            iProjectHandle = -1;
            gdObject = Guid.Empty;

            if (arguments == null) { throw new ArgumentNullException("arguments"); }
            if (arguments.Length != 0) { throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0); }

            editor = Common.FocusedGVLEditor;

            if (editor == null) { return false; }

            iProjectHandle = editor.ProjectHandle;
            gdObject = editor.ObjectGuid;
            return true;
        }

        #endregion
    }
}
