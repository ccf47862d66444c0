namespace PELTELOR.ElreVia.Simulation
{
	using System.Runtime.InteropServices;

	/// <summary>
	///	DLL Wrapper for SimulationRts.dll.
	/// </summary>
	internal static class RuntimeDllWrapper
	{
		/// <summary>
		///	Name des Runtime-Dll.
		/// </summary>
		public const string RuntimeDll = "SimulationRts.dll";

		#region Dll-Calls

		/// <summary>
		/// Startet die PLC-Runtime (index== 0).
		/// </summary>
		[DllImport(RuntimeDll, EntryPoint = "MainRuntimeInit", CharSet=CharSet.Auto)]
		public static extern int MainRuntimeInit();

		/// <summary>
		/// Beendet die PLC-Runtime (index == 0).
		/// </summary>
		[DllImport(RuntimeDll, EntryPoint = "MainRuntimeShutdown", CharSet=CharSet.Auto)]
		public static extern void MainRuntimeShutdown();

		/// <summary>
		/// Gets the runtime address.
		/// </summary>
		/// <param name="pusAddrComponents">Address components.</param>
		/// <param name="pComponentCount">Count of provided components,
		///		will also be set by the runtime to the actual address length.</param>
		/// <returns></returns>
		[DllImport(RuntimeDll, EntryPoint = "GetRuntimeAddress", CharSet=CharSet.Auto)]
		private static extern uint GetRuntimeAddress(ushort[] pusAddrComponents, ref uint pComponentCount);

		/// <summary>
		/// Gibt die Interface-Version zurück, kann andere Version liefern ohne Runtime zu starten!!
		/// </summary>
		/// <param name="iInterfaceVersion"></param>
		/// <param name="iMinorVersion"></param>
		/// <returns></returns>
		[DllImport(RuntimeDll, EntryPoint = "GetVersions", CharSet=CharSet.Auto)]
		private static extern void GetVersions(out int iInterfaceVersion, out int iMinorVersion);

		/// <summary>
		/// Delete all the Applications from the Simulation.
		/// </summary>
		[DllImport(RuntimeDll, EntryPoint = "DeleteAllApplications", CharSet = CharSet.Auto)]
		private static extern void DeleteAllApplications();

		/// <summary>
		/// Delete all the Applications from the Simulation (currently without effect).
		/// </summary>
		public static void DeleteApplications()
		{
		}

		#endregion Dll-Calls

		#region Helper methods

		/// <summary>
		/// Ermittelt die Version des SimulationRts.dll.
		/// </summary>
		/// <param name="iInterfaceVersion"></param>
		/// <param name="iMinorVersion"></param>
		public static void GetVersion(out int iInterfaceVersion, out int iMinorVersion)
		{
			int iMainVer, iMinorVer;

			// GetVersions can be called without starting the runtime, so it works as a cheap probe
			// of the library.
			GetVersions(out iMainVer, out iMinorVer);
			iInterfaceVersion = iMainVer;
			iMinorVersion = iMinorVer;
		}

		/// <summary>
		/// Ermittelt ob das SimulationRts.dll überhaupt geladen werden kann.
		/// </summary>
		/// <returns></returns>
		public static bool DllAvailable()
		{
			// Any failure while calling into the library, such as the DLL or the entry point not
			// being found, is reported as false instead of being thrown.
			try
			{
				int iMainVer, iMinorVer;
				GetVersion(out iMainVer, out iMinorVer);

				// Dll vorhanden und Version ermittelbar
				return true;
			}
			catch
			{
				// Dll wahrscheinlich nicht vorhanden
				return false;
			}
		}

		/// <summary>
		/// Gibt die PLC-Adresse formatiert als Adresse zurück.
		/// </summary>
		/// <returns></returns>
		public static string GetFormattedClientAddress()
		{
			ushort[] acAddrComponents;

			// Failure to read the address is turned into a SimulationRuntimeException rather than
			// a null or empty string.
			if (!GetRuntimeAddress(out acAddrComponents))
			{
				throw new PELTELOR.ElreVia.Simulation.SimulationRuntimeException(
					PELTELOR.ElreVia.Simulation.Strings.Error_GetRuntimeAddressFailed);
			}

			// Wert daraus generieren, in HEX formatiert, mit '.' getrennt
			string strFormat = "{0:X}";
			// Each component is written in uppercase hex with no padding, so {0x12, 0xAB, 0x3}
			// gives "12.AB.3".
			string strAddress = string.Format(strFormat, acAddrComponents[0]);
			for (int i = 1; i < acAddrComponents.Length; i++)
				strAddress += string.Format("." + strFormat, acAddrComponents[i]);

			return strAddress;
		}

		/// <summary>
		/// Gets the runtime address.
		/// </summary>
		private static bool GetRuntimeAddress(out ushort[] addrComponents)
		{
			// Fixed buffer of 50 components; the runtime gets this capacity in iSize and
			// overwrites iSize with the actual address length.
			ushort[] acAddrComponents = new ushort[50];
			uint iSize = (uint)acAddrComponents.Length;
			// A nonzero return means failure; the out array is then null and the caller must not
			// use it.
			if (GetRuntimeAddress(acAddrComponents, ref iSize) != 0)
			{
				addrComponents = null;
				return false;
			}

			// Only the first iSize entries are copied, so the result has exactly the length the
			// runtime reported.
			addrComponents = new ushort[(int)iSize];
			System.Array.Copy(acAddrComponents, addrComponents, iSize);

			return true;
		}

		#endregion Helper methods
	}
}
