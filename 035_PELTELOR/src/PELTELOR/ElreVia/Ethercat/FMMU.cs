/*
 * Stores and reads the FMMU entries of a device as parameters in its connector's host parameter
 * set. The parameter at ETC_FMMUPARAADR holds the entry count as a decimal string. The entries sit
 * at consecutive addresses from ETC_FMMUPARAADR + 1 to ETC_FMMUPARAADR + count, each with one
 * sub-element per channel field. GetNumberofFMMUs reads that count, and the other methods use it
 * to find, place or check entries, so the count and the entry addresses must stay in step. Adding
 * appends after the last entry, editing overwrites one entry in place, and deleting either drops
 * the last entry or rebuilds the list through AddFMMUToDevice.
 */
using PELTELOR.ElreVia.DeviceObject;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.ComponentModel;
using PELTELOR.ElreVia;
using System;

namespace PELTELOR.ElreVia.Ethercat
{
    /// <summary>
    /// Holds no state of its own; every call reads and writes the connector's parameter set
    /// directly.
    /// </summary>
    public static class FMMU
    {
        //--------------------------------------------------------------------------------
        /// <summary>
        /// Gets the numberof FM ms.
        /// </summary>
        /// <param name="con">The con.</param>
        /// <returns>Count of Fmmus.</returns>
        internal static int GetNumberofFMMUs(IConnector con)
        {
            // A null connector, a missing count parameter or an empty value all count as no FMMUs.
            if (con == null) return 0;
            if (!con.HostParameterSet.Contains((long)ETCConstants.ETC_FMMUPARAADR)) return 0;
            string strValue = ((IDataElement)con.HostParameterSet.GetParameter((long)ETCConstants.ETC_FMMUPARAADR)).Value;
            if (strValue.Length == 0) return 0;
            int nValue;
            // TryParse leaves nValue at 0 when the text is not a valid int, so an unparsable count
            // also yields 0; its boolean result is ignored.
            int.TryParse(strValue, out nValue);
            return nValue;
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// Gets the FM ms from device
        /// </summary>
        /// <param name="con">The con.</param>
        /// <returns>The FMMUs of the device</returns>
        internal static ETCStructMMUChannel[] GetFMMUsFromDevice(IConnector con)
        {
            if (con == null)
            {
                return null;
            }
            int nCount = GetNumberofFMMUs(con);
            IConverterFromIEC cnvToInt = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            // With no entries an empty array is returned, whereas a null connector gives null, so
            // callers must handle both.
            if (nCount == 0) return new ETCStructMMUChannel[] { };
            ETCStructMMUChannel[] mmus = new ETCStructMMUChannel[nCount];
            // Entry u, counted from 1, lives at ETC_FMMUPARAADR + u and goes into array slot u -
            // 1; with a count of 3, addresses base + 1, base + 2 and base + 3 fill slots 0, 1 and
            // 2.
            for (uint u = 1; u <= nCount; u++)
            {
                IParameter par = con.HostParameterSet.GetParameter((long)(ETCConstants.ETC_FMMUPARAADR + u));
                // A missing parameter is skipped, which leaves that array slot at its default
                // value instead of shrinking the array.
                if (par == null) continue;
                ETCStructMMUChannel mmu = new ETCStructMMUChannel();
                string strValue;
                // The global start address is read only if that sub-element exists; otherwise
                // mmu.dwGlobStartAdr keeps the value the new channel object starts with.
                if (((IDataElement)par).SubElements.Contains(ETCConstants.ETC_PARAMETER_MMU_GLOBSTARTADR))
                {
                    strValue = ((IDataElement)par).SubElements[ETCConstants.ETC_PARAMETER_MMU_GLOBSTARTADR].Value;
                    // Values are parsed with the IEC converter because AddFMMUToDevice stores them
                    // as IEC literals, with addresses in hexadecimal and the other fields in
                    // decimal.
                    ConvertHelper.ConvertToUInt32(cnvToInt, strValue, out mmu.dwGlobStartAdr);
                }
                // From here on the sub-elements are read without a Contains check, so each of them
                // must exist on the parameter.
                strValue = ((IDataElement)par).SubElements[ETCConstants.ETC_PARAMETER_MMU_LENGTH].Value;
                // One ushort temporary is reused for the length, the physical start address and
                // the flags, and is copied into each field after conversion.
                ushort value;
                ConvertHelper.ConvertToUInt16(cnvToInt, strValue, out value);
                mmu.uiLength = value;
                strValue = ((IDataElement)par).SubElements[ETCConstants.ETC_PARAMETER_MMU_STARTBIT].Value;
                ConvertHelper.ConvertToByte(cnvToInt, strValue, out mmu.byStartBit);
                strValue = ((IDataElement)par).SubElements[ETCConstants.ETC_PARAMETER_MMU_ENDBIT].Value;
                ConvertHelper.ConvertToByte(cnvToInt, strValue, out mmu.byEndBit);
                strValue = ((IDataElement)par).SubElements[ETCConstants.ETC_PARAMETER_MMU_PHYSSTARTADR].Value;
                ConvertHelper.ConvertToUInt16(cnvToInt, strValue, out value);
                mmu.uiPhysStartAdr = value;
                strValue = ((IDataElement)par).SubElements[ETCConstants.ETC_PARAMETER_MMU_LOGICALSTARTBIT].Value;
                ConvertHelper.ConvertToByte(cnvToInt, strValue, out mmu.byLogicalStartBit);
                strValue = ((IDataElement)par).SubElements[ETCConstants.ETC_PARAMETER_MMU_ACCESS].Value;
                ConvertHelper.ConvertToByte(cnvToInt, strValue, out mmu.byAccess);
                strValue = ((IDataElement)par).SubElements[ETCConstants.ETC_PARAMETER_MMU_FLAGS].Value;
                ConvertHelper.ConvertToUInt16(cnvToInt, strValue, out value);
                mmu.dwFlags = value;
                mmus[u - 1] = mmu;
            }
            return mmus;
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// Adds a FMMU to a device
        /// </summary>
        /// <param name="con">The device for which a new fmmu should be generated</param>
        /// <returns>success</returns>
        internal static bool AddFMMUToDevice(ETCStructMMUChannel mmu, IConnector con)
        {
            if (con == null) return false;

            int nCount = GetNumberofFMMUs(con);
            // At most 16 FMMUs are allowed; once 16 are stored, nothing is added and false is
            // returned.
            if (nCount >= 16)
            {
                return false;
            }

            // The hexadecimal converter writes the two start addresses, and the decimal one writes
            // length, bit positions, access and flags.
            IConverterToIEC cnv = (IConverterToIEC)APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);
            IConverterToIEC cnvLength = (IConverterToIEC)APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Decimal);

            //-----add to devices list
            IParameterSet2 psPara = null;
            IStringTable strTbl = null;
            try
            {
                // A failed cast or lookup is only traced; psPara and strTbl then remain null for
                // the steps below.
                psPara = (IParameterSet2)con.HostParameterSet;
                strTbl = psPara.StringTable;
            }
            catch (Exception e) 
            {
                Trace.TraceError(e.Message);
            }
            //----get section
            IParameterSection2 section = (IParameterSection2)SectionHelper.GetOrCreateSection(psPara, null, "FMMUs");

            // The new parameter is created only when the "FMMUs" section could be found or
            // created.
            if (section != null)
            {
                IStringRef sName = strTbl.CreateStringRef("", "", "");
                IStringRef sHelp = strTbl.CreateStringRef("", "", "FMMU");
                // The new entry goes right after the last one: with nCount 2 it is placed at
                // ETC_FMMUPARAADR + 3.
                uint dwAddress = (ETCConstants.ETC_FMMUPARAADR + (uint)nCount +1);
                // The parameter is read-only for both access rights and is typed as the local
                // TFMMU structure, whose sub-elements are then filled from mmu.
                IParameter par = (IParameter)psPara.AddParameter((long)dwAddress, sHelp, sName, AccessRight.ReadOnly, AccessRight.ReadOnly,
                ChannelType.None, "localTypes:TFMMU", section);
                if (par != null)
                {
                    ((IDataElement)par).SubElements[ETCConstants.ETC_PARAMETER_MMU_GLOBSTARTADR].Value = cnv.GetInteger(mmu.dwGlobStartAdr, TypeClass.DWORD);
                    ((IDataElement)par).SubElements[ETCConstants.ETC_PARAMETER_MMU_LENGTH].Value = cnvLength.GetInteger(mmu.uiLength, TypeClass.UINT);
                    ((IDataElement)par).SubElements[ETCConstants.ETC_PARAMETER_MMU_STARTBIT].Value = cnvLength.GetInteger(mmu.byStartBit, TypeClass.BYTE);
                    ((IDataElement)par).SubElements[ETCConstants.ETC_PARAMETER_MMU_ENDBIT].Value = cnvLength.GetInteger(mmu.byEndBit, TypeClass.BYTE);
                    ((IDataElement)par).SubElements[ETCConstants.ETC_PARAMETER_MMU_PHYSSTARTADR].Value = cnv.GetInteger(mmu.uiPhysStartAdr, TypeClass.DWORD);
                    ((IDataElement)par).SubElements[ETCConstants.ETC_PARAMETER_MMU_LOGICALSTARTBIT].Value = cnvLength.GetInteger(mmu.byLogicalStartBit, TypeClass.BYTE);
                    ((IDataElement)par).SubElements[ETCConstants.ETC_PARAMETER_MMU_ACCESS].Value = cnvLength.GetInteger(mmu.byAccess, TypeClass.BYTE);
                    ((IDataElement)par).SubElements[ETCConstants.ETC_PARAMETER_MMU_FLAGS].Value = cnvLength.GetInteger(mmu.dwFlags, TypeClass.DWORD);
                }
            }
            //-----fill in number of fmmus
            ((IDataElement)con.HostParameterSet.GetParameter(ETCConstants.ETC_FMMUPARAADR)).Value = (nCount + 1).ToString();
            // The count has just been raised to nCount + 1, which lets GetNumberofFMMUs, and
            // therefore later additions and reads, see the new entry.
            return true;
        }
        
        //--------------------------------------------------------------------------------
        /// <summary>
        /// Copies a given fmmu to a device
        /// </summary>
        /// <param name="mmu">to edit</param>
        /// <param name="nPos">on position</param>
        /// <param name="con">to device</param>
        /// <returns>success</returns>
        internal static bool EditFMMUInDevice(ETCStructMMUChannel mmu, int nPos, IConnector con)
        {
            if (con == null) return false;
            // nPos is zero-based, so entry nPos is stored at ETC_FMMUPARAADR + nPos + 1; nPos 0
            // edits the parameter at base + 1.
            if (GetNumberofFMMUs(con) < nPos)
            {
                Debug.Assert(false);
                return false;
            }
            // This existence check also rejects nPos equal to the count, which the comparison
            // above lets through, and any entry whose parameter is missing.
            if (!con.HostParameterSet.Contains(ETCConstants.ETC_FMMUPARAADR + (uint)nPos + 1))
            {
                Debug.Assert(false);
                return false;
            }

            // Two converters produce hexadecimal and decimal IEC literals, and each line below
            // picks one for its field.
            IConverterToIEC cnv = (IConverterToIEC)APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal);
            IConverterToIEC cnvLength = (IConverterToIEC)APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Decimal);
            //-----get parameter from devices list
            IParameter par = con.HostParameterSet.GetParameter(ETCConstants.ETC_FMMUPARAADR + (uint)nPos + 1);
            ((IDataElement)par).SubElements[ETCConstants.ETC_PARAMETER_MMU_GLOBSTARTADR].Value = cnv.GetInteger(mmu.dwGlobStartAdr, TypeClass.DWORD);
            ((IDataElement)par).SubElements[ETCConstants.ETC_PARAMETER_MMU_LENGTH].Value = cnvLength.GetInteger(mmu.uiLength, TypeClass.UINT);
            ((IDataElement)par).SubElements[ETCConstants.ETC_PARAMETER_MMU_STARTBIT].Value = cnvLength.GetInteger(mmu.byStartBit, TypeClass.BYTE);
            ((IDataElement)par).SubElements[ETCConstants.ETC_PARAMETER_MMU_ENDBIT].Value = cnvLength.GetInteger(mmu.byEndBit, TypeClass.BYTE);
            ((IDataElement)par).SubElements[ETCConstants.ETC_PARAMETER_MMU_PHYSSTARTADR].Value = cnv.GetInteger(mmu.uiPhysStartAdr, TypeClass.UINT);
            ((IDataElement)par).SubElements[ETCConstants.ETC_PARAMETER_MMU_LOGICALSTARTBIT].Value = cnvLength.GetInteger(mmu.byLogicalStartBit, TypeClass.BYTE);
            ((IDataElement)par).SubElements[ETCConstants.ETC_PARAMETER_MMU_ACCESS].Value = cnv.GetInteger(mmu.byAccess, TypeClass.BYTE);
            ((IDataElement)par).SubElements[ETCConstants.ETC_PARAMETER_MMU_FLAGS].Value = cnvLength.GetInteger(mmu.dwFlags, TypeClass.DWORD);
            // Only the sub-elements of the existing parameter change; the count and the other
            // entries stay as they are.
            return true;
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// Deletes an FMMU at the given position.
        /// </summary>
        /// <param name="nPos">Position of the deleted element starting with 0.</param>
        /// <param name="con">The device</param>
        /// <returns>success</returns>
        internal static bool DeleteFMMUFromDevice(int nPos, IConnector con)
        {
            if (con == null) return false;
            // nPos is zero-based. Removing the last entry shifts no other address, so only that
            // parameter goes and the count drops; removing any other entry rebuilds the remaining
            // ones so the addresses stay consecutive from base + 1.
            int nCount = GetNumberofFMMUs(con);
            //---- delete last FMMU in device tree
            if (nCount == nPos + 1)
            {
                //delete element
                con.HostParameterSet.RemoveParameter(ETCConstants.ETC_FMMUPARAADR + (uint)nPos + 1);
                //change number of fmmus
                int number = 0;
                // The count is re-read from its parameter and lowered by one, so a stored "3"
                // becomes "2".
                int.TryParse(((IDataElement)con.HostParameterSet.GetParameter(ETCConstants.ETC_FMMUPARAADR)).Value, out number);
                ((IDataElement)con.HostParameterSet.GetParameter(ETCConstants.ETC_FMMUPARAADR)).Value = (number - 1).ToString();
            }
            else
            {
                //---- delete fmmu in the middle 
                //get all existing fmmus
                ETCStructMMUChannel[] mmus = GetFMMUsFromDevice(con);
                //remove all params
                for (uint u = 0; u < nCount; u++)
                {
                    // The entries were already copied into mmus, which must happen before this
                    // removal; every stored entry from base + 1 to base + nCount is removed here,
                    // and the count is then reset to 0.
                    con.HostParameterSet.RemoveParameter(ETCConstants.ETC_FMMUPARAADR + u + 1);
                }
                //set 0
                ((IDataElement)con.HostParameterSet.GetParameter(ETCConstants.ETC_FMMUPARAADR)).Value = 0.ToString();
                //---- and add them anew, starting from pos 0, skipping the to be deleted
                for (int i = 0; i < nCount; i++)
                {
                    // AddFMMUToDevice places each entry after the current count, so re-adding from
                    // a count of 0 packs the kept entries from base + 1 upward. With three entries
                    // and nPos 1, entries 0 and 2 land at base + 1 and base + 2, and the count
                    // ends at 2.
                    if (i != nPos)
                    {
                        AddFMMUToDevice(mmus[i], con);
                    }
                }
            }
            // If nPos is nCount or higher, no entry is skipped, the list is rebuilt unchanged and
            // true is still returned.
            return true;
        }
    }//end class
}
