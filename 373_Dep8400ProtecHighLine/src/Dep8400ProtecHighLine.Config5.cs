/*
 * Keeps a device selection in step with its parameters through dependencyFacade, at codeOffset
 * plus a literal or table code, using the static tables Cfg (entries with a Value, Cfg items and
 * Par items) and CfgCodes. A write to code 5 runs a fixed sequence in which each step relies on
 * the earlier ones: the clears and table load when an entry matches, the code 7 read, the group
 * clears, then at most one of thirty variant blocks, which also writes code 8. Any other change
 * writes only code 5. The branches meet at 458, where each block leaves a marker that the check
 * branch reads back when code 5 is 0.
 */
using Lanrovel.Contracts.Dependencies;
using System;

namespace Dep8400ProtecHighLine
{
    public partial class Dep8400ProtecHighLine
    {
        /// <summary>
        /// Handles a change to any code. When the changed code is exactly codeOffset + 5 with a
        /// non-zero value, it resets parameter groups, loads the Cfg table entry whose Value equals
        /// the new value, and then writes the variant block chosen by code 7 and the new value. For
        /// any other code, it checks the change against the selected entry (or one inferred from
        /// 458) and clears code 5 to 0 when the change no longer fits. All codes in the comments
        /// below are relative to codeOffset.
        /// </summary>
        public static void Config5(IDependencyFacade dependencyFacade)
        {
            // Every code below is written as codeOffset + n, and the numbers in these comments are
            // the n values. subCode is used only in the else branch, where it is matched against
            // table items.
            int codeOffset = GetCodeOffset(dependencyFacade.Code);
            // code is used once, in the selection test below. Every read and write in the method
            // uses codeOffset plus a literal or table code instead.
            int code = GetBaseCode(dependencyFacade.Code);
            int subCode = dependencyFacade.SubCode;
            double newValue = System.Convert.ToDouble(dependencyFacade.NewValue);

            // When the base code is 5 but the raw code is not exactly codeOffset + 5, nothing at
            // all happens. The inner test fails, and the else branch below is tied to this outer
            // test, so it is not taken either.
            if (code == 5)
            {
                // Both tests must hold: the base code is 5 and the raw code equals codeOffset + 5.
                // A zero selection skips the reset entirely. The else branch writes 0 to code 5 to
                // drop a selection, so zero has to leave the groups alone.
                if (dependencyFacade.Code == codeOffset + 5 && newValue != 0)
                {
                    // Only the first Cfg entry whose Value equals newValue is applied, because of
                    // the break at the end of the match. If no entry matches, the CfgCodes reset,
                    // the fixed-range clears and the table writes are all skipped. The code 7
                    // read, the group clears and the variant blocks after this loop still run.
                    for (int i = 0; i < Cfg.Length; i++)
                    {
                        // Entries are tried in array order. The comparison has no tolerance, so a
                        // selection that differs in any digit from every entry's Value finds no
                        // entry.
                        if (Cfg[i].Value.Equals(newValue))
                        {
                            // cfgTab feeds the Cfg and Par write loops below. The CfgCodes reset
                            // in between is the same for every entry, because CfgCodes is one
                            // table that is not indexed by i.
                            CfgTab cfgTab = Cfg[i];

                            // Rows are read as [code, count] pairs, so every row needs at least
                            // two elements. A row whose code is 0 ends the list, and rows after it
                            // are never cleared. A count of 0 clears only subindex 0. Any other
                            // count clears subindices 1 to count − 1: a row {620, 4} clears 620/1,
                            // 620/2 and 620/3 and leaves 620/0 alone. A count of 1 clears nothing.
                            for (int j = 0; j < CfgCodes.GetLength(0); j++)
                            {
                                // Row codes are relative like every other code here. codeOffset is
                                // added only at the SetValue calls.
                                int cod = CfgCodes[j][0];
                                int count = CfgCodes[j][1];

                                // A 0 row acts as a terminator: if the first row has code 0,
                                // CfgCodes clears nothing at all. Without any 0 row, the loop
                                // covers all CfgCodes.GetLength(0) rows, which is the row count of
                                // the jagged array.
                                if (cod == 0)
                                    break;

                                // Subindex 0 is cleared only through this path, for rows whose
                                // count is 0. Rows with a count never touch subindex 0.
                                if (count == 0)
                                {
                                    // Example: a row {7, 0} would write 0 to 7/0 before code 7 is
                                    // read further down. The code 7 = 0 blocks would then run,
                                    // unless a Cfg or Par item writes 7/0 again.
                                    dependencyFacade.SetValue(codeOffset + cod, 0, 0.0);
                                }
                                else
                                {
                                    // The upper bound is exclusive, so the stored count is one
                                    // more than the number of subindices cleared.
                                    for (int k = 1; k < count; k++)
                                    {
                                        // Example: a row {706, 3} clears 706/1 and 706/2 only.
                                        dependencyFacade.SetValue(codeOffset + cod, k, 0.0);
                                    }
                                }
                            }
                            // All fixed ranges use exclusive bounds: < 66 clears 455/1–65, and
                            // subindex 0 of these codes is never touched. These clears must stay
                            // before the table writes, because table items may target the same
                            // codes. Moving them after the writes would wipe the values just
                            // loaded. Neither 2994 nor 2995 is in this list, so unless a CfgCodes
                            // row covers them, subindices written by an earlier selection keep
                            // their values.
                            for (int subIndex = 1; subIndex < 66; subIndex++)
                            {
                                // Clears 65 subindices of 455. No variant block writes 455, so
                                // after a matched load only Cfg and Par items fill it.
                                dependencyFacade.SetValue(codeOffset + 455, subIndex, 0.0);
                            }
                            // 458/1–60 is cleared here only when a Cfg entry matched. Each variant
                            // block clears the same range again before writing its own list, which
                            // also covers the case with no match.
                            for (int subIndex = 1; subIndex < 61; subIndex++)
                            {
                                dependencyFacade.SetValue(codeOffset + 458, subIndex, 0.0);
                            }
                            // 610/1–105 is cleared. No variant block writes any of 610, 611, 612,
                            // 613, 615 or 617, so after a matched load these codes hold only what
                            // the Cfg and Par items put there, and every other subindex in their
                            // ranges is 0.
                            for (int subIndex = 1; subIndex < 106; subIndex++)
                            {
                                dependencyFacade.SetValue(codeOffset + 610, subIndex, 0.0);
                            }
                            // A Cfg or Par item at 611/132 or higher is never reset by this
                            // method, since no clear reaches it. The same boundary rule applies to
                            // each range in this list.
                            for (int subIndex = 1; subIndex < 132; subIndex++)
                            {
                                dependencyFacade.SetValue(codeOffset + 611, subIndex, 0.0);
                            }
                            for (int subIndex = 1; subIndex < 13; subIndex++)
                            {
                                dependencyFacade.SetValue(codeOffset + 612, subIndex, 0.0);
                            }
                            for (int subIndex = 1; subIndex < 163; subIndex++)
                            {
                                dependencyFacade.SetValue(codeOffset + 613, subIndex, 0.0);
                            }
                            // 615 gets the widest fixed clear, 213 subindices, wider than the 199
                            // of 621.
                            for (int subIndex = 1; subIndex < 214; subIndex++)
                            {
                                dependencyFacade.SetValue(codeOffset + 615, subIndex, 0.0);
                            }
                            for (int subIndex = 1; subIndex < 97; subIndex++)
                            {
                                dependencyFacade.SetValue(codeOffset + 617, subIndex, 0.0);
                            }
                            // The highest 620 subindex any variant block writes is 83, in the 50
                            // blocks, so every block's 620 entries lie inside this range. The
                            // range is cleared only on a Cfg match, so without a match the 620
                            // entries of an earlier block stay.
                            for (int subIndex = 1; subIndex < 112; subIndex++)
                            {
                                dependencyFacade.SetValue(codeOffset + 620, subIndex, 0.0);
                            }
                            // 621/1–199 is cleared here. The highest subindex any variant block
                            // writes to 621 is 163, inside this range.
                            for (int subIndex = 1; subIndex < 200; subIndex++)
                            {
                                dependencyFacade.SetValue(codeOffset + 621, subIndex, 0.0);
                            }
                            // 622/1–25 covers every 622 subindex the blocks write: 1 in most 2000
                            // blocks, 2 in 21/2000, 9 in 30/2000 and 12 in 40/2000.
                            for (int subIndex = 1; subIndex < 26; subIndex++)
                            {
                                dependencyFacade.SetValue(codeOffset + 622, subIndex, 0.0);
                            }
                            // From here on, codes 705, 706, 715, 716, 717, 765, 766 and 767 are
                            // cleared but never written by any variant block. Their non-zero
                            // content after a selection comes only from the table items.
                            for (int subIndex = 1; subIndex < 26; subIndex++)
                            {
                                dependencyFacade.SetValue(codeOffset + 705, subIndex, 0.0);
                            }
                            for (int subIndex = 1; subIndex < 36; subIndex++)
                            {
                                dependencyFacade.SetValue(codeOffset + 706, subIndex, 0.0);
                            }
                            for (int subIndex = 1; subIndex < 29; subIndex++)
                            {
                                dependencyFacade.SetValue(codeOffset + 715, subIndex, 0.0);
                            }
                            for (int subIndex = 1; subIndex < 38; subIndex++)
                            {
                                dependencyFacade.SetValue(codeOffset + 716, subIndex, 0.0);
                            }
                            for (int subIndex = 1; subIndex < 7; subIndex++)
                            {
                                dependencyFacade.SetValue(codeOffset + 717, subIndex, 0.0);
                            }
                            for (int subIndex = 1; subIndex < 26; subIndex++)
                            {
                                dependencyFacade.SetValue(codeOffset + 765, subIndex, 0.0);
                            }
                            for (int subIndex = 1; subIndex < 37; subIndex++)
                            {
                                dependencyFacade.SetValue(codeOffset + 766, subIndex, 0.0);
                            }
                            for (int subIndex = 1; subIndex < 8; subIndex++)
                            {
                                dependencyFacade.SetValue(codeOffset + 767, subIndex, 0.0);
                            }
                            // Each Cfg item is written at codeOffset plus its code and subindex.
                            // These are the same items the check branch compares with storage
                            // later. Right after this loop, each item's target holds the item's
                            // value unless a later item, a Par item or a variant block writes the
                            // same pair.
                            for (int cfgIndex = 0; cfgIndex < cfgTab.Cfg.Length; cfgIndex++)
                            {
                                CfgDat cfgDat = cfgTab.Cfg[cfgIndex];
                                dependencyFacade.SetValue(codeOffset + cfgDat.Code, cfgDat.SubCode, System.Convert.ToDouble(cfgDat.Value));
                            }

                            // Par items are written after the Cfg items. For a code and subCode
                            // pair present in both lists, the Par value is the one that remains.
                            // Par items are not checked again when other parameters change.
                            for (int parIndex = 0; parIndex < cfgTab.Par.Length; parIndex++)
                            {
                                ParDat parDat = cfgTab.Par[parIndex];
                                dependencyFacade.SetValue(codeOffset + parDat.Code, parDat.SubCode, System.Convert.ToDouble(parDat.Value));
                            }
                            // Stops at the first matching entry, so a later Cfg entry with the
                            // same Value is never loaded.
                            break;
                        }
                    }

                    // Code 7 is read after the table load, so a Cfg or Par item targeting 7/0
                    // decides which variant block below runs. Only the exact values 0, 10, 12, 14,
                    // 16, 20, 21, 30, 40 and 50 have blocks. Any other value gets only the group
                    // clears that follow. A null reads as 0.
                    double customerId = System.Convert.ToDouble(dependencyFacade.GetValue(codeOffset + 7, 0));
                    // Groups 700, 701, 710, 711, 712, 760, 761 and 762 are cleared whenever the
                    // selection is non-zero, even if no Cfg entry matched. The 1000 blocks refill
                    // 700 and 701, the 2000 blocks 710, 711 and 712, and the 3000 blocks 760 and
                    // 761. Clearing all of them means a switch from 2000 to 1000 leaves no 710/711
                    // assignments behind.
                    for (int subIndex = 1; subIndex < 30; subIndex++)
                    {
                        // 700/1–29. The 1000 blocks write 700 only at subindices 1–4, 7 and 8, all
                        // inside this range.
                        dependencyFacade.SetValue(codeOffset + 700, subIndex, 0.0);
                    }
                    // The highest 701 subindex a 1000 block writes is 35, in 16/1000. Every other
                    // 1000 block stops at 34, where most of them write 20000.
                    for (int subIndex = 1; subIndex < 49; subIndex++)
                    {
                        dependencyFacade.SetValue(codeOffset + 701, subIndex, 0.0);
                    }
                    // Clears 710/1–31. The 50/2000 block writes 710/30 and 710/31, the top of this
                    // range. A block writing 710/32 or higher would leave that entry in place when
                    // the next selection is made.
                    for (int subIndex = 1; subIndex < 32; subIndex++)
                    {
                        dependencyFacade.SetValue(codeOffset + 710, subIndex, 0.0);
                    }
                    // Clears 711/1–56. The highest subindex any block writes is 711/48.
                    for (int subIndex = 1; subIndex < 57; subIndex++)
                    {
                        dependencyFacade.SetValue(codeOffset + 711, subIndex, 0.0);
                    }
                    // Clears only 712/1–3. The 2000 blocks write 712/1.
                    for (int subIndex = 1; subIndex < 4; subIndex++)
                    {
                        dependencyFacade.SetValue(codeOffset + 712, subIndex, 0.0);
                    }
                    // 760/1–25. The 3000 blocks write 760 only at 1, 2 and 6–9.
                    for (int subIndex = 1; subIndex < 26; subIndex++)
                    {
                        dependencyFacade.SetValue(codeOffset + 760, subIndex, 0.0);
                    }
                    // 761/1–47. The highest 761 subindex any block writes is 26, and only the 3000
                    // blocks with code 7 = 20, 21, 30, 40 or 50 write it.
                    for (int subIndex = 1; subIndex < 48; subIndex++)
                    {
                        dependencyFacade.SetValue(codeOffset + 761, subIndex, 0.0);
                    }
                    // Clears 762/1–7. No block below writes 762, so after any non-zero selection
                    // these subindices are zero.
                    for (int subIndex = 1; subIndex < 8; subIndex++)
                    {
                        dependencyFacade.SetValue(codeOffset + 762, subIndex, 0.0);
                    }

                    // The blocks are keyed on exact pairs of code 7 and the selection, and the
                    // conditions exclude each other, so at most one block runs. Each one ends by
                    // writing the selection plus the code 7 value to code 8; here 1000 + 0 = 1000.
                    // Its 2995 writes use 200–205 and 211–213. The 2000 blocks use 214–223 and
                    // 233, and the 3000 blocks 235–242, with extra subindices in some variants.
                    if (customerId == 0 && newValue == 1000.0)
                    {
                        // 458 is cleared again before its list is written. The earlier clear runs
                        // only when a Cfg entry matched, and this one also drops any 458 values
                        // the table load put there.
                        for (int subIndex = 1; subIndex < 61; subIndex++)
                        {
                            dependencyFacade.SetValue(codeOffset + 458, subIndex, 0.0);
                        }
                        // 458/1–3 hold 100, 101 and 102 in every 1000 and 3000 block. None of
                        // these three gets a 2994 entry in any block, while every other 458 entry
                        // in every block has a 2994 entry at the same subindex.
                        dependencyFacade.SetValue(codeOffset + 458, 1, 100.0);
                        dependencyFacade.SetValue(codeOffset + 458, 2, 101.0);
                        dependencyFacade.SetValue(codeOffset + 458, 3, 102.0);
                        // 150 at slot 10 is the marker that the inference in the else branch maps
                        // back to 1000, and slots 4–9 stay zero. The 2994 entry with subindex 150
                        // below goes with it. In these blocks the 2994 subindices are the same
                        // numbers entered into 458 above, so keep the two lists in step.
                        dependencyFacade.SetValue(codeOffset + 458, 10, 150.0);
                        //Option LC1-D
                        dependencyFacade.SetValue(codeOffset + 2994, 150, 81);
                        // 2995/200 = 4244594133 is shared with the 10/1000, 16/1000 and 21/1000
                        // blocks. The 12, 14 and 20 blocks use 4244594645, and the 30, 40 and 50
                        // blocks use other values.
                        dependencyFacade.SetValue(codeOffset + 2995, 200, 4244594133U);
                        // 522197 at 2995/201 appears only in this block. Every other 1000 block
                        // writes a different value here.
                        dependencyFacade.SetValue(codeOffset + 2995, 201, 522197);
                        dependencyFacade.SetValue(codeOffset + 2995, 202, 524368);
                        // 2995/203 = 4294705152 is shared only with the 12/1000 block.
                        dependencyFacade.SetValue(codeOffset + 2995, 203, 4294705152U);
                        dependencyFacade.SetValue(codeOffset + 2995, 204, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 205, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 211, 4294903111U);
                        dependencyFacade.SetValue(codeOffset + 2995, 212, 4294901760U);
                        // The code 7 = 0 blocks write 2995 only inside their family range.
                        // 2995/17, 21 and 109–115, which the blocks with a non-zero code 7 write,
                        // keep whatever an earlier selection left. Example: after the 10/1000
                        // block, selecting 1000 with code 7 = 0 leaves 2995/114 at 4294137173, and
                        // the 2994 entries at 103–106, 17 and 15 also stay.
                        dependencyFacade.SetValue(codeOffset + 2995, 213, 4294923600U);

                        //DataSet konvertieren
                        dependencyFacade.SetValue(codeOffset + 8, 0, 1000);
                    }
                    // Runs for code 7 = 0 with selection 2000. Marker 153 sits at 458/12, with
                    // slots 4–11 zero, and the block ends by writing 2000 + 0 = 2000 to code 8. No
                    // assignments to 710, 711 or 712 are made here, so they stay cleared.
                    if (customerId == 0 && newValue == 2000.0)
                    {
                        for (int subIndex = 1; subIndex < 61; subIndex++)
                        {
                            dependencyFacade.SetValue(codeOffset + 458, subIndex, 0.0);
                        }
                        // In the 2000 blocks, subindices 1 and 2 hold 101 and 100, the reverse of
                        // the 1000 and 3000 blocks.
                        dependencyFacade.SetValue(codeOffset + 458, 1, 101.0);
                        dependencyFacade.SetValue(codeOffset + 458, 2, 100.0);
                        // 458/3 holds 102 in every block of every family.
                        dependencyFacade.SetValue(codeOffset + 458, 3, 102.0);
                        // Slots 4–11 keep the zero the clear wrote. The inference scan does not
                        // stop at zero slots, so it still reaches slot 12.
                        dependencyFacade.SetValue(codeOffset + 458, 12, 153.0);

                        //Option LC1-D
                        dependencyFacade.SetValue(codeOffset + 2994, 153, 101.0);
                        // This 214–233 list matches the 10/2000 block value for value. The 12/2000
                        // block differs at 215, 216, 218 and 222.
                        dependencyFacade.SetValue(codeOffset + 2995, 214, 4294967253.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 215, 4294923607.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 216, 483317.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 217, 21845.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 218, 4294505813.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 219, 4294901761.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 220, 4294901760.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 221, 4294925312.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 222, 4294907861.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 223, 4294901760.0);
                        // Every 2000 block writes 2995/233, always with 4294918319.
                        dependencyFacade.SetValue(codeOffset + 2995, 233, 4294918319.0);

                        //DataSet konvertieren
                        dependencyFacade.SetValue(codeOffset + 8, 0, 2000);
                    }
                    // Runs for code 7 = 0 with selection 3000. Marker 156 sits at 458/9, and the
                    // block ends by writing 3000 to code 8. 760 and 761 stay cleared.
                    if (customerId == 0 && newValue == 3000.0)
                    {
                        for (int subIndex = 1; subIndex < 61; subIndex++)
                        {
                            dependencyFacade.SetValue(codeOffset + 458, subIndex, 0.0);
                        }
                        // As in the 1000 blocks, 458 starts with 100, 101, 102. To the inference
                        // scan, only the marker 156 at slot 9 tells this list apart from the
                        // 0/1000 list.
                        dependencyFacade.SetValue(codeOffset + 458, 1, 100.0);
                        dependencyFacade.SetValue(codeOffset + 458, 2, 101.0);
                        dependencyFacade.SetValue(codeOffset + 458, 3, 102.0);
                        dependencyFacade.SetValue(codeOffset + 458, 9, 156.0);

                        //Option LC1-D
                        dependencyFacade.SetValue(codeOffset + 2994, 156, 100);
                        // 235–242 match the 10/3000 block value for value. The 12/3000 block
                        // differs at 235–238.
                        dependencyFacade.SetValue(codeOffset + 2995, 235, 4294923733U);
                        dependencyFacade.SetValue(codeOffset + 2995, 236, 16768853);
                        dependencyFacade.SetValue(codeOffset + 2995, 237, 24405);
                        dependencyFacade.SetValue(codeOffset + 2995, 238, 4290794837U);
                        dependencyFacade.SetValue(codeOffset + 2995, 239, 4294901781U);
                        dependencyFacade.SetValue(codeOffset + 2995, 240, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 241, 4294901760U);
                        // 240, 241 and 242 hold 4294901760 in every 3000 block.
                        dependencyFacade.SetValue(codeOffset + 2995, 242, 4294901760U);
                        //DataSet konvertieren
                        dependencyFacade.SetValue(codeOffset + 8, 0, 3000);
                    }
                    // Runs for code 7 = 10 with selection 1000 and writes 10 + 1000 = 1010 to code
                    // 8. 458 holds ten entries with marker 150 at slot 10. 621/110 gets 1015, as
                    // in every 1000 block with a non-zero code 7. 700 and 701 are refilled here
                    // after the clear above.
                    if (customerId == 10 && newValue == 1000.0)
                    {
                        for (int subIndex = 1; subIndex < 61; subIndex++)
                        {
                            dependencyFacade.SetValue(codeOffset + 458, subIndex, 0.0);
                        }
                        dependencyFacade.SetValue(codeOffset + 458, 1, 100.0);
                        dependencyFacade.SetValue(codeOffset + 458, 2, 101.0);
                        dependencyFacade.SetValue(codeOffset + 458, 3, 102.0);
                        // Slots 4–9 hold 103, 105, 104, 106, 17 and 15, and each gets a 2994 entry
                        // below at the same number. The marker stays at slot 10, as in 0/1000.
                        dependencyFacade.SetValue(codeOffset + 458, 4, 103.0);
                        dependencyFacade.SetValue(codeOffset + 458, 5, 105.0);
                        dependencyFacade.SetValue(codeOffset + 458, 6, 104.0);
                        dependencyFacade.SetValue(codeOffset + 458, 7, 106.0);
                        dependencyFacade.SetValue(codeOffset + 458, 8, 17.0);
                        dependencyFacade.SetValue(codeOffset + 458, 9, 15.0);
                        dependencyFacade.SetValue(codeOffset + 458, 10, 150.0);

                        // 621 is cleared only when a Cfg entry matched. Without a match, the 621
                        // values set here replace only the subindices written; other 621 entries
                        // keep their earlier values.
                        dependencyFacade.SetValue(codeOffset + 621, 2, 1000.0);
                        dependencyFacade.SetValue(codeOffset + 621, 110, 1015.0);

                        // The order of writes inside a block has no effect, because every line
                        // targets a different code and subindex, so writing 700/7 before 700/3
                        // gives the same result. The 700 list here, 20005, 20005, 20012, 20013 at
                        // 1–4 and 16000 at 7, recurs unchanged in the 12, 14 and 16 1000 blocks.
                        dependencyFacade.SetValue(codeOffset + 700, 1, 20005.0);
                        dependencyFacade.SetValue(codeOffset + 700, 2, 20005.0);
                        dependencyFacade.SetValue(codeOffset + 700, 7, 16000.0);
                        dependencyFacade.SetValue(codeOffset + 700, 3, 20012.0);
                        dependencyFacade.SetValue(codeOffset + 700, 4, 20013.0);

                        // 701 gets six entries: 2, 4, 8, 9, 10 and 34. 701/34 holds 20000, as in
                        // every 1000 block except 16/1000, which puts 16002 there.
                        dependencyFacade.SetValue(codeOffset + 701, 4, 16002.0);
                        dependencyFacade.SetValue(codeOffset + 701, 8, 16003.0);
                        dependencyFacade.SetValue(codeOffset + 701, 9, 16000.0);
                        dependencyFacade.SetValue(codeOffset + 701, 10, 16001.0);
                        dependencyFacade.SetValue(codeOffset + 701, 2, 16008.0);
                        dependencyFacade.SetValue(codeOffset + 701, 34, 20000.0);

                        //Option LC1-D
                        dependencyFacade.SetValue(codeOffset + 2994, 150, 81);
                        // 2994/103 = 3145737 is also written by every 1000 and 3000 block with
                        // code 7 = 10, 12, 14 or 16, and by 20/1000.
                        dependencyFacade.SetValue(codeOffset + 2994, 103, 3145737);
                        // 2994/104 = 152 is shared with 12/1000. The 14/1000 and 16/1000 blocks
                        // write 162, and the 3000 blocks with code 7 from 10 to 16 write 165.
                        dependencyFacade.SetValue(codeOffset + 2994, 104, 152);
                        dependencyFacade.SetValue(codeOffset + 2994, 105, 2490378);
                        dependencyFacade.SetValue(codeOffset + 2994, 106, 1835160);
                        dependencyFacade.SetValue(codeOffset + 2994, 17, 1310730);
                        dependencyFacade.SetValue(codeOffset + 2994, 15, 10);
                        // Every 1000 and 3000 block with a non-zero code 7 writes 4253504853 to
                        // 2995/17. The 2000 blocks write 67786069 there.
                        dependencyFacade.SetValue(codeOffset + 2995, 17, 4253504853U);
                        dependencyFacade.SetValue(codeOffset + 2995, 21, 1004885);
                        dependencyFacade.SetValue(codeOffset + 2995, 109, 2075296);
                        // Every block with a non-zero code 7 writes 0 to 2995/110, and no code 7 =
                        // 0 block does. 2995 is not among the cleared codes, so this write
                        // replaces any value a table item put there during the load above.
                        dependencyFacade.SetValue(codeOffset + 2995, 110, 0);
                        // 2995/112 = 4294923277 recurs in the 12, 14 and 16 1000 blocks. The 20
                        // and 21 blocks write 4294925327, the 30 and 40 blocks 4294923271, and the
                        // 50 block 4294923319.
                        dependencyFacade.SetValue(codeOffset + 2995, 112, 4294923277U);
                        dependencyFacade.SetValue(codeOffset + 2995, 114, 4294137173U);
                        dependencyFacade.SetValue(codeOffset + 2995, 115, 4294923521U);
                        dependencyFacade.SetValue(codeOffset + 2995, 200, 4244594133U);
                        dependencyFacade.SetValue(codeOffset + 2995, 201, 2095061);
                        dependencyFacade.SetValue(codeOffset + 2995, 202, 524368);
                        // 2995/203 = 4294705216, as in 16/1000 and 21/1000.
                        dependencyFacade.SetValue(codeOffset + 2995, 203, 4294705216U);
                        dependencyFacade.SetValue(codeOffset + 2995, 204, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 205, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 211, 4294903111U);
                        dependencyFacade.SetValue(codeOffset + 2995, 212, 4294901760U);
                        // 2995/212 = 4294901760 and 2995/213 = 4294923600 in every 1000 block.
                        dependencyFacade.SetValue(codeOffset + 2995, 213, 4294923600U);

                        // DataSet konvertieren
                        dependencyFacade.SetValue(codeOffset + 8, 0, 1010);
                    }
                    // Runs for code 7 = 10 with selection 2000 and writes 2010 to code 8. 458
                    // holds twelve entries with marker 153 at slot 12. 621/110 gets 1108, the
                    // value every 2000 block with a non-zero code 7 uses.
                    if (customerId == 10 && newValue == 2000.0)
                    {
                        for (int subIndex = 1; subIndex < 61; subIndex++)
                        {
                            dependencyFacade.SetValue(codeOffset + 458, subIndex, 0.0);
                        }
                        // The list runs 101, 100, 102, then 15, 17, 105, 103, 20, 104, 106 and 74
                        // before the marker. The 12, 14 and 16 2000 blocks write exactly this
                        // list.
                        dependencyFacade.SetValue(codeOffset + 458, 1, 101.0);
                        dependencyFacade.SetValue(codeOffset + 458, 2, 100.0);
                        dependencyFacade.SetValue(codeOffset + 458, 3, 102.0);
                        dependencyFacade.SetValue(codeOffset + 458, 4, 15.0);
                        dependencyFacade.SetValue(codeOffset + 458, 5, 17.0);
                        dependencyFacade.SetValue(codeOffset + 458, 6, 105.0);
                        dependencyFacade.SetValue(codeOffset + 458, 7, 103.0);
                        dependencyFacade.SetValue(codeOffset + 458, 8, 20.0);
                        dependencyFacade.SetValue(codeOffset + 458, 9, 104.0);
                        dependencyFacade.SetValue(codeOffset + 458, 10, 106.0);
                        dependencyFacade.SetValue(codeOffset + 458, 11, 74.0);
                        dependencyFacade.SetValue(codeOffset + 458, 12, 153.0);

                        // 621/99 = 1118 and 621/2 = 1101 appear in every 2000 block with a
                        // non-zero code 7 except 50/2000, which writes 16175 and 16174 there.
                        dependencyFacade.SetValue(codeOffset + 621, 2, 1101.0);
                        dependencyFacade.SetValue(codeOffset + 621, 99, 1118.0);
                        dependencyFacade.SetValue(codeOffset + 621, 110, 1108.0);

                        // 622 is cleared only when a Cfg entry matched. Writing 0 here keeps 622/1
                        // at zero in both cases.
                        dependencyFacade.SetValue(codeOffset + 622, 1, 0.0);

                        // 710 gets ten entries. The 12, 14 and 16 2000 blocks write the same ten
                        // slots with the same values.
                        dependencyFacade.SetValue(codeOffset + 710, 1, 20005.0);
                        dependencyFacade.SetValue(codeOffset + 710, 2, 20005.0);
                        dependencyFacade.SetValue(codeOffset + 710, 3, 20012.0);
                        dependencyFacade.SetValue(codeOffset + 710, 4, 20013.0);
                        dependencyFacade.SetValue(codeOffset + 710, 5, 16000.0);
                        dependencyFacade.SetValue(codeOffset + 710, 9, 20026.0);
                        dependencyFacade.SetValue(codeOffset + 710, 10, 20027.0);
                        dependencyFacade.SetValue(codeOffset + 710, 11, 20028.0);
                        dependencyFacade.SetValue(codeOffset + 710, 27, 20000.0);
                        dependencyFacade.SetValue(codeOffset + 710, 28, 20000.0);

                        // 711 gets entries at 2, 11, 12, 13, 26, 45 and 46. The 12/2000 block
                        // leaves out 12 and 13, and the 14/2000 block puts 16000 and 16001 at 12
                        // and 13 instead of 16002 and 16003.
                        dependencyFacade.SetValue(codeOffset + 711, 2, 16008.0);
                        dependencyFacade.SetValue(codeOffset + 711, 11, 20000.0);
                        dependencyFacade.SetValue(codeOffset + 711, 12, 16002.0);
                        dependencyFacade.SetValue(codeOffset + 711, 13, 16003.0);
                        dependencyFacade.SetValue(codeOffset + 711, 26, 16005.0);
                        dependencyFacade.SetValue(codeOffset + 711, 45, 20000.0);
                        dependencyFacade.SetValue(codeOffset + 711, 46, 16004.0);

                        // Writes the same zero the clear of 712 already left at 712/1.
                        dependencyFacade.SetValue(codeOffset + 712, 1, 0.0);

                        //Option LC1-D
                        dependencyFacade.SetValue(codeOffset + 2994, 15, 10.0);
                        // 2994/17 = 1048586 also appears in the 12, 14, 16, 30, 40 and 50 2000
                        // blocks. 21/2000 writes 3538954, and the 0/2000 and 20/2000 blocks, whose
                        // 458 lists hold no 17, write no 2994/17.
                        dependencyFacade.SetValue(codeOffset + 2994, 17, 1048586.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 105, 2228234.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 103, 2883594.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 20, 5373962.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 104, 393406.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 106, 1179838.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 74, 4194494.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 153, 101.0);
                        // Every 2000 block that writes 2995/17, which is all of them except
                        // 0/2000, uses 67786069.
                        dependencyFacade.SetValue(codeOffset + 2995, 17, 67786069.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 27, 1004885.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 28, 21845.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 21, 808277.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 114, 4294071637.0);
                        // 2995/109 = 941206176 is shared with 16/2000. 12/2000 writes 940681888,
                        // and 14/2000 writes 941075104.
                        dependencyFacade.SetValue(codeOffset + 2995, 109, 941206176.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 110, 0.0);
                        // 2995/112 = 4294924285, as in 16/2000. The 12, 14, 30 and 40 2000 blocks
                        // write 4294924279.
                        dependencyFacade.SetValue(codeOffset + 2995, 112, 4294924285.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 115, 4294923647.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 214, 4294967253.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 215, 4294923607.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 216, 483317.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 217, 21845.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 218, 4294505813.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 219, 4294901761.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 220, 4294901760.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 221, 4294925312.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 222, 4294907861.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 223, 4294901760.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 233, 4294918319.0);

                        // DataSet konvertieren
                        dependencyFacade.SetValue(codeOffset + 8, 0, 2010);
                    }
                    // Runs for code 7 = 10 with selection 3000 and writes 3010 to code 8. 458
                    // holds nine entries with marker 156 at slot 9. 621/110 gets 1212, as in the
                    // other 3000 blocks with a non-zero code 7. Only 760 and 761 are refilled.
                    if (customerId == 10 && newValue == 3000.0)
                    {
                        for (int subIndex = 1; subIndex < 61; subIndex++)
                        {
                            dependencyFacade.SetValue(codeOffset + 458, subIndex, 0.0);
                        }
                        // Nine entries: the 10/1000 list without 106, with 17 and 15 moved up one
                        // slot and the marker at 9.
                        dependencyFacade.SetValue(codeOffset + 458, 1, 100.0);
                        dependencyFacade.SetValue(codeOffset + 458, 2, 101.0);
                        dependencyFacade.SetValue(codeOffset + 458, 3, 102.0);
                        dependencyFacade.SetValue(codeOffset + 458, 4, 103.0);
                        dependencyFacade.SetValue(codeOffset + 458, 5, 105.0);
                        dependencyFacade.SetValue(codeOffset + 458, 6, 104.0);
                        dependencyFacade.SetValue(codeOffset + 458, 7, 17.0);
                        dependencyFacade.SetValue(codeOffset + 458, 8, 15.0);
                        dependencyFacade.SetValue(codeOffset + 458, 9, 156.0);

                        dependencyFacade.SetValue(codeOffset + 621, 110, 1212.0);

                        // 760 gets 1, 2, 6, 7 and 8, with 20005, 20005, 20012, 20013 and 16000.
                        // The 12, 14 and 16 3000 blocks write the same.
                        dependencyFacade.SetValue(codeOffset + 760, 1, 20005.0);
                        dependencyFacade.SetValue(codeOffset + 760, 2, 20005.0);
                        dependencyFacade.SetValue(codeOffset + 760, 6, 20012.0);
                        dependencyFacade.SetValue(codeOffset + 760, 7, 20013.0);
                        dependencyFacade.SetValue(codeOffset + 760, 8, 16000.0);

                        // Only this block puts 16002 at 761/2. The 12 to 30 3000 blocks put 16008
                        // there, 50/3000 puts 16142, and 40/3000 writes 16008 to 761/1 instead.
                        dependencyFacade.SetValue(codeOffset + 761, 2, 16002.0);
                        dependencyFacade.SetValue(codeOffset + 761, 6, 16003.0);
                        dependencyFacade.SetValue(codeOffset + 761, 7, 20000.0);
                        dependencyFacade.SetValue(codeOffset + 761, 12, 16000.0);
                        dependencyFacade.SetValue(codeOffset + 761, 13, 16001.0);

                        //Option LC1-D
                        dependencyFacade.SetValue(codeOffset + 2994, 156, 100);
                        dependencyFacade.SetValue(codeOffset + 2994, 103, 3145737);
                        dependencyFacade.SetValue(codeOffset + 2994, 104, 165);
                        dependencyFacade.SetValue(codeOffset + 2994, 105, 2490378);
                        dependencyFacade.SetValue(codeOffset + 2994, 17, 1310730);
                        dependencyFacade.SetValue(codeOffset + 2994, 15, 10);
                        dependencyFacade.SetValue(codeOffset + 2995, 17, 4253504853U);
                        dependencyFacade.SetValue(codeOffset + 2995, 21, 1004885);
                        dependencyFacade.SetValue(codeOffset + 2995, 109, 2075296);
                        dependencyFacade.SetValue(codeOffset + 2995, 110, 0);
                        // 2995/112 = 4294923528 is shared with 12/3000. 14/3000 writes 4294923533,
                        // 50/3000 writes 4294923540, and the 16, 20, 21, 30 and 40 3000 blocks
                        // write 4294923524.
                        dependencyFacade.SetValue(codeOffset + 2995, 112, 4294923528U);
                        dependencyFacade.SetValue(codeOffset + 2995, 114, 4294137173U);
                        dependencyFacade.SetValue(codeOffset + 2995, 115, 4294923605U);
                        dependencyFacade.SetValue(codeOffset + 2995, 235, 4294923733U);
                        dependencyFacade.SetValue(codeOffset + 2995, 236, 16768853);
                        dependencyFacade.SetValue(codeOffset + 2995, 237, 24405);
                        dependencyFacade.SetValue(codeOffset + 2995, 238, 4290794837U);
                        dependencyFacade.SetValue(codeOffset + 2995, 239, 4294901781U);
                        dependencyFacade.SetValue(codeOffset + 2995, 240, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 241, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 242, 4294901760U);

                        // DataSet konvertieren
                        dependencyFacade.SetValue(codeOffset + 8, 0, 3010);
                    }

                    // Runs for code 7 = 12 with selection 1000 and writes 1012 to code 8. This
                    // block places one assignment at 701/3, where the 10/1000 block uses 701/4.
                    // Its 2995/200 value also differs from that block.
                    if (customerId == 12 && newValue == 1000.0)
                    {
                        for (int subIndex = 1; subIndex < 61; subIndex++)
                        {
                            dependencyFacade.SetValue(codeOffset + 458, subIndex, 0.0);
                        }
                        dependencyFacade.SetValue(codeOffset + 458, 1, 100.0);
                        dependencyFacade.SetValue(codeOffset + 458, 2, 101.0);
                        dependencyFacade.SetValue(codeOffset + 458, 3, 102.0);
                        dependencyFacade.SetValue(codeOffset + 458, 4, 103.0);
                        dependencyFacade.SetValue(codeOffset + 458, 5, 105.0);
                        dependencyFacade.SetValue(codeOffset + 458, 6, 104.0);
                        dependencyFacade.SetValue(codeOffset + 458, 7, 106.0);
                        dependencyFacade.SetValue(codeOffset + 458, 8, 17.0);
                        dependencyFacade.SetValue(codeOffset + 458, 9, 15.0);
                        dependencyFacade.SetValue(codeOffset + 458, 10, 150.0);

                        dependencyFacade.SetValue(codeOffset + 621, 2, 1000.0);
                        dependencyFacade.SetValue(codeOffset + 621, 110, 1015.0);

                        dependencyFacade.SetValue(codeOffset + 700, 1, 20005.0);
                        dependencyFacade.SetValue(codeOffset + 700, 2, 20005.0);
                        dependencyFacade.SetValue(codeOffset + 700, 7, 16000.0);
                        dependencyFacade.SetValue(codeOffset + 700, 3, 20012.0);
                        dependencyFacade.SetValue(codeOffset + 700, 4, 20013.0);

                        dependencyFacade.SetValue(codeOffset + 701, 3, 16002.0);
                        dependencyFacade.SetValue(codeOffset + 701, 8, 16003.0);
                        dependencyFacade.SetValue(codeOffset + 701, 9, 16000.0);
                        dependencyFacade.SetValue(codeOffset + 701, 10, 16001.0);
                        dependencyFacade.SetValue(codeOffset + 701, 2, 16008.0);
                        dependencyFacade.SetValue(codeOffset + 701, 34, 20000.0);

                        //Option LC1-D
                        dependencyFacade.SetValue(codeOffset + 2994, 150, 81);
                        // The 2994 list matches 10/1000 entry for entry, 150 = 81 included. Apart
                        // from the code 8 value, this block differs from 10/1000 only at 701/3
                        // against 701/4, at 2995/200, and at 2995/203, which is 4294705152 here.
                        dependencyFacade.SetValue(codeOffset + 2994, 103, 3145737);
                        dependencyFacade.SetValue(codeOffset + 2994, 104, 152);
                        dependencyFacade.SetValue(codeOffset + 2994, 105, 2490378);
                        dependencyFacade.SetValue(codeOffset + 2994, 106, 1835160);
                        dependencyFacade.SetValue(codeOffset + 2994, 17, 1310730);
                        dependencyFacade.SetValue(codeOffset + 2994, 15, 10);
                        dependencyFacade.SetValue(codeOffset + 2995, 17, 4253504853U);
                        dependencyFacade.SetValue(codeOffset + 2995, 21, 1004885);
                        dependencyFacade.SetValue(codeOffset + 2995, 109, 2075296);
                        dependencyFacade.SetValue(codeOffset + 2995, 110, 0);
                        dependencyFacade.SetValue(codeOffset + 2995, 112, 4294923277U);
                        dependencyFacade.SetValue(codeOffset + 2995, 114, 4294137173U);
                        dependencyFacade.SetValue(codeOffset + 2995, 115, 4294923521U);
                        dependencyFacade.SetValue(codeOffset + 2995, 200, 4244594645U);
                        dependencyFacade.SetValue(codeOffset + 2995, 201, 2095061);
                        dependencyFacade.SetValue(codeOffset + 2995, 202, 524368);
                        dependencyFacade.SetValue(codeOffset + 2995, 203, 4294705152U);
                        dependencyFacade.SetValue(codeOffset + 2995, 204, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 205, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 211, 4294903111U);
                        dependencyFacade.SetValue(codeOffset + 2995, 212, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 213, 4294923600U);

                        // DataSet konvertieren
                        dependencyFacade.SetValue(codeOffset + 8, 0, 1012);
                    }
                    // Runs for code 7 = 12 with selection 2000 and writes 2012 to code 8. 711/47
                    // is set to 0 explicitly, and 711/45 and 711/46 carry different values from
                    // the 10/2000 block.
                    if (customerId == 12 && newValue == 2000.0)
                    {
                        for (int subIndex = 1; subIndex < 61; subIndex++)
                        {
                            dependencyFacade.SetValue(codeOffset + 458, subIndex, 0.0);
                        }
                        dependencyFacade.SetValue(codeOffset + 458, 1, 101.0);
                        dependencyFacade.SetValue(codeOffset + 458, 2, 100.0);
                        dependencyFacade.SetValue(codeOffset + 458, 3, 102.0);
                        dependencyFacade.SetValue(codeOffset + 458, 4, 15.0);
                        dependencyFacade.SetValue(codeOffset + 458, 5, 17.0);
                        dependencyFacade.SetValue(codeOffset + 458, 6, 105.0);
                        dependencyFacade.SetValue(codeOffset + 458, 7, 103.0);
                        dependencyFacade.SetValue(codeOffset + 458, 8, 20.0);
                        dependencyFacade.SetValue(codeOffset + 458, 9, 104.0);
                        dependencyFacade.SetValue(codeOffset + 458, 10, 106.0);
                        dependencyFacade.SetValue(codeOffset + 458, 11, 74.0);
                        dependencyFacade.SetValue(codeOffset + 458, 12, 153.0);

                        dependencyFacade.SetValue(codeOffset + 621, 2, 1101.0);
                        dependencyFacade.SetValue(codeOffset + 621, 99, 1118.0);
                        dependencyFacade.SetValue(codeOffset + 621, 110, 1108.0);

                        dependencyFacade.SetValue(codeOffset + 622, 1, 0.0);

                        dependencyFacade.SetValue(codeOffset + 710, 1, 20005.0);
                        dependencyFacade.SetValue(codeOffset + 710, 2, 20005.0);
                        dependencyFacade.SetValue(codeOffset + 710, 3, 20012.0);
                        dependencyFacade.SetValue(codeOffset + 710, 4, 20013.0);
                        dependencyFacade.SetValue(codeOffset + 710, 5, 16000.0);
                        dependencyFacade.SetValue(codeOffset + 710, 9, 20026.0);
                        dependencyFacade.SetValue(codeOffset + 710, 10, 20027.0);
                        dependencyFacade.SetValue(codeOffset + 710, 11, 20028.0);
                        dependencyFacade.SetValue(codeOffset + 710, 27, 20000.0);
                        dependencyFacade.SetValue(codeOffset + 710, 28, 20000.0);

                        // Without 711/12 and 711/13, which the 10/2000 block sets, those two keep
                        // the zero from the 711 clear.
                        dependencyFacade.SetValue(codeOffset + 711, 2, 16008.0);
                        dependencyFacade.SetValue(codeOffset + 711, 11, 20000.0);
                        dependencyFacade.SetValue(codeOffset + 711, 26, 16005.0);
                        dependencyFacade.SetValue(codeOffset + 711, 45, 16004.0);
                        dependencyFacade.SetValue(codeOffset + 711, 46, 16003.0);
                        dependencyFacade.SetValue(codeOffset + 711, 47, 0.0);

                        dependencyFacade.SetValue(codeOffset + 712, 1, 0.0);

                        //Option LC1-D
                        dependencyFacade.SetValue(codeOffset + 2994, 15, 10.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 17, 1048586.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 105, 2228234.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 103, 2883594.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 20, 5373962.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 104, 393406.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 106, 1179838.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 74, 4194494.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 153, 101.0);

                        // 2995/27 = 480597 is shared with 14/2000 and 16/2000. 2995/109 =
                        // 940681888 appears in no other block. 2995/112 = 4294924279 is shared
                        // with the 14, 30 and 40 2000 blocks.
                        dependencyFacade.SetValue(codeOffset + 2995, 17, 67786069.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 21, 808277.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 27, 480597.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 28, 21845.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 109, 940681888.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 110, 0.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 112, 4294924279.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 114, 4294071637.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 115, 4294923647.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 214, 4294967253.0);
                        // 215 = 4294923605 and 218 = 4294505845 are shared with 14/2000 and
                        // 16/2000. 216 = 480757 is shared with 20/2000.
                        dependencyFacade.SetValue(codeOffset + 2995, 215, 4294923605.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 216, 480757.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 217, 21845.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 218, 4294505845.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 219, 4294901761.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 220, 4294901760.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 221, 4294925312.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 222, 4294909909.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 223, 4294901760.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 233, 4294918319.0);


                        // DataSet konvertieren
                        dependencyFacade.SetValue(codeOffset + 8, 0, 2012);
                    }
                    // Runs for code 7 = 12 with selection 3000 and writes 3012 to code 8. 761 gets
                    // nine entries here, against five in the 10/3000 block.
                    if (customerId == 12 && newValue == 3000.0)
                    {
                        for (int subIndex = 1; subIndex < 61; subIndex++)
                        {
                            dependencyFacade.SetValue(codeOffset + 458, subIndex, 0.0);
                        }
                        dependencyFacade.SetValue(codeOffset + 458, 1, 100.0);
                        dependencyFacade.SetValue(codeOffset + 458, 2, 101.0);
                        dependencyFacade.SetValue(codeOffset + 458, 3, 102.0);
                        dependencyFacade.SetValue(codeOffset + 458, 4, 103.0);
                        dependencyFacade.SetValue(codeOffset + 458, 5, 105.0);
                        dependencyFacade.SetValue(codeOffset + 458, 6, 104.0);
                        dependencyFacade.SetValue(codeOffset + 458, 7, 17.0);
                        dependencyFacade.SetValue(codeOffset + 458, 8, 15.0);
                        dependencyFacade.SetValue(codeOffset + 458, 9, 156.0);

                        dependencyFacade.SetValue(codeOffset + 621, 110, 1212.0);

                        dependencyFacade.SetValue(codeOffset + 760, 1, 20005.0);
                        dependencyFacade.SetValue(codeOffset + 760, 2, 20005.0);
                        dependencyFacade.SetValue(codeOffset + 760, 6, 20012.0);
                        dependencyFacade.SetValue(codeOffset + 760, 7, 20013.0);
                        dependencyFacade.SetValue(codeOffset + 760, 8, 16000.0);

                        // 761 holds 16002 at both 7 and 9, and 16003 at both 8 and 10.
                        dependencyFacade.SetValue(codeOffset + 761, 2, 16008.0);
                        dependencyFacade.SetValue(codeOffset + 761, 7, 16002.0);
                        dependencyFacade.SetValue(codeOffset + 761, 8, 16003.0);
                        dependencyFacade.SetValue(codeOffset + 761, 9, 16002.0);
                        dependencyFacade.SetValue(codeOffset + 761, 10, 16003.0);
                        dependencyFacade.SetValue(codeOffset + 761, 12, 20000.0);
                        dependencyFacade.SetValue(codeOffset + 761, 13, 20000.0);
                        dependencyFacade.SetValue(codeOffset + 761, 15, 16000.0);
                        dependencyFacade.SetValue(codeOffset + 761, 17, 16001.0);

                        //Option LC1-D
                        dependencyFacade.SetValue(codeOffset + 2994, 156, 100);
                        dependencyFacade.SetValue(codeOffset + 2994, 103, 3145737);
                        dependencyFacade.SetValue(codeOffset + 2994, 104, 165);
                        dependencyFacade.SetValue(codeOffset + 2994, 105, 2490378);
                        dependencyFacade.SetValue(codeOffset + 2994, 17, 1310730);
                        dependencyFacade.SetValue(codeOffset + 2994, 15, 10);
                        dependencyFacade.SetValue(codeOffset + 2995, 17, 4253504853U);
                        dependencyFacade.SetValue(codeOffset + 2995, 21, 1004885);
                        dependencyFacade.SetValue(codeOffset + 2995, 109, 2075296);
                        dependencyFacade.SetValue(codeOffset + 2995, 110, 0);
                        dependencyFacade.SetValue(codeOffset + 2995, 112, 4294923528U);
                        dependencyFacade.SetValue(codeOffset + 2995, 114, 4294137173U);
                        dependencyFacade.SetValue(codeOffset + 2995, 115, 4294923605U);
                        // Only 235–238 differ from the 0/3000 and 10/3000 lists. 239–242 are the
                        // same.
                        dependencyFacade.SetValue(codeOffset + 2995, 235, 4294923765U);
                        dependencyFacade.SetValue(codeOffset + 2995, 236, 16777045);
                        dependencyFacade.SetValue(codeOffset + 2995, 237, 57213);
                        dependencyFacade.SetValue(codeOffset + 2995, 238, 4290794845U);
                        dependencyFacade.SetValue(codeOffset + 2995, 239, 4294901781U);
                        dependencyFacade.SetValue(codeOffset + 2995, 240, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 241, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 242, 4294901760U);

                        // DataSet konvertieren
                        dependencyFacade.SetValue(codeOffset + 8, 0, 3012);
                    }

                    // Runs for code 7 = 14 with selection 1000 and writes 1014 to code 8. Marker
                    // 150 sits at 458/10. 701 uses subindices 18, 19 and 31 in addition to the set
                    // shared with other 1000 blocks.
                    if (customerId == 14 && newValue == 1000.0)
                    {
                        for (int subIndex = 1; subIndex < 61; subIndex++)
                        {
                            dependencyFacade.SetValue(codeOffset + 458, subIndex, 0.0);
                        }
                        dependencyFacade.SetValue(codeOffset + 458, 1, 100.0);
                        dependencyFacade.SetValue(codeOffset + 458, 2, 101.0);
                        dependencyFacade.SetValue(codeOffset + 458, 3, 102.0);
                        dependencyFacade.SetValue(codeOffset + 458, 4, 103.0);
                        dependencyFacade.SetValue(codeOffset + 458, 5, 105.0);
                        dependencyFacade.SetValue(codeOffset + 458, 6, 104.0);
                        dependencyFacade.SetValue(codeOffset + 458, 7, 106.0);
                        dependencyFacade.SetValue(codeOffset + 458, 8, 17.0);
                        dependencyFacade.SetValue(codeOffset + 458, 9, 15.0);
                        dependencyFacade.SetValue(codeOffset + 458, 10, 150.0);

                        dependencyFacade.SetValue(codeOffset + 621, 2, 1000.0);
                        dependencyFacade.SetValue(codeOffset + 621, 110, 1015.0);

                        dependencyFacade.SetValue(codeOffset + 700, 1, 20005.0);
                        dependencyFacade.SetValue(codeOffset + 700, 2, 20005.0);
                        dependencyFacade.SetValue(codeOffset + 700, 7, 16000.0);
                        dependencyFacade.SetValue(codeOffset + 700, 3, 20012.0);
                        dependencyFacade.SetValue(codeOffset + 700, 4, 20013.0);

                        // 701/8 and 701/4 carry 16000 and 16001 here, where 10/1000 has 16003 at 8
                        // and 16002 at 4.
                        dependencyFacade.SetValue(codeOffset + 701, 18, 16002.0);
                        dependencyFacade.SetValue(codeOffset + 701, 19, 16003.0);
                        dependencyFacade.SetValue(codeOffset + 701, 8, 16000.0);
                        dependencyFacade.SetValue(codeOffset + 701, 4, 16001.0);
                        dependencyFacade.SetValue(codeOffset + 701, 2, 16008.0);
                        dependencyFacade.SetValue(codeOffset + 701, 31, 20000.0);
                        dependencyFacade.SetValue(codeOffset + 701, 34, 20000.0);

                        //Option LC1-D
                        dependencyFacade.SetValue(codeOffset + 2994, 150, 91);
                        // The 150 entry just above holds 91 here and in the 16/1000 and 20/1000
                        // blocks, against 81 in the 0, 10 and 12 1000 blocks.
                        dependencyFacade.SetValue(codeOffset + 2994, 103, 3145737);
                        dependencyFacade.SetValue(codeOffset + 2994, 104, 162);
                        dependencyFacade.SetValue(codeOffset + 2994, 105, 2490378);
                        dependencyFacade.SetValue(codeOffset + 2994, 106, 1835160);
                        dependencyFacade.SetValue(codeOffset + 2994, 17, 1310730);
                        dependencyFacade.SetValue(codeOffset + 2994, 15, 10);
                        dependencyFacade.SetValue(codeOffset + 2995, 17, 4253504853U);
                        dependencyFacade.SetValue(codeOffset + 2995, 21, 1004885);
                        dependencyFacade.SetValue(codeOffset + 2995, 109, 2075296);
                        dependencyFacade.SetValue(codeOffset + 2995, 110, 0);
                        dependencyFacade.SetValue(codeOffset + 2995, 112, 4294923277U);
                        dependencyFacade.SetValue(codeOffset + 2995, 114, 4294137173U);
                        dependencyFacade.SetValue(codeOffset + 2995, 115, 4294923521U);
                        dependencyFacade.SetValue(codeOffset + 2995, 200, 4244594645U);
                        dependencyFacade.SetValue(codeOffset + 2995, 201, 2095061);
                        // 2995/202 = 536656 and 2995/205 = 4294914048 are shared only with
                        // 20/1000. The other 1000 blocks write 524368 and 4294901760.
                        dependencyFacade.SetValue(codeOffset + 2995, 202, 536656);
                        dependencyFacade.SetValue(codeOffset + 2995, 203, 4294705155U);
                        dependencyFacade.SetValue(codeOffset + 2995, 204, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 205, 4294914048U);
                        dependencyFacade.SetValue(codeOffset + 2995, 211, 4294903111U);
                        dependencyFacade.SetValue(codeOffset + 2995, 212, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 213, 4294923600U);

                        // DataSet konvertieren
                        dependencyFacade.SetValue(codeOffset + 8, 0, 1014);
                    }
                    // Runs for code 7 = 14 with selection 2000 and writes 2014 to code 8. Marker
                    // 153 sits at 458/12.
                    if (customerId == 14 && newValue == 2000.0)
                    {
                        for (int subIndex = 1; subIndex < 61; subIndex++)
                        {
                            dependencyFacade.SetValue(codeOffset + 458, subIndex, 0.0);
                        }
                        dependencyFacade.SetValue(codeOffset + 458, 1, 101.0);
                        dependencyFacade.SetValue(codeOffset + 458, 2, 100.0);
                        dependencyFacade.SetValue(codeOffset + 458, 3, 102.0);
                        dependencyFacade.SetValue(codeOffset + 458, 4, 15.0);
                        dependencyFacade.SetValue(codeOffset + 458, 5, 17.0);
                        dependencyFacade.SetValue(codeOffset + 458, 6, 105.0);
                        dependencyFacade.SetValue(codeOffset + 458, 7, 103.0);
                        dependencyFacade.SetValue(codeOffset + 458, 8, 20.0);
                        dependencyFacade.SetValue(codeOffset + 458, 9, 104.0);
                        dependencyFacade.SetValue(codeOffset + 458, 10, 106.0);
                        dependencyFacade.SetValue(codeOffset + 458, 11, 74.0);
                        dependencyFacade.SetValue(codeOffset + 458, 12, 153.0);

                        dependencyFacade.SetValue(codeOffset + 621, 2, 1101.0);
                        dependencyFacade.SetValue(codeOffset + 621, 99, 1118.0);
                        dependencyFacade.SetValue(codeOffset + 621, 110, 1108.0);

                        dependencyFacade.SetValue(codeOffset + 622, 1, 0.0);

                        dependencyFacade.SetValue(codeOffset + 710, 1, 20005.0);
                        dependencyFacade.SetValue(codeOffset + 710, 2, 20005.0);
                        dependencyFacade.SetValue(codeOffset + 710, 3, 20012.0);
                        dependencyFacade.SetValue(codeOffset + 710, 4, 20013.0);
                        dependencyFacade.SetValue(codeOffset + 710, 5, 16000.0);
                        dependencyFacade.SetValue(codeOffset + 710, 9, 20026.0);
                        dependencyFacade.SetValue(codeOffset + 710, 10, 20027.0);
                        dependencyFacade.SetValue(codeOffset + 710, 11, 20028.0);
                        dependencyFacade.SetValue(codeOffset + 710, 27, 20000.0);
                        dependencyFacade.SetValue(codeOffset + 710, 28, 20000.0);

                        dependencyFacade.SetValue(codeOffset + 711, 2, 16008.0);
                        dependencyFacade.SetValue(codeOffset + 711, 11, 20000.0);
                        // 711/12 and 711/13 get 16000 and 16001, where 10/2000 has 16002 and
                        // 16003. 711/45 = 16004, 711/46 = 16003 and the 0 at 47 follow the 12/2000
                        // block.
                        dependencyFacade.SetValue(codeOffset + 711, 12, 16000.0);
                        dependencyFacade.SetValue(codeOffset + 711, 13, 16001.0);
                        dependencyFacade.SetValue(codeOffset + 711, 26, 16005.0);
                        dependencyFacade.SetValue(codeOffset + 711, 45, 16004.0);
                        dependencyFacade.SetValue(codeOffset + 711, 46, 16003.0);
                        dependencyFacade.SetValue(codeOffset + 711, 47, 0.0);

                        dependencyFacade.SetValue(codeOffset + 712, 1, 0.0);

                        //Option LC1-D
                        dependencyFacade.SetValue(codeOffset + 2994, 15, 10.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 17, 1048586.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 105, 2228234.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 103, 2883594.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 20, 5373962.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 104, 393406.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 106, 1179838.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 74, 4194494.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 153, 101.0);

                        dependencyFacade.SetValue(codeOffset + 2995, 17, 67786069.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 21, 808277.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 27, 480597.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 28, 21845.0);
                        // 2995/109 = 941075104 appears in no other block.
                        dependencyFacade.SetValue(codeOffset + 2995, 109, 941075104.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 110, 0.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 112, 4294924279.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 114, 4294071637.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 115, 4294923647.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 214, 4294967253.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 215, 4294923605.0);
                        // 216 = 483317, as in 0/2000 and 10/2000, while 215 and 218 follow
                        // 12/2000.
                        dependencyFacade.SetValue(codeOffset + 2995, 216, 483317.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 217, 21845.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 218, 4294505845.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 219, 4294901761.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 220, 4294901760.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 221, 4294925312.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 222, 4294909909.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 223, 4294901760.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 233, 4294918319.0);

                        // DataSet konvertieren
                        dependencyFacade.SetValue(codeOffset + 8, 0, 2014);
                    }
                    // Runs for code 7 = 14 with selection 3000 and writes 3014 to code 8. 761 is
                    // filled at slots 2, 7–10 and 12–17.
                    if (customerId == 14 && newValue == 3000.0)
                    {
                        for (int subIndex = 1; subIndex < 61; subIndex++)
                        {
                            dependencyFacade.SetValue(codeOffset + 458, subIndex, 0.0);
                        }
                        dependencyFacade.SetValue(codeOffset + 458, 1, 100.0);
                        dependencyFacade.SetValue(codeOffset + 458, 2, 101.0);
                        dependencyFacade.SetValue(codeOffset + 458, 3, 102.0);
                        dependencyFacade.SetValue(codeOffset + 458, 4, 103.0);
                        dependencyFacade.SetValue(codeOffset + 458, 5, 105.0);
                        dependencyFacade.SetValue(codeOffset + 458, 6, 104.0);
                        dependencyFacade.SetValue(codeOffset + 458, 7, 17.0);
                        dependencyFacade.SetValue(codeOffset + 458, 8, 15.0);
                        dependencyFacade.SetValue(codeOffset + 458, 9, 156.0);

                        dependencyFacade.SetValue(codeOffset + 621, 110, 1212.0);

                        dependencyFacade.SetValue(codeOffset + 760, 1, 20005.0);
                        dependencyFacade.SetValue(codeOffset + 760, 2, 20005.0);
                        dependencyFacade.SetValue(codeOffset + 760, 6, 20012.0);
                        dependencyFacade.SetValue(codeOffset + 760, 7, 20013.0);
                        dependencyFacade.SetValue(codeOffset + 760, 8, 16000.0);

                        // 761/14–17 hold 16001, 16000, 16005 and 16004. Of this block's 761 slots,
                        // 16/3000 uses only 2, 7, 8, 12 and 13.
                        dependencyFacade.SetValue(codeOffset + 761, 2, 16008.0);
                        dependencyFacade.SetValue(codeOffset + 761, 7, 16002.0);
                        dependencyFacade.SetValue(codeOffset + 761, 8, 16003.0);
                        dependencyFacade.SetValue(codeOffset + 761, 9, 16002.0);
                        dependencyFacade.SetValue(codeOffset + 761, 10, 16003.0);
                        dependencyFacade.SetValue(codeOffset + 761, 12, 20000.0);
                        dependencyFacade.SetValue(codeOffset + 761, 13, 20000.0);
                        dependencyFacade.SetValue(codeOffset + 761, 14, 16001.0);
                        dependencyFacade.SetValue(codeOffset + 761, 15, 16000.0);
                        dependencyFacade.SetValue(codeOffset + 761, 16, 16005.0);
                        dependencyFacade.SetValue(codeOffset + 761, 17, 16004.0);

                        //Option LC1-D
                        dependencyFacade.SetValue(codeOffset + 2994, 156, 100);
                        dependencyFacade.SetValue(codeOffset + 2994, 103, 3145737);
                        dependencyFacade.SetValue(codeOffset + 2994, 104, 165);
                        dependencyFacade.SetValue(codeOffset + 2994, 105, 2490378);
                        dependencyFacade.SetValue(codeOffset + 2994, 17, 1310730);
                        dependencyFacade.SetValue(codeOffset + 2994, 15, 10);
                        dependencyFacade.SetValue(codeOffset + 2995, 17, 4253504853U);
                        dependencyFacade.SetValue(codeOffset + 2995, 21, 1004885);
                        // 2995/109 = 404728480 is shared with the 30, 40 and 50 3000 blocks. The
                        // other 1000 and 3000 blocks with a non-zero code 7 write 2075296.
                        dependencyFacade.SetValue(codeOffset + 2995, 109, 404728480);
                        dependencyFacade.SetValue(codeOffset + 2995, 110, 0);
                        // 2995/112 = 4294923533 appears only in this block.
                        dependencyFacade.SetValue(codeOffset + 2995, 112, 4294923533U);
                        dependencyFacade.SetValue(codeOffset + 2995, 114, 4294137173U);
                        dependencyFacade.SetValue(codeOffset + 2995, 115, 4294923605U);
                        dependencyFacade.SetValue(codeOffset + 2995, 235, 4294923733U);
                        // 236 = 16777205, 237 = 65405 and 238 = 4290794847 are shared only with
                        // 16/3000.
                        dependencyFacade.SetValue(codeOffset + 2995, 236, 16777205);
                        dependencyFacade.SetValue(codeOffset + 2995, 237, 65405);
                        dependencyFacade.SetValue(codeOffset + 2995, 238, 4290794847U);
                        dependencyFacade.SetValue(codeOffset + 2995, 239, 4294901781U);
                        dependencyFacade.SetValue(codeOffset + 2995, 240, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 241, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 242, 4294901760U);

                        // DataSet konvertieren
                        dependencyFacade.SetValue(codeOffset + 8, 0, 3014);
                    }

                    // Runs for code 7 = 16 with selection 1000 and writes 1016 to code 8. 701 gets
                    // only five entries, including 701/35, which is inside the 1–48 range cleared
                    // above.
                    if (customerId == 16 && newValue == 1000.0)
                    {
                        for (int subIndex = 1; subIndex < 61; subIndex++)
                        {
                            dependencyFacade.SetValue(codeOffset + 458, subIndex, 0.0);
                        }
                        dependencyFacade.SetValue(codeOffset + 458, 1, 100.0);
                        dependencyFacade.SetValue(codeOffset + 458, 2, 101.0);
                        dependencyFacade.SetValue(codeOffset + 458, 3, 102.0);
                        dependencyFacade.SetValue(codeOffset + 458, 4, 103.0);
                        dependencyFacade.SetValue(codeOffset + 458, 5, 105.0);
                        dependencyFacade.SetValue(codeOffset + 458, 6, 104.0);
                        dependencyFacade.SetValue(codeOffset + 458, 7, 106.0);
                        dependencyFacade.SetValue(codeOffset + 458, 8, 17.0);
                        dependencyFacade.SetValue(codeOffset + 458, 9, 15.0);
                        dependencyFacade.SetValue(codeOffset + 458, 10, 150.0);

                        dependencyFacade.SetValue(codeOffset + 621, 2, 1000.0);
                        dependencyFacade.SetValue(codeOffset + 621, 110, 1015.0);

                        dependencyFacade.SetValue(codeOffset + 700, 1, 20005.0);
                        dependencyFacade.SetValue(codeOffset + 700, 2, 20005.0);
                        dependencyFacade.SetValue(codeOffset + 700, 7, 16000.0);
                        dependencyFacade.SetValue(codeOffset + 700, 3, 20012.0);
                        dependencyFacade.SetValue(codeOffset + 700, 4, 20013.0);

                        // Only five 701 entries. 701/34 gets 16002, and 16003 goes to 701/35.
                        dependencyFacade.SetValue(codeOffset + 701, 2, 16008.0);
                        dependencyFacade.SetValue(codeOffset + 701, 9, 16000.0);
                        dependencyFacade.SetValue(codeOffset + 701, 10, 16001.0);
                        dependencyFacade.SetValue(codeOffset + 701, 34, 16002.0);
                        dependencyFacade.SetValue(codeOffset + 701, 35, 16003.0);

                        //Option LC1-D
                        dependencyFacade.SetValue(codeOffset + 2994, 150, 91);
                        dependencyFacade.SetValue(codeOffset + 2994, 103, 3145737);
                        dependencyFacade.SetValue(codeOffset + 2994, 104, 162);
                        dependencyFacade.SetValue(codeOffset + 2994, 105, 2490378);
                        // 2994/106 = 1835170 here, against 1835160 in the 10, 12 and 14 1000
                        // blocks.
                        dependencyFacade.SetValue(codeOffset + 2994, 106, 1835170);
                        dependencyFacade.SetValue(codeOffset + 2994, 17, 1310730);
                        dependencyFacade.SetValue(codeOffset + 2994, 15, 10);
                        dependencyFacade.SetValue(codeOffset + 2995, 17, 4253504853U);
                        dependencyFacade.SetValue(codeOffset + 2995, 21, 1004885);
                        dependencyFacade.SetValue(codeOffset + 2995, 109, 2075296);
                        dependencyFacade.SetValue(codeOffset + 2995, 110, 0);
                        dependencyFacade.SetValue(codeOffset + 2995, 112, 4294923277U);
                        dependencyFacade.SetValue(codeOffset + 2995, 114, 4294137173U);
                        dependencyFacade.SetValue(codeOffset + 2995, 115, 4294923521U);
                        dependencyFacade.SetValue(codeOffset + 2995, 200, 4244594133U);
                        dependencyFacade.SetValue(codeOffset + 2995, 201, 2095061);
                        dependencyFacade.SetValue(codeOffset + 2995, 202, 524368);
                        dependencyFacade.SetValue(codeOffset + 2995, 203, 4294705216U);
                        dependencyFacade.SetValue(codeOffset + 2995, 204, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 205, 4294901760U);
                        // 2995/211 = 4294903119 appears only here. Every other 1000 block writes
                        // 4294903111.
                        dependencyFacade.SetValue(codeOffset + 2995, 211, 4294903119U);
                        dependencyFacade.SetValue(codeOffset + 2995, 212, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 213, 4294923600U);

                        // DataSet konvertieren
                        dependencyFacade.SetValue(codeOffset + 8, 0, 1016);
                    }
                    // Runs for code 7 = 16 with selection 2000 and writes 2016 to code 8. 711/15
                    // and 711/16 are set to 0 explicitly, as the clear above already left them.
                    if (customerId == 16 && newValue == 2000.0)
                    {
                        for (int subIndex = 1; subIndex < 61; subIndex++)
                        {
                            dependencyFacade.SetValue(codeOffset + 458, subIndex, 0.0);
                        }
                        dependencyFacade.SetValue(codeOffset + 458, 1, 101.0);
                        dependencyFacade.SetValue(codeOffset + 458, 2, 100.0);
                        dependencyFacade.SetValue(codeOffset + 458, 3, 102.0);
                        dependencyFacade.SetValue(codeOffset + 458, 4, 15.0);
                        dependencyFacade.SetValue(codeOffset + 458, 5, 17.0);
                        dependencyFacade.SetValue(codeOffset + 458, 6, 105.0);
                        dependencyFacade.SetValue(codeOffset + 458, 7, 103.0);
                        dependencyFacade.SetValue(codeOffset + 458, 8, 20.0);
                        dependencyFacade.SetValue(codeOffset + 458, 9, 104.0);
                        dependencyFacade.SetValue(codeOffset + 458, 10, 106.0);
                        dependencyFacade.SetValue(codeOffset + 458, 11, 74.0);
                        dependencyFacade.SetValue(codeOffset + 458, 12, 153.0);

                        dependencyFacade.SetValue(codeOffset + 621, 2, 1101.0);
                        dependencyFacade.SetValue(codeOffset + 621, 99, 1118.0);
                        dependencyFacade.SetValue(codeOffset + 621, 110, 1108.0);

                        dependencyFacade.SetValue(codeOffset + 622, 1, 0.0);

                        dependencyFacade.SetValue(codeOffset + 710, 1, 20005.0);
                        dependencyFacade.SetValue(codeOffset + 710, 2, 20005.0);
                        dependencyFacade.SetValue(codeOffset + 710, 3, 20012.0);
                        dependencyFacade.SetValue(codeOffset + 710, 4, 20013.0);
                        dependencyFacade.SetValue(codeOffset + 710, 5, 16000.0);
                        dependencyFacade.SetValue(codeOffset + 710, 9, 20026.0);
                        dependencyFacade.SetValue(codeOffset + 710, 10, 20027.0);
                        dependencyFacade.SetValue(codeOffset + 710, 11, 20028.0);
                        dependencyFacade.SetValue(codeOffset + 710, 27, 20000.0);
                        dependencyFacade.SetValue(codeOffset + 710, 28, 20000.0);

                        dependencyFacade.SetValue(codeOffset + 711, 2, 16008.0);
                        // Among the 10 to 16 2000 blocks, only this one writes 711/3. 711/45 =
                        // 20000 and 711/46 = 16004 match 10/2000.
                        dependencyFacade.SetValue(codeOffset + 711, 3, 16003.0);
                        dependencyFacade.SetValue(codeOffset + 711, 11, 20000.0);
                        dependencyFacade.SetValue(codeOffset + 711, 15, 0.0);
                        dependencyFacade.SetValue(codeOffset + 711, 16, 0.0);
                        dependencyFacade.SetValue(codeOffset + 711, 26, 16005.0);
                        dependencyFacade.SetValue(codeOffset + 711, 45, 20000.0);
                        dependencyFacade.SetValue(codeOffset + 711, 46, 16004.0);

                        dependencyFacade.SetValue(codeOffset + 712, 1, 0.0);

                        //Option LC1-D
                        dependencyFacade.SetValue(codeOffset + 2994, 15, 10.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 17, 1048586.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 105, 2228234.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 103, 2883594.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 20, 5373962.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 104, 393406.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 106, 1179838.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 74, 4194494.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 153, 101.0);

                        dependencyFacade.SetValue(codeOffset + 2995, 17, 67786069.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 21, 808277.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 27, 480597.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 28, 21845.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 109, 941206176.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 110, 0.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 112, 4294924285.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 114, 4294071637.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 115, 4294923647.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 214, 4294967253.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 215, 4294923605.0);
                        // 216 = 513525 and 217 = 21847 appear in no other block. The remaining
                        // 214–233 values match 14/2000.
                        dependencyFacade.SetValue(codeOffset + 2995, 216, 513525.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 217, 21847.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 218, 4294505845.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 219, 4294901761.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 220, 4294901760.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 221, 4294925312.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 222, 4294909909.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 223, 4294901760.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 233, 4294918319.0);

                        // DataSet konvertieren
                        dependencyFacade.SetValue(codeOffset + 8, 0, 2016);
                    }
                    // Runs for code 7 = 16 with selection 3000 and writes 3016 to code 8. Marker
                    // 156 sits at 458/9.
                    if (customerId == 16 && newValue == 3000.0)
                    {
                        for (int subIndex = 1; subIndex < 61; subIndex++)
                        {
                            dependencyFacade.SetValue(codeOffset + 458, subIndex, 0.0);
                        }
                        dependencyFacade.SetValue(codeOffset + 458, 1, 100.0);
                        dependencyFacade.SetValue(codeOffset + 458, 2, 101.0);
                        dependencyFacade.SetValue(codeOffset + 458, 3, 102.0);
                        dependencyFacade.SetValue(codeOffset + 458, 4, 103.0);
                        dependencyFacade.SetValue(codeOffset + 458, 5, 105.0);
                        dependencyFacade.SetValue(codeOffset + 458, 6, 104.0);
                        dependencyFacade.SetValue(codeOffset + 458, 7, 17.0);
                        dependencyFacade.SetValue(codeOffset + 458, 8, 15.0);
                        dependencyFacade.SetValue(codeOffset + 458, 9, 156.0);

                        dependencyFacade.SetValue(codeOffset + 621, 110, 1212.0);

                        dependencyFacade.SetValue(codeOffset + 760, 1, 20005.0);
                        dependencyFacade.SetValue(codeOffset + 760, 2, 20005.0);
                        dependencyFacade.SetValue(codeOffset + 760, 6, 20012.0);
                        dependencyFacade.SetValue(codeOffset + 760, 7, 20013.0);
                        dependencyFacade.SetValue(codeOffset + 760, 8, 16000.0);

                        // Compared with 10/3000, the 16002 and 16003 pair moves from slots 2 and 6
                        // to slots 7 and 8, 16008 takes 761/2, and no 20000 is written.
                        dependencyFacade.SetValue(codeOffset + 761, 2, 16008.0);
                        dependencyFacade.SetValue(codeOffset + 761, 7, 16002.0);
                        dependencyFacade.SetValue(codeOffset + 761, 8, 16003.0);
                        dependencyFacade.SetValue(codeOffset + 761, 12, 16000.0);
                        dependencyFacade.SetValue(codeOffset + 761, 13, 16001.0);

                        //Option LC1-D
                        dependencyFacade.SetValue(codeOffset + 2994, 156, 100);
                        dependencyFacade.SetValue(codeOffset + 2994, 103, 3145737);
                        dependencyFacade.SetValue(codeOffset + 2994, 104, 165);
                        dependencyFacade.SetValue(codeOffset + 2994, 105, 2490378);
                        dependencyFacade.SetValue(codeOffset + 2994, 17, 1310730);
                        dependencyFacade.SetValue(codeOffset + 2994, 15, 10);
                        dependencyFacade.SetValue(codeOffset + 2995, 17, 4253504853U);
                        dependencyFacade.SetValue(codeOffset + 2995, 21, 1004885);
                        dependencyFacade.SetValue(codeOffset + 2995, 109, 2075296);
                        dependencyFacade.SetValue(codeOffset + 2995, 110, 0);
                        // 2995/115 = 4294923601 here, against 4294923605 in the 10, 12 and 14 3000
                        // blocks.
                        dependencyFacade.SetValue(codeOffset + 2995, 112, 4294923524U);
                        dependencyFacade.SetValue(codeOffset + 2995, 114, 4294137173U);
                        dependencyFacade.SetValue(codeOffset + 2995, 115, 4294923601U);
                        dependencyFacade.SetValue(codeOffset + 2995, 235, 4294923733U);
                        dependencyFacade.SetValue(codeOffset + 2995, 236, 16777205);
                        dependencyFacade.SetValue(codeOffset + 2995, 237, 65405);
                        dependencyFacade.SetValue(codeOffset + 2995, 238, 4290794847U);
                        dependencyFacade.SetValue(codeOffset + 2995, 239, 4294901781U);
                        dependencyFacade.SetValue(codeOffset + 2995, 240, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 241, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 242, 4294901760U);

                        // DataSet konvertieren
                        dependencyFacade.SetValue(codeOffset + 8, 0, 3016);
                    }

                    // Runs for code 7 = 20 with selection 1000 and writes 1020 to code 8. 458
                    // holds twelve entries with marker 150 at slot 12. This is the first block to
                    // write 620, at subindices 14, 15 and 18. Those sit inside the 620/1–111 range
                    // cleared when a Cfg entry matches.
                    if (customerId == 20 && newValue == 1000.0)
                    {
                        for (int subIndex = 1; subIndex < 61; subIndex++)
                        {
                            dependencyFacade.SetValue(codeOffset + 458, subIndex, 0.0);
                        }
                        dependencyFacade.SetValue(codeOffset + 458, 1, 100.0);
                        dependencyFacade.SetValue(codeOffset + 458, 2, 101.0);
                        dependencyFacade.SetValue(codeOffset + 458, 3, 102.0);
                        // Slot 4 holds 111 where the earlier 1000 blocks have 103, and neither 105
                        // nor 17 appears. So 2994 gets no 105 or 17 entry below, and any 2994/17
                        // value from an earlier selection stays.
                        dependencyFacade.SetValue(codeOffset + 458, 4, 111.0);
                        dependencyFacade.SetValue(codeOffset + 458, 5, 104.0);
                        dependencyFacade.SetValue(codeOffset + 458, 6, 106.0);
                        dependencyFacade.SetValue(codeOffset + 458, 7, 70.0);
                        dependencyFacade.SetValue(codeOffset + 458, 8, 71.0);
                        dependencyFacade.SetValue(codeOffset + 458, 9, 72.0);
                        dependencyFacade.SetValue(codeOffset + 458, 10, 103.0);
                        dependencyFacade.SetValue(codeOffset + 458, 11, 15.0);
                        dependencyFacade.SetValue(codeOffset + 458, 12, 150.0);

                        dependencyFacade.SetValue(codeOffset + 620, 14, 1003.0);
                        dependencyFacade.SetValue(codeOffset + 620, 15, 1016.0);
                        dependencyFacade.SetValue(codeOffset + 620, 18, 1000.0);

                        // 621 adds 21 and 22 to the 2 and 110 written by the earlier 1000 blocks.
                        dependencyFacade.SetValue(codeOffset + 621, 110, 1015.0);
                        dependencyFacade.SetValue(codeOffset + 621, 21, 1000.0);
                        dependencyFacade.SetValue(codeOffset + 621, 2, 1000.0);
                        dependencyFacade.SetValue(codeOffset + 621, 22, 1001.0);

                        dependencyFacade.SetValue(codeOffset + 700, 1, 20005.0);
                        dependencyFacade.SetValue(codeOffset + 700, 2, 20005.0);
                        // 700/3, 700/4 and 700/7 hold 16120, 16121 and 16122 here, instead of
                        // 20012, 20013 and 16000.
                        dependencyFacade.SetValue(codeOffset + 700, 7, 16122.0);
                        dependencyFacade.SetValue(codeOffset + 700, 3, 16120.0);
                        dependencyFacade.SetValue(codeOffset + 700, 4, 16121.0);

                        // 701 uses ten slots: 16093–16100 in eight of them, 16008 at 2 and 20000
                        // at 34.
                        dependencyFacade.SetValue(codeOffset + 701, 4, 16094.0);
                        dependencyFacade.SetValue(codeOffset + 701, 8, 16095.0);
                        dependencyFacade.SetValue(codeOffset + 701, 9, 16096.0);
                        dependencyFacade.SetValue(codeOffset + 701, 10, 16097.0);
                        dependencyFacade.SetValue(codeOffset + 701, 31, 16098.0);
                        dependencyFacade.SetValue(codeOffset + 701, 18, 16099.0);
                        dependencyFacade.SetValue(codeOffset + 701, 19, 16100.0);
                        dependencyFacade.SetValue(codeOffset + 701, 3, 16093.0);
                        dependencyFacade.SetValue(codeOffset + 701, 2, 16008.0);
                        dependencyFacade.SetValue(codeOffset + 701, 34, 20000.0);

                        //Option LC1-D
                        dependencyFacade.SetValue(codeOffset + 2994, 150, 91);
                        dependencyFacade.SetValue(codeOffset + 2994, 103, 3145737);
                        dependencyFacade.SetValue(codeOffset + 2994, 111, 1572874);
                        dependencyFacade.SetValue(codeOffset + 2994, 70, 1966254);
                        dependencyFacade.SetValue(codeOffset + 2994, 71, 4849838);
                        dependencyFacade.SetValue(codeOffset + 2994, 72, 174);
                        dependencyFacade.SetValue(codeOffset + 2994, 104, 1179822);
                        dependencyFacade.SetValue(codeOffset + 2994, 106, 4194478);
                        dependencyFacade.SetValue(codeOffset + 2994, 15, 10);
                        // This block writes no 2995/21. 2995/63 and 2995/65–67 appear here for the
                        // first time in the 1000 blocks.
                        dependencyFacade.SetValue(codeOffset + 2995, 17, 4253504853U);
                        dependencyFacade.SetValue(codeOffset + 2995, 63, 4294923615U);
                        dependencyFacade.SetValue(codeOffset + 2995, 65, 4294923613U);
                        dependencyFacade.SetValue(codeOffset + 2995, 66, 4294923605U);
                        dependencyFacade.SetValue(codeOffset + 2995, 67, 4294923605U);
                        dependencyFacade.SetValue(codeOffset + 2995, 109, 2075296);
                        dependencyFacade.SetValue(codeOffset + 2995, 110, 0);
                        dependencyFacade.SetValue(codeOffset + 2995, 112, 4294925327U);
                        dependencyFacade.SetValue(codeOffset + 2995, 114, 4294137173U);
                        dependencyFacade.SetValue(codeOffset + 2995, 115, 4294923521U);
                        dependencyFacade.SetValue(codeOffset + 2995, 200, 4244594645U);
                        dependencyFacade.SetValue(codeOffset + 2995, 201, 2053461);
                        dependencyFacade.SetValue(codeOffset + 2995, 202, 536656);
                        dependencyFacade.SetValue(codeOffset + 2995, 203, 4294705219U);
                        dependencyFacade.SetValue(codeOffset + 2995, 204, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 205, 4294914048U);
                        dependencyFacade.SetValue(codeOffset + 2995, 211, 4294903111U);
                        dependencyFacade.SetValue(codeOffset + 2995, 212, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 213, 4294923600U);

                        // DataSet konvertieren
                        dependencyFacade.SetValue(codeOffset + 8, 0, 1020);
                    }
                    // Runs for code 7 = 20 with selection 2000 and writes 2020 to code 8. 458
                    // holds fourteen entries with marker 153 at slot 14. 711 is filled at slots
                    // 2–9 and 11.
                    if (customerId == 20 && newValue == 2000.0)
                    {
                        for (int subIndex = 1; subIndex < 61; subIndex++)
                        {
                            dependencyFacade.SetValue(codeOffset + 458, subIndex, 0.0);
                        }
                        dependencyFacade.SetValue(codeOffset + 458, 1, 101.0);
                        dependencyFacade.SetValue(codeOffset + 458, 2, 100.0);
                        dependencyFacade.SetValue(codeOffset + 458, 3, 102.0);
                        dependencyFacade.SetValue(codeOffset + 458, 4, 15.0);
                        dependencyFacade.SetValue(codeOffset + 458, 5, 20.0);
                        dependencyFacade.SetValue(codeOffset + 458, 6, 70.0);
                        dependencyFacade.SetValue(codeOffset + 458, 7, 71.0);
                        dependencyFacade.SetValue(codeOffset + 458, 8, 72.0);
                        dependencyFacade.SetValue(codeOffset + 458, 9, 74.0);
                        dependencyFacade.SetValue(codeOffset + 458, 10, 103.0);
                        dependencyFacade.SetValue(codeOffset + 458, 11, 104.0);
                        dependencyFacade.SetValue(codeOffset + 458, 12, 106.0);
                        dependencyFacade.SetValue(codeOffset + 458, 13, 111.0);
                        dependencyFacade.SetValue(codeOffset + 458, 14, 153.0);

                        // 620/14, 15 and 18 get 1105, 1104 and 1100, where 20/1000 writes 1003,
                        // 1016 and 1000.
                        dependencyFacade.SetValue(codeOffset + 620, 14, 1105.0);
                        dependencyFacade.SetValue(codeOffset + 620, 15, 1104.0);
                        dependencyFacade.SetValue(codeOffset + 620, 18, 1100.0);

                        dependencyFacade.SetValue(codeOffset + 621, 2, 1101.0);
                        dependencyFacade.SetValue(codeOffset + 621, 21, 1101.0);
                        dependencyFacade.SetValue(codeOffset + 621, 22, 1100.0);
                        dependencyFacade.SetValue(codeOffset + 621, 99, 1118.0);
                        dependencyFacade.SetValue(codeOffset + 621, 110, 1108.0);

                        dependencyFacade.SetValue(codeOffset + 622, 1, 0.0);

                        dependencyFacade.SetValue(codeOffset + 710, 1, 20005.0);
                        dependencyFacade.SetValue(codeOffset + 710, 2, 20005.0);
                        // 710/3–5 hold 16120–16122, where the 10 to 16 2000 blocks have 20012,
                        // 20013 and 16000.
                        dependencyFacade.SetValue(codeOffset + 710, 3, 16120.0);
                        dependencyFacade.SetValue(codeOffset + 710, 4, 16121.0);
                        dependencyFacade.SetValue(codeOffset + 710, 5, 16122.0);
                        dependencyFacade.SetValue(codeOffset + 710, 9, 20026.0);
                        dependencyFacade.SetValue(codeOffset + 710, 10, 20027.0);
                        dependencyFacade.SetValue(codeOffset + 710, 11, 20028.0);
                        dependencyFacade.SetValue(codeOffset + 710, 27, 20000.0);
                        dependencyFacade.SetValue(codeOffset + 710, 28, 20000.0);

                        // 711/3–9 get 16093 and 16095–16100. 16094 is not used in this block.
                        dependencyFacade.SetValue(codeOffset + 711, 2, 16008.0);
                        dependencyFacade.SetValue(codeOffset + 711, 3, 16093.0);
                        dependencyFacade.SetValue(codeOffset + 711, 4, 16095.0);
                        dependencyFacade.SetValue(codeOffset + 711, 5, 16096.0);
                        dependencyFacade.SetValue(codeOffset + 711, 6, 16097.0);
                        dependencyFacade.SetValue(codeOffset + 711, 7, 16098.0);
                        dependencyFacade.SetValue(codeOffset + 711, 8, 16099.0);
                        dependencyFacade.SetValue(codeOffset + 711, 9, 16100.0);
                        dependencyFacade.SetValue(codeOffset + 711, 11, 20000.0);

                        dependencyFacade.SetValue(codeOffset + 712, 1, 0.0);

                        //Option LC1-D
                        dependencyFacade.SetValue(codeOffset + 2994, 15, 10.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 20, 6029322.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 70, 2621630.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 71, 4849854.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 72, 190.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 103, 2097160.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 104, 1179838.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 106, 1966270.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 111, 524324.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 74, 6029502.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 153, 101.0);

                        // This block writes no 2995/21 or 2995/114, and it writes 2995/64, which
                        // 20/1000 leaves out.
                        dependencyFacade.SetValue(codeOffset + 2995, 17, 67786069.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 27, 16733525.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 28, 21845.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 63, 4294923615.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 64, 4294923605.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 65, 4294923615.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 66, 4294923605.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 67, 4294923605.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 109, 2075296.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 110, 0.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 112, 4294924287.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 115, 4294923775.0);
                        // 214 = 4294923733 and 215 = 4294934517 differ from the 0 to 16 2000
                        // blocks, which all write 4294967253 at 214.
                        dependencyFacade.SetValue(codeOffset + 2995, 214, 4294923733.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 215, 4294934517.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 216, 480757.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 217, 21845.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 218, 4294464885.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 219, 4294901761.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 220, 4294901760.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 221, 4294925312.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 222, 4294907861.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 223, 4294901760.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 233, 4294918319.0);

                        // DataSet konvertieren
                        dependencyFacade.SetValue(codeOffset + 8, 0, 2020);
                    }

                    // Runs for code 7 = 20 with selection 3000 and writes 3020 to code 8. Marker
                    // 156 sits at 458/12. 620 gets subindices 14, 15, 18 and 19, and 621/2 is not
                    // written in this block.
                    if (customerId == 20 && newValue == 3000.0)
                    {
                        for (int subIndex = 1; subIndex < 61; subIndex++)
                        {
                            dependencyFacade.SetValue(codeOffset + 458, subIndex, 0.0);
                        }
                        dependencyFacade.SetValue(codeOffset + 458, 1, 100.0);
                        dependencyFacade.SetValue(codeOffset + 458, 2, 101.0);
                        dependencyFacade.SetValue(codeOffset + 458, 3, 102.0);
                        // Like 20/1000, this list has 111 at slot 4 and 70–72, but 16 takes slot
                        // 6, where 20/1000 has 106.
                        dependencyFacade.SetValue(codeOffset + 458, 4, 111.0);
                        dependencyFacade.SetValue(codeOffset + 458, 5, 104.0);
                        dependencyFacade.SetValue(codeOffset + 458, 6, 16.0);
                        dependencyFacade.SetValue(codeOffset + 458, 7, 70.0);
                        dependencyFacade.SetValue(codeOffset + 458, 8, 71.0);
                        dependencyFacade.SetValue(codeOffset + 458, 9, 72.0);
                        dependencyFacade.SetValue(codeOffset + 458, 10, 103.0);
                        dependencyFacade.SetValue(codeOffset + 458, 11, 15.0);
                        dependencyFacade.SetValue(codeOffset + 458, 12, 156.0);

                        dependencyFacade.SetValue(codeOffset + 620, 14, 1205.0);
                        dependencyFacade.SetValue(codeOffset + 620, 15, 1204.0);
                        dependencyFacade.SetValue(codeOffset + 620, 18, 1200.0);
                        dependencyFacade.SetValue(codeOffset + 620, 19, 1201.0);

                        // No 3000 block writes 621/2. Here 621/21 and 621/22 get 1203 and 1200.
                        dependencyFacade.SetValue(codeOffset + 621, 21, 1203.0);
                        dependencyFacade.SetValue(codeOffset + 621, 22, 1200.0);
                        dependencyFacade.SetValue(codeOffset + 621, 110, 1212.0);

                        dependencyFacade.SetValue(codeOffset + 760, 1, 20005.0);
                        dependencyFacade.SetValue(codeOffset + 760, 2, 20005.0);
                        dependencyFacade.SetValue(codeOffset + 760, 6, 16120.0);
                        dependencyFacade.SetValue(codeOffset + 760, 7, 16121.0);
                        dependencyFacade.SetValue(codeOffset + 760, 8, 16122.0);

                        // 761 gets eight entries, including 26 = 20005, with 16093 and 16094 at 3
                        // and 4.
                        dependencyFacade.SetValue(codeOffset + 761, 2, 16008.0);
                        dependencyFacade.SetValue(codeOffset + 761, 3, 16093.0);
                        dependencyFacade.SetValue(codeOffset + 761, 4, 16094.0);
                        dependencyFacade.SetValue(codeOffset + 761, 6, 16095.0);
                        dependencyFacade.SetValue(codeOffset + 761, 7, 20000.0);
                        dependencyFacade.SetValue(codeOffset + 761, 12, 16096.0);
                        dependencyFacade.SetValue(codeOffset + 761, 13, 16097.0);
                        dependencyFacade.SetValue(codeOffset + 761, 26, 20005.0);

                        //Option LC1-D
                        dependencyFacade.SetValue(codeOffset + 2994, 156, 91);
                        dependencyFacade.SetValue(codeOffset + 2994, 103, 3014665);
                        dependencyFacade.SetValue(codeOffset + 2994, 111, 1441802);
                        dependencyFacade.SetValue(codeOffset + 2994, 70, 1966254);
                        dependencyFacade.SetValue(codeOffset + 2994, 71, 4849838);
                        dependencyFacade.SetValue(codeOffset + 2994, 72, 174);
                        dependencyFacade.SetValue(codeOffset + 2994, 104, 1179822);
                        dependencyFacade.SetValue(codeOffset + 2994, 16, 5505034);
                        dependencyFacade.SetValue(codeOffset + 2994, 15, 10);
                        dependencyFacade.SetValue(codeOffset + 2995, 17, 4253504853U);
                        // 2995/18 and 2995/19 are written here with 4294923605 and 21845. This
                        // block writes no 2995/21 or 2995/115.
                        dependencyFacade.SetValue(codeOffset + 2995, 18, 4294923605U);
                        dependencyFacade.SetValue(codeOffset + 2995, 19, 21845);
                        dependencyFacade.SetValue(codeOffset + 2995, 63, 4294923615U);
                        dependencyFacade.SetValue(codeOffset + 2995, 65, 4294923615U);
                        dependencyFacade.SetValue(codeOffset + 2995, 66, 4294923605U);
                        // 67 = 4177483093 here, against 4294923605 in 20/1000 and 20/2000.
                        dependencyFacade.SetValue(codeOffset + 2995, 67, 4177483093U);
                        dependencyFacade.SetValue(codeOffset + 2995, 109, 2075296);
                        dependencyFacade.SetValue(codeOffset + 2995, 110, 0);
                        dependencyFacade.SetValue(codeOffset + 2995, 112, 4294923524U);
                        dependencyFacade.SetValue(codeOffset + 2995, 114, 4294137173U);
                        dependencyFacade.SetValue(codeOffset + 2995, 235, 4294926293U);
                        dependencyFacade.SetValue(codeOffset + 2995, 236, 16735573);
                        dependencyFacade.SetValue(codeOffset + 2995, 237, 22357);
                        dependencyFacade.SetValue(codeOffset + 2995, 238, 4290794837U);
                        dependencyFacade.SetValue(codeOffset + 2995, 239, 4294901813U);
                        dependencyFacade.SetValue(codeOffset + 2995, 240, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 241, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 242, 4294901760U);

                        // DataSet konvertieren
                        dependencyFacade.SetValue(codeOffset + 8, 0, 3020);
                    }

                    // Runs for code 7 = 21 with selection 1000 and writes 1021 to code 8. 458
                    // holds thirteen entries with marker 150 at slot 13.
                    if (customerId == 21 && newValue == 1000.0)
                    {
                        for (int subIndex = 1; subIndex < 61; subIndex++)
                        {
                            dependencyFacade.SetValue(codeOffset + 458, subIndex, 0.0);
                        }
                        dependencyFacade.SetValue(codeOffset + 458, 1, 100.0);
                        dependencyFacade.SetValue(codeOffset + 458, 2, 101.0);
                        dependencyFacade.SetValue(codeOffset + 458, 3, 102.0);
                        // Order inside 458 affects this method only through the marker scan,
                        // because the check branch skips 458 in its comparisons.
                        dependencyFacade.SetValue(codeOffset + 458, 4, 17.0);
                        dependencyFacade.SetValue(codeOffset + 458, 5, 16.0);
                        dependencyFacade.SetValue(codeOffset + 458, 6, 104.0);
                        dependencyFacade.SetValue(codeOffset + 458, 7, 106.0);
                        dependencyFacade.SetValue(codeOffset + 458, 8, 70.0);
                        dependencyFacade.SetValue(codeOffset + 458, 9, 71.0);
                        dependencyFacade.SetValue(codeOffset + 458, 10, 72.0);
                        dependencyFacade.SetValue(codeOffset + 458, 11, 103.0);
                        dependencyFacade.SetValue(codeOffset + 458, 12, 15.0);
                        dependencyFacade.SetValue(codeOffset + 458, 13, 150.0);

                        dependencyFacade.SetValue(codeOffset + 620, 14, 1003.0);
                        dependencyFacade.SetValue(codeOffset + 620, 15, 1016.0);
                        dependencyFacade.SetValue(codeOffset + 620, 18, 1000.0);

                        dependencyFacade.SetValue(codeOffset + 621, 110, 1015.0);
                        dependencyFacade.SetValue(codeOffset + 621, 21, 1000.0);
                        dependencyFacade.SetValue(codeOffset + 621, 2, 1000.0);
                        dependencyFacade.SetValue(codeOffset + 621, 22, 1001.0);

                        dependencyFacade.SetValue(codeOffset + 700, 1, 20005.0);
                        dependencyFacade.SetValue(codeOffset + 700, 2, 20005.0);
                        // 700/7 = 20010 is written only by this block. The 701 entries below use
                        // values from 20001 to 20004, where the other 1000 blocks use 160xx
                        // values.
                        dependencyFacade.SetValue(codeOffset + 700, 7, 20010.0);
                        dependencyFacade.SetValue(codeOffset + 700, 3, 20012.0);
                        dependencyFacade.SetValue(codeOffset + 700, 4, 20013.0);

                        dependencyFacade.SetValue(codeOffset + 701, 4, 20003.0);
                        dependencyFacade.SetValue(codeOffset + 701, 8, 20004.0);
                        dependencyFacade.SetValue(codeOffset + 701, 9, 20001.0);
                        dependencyFacade.SetValue(codeOffset + 701, 10, 20002.0);
                        dependencyFacade.SetValue(codeOffset + 701, 2, 16008.0);
                        dependencyFacade.SetValue(codeOffset + 701, 34, 20000.0);

                        //Option LC1-D
                        dependencyFacade.SetValue(codeOffset + 2994, 150, 104);
                        // The 150 entry just above holds 104, a value no other 1000 block uses
                        // there.
                        dependencyFacade.SetValue(codeOffset + 2994, 16, 2490378);
                        dependencyFacade.SetValue(codeOffset + 2994, 17, 1310730);
                        dependencyFacade.SetValue(codeOffset + 2994, 70, 1966266);
                        dependencyFacade.SetValue(codeOffset + 2994, 71, 4849850);
                        dependencyFacade.SetValue(codeOffset + 2994, 72, 186);
                        dependencyFacade.SetValue(codeOffset + 2994, 104, 1179834);
                        dependencyFacade.SetValue(codeOffset + 2994, 106, 4194490);
                        dependencyFacade.SetValue(codeOffset + 2994, 15, 10);
                        dependencyFacade.SetValue(codeOffset + 2994, 103, 3145768);
                        dependencyFacade.SetValue(codeOffset + 2995, 17, 4253504853U);
                        // 2995/18 and 2995/19 get 4294901760. This block writes no 2995/114 or
                        // 2995/67.
                        dependencyFacade.SetValue(codeOffset + 2995, 18, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 19, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 21, 1004885);
                        dependencyFacade.SetValue(codeOffset + 2995, 63, 4294923615U);
                        dependencyFacade.SetValue(codeOffset + 2995, 65, 4294923613U);
                        dependencyFacade.SetValue(codeOffset + 2995, 66, 4294923605U);
                        dependencyFacade.SetValue(codeOffset + 2995, 109, 2075296);
                        dependencyFacade.SetValue(codeOffset + 2995, 110, 0);
                        dependencyFacade.SetValue(codeOffset + 2995, 112, 4294925327U);
                        dependencyFacade.SetValue(codeOffset + 2995, 115, 4294923521U);
                        dependencyFacade.SetValue(codeOffset + 2995, 200, 4244594133U);
                        dependencyFacade.SetValue(codeOffset + 2995, 201, 2054101);
                        dependencyFacade.SetValue(codeOffset + 2995, 202, 524368);
                        dependencyFacade.SetValue(codeOffset + 2995, 203, 4294705216U);
                        dependencyFacade.SetValue(codeOffset + 2995, 204, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 205, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 211, 4294903111U);
                        dependencyFacade.SetValue(codeOffset + 2995, 212, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 213, 4294923600U);

                        // DataSet konvertieren
                        dependencyFacade.SetValue(codeOffset + 8, 0, 1021);
                    }
                    // Runs for code 7 = 21 with selection 2000 and writes 2021 to code 8. This is
                    // the widest list: 458 holds sixteen entries with marker 153 at slot 16, the
                    // highest marker slot in any block and well inside the 1–50 scan. 711 is
                    // filled at every slot from 1 to 29, and 712/1 gets a non-zero value.
                    if (customerId == 21 && newValue == 2000.0)
                    {
                        for (int subIndex = 1; subIndex < 61; subIndex++)
                        {
                            dependencyFacade.SetValue(codeOffset + 458, subIndex, 0.0);
                        }
                        dependencyFacade.SetValue(codeOffset + 458, 1, 101.0);
                        dependencyFacade.SetValue(codeOffset + 458, 2, 100.0);
                        dependencyFacade.SetValue(codeOffset + 458, 3, 102.0);
                        dependencyFacade.SetValue(codeOffset + 458, 4, 15.0);
                        dependencyFacade.SetValue(codeOffset + 458, 5, 17.0);
                        dependencyFacade.SetValue(codeOffset + 458, 6, 16.0);
                        dependencyFacade.SetValue(codeOffset + 458, 7, 19.0);
                        dependencyFacade.SetValue(codeOffset + 458, 8, 20.0);
                        dependencyFacade.SetValue(codeOffset + 458, 9, 103.0);
                        dependencyFacade.SetValue(codeOffset + 458, 10, 104.0);
                        dependencyFacade.SetValue(codeOffset + 458, 11, 106.0);
                        dependencyFacade.SetValue(codeOffset + 458, 12, 70.0);
                        dependencyFacade.SetValue(codeOffset + 458, 13, 71.0);
                        dependencyFacade.SetValue(codeOffset + 458, 14, 72.0);
                        dependencyFacade.SetValue(codeOffset + 458, 15, 74.0);
                        dependencyFacade.SetValue(codeOffset + 458, 16, 153.0);

                        // 620 gets twelve entries, at 14–21 and 45–48, with values between 1100
                        // and 1113.
                        dependencyFacade.SetValue(codeOffset + 620, 14, 1105.0);
                        dependencyFacade.SetValue(codeOffset + 620, 15, 1104.0);
                        dependencyFacade.SetValue(codeOffset + 620, 16, 1106.0);
                        dependencyFacade.SetValue(codeOffset + 620, 17, 1107.0);
                        dependencyFacade.SetValue(codeOffset + 620, 18, 1100.0);
                        dependencyFacade.SetValue(codeOffset + 620, 19, 1101.0);
                        dependencyFacade.SetValue(codeOffset + 620, 20, 1102.0);
                        dependencyFacade.SetValue(codeOffset + 620, 21, 1109.0);
                        dependencyFacade.SetValue(codeOffset + 620, 45, 1110.0);
                        dependencyFacade.SetValue(codeOffset + 620, 46, 1111.0);
                        dependencyFacade.SetValue(codeOffset + 620, 47, 1112.0);
                        dependencyFacade.SetValue(codeOffset + 620, 48, 1113.0);

                        // 621 gets nineteen entries, from subindex 2 up to 110.
                        dependencyFacade.SetValue(codeOffset + 621, 2, 1101.0);
                        dependencyFacade.SetValue(codeOffset + 621, 21, 1101.0);
                        dependencyFacade.SetValue(codeOffset + 621, 22, 1100.0);
                        dependencyFacade.SetValue(codeOffset + 621, 23, 1102.0);
                        dependencyFacade.SetValue(codeOffset + 621, 24, 1103.0);
                        dependencyFacade.SetValue(codeOffset + 621, 25, 1104.0);
                        dependencyFacade.SetValue(codeOffset + 621, 26, 1105.0);
                        dependencyFacade.SetValue(codeOffset + 621, 27, 1106.0);
                        dependencyFacade.SetValue(codeOffset + 621, 28, 1107.0);
                        dependencyFacade.SetValue(codeOffset + 621, 99, 1118.0);
                        dependencyFacade.SetValue(codeOffset + 621, 110, 1108.0);
                        dependencyFacade.SetValue(codeOffset + 621, 102, 1109.0);
                        dependencyFacade.SetValue(codeOffset + 621, 103, 1110.0);
                        dependencyFacade.SetValue(codeOffset + 621, 104, 1112.0);
                        dependencyFacade.SetValue(codeOffset + 621, 105, 1113.0);
                        dependencyFacade.SetValue(codeOffset + 621, 106, 1114.0);
                        dependencyFacade.SetValue(codeOffset + 621, 107, 1116.0);
                        dependencyFacade.SetValue(codeOffset + 621, 108, 1115.0);
                        dependencyFacade.SetValue(codeOffset + 621, 109, 1117.0);

                        // In this block 622/1 and 622/2 get non-zero values. The other 2000 blocks
                        // of this shape write 0 to 622/1.
                        dependencyFacade.SetValue(codeOffset + 622, 1, 1100.0);
                        dependencyFacade.SetValue(codeOffset + 622, 2, 1101.0);

                        // 710 gets fifteen entries. It adds 6, 7, 8, 21 and 22 to the ten slots of
                        // the 10/2000 block and puts 20010 at 5 instead of 16000.
                        dependencyFacade.SetValue(codeOffset + 710, 1, 20005.0);
                        dependencyFacade.SetValue(codeOffset + 710, 2, 20005.0);
                        dependencyFacade.SetValue(codeOffset + 710, 3, 20012.0);
                        dependencyFacade.SetValue(codeOffset + 710, 4, 20013.0);
                        dependencyFacade.SetValue(codeOffset + 710, 5, 20010.0);
                        dependencyFacade.SetValue(codeOffset + 710, 6, 20011.0);
                        dependencyFacade.SetValue(codeOffset + 710, 7, 20029.0);
                        dependencyFacade.SetValue(codeOffset + 710, 8, 20030.0);
                        dependencyFacade.SetValue(codeOffset + 710, 9, 20026.0);
                        dependencyFacade.SetValue(codeOffset + 710, 10, 20027.0);
                        dependencyFacade.SetValue(codeOffset + 710, 11, 20028.0);
                        dependencyFacade.SetValue(codeOffset + 710, 21, 20014.0);
                        dependencyFacade.SetValue(codeOffset + 710, 22, 20015.0);
                        dependencyFacade.SetValue(codeOffset + 710, 27, 20000.0);
                        dependencyFacade.SetValue(codeOffset + 710, 28, 20000.0);

                        // The 711 values run from 20000 to 20031, with 16008 only at slot 2.
                        dependencyFacade.SetValue(codeOffset + 711, 1, 20003.0);
                        dependencyFacade.SetValue(codeOffset + 711, 2, 16008.0);
                        dependencyFacade.SetValue(codeOffset + 711, 3, 20005.0);
                        dependencyFacade.SetValue(codeOffset + 711, 4, 20004.0);
                        dependencyFacade.SetValue(codeOffset + 711, 5, 20001.0);
                        dependencyFacade.SetValue(codeOffset + 711, 6, 20002.0);
                        dependencyFacade.SetValue(codeOffset + 711, 7, 20006.0);
                        dependencyFacade.SetValue(codeOffset + 711, 8, 20007.0);
                        dependencyFacade.SetValue(codeOffset + 711, 9, 20008.0);
                        dependencyFacade.SetValue(codeOffset + 711, 10, 20009.0);
                        dependencyFacade.SetValue(codeOffset + 711, 11, 20000.0);
                        dependencyFacade.SetValue(codeOffset + 711, 12, 20014.0);
                        dependencyFacade.SetValue(codeOffset + 711, 13, 20015.0);
                        dependencyFacade.SetValue(codeOffset + 711, 14, 20016.0);
                        dependencyFacade.SetValue(codeOffset + 711, 15, 20017.0);
                        dependencyFacade.SetValue(codeOffset + 711, 16, 20018.0);
                        dependencyFacade.SetValue(codeOffset + 711, 17, 20019.0);
                        dependencyFacade.SetValue(codeOffset + 711, 18, 20020.0);
                        dependencyFacade.SetValue(codeOffset + 711, 19, 20021.0);
                        dependencyFacade.SetValue(codeOffset + 711, 20, 20022.0);
                        dependencyFacade.SetValue(codeOffset + 711, 21, 20023.0);
                        dependencyFacade.SetValue(codeOffset + 711, 22, 20024.0);
                        dependencyFacade.SetValue(codeOffset + 711, 23, 20025.0);
                        dependencyFacade.SetValue(codeOffset + 711, 24, 20026.0);
                        dependencyFacade.SetValue(codeOffset + 711, 25, 20027.0);
                        dependencyFacade.SetValue(codeOffset + 711, 26, 20028.0);
                        dependencyFacade.SetValue(codeOffset + 711, 27, 20029.0);
                        dependencyFacade.SetValue(codeOffset + 711, 28, 20030.0);
                        dependencyFacade.SetValue(codeOffset + 711, 29, 20031.0);

                        dependencyFacade.SetValue(codeOffset + 712, 1, 20000.0);

                        //Option LC1-D
                        dependencyFacade.SetValue(codeOffset + 2994, 15, 10.0);
                        // 2994/19 appears only in this block and goes with the 19 at 458/7.
                        dependencyFacade.SetValue(codeOffset + 2994, 16, 4718602.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 17, 3538954.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 19, 10223626.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 20, 9043978.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 103, 1048586.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 104, 1179838.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 106, 1966270.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 70, 2621630.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 71, 4849854.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 72, 190.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 74, 6815934.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 153, 101.0);

                        // 2995 adds 18, 19, 23 and 25, which no other 2000 block writes. The
                        // 214–233 values differ from every other 2000 block at 214–218, 221 and
                        // 222.
                        dependencyFacade.SetValue(codeOffset + 2995, 17, 67786069.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 18, 4294923605.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 19, 4294923605.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 21, 4150613.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 23, 4294923605.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 25, 4294923605.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 27, 2053461.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 28, 21845.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 63, 4294967295.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 64, 4294967295.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 65, 4294924287.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 66, 4294967253.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 67, 4294923607.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 109, 2075296.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 110, 0.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 112, 4294924287.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 115, 4294923775.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 214, 4294967157.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 215, 4294967295.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 216, 524287.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 217, 65535.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 218, 4294508543.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 219, 4294901763.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 220, 4294901760.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 221, 4294966272.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 222, 4294907903.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 223, 4294901760.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 233, 4294918319.0);

                        // DataSet konvertieren
                        dependencyFacade.SetValue(codeOffset + 8, 0, 2021);
                    }
                    // Runs for code 7 = 21 with selection 3000 and writes 3021 to code 8. Marker
                    // 156 sits at 458/12.
                    if (customerId == 21 && newValue == 3000.0)
                    {
                        for (int subIndex = 1; subIndex < 61; subIndex++)
                        {
                            dependencyFacade.SetValue(codeOffset + 458, subIndex, 0.0);
                        }
                        dependencyFacade.SetValue(codeOffset + 458, 1, 100.0);
                        dependencyFacade.SetValue(codeOffset + 458, 2, 101.0);
                        dependencyFacade.SetValue(codeOffset + 458, 3, 102.0);
                        dependencyFacade.SetValue(codeOffset + 458, 4, 17.0);
                        dependencyFacade.SetValue(codeOffset + 458, 5, 16.0);
                        dependencyFacade.SetValue(codeOffset + 458, 6, 104.0);
                        dependencyFacade.SetValue(codeOffset + 458, 7, 70.0);
                        dependencyFacade.SetValue(codeOffset + 458, 8, 71.0);
                        dependencyFacade.SetValue(codeOffset + 458, 9, 72.0);
                        dependencyFacade.SetValue(codeOffset + 458, 10, 103.0);
                        dependencyFacade.SetValue(codeOffset + 458, 11, 15.0);
                        dependencyFacade.SetValue(codeOffset + 458, 12, 156.0);

                        dependencyFacade.SetValue(codeOffset + 620, 14, 1205.0);
                        dependencyFacade.SetValue(codeOffset + 620, 15, 1204.0);
                        dependencyFacade.SetValue(codeOffset + 620, 18, 1200.0);

                        dependencyFacade.SetValue(codeOffset + 621, 21, 1203.0);
                        dependencyFacade.SetValue(codeOffset + 621, 22, 1200.0);
                        dependencyFacade.SetValue(codeOffset + 621, 110, 1212.0);

                        dependencyFacade.SetValue(codeOffset + 760, 1, 20005.0);
                        dependencyFacade.SetValue(codeOffset + 760, 2, 20005.0);
                        dependencyFacade.SetValue(codeOffset + 760, 6, 20012.0);
                        dependencyFacade.SetValue(codeOffset + 760, 7, 20013.0);
                        // 760/8 = 20010 here. The 10 to 16 3000 blocks write 16000 there, and
                        // 20/3000 writes 16122.
                        dependencyFacade.SetValue(codeOffset + 760, 8, 20010.0);

                        dependencyFacade.SetValue(codeOffset + 761, 2, 16008.0);
                        // Apart from 16008 at slot 2, the 761 values run from 20000 to 20005, as
                        // the 701 values of 21/1000 do.
                        dependencyFacade.SetValue(codeOffset + 761, 4, 20003.0);
                        dependencyFacade.SetValue(codeOffset + 761, 6, 20004.0);
                        dependencyFacade.SetValue(codeOffset + 761, 7, 20000.0);
                        dependencyFacade.SetValue(codeOffset + 761, 12, 20001.0);
                        dependencyFacade.SetValue(codeOffset + 761, 13, 20002.0);
                        dependencyFacade.SetValue(codeOffset + 761, 26, 20005.0);

                        //Option LC1-D
                        dependencyFacade.SetValue(codeOffset + 2994, 156, 114);
                        dependencyFacade.SetValue(codeOffset + 2994, 16, 2359306);
                        dependencyFacade.SetValue(codeOffset + 2994, 17, 1179658);
                        dependencyFacade.SetValue(codeOffset + 2994, 70, 1966276);
                        dependencyFacade.SetValue(codeOffset + 2994, 71, 4849860);
                        dependencyFacade.SetValue(codeOffset + 2994, 72, 196);
                        dependencyFacade.SetValue(codeOffset + 2994, 104, 1179844);
                        dependencyFacade.SetValue(codeOffset + 2994, 15, 10);
                        dependencyFacade.SetValue(codeOffset + 2994, 103, 3342376);
                        dependencyFacade.SetValue(codeOffset + 2995, 17, 4253504853U);
                        dependencyFacade.SetValue(codeOffset + 2995, 18, 4294901760U);
                        // 2995/19 is written as 0 here, against 4294901760 in 21/1000 and 21845 in
                        // 20/3000. This block writes no 2995/114 or 2995/115.
                        dependencyFacade.SetValue(codeOffset + 2995, 19, 0);
                        dependencyFacade.SetValue(codeOffset + 2995, 21, 1004885);
                        dependencyFacade.SetValue(codeOffset + 2995, 63, 4294923615U);
                        dependencyFacade.SetValue(codeOffset + 2995, 65, 4294923615U);
                        dependencyFacade.SetValue(codeOffset + 2995, 66, 4294923605U);
                        dependencyFacade.SetValue(codeOffset + 2995, 109, 2075296);
                        dependencyFacade.SetValue(codeOffset + 2995, 110, 0);
                        dependencyFacade.SetValue(codeOffset + 2995, 112, 4294923524U);
                        dependencyFacade.SetValue(codeOffset + 2995, 235, 4294925781U);
                        dependencyFacade.SetValue(codeOffset + 2995, 236, 16768853);
                        dependencyFacade.SetValue(codeOffset + 2995, 237, 24405);
                        dependencyFacade.SetValue(codeOffset + 2995, 238, 4290794837U);
                        dependencyFacade.SetValue(codeOffset + 2995, 239, 4294901813U);
                        dependencyFacade.SetValue(codeOffset + 2995, 240, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 241, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 242, 4294901760U);

                        // DataSet konvertieren
                        dependencyFacade.SetValue(codeOffset + 8, 0, 3021);
                    }

                    // Runs for code 7 = 30 with selection 1000 and writes 1030 to code 8. Marker
                    // 150 sits at 458/12. 620 is written at 2, 3 and 4, and 2995 also gets
                    // subindices 150, 151 and 156–158.
                    if (customerId == 30 && newValue == 1000.0)
                    {
                        for (int subIndex = 1; subIndex < 61; subIndex++)
                        {
                            dependencyFacade.SetValue(codeOffset + 458, subIndex, 0.0);
                        }
                        dependencyFacade.SetValue(codeOffset + 458, 1, 100.0);
                        dependencyFacade.SetValue(codeOffset + 458, 2, 101.0);
                        dependencyFacade.SetValue(codeOffset + 458, 3, 102.0);
                        dependencyFacade.SetValue(codeOffset + 458, 4, 103.0);
                        dependencyFacade.SetValue(codeOffset + 458, 5, 105.0);
                        dependencyFacade.SetValue(codeOffset + 458, 6, 104.0);
                        dependencyFacade.SetValue(codeOffset + 458, 7, 106.0);
                        dependencyFacade.SetValue(codeOffset + 458, 8, 120.0);
                        dependencyFacade.SetValue(codeOffset + 458, 9, 123.0);
                        dependencyFacade.SetValue(codeOffset + 458, 10, 17.0);
                        dependencyFacade.SetValue(codeOffset + 458, 11, 15.0);
                        dependencyFacade.SetValue(codeOffset + 458, 12, 150.0);

                        dependencyFacade.SetValue(codeOffset + 620, 3, 1003.0);
                        dependencyFacade.SetValue(codeOffset + 620, 4, 1016.0);
                        dependencyFacade.SetValue(codeOffset + 620, 2, 1000.0);

                        dependencyFacade.SetValue(codeOffset + 621, 110, 1015.0);
                        dependencyFacade.SetValue(codeOffset + 621, 2, 1000.0);

                        // 700/1 = 16002 here. Every other 1000 block with a non-zero code 7 writes
                        // 20005 there. 700/8 = 16000 appears here and in 40/1000 and 50/1000.
                        dependencyFacade.SetValue(codeOffset + 700, 2, 20005.0);
                        dependencyFacade.SetValue(codeOffset + 700, 7, 16003.0);
                        dependencyFacade.SetValue(codeOffset + 700, 1, 16002.0);
                        dependencyFacade.SetValue(codeOffset + 700, 3, 20012.0);
                        dependencyFacade.SetValue(codeOffset + 700, 4, 20013.0);
                        dependencyFacade.SetValue(codeOffset + 700, 8, 16000.0);

                        // 701 adds slots 6, 21 and 22, with 16000 at 3 and values from 16021 to
                        // 16028 at 4, 6 and 8–10.
                        dependencyFacade.SetValue(codeOffset + 701, 3, 16000.0);
                        dependencyFacade.SetValue(codeOffset + 701, 4, 16024.0);
                        dependencyFacade.SetValue(codeOffset + 701, 8, 16028.0);
                        dependencyFacade.SetValue(codeOffset + 701, 9, 16025.0);
                        dependencyFacade.SetValue(codeOffset + 701, 10, 16026.0);
                        dependencyFacade.SetValue(codeOffset + 701, 21, 16002.0);
                        dependencyFacade.SetValue(codeOffset + 701, 22, 16003.0);
                        dependencyFacade.SetValue(codeOffset + 701, 2, 16008.0);
                        dependencyFacade.SetValue(codeOffset + 701, 6, 16021.0);
                        dependencyFacade.SetValue(codeOffset + 701, 34, 20000.0);

                        //Option LC1-D
                        dependencyFacade.SetValue(codeOffset + 2994, 150, 77);
                        dependencyFacade.SetValue(codeOffset + 2994, 103, 6029321);
                        dependencyFacade.SetValue(codeOffset + 2994, 104, 524430);
                        dependencyFacade.SetValue(codeOffset + 2994, 105, 2490378);
                        dependencyFacade.SetValue(codeOffset + 2994, 106, 2883753);
                        dependencyFacade.SetValue(codeOffset + 2994, 120, 3145738);
                        dependencyFacade.SetValue(codeOffset + 2994, 123, 169);
                        dependencyFacade.SetValue(codeOffset + 2994, 17, 1310730);
                        dependencyFacade.SetValue(codeOffset + 2994, 15, 10);
                        dependencyFacade.SetValue(codeOffset + 2995, 17, 4253504853U);
                        dependencyFacade.SetValue(codeOffset + 2995, 21, 1004885);
                        dependencyFacade.SetValue(codeOffset + 2995, 150, 4294923605U);
                        dependencyFacade.SetValue(codeOffset + 2995, 151, 4294923605U);
                        dependencyFacade.SetValue(codeOffset + 2995, 156, 4294923605U);
                        dependencyFacade.SetValue(codeOffset + 2995, 157, 4294923605U);
                        dependencyFacade.SetValue(codeOffset + 2995, 158, 4294923647U);
                        dependencyFacade.SetValue(codeOffset + 2995, 109, 2075296);
                        dependencyFacade.SetValue(codeOffset + 2995, 110, 0);
                        dependencyFacade.SetValue(codeOffset + 2995, 112, 4294923271U);
                        dependencyFacade.SetValue(codeOffset + 2995, 114, 4294137173U);
                        dependencyFacade.SetValue(codeOffset + 2995, 115, 4294923521U);
                        // 2995/200 = 4244627415 and 2995/203 = 4294709056 appear in no other
                        // block.
                        dependencyFacade.SetValue(codeOffset + 2995, 200, 4244627415U);
                        dependencyFacade.SetValue(codeOffset + 2995, 201, 2095061);
                        dependencyFacade.SetValue(codeOffset + 2995, 202, 524368);
                        dependencyFacade.SetValue(codeOffset + 2995, 203, 4294709056U);
                        dependencyFacade.SetValue(codeOffset + 2995, 204, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 205, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 211, 4294903111U);
                        dependencyFacade.SetValue(codeOffset + 2995, 212, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 213, 4294923600U);

                        // DataSet konvertieren
                        dependencyFacade.SetValue(codeOffset + 8, 0, 1030);
                    }
                    // Runs for code 7 = 30 with selection 2000 and writes 2030 to code 8. Marker
                    // 153 sits at 458/12 with one more entry after it at slot 13. The inference
                    // scan finds the marker wherever it sits, so it need not be last. 712/1 gets a
                    // non-zero value here.
                    if (customerId == 30 && newValue == 2000.0)
                    {
                        for (int subIndex = 1; subIndex < 61; subIndex++)
                        {
                            dependencyFacade.SetValue(codeOffset + 458, subIndex, 0.0);
                        }
                        dependencyFacade.SetValue(codeOffset + 458, 1, 101.0);
                        dependencyFacade.SetValue(codeOffset + 458, 2, 100.0);
                        dependencyFacade.SetValue(codeOffset + 458, 3, 102.0);
                        dependencyFacade.SetValue(codeOffset + 458, 4, 15.0);
                        dependencyFacade.SetValue(codeOffset + 458, 5, 17.0);
                        dependencyFacade.SetValue(codeOffset + 458, 6, 105.0);
                        dependencyFacade.SetValue(codeOffset + 458, 7, 103.0);
                        dependencyFacade.SetValue(codeOffset + 458, 8, 104.0);
                        dependencyFacade.SetValue(codeOffset + 458, 9, 106.0);
                        dependencyFacade.SetValue(codeOffset + 458, 10, 120.0);
                        dependencyFacade.SetValue(codeOffset + 458, 11, 123.0);
                        dependencyFacade.SetValue(codeOffset + 458, 12, 153.0);
                        dependencyFacade.SetValue(codeOffset + 458, 13, 72.0);

                        // 620 gets 3 and 18–20, with 1117, 1111, 1113 and 1112.
                        dependencyFacade.SetValue(codeOffset + 620, 3, 1117.0);
                        dependencyFacade.SetValue(codeOffset + 620, 18, 1111.0);
                        dependencyFacade.SetValue(codeOffset + 620, 19, 1113.0);
                        dependencyFacade.SetValue(codeOffset + 620, 20, 1112.0);

                        // 621 fills 5–19 except 12, plus 2, 99 and 110. The 40/2000 block repeats
                        // the 5–19 values at 61–75, with each subindex 56 higher: 621/5 = 1100
                        // here becomes 621/61 = 1100 there.
                        dependencyFacade.SetValue(codeOffset + 621, 2, 1101.0);
                        dependencyFacade.SetValue(codeOffset + 621, 5, 1100.0);
                        dependencyFacade.SetValue(codeOffset + 621, 6, 1122.0);
                        dependencyFacade.SetValue(codeOffset + 621, 7, 1123.0);
                        dependencyFacade.SetValue(codeOffset + 621, 8, 1102.0);
                        dependencyFacade.SetValue(codeOffset + 621, 9, 1101.0);
                        dependencyFacade.SetValue(codeOffset + 621, 10, 16004.0);
                        dependencyFacade.SetValue(codeOffset + 621, 11, 16005.0);
                        dependencyFacade.SetValue(codeOffset + 621, 13, 1118.0);
                        dependencyFacade.SetValue(codeOffset + 621, 14, 1113.0);
                        dependencyFacade.SetValue(codeOffset + 621, 15, 1111.0);
                        dependencyFacade.SetValue(codeOffset + 621, 16, 1105.0);
                        dependencyFacade.SetValue(codeOffset + 621, 17, 16003.0);
                        dependencyFacade.SetValue(codeOffset + 621, 18, 16002.0);
                        dependencyFacade.SetValue(codeOffset + 621, 19, 1103.0);
                        dependencyFacade.SetValue(codeOffset + 621, 99, 1118.0);
                        dependencyFacade.SetValue(codeOffset + 621, 110, 1108.0);

                        // 622/9 = 1101 is this block's only 622 write.
                        dependencyFacade.SetValue(codeOffset + 622, 9, 1101.0);

                        dependencyFacade.SetValue(codeOffset + 710, 1, 20005.0);
                        dependencyFacade.SetValue(codeOffset + 710, 2, 20005.0);
                        dependencyFacade.SetValue(codeOffset + 710, 3, 20012.0);
                        dependencyFacade.SetValue(codeOffset + 710, 4, 20013.0);
                        dependencyFacade.SetValue(codeOffset + 710, 5, 16000.0);
                        dependencyFacade.SetValue(codeOffset + 710, 21, 16003.0);
                        dependencyFacade.SetValue(codeOffset + 710, 27, 20000.0);
                        dependencyFacade.SetValue(codeOffset + 710, 28, 20000.0);

                        // 711 gets nineteen entries, including 41–48 except 44.
                        dependencyFacade.SetValue(codeOffset + 711, 1, 16016.0);
                        dependencyFacade.SetValue(codeOffset + 711, 2, 16024.0);
                        dependencyFacade.SetValue(codeOffset + 711, 3, 16005.0);
                        dependencyFacade.SetValue(codeOffset + 711, 11, 20000.0);
                        dependencyFacade.SetValue(codeOffset + 711, 12, 16002.0);
                        dependencyFacade.SetValue(codeOffset + 711, 13, 16003.0);
                        dependencyFacade.SetValue(codeOffset + 711, 15, 16026.0);
                        dependencyFacade.SetValue(codeOffset + 711, 16, 16025.0);
                        dependencyFacade.SetValue(codeOffset + 711, 18, 16022.0);
                        dependencyFacade.SetValue(codeOffset + 711, 21, 16023.0);
                        dependencyFacade.SetValue(codeOffset + 711, 23, 16004.0);
                        dependencyFacade.SetValue(codeOffset + 711, 26, 16021.0);
                        dependencyFacade.SetValue(codeOffset + 711, 41, 16013.0);
                        dependencyFacade.SetValue(codeOffset + 711, 42, 16014.0);
                        dependencyFacade.SetValue(codeOffset + 711, 43, 16015.0);
                        dependencyFacade.SetValue(codeOffset + 711, 45, 16017.0);
                        dependencyFacade.SetValue(codeOffset + 711, 46, 16018.0);
                        dependencyFacade.SetValue(codeOffset + 711, 47, 16019.0);
                        dependencyFacade.SetValue(codeOffset + 711, 48, 16020.0);

                        dependencyFacade.SetValue(codeOffset + 712, 1, 16000.0);

                        //Option LC1-D
                        dependencyFacade.SetValue(codeOffset + 2994, 15, 10.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 17, 1048586.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 103, 3276810.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 104, 393406.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 105, 2228234.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 106, 1474750.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 120, 5898250.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 123, 2752702.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 153, 101.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 72, 5636286.0);

                        dependencyFacade.SetValue(codeOffset + 2995, 17, 67786069.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 21, 1004885.0);
                        // 2995 gets 66 here but none of 63, 64, 65 or 67, unlike the 20 and 21
                        // blocks.
                        dependencyFacade.SetValue(codeOffset + 2995, 66, 4294923647.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 109, 941599392.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 110, 0.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 112, 4294924279.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 114, 4294137173.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 115, 4294923775.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 150, 4294923605.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 151, 4294923605.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 156, 4294967295.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 157, 4294934527.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 158, 4294923615.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 214, 4294967285.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 215, 4294923605.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 216, 638050293.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 217, 56695.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 218, 4294505845.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 219, 4294901763.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 220, 4294901760.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 221, 4294958080.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 222, 4294907231.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 223, 4294901760.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 233, 4294918319.0);

                        // DataSet konvertieren
                        dependencyFacade.SetValue(codeOffset + 8, 0, 2030);
                    }
                    // Runs for code 7 = 30 with selection 3000 and writes 3030 to code 8. Marker
                    // 156 sits at 458/11, and 760 uses slot 9 in addition to 1, 2 and 6–8.
                    if (customerId == 30 && newValue == 3000.0)
                    {
                        for (int subIndex = 1; subIndex < 61; subIndex++)
                        {
                            dependencyFacade.SetValue(codeOffset + 458, subIndex, 0.0);
                        }
                        dependencyFacade.SetValue(codeOffset + 458, 1, 100.0);
                        dependencyFacade.SetValue(codeOffset + 458, 2, 101.0);
                        dependencyFacade.SetValue(codeOffset + 458, 3, 102.0);
                        dependencyFacade.SetValue(codeOffset + 458, 4, 103.0);
                        dependencyFacade.SetValue(codeOffset + 458, 5, 105.0);
                        dependencyFacade.SetValue(codeOffset + 458, 6, 104.0);
                        dependencyFacade.SetValue(codeOffset + 458, 7, 120.0);
                        dependencyFacade.SetValue(codeOffset + 458, 8, 123.0);
                        dependencyFacade.SetValue(codeOffset + 458, 9, 17.0);
                        dependencyFacade.SetValue(codeOffset + 458, 10, 15.0);
                        dependencyFacade.SetValue(codeOffset + 458, 11, 156.0);

                        // 620 gets 2–4, as in 30/1000, with 1200, 1205 and 1212.
                        dependencyFacade.SetValue(codeOffset + 620, 2, 1200.0);
                        dependencyFacade.SetValue(codeOffset + 620, 3, 1205.0);
                        dependencyFacade.SetValue(codeOffset + 620, 4, 1212.0);

                        // 621/5 and 621/7–10 hold values from 1200 to 1213, and 621/19 and 621/20
                        // hold 16018 and 16019.
                        dependencyFacade.SetValue(codeOffset + 621, 5, 1200.0);
                        dependencyFacade.SetValue(codeOffset + 621, 7, 1203.0);
                        dependencyFacade.SetValue(codeOffset + 621, 8, 1207.0);
                        dependencyFacade.SetValue(codeOffset + 621, 9, 1206.0);
                        dependencyFacade.SetValue(codeOffset + 621, 10, 1213.0);
                        dependencyFacade.SetValue(codeOffset + 621, 19, 16018.0);
                        dependencyFacade.SetValue(codeOffset + 621, 20, 16019.0);
                        dependencyFacade.SetValue(codeOffset + 621, 110, 1212.0);

                        // 760/1 = 16002 and 760/8 = 16003 differ from the 20005 and 16000 the 10
                        // to 16 3000 blocks write at those slots.
                        dependencyFacade.SetValue(codeOffset + 760, 1, 16002.0);
                        dependencyFacade.SetValue(codeOffset + 760, 2, 20005.0);
                        dependencyFacade.SetValue(codeOffset + 760, 6, 20012.0);
                        dependencyFacade.SetValue(codeOffset + 760, 7, 20013.0);
                        dependencyFacade.SetValue(codeOffset + 760, 8, 16003.0);
                        dependencyFacade.SetValue(codeOffset + 760, 9, 16000.0);

                        // 761 gets fifteen entries. 40/3000 uses the same slots, with 761/1 in
                        // place of 761/2.
                        dependencyFacade.SetValue(codeOffset + 761, 2, 16008.0);
                        dependencyFacade.SetValue(codeOffset + 761, 6, 16028.0);
                        dependencyFacade.SetValue(codeOffset + 761, 7, 20000.0);
                        dependencyFacade.SetValue(codeOffset + 761, 9, 16018.0);
                        dependencyFacade.SetValue(codeOffset + 761, 10, 16019.0);
                        dependencyFacade.SetValue(codeOffset + 761, 11, 16021.0);
                        dependencyFacade.SetValue(codeOffset + 761, 12, 16025.0);
                        dependencyFacade.SetValue(codeOffset + 761, 13, 16026.0);
                        dependencyFacade.SetValue(codeOffset + 761, 14, 16001.0);
                        dependencyFacade.SetValue(codeOffset + 761, 15, 16000.0);
                        dependencyFacade.SetValue(codeOffset + 761, 16, 16003.0);
                        dependencyFacade.SetValue(codeOffset + 761, 17, 16002.0);
                        dependencyFacade.SetValue(codeOffset + 761, 26, 16024.0);
                        dependencyFacade.SetValue(codeOffset + 761, 18, 16005.0);
                        dependencyFacade.SetValue(codeOffset + 761, 19, 16004.0);

                        //Option LC1-D
                        dependencyFacade.SetValue(codeOffset + 2994, 156, 84);
                        dependencyFacade.SetValue(codeOffset + 2994, 103, 5898249);
                        dependencyFacade.SetValue(codeOffset + 2994, 104, 2883763);
                        dependencyFacade.SetValue(codeOffset + 2994, 105, 2359306);
                        dependencyFacade.SetValue(codeOffset + 2994, 120, 3014666);
                        dependencyFacade.SetValue(codeOffset + 2994, 123, 179);
                        dependencyFacade.SetValue(codeOffset + 2994, 17, 1179658);
                        dependencyFacade.SetValue(codeOffset + 2994, 15, 10);
                        dependencyFacade.SetValue(codeOffset + 2995, 17, 4253504853U);
                        dependencyFacade.SetValue(codeOffset + 2995, 21, 1004885);
                        dependencyFacade.SetValue(codeOffset + 2995, 150, 4294923605U);
                        dependencyFacade.SetValue(codeOffset + 2995, 151, 4294923605U);
                        dependencyFacade.SetValue(codeOffset + 2995, 156, 4294926293U);
                        dependencyFacade.SetValue(codeOffset + 2995, 157, 4294964565U);
                        dependencyFacade.SetValue(codeOffset + 2995, 158, 4294923647U);
                        dependencyFacade.SetValue(codeOffset + 2995, 109, 404728480);
                        dependencyFacade.SetValue(codeOffset + 2995, 110, 0);
                        dependencyFacade.SetValue(codeOffset + 2995, 112, 4294923524U);
                        dependencyFacade.SetValue(codeOffset + 2995, 114, 4294137173U);
                        dependencyFacade.SetValue(codeOffset + 2995, 235, 4294923735U);
                        dependencyFacade.SetValue(codeOffset + 2995, 236, 16768853);
                        // 237 = 1114109 is shared with 40/3000, and 238 = 4290795007 is shared
                        // with both 40/3000 and 50/3000.
                        dependencyFacade.SetValue(codeOffset + 2995, 237, 1114109);
                        dependencyFacade.SetValue(codeOffset + 2995, 238, 4290795007U);
                        dependencyFacade.SetValue(codeOffset + 2995, 239, 4294901781U);
                        dependencyFacade.SetValue(codeOffset + 2995, 240, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 241, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 242, 4294901760U);

                        // DataSet konvertieren
                        dependencyFacade.SetValue(codeOffset + 8, 0, 3030);
                    }

                    // Runs for code 7 = 40 with selection 1000 and writes 1040 to code 8. Marker
                    // 150 sits at 458/12. 620 is written at 22–24, and 2995 also gets subindices
                    // 165–174.
                    if (customerId == 40 && newValue == 1000.0)
                    {
                        for (int subIndex = 1; subIndex < 61; subIndex++)
                        {
                            dependencyFacade.SetValue(codeOffset + 458, subIndex, 0.0);
                        }
                        dependencyFacade.SetValue(codeOffset + 458, 1, 100.0);
                        dependencyFacade.SetValue(codeOffset + 458, 2, 101.0);
                        dependencyFacade.SetValue(codeOffset + 458, 3, 102.0);
                        dependencyFacade.SetValue(codeOffset + 458, 4, 103.0);
                        dependencyFacade.SetValue(codeOffset + 458, 5, 105.0);
                        dependencyFacade.SetValue(codeOffset + 458, 6, 104.0);
                        dependencyFacade.SetValue(codeOffset + 458, 7, 106.0);
                        dependencyFacade.SetValue(codeOffset + 458, 8, 126.0);
                        dependencyFacade.SetValue(codeOffset + 458, 9, 127.0);
                        dependencyFacade.SetValue(codeOffset + 458, 10, 17.0);
                        dependencyFacade.SetValue(codeOffset + 458, 11, 15.0);
                        dependencyFacade.SetValue(codeOffset + 458, 12, 150.0);

                        // 620/22–24 get the 1000, 1003 and 1016 that 30/1000 puts at 2–4, each
                        // subindex 20 higher.
                        dependencyFacade.SetValue(codeOffset + 620, 23, 1003.0);
                        dependencyFacade.SetValue(codeOffset + 620, 24, 1016.0);
                        dependencyFacade.SetValue(codeOffset + 620, 22, 1000.0);

                        dependencyFacade.SetValue(codeOffset + 621, 110, 1015.0);
                        dependencyFacade.SetValue(codeOffset + 621, 2, 1000.0);

                        dependencyFacade.SetValue(codeOffset + 700, 1, 20005.0);
                        // 700/2 = 16104 and 700/7 = 16105, while 700/1 holds 20005 as in most 1000
                        // blocks.
                        dependencyFacade.SetValue(codeOffset + 700, 7, 16105.0);
                        dependencyFacade.SetValue(codeOffset + 700, 2, 16104.0);
                        dependencyFacade.SetValue(codeOffset + 700, 3, 20012.0);
                        dependencyFacade.SetValue(codeOffset + 700, 4, 20013.0);
                        dependencyFacade.SetValue(codeOffset + 700, 8, 16000.0);

                        // 701 uses the slots of 30/1000. Its values from 16021 to 16028 there
                        // become values from 16069 to 16076 here, each 48 higher, while 16000,
                        // 16002, 16003, 16008 and 20000 stay the same.
                        dependencyFacade.SetValue(codeOffset + 701, 3, 16000.0);
                        dependencyFacade.SetValue(codeOffset + 701, 4, 16072.0);
                        dependencyFacade.SetValue(codeOffset + 701, 8, 16076.0);
                        dependencyFacade.SetValue(codeOffset + 701, 9, 16073.0);
                        dependencyFacade.SetValue(codeOffset + 701, 10, 16074.0);
                        dependencyFacade.SetValue(codeOffset + 701, 21, 16002.0);
                        dependencyFacade.SetValue(codeOffset + 701, 22, 16003.0);
                        dependencyFacade.SetValue(codeOffset + 701, 2, 16008.0);
                        dependencyFacade.SetValue(codeOffset + 701, 6, 16069.0);
                        dependencyFacade.SetValue(codeOffset + 701, 34, 20000.0);

                        //Option LC1-D
                        dependencyFacade.SetValue(codeOffset + 2994, 150, 122);
                        dependencyFacade.SetValue(codeOffset + 2994, 103, 4587576);
                        dependencyFacade.SetValue(codeOffset + 2994, 104, 524477);
                        dependencyFacade.SetValue(codeOffset + 2994, 105, 2490378);
                        dependencyFacade.SetValue(codeOffset + 2994, 106, 1376445);
                        dependencyFacade.SetValue(codeOffset + 2994, 126, 3145738);
                        dependencyFacade.SetValue(codeOffset + 2994, 127, 217);
                        dependencyFacade.SetValue(codeOffset + 2994, 17, 1310730);
                        dependencyFacade.SetValue(codeOffset + 2994, 15, 10);
                        dependencyFacade.SetValue(codeOffset + 2995, 17, 4253504853U);
                        dependencyFacade.SetValue(codeOffset + 2995, 21, 1004885);

                        dependencyFacade.SetValue(codeOffset + 2995, 109, 2075296);
                        dependencyFacade.SetValue(codeOffset + 2995, 110, 0);
                        dependencyFacade.SetValue(codeOffset + 2995, 112, 4294923271U);
                        dependencyFacade.SetValue(codeOffset + 2995, 114, 4294137173U);
                        // 2995/115 = 4294923523 is shared only with 40/3000.
                        dependencyFacade.SetValue(codeOffset + 2995, 115, 4294923523U);

                        dependencyFacade.SetValue(codeOffset + 2995, 165, 3103806805U);
                        dependencyFacade.SetValue(codeOffset + 2995, 166, 4294923605U);
                        dependencyFacade.SetValue(codeOffset + 2995, 167, 2053461);
                        dependencyFacade.SetValue(codeOffset + 2995, 168, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 169, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 170, 4294923607U);
                        dependencyFacade.SetValue(codeOffset + 2995, 171, 4294923605U);
                        dependencyFacade.SetValue(codeOffset + 2995, 172, 4294903165U);
                        dependencyFacade.SetValue(codeOffset + 2995, 173, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 174, 4294923605U);

                        dependencyFacade.SetValue(codeOffset + 2995, 200, 4244627421U);
                        dependencyFacade.SetValue(codeOffset + 2995, 201, 2056149);
                        dependencyFacade.SetValue(codeOffset + 2995, 202, 524368);
                        dependencyFacade.SetValue(codeOffset + 2995, 203, 4294706496U);
                        dependencyFacade.SetValue(codeOffset + 2995, 204, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 205, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 211, 4294903111U);
                        dependencyFacade.SetValue(codeOffset + 2995, 212, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 213, 4294923600U);

                        // DataSet konvertieren
                        dependencyFacade.SetValue(codeOffset + 8, 0, 1040);
                    }
                    // Runs for code 7 = 40 with selection 2000 and writes 2040 to code 8. Marker
                    // 153 sits at 458/12 with slot 13 after it. 621 uses subindices 61–75 where
                    // the 30/2000 block uses 5–19.
                    if (customerId == 40 && newValue == 2000.0)
                    {
                        for (int subIndex = 1; subIndex < 61; subIndex++)
                        {
                            dependencyFacade.SetValue(codeOffset + 458, subIndex, 0.0);
                        }
                        dependencyFacade.SetValue(codeOffset + 458, 1, 101.0);
                        dependencyFacade.SetValue(codeOffset + 458, 2, 100.0);
                        dependencyFacade.SetValue(codeOffset + 458, 3, 102.0);
                        dependencyFacade.SetValue(codeOffset + 458, 4, 15.0);
                        dependencyFacade.SetValue(codeOffset + 458, 5, 17.0);
                        dependencyFacade.SetValue(codeOffset + 458, 6, 105.0);
                        dependencyFacade.SetValue(codeOffset + 458, 7, 103.0);
                        dependencyFacade.SetValue(codeOffset + 458, 8, 104.0);
                        dependencyFacade.SetValue(codeOffset + 458, 9, 106.0);
                        dependencyFacade.SetValue(codeOffset + 458, 10, 126.0);
                        dependencyFacade.SetValue(codeOffset + 458, 11, 127.0);
                        dependencyFacade.SetValue(codeOffset + 458, 12, 153.0);
                        dependencyFacade.SetValue(codeOffset + 458, 13, 72.0);

                        // 620/18–20 carry the 30/2000 values. 1117 moves from 620/3 to 620/23, and
                        // 620/26 gets 1105.
                        dependencyFacade.SetValue(codeOffset + 620, 18, 1111.0);
                        dependencyFacade.SetValue(codeOffset + 620, 19, 1113.0);
                        dependencyFacade.SetValue(codeOffset + 620, 20, 1112.0);
                        dependencyFacade.SetValue(codeOffset + 620, 23, 1117.0);
                        dependencyFacade.SetValue(codeOffset + 620, 26, 1105.0);

                        dependencyFacade.SetValue(codeOffset + 621, 2, 1101.0);
                        dependencyFacade.SetValue(codeOffset + 621, 61, 1100.0);
                        dependencyFacade.SetValue(codeOffset + 621, 62, 1122.0);
                        dependencyFacade.SetValue(codeOffset + 621, 63, 1123.0);
                        dependencyFacade.SetValue(codeOffset + 621, 64, 1102.0);
                        dependencyFacade.SetValue(codeOffset + 621, 65, 1101.0);
                        dependencyFacade.SetValue(codeOffset + 621, 66, 16004.0);
                        dependencyFacade.SetValue(codeOffset + 621, 67, 16005.0);
                        dependencyFacade.SetValue(codeOffset + 621, 69, 1118.0);
                        dependencyFacade.SetValue(codeOffset + 621, 70, 1113.0);
                        dependencyFacade.SetValue(codeOffset + 621, 71, 1111.0);
                        dependencyFacade.SetValue(codeOffset + 621, 72, 1105.0);
                        dependencyFacade.SetValue(codeOffset + 621, 73, 16003.0);
                        dependencyFacade.SetValue(codeOffset + 621, 74, 16002.0);
                        dependencyFacade.SetValue(codeOffset + 621, 75, 1103.0);
                        dependencyFacade.SetValue(codeOffset + 621, 99, 1118.0);
                        dependencyFacade.SetValue(codeOffset + 621, 110, 1108.0);

                        dependencyFacade.SetValue(codeOffset + 622, 12, 1101.0);

                        dependencyFacade.SetValue(codeOffset + 710, 1, 20005.0);
                        dependencyFacade.SetValue(codeOffset + 710, 2, 20005.0);
                        dependencyFacade.SetValue(codeOffset + 710, 3, 20012.0);
                        dependencyFacade.SetValue(codeOffset + 710, 4, 20013.0);
                        dependencyFacade.SetValue(codeOffset + 710, 5, 16000.0);
                        // 710/21 = 16105, where 30/2000 writes 16003.
                        dependencyFacade.SetValue(codeOffset + 710, 21, 16105.0);
                        dependencyFacade.SetValue(codeOffset + 710, 27, 20000.0);
                        dependencyFacade.SetValue(codeOffset + 710, 28, 20000.0);

                        // 711 uses the 30/2000 slots. Each value of 16013 or more is 48 higher
                        // here, for example 711/1 16016 there and 16064 here, while 16002–16005
                        // and 20000 stay the same.
                        dependencyFacade.SetValue(codeOffset + 711, 1, 16064.0);
                        dependencyFacade.SetValue(codeOffset + 711, 2, 16072.0);
                        dependencyFacade.SetValue(codeOffset + 711, 3, 16005.0);
                        dependencyFacade.SetValue(codeOffset + 711, 11, 20000.0);
                        dependencyFacade.SetValue(codeOffset + 711, 12, 16002.0);
                        dependencyFacade.SetValue(codeOffset + 711, 13, 16003.0);
                        dependencyFacade.SetValue(codeOffset + 711, 15, 16074.0);
                        dependencyFacade.SetValue(codeOffset + 711, 16, 16073.0);
                        dependencyFacade.SetValue(codeOffset + 711, 18, 16070.0);
                        dependencyFacade.SetValue(codeOffset + 711, 21, 16071.0);
                        dependencyFacade.SetValue(codeOffset + 711, 23, 16004.0);
                        dependencyFacade.SetValue(codeOffset + 711, 26, 16069.0);
                        dependencyFacade.SetValue(codeOffset + 711, 41, 16061.0);
                        dependencyFacade.SetValue(codeOffset + 711, 42, 16062.0);
                        dependencyFacade.SetValue(codeOffset + 711, 43, 16063.0);
                        dependencyFacade.SetValue(codeOffset + 711, 45, 16065.0);
                        dependencyFacade.SetValue(codeOffset + 711, 46, 16066.0);
                        dependencyFacade.SetValue(codeOffset + 711, 47, 16067.0);
                        dependencyFacade.SetValue(codeOffset + 711, 48, 16068.0);

                        // 712/1 = 16003, where 30/2000 writes 16000.
                        dependencyFacade.SetValue(codeOffset + 712, 1, 16003.0);

                        //Option LC1-D
                        dependencyFacade.SetValue(codeOffset + 2994, 15, 10.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 17, 1048586.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 103, 3276810.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 104, 393406.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 105, 2228234.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 106, 1474750.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 126, 5898250.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 127, 2621630.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 153, 101.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 72, 9175230.0);

                        dependencyFacade.SetValue(codeOffset + 2995, 17, 67786069.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 21, 1004885.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 66, 4294923647.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 109, 941599392.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 110, 0.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 112, 4294924279.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 114, 4294137173.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 115, 4294923775.0);
                        // 165–174 differ from the 40/1000 values at every subindex except 166 and
                        // 167.
                        dependencyFacade.SetValue(codeOffset + 2995, 165, 1073698133.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 166, 4294923605.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 167, 2053461.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 168, 4294180863.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 169, 4294950911.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 170, 4294934527.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 171, 4294934525.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 172, 4294946807.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 173, 4294912680.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 174, 4294923527.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 214, 4294967285.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 215, 4294923605.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 216, 638050293.0);
                        // 217 = 23927, where 30/2000 writes 56695. The rest of 214–233 equals
                        // 30/2000.
                        dependencyFacade.SetValue(codeOffset + 2995, 217, 23927.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 218, 4294505845.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 219, 4294901763.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 220, 4294901760.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 221, 4294958080.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 222, 4294907231.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 223, 4294901760.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 233, 4294918319.0);

                        // DataSet konvertieren
                        dependencyFacade.SetValue(codeOffset + 8, 0, 2040);
                    }
                    // Runs for code 7 = 40 with selection 3000 and writes 3040 to code 8. Marker
                    // 156 sits at 458/11. 761 starts at subindex 1 here instead of 2.
                    if (customerId == 40 && newValue == 3000.0)
                    {
                        for (int subIndex = 1; subIndex < 61; subIndex++)
                        {
                            dependencyFacade.SetValue(codeOffset + 458, subIndex, 0.0);
                        }
                        dependencyFacade.SetValue(codeOffset + 458, 1, 100.0);
                        dependencyFacade.SetValue(codeOffset + 458, 2, 101.0);
                        dependencyFacade.SetValue(codeOffset + 458, 3, 102.0);
                        dependencyFacade.SetValue(codeOffset + 458, 4, 103.0);
                        dependencyFacade.SetValue(codeOffset + 458, 5, 105.0);
                        dependencyFacade.SetValue(codeOffset + 458, 6, 104.0);
                        dependencyFacade.SetValue(codeOffset + 458, 7, 126.0);
                        dependencyFacade.SetValue(codeOffset + 458, 8, 127.0);
                        dependencyFacade.SetValue(codeOffset + 458, 9, 17.0);
                        dependencyFacade.SetValue(codeOffset + 458, 10, 15.0);
                        dependencyFacade.SetValue(codeOffset + 458, 11, 156.0);

                        dependencyFacade.SetValue(codeOffset + 620, 22, 1200.0);
                        dependencyFacade.SetValue(codeOffset + 620, 23, 1205.0);
                        dependencyFacade.SetValue(codeOffset + 620, 24, 1212.0);

                        // 621/61, 63–66, 75 and 76 carry the values 30/3000 writes at 5, 7–10, 19
                        // and 20, each subindex 56 higher. 16018 and 16019 there become 16066 and
                        // 16067 here.
                        dependencyFacade.SetValue(codeOffset + 621, 61, 1200.0);
                        dependencyFacade.SetValue(codeOffset + 621, 63, 1203.0);
                        dependencyFacade.SetValue(codeOffset + 621, 64, 1207.0);
                        dependencyFacade.SetValue(codeOffset + 621, 65, 1206.0);
                        dependencyFacade.SetValue(codeOffset + 621, 66, 1213.0);
                        dependencyFacade.SetValue(codeOffset + 621, 75, 16066.0);
                        dependencyFacade.SetValue(codeOffset + 621, 76, 16067.0);
                        dependencyFacade.SetValue(codeOffset + 621, 110, 1212.0);

                        dependencyFacade.SetValue(codeOffset + 760, 1, 20005.0);
                        // 760/2 = 16104 and 760/8 = 16105 are the values 40/1000 puts at 700/2 and
                        // 700/7.
                        dependencyFacade.SetValue(codeOffset + 760, 2, 16104.0);
                        dependencyFacade.SetValue(codeOffset + 760, 6, 20012.0);
                        dependencyFacade.SetValue(codeOffset + 760, 7, 20013.0);
                        dependencyFacade.SetValue(codeOffset + 760, 8, 16105.0);
                        dependencyFacade.SetValue(codeOffset + 760, 9, 16000.0);

                        dependencyFacade.SetValue(codeOffset + 761, 1, 16008.0);
                        // 761 values from 16018 up are 48 higher than in 30/3000, for example
                        // 16028 becomes 16076 and 16024 becomes 16072. 16000–16005, 16008 and
                        // 20000 are unchanged.
                        dependencyFacade.SetValue(codeOffset + 761, 6, 16076.0);
                        dependencyFacade.SetValue(codeOffset + 761, 7, 20000.0);
                        dependencyFacade.SetValue(codeOffset + 761, 9, 16066.0);
                        dependencyFacade.SetValue(codeOffset + 761, 10, 16067.0);
                        dependencyFacade.SetValue(codeOffset + 761, 11, 16069.0);
                        dependencyFacade.SetValue(codeOffset + 761, 12, 16073.0);
                        dependencyFacade.SetValue(codeOffset + 761, 13, 16074.0);
                        dependencyFacade.SetValue(codeOffset + 761, 14, 16001.0);
                        dependencyFacade.SetValue(codeOffset + 761, 15, 16000.0);
                        dependencyFacade.SetValue(codeOffset + 761, 16, 16003.0);
                        dependencyFacade.SetValue(codeOffset + 761, 17, 16002.0);
                        dependencyFacade.SetValue(codeOffset + 761, 26, 16072.0);
                        dependencyFacade.SetValue(codeOffset + 761, 18, 16005.0);
                        dependencyFacade.SetValue(codeOffset + 761, 19, 16004.0);

                        //Option LC1-D
                        dependencyFacade.SetValue(codeOffset + 2994, 156, 148);
                        dependencyFacade.SetValue(codeOffset + 2994, 103, 4456504);
                        dependencyFacade.SetValue(codeOffset + 2994, 104, 2228432);
                        dependencyFacade.SetValue(codeOffset + 2994, 105, 2359306);
                        dependencyFacade.SetValue(codeOffset + 2994, 126, 3014666);
                        dependencyFacade.SetValue(codeOffset + 2994, 127, 258);
                        dependencyFacade.SetValue(codeOffset + 2994, 17, 1179658);
                        dependencyFacade.SetValue(codeOffset + 2994, 15, 10);
                        dependencyFacade.SetValue(codeOffset + 2995, 17, 4253504853U);
                        dependencyFacade.SetValue(codeOffset + 2995, 21, 1004885);

                        dependencyFacade.SetValue(codeOffset + 2995, 114, 4294137173U);
                        dependencyFacade.SetValue(codeOffset + 2995, 109, 404728480);
                        dependencyFacade.SetValue(codeOffset + 2995, 110, 0);
                        dependencyFacade.SetValue(codeOffset + 2995, 112, 4294923524U);
                        dependencyFacade.SetValue(codeOffset + 2995, 115, 4294923523U);

                        // 165–174 match 40/1000 except at 165, 168 and 169.
                        dependencyFacade.SetValue(codeOffset + 2995, 165, 3110098261U);
                        dependencyFacade.SetValue(codeOffset + 2995, 166, 4294923605U);
                        dependencyFacade.SetValue(codeOffset + 2995, 167, 2053461);
                        dependencyFacade.SetValue(codeOffset + 2995, 168, 4294905841U);
                        dependencyFacade.SetValue(codeOffset + 2995, 169, 4294963200U);
                        dependencyFacade.SetValue(codeOffset + 2995, 170, 4294923607U);
                        dependencyFacade.SetValue(codeOffset + 2995, 171, 4294923605U);
                        dependencyFacade.SetValue(codeOffset + 2995, 172, 4294903165U);
                        dependencyFacade.SetValue(codeOffset + 2995, 173, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 174, 4294923605U);

                        // 2995/235 = 4294923645 is shared only with 50/3000.
                        dependencyFacade.SetValue(codeOffset + 2995, 235, 4294923645U);
                        dependencyFacade.SetValue(codeOffset + 2995, 236, 16768853);
                        dependencyFacade.SetValue(codeOffset + 2995, 237, 1114109);
                        dependencyFacade.SetValue(codeOffset + 2995, 238, 4290795007U);
                        dependencyFacade.SetValue(codeOffset + 2995, 239, 4294901813U);
                        dependencyFacade.SetValue(codeOffset + 2995, 240, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 241, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 242, 4294901760U);

                        // DataSet konvertieren
                        dependencyFacade.SetValue(codeOffset + 8, 0, 3040);
                    }

                    // Runs for code 7 = 50 with selection 1000 and writes 1050 to code 8. 458
                    // holds fourteen entries with marker 150 at slot 14. 620 is written at 73 and
                    // 80–83, and 621 reaches subindex 163, inside the 1–199 clear. 2995 also gets
                    // 134, 136 and 175–182.
                    if (customerId == 50 && newValue == 1000.0)
                    {
                        for (int subIndex = 1; subIndex < 61; subIndex++)
                        {
                            dependencyFacade.SetValue(codeOffset + 458, subIndex, 0.0);
                        }
                        dependencyFacade.SetValue(codeOffset + 458, 1, 100.0);
                        dependencyFacade.SetValue(codeOffset + 458, 2, 101.0);
                        dependencyFacade.SetValue(codeOffset + 458, 3, 102.0);
                        dependencyFacade.SetValue(codeOffset + 458, 4, 103.0);
                        dependencyFacade.SetValue(codeOffset + 458, 5, 105.0);
                        dependencyFacade.SetValue(codeOffset + 458, 6, 104.0);
                        dependencyFacade.SetValue(codeOffset + 458, 7, 106.0);
                        // 248, 118, 119 and 249 appear in 458 only in the 50 blocks, and each gets
                        // its 2994 entry below.
                        dependencyFacade.SetValue(codeOffset + 458, 8, 248.0);
                        dependencyFacade.SetValue(codeOffset + 458, 9, 118.0);
                        dependencyFacade.SetValue(codeOffset + 458, 10, 119.0);
                        dependencyFacade.SetValue(codeOffset + 458, 11, 249.0);
                        dependencyFacade.SetValue(codeOffset + 458, 12, 17.0);
                        dependencyFacade.SetValue(codeOffset + 458, 13, 15.0);
                        dependencyFacade.SetValue(codeOffset + 458, 14, 150.0);

                        dependencyFacade.SetValue(codeOffset + 620, 73, 1000.0);
                        dependencyFacade.SetValue(codeOffset + 620, 80, 1016.0);
                        dependencyFacade.SetValue(codeOffset + 620, 81, 1003.0);
                        // All three 50 blocks write 620/82 = 16125.
                        dependencyFacade.SetValue(codeOffset + 620, 82, 16125.0);
                        dependencyFacade.SetValue(codeOffset + 620, 83, 1002.0);

                        dependencyFacade.SetValue(codeOffset + 621, 2, 1000.0);
                        dependencyFacade.SetValue(codeOffset + 621, 110, 1015.0);
                        dependencyFacade.SetValue(codeOffset + 621, 129, 1001.0);
                        dependencyFacade.SetValue(codeOffset + 621, 132, 1002.0);
                        dependencyFacade.SetValue(codeOffset + 621, 133, 1000.0);
                        // All three 50 blocks write 621/163 = 16173.
                        dependencyFacade.SetValue(codeOffset + 621, 163, 16173.0);

                        dependencyFacade.SetValue(codeOffset + 700, 1, 20005.0);
                        // 700/2 = 16150 and 700/7 = 16158. 50/2000 puts the same pair at 710/2 and
                        // 710/5, and 50/3000 puts it at 760/2 and 760/8.
                        dependencyFacade.SetValue(codeOffset + 700, 2, 16150.0);
                        dependencyFacade.SetValue(codeOffset + 700, 3, 20012.0);
                        dependencyFacade.SetValue(codeOffset + 700, 4, 20013.0);
                        dependencyFacade.SetValue(codeOffset + 700, 7, 16158.0);
                        dependencyFacade.SetValue(codeOffset + 700, 8, 16000.0);

                        // This is the only 1000 block with a non-zero code 7 that puts 16142, not
                        // 16008, at 701/2.
                        dependencyFacade.SetValue(codeOffset + 701, 2, 16142.0);
                        dependencyFacade.SetValue(codeOffset + 701, 3, 16000.0);
                        dependencyFacade.SetValue(codeOffset + 701, 8, 16182.0);
                        dependencyFacade.SetValue(codeOffset + 701, 9, 16180.0);
                        dependencyFacade.SetValue(codeOffset + 701, 10, 16181.0);
                        dependencyFacade.SetValue(codeOffset + 701, 20, 16184.0);
                        dependencyFacade.SetValue(codeOffset + 701, 34, 20000.0);

                        //Option LC1-D
                        dependencyFacade.SetValue(codeOffset + 2994, 150, 122);
                        dependencyFacade.SetValue(codeOffset + 2994, 103, 6291508);
                        dependencyFacade.SetValue(codeOffset + 2994, 104, 1147069);
                        dependencyFacade.SetValue(codeOffset + 2994, 105, 2490378);
                        dependencyFacade.SetValue(codeOffset + 2994, 106, 1376445);
                        dependencyFacade.SetValue(codeOffset + 2994, 118, 3145738);
                        dependencyFacade.SetValue(codeOffset + 2994, 119, 217);
                        dependencyFacade.SetValue(codeOffset + 2994, 248, 3670068);
                        dependencyFacade.SetValue(codeOffset + 2994, 249, 7733258);
                        dependencyFacade.SetValue(codeOffset + 2994, 17, 1179701);
                        dependencyFacade.SetValue(codeOffset + 2994, 15, 10);
                        dependencyFacade.SetValue(codeOffset + 2995, 17, 4253504853U);
                        dependencyFacade.SetValue(codeOffset + 2995, 21, 1004885);

                        dependencyFacade.SetValue(codeOffset + 2995, 114, 4294137173U);
                        dependencyFacade.SetValue(codeOffset + 2995, 109, 2075296);
                        dependencyFacade.SetValue(codeOffset + 2995, 110, 0);
                        // Unlike 40/1000, this block writes no 2995/115. 112 = 4294923319 appears
                        // in no other block.
                        dependencyFacade.SetValue(codeOffset + 2995, 112, 4294923319U);

                        dependencyFacade.SetValue(codeOffset + 2995, 136, 4294923605U);
                        dependencyFacade.SetValue(codeOffset + 2995, 134, 4294923605U);

                        dependencyFacade.SetValue(codeOffset + 2995, 175, 4294923605U);
                        dependencyFacade.SetValue(codeOffset + 2995, 176, 4294923605U);
                        dependencyFacade.SetValue(codeOffset + 2995, 177, 4294726997U);
                        dependencyFacade.SetValue(codeOffset + 2995, 178, 4294934013U);
                        dependencyFacade.SetValue(codeOffset + 2995, 179, 4294967167U);
                        dependencyFacade.SetValue(codeOffset + 2995, 180, 4294959103U);
                        dependencyFacade.SetValue(codeOffset + 2995, 181, 4294923647U);
                        dependencyFacade.SetValue(codeOffset + 2995, 182, 4294923600U);

                        dependencyFacade.SetValue(codeOffset + 2995, 200, 4244627421U);
                        // 201 = 2097109 and 203 = 4294705344 appear in no other block. 200 matches
                        // 40/1000.
                        dependencyFacade.SetValue(codeOffset + 2995, 201, 2097109);
                        dependencyFacade.SetValue(codeOffset + 2995, 202, 524368);
                        dependencyFacade.SetValue(codeOffset + 2995, 203, 4294705344U);
                        dependencyFacade.SetValue(codeOffset + 2995, 204, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 205, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 211, 4294903111U);
                        dependencyFacade.SetValue(codeOffset + 2995, 212, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 213, 4294923600U);

                        // DataSet konvertieren
                        dependencyFacade.SetValue(codeOffset + 8, 0, 1050);
                    }
                    // Runs for code 7 = 50 with selection 2000 and writes 2050 to code 8. Marker
                    // 153 sits at 458/14 with slot 15 after it. 710 reaches subindex 31, the top
                    // of its cleared range.
                    if (customerId == 50 && newValue == 2000.0)
                    {
                        for (int subIndex = 1; subIndex < 61; subIndex++)
                        {
                            dependencyFacade.SetValue(codeOffset + 458, subIndex, 0.0);
                        }
                        dependencyFacade.SetValue(codeOffset + 458, 1, 101.0);
                        dependencyFacade.SetValue(codeOffset + 458, 2, 100.0);
                        dependencyFacade.SetValue(codeOffset + 458, 3, 102.0);
                        dependencyFacade.SetValue(codeOffset + 458, 4, 15.0);
                        dependencyFacade.SetValue(codeOffset + 458, 5, 17.0);
                        dependencyFacade.SetValue(codeOffset + 458, 6, 249.0);
                        dependencyFacade.SetValue(codeOffset + 458, 7, 103.0);
                        dependencyFacade.SetValue(codeOffset + 458, 8, 104.0);
                        dependencyFacade.SetValue(codeOffset + 458, 9, 106.0);
                        dependencyFacade.SetValue(codeOffset + 458, 10, 248.0);
                        // No other block places 114 in 458. The 2994/114 entry below goes with it.
                        dependencyFacade.SetValue(codeOffset + 458, 11, 114.0);
                        dependencyFacade.SetValue(codeOffset + 458, 12, 118.0);
                        dependencyFacade.SetValue(codeOffset + 458, 13, 119.0);
                        dependencyFacade.SetValue(codeOffset + 458, 14, 153.0);
                        dependencyFacade.SetValue(codeOffset + 458, 15, 72.0);

                        // 620 keeps 18–20 with the values of 30/2000 and 40/2000, and adds 74–78
                        // and 81–83.
                        dependencyFacade.SetValue(codeOffset + 620, 18, 1111.0);
                        dependencyFacade.SetValue(codeOffset + 620, 19, 1113.0);
                        dependencyFacade.SetValue(codeOffset + 620, 20, 1112.0);
                        dependencyFacade.SetValue(codeOffset + 620, 74, 1117.0);
                        dependencyFacade.SetValue(codeOffset + 620, 75, 1128.0);
                        dependencyFacade.SetValue(codeOffset + 620, 76, 1129.0);
                        dependencyFacade.SetValue(codeOffset + 620, 77, 1109.0);
                        dependencyFacade.SetValue(codeOffset + 620, 78, 1110.0);
                        dependencyFacade.SetValue(codeOffset + 620, 81, 1105.0);
                        dependencyFacade.SetValue(codeOffset + 620, 82, 16125.0);
                        dependencyFacade.SetValue(codeOffset + 620, 83, 1103.0);

                        // 621/2 = 16174 and 621/99 = 16175 replace the 1101 and 1118 of the other
                        // 2000 blocks. 129–135 carry the 40/2000 values at 61–67, from 1100 to
                        // 16005, in the same order.
                        dependencyFacade.SetValue(codeOffset + 621, 2, 16174.0);
                        dependencyFacade.SetValue(codeOffset + 621, 99, 16175.0);
                        dependencyFacade.SetValue(codeOffset + 621, 110, 1108.0);
                        dependencyFacade.SetValue(codeOffset + 621, 129, 1100.0);
                        dependencyFacade.SetValue(codeOffset + 621, 130, 1122.0);
                        dependencyFacade.SetValue(codeOffset + 621, 131, 1123.0);
                        dependencyFacade.SetValue(codeOffset + 621, 132, 1102.0);
                        dependencyFacade.SetValue(codeOffset + 621, 133, 1101.0);
                        dependencyFacade.SetValue(codeOffset + 621, 134, 16004.0);
                        dependencyFacade.SetValue(codeOffset + 621, 135, 16005.0);
                        dependencyFacade.SetValue(codeOffset + 621, 137, 1118.0);
                        dependencyFacade.SetValue(codeOffset + 621, 138, 1113.0);
                        dependencyFacade.SetValue(codeOffset + 621, 139, 1111.0);
                        dependencyFacade.SetValue(codeOffset + 621, 140, 1105.0);
                        dependencyFacade.SetValue(codeOffset + 621, 141, 1129.0);
                        dependencyFacade.SetValue(codeOffset + 621, 142, 16002.0);
                        dependencyFacade.SetValue(codeOffset + 621, 143, 16003.0);
                        dependencyFacade.SetValue(codeOffset + 621, 144, 1103.0);
                        dependencyFacade.SetValue(codeOffset + 621, 163, 16173.0);

                        // 710 gets twelve entries. Values from 16150 to 16158 fill slots 2, 5, 7,
                        // 8, 21, 30 and 31.
                        dependencyFacade.SetValue(codeOffset + 710, 1, 20005.0);
                        dependencyFacade.SetValue(codeOffset + 710, 2, 16150.0);
                        dependencyFacade.SetValue(codeOffset + 710, 3, 20012.0);
                        dependencyFacade.SetValue(codeOffset + 710, 4, 20013.0);
                        dependencyFacade.SetValue(codeOffset + 710, 5, 16158.0);
                        dependencyFacade.SetValue(codeOffset + 710, 7, 16154.0);
                        dependencyFacade.SetValue(codeOffset + 710, 8, 16155.0);
                        dependencyFacade.SetValue(codeOffset + 710, 21, 16151.0);
                        dependencyFacade.SetValue(codeOffset + 710, 27, 20000.0);
                        dependencyFacade.SetValue(codeOffset + 710, 28, 20000.0);
                        dependencyFacade.SetValue(codeOffset + 710, 30, 16152.0);
                        dependencyFacade.SetValue(codeOffset + 710, 31, 16153.0);

                        // 711/2, 4–6 and 10 take the values 50/1000 puts in 701: 16142, 16182,
                        // 16180, 16181 and 16184.
                        dependencyFacade.SetValue(codeOffset + 711, 2, 16142.0);
                        dependencyFacade.SetValue(codeOffset + 711, 4, 16182.0);
                        dependencyFacade.SetValue(codeOffset + 711, 5, 16180.0);
                        dependencyFacade.SetValue(codeOffset + 711, 6, 16181.0);
                        dependencyFacade.SetValue(codeOffset + 711, 10, 16184.0);
                        dependencyFacade.SetValue(codeOffset + 711, 11, 20000.0);
                        dependencyFacade.SetValue(codeOffset + 711, 12, 16002.0);
                        dependencyFacade.SetValue(codeOffset + 711, 13, 16003.0);
                        dependencyFacade.SetValue(codeOffset + 711, 23, 16004.0);

                        dependencyFacade.SetValue(codeOffset + 712, 1, 16005.0);

                        //Option LC1-D
                        dependencyFacade.SetValue(codeOffset + 2994, 15, 10.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 17, 1048586.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 249, 11403274.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 103, 3276810.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 104, 4587738.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 106, 1474750.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 248, 7340086.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 114, 10485770.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 118, 5898250.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 119, 218.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 153, 101.0);
                        dependencyFacade.SetValue(codeOffset + 2994, 72, 5112026.0);

                        dependencyFacade.SetValue(codeOffset + 2995, 17, 67786069.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 21, 1004885.0);
                        // 2995/136, 134 and 140 are written. No other block writes 140, and 234,
                        // further down, is also written only here.
                        dependencyFacade.SetValue(codeOffset + 2995, 136, 4294923647.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 109, 941599392.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 110, 0.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 112, 4294926335.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 115, 4294923775.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 134, 4294923605.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 140, 4294923605.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 66, 4294923647.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 175, 4294923605.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 176, 4294923605.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 177, 4294923605.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 178, 4294934013.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 179, 4294967167.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 180, 4294926333.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 181, 4294923647.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 182, 4294923605.0);
                        // 214–217 differ from every other 2000 block. 218–233 match 30/2000 and
                        // 40/2000.
                        dependencyFacade.SetValue(codeOffset + 2995, 214, 4294966781.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 215, 4294956535.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 216, 638050303.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 217, 2153847.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 218, 4294505845.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 219, 4294901763.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 220, 4294901760.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 221, 4294958080.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 222, 4294907231.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 223, 4294901760.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 233, 4294918319.0);
                        dependencyFacade.SetValue(codeOffset + 2995, 234, 4294923615.0);


                        // DataSet konvertieren
                        dependencyFacade.SetValue(codeOffset + 8, 0, 2050);
                    }
                    // Runs for code 7 = 50 with selection 3000 and writes 3050 to code 8. Marker
                    // 156 sits at 458/13. 2995 also gets subindex 243, beyond the 235–242 set of
                    // the other 3000 blocks.
                    if (customerId == 50 && newValue == 3000.0)
                    {
                        for (int subIndex = 1; subIndex < 61; subIndex++)
                        {
                            dependencyFacade.SetValue(codeOffset + 458, subIndex, 0.0);
                        }
                        dependencyFacade.SetValue(codeOffset + 458, 1, 100.0);
                        dependencyFacade.SetValue(codeOffset + 458, 2, 101.0);
                        dependencyFacade.SetValue(codeOffset + 458, 3, 102.0);
                        dependencyFacade.SetValue(codeOffset + 458, 4, 103.0);
                        dependencyFacade.SetValue(codeOffset + 458, 5, 105.0);
                        dependencyFacade.SetValue(codeOffset + 458, 6, 104.0);
                        dependencyFacade.SetValue(codeOffset + 458, 7, 248.0);
                        dependencyFacade.SetValue(codeOffset + 458, 8, 118.0);
                        dependencyFacade.SetValue(codeOffset + 458, 9, 119.0);
                        dependencyFacade.SetValue(codeOffset + 458, 10, 249.0);
                        dependencyFacade.SetValue(codeOffset + 458, 11, 17.0);
                        dependencyFacade.SetValue(codeOffset + 458, 12, 15.0);
                        dependencyFacade.SetValue(codeOffset + 458, 13, 156.0);

                        // 620 gets 73 and 80–83, as in 50/1000, with values of 1200 or more except
                        // 16125 at 82.
                        dependencyFacade.SetValue(codeOffset + 620, 73, 1200.0);
                        dependencyFacade.SetValue(codeOffset + 620, 80, 1204.0);
                        dependencyFacade.SetValue(codeOffset + 620, 81, 1206.0);
                        dependencyFacade.SetValue(codeOffset + 620, 82, 16125.0);
                        dependencyFacade.SetValue(codeOffset + 620, 83, 1203.0);

                        dependencyFacade.SetValue(codeOffset + 621, 110, 1212.0);
                        // 621 gets 129, 132, 133, 144 and 163, plus 110 as in every 3000 block
                        // with a non-zero code 7.
                        dependencyFacade.SetValue(codeOffset + 621, 129, 1200.0);
                        dependencyFacade.SetValue(codeOffset + 621, 132, 1204.0);
                        dependencyFacade.SetValue(codeOffset + 621, 133, 1203.0);
                        dependencyFacade.SetValue(codeOffset + 621, 144, 1206.0);
                        dependencyFacade.SetValue(codeOffset + 621, 163, 16173.0);

                        dependencyFacade.SetValue(codeOffset + 760, 1, 20005.0);
                        dependencyFacade.SetValue(codeOffset + 760, 2, 16150.0);
                        dependencyFacade.SetValue(codeOffset + 760, 6, 20012.0);
                        dependencyFacade.SetValue(codeOffset + 760, 7, 20013.0);
                        dependencyFacade.SetValue(codeOffset + 760, 8, 16158.0);
                        dependencyFacade.SetValue(codeOffset + 760, 9, 16000.0);

                        // 761/2 = 16142. 761/9–11 hold 16174, 16175 and 16177, and 761/26 holds
                        // 16184.
                        dependencyFacade.SetValue(codeOffset + 761, 2, 16142.0);
                        dependencyFacade.SetValue(codeOffset + 761, 6, 16182.0);
                        dependencyFacade.SetValue(codeOffset + 761, 7, 20000.0);
                        dependencyFacade.SetValue(codeOffset + 761, 9, 16174.0);
                        dependencyFacade.SetValue(codeOffset + 761, 10, 16175.0);
                        dependencyFacade.SetValue(codeOffset + 761, 11, 16177.0);
                        dependencyFacade.SetValue(codeOffset + 761, 12, 16180.0);
                        dependencyFacade.SetValue(codeOffset + 761, 13, 16181.0);
                        dependencyFacade.SetValue(codeOffset + 761, 14, 16001.0);
                        dependencyFacade.SetValue(codeOffset + 761, 15, 16000.0);
                        dependencyFacade.SetValue(codeOffset + 761, 16, 16003.0);
                        dependencyFacade.SetValue(codeOffset + 761, 17, 16002.0);
                        dependencyFacade.SetValue(codeOffset + 761, 18, 16005.0);
                        dependencyFacade.SetValue(codeOffset + 761, 19, 16004.0);
                        dependencyFacade.SetValue(codeOffset + 761, 26, 16184.0);

                        //Option LC1-D
                        dependencyFacade.SetValue(codeOffset + 2994, 156, 148);
                        dependencyFacade.SetValue(codeOffset + 2994, 103, 6160449);
                        dependencyFacade.SetValue(codeOffset + 2994, 104, 4587778);
                        dependencyFacade.SetValue(codeOffset + 2994, 105, 3407882);
                        dependencyFacade.SetValue(codeOffset + 2994, 248, 3539009);
                        dependencyFacade.SetValue(codeOffset + 2994, 118, 3801098);
                        dependencyFacade.SetValue(codeOffset + 2994, 119, 258);
                        dependencyFacade.SetValue(codeOffset + 2994, 249, 8388618);
                        dependencyFacade.SetValue(codeOffset + 2994, 17, 1179658);
                        dependencyFacade.SetValue(codeOffset + 2994, 15, 10);
                        dependencyFacade.SetValue(codeOffset + 2995, 17, 4253504853U);
                        dependencyFacade.SetValue(codeOffset + 2995, 21, 1004885);

                        dependencyFacade.SetValue(codeOffset + 2995, 114, 4294137173U);
                        dependencyFacade.SetValue(codeOffset + 2995, 109, 404728480);
                        dependencyFacade.SetValue(codeOffset + 2995, 110, 0);
                        // 112 = 4294923540 appears in no other block. 134, 136 and 175–182 follow
                        // 50/1000 except at 178, which is 4294931965 here.
                        dependencyFacade.SetValue(codeOffset + 2995, 112, 4294923540U);

                        dependencyFacade.SetValue(codeOffset + 2995, 136, 4294923605U);
                        dependencyFacade.SetValue(codeOffset + 2995, 134, 4294923605U);

                        dependencyFacade.SetValue(codeOffset + 2995, 175, 4294923605U);
                        dependencyFacade.SetValue(codeOffset + 2995, 176, 4294923605U);
                        dependencyFacade.SetValue(codeOffset + 2995, 177, 4294726997U);
                        dependencyFacade.SetValue(codeOffset + 2995, 178, 4294931965U);
                        dependencyFacade.SetValue(codeOffset + 2995, 179, 4294967167U);
                        dependencyFacade.SetValue(codeOffset + 2995, 180, 4294959103U);
                        dependencyFacade.SetValue(codeOffset + 2995, 181, 4294923647U);
                        dependencyFacade.SetValue(codeOffset + 2995, 182, 4294923600U);

                        dependencyFacade.SetValue(codeOffset + 2995, 235, 4294923645U);
                        dependencyFacade.SetValue(codeOffset + 2995, 236, 16768853);
                        // 237 = 65533 appears in no other block. 235, 236 and 238–242 match
                        // 40/3000.
                        dependencyFacade.SetValue(codeOffset + 2995, 237, 65533);
                        dependencyFacade.SetValue(codeOffset + 2995, 238, 4290795007U);
                        dependencyFacade.SetValue(codeOffset + 2995, 239, 4294901813U);
                        dependencyFacade.SetValue(codeOffset + 2995, 240, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 241, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 242, 4294901760U);
                        dependencyFacade.SetValue(codeOffset + 2995, 243, 4294923605U);

                        // DataSet konvertieren
                        dependencyFacade.SetValue(codeOffset + 8, 0, 3050);
                    }

                }
            }
            else
            {
                // customerId is reused here for the stored selection read from code 5. The
                // selection branch above reads its customerId from code 7. A null in code 5
                // converts to 0 and takes the inference path.
                double customerId = System.Convert.ToDouble(dependencyFacade.GetValue(codeOffset + 5, 0));

                // With a selection stored, only the CfgDat item that passes the code and subCode
                // test is checked. Par items are never checked, so changing one of them keeps the
                // selection. A value different from the table writes 0 to code 5, and an equal
                // value leaves code 5 as it was. If no item passes the test, or no Cfg entry has
                // this Value, nothing is written.
                if (customerId != 0)
                {
                    for (int i = 0; i < Cfg.Length; i++)
                    {
                        // If the stored selection matches no entry's Value, for example 1500, this
                        // branch writes nothing and returns.
                        if (Cfg[i].Value.Equals(customerId))
                        {
                            CfgTab cfgTab = Cfg[i];

                            for (int j = 0; j < cfgTab.Cfg.Length; j++)
                            {
                                CfgDat cfgDat = cfgTab.Cfg[j];
                                // The first item that passes this test decides the outcome. Later
                                // items with the same code and subCode are never looked at,
                                // because the method returns at once.
                                if (dependencyFacade.Code == codeOffset + cfgDat.Code && subCode == cfgDat.SubCode)
                                {
                                    // Example: with 1000 stored and an item {621, 2, 1000},
                                    // writing 1000.0 to 621/2 returns with code 5 unchanged, and
                                    // writing 999 sets code 5 to 0. Only newValue is compared
                                    // here, not the value held at the target.
                                    if (newValue != System.Convert.ToDouble(cfgDat.Value))
                                    {
                                        // Dropping the selection is the only write this branch
                                        // makes. Code 8 and the codes the selection branch filled
                                        // are left as they are.
                                        dependencyFacade.SetValue(codeOffset + 5, 0, 0);
                                    }
                                    // Returns whether or not the value differed. An equal value
                                    // neither rewrites nor clears code 5.
                                    return;
                                }
                            }
                            // Only the first Cfg entry whose Value equals the stored selection is
                            // consulted. A later entry with the same Value is never checked.
                            break;
                        }
                    }
                    // Every path with a non-zero value in code 5 ends here or earlier. The 458
                    // inference and the full re-check below are therefore reached only when code 5
                    // holds 0.
                    return;
                }
                else
                {
                    /*############ Hier wurde Custommer Application als Workarround auf 0 gesetzt */
                    if (System.Convert.ToDouble(dependencyFacade.GetValue(codeOffset + 456, 1)) < 3)
                    {
                        // j runs from 1 to 50, so 458/51–60, which the clears reach, is never
                        // scanned. Every block's marker sits at a slot from 9 to 16.
                        for (int j = 1; j < 51; j++)
                        {
                            // A null slot reads as 0 and matches no marker.
                            double m = System.Convert.ToDouble(dependencyFacade.GetValue(codeOffset + 458, j));
                            // The three tests are independent and the loop does not stop on a hit,
                            // so the last marker in slot order wins. Example: 150 at 458/10 and
                            // 156 at 458/20 give 3000.
                            if (m == 150) customerId = 1000;
                            if (m == 153) customerId = 2000;
                            if (m == 156) customerId = 3000;
                        }
                    }
                }
                // On this path code 5 held 0, so customerId is non-zero here only when the 458
                // scan found one of its markers. It can then only be 1000, 2000 or 3000. If no Cfg
                // entry has that Value, nothing is written and the selection stays 0. If the
                // matching entry has an empty Cfg list, nothing is written either.
                if (customerId != 0)
                {
                    // The inferred value is looked up the same way as a stored one, and only the
                    // first matching entry is used.
                    for (int i = 0; i < Cfg.Length; i++)
                    {
                        if (Cfg[i].Value.Equals(customerId))
                        {
                            CfgTab cfgTab = Cfg[i];

                            for (int j = 0; j < cfgTab.Cfg.Length; j++)
                            {
                                CfgDat cfgDat = cfgTab.Cfg[j];
                                // This test picks out the item for the pair just changed. Every
                                // other item goes to the stored-value comparison in the else part.
                                if (dependencyFacade.Code == codeOffset + cfgDat.Code && subCode == cfgDat.SubCode)
                                {
                                    // For the changed pair, newValue is compared, not the value
                                    // read from storage.
                                    if (newValue == System.Convert.ToDouble(cfgDat.Value))
                                    {
                                        // A match writes the inferred value to code 5 but does not
                                        // return. The loop continues, and a later failing item can
                                        // still write 0 and return. Example: the changed item
                                        // matches, then an item {620, 14, 1003} finds 1004 stored
                                        // at 620/14, and code 5 ends at 0.
                                        dependencyFacade.SetValue(codeOffset + 5, 0, customerId);
                                    }
                                    else
                                    {
                                        // A mismatch on the changed item itself clears the
                                        // selection and returns, even for codes in the exclusion
                                        // list further down. That list applies only to items other
                                        // than the one just changed.
                                        dependencyFacade.SetValue(codeOffset + 5, 0, 0);
                                        return;
                                    }
                                }
                                else
                                {
                                    // Items other than the changed one are compared with the value
                                    // currently stored through GetValue, using exact double
                                    // equality. Each matching item writes customerId to code 5
                                    // again, so the same value can be written many times in one
                                    // pass. A later mismatch ends the method right after writing
                                    // 0, so 0 is the final value whenever any non-excluded item
                                    // differs.
                                    if (System.Convert.ToDouble(dependencyFacade.GetValue(codeOffset + cfgDat.Code, cfgDat.SubCode)) == System.Convert.ToDouble(cfgDat.Value))
                                    {
                                        // Example with 2000 inferred: an item {710, 1, 20005}
                                        // finds 20005 at 710/1 and writes 2000 to code 5.
                                        dependencyFacade.SetValue(codeOffset + 5, 0, customerId);
                                    }
                                    else
                                    {
                                        // A mismatch in codes 456, 458, 2993, 2994, 2995, 2996 or
                                        // 2998 is passed over. It neither confirms nor drops the
                                        // selection, and the loop moves on to the next item. The
                                        // selection branch writes 458, 2994 and 2995 itself after
                                        // loading the table, so their stored values can differ
                                        // from the table without clearing anything here. Any other
                                        // mismatching code writes 0 to code 5 and ends the method.
                                        // The one exception is 455, which gets the slot search
                                        // below.
                                        if (cfgDat.Code != 456 && cfgDat.Code != 458 &&
                                            cfgDat.Code != 2993 && cfgDat.Code != 2994 &&
                                            cfgDat.Code != 2995 && cfgDat.Code != 2996 &&
                                            cfgDat.Code != 2998)
                                        {
                                            // ii records whether the 455 search found the value.
                                            // It is declared inside this block, so it starts at 0
                                            // for every failing item.
                                            int ii = 0;

                                            // Code 455 is matched by content, not by position. The
                                            // item counts as met if its value sits in any of
                                            // subindices 1–65, and that range equals the slots
                                            // cleared at the reset of 455. Example: an item {455,
                                            // 3, 42} is met when 42 is found at 455/7 even though
                                            // 455/3 holds something else. Only when no slot holds
                                            // the value does ii stay 0, which clears the
                                            // selection.
                                            if (cfgDat.Code == 455)
                                            {
                                                // Every slot is scanned even after a hit, and each
                                                // hit writes code 5 again.
                                                for (int subIndex = 1; subIndex < 66; subIndex++)
                                                {

                                                    // Example: for an item {455, 3, 42} with 42 stored
                                                    // at both 455/7 and 455/40, customerId is written to
                                                    // code 5 twice and ii becomes 1.
                                                    if (System.Convert.ToDouble(dependencyFacade.GetValue(codeOffset + 455, subIndex)) == System.Convert.ToDouble(cfgDat.Value))
                                                    {
                                                        dependencyFacade.SetValue(codeOffset + 5, 0, customerId);
                                                        ii = 1;
                                                    }
                                                }
                                            }
                                            // For every non-excluded code other than 455, ii is
                                            // still 0 at this point. A mismatch on such an item
                                            // therefore always writes 0 to code 5 and returns.
                                            // Items after it in cfgTab.Cfg are not examined.
                                            if (ii == 0)
                                            {
                                                dependencyFacade.SetValue(codeOffset + 5, 0, 0);
                                                return;
                                            }
                                        }
                                    }
                                }
                            }
                            // As in the selection branch, only the first Cfg entry with a matching
                            // Value is checked. Falling out of the item loop without a return
                            // leaves code 5 at whatever the last match wrote, or at 0 if no item
                            // matched.
                            break;
                        }
                    }
                }
            }
        }
    }
}
