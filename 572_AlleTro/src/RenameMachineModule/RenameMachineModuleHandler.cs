using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.GVLObject;
using System.Windows.Forms;
using PELTELOR.ElreVia.Devicecontrol;
using PELTELOR.ElreVia.Core;
using AlleTro.Visu_Adaption;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.VisualElem;


namespace AlleTro.RenameMachineModule
{
    /// <summary>
    /// Sucht und verändert alle Instanzen einer Maschinenbaugruppe in der Anwendung.
    /// </summary>
    static class RenameMachineModuleHandler
    {
        /// <summary>
        /// Main method for rename machine modules
        /// </summary>
        /// <param name="machineModule"></param>
        /// <param name="stOldName">The base name of the machine module</param>
        /// <param name="stNewName">The new base name of the machine modul</param>
        internal static void Rename(ISVNode machineModule, string stOldName, string stNewName)
        {
            if (machineModule == null)
            {
                throw new ArgumentNullException("machineModule == null");
            }
            // Template objects are updated only when the name actually changes; the sub-object,
            // list and function block renames still run when the names are equal.
            if (!stOldName.Equals(stNewName))
            {
                AlleTroHelper.UpdateTemplateObjects(stOldName, stNewName, machineModule.ProjectHandle, true);
            }
            // Sub-objects are renamed before the application is looked up again, so later steps
            // see the new names.
            RenameAllSubObjects(machineModule, stOldName, stNewName);
            // CFC in MMT automatisch umbenennen
            IMetaObjectStub app = AlleTroHelper.GetApplication(machineModule.ProjectHandle, machineModule.ObjectGuid);
            AlleTroHelper.RenameGlobalVariableLists(app, stOldName, stNewName);
            
            IPOUObject mmtModify = null;
            try
            {
                // The MMT POU is opened for modification; the finally block writes it back even if
                // renaming the function block throws, so the object is not left checked out.
                mmtModify = AlleTroHelper.GetMMTObjectToModify(app);
                IImplementation impl = mmtModify.Implementation;
                ICFCImplementationObject cfcImpl = impl as ICFCImplementationObject;
                RenameMMTFunctionBlock(cfcImpl, stOldName, stNewName);
            }
            finally
            {
                if (mmtModify != null && mmtModify.MetaObject.IsToModify)
                {
                    APEnvironment.ObjectMgr.SetObject(mmtModify.MetaObject, true, null);
                }
            }

            // visu anpassen - mittels Klasse 'VisuHandler'
            IMetaObjectStub appDevice = AlleTroHelper.GetApplication(machineModule.ProjectHandle, machineModule.ObjectGuid);
#if ALLETRO_VISU // the visual object (IVisualObject, 164) and the element model it holds are in no built project yet
            IVisualObject mainVisu = AlleTroHelper.GetMainVisu(appDevice).Object as IVisualObject;
#endif
            List<VisualFrameReference> lstMMTVisuEntardGruppenRahmen = AlleTroHelper.GetVisualizations(AlleTroHelper.GetMMTObject(appDevice), appDevice);
#if ALLETRO_VISU // the visual object (IVisualObject, 164) and the element model it holds are in no built project yet
            VisuHandler.AddElementToVisu(mainVisu, lstMMTVisuEntardGruppenRahmen);
#endif
            
            AlleTroHelper.CreateACDSlave(appDevice);
        }

        /// <summary>
        /// Alle untergeordneten Objekte umbenennen
        /// </summary>
        /// <param name="currentObject"></param>
        /// <param name="stOldName">Basisname der Maschinenbaugruppe (z.B. DemoMM1)</param>
        /// <param name="stNewName">Neuer Basisname</param>
        private static void RenameAllSubObjects(ISVNode currentObject, string stOldName, string stNewName)
        {
            if (currentObject == null)
                throw new ArgumentNullException("currentObject == null");

            // Any object whose name contains the old base name anywhere is renamed, and every
            // occurrence is replaced, so with old name DemoMM1 the object MM_DemoMM1_DemoMM1 gets
            // both parts changed.
            if (currentObject.Name.Contains(stOldName))
            {
                try
                {
                    string stObjectName = currentObject.Name;
                    stObjectName = stObjectName.Replace(stOldName, stNewName);

                   AlleTroHelper.GetObjectManager2().RenameObject(currentObject.ProjectHandle, currentObject.ObjectGuid, stObjectName);
                }
                catch (Exception err)
                {
                    throw err;
                }
            }

            // Rekursiv alle Kindobjekte 
            foreach (ISVNode SubObject in currentObject.Children)
                RenameAllSubObjects(SubObject, stOldName, stNewName);
        }

        /// <summary>
        /// Gibt die Namen der Maschinenbaugruppen, die umbenannt werden sollen, und deren neue Einträge zurück 
        /// </summary>
        /// <param name="arguments"></param>
        /// <param name="stMMName">Name der Maschinenbaugruppe</param>
        /// <param name="stOldName"></param>
        /// <param name="stNewName"></param>
        internal static void ParseArguments(string[] arguments, string stMMName, out string stOldName, out string stNewName)
        {
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments == null");
            }
            // Only the first argument is used as the new name; an empty array throws an index
            // exception.
            stNewName = arguments[0];
            // Every occurrence of the prefix is removed, not just a leading one.
            stOldName = stMMName.Replace(RefactoringConstants.MM_PREFIX, string.Empty);
        }
        /// <summary>
        /// Die FunctionBlocks der MMT umbenennen
        /// </summary>
        /// <param name="cfcImpl"></param>
        /// <param name="stOldBaseName"></param>
        /// <param name="stBaseNewName"></param>
        internal static void RenameMMTFunctionBlock(ICFCImplementationObject cfcImpl, string stOldBaseName, string stBaseNewName)
        {
            if (cfcImpl == null)
            {
                throw new ArgumentNullException("cfc == null");
            }
            foreach (var current in cfcImpl.Items)
            {
                if (current is ICFCElement)
                {
                    ICFCElement el = current as ICFCElement;
                    KindOfCall ep = el.KindOfCall;
                    if (ep == KindOfCall.Call)
                    {
                        // The instance name text sits right after the input and output pin texts,
                        // so its index is the pin count; with 2 inputs and 3 outputs it is
                        // Texts[5].
                        int num = el.Inputs.Count + el.Outputs.Count;
                        ICFCItem iCFCItem = el.Texts[num + 1];
                        ICFCText tx2 = el.Texts[num] as ICFCText;
                        string st = RefactoringConstants.MFB_PREFIX + stOldBaseName;
                        // Only an exact match of prefix plus old base name is renamed; instance
                        // names that merely contain the old name stay unchanged.
                        if (tx2.Text == st)
                        {
                            tx2.Text = tx2.Text.Replace(stOldBaseName, stBaseNewName);
                            el.Texts[num] = tx2;
                        }
                    }
                }
            }
        }
    }
}
