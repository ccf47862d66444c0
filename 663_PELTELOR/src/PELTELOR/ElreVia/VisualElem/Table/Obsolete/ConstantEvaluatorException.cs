using System;

namespace PELTELOR.ElreVia.VisualElem.Table.Obsolete
{
	/// <summary>
	/// Exception caught while determining array bounds
	/// </summary>
	sealed class ConstantEvaluatorException : ApplicationException
	{
		/// <summary>
		/// Raised while evaluating a constant bound expression; the message is already formatted.
		/// </summary>
		internal ConstantEvaluatorException(string stMessage)
			:
			base(stMessage)
		{

		}
	}
}
