using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// Überblick über die wichtigsten Einstellungen für Targets.
	/// Sind die Targetsettings für das aktuelle laufende Arbeitsprojekt.
	/// r=read, w=write.
	/// </summary>
	[TypeGuid("{2C84E308-0148-43B9-82B2-9E1CFCE47289}")]
	internal class LocalTargetSettings : ITargetSettingsUser
	{
		#region Public Static
		/// <summary>
		/// Die Runtime-Version dieser Targetsettings (r). 
		/// </summary>
		internal static IRegisteredTargetSetting RuntimeVersion
		{
			get
			{
				// Resolved through the global provider on every access, so nothing is cached here.
				return APEnvironment.TargetSettingsProvider.GetSetting("runtime_identification\\version");
			}
		}

		/// <summary>
		/// Vordefinierte Platzhalter-Bibliotheken für Problembehandlung, 
		/// falls das Device originale Bibliotheken einbinden möchte, die fehlschlagen.
		/// </summary>
		internal static IRegisteredTargetSetting PlaceholderLibraries
		{
			get
			{
				// The description comment above names the purpose. Lookup happens on each call.
				return APEnvironment.TargetSettingsProvider.GetSetting("library-management\\placeholder-libraries");
			}
		}
		#endregion
	}
}
