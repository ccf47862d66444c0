/*
 * Reads the Drive block of a PDB line by line. A bare "Module" line starts a nested module block,
 * read from the same scanner and kept both in a field and as a child segment; every other line is
 * parsed as an assignment and stored as an entry. SWID_B and SWID_F values become PDBEKZ entries
 * under an upper-cased key, which the typed properties read back. Validation reports a missing
 * Name or SWID_B.
 */
using System;

namespace JalmeNia
{
	/// <summary>
	/// The Drive segment of a PDB: the drive's name and its software identifications (SWID_B and
	/// SWID_F as identification codes, SWID_E the project name), sub class and version validity,
	/// and for a module PDB its Module segment.
	/// </summary>
	public class PDBSegment_Drive : PDBSegment
	{
		public const string NameStr = "Name";
		public const string SWIdBStr = "SWID_B";
		public const string SWIdEStr = "SWID_E";
		public const string SWIdFStr = "SWID_F";
		public const string SubClassStr = "SubClass";
		public const string VersionValidityStr = "VersionValidity";
		public const string ModuleStr = "Module";

		private PDBSegment_Module module;

		public PDBSegment_Drive(PDB enclosingPDB)
		{
			enclosingPDBVar = enclosingPDB;
			labelVar = PDB.DriveStr;
		}

		internal override void ReadSubLines(string line, PDBSegment targetSegment)
		{
			// Entries are read only into this segment itself, so any other target, such as an ELSE
			// block, is rejected.
			if (!targetSegment.Equals(this))
			{
				throw new ApplicationException("Can not read conditioned entries within 'Drive' segment!");
			}

			// The match is case-sensitive, and a second "Module" line throws rather than replacing
			// the first.
			if (line.Equals(ModuleStr))
			{
				if (module != null)
				{
					throw new ApplicationException("More than one Module segment in Drive segment - line " + pdbLineScannerVar.CurrentLineNumber);
				}

				module = new PDBSegment_Module(enclosingPDBVar);
				module.ReadFrom(pdbLineScannerVar);
				AddChildSegment(ModuleStr, module);
				return;
			}

			PDBAssignment assignment = new PDBAssignment(line);
			// The key is matched ignoring case and stored upper-cased, e.g. "swid_b = ..." is
			// stored under "SWID_B" and then found by SWIdB.
			if (assignment.LeftSide.Equals(SWIdBStr, StringComparison.OrdinalIgnoreCase) || assignment.LeftSide.Equals(SWIdFStr, StringComparison.OrdinalIgnoreCase))
			{
				AddEntry(assignment.LeftSide.ToUpperInvariant(), new PDBEKZ(assignment.RightSide));
			}
			else
			{
				AddEntry(assignment.LeftSide, new PDBEntry(assignment.RightSide));
			}
		}

		protected override bool IsAllowedChildSegmentType(PDBSegment candidate)
		{
			return candidate is PDBSegment_Module;
		}

		protected override void SpecificValidation()
		{
			if (Name == null)
			{
				ValidationErrorDetected("Missing entry 'Name' in Drive segment");
			}

			if (SWIdB == null)
			{
				ValidationErrorDetected("Missing entry 'SWID_B' in Drive segment");
			}
		}

		public PDBSegment_Module Module
		{
			get { return module; }
		}

		public PDBEntry Name
		{
			get { return GetEntry(NameStr); }
		}

		public PDBEKZ SWIdB
		{
			get { return GetEntry(SWIdBStr) as PDBEKZ; }
		}

		/// <summary>
		/// Gets the project name (SWID_E), null when the PDB has none.
		/// </summary>
		public string SWIdE
		{
			// Checking HasEntry first returns null for a missing SWID_E instead of reading
			// AsString from a null entry.
			get { return HasEntry(SWIdEStr) ? GetEntry(SWIdEStr).AsString : null; }
		}

		public PDBEKZ SWIdF
		{
			get { return GetEntry(SWIdFStr) as PDBEKZ; }
		}

		public PDBEntry SubClass
		{
			get { return GetEntry(SubClassStr); }
		}

		public PDBEntry VersionValidity
		{
			get { return GetEntry(VersionValidityStr); }
		}
	}
}
