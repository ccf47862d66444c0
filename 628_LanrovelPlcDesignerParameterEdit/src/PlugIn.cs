using System.Diagnostics;
using PELTELOR.ElreVia.Core.Components;
using Lanrovel.PlcDesigner.ParameterEditor.Contracts;

namespace Lanrovel.PlcDesigner.ParameterEditor.Plugin;

[TypeGuid("{df99ab3f-5b0d-4164-a865-8763253212c1}")]
[SystemInterface("Lanrovel.PlcDesigner.ParameterEditor.Contracts.IPragmaEditorPlugin")]
internal class PlugIn : IPragmaEditorPlugin, ISystemInstanceRequiresInitialization
{
	private bool isInitialized;

	private void Init()
	{
		// The flag makes Init run once even if it is called again.
		if (!isInitialized)
		{
			isInitialized = true;
			Helper.AreAllReferencedPlugInsAvailable();
		}
	}

	public void OnAllSystemInstancesAvailable()
	{
		string processName = Process.GetCurrentProcess().ProcessName;
		// Initialisation runs only when hosted in a process whose name contains PlcDesigner or
		// ElreVia, compared without regard to case.
		if (processName.IndexOf("PlcDesigner", System.StringComparison.OrdinalIgnoreCase) >= 0 || processName.IndexOf("ElreVia", System.StringComparison.OrdinalIgnoreCase) >= 0)
		{
			Init();
		}
	}
}
