/*
 * Compares the object list of the current pin with that of a base pin and returns one compare
 * entry per object. Objects are matched by name and type only. For each current object, a match
 * yields an entry flagged Changed on domain, version or content CRC where they differ, and no
 * match yields an entry marked Added in every field. A second pass adds a Deleted entry for each
 * base object with no match in the current list. Either list may be null, which makes every object
 * of the other side Added or Deleted.
 */
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.SafetyEditor.CodeFormat;

namespace PELTELOR.ElreVia.SafetyEditor.PinUtil
{
    [ConditionalActivateMessages("AP.Safety")]
    class PinUtilPinComparer
    {
        private readonly List<IObjectEntry> _currentEntries;
        private readonly List<IObjectEntry> _baseEntries;
        /// <summary>
        /// Both lists are kept by reference, so Compare reads them as they are at call time.
        /// </summary>
        internal PinUtilPinComparer(List<IObjectEntry> currentEntries, List<IObjectEntry> baseEntries)
        {
            _currentEntries = currentEntries;
            _baseEntries = baseEntries;
        }

        internal List<IObjectCompareEntry> Compare()
        {
            List<IObjectCompareEntry> result = new List<IObjectCompareEntry>();
            if(_currentEntries != null)
            {
                foreach(IObjectEntry currentEntry in _currentEntries)
                {
                    // If the base list holds several entries with the same name and type, only the
                    // first is used.
                    IObjectEntry foundEntry = ListContainsEntry(_baseEntries, currentEntry);
                    // On a match, the name, domain and type stored in the compare entry come from
                    // the base entry, while version and CRC are kept from both sides.
                    if(foundEntry != null)
                    {
                        //Name and type match, now check domain, version and content crc
                        ObjectCompareEntry oce = new ObjectCompareEntry(foundEntry.Name, foundEntry.Domain, foundEntry.Type, currentEntry.Version, currentEntry.ContentCrc,
                                                                           foundEntry.Version, foundEntry.ContentCrc);
                       
                        // String comparison here is ordinal and case-sensitive, so "Dom" against
                        // "dom" counts as a change.
                        if(currentEntry.Domain != foundEntry.Domain)
                        {
                            oce.Domain.Changed = ChangeFlags.Changed;
                        }
                        else
                        {
                            CodeFormatHelper.DoNothingButRespectCodingRules();
                            //nothing to do
                        }

                        if(currentEntry.Version != foundEntry.Version)
                        {
                            oce.Version.Changed = ChangeFlags.Changed;
                        }
                        else
                        {
                            CodeFormatHelper.DoNothingButRespectCodingRules();
                            //nothing to do
                        }

                        // CRCs are compared as numbers, so an object whose version string is equal
                        // but whose CRC differs is flagged on the CRC only.
                        if(currentEntry.ContentCrc != foundEntry.ContentCrc)
                        {
                            oce.ContentCrc.Changed = ChangeFlags.Changed;
                        }
                        else
                        {
                            CodeFormatHelper.DoNothingButRespectCodingRules();
                            //nothing to do
                        }

                        result.Add(oce);
                    }
                    else
                    {
                        //entry was not found, mark it as Added
                        ObjectCompareEntry oce = new ObjectCompareEntry(currentEntry.Name, currentEntry.Domain, currentEntry.Type, currentEntry.Version, currentEntry.ContentCrc, null, null);
                        // The base-side version and CRC were passed as null, and every field is
                        // flagged Added.
                        oce.Name.Changed = ChangeFlags.Added;
                        oce.Domain.Changed = ChangeFlags.Added;
                        oce.Type.Changed = ChangeFlags.Added;
                        oce.Version.Changed = ChangeFlags.Added;
                        oce.ContentCrc.Changed = ChangeFlags.Added;
                        
                        result.Add(oce);
                    }
                }
            }
            else
            {
                CodeFormatHelper.DoNothingButRespectCodingRules();
                //nothing to add
            }
            // Base objects with a match were already reported in the first pass, so only unmatched
            // ones are added; the result lists current objects in their order, followed by the
            // deleted base objects.
            if(_baseEntries != null)
            {
                foreach(IObjectEntry baseEntry in _baseEntries)
                {
                    //now check the other way around to mark deleted modules.
                    IObjectEntry foundEntry = ListContainsEntry(_currentEntries, baseEntry);
                    if(foundEntry == null)
                    {
                        //entry was not found, mark it as Deleted
                        ObjectCompareEntry oce = new ObjectCompareEntry(baseEntry.Name, baseEntry.Domain, baseEntry.Type, null, null, baseEntry.Version, baseEntry.ContentCrc);
                        // The current-side version and CRC were passed as null, and every field is
                        // flagged Deleted.
                        oce.Name.Changed = ChangeFlags.Deleted;
                        oce.Domain.Changed = ChangeFlags.Deleted;
                        oce.Type.Changed = ChangeFlags.Deleted;
                        oce.Version.Changed = ChangeFlags.Deleted;
                        oce.ContentCrc.Changed = ChangeFlags.Deleted;
                        Debug.Assert(oce.ContentCrc != null);
                        result.Add(oce);
                    }
                    else
                    {
                        CodeFormatHelper.DoNothingButRespectCodingRules();
                        //nothing to do
                    }
                }
            }
            else
            {
                CodeFormatHelper.DoNothingButRespectCodingRules();
                //nothing to add
            }
            return result;
        }

        /// <summary>
        /// Linear search by name and type that returns the first hit or null; a null list or entry
        /// also gives null, which Compare takes as no match. Example: with a null current list,
        /// every base entry ends up Deleted.
        /// </summary>
        private static IObjectEntry ListContainsEntry(List<IObjectEntry> objectList, IObjectEntry entry)
        {
            if(objectList == null || entry == null)
            {
                return null;
            }
            CodeFormatHelper.DoNothingButRespectCodingRules();
            foreach(IObjectEntry value in objectList)
            {
                if(value.Name == entry.Name && value.Type == entry.Type)
                {
                    return value;
                }
                CodeFormatHelper.DoNothingButRespectCodingRules();
            }
            return null;
        }
    }
}
