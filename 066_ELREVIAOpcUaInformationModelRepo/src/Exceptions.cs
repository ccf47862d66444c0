/*
 * Exception hierarchy for the information model repository. OpcUaInformationModelException derives
 * from ApplicationException, the repository exception derives from it, and the
 * invalid-model-repository exception derives from that. Each class passes the usual three
 * constructors (none, message, and message with inner exception) to its base, so a catch of a base
 * type also catches the more specific ones.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.OpcUaInformationModelRepository
{
	[ReleasedClass]
	public class OpcUaInformationModelException : System.ApplicationException
	{
		public OpcUaInformationModelException()
		{
		}

		public OpcUaInformationModelException(string stMsg) :
			base(stMsg)
		{
		}

		public OpcUaInformationModelException(string stMsg,
			System.Exception inner) : base(stMsg, inner)
		{
		}
	}

	[ReleasedClass]
	public class OpcUaInformationModelRepositoryException : OpcUaInformationModelException
	{
		public OpcUaInformationModelRepositoryException()
		{
		}

		public OpcUaInformationModelRepositoryException(string stMsg) :
			base(stMsg)
		{
		}

		public OpcUaInformationModelRepositoryException(string stMsg,
			System.Exception inner) : base(stMsg, inner)
		{
		}
	}

	/// <summary>
	/// The repository interface documents this as the error raised when a model to uninstall is not
	/// found in the repository sources.
	/// </summary>
	[ReleasedClass]
	public class OpcUaInformationModelInvalidModelRepositoryException : OpcUaInformationModelRepositoryException
	{
		public OpcUaInformationModelInvalidModelRepositoryException()
		{
		}

		public OpcUaInformationModelInvalidModelRepositoryException(string stMsg) :
			base(stMsg)
		{
		}

		public OpcUaInformationModelInvalidModelRepositoryException(string stMsg,
			System.Exception inner) : base(stMsg, inner)
		{
		}
	}
}
