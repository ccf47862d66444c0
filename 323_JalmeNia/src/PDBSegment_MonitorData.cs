/*
 * Reads a MonitorData block whose body consists only of MonitorPos[n] sub-blocks. For each one,
 * the number in brackets is parsed, and a new PDBSegment_MonitorPos reads its own block from the
 * shared scanner. The child is then added to the target segment under the key 'MonitorPos[n]'.
 */
using System;

namespace JalmeNia
{
	/// <summary>
	/// PDBSegment derivating class <MonitorData>
	/// </summary>
	public class PDBSegment_MonitorData : PDBSegment
	{
		#region variables 
		/// <summary>
		/// Holds the number of the most recently opened MonitorPos block; it is overwritten each
		/// time one is read.
		/// </summary>
		public UInt32 CurrentMonitorPos = 0;
		#endregion

		/// <summary>
		/// Initializes a new instance of the MonitorData - PDBSegment class.
		/// </summary>
		/// <param name="enclosingPDB">The enclosing PDB object</param>
		public PDBSegment_MonitorData(PDB enclosingPDB) : base()
		{
			enclosingPDBVar = enclosingPDB;
			labelVar = "MonitorData";
		}
		#region implementation of abstract PDBSegment methods
		internal override void ReadSubLines(string line, PDBSegment targetSegment)
		{
			if(!targetSegment.Equals(this))
				throw new ApplicationException("Can not read conditioned elements within 'MonitorData' segment!");

			// must be a MonitorPos Segment
			if(!isMonitorPosStart(line))
				throw new ApplicationException("Unexpected line '" + line.Trim() + "' found (MonitorPos[<UnsignedNumber>] expected) - line " + pdbLineScannerVar.CurrentLineNumber.ToString());
								
			try
			{
				// Takes the text between the first '[' and the first ']'. For example,
				// 'MonitorPos[12]' gives '12' and then 12. Empty brackets pass the format check,
				// but the conversion throws and is wrapped here.
				int BracketOpenPos = line.IndexOf("[");
				int BracketClosePos = line.IndexOf("]");
				string currentMonitorPosString = line.Substring(BracketOpenPos + 1, BracketClosePos - BracketOpenPos - 1);
				CurrentMonitorPos = Convert.ToUInt32(currentMonitorPosString);
			}
			catch(Exception exc)
			{
				throw new ApplicationException("Error while determining MonitorPos number in line " + pdbLineScannerVar.CurrentLineNumber.ToString(), exc);
			}
			
			PDBSegment_MonitorPos newMonitorPos = new PDBSegment_MonitorPos(enclosingPDBVar);
			newMonitorPos.Position = CurrentMonitorPos;
			newMonitorPos.ReadFrom(pdbLineScannerVar);
			string childSegmentIdString = "MonitorPos[" + CurrentMonitorPos.ToString() + "]";
			// The duplicate test runs after the child has already consumed its block, so the error
			// reports the line where that block ended.
			if(targetSegment.HasChildSegment(childSegmentIdString))
				throw new ApplicationException(childSegmentIdString + " already exists (multiply defined?) - line " + targetSegment.CurrentLineNumber.ToString());

			targetSegment.AddChildSegment(childSegmentIdString, newMonitorPos);
		}
		protected override void LogStartOfSegment()
		{
			enclosingPDBVar.logWriter.Log(3, numberOfLineWithOpeningBraceVar, "MonitorData: {");
		}
		protected override void LogEndOfSegment()
		{
			enclosingPDBVar.logWriter.Log(3, numberOfLineWithClosingBraceVar, "} MonitorData - started in line " + numberOfLineWithOpeningBraceVar.ToString());
		}
		protected override bool IsAllowedChildSegmentType(PDBSegment candidate)
		{
			if(candidate is PDBSegment_MonitorPos)
				return true;
			else
				return false;
		}
		#endregion
		#region private methods
		/// <summary>
		/// The line must start with 'MonitorPos[' (11 characters), contain only digits from index
		/// 11 up to the next-to-last character, and end with ']'. A non-digit pushes i past the
		/// length so the check fails. For example, 'MonitorPos[12]' (length 14) leaves i at 13 and
		/// passes, while 'MonitorPos[1a]' fails.
		/// </summary>
		private bool isMonitorPosStart(string PDBLine)
		{
			if(PDBLine.StartsWith("MonitorPos["))		// correct start
			{
				// correct number
				int i = 11;
				while (i <= PDBLine.Length - 2)
				{
					if(!Char.IsDigit(PDBLine, i))
						i = PDBLine.Length + 1;

					i++;
				}
				if(i < PDBLine.Length)
				{
					// correct ending
					if(PDBLine[PDBLine.Length - 1].Equals(']'))
					{
						return true;
					}
				}
			}
			return false;
		}
		#endregion
	}
}
