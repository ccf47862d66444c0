/*
 * A Hashtable whose keys are compared with ordinal, case-insensitive string comparison, so "Name"
 * and "NAME" address the same entry.
 */
#region Using directives

using System;
using System.Collections;
using PELTELOR.ElreVia.Core.Components;

#endregion

namespace PELTELOR.ElreVia.VisualElemRepository
{
    [TypeGuid("{286637D0-98F9-428A-8745-99121BA2766B}")]
    class CaseInsensitiveHashtable : Hashtable
    {
        #region Constructors
        public CaseInsensitiveHashtable() : base(StringComparer.OrdinalIgnoreCase) { }
        #endregion
    }
}
