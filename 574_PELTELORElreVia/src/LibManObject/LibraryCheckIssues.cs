using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// A problem of a library project that the library manager reports to the compiler after a check.
	/// </summary>
	internal abstract class LibraryCheckIssue : ILibraryCheckIssue
	{
		protected LibraryCheckIssue(ISourcePosition sourcePosition, Severity severity)
		{
			SourcePosition = sourcePosition;
			Severity = severity;
		}

		public ISourcePosition SourcePosition { get; }

		public Severity Severity { get; }

		public abstract string Message { get; }

		public override string ToString() => Message;
	}

	/// <summary>A library reference whose namespace is the one being declared.</summary>
	internal sealed class NamespaceConflictIssue : LibraryCheckIssue, INamespaceConflictIssue
	{
		private readonly string _stNamespace;
		private readonly string _stLibrary;

		public NamespaceConflictIssue(ISourcePosition sourcePosition, Severity severity, string stNamespace, string stLibrary)
			: base(sourcePosition, severity)
		{
			_stNamespace = stNamespace;
			_stLibrary = stLibrary;
		}

		public override string Message => string.Format("The namespace '{0}' is already used by the library reference '{1}'.", _stNamespace, _stLibrary);
	}

	/// <summary>A signature that the container library project defines itself.</summary>
	internal sealed class NotAllowedSignatureInContainerLibIssue : LibraryCheckIssue, IContainerLibIssue
	{
		private readonly ISignature _signature;

		public NotAllowedSignatureInContainerLibIssue(ISourcePosition sourcePosition, Severity severity, ISignature signature)
			: base(sourcePosition, severity)
		{
			_signature = signature;
		}

		public override string Message => string.Format("A container library may not define its own objects ('{0}').", _signature?.Name);
	}

	/// <summary>A library reference of the container library that does not publish its symbols in the container.</summary>
	internal sealed class MissingPublishSymbolsInContainerIssue : LibraryCheckIssue, IContainerLibIssue
	{
		private readonly string _stLibrary;

		public MissingPublishSymbolsInContainerIssue(ISourcePosition sourcePosition, Severity severity, string stLibrary)
			: base(sourcePosition, severity)
		{
			_stLibrary = stLibrary;
		}

		public override string Message => string.Format("The library reference '{0}' of a container library must publish its symbols in the container.", _stLibrary);
	}
}
