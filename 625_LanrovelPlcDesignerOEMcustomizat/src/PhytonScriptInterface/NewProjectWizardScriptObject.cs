/*
 * Exposes project-creation calls to scripts. Each call builds a fresh ProjectWizard and returns
 * the project it creates, either for a controller target id or from an ESD import file.
 */
using PELTELOR.ElreVia.ScriptEngine;
using Lanrovel.PlcDesigner.OEMcustomization.Plugin.StandardWizard;

namespace Lanrovel.PlcDesigner.OEMcustomization.Plugin.PhytonScriptInterface
{
    public class NewProjectWizardScriptObject
    {
        private readonly IScriptExecutor4 _executor;

        public NewProjectWizardScriptObject(IScriptExecutor executor)
        {
            // The 'as' cast leaves the field null if the executor is not an IScriptExecutor4.
            _executor = executor as IScriptExecutor4;
        }

        /// <summary>
        /// Scripts call these lower-case names, and the arguments are passed to the wizard
        /// unchanged.
        /// </summary>
        public PELTELOR.ElreVia.Core.IProject createNewProject(string projectName, string pathProject, string targetIdController, string versionControllerOptional, string templateName)
        {
            ProjectWizard projectWizard = new ProjectWizard();
            return projectWizard.ExecuteNewProjectFromScript(projectName, pathProject, targetIdController, versionControllerOptional, templateName);
        }


        public PELTELOR.ElreVia.Core.IProject createNewProjectFromEsd(string projectName, string pathProject, string fullNameEsdImportFile, string versionControllerOptional, string templateName)
        {
            ProjectWizard projectWizard = new ProjectWizard();
            return projectWizard.ExecuteNewEsdProjectFromScript(projectName, pathProject, fullNameEsdImportFile, versionControllerOptional, templateName);
        }
    }
}
