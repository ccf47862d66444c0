/*
 * Parses four consecutive argument strings, starting at a given index, into the focused network
 * id, the focused element's id and position, a list of selected network ids and a list of selected
 * elements' ids and positions. All parsing happens in the constructor, and the properties only
 * hand out what it stored. The arrays returned are the stored arrays themselves, so changing their
 * items changes this object.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
    public class ArgumentsInfo
    {
        public ArgumentsInfo(int iStart, string[] stArgs)
        {
            // Argument iStart is the focused network as one integer; Convert.ToInt64 throws for
            // text that is not an integer.
            _lIdFocusedNetwork = Convert.ToInt64(stArgs[iStart]);

            // Argument iStart + 1 holds the id before a comma and the position text after it,
            // which Common.ToPosition converts.
            string[] stStoreIdPos = stArgs[iStart + 1].Split(',');
            Debug.Assert(stStoreIdPos.Length == 2);
            _idPositionFocusedElement = new IdPosition(Convert.ToInt64(stStoreIdPos[0]), Common.ToPosition(stStoreIdPos[1]));

            // Argument iStart + 2 lists network ids split at spaces. Empty entries are dropped, so
            // "5  7" gives {5, 7} and an empty argument gives an empty array.
            string[] stIds = stArgs[iStart + 2].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var nLen = string.IsNullOrEmpty(stArgs[iStart + 2]) ? 0 : stIds.Length;
            _lIdSelectedNetworks = new long[nLen];

            for (int i = 0; i < nLen; ++i)
            {
                _lIdSelectedNetworks[i] = Convert.ToInt64(stIds[i]);
            }

            // Argument iStart + 3 lists space-separated id,position pairs, and each pair is read
            // the same way as the focused element.
            string[] stIdPoss = stArgs[iStart + 3].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var nLenIdPoss = string.IsNullOrEmpty(stArgs[iStart + 3]) ? 0 : stIdPoss.Length;
            _idPositionSelectedElements = new IdPosition[nLenIdPoss];
            for (int j = 0; j < nLenIdPoss; ++j)
            {
                stStoreIdPos = stIdPoss[j].Split(',');
                Debug.Assert(stStoreIdPos.Length == 2);
                _idPositionSelectedElements[j] = new IdPosition(Convert.ToInt64(stStoreIdPos[0]), Common.ToPosition(stStoreIdPos[1]));

            }
        }

        public long FocusedNetwork
        {
            get
            {
                return _lIdFocusedNetwork;
            }
        }
        public IdPosition IdPositionFocusedElement
        {
            get
            {
                return _idPositionFocusedElement;
            }
        }
        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public long[] SelectedNetworks
        {
            get
            {
                return _lIdSelectedNetworks;
            }
        }
        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public IdPosition[] IdPositionsSelectedElements
        {
            get
            {
                return _idPositionSelectedElements;
            }
        }

        private long _lIdFocusedNetwork;
        private IdPosition _idPositionFocusedElement;
        private long[] _lIdSelectedNetworks;
        private IdPosition[] _idPositionSelectedElements;
    }
}
