namespace PELTELOR.ElreVia.ProfinetIO.OnlineStatus
{
	/// <summary>
	/// The strings of DiagRes.resx, in the form of the part's other strongly-typed resource classes (written from its
	/// callers; the texts say what each name stands for).
	/// </summary>
	internal static class DiagRes
	{
		private static global::System.Resources.ResourceManager resourceMan;

		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
					resourceMan = new global::System.Resources.ResourceManager("PELTELOR.ElreVia.ProfinetIO.OnlineStatus.DiagRes", typeof(DiagRes).Assembly);
				return resourceMan;
			}
		}

		internal static global::System.Globalization.CultureInfo Culture { get; set; }

		internal static string ColumnModule
		{
			get { return ResourceManager.GetString("ColumnModule", Culture); }
		}

		internal static string ErrorCorruptDiagData
		{
			get { return ResourceManager.GetString("ErrorCorruptDiagData", Culture); }
		}

		internal static string ErrorDeviceNotRunning
		{
			get { return ResourceManager.GetString("ErrorDeviceNotRunning", Culture); }
		}

		internal static string ErrorFailedSendigRequest
		{
			get { return ResourceManager.GetString("ErrorFailedSendigRequest", Culture); }
		}

		internal static string ModuleState_NoModule
		{
			get { return ResourceManager.GetString("ModuleState_NoModule", Culture); }
		}

		internal static string ModuleState_ProperModule
		{
			get { return ResourceManager.GetString("ModuleState_ProperModule", Culture); }
		}

		internal static string ModuleState_Substitute
		{
			get { return ResourceManager.GetString("ModuleState_Substitute", Culture); }
		}

		internal static string ModuleState_WrongModule
		{
			get { return ResourceManager.GetString("ModuleState_WrongModule", Culture); }
		}

		/// <summary>The error icon of the status page's event log (the system's, as no image ships with the part).</summary>
		internal static global::System.Drawing.Icon eventlogError
		{
			get { return global::System.Drawing.SystemIcons.Error; }
		}

		/// <summary>The information icon of the status page's event log (the system's, as no image ships with the part).</summary>
		internal static global::System.Drawing.Icon eventlogInfo
		{
			get { return global::System.Drawing.SystemIcons.Information; }
		}

		/// <summary>The warning icon of the status page's event log (the system's, as no image ships with the part).</summary>
		internal static global::System.Drawing.Icon eventlogWarn
		{
			get { return global::System.Drawing.SystemIcons.Warning; }
		}
	}
}
