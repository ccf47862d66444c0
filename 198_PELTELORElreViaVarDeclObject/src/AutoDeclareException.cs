using System;

namespace PELTELOR.ElreVia.VarDeclObject
{
	/// <summary>
	/// Exception, das spezifisch für Fehler bei der Deklaration von Variablen ist
	/// </summary>
	class AutoDeclareException : System.ApplicationException
	{
		/// <summary>
		/// Carries only a message; there is no inner exception or error code.
		/// </summary>
		public AutoDeclareException(string stMessage)
			: base(stMessage)
		{
		}
	}
}
