/*
 * Checks that a download holds exactly the objects recorded in a pin. The constructor loads the
 * pinned object and aux entries into a dictionary with a checked flag of false, and each
 * CheckObject call marks one entry as found. CheckIfAllObjectsInPin passes only if every entry was
 * checked, no unknown object was queried, no entry was queried twice and the input lists held no
 * duplicates.
 */
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.SafetyEditor.CodeFormat;

namespace PELTELOR.ElreVia.SafetyEditor.PinUtil
{
    [ConditionalActivateMessages("AP.Safety")]
    class PinUtilObjectsInPinChecker
    {
        /// <summary>
        /// Maps each expected entry to whether CheckObject has seen it; which entries count as
        /// equal depends on IObjectEntry's equality.
        /// </summary>
        private readonly Dictionary<IObjectEntry, bool> _dictObjectList;

        private bool _bUnpinnedObjectFound = false;
        private bool _bObjectsQueriedMultipleTimes = false;
        private bool _bObjectsInDownloadMultipleTimes = false;

        //hash dictionary for Objects 
        public PinUtilObjectsInPinChecker(List<IObjectEntry> objectList, List<IObjectEntry> auxList)
        {
            Debug.Assert(objectList != null);

            // A duplicate in either list only sets the flag and is not added again; auxList may be
            // null, objectList may not.
            _dictObjectList = new Dictionary<IObjectEntry, bool>();
            foreach(IObjectEntry oe in objectList)
            {
                bool bCheckResultNotUsed;
                if(_dictObjectList.TryGetValue(oe, out bCheckResultNotUsed))
                {
                    _bObjectsInDownloadMultipleTimes = true;
                }
                else
                {
                    _dictObjectList.Add(oe, false);
                }
            }
            if(auxList != null)
            {
                foreach(IObjectEntry oe in auxList)
                {
                    bool bCheckResultNotUsed;
                    if(_dictObjectList.TryGetValue(oe, out bCheckResultNotUsed))
                    {
                        _bObjectsInDownloadMultipleTimes = true;
                    }
                    else
                    {
                        _dictObjectList.Add(oe, false);
                    }
                }
            }
            else
            {
                CodeFormatHelper.DoNothingButRespectCodingRules();
                //nothing to add
            }
        }

        public bool CheckIfAllObjectsInPin()
        {
            // An empty dictionary fails as well, so an empty pin never counts as complete.
            if(_bUnpinnedObjectFound || _bObjectsQueriedMultipleTimes || _bObjectsInDownloadMultipleTimes || _dictObjectList.Count == 0)
            {
                return false;
            }
            CodeFormatHelper.DoNothingButRespectCodingRules();
            foreach(KeyValuePair<IObjectEntry, bool> item in _dictObjectList)
            {
                if(item.Value == false)
                {
                    return false;
                }
                CodeFormatHelper.DoNothingButRespectCodingRules();
            }
            return true;
        }

        public bool CheckObject(IObjectEntry entry)
        {
            Debug.Assert(entry != null);
            bool bCheckResult;
            // A known entry returns true even on a repeat query, and the repeat is only recorded
            // in the flag. Example: pinned {A, B}; CheckObject(A) and CheckObject(B) make the
            // final check true, and a second CheckObject(A) turns it false. An unknown entry
            // returns false and fails the final check too.
            if(_dictObjectList.TryGetValue(entry, out bCheckResult))
            {
                if(bCheckResult)
                {
                    _bObjectsQueriedMultipleTimes = true; //dont bail out, but note where the errors come from
                }
                else
                {
                    CodeFormatHelper.DoNothingButRespectCodingRules();
                    //nothing to do
                }
                _dictObjectList[entry] = true;
                return true;
            }

            _bUnpinnedObjectFound = true;
            return false;
        }
    }
}
