using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Codex86_64
{
	/// <summary>
	/// A relocation entry for call operands.  Extends the base Relocation
	/// with the signature ID of the function being called.
	/// </summary>
	[TypeGuid("{A368C3DF-FC35-4e70-807E-2B53317021FE}")]
	[StorageVersion(Versions.V3_4_2_0)]
	public class CallRelocation : Relocation, IDirectCallRelocation
	{
		/// <summary>
		/// Stays -1 until a signature id is given, so an entry built by the parameterless
		/// constructor and not yet loaded or set holds -1.
		/// </summary>
		[DefaultSerialization("SignatureId")]
		[StorageVersion(Versions.V3_4_2_0)]
		int			m_nSignatureId = -1;

		public CallRelocation()
		{
		}

		public CallRelocation(int nOffset, int nSignatureId) : base(nOffset)
		{
			this.m_nSignatureId = nSignatureId;
		}

		/// <summary>
		/// The signature ID of the function being called at the relocation site.
		/// </summary>
		public int SignatureToCallId
		{
			get { return m_nSignatureId; }
			set { m_nSignatureId = value; }
		}

		public override Relocation Duplicate()
		{
			// Overridden so that a copied entry stays a CallRelocation and keeps its signature id.
			return new CallRelocation(Offset, m_nSignatureId);	
		}
	}
}
