/*
 * Exception for TLS communication failures that carries only a message.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Security
{
	[ReleasedClass]
	public class TlsCommunicationException : Exception
	{
		public TlsCommunicationException(string message) : base(message)
		{}
	}
}
