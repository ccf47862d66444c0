using System;

namespace JalmeNia
{
	/// <summary>
	/// A segment whose content is not evaluated: its block, nested blocks included, is read over
	/// up to the matching closing brace and its lines are dropped.
	/// </summary>
	public class PDBSegment_Dummy : PDBSegment
	{
		public PDBSegment_Dummy()
		{
			labelVar = "Dummy";
		}

		public override void ReadFrom(PDBLineScanner pdbLineScanner)
		{
			pdbLineScannerVar = pdbLineScanner;
			string line = pdbLineScannerVar.ReadLine(true);
			if (line == null || !line.Equals("{"))
			{
				throw new ApplicationException("Error while reading expected opening brace in line " + pdbLineScannerVar.CurrentLineNumber);
			}

			numberOfLineWithOpeningBraceVar = pdbLineScannerVar.CurrentLineNumber;
			LogStartOfSegment();
			for (int depth = 1; depth > 0; )
			{
				line = pdbLineScannerVar.ReadLine(true);
				if (line == null)
				{
					throw new ApplicationException("Missing expected line after line no. " + pdbLineScannerVar.CurrentLineNumber);
				}

				if (line.Equals("{"))
				{
					depth++;
				}
				else if (line.Equals("}"))
				{
					depth--;
				}
			}

			numberOfLineWithClosingBraceVar = pdbLineScannerVar.CurrentLineNumber;
			LogEndOfSegment();
		}

		protected override bool IsAllowedChildSegmentType(PDBSegment candidate)
		{
			return false;
		}
	}
}
