/*
 * Keeps an ordered list of relocations for one area index, filled through the Append methods and
 * read through Get, Relocations or RelocationsEx. Duplicate copies each entry through its own
 * Duplicate, so a CallRelocation keeps its signature id. AddOffset shifts every stored offset in
 * place, and Dump writes them out.
 */
using System.Collections.Generic;
using System.IO;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Codex86_64
{
	/// <summary>
	/// Relocation area containing x86-64 relocations.
	/// </summary>
	[TypeGuid("{08539BA4-DBB3-469d-9743-B026F95BB155}")]
	[StorageVersion(Versions.V3_4_2_0)]
	public class RelocationArea : GenericObject2, IRelocationAreaList2
	{
	// member variables

		[DefaultSerialization("Area")]
		[StorageVersion(Versions.V3_4_2_0)]
		int					m_iArea = -1;

		[DefaultSerialization("Relocations")]
		[StorageVersion(Versions.V3_4_2_0)]
		[StorageSaveAsNonGenericCollection("3.4.2.0-3.5.0.255")]
		LList<IRelocation>	m_alRelocations = new LList<IRelocation>(10);

	// construction & destruction

		public RelocationArea()
		{
		}

		public RelocationArea(int iArea)
		{
			m_iArea = iArea;
		}

	// IRelocationArea

		public int Area
		{
			get	
			{
				return m_iArea;
			}
		}

		public int Count
		{
			get	
			{
				return m_alRelocations.Count;
			}
		}

		public Relocation Get(int iIndex)
		{
			// The as cast yields null for an entry that is not a Relocation.
			Relocation r = m_alRelocations[iIndex] as Relocation;
			return r;
		}

		public RelocationArea Duplicate()
		{
			RelocationArea ra = new RelocationArea(m_iArea);
			foreach (Relocation r in m_alRelocations)
			{
				ra.AppendRelocation(r.Duplicate());
			}

			return ra;
		}

	// x86-64 interface extensions

		public void AppendRelocation(int nOffset)
		{
			Relocation r = new Relocation(nOffset);
			m_alRelocations.Add(r);
		}

		public void AppendCallRelocation(int nOffset, int nSignatureId)
		{
			CallRelocation r = new CallRelocation(nOffset, nSignatureId);
			m_alRelocations.Add(r);
		}

		public void AppendRelocation(Relocation r)
		{
			m_alRelocations.Add(r);
		}

		/// <summary>
		/// Adds the same instances rather than copies, so a later AddOffset on either area moves
		/// the shared entries in both.
		/// </summary>
		public void AppendRelocations(RelocationArea ra)
		{
			for (int i = 0; i < ra.Count; i++)
			{
				AppendRelocation(ra.Get(i));
			}
		}

		/// <summary>
		/// Each offset is shifted in place, e.g. offsets 4 and 12 with nOffset 16 become 20 and 28.
		/// </summary>
		public void AddOffset(int nOffset)
		{
			foreach (IRelocation r in m_alRelocations)
			{
				((Relocation)r).Offset += nOffset;
			}
		}

		/// <summary>
		/// Writes the int count and then one offset per entry; call signature ids are not written.
		/// </summary>
		public void Dump(BinaryWriter bw)
		{
			bw.Write(m_alRelocations.Count);
			foreach (Relocation r in m_alRelocations)
			{
				bw.Write(r.Offset);
			}
		}

	// IRelocationAreaList

		public IRelocation[] Relocations
		{
			get
			{
				Relocation[] ar = new Relocation[m_alRelocations.Count];
				m_alRelocations.CopyTo(ar, 0);
				return ar;
			}
		}

		/// <summary>
		/// Returns the live list, so changes made by callers alter this area, unlike the copied
		/// array from Relocations.
		/// </summary>
		public IList<IRelocation> RelocationsEx
		{
			get
			{
				return m_alRelocations;
			}
		}
	}
}
