/*
 * Hands startup to an external assembly named under assemblyName in the SpecificStartupAssembly
 * section of App.config. ExternalAssemblyExists must run first, because it stores the name that
 * ExecuteExternalStartupCode resolves next to the entry assembly. The methodToCall value is split
 * into a type name and a public static method name. That method is invoked with the optional
 * profile name, a profile function and a message service captioned by the program.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualToolsUtilities.Properties;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace PELTELOR.ElreVia.VisualTools
{
  internal class SpecificStartup
  {
    private readonly ProgramBase programBase;
    private string _assemblyName;

    public SpecificStartup(ProgramBase programBase)
    {
      this.programBase = programBase;
    }

    public bool ExternalAssemblyExists()
    {
      this._assemblyName = this.programBase.AppConfigAccess.GetConfigValue("SpecificStartupAssembly", "assemblyName");
      return this._assemblyName != string.Empty;
    }

    public void ExecuteExternalStartupCode(string optStartupProfileName)
    {
      string path = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), this._assemblyName);
      string configValue = this.programBase.AppConfigAccess.GetConfigValue("SpecificStartupAssembly", "methodToCall");
      if (configValue == string.Empty)
        throw new InvalidOperationException(string.Format("Method name for external assembly {0} could not be found.", (object) path));
      // The value splits at its last dot: "Ns.Start.Run" gives type "Ns.Start" and method "Run". A
      // value without a dot makes LastIndexOf return -1, so Substring throws before the checks
      // below.
      Type type = Assembly.LoadFile(path).GetType(configValue.Substring(0, configValue.LastIndexOf('.')));
      string name = configValue.Substring(configValue.LastIndexOf('.') + 1);
      if (type == (Type) null || name == string.Empty)
        throw new InvalidOperationException(string.Format("The namespace or class {0} in the external assembly {1} could not be found.", (object) configValue, (object) path));
      MethodInfo method = type.GetMethod(name, BindingFlags.Static | BindingFlags.Public);
      if (method == (MethodInfo) null)
        throw new InvalidOperationException(string.Format("Method '{0}' not found in external assembly {1}", (object) name, (object) path));
      SpecificStartup.CheckForBeforeModularizationParameters(method);
      // The function handed to the external code returns the profile it receives unchanged.
      Func<Profile, Profile> func = (Func<Profile, Profile>) (Profile => Profile);
      // The target is null because the method is static; its parameters must match these three
      // arguments in order.
      method.Invoke((object) null, new object[3]
      {
        (object) optStartupProfileName,
        (object) func,
        (object) new MessageService(this.programBase.Caption)
      });
    }

    private static void CheckForBeforeModularizationParameters(MethodInfo mi)
    {
      Debug.Assert(mi != (MethodInfo) null, "mi != null");
      ParameterInfo[] parameters = mi.GetParameters();
      // Only a two-parameter method whose first parameter accepts a Stream is rejected here; other
      // mismatched signatures fail inside Invoke instead.
      if (parameters.Length == 2 && typeof (Stream).IsAssignableFrom(parameters[0].ParameterType))
        throw new InvalidOperationException(string.Format("Method '{0}' for external assembly uses old style argument convention.\nPlease expect arguments of types (string, System.Func<PELTELOR.ElreVia.Core.Components.Profile, PELTELOR.ElreVia.Core.Components.Profile>, PELTELOR.ElreVia.Core.IMessageService) instead", (object) mi.Name));
    }
  }
}
