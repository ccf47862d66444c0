/*
 * A Hashtable whose keys compare with StringComparer.OrdinalIgnoreCase, so string keys that differ
 * only in letter case hit the same entry.
 */
namespace PELTELOR.ElreVia.UnitConversionObject
{
	using System;
	using System.Collections;

	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;

	[TypeGuid("{BFDABC0D-D153-4D05-9CCB-802B7D1C112B}")]
	[StorageVersion("3.5.4.0")]
	public class CaseInsensitiveHashtable : Hashtable
	{
		public CaseInsensitiveHashtable()
			: base(StringComparer.OrdinalIgnoreCase)
		{
		}
	}
}
