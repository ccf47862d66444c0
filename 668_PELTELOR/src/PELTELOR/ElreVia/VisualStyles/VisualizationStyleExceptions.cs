using System;

using PELTELOR.ElreVia.VisualStyles.Resources;
using PELTELOR.ElreVia.Core.OnlineHelp;

#pragma warning disable 1591 // Missing XML comment for publicly visible type or member.

namespace PELTELOR.ElreVia.VisualStyles
{
	/// <summary>
	/// <see cref="VisualStylesRepositoryNoEditInternalException"/> is thrown when an attempt is made to edit an internal repository.
	/// </summary>
	public class VisualStylesRepositoryNoEditInternalException : VisualStylesRepositoryException
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="VisualStylesRepositoryNoEditInternalException"/> class.
		/// </summary>
		public VisualStylesRepositoryNoEditInternalException() : base(Strings.NoEditInternalRepository)
		{
		}
	}


	/// <summary>
	/// Raised with a plain message, optionally wrapping the exception that caused it.
	/// </summary>
	public class VisualStylesModificationException : VisualStylesException
	{
		public VisualStylesModificationException(string stMsg) : base(stMsg) { }
		public VisualStylesModificationException(string stMsg, Exception exInner) : base(stMsg, exInner) { }
	}


	/// <summary>
	/// <see cref="VisualStylesInvalidValueException"/> is thrown when a value of an inappropriate type is found instead of the expected type.
	/// </summary>
	public class VisualStylesInvalidValueException : VisualStylesException
	{
		/// <summary>
		/// The found type fills the first placeholder of InvalidValueType and the expected type the
		/// second.
		/// </summary>
		public VisualStylesInvalidValueException(string stFoundType, string stExpectedType)
			: base(string.Format(Strings.InvalidValueType, stFoundType, stExpectedType))
		{
		}
	}


}

#pragma warning restore 1591
