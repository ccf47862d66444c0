using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.Core.Gateway;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Device;
using PELTELOR.ElreVia.Devicecontrol;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.ExportEditor;
using PELTELOR.ElreVia.FlowControlEditor;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.ImportEditor;
using PELTELOR.ElreVia.ImportFormat;
using PELTELOR.ElreVia.LanguageModelObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.MethodObject;
using _3S.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.OnlineProperties;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PLCOpen.Xml;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IFileVersion = PELTELOR.ElreVia.Core.Objects.IFileVersion;
using ISVNode = PELTELOR.ElreVia.Core.Objects.ISVNode;
using MessageBox = System.Windows.Forms.MessageBox;

namespace AlleTro.Scripting
{
    public class ScriptMachineModuleProject
    {
        IScriptProject _scriptProject;
        public ScriptMachineModuleProject(IScriptProject scriptProject)
        {
            _scriptProject = scriptProject;
        }

        /// <summary>
        /// Return all projects of machine modules template libraray project
        /// </summary>
        /// <returns></returns>
        public IEnumerable<IExtendedObject<IScriptProject>> get_machine_module_library_list()
        {
            // Only library projects that are already loaded in the engine are examined; a library
            // that is not open yields nothing.
            foreach (IProject project in APEnvironment.Engine.Projects.Projects)
            {
                if (project.Library && AlleTroHelper.IsMMTemplateObjectFromLib(project.Handle))
                {
                    IExtendedObject<IScriptProject> ExtProject = APEnvironment.ScriptDriverProjects.CreateScriptProject(project.Handle);
                    yield return ExtProject;
                }
            }
        }

        /// <summary>
        /// An enumeration of script objects of machine modules
        /// </summary>
        /// <returns>
        /// Returns an enumeration of script objects of the machine module folders
        ///  of the project.
        /// </returns>
        public IEnumerable<IExtendedObject<IScriptObject>> get_machineModule_list()
        {
            // all object in the sourse code project
            Guid[] guidObjects = APEnvironment.ObjectMgr.GetAllObjects(((IScriptTreeObject)_scriptProject).handle);
            // The scan covers every object of the project, not only root objects, so a prefixed
            // folder nested anywhere is returned as well.
            foreach (Guid guid in guidObjects)
            {
                IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub((((IScriptTreeObject)_scriptProject).handle), guid);
                // Both tests must hold: the name must begin with the prefix and the object type
                // must be a folder type. The prefix match is case-sensitive and ordinal per
                // culture rules of StartsWith.
                if (mo.Name.StartsWith(RefactoringConstants.MM_PREFIX) && typeof(IFolderObject).IsAssignableFrom(mo.ObjectType))
                {
                    IExtendedObject<IScriptObject> ext = APEnvironment.ScriptDriverProjects.CreateScriptObject(_scriptProject.Extender, guid);
                    string stTest = ext.BaseObject.name;
                    yield return ext;
                }
            }
        }

        /// <summary>
        /// An enumeration of script objects of machine modules templates.
        /// </summary>
        /// <param name="stLibName">The name of the library.</param>
        /// <param name="stVersion">The version of the library.</param>
        /// <returns>
        /// An enumeration of script objects.
        /// </returns>
        public IEnumerable<IExtendedObject<IScriptObject>> get_machineModule_template_list(string stLibName, string stVersion)
        {
            bool bClosed = false;
            // bClosed is filled by the lookup but never read here, so any library project the
            // lookup opens is left open while the enumeration runs.
            int nHandle = ScriptMachineModuleObject.GetLibraryProjectHandle(stLibName, stVersion, out bClosed);
            Guid[] guidObjects = APEnvironment.ObjectMgr.GetAllObjects(nHandle);
            // Only top-level folders whose name starts with the machine module prefix count as
            // templates; other objects and non-folder objects with the same prefix are skipped.
            foreach (Guid guid in guidObjects)
            {
                IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(nHandle, guid);
                if (mo.Name.StartsWith(RefactoringConstants.MM_PREFIX) && typeof(IFolderObject).IsAssignableFrom(mo.ObjectType))
                {
                    // A new script project wrapper is created for every matching folder, not once
                    // per library, so each yielded object carries its own wrapper.
                    IExtendedObject<IScriptProject> scriptProject = APEnvironment.ScriptDriverProjects.CreateScriptProject(nHandle);
                    IExtendedObject<IScriptObject> extScript = APEnvironment.ScriptDriverProjects.CreateScriptObject(scriptProject, guid);
                    yield return extScript;
                }
            }
        }
        
        /// <summary>
        /// Return the names of all machine modules of the project.
        /// </summary>
        /// <returns>
        /// The machine module names.
        /// </returns>
        public IEnumerable<string> get_machine_module_root_list_names()
        {
            // Because the listing is lazy, the project is scanned again on every enumeration of
            // this sequence.
            foreach (IExtendedObject<IScriptObject> machineModule in this.get_machineModule_list())
            {
                yield return machineModule.BaseObject.name;
            }
        }
        /// <summary>
        /// Return all machine modules instances.
        /// </summary>
        /// <param name="stLibName">The library name of the template</param>
        /// <param name="stVersion">The version of the template.</param>
        /// <returns>
        /// The machine modules inastance names.
        /// </returns>
        public IEnumerable<string> get_machine_module_root_list_names(string stLibName, string stVersion)
        {
            foreach (IExtendedObject<IScriptObject> machineModule in this.get_machineModule_template_list(stLibName, stVersion))
            {
                yield return machineModule.BaseObject.name;
            }
        }
        /// <summary>
        /// Gets the machine module templates in the hard drive.
        /// </summary>
        /// <returns>Return all machine modules templates.</returns>
        public IEnumerable<string> get_machine_module_template_names_from_hd()
        {
            // The folder lies under the user's Documents folder; if it does not exist the sequence
            // is empty rather than an exception.
            DirectoryInfo templateDirInfo = new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Lanrovel", "Application Template"));
            if (templateDirInfo.Exists)
            {
                // Only the top directory is searched, and the returned names drop the extension,
                // so a file named A.export yields A.
                foreach (FileInfo templateFile in templateDirInfo.GetFiles("*.export"))
                {
                    yield return Path.GetFileNameWithoutExtension(templateFile.Name);
                }
            }
        }

        /// <summary>
        /// Return all machine modules of the active application
        /// </summary>
        /// <returns>The names of all machine modules</returns>
        public IEnumerable<string> get_machine_module_instance_list()
        {
            // Both methods read the primary project and its active application at enumeration
            // time, so the result follows whatever is active when the caller iterates.
            int nHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            Guid apGuid = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
            IMetaObjectStub appStub = AlleTroHelper.GetObjectManager2().GetMetaObjectStub(nHandle, apGuid);

            List<IMetaObjectStub> rootModules = new List<IMetaObjectStub>();

            // The root-only flag is passed as true, so nested machine modules inside other modules
            // are not listed.
            AlleTroHelper.GetAllMachineModulesFromApp(appStub, true, ref rootModules);

            foreach (IMetaObjectStub machineModule in rootModules)
            {
                yield return machineModule.Name;
            }
        }
        /// <summary>
        /// Return all instances of machine modules from project
        /// </summary>
        /// <returns>
        /// Return the bus address and the instance name of all machine modules from project
        /// </returns>
        public IEnumerable<MachineModuleInstanceStorageWrapper> get_machine_module_instance_list_project()
        {
            int nHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            return AlleTroHelper.GetMachineModuleInstances();
        }
        /// <summary>
        /// Gets all machine modules instances from machine module template.
        /// </summary>
        /// <exception cref="TemplateObjectNotExistingException">
        /// The template library not existing
        /// </exception>
        /// <returns>An enumration of machine module instances.</returns>
        public IEnumerable<MachineModuleInstanceStorageWrapper> get_machine_module_instance_list_mmt()
        {
            int nHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            Guid apGuid = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
            IMetaObjectStub appStub = AlleTroHelper.GetObjectManager2().GetMetaObjectStub(nHandle, apGuid);
            // The MMT object is looked up in the active application; without it the listing cannot
            // be built and the exception stops the enumeration on first iteration.
            ICFCImplementationObject mmtCFC = AlleTroHelper.GetMMTObject(appStub);
            
            if (mmtCFC == null)
            {
                throw new TemplateObjectNotExistingException("POU 'MMT' not existing");
            }
            SlaveObserver slaveObserver = new SlaveObserver(true);

            mmtCFC.Accept(slaveObserver);

            foreach (MasterModule masterModule in slaveObserver.MasterModules)
            {
                // The master address must be a plain integer string; a non-numeric or empty
                // address makes int.Parse throw and ends the enumeration partway.
                int j2 = int.Parse(masterModule.Master.Address);
                
                    yield return new MachineModuleInstanceStorageWrapper(masterModule.Master.InstanceNameIEC,masterModule.Master.TypeNameIEC, j2);
            }
        }
    }
}
