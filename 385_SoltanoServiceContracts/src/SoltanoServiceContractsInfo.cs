/*
 * Describes the running contracts assembly as its location and its version, joined by a dash.
 */
using System;
using System.Collections.Generic;

namespace Soltano.Service.Contracts {
	public static class SoltanoServiceContractsInfo {

		public static string Version() {
			System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
			return $"{assembly.GetName().CodeBase.Remove(0,8)} - {assembly.GetName().Version}";
		}

	}

}
