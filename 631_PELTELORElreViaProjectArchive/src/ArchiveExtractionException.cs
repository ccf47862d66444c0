namespace PELTELOR.ElreVia.ProjectArchive
{
	using System;
	/// <summary>
	/// Resumé für ArchiveExtractionException.
	/// </summary>
	public class ArchiveExtractionException : System.Exception
	{
		/// <summary>
		/// Without arguments, Message falls back to System.Exception's default text and
		/// InnerException stays null.
		/// </summary>
		public ArchiveExtractionException() : base ()
		{
			
		}


		/// <param name="message"></param>
		public ArchiveExtractionException(string message) : base (message)
		{
			
		}


		/// <param name="message"></param>
		/// <param name="inner"></param>
		public ArchiveExtractionException(string message, Exception inner) : base (message, inner)
		{
			
		}
	}
}
