/*
 * Builds, for one code object, a DeclarationAttributes entry per declaration plus lookup indices
 * from variable-name ID, IEC match key and significance match key to declaration-table positions.
 * The constructor does all the work in one pass over the declaration table, and each list and
 * dictionary is indexed in step with that table, so an index j means the same declaration
 * everywhere. Where several declarations share a key, the indices prefer a declaration that is not
 * out-commented over one that is. The counters and type-reference list start empty and are not
 * filled here.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal
{
	[ConditionalActivateMessages("AP.Safety")]
	internal class ObjectAttributes
	{
		internal readonly XIdentifier ObjectIdent;
		/// <summary>
		/// One entry per declaration, in declaration-table order, so AttribsOnDeclarationTable[j]
		/// describes decltable[j].
		/// </summary>
		internal List<DeclarationAttributes> AttribsOnDeclarationTable;
		/// <summary>
		/// Holds the first declaration for each VarnameID, unless that one is out-commented and a
		/// later one is not; then the first such later one wins.
		/// </summary>
		internal Dictionary<int, int> VarnameIDToFirstBestTableindex;
		internal Dictionary<string, int> IecmatchkeyToFirstBestTableindex;
		/// <summary>
		/// Lists every non-out-commented declaration per significance key, in table order;
		/// out-commented declarations are never listed.
		/// </summary>
		internal Dictionary<string, List<int>> SignificancematchkeyToNoncommentedTableindices;
		internal int Referenced = 0;
		internal bool IsForwardReferenced	= false;
		internal List<ObjectAttributes> FbTyperefs = new List<ObjectAttributes>();

		internal ObjectAttributes(ICodeObject o, int nSignificantCharacters)
		{
			var stObjectName = o.ObjectMetaInfo.ObjectName;
			ObjectIdent = new XIdentifier(stObjectName, stObjectName, nSignificantCharacters);
			var decltable = o.DeclarationTable;
			AttribsOnDeclarationTable = new List<DeclarationAttributes>(decltable.Count);
			VarnameIDToFirstBestTableindex = new Dictionary<int, int>(decltable.Count);
			IecmatchkeyToFirstBestTableindex = new Dictionary<string, int>(decltable.Count);
			SignificancematchkeyToNoncommentedTableindices = new Dictionary<string, List<int>>(decltable.Count);

			for (var j = 0; j < decltable.Count; ++j)
			{
				var decl = decltable[j];

				int existingtableindex;
				var declAttribs = new DeclarationAttributes(decl, o, nSignificantCharacters);
				AttribsOnDeclarationTable.Add(declAttribs);

				// Example: declarations 0 (out-commented), 1 and 2 (both active) with the same
				// VarnameID end up mapped to 1, because 2 finds an active entry already stored.
				if (VarnameIDToFirstBestTableindex.TryGetValue(decl.VarnameID, out existingtableindex))
				{
					if (decltable[existingtableindex].OutCommented && !decl.OutCommented)
					{
						VarnameIDToFirstBestTableindex.Remove(decl.VarnameID);
						VarnameIDToFirstBestTableindex.Add(decl.VarnameID, j);
					}
				}
				else
				{
					VarnameIDToFirstBestTableindex.Add(decl.VarnameID, j);
				}

				var strongmatchkey = declAttribs.VarIdent.IecMatchKey(Same.Resolution);
				var potentiallymatchkey = declAttribs.VarIdent.IecMatchKey(Same.Potentially);

				if (IecmatchkeyToFirstBestTableindex.TryGetValue(strongmatchkey, out existingtableindex))
				{
					if (!decl.OutCommented)
					{
						// A later active declaration replaces the stored one when the stored one
						// is out-commented or does not match the strong key at Resolution level.
						if (decltable[existingtableindex].OutCommented || !AttribsOnDeclarationTable[existingtableindex].VarIdent.IsMatchingIec(Same.Resolution, strongmatchkey))
						{
							IecmatchkeyToFirstBestTableindex.Remove(strongmatchkey);
							IecmatchkeyToFirstBestTableindex.Add(strongmatchkey, j);
						}
					}
				}
				else
				{
					IecmatchkeyToFirstBestTableindex.Add(strongmatchkey, j);
				}

				// Strong and potential keys share one dictionary; the potential key is only added
				// when it differs, so no declaration is entered twice under one key.
				if (potentiallymatchkey != strongmatchkey)
				{
					if (IecmatchkeyToFirstBestTableindex.TryGetValue(potentiallymatchkey, out existingtableindex))
					{
						// The potential key follows the same rule as the VarnameID index: only an
						// active declaration can replace an out-commented one.
						if (decltable[existingtableindex].OutCommented && !decl.OutCommented)
						{
							IecmatchkeyToFirstBestTableindex.Remove(potentiallymatchkey);
							IecmatchkeyToFirstBestTableindex.Add(potentiallymatchkey, j);
						}
					}
					else
					{
						IecmatchkeyToFirstBestTableindex.Add(potentiallymatchkey, j);
					}
				}

				if (!decl.OutCommented)
				{
					List<int> declarations;
					if (SignificancematchkeyToNoncommentedTableindices.TryGetValue(declAttribs.VarIdent.SignificanceMatchKey, out declarations))
					{
						declarations.Add(j);
					}
					else
					{
						declarations = new List<int>(new int[] { j });
						SignificancematchkeyToNoncommentedTableindices.Add(declAttribs.VarIdent.SignificanceMatchKey, declarations);
					}
				}
			}
		}
	}
}
