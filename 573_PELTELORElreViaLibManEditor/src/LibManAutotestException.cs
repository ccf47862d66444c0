using System;
using System.Xml.Serialization;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.LibManEditor
{
	#region classes

	/// <summary>
	/// Exception that is thrown on any error during autotest execution.
	/// </summary>
	public sealed class LibManAutotestException : System.ApplicationException
	{
		/// <inheritdoc />
		public LibManAutotestException(string stMessage)
			: base(stMessage)
		{
		}
	}
	#endregion
}
