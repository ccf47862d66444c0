using System;
using _3S.ElreVia.Core.Components;

namespace _3S.ElreVia.Core.Security
{
	/// <summary>
	/// Carries only a message and adds no data of its own.
	/// </summary>
	[ReleasedClass]
	public class TlsCommunicationException : Exception
	{
		public TlsCommunicationException(string message) : base(message)
		{}
	}
}
