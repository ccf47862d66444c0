using System;


namespace Engineering.Services.IoLink
{
	/// <summary>
	/// Thrown in case of any reading problems of the parameter file.
	/// </summary>
	public class ReadParameterFileException : ApplicationException
	{
		/// <summary>
		/// Only a message is taken, so callers put all detail about the failed read into the text.
		/// </summary>
		public ReadParameterFileException(string message) : base(message)
		{ }
	}
}
