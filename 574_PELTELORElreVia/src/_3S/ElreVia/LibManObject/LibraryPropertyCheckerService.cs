/*
 * Validates a library company or title string and reports every rule it breaks, or Success alone
 * if it breaks none. Both public checks apply the same rules.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.LibManObject
{
    [TypeGuid("bbbbbbbb-8689-48f0-94e0-ddc175a8b82d")]  // DO NOT CHANGE SYSID !!
    public class LibraryPropertyCheckerService:
        ILibraryPropertyCheckerService
    {
        public IEnumerable<ELibraryPropertyCheckResult> CheckCompany(string stCompany)
        {
            return GeneralCheck(stCompany);
        }

        public IEnumerable<ELibraryPropertyCheckResult> CheckTitle(string stTitle)
        {
            return GeneralCheck(stTitle);
        }

        /// <summary>
        /// Runs as an iterator, so the checks run only when the result is enumerated, and a null
        /// item throws at that point rather than at the call. Example: " Lib (x)" yields
        /// IllegalCharacters, then BlanksAtBeginningOrEnd.
        /// </summary>
        private IEnumerable<ELibraryPropertyCheckResult> GeneralCheck(string stItem)
        {
            bool bError = false;
            if (stItem.IndexOfAny(new char[] {'(', ')', ','}) >= 0)
            {
                bError = true;
                yield return ELibraryPropertyCheckResult.IllegalCharacters;
            }
            if (stItem.EndsWith(" ") || stItem.StartsWith(" "))
            {
                bError = true;
                yield return ELibraryPropertyCheckResult.BlanksAtBeginningOrEnd;
            }
            if (!bError)
                yield return ELibraryPropertyCheckResult.Success;
        }

    }
}
