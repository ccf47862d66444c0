/*
 * Describes a license container by a numeric handle and an info text, and derives everything else
 * from that text. SerialNumber extracts a two-part "SN=" number, IsHardDongle classifies the
 * container from the same fragment or from chip and revision values, and ToString labels the
 * container accordingly. The handle and text can be set only within the assembly.
 */
using System;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.LicenseManagement;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    public class DongleItem : ILicenseContainerIdentifier
    {
        /// <summary>
        /// -1 marks an item with no handle. ToString then falls back to the default type name.
        /// </summary>
        private long _nHandle = -1;
        private string _stInfoText = string.Empty;

        // not sure who is using this one, maybe only for backlevel-compatible reasons
        public DongleItem()
        {
        }

        internal DongleItem(long nHandle, string stInfoText)
        {
            _nHandle = nHandle;
            _stInfoText = stInfoText;
        }

        public long Handle
        {
            get
            {
                return _nHandle;
            }
            internal set
            {
                _nHandle = value;
            }
        }

        public string InfoText
        {
            get
            {
                return _stInfoText;
            }
            internal set
            {
                _stInfoText = value;
            }
        }

        /// <summary>
        /// Matches "SN=" followed by up to three digits, a hyphen and one to ten digits.
        /// </summary>
        private static readonly Regex _regexSerialNumber =
            new Regex(@"SN=(\d?\d?\d?)-(\d\d?\d?\d?\d?\d?\d?\d?\d?\d?)");

        /// <summary>
        /// Rebuilds the serial from the two parsed numbers, so leading zeros vanish: "SN=054-0207"
        /// gives "54-207". An empty first group, or a second part too large for uint, leaves the
        /// result empty.
        /// </summary>
        public string SerialNumber
        {
            get
            {
                string stSerialNumber = string.Empty;
                try
                {
                    var match = _regexSerialNumber.Match(InfoText);
                    // is a UPDATED format, e.g. [WIBU_RFID_USB_COMPACT (3-ACS/MED [WIBU_RFID_USB_COMPACT])
                    // SN=54-207, ADDON=16, SFW=60"

                    if (match.Success)
                    {
                        int num1;
                        uint num2;
                        if (int.TryParse(match.Groups[1].Value, out num1) &&
                            uint.TryParse(match.Groups[2].Value, out num2))
                            stSerialNumber = string.Format("{0}-{1}", (object)num1, (object)num2);
                    }
                }
                catch
                {
                }

                return stSerialNumber;
            }
        }

        public override string ToString()
        {
            // A hard dongle without a parse error gets the hard-dongle label. A parse error shows
            // the handle number instead of a label. Any other container is labelled a soft
            // container.
            if (_nHandle != -1 && !String.IsNullOrEmpty(_stInfoText))
            {
                bool isError;

                if (IsHardDongle(out isError) && !isError)
                    return Strings.HardDongleText + ": " + _stInfoText;
                // Hard Dongle
                if (isError)
                {
                    return _nHandle + ": " + _stInfoText;
                }
                // not a Hard Dongle => Soft License Container
                return Strings.SoftcontainerText + ": " + _stInfoText;
            }
            return base.ToString();
        }

        /// <summary>
        /// Reads the number between "SN=" and the following hyphen. "SN=54-207" gives 54, which is
        /// a hard dongle; "SN=130-5" gives 130, which is not. When that text is not a number, chip
        /// and revision values are parsed instead, and both must be positive. Any exception, such
        /// as a missing hyphen making the length negative, sets bError and returns true.
        /// </summary>
        public bool IsHardDongle(out bool bError)
        {
            bError = false;
            try
            {
                // try getting info text fragment "SN=500-123456" (hard dongle)
                int nStartIndex = _stInfoText.IndexOf("SN=") + 3;
                int nLength = _stInfoText.IndexOf("-", nStartIndex) - nStartIndex;
                uint nTemp;
                if (uint.TryParse(_stInfoText.Substring(nStartIndex, nLength), out nTemp))
                {
                    // special hard dongle number range is required for 
                    // special features like forcing and reading IEC addresses directly. also see bug 775
                    return nTemp < 128; // soup dongles
                }
                else
                {
                    // check for special hard dongle, e.g. "HBOX (Style 8, chip 77, rev 2)"
                    short nChip = -1;
                    short nRev = -1;
                    // The chip value runs from after "chip=" to the last comma in the text. The
                    // revision runs from after "rev=" to the end. A failed short parse leaves 0,
                    // which the test below rejects.
                    int nStartPos = _stInfoText.ToLowerInvariant().IndexOf("chip=") + 5;
                    int nEndPos = _stInfoText.ToLowerInvariant().LastIndexOf(',');
                    int nStartPosRev = _stInfoText.ToLowerInvariant().IndexOf("rev=") + 4;
                    short.TryParse(_stInfoText.Substring(nStartPos, nEndPos - nStartPos), out nChip);
                    short.TryParse(_stInfoText.Substring(nStartPosRev), out nRev);
                    return (nRev > 0 && nChip > 0);
                }
            }
            catch (Exception) // should never happen
            {
                bError = true;
            }
            return true;
        }
    }
}
