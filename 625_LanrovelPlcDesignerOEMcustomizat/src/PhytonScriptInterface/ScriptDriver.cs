using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ScriptEngine;

namespace Lanrovel.PlcDesigner.OEMcustomization.Plugin.PhytonScriptInterface
{
    [TypeGuid("{3EEDC5A4-2E66-4D70-BCBD-453470B70DB4}")]
    public class ScriptDriver : IScriptDriver
    {
        public void OnDriverLoad(IScriptExecutor executor)
        {
            // Scripts reach the wizard under the global name "lanrovelProjectWizard"; changing
            // this string breaks existing scripts.
            executor.ProvideObjectForScript("lanrovelProjectWizard", new NewProjectWizardScriptObject(executor));
        }
    }
}
