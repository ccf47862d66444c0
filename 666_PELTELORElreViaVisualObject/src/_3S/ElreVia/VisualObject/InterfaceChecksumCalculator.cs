namespace PELTELOR.ElreVia.VisualObject
{
	#region Using directives
	using System;
	using System.Collections.Generic;
	using System.Text;
	using PELTELOR.ElreVia.Compression.Checksums;
	using PELTELOR.ElreVia.VisualObject.CodeGeneration;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Messages;
	using PELTELOR.ElreVia.Core.Commands;
	using PELTELOR.ElreVia.LibManObject;
	#endregion

	/// <summary>
	/// Helper class for calculating an interface checksum
	/// </summary>
	public class InterfaceChecksumCalculator
	{
		#region Construction

		/// <summary>
		/// Adds variable info
		/// </summary>
		public void AddVariable(VarInfo vi)
		{ AddVariable(vi.name, vi.type, vi.vartype); }

		/// <summary>
		/// Adds Interface relevant infos from a value to the <see cref="InterfaceChecksumCalculator"/> object.
		/// </summary>
		/// <param name="stName">Name of variable</param>
		/// <param name="stType">Type of variable</param>
		/// <param name="varType">VAR_TYPE of variable</param>
		public void AddVariable(string stName, string stType, Operator varType)
		{
			// no local variables
			if (varType == Operator.Local)
				return;

			// Name and type are upper-cased, so entries differing only in case count as the same
			// entry; the var kind stays in its own spelling.
			string entry = stName.ToUpperInvariant() + ":" + stType.ToUpperInvariant() + ";// " + varType.ToString();

			// Duplicate entries are ignored, so adding the same variable twice does not change the
			// checksum.
			if (!_slEntries.ContainsKey(entry))
				_slEntries.Add(entry, null);
		}
		#endregion

		#region Operations

		/// <summary>
		/// Calculates CRC32 checksum of added values.
		/// </summary>
		public long CalculateChecksum()
		{
			// Entries come out in sorted key order, so the checksum does not depend on the order
			// variables were added.
			Crc32 crc32 = new Crc32();

			crc32.Reset();

			StringBuilder stbAll = new StringBuilder();

			foreach (string stEntry in _slEntries.Keys)
			{
				// AppendLine adds Environment.NewLine after every entry, including the last one.
				stbAll.AppendLine(stEntry);
			}

			crc32.Update(Encoding.UTF8.GetBytes(stbAll.ToString().ToCharArray()));

			// With no entries, this is the CRC of an empty byte array.
			return crc32.Value;
		}
		#endregion

		#region Private fields

		/// <summary>
		/// Contains all added entries
		/// </summary>
		SortedList<string, object> _slEntries = new SortedList<string,object>();

		#endregion
	}
}
