#region Using directives

using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.LibManObject;

#endregion

namespace PELTELOR.ElreVia.LibManEditor.LibManCtrl
{
	/// <summary>
	/// Provides UI (i. e. runtime-specific) data about a node within the library tree.
	/// </summary>
	public class LibraryTreeNodeData
	{
		/// <summary>
		/// Verification states whose flags make a signed library be treated as unsigned, mapped to
		/// the hint line shown for each.
		/// </summary>
		private static readonly Dictionary<ESignedLibraryVerificationStates, string> s_htVerificationStatesToTreatAsUnsigned = new Dictionary<ESignedLibraryVerificationStates, string>
		{
			{ESignedLibraryVerificationStates.CertificateIsExpired,      Strings.CertificateIsExpired_Hint},
			{ESignedLibraryVerificationStates.RevocationStatusUnknownOffline, Strings.RevocationStatusUnknownOffline_Hint},
			{ESignedLibraryVerificationStates.RevocationStatusUnknown,   Strings.RevocationStatusUnknown_Hint},
		};

		/// <summary>
		/// Contains information about the libary in the sense of <see cref="ILibManNode.ManagedLibrary"/>.
		/// </summary>
		public LibraryInfo Info { get; internal set; }

		/// <summary>
		/// Indicates whether the library is addressed by source file name (directory-relative or absolute).
		/// </summary>
		internal bool SourceLibrary { get; set; }

		/// <summary>
		/// Indicates whether the library is a system library, i. e. a library containing
		/// always required runtime functionality (as opposed to CAA or custom libraries).
		/// </summary>
		public bool SystemLibrary { get; internal set; }

		/// <summary>
		/// Indicates whether the library has a parameter list and whether that parameter list contains any parameters at least.
		/// </summary>
		/// <returns>True if the library has parameters</returns>
		public bool HasParameterList { get; internal set; }

		/// <summary>
		/// Indicates whether the library has an untrusted self signed certificate.
		/// </summary>
		/// <returns>True if the library has an untrusted self signed certificate</returns>
		internal bool HasUntrustedSelfSignedCertificate { get; set; }

		internal bool HasVerificationState(ESignedLibraryVerificationStates eVerificationState)
		{
			// The states are flags; this is true only when every bit of the given state is set, so
			// a combined value needs all of its bits.
			return eVerificationState == (SignedLibraryVerificationStates & eVerificationState);
		}

		internal bool HasVerificationStateToTreatAsUnsigned()
		{
			foreach (var state in s_htVerificationStatesToTreatAsUnsigned.Keys)
			{
				if (HasVerificationState(state))
				{
					return true;
				}
			}
			return false;
		}

		internal void AddVerificationStateHints(StringBuilder sb)
		{
			// Several hints can be added when more than one flag is set, in the order the
			// dictionary yields them.
			foreach (var verificationStateHintPair in s_htVerificationStatesToTreatAsUnsigned)
			{
				if (HasVerificationState(verificationStateHintPair.Key))
				{
					sb.AppendLine(verificationStateHintPair.Value);
				}
			}
		}

		internal static IEnumerable<KeyValuePair<ESignedLibraryVerificationStates, string>> VerificationStatesToTreatAsUnsignedWithHintTexts
		{
			get { return s_htVerificationStatesToTreatAsUnsigned; }
		}

		internal ESignedLibraryVerificationStates SignedLibraryVerificationStates { get; set; }

		internal bool HasExpiredTSACertificate { get; set; }
	}
}
