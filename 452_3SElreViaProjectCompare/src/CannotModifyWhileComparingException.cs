using System;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.ProjectCompare
{
	/// <summary>
	/// Exception failing to modify objects while project comparison is running
	/// </summary>
	[ReleasedClass]
	public class CannotModifyWhileComparingException : ApplicationException
	{
		/// <summary>
		/// Creates the exception with the given message
		/// </summary>
		public CannotModifyWhileComparingException(string message) : base(message) {}
	}
}
