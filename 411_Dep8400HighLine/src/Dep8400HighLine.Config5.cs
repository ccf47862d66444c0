/*
 * Rebuilds a block of device codes after one code changes, with every read and write going through
 * dependencyFacade. GetCodeOffset and GetBaseCode both take the changed code: the first gives the
 * offset that every address below is built on, and the second gives the number that is tested
 * against 5. The Cfg tables and the CfgCodes rows are read here but not declared here, and this
 * method never changes them. A single GetValue read of offset + 7, taken after the table writes,
 * chooses which inline block of preset writes runs. The method keeps no state between calls, so
 * any subcode it does not write keeps whatever value the facade already held.
 */
using Lanrovel.Contracts.Dependencies;
using System;
using Dep8400HighLineV4;

namespace Dep8400HighLine
{
    public partial class Dep8400HighLine
    {
        /// <summary>
        /// Reacts to a change of code offset + 5. It first clears the codes listed in CfgCodes and
        /// a fixed set of routing codes, then applies the table whose Value equals the new value.
        /// If the variant at offset + 7 is non-zero, it then clears 700, 701 and 710 to 712 and
        /// writes the preset assignments for one pairing of variant 10, 12, 14, 20, 21, 30 or 40
        /// with value 1000 or 2000. Each step overwrites the earlier ones where they touch the same
        /// subcode, so the order of the steps decides the final values.
        /// </summary>
        public static void Config5(IDependencyFacade dependencyFacade)
        {
            // Every code in this method is addressed as this offset plus a fixed relative number.
            // For example, with an offset of 10000 the trigger is code 10005, the variant is read
            // from 10007, and 458 refers to code 10458.
            int Relative_Cod = GetCodeOffset(dependencyFacade.Code);
            // GetBaseCode's result is used only in the test against 5 below, while GetCodeOffset's
            // result builds every address. Both helpers get the same dependencyFacade.Code. The
            // inner test also checks that code against offset + 5, so a change goes ahead only
            // when both results fit the same code.
            int absoluteCode = GetBaseCode(dependencyFacade.Code);
            double newValue = Convert.ToDouble(dependencyFacade.NewValue);
            // Only changes whose base code is 5 enter; every other code falls to the else branch
            // at the end.
            if (absoluteCode == 5)
            {
                // The changed code must be exactly offset + 5 and the new value non-zero. With a
                // value of 0, or with a code of base 5 other than offset + 5, the method writes
                // nothing: no clears, no table and no variant part.
                if (dependencyFacade.Code == Relative_Cod + 5 && newValue != 0.0)
                {
                    // When no entry matches, none of the CfgCodes clears, fixed clears or table
                    // writes happen. The variant part below still runs with the current content of
                    // offset + 7.
                    for (int i = 0; i < Cfg.Length; i++)
                    {
                        // The new value is compared through Equals with a boxed double. For a
                        // double Value this is an exact comparison. A Value of another numeric
                        // type, such as int, never equals a boxed double.
                        if (Cfg[i].Value.Equals(newValue))
                        {
                            // tab holds the matched entry while the clears below run, because its
                            // Cfg and Par lists are written only after those clears.
                            CfgTab tab = Cfg[i];
                            // CfgCodes is an array of rows: element 0 holds a relative code and
                            // element 1 a subcode count. For a jagged array, GetLength(0) is the
                            // number of rows. These clears run first, before the fixed clears and
                            // the table writes, so the table can set any code cleared here.
                            for (int x = 0; x < CfgCodes.GetLength(0); x++)
                            {
                                // Each row is read by position, so it needs at least two elements.
                                // A shorter row throws IndexOutOfRangeException at this index or
                                // the next one, and the rows before it have already been cleared
                                // by then.
                                int cod = CfgCodes[x][0];
                                int count = CfgCodes[x][1];
                                // A row with code 0 ends the list, and rows after the first such
                                // row are never read. Without such a row, the loop runs to the
                                // last row.
                                if (cod == 0)
                                {
                                    // This break leaves only the CfgCodes loop. The fixed clears
                                    // and the writes of the matched table still follow, so a zero
                                    // row never skips them.
                                    break;
                                }
                                // A count of 0 clears only subcode 0 of that code, then moves to
                                // the next row without entering the subcode loop. Within this
                                // reset, this is the only place where a subcode 0 is cleared.
                                if (count == 0)
                                {
                                    // For example, with an offset of 10000 a row {200, 0} sets
                                    // code 10200, subcode 0, to 0.
                                    dependencyFacade.SetValue(Relative_Cod + cod, 0, 0.0);
                                    continue;
                                }
                                // Only subcodes 1 to count - 1 are cleared; subcode 0 and any
                                // subcode from count upward keep their values. For example, a row
                                // {100, 4} clears subcodes 1, 2 and 3 of offset + 100. A row {100,
                                // 1} clears nothing because the loop body never runs.
                                for (int n = 1; n < count; n++)
                                {
                                    // A negative count fails the loop test at once, just like a
                                    // count of 1, so that row clears nothing. Rows run in array
                                    // order, and all of them write 0, so several rows that name
                                    // the same code together clear the widest of their ranges.
                                    dependencyFacade.SetValue(Relative_Cod + cod, n, 0.0);
                                }
                            }
                            // These fixed clears run after the CfgCodes rows and before the table
                            // writes, so table values for these codes survive them. All limits are
                            // exclusive and every loop starts at 1: this one clears subcodes 1 to
                            // 49 of 455 and leaves subcode 0. Of the codes cleared here, only 458
                            // and 620 to 622 are written again by the combinations below. Codes
                            // 455, 610, 611, 612, 613, 615, 617, 705, 706, 715, 716 and 717 end up
                            // holding only what the table writes.
                            for (int subIndex = 1; subIndex < 50; subIndex++)
                            {
                                // Each of the sixteen fixed loops makes one SetValue call per
                                // subcode. Their limits add up to 814 calls for every matched
                                // table. This loop alone makes 49 calls, for subcodes 1 to 49.
                                dependencyFacade.SetValue(Relative_Cod + 455, subIndex, 0.0);
                            }
                            // 458 is cleared here and may be cleared again after the table: from
                            // subcode 1 by the 1000 combinations, and from subcode 4 by the 2000
                            // combinations.
                            for (int subIndex = 1; subIndex < 40; subIndex++)
                            {
                                // Every later clear of 458 starts at subcode 1 or 4, so subcode 0
                                // of 458 is never cleared here. Within this method only a table
                                // entry, or a CfgCodes row with a count of 0, can change it.
                                dependencyFacade.SetValue(Relative_Cod + 458, subIndex, 0.0);
                            }
                            for (int subIndex = 1; subIndex < 90; subIndex++)
                            {
                                // 610 is cleared from 1 to 89. A table entry for 610 at subcode 90
                                // or higher lies outside this range, so its value carries over to
                                // the next change unless the next table writes it again.
                                dependencyFacade.SetValue(Relative_Cod + 610, subIndex, 0.0);
                            }
                            for (int subIndex = 1; subIndex < 111; subIndex++)
                            {
                                // 611 is cleared from 1 to 110, the second widest of the fixed
                                // ranges after 615. Subcodes from 111 upward are not touched.
                                dependencyFacade.SetValue(Relative_Cod + 611, subIndex, 0.0);
                            }
                            for (int subIndex = 1; subIndex < 8; subIndex++)
                            {
                                // 612 is cleared only from 1 to 7. Only 717 has a smaller fixed
                                // range, so table entries at 612 subcode 8 or higher carry over.
                                dependencyFacade.SetValue(Relative_Cod + 612, subIndex, 0.0);
                            }
                            for (int subIndex = 1; subIndex < 70; subIndex++)
                            {
                                // 613 is cleared from 1 to 69. Subcode 0, like subcode 0 of every
                                // code in these loops, keeps its value.
                                dependencyFacade.SetValue(Relative_Cod + 613, subIndex, 0.0);
                            }
                            for (int subIndex = 1; subIndex < 139; subIndex++)
                            {
                                // 615 has the widest fixed range, subcodes 1 to 138, which is 138
                                // calls, the largest share of the 814.
                                dependencyFacade.SetValue(Relative_Cod + 615, subIndex, 0.0);
                            }
                            for (int subIndex = 1; subIndex < 38; subIndex++)
                            {
                                // 617 is cleared from 1 to 37. The same limit of 38 is used for
                                // 716 below.
                                dependencyFacade.SetValue(Relative_Cod + 617, subIndex, 0.0);
                            }
                            // The limit of 49 makes 48 the last cleared subcode of 620, the
                            // highest one any combination below writes. A combination writing
                            // subcode 49 or above would leave that value in place on the next
                            // change.
                            for (int subIndex = 1; subIndex < 49; subIndex++)
                            {
                                dependencyFacade.SetValue(Relative_Cod + 620, subIndex, 0.0);
                            }
                            // The limit of 110 makes 109 the last cleared subcode of 621, the
                            // highest one the 21 and 2000 combination writes.
                            for (int subIndex = 1; subIndex < 110; subIndex++)
                            {
                                // The 621 entries of the 40 and 2000 combination, subcodes 61 to
                                // 75, and the subcodes 99 to 101 written by every 2000 combination
                                // also fall inside this cleared range.
                                dependencyFacade.SetValue(Relative_Cod + 621, subIndex, 0.0);
                            }
                            // The limit of 13 makes 12 the last cleared subcode of 622, the one
                            // the 40 and 2000 combination writes.
                            for (int subIndex = 1; subIndex < 13; subIndex++)
                            {
                                // The combinations write only subcodes 1, 2, 9 and 12 of 622, all
                                // within the cleared range of 1 to 12.
                                dependencyFacade.SetValue(Relative_Cod + 622, subIndex, 0.0);
                            }
                            for (int subIndex = 1; subIndex < 17; subIndex++)
                            {
                                // 705 is cleared from 1 to 16. No combination writes 705, so after
                                // a matched table only the table's entries are non-zero in that
                                // range.
                                dependencyFacade.SetValue(Relative_Cod + 705, subIndex, 0.0);
                            }
                            for (int subIndex = 1; subIndex < 23; subIndex++)
                            {
                                // 706 is cleared from 1 to 22. As with the other fixed loops,
                                // table entries at higher subcodes carry over between changes.
                                dependencyFacade.SetValue(Relative_Cod + 706, subIndex, 0.0);
                            }
                            for (int subIndex = 1; subIndex < 27; subIndex++)
                            {
                                // 715 is cleared from 1 to 26.
                                dependencyFacade.SetValue(Relative_Cod + 715, subIndex, 0.0);
                            }
                            for (int subIndex = 1; subIndex < 38; subIndex++)
                            {
                                // 716 is cleared from 1 to 37.
                                dependencyFacade.SetValue(Relative_Cod + 716, subIndex, 0.0);
                            }
                            for (int subIndex = 1; subIndex < 7; subIndex++)
                            {
                                // 717 is cleared only from 1 to 6, the smallest fixed range. It is
                                // the last clear before the table writes.
                                dependencyFacade.SetValue(Relative_Cod + 717, subIndex, 0.0);
                            }
                            // Each entry is written at offset plus its own Code, with SubCode as
                            // the subcode and Value converted to double. Table codes are therefore
                            // relative numbers, like the literals in this method.
                            for (int j = 0; j < tab.Cfg.Length; j++)
                            {
                                CfgDat cfgDat = tab.Cfg[j];
                                // A table entry is not limited to the cleared ranges, so an entry
                                // with SubCode 0 or beyond a clear limit is written too. An entry
                                // for offset + 7, subcode 0, is written before the variant read
                                // below, because that read comes after these loops.
                                dependencyFacade.SetValue(Relative_Cod + cfgDat.Code, cfgDat.SubCode, Convert.ToDouble(cfgDat.Value));
                            }
                            // Par entries are written after Cfg entries, so when both name the
                            // same code and subcode, the Par value is the one that stays. Both run
                            // after every clear above and before the variant part. The variant
                            // part can overwrite 458, 620 to 622 and 700 to 712 again.
                            for (int k = 0; k < tab.Par.Length; k++)
                            {
                                ParDat parDat = tab.Par[k];
                                dependencyFacade.SetValue(Relative_Cod + parDat.Code, parDat.SubCode, Convert.ToDouble(parDat.Value));
                            }
                            // Only the first table whose Value equals the new value is applied.
                            // The break stops the search, so a later table with the same Value is
                            // never used.
                            break;
                        }
                    }
                    double customerId = Convert.ToDouble(dependencyFacade.GetValue(Relative_Cod + 7, 0));
                    // A variant of 0 skips the clears of 700, 701, 710, 711 and 712 as well as
                    // every combination. Those codes keep what they held before the change, or
                    // what the table just wrote.
                    if (customerId != 0.0)
                    {
                        // Codes 700, 701, 710, 711 and 712 are cleared for every non-zero variant.
                        // This includes variant and value pairs that match no combination below,
                        // so such a change leaves all five at 0 from subcode 1 up, whatever the
                        // table wrote there. Subcode 0 of each is not touched. The exclusive
                        // limits reach past the highest subcode any combination writes: 700 is
                        // cleared to 19 (highest written is 8), 701 to 35 (34), 710 to 28 (28),
                        // 711 to 56 (48) and 712 to 3 (1).
                        for (int subIndex = 1; subIndex < 20; subIndex++)
                        {
                            // These five loops make 141 calls before any combination is tested: 19
                            // for 700, 35 for 701, 28 for 710, 56 for 711 and 3 for 712.
                            dependencyFacade.SetValue(Relative_Cod + 700, subIndex, 0.0);
                        }
                        for (int subIndex = 1; subIndex < 36; subIndex++)
                        {
                            // No combination clears 701 a second time, so the 1000 combinations
                            // only add entries on top of the zeros left here.
                            dependencyFacade.SetValue(Relative_Cod + 701, subIndex, 0.0);
                        }
                        for (int subIndex = 1; subIndex < 29; subIndex++)
                        {
                            // Every 2000 combination writes 20000 to 710 subcodes 27 and 28, so
                            // those writes reach the top of this cleared range.
                            dependencyFacade.SetValue(Relative_Cod + 710, subIndex, 0.0);
                        }
                        for (int subIndex = 1; subIndex < 57; subIndex++)
                        {
                            // No combination writes 711 subcodes 49 to 56, yet they are cleared.
                            // Because of that, a table value there never remains once the variant
                            // is non-zero.
                            dependencyFacade.SetValue(Relative_Cod + 711, subIndex, 0.0);
                        }
                        for (int subIndex = 1; subIndex < 4; subIndex++)
                        {
                            // Only subcode 1 of 712 is written below, so subcodes 2 and 3 are
                            // always 0 after a change with a non-zero variant.
                            dependencyFacade.SetValue(Relative_Cod + 712, subIndex, 0.0);
                        }
                        // The combination tests compare doubles exactly and exclude each other, so
                        // at most one block runs. A pair outside the listed ones, such as a
                        // variant of 11 or a value of 1500, runs none of them and leaves only the
                        // clears above.
                        if (customerId == 10.0 && newValue == 1000.0)
                        {
                            // The 1000 combinations clear 458 again from subcode 1, after the
                            // table values were written. Any value the table put in subcodes 1 to
                            // 39 of 458 is discarded, and those subcodes end up holding only the
                            // list below.
                            for (int subIndex = 1; subIndex < 40; subIndex++)
                            {
                                dependencyFacade.SetValue(Relative_Cod + 458, subIndex, 0.0);
                            }
                            // The 458 list of this combination ends at subcode 10, so subcodes 11
                            // to 39 stay at 0.
                            dependencyFacade.SetValue(Relative_Cod + 458, 1, 100.0);
                            // Every 1000 combination puts 100, 101 and 102 in 458 subcodes 1 to 3.
                            // Those are the three list values with no 2994 entry, and they sit in
                            // exactly the subcodes the 2000 combinations do not clear.
                            dependencyFacade.SetValue(Relative_Cod + 458, 2, 101.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 3, 102.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 4, 103.0);
                            // The list is not in numeric order, since subcode 5 gets 105 and
                            // subcode 6 gets 104. Moving an entry changes which subcode holds
                            // which number, but the 2994 entries are keyed by the number and do
                            // not depend on its position.
                            dependencyFacade.SetValue(Relative_Cod + 458, 5, 105.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 6, 104.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 7, 106.0);
                            // 17 and 15 take subcodes 8 and 9, and 150 ends the list at subcode
                            // 10. Every 1000 list ends with 150.
                            dependencyFacade.SetValue(Relative_Cod + 458, 8, 17.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 9, 15.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 10, 150.0);
                            // 620 and 621 are not cleared again after the table. Only subcode 1 of
                            // 620 and subcodes 1 and 2 of 621 are replaced here; their other
                            // subcodes keep the table values.
                            dependencyFacade.SetValue(Relative_Cod + 620, 1, 1003.0);
                            // Every 1000 combination writes 1001 and 1000 to 621 subcodes 1 and 2.
                            // Every 2000 combination writes 1100 and 1101 there.
                            dependencyFacade.SetValue(Relative_Cod + 621, 1, 1001.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 2, 1000.0);
                            // 700 and 701 were cleared just above, so the subcodes set in this
                            // block are the only non-zero ones they hold afterwards. Writes to
                            // different subcodes give the same result in any order; only a
                            // repeated subcode depends on which call comes last.
                            dependencyFacade.SetValue(Relative_Cod + 700, 1, 20005.0);
                            dependencyFacade.SetValue(Relative_Cod + 700, 2, 20005.0);
                            // This block writes 700 subcodes 1, 2, 3, 4 and 7 only. Subcodes 5, 6
                            // and 8 to 19 stay at 0 from the clear above.
                            dependencyFacade.SetValue(Relative_Cod + 700, 7, 16000.0);
                            dependencyFacade.SetValue(Relative_Cod + 700, 3, 20012.0);
                            dependencyFacade.SetValue(Relative_Cod + 700, 4, 20013.0);
                            // Every 701 value here except subcode 34 is in the 16000 range. Every
                            // 1000 combination writes 16008 to 701 subcode 2 and 20000 to subcode
                            // 34.
                            dependencyFacade.SetValue(Relative_Cod + 701, 4, 16002.0);
                            dependencyFacade.SetValue(Relative_Cod + 701, 8, 16003.0);
                            dependencyFacade.SetValue(Relative_Cod + 701, 9, 16000.0);
                            dependencyFacade.SetValue(Relative_Cod + 701, 10, 16001.0);
                            dependencyFacade.SetValue(Relative_Cod + 701, 2, 16008.0);
                            dependencyFacade.SetValue(Relative_Cod + 701, 34, 20000.0);
                            // Code offset + 2994 is never cleared in this method. Any of its
                            // subcodes this block does not write keeps its earlier value, whether
                            // that came from the table or from a combination applied before. Every
                            // subcode written to 2994 in these blocks is a number that the same
                            // block lists in 458 above. Of the numbers listed in 458, only 100,
                            // 101 and 102 have no 2994 entry, so adding or removing a 458 value
                            // without the matching 2994 subcode breaks that pattern.
                            dependencyFacade.SetValue(Relative_Cod + 2994, 150, 131124);
                            // For example, 458 subcode 4 holds 103 in this block, and 2994 subcode
                            // 103 gets 1835032. The value stored for the same 2994 subcode changes
                            // from one combination to another.
                            dependencyFacade.SetValue(Relative_Cod + 2994, 103, 1835032);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 104, 524387);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 105, 1310744);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 106, 1966179);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 17, 524313);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 15, 131097);
                            // Code offset + 2995 is not cleared either. When the combination
                            // changes, subcodes written only by the earlier one stay as they were
                            // unless the table wrote them. Every 1000 combination writes subcodes
                            // 200 to 205, 207, 208, 210 and 211, and no 2000 combination writes
                            // any of them. Values above 2147483647 do not fit in an int and appear
                            // here as uint literals; the smaller values on nearby lines are plain
                            // int.
                            dependencyFacade.SetValue(Relative_Cod + 2995, 200, 4244591957u);
                            // Subcode 201 gets 480597 here and in every 1000 combination except
                            // the 20 one, which writes 479573.
                            dependencyFacade.SetValue(Relative_Cod + 2995, 201, 480597);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 202, 4291297360u);
                            // Subcodes 203 to 205 all get 4294901760 here. The 14 and 20
                            // combinations change 203 and 205, and the 30 and 40 combinations
                            // change 203.
                            dependencyFacade.SetValue(Relative_Cod + 2995, 203, 4294901760u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 204, 4294901760u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 205, 4294901760u);
                            // Only this combination writes 2075296 to subcode 109. The other 1000
                            // combinations write 4229933728 or 4227967648.
                            dependencyFacade.SetValue(Relative_Cod + 2995, 109, 2075296);
                            // Subcode 17 of 2995 gets 4253373781 here and 67261781 in every other
                            // 1000 combination. Every 2000 combination writes 67786069 there.
                            dependencyFacade.SetValue(Relative_Cod + 2995, 17, 4253373781u);
                            // Every 1000 combination writes 4294923765 to 2995 subcode 105, and no
                            // 2000 combination writes that subcode.
                            dependencyFacade.SetValue(Relative_Cod + 2995, 105, 4294923765u);
                            // Subcodes 207, 208, 210 and 211 end with the same four values in
                            // every 1000 combination. No block writes 2995 subcodes 206 or 209.
                            dependencyFacade.SetValue(Relative_Cod + 2995, 207, 4294925653u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 208, 4294924287u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 210, 4294903125u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 211, 4294923589u);
                        }
                        // The 2000 combinations clear 458 only from subcode 4 upward, while the
                        // 1000 combinations clear it from subcode 1. Subcodes 1, 2 and 3 of 458
                        // therefore keep whatever the matched table wrote to them, or 0 from the
                        // earlier clear if the table wrote nothing there. Starting this loop at 1
                        // would erase those three entries for every 2000 combination. Each 2000
                        // block below writes its own list from subcode 4 onward, next to those
                        // three.
                        if (customerId == 10.0 && newValue == 2000.0)
                        {
                            // This loop makes 36 calls, for subcodes 4 to 39, while the 1000
                            // combinations make 39.
                            for (int x2 = 4; x2 < 40; x2++)
                            {
                                dependencyFacade.SetValue(Relative_Cod + 458, x2, 0.0);
                            }
                            // The list resumes at subcode 4, next to the three kept subcodes, and
                            // ends at subcode 12 here.
                            dependencyFacade.SetValue(Relative_Cod + 458, 4, 15.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 5, 17.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 6, 105.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 7, 103.0);
                            // Subcode 8 holds 20, a number no 1000 list uses, and 2994 subcode 20
                            // is written for it further down.
                            dependencyFacade.SetValue(Relative_Cod + 458, 8, 20.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 9, 104.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 10, 106.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 11, 74.0);
                            // 153 ends this list and every 2000 list except the 30 and 40 ones,
                            // which place 72 after it.
                            dependencyFacade.SetValue(Relative_Cod + 458, 12, 153.0);
                            // As in the 1000 combinations, 620 and 621 are overwritten only at the
                            // subcodes named here, and their other subcodes keep the table values.
                            dependencyFacade.SetValue(Relative_Cod + 620, 1, 1105.0);
                            // Every 2000 combination writes 1103, 1105 and 1103 to 620 subcodes 38
                            // to 40.
                            dependencyFacade.SetValue(Relative_Cod + 620, 38, 1103.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 39, 1105.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 40, 1103.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 1, 1100.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 2, 1101.0);
                            // Every 2000 combination writes 621 subcodes 99 to 101. Subcodes 99
                            // and 101 always get 1118 and 1108. Subcode 100 gets 1111, except in
                            // the 30 and 40 combinations, which write 1106.
                            dependencyFacade.SetValue(Relative_Cod + 621, 99, 1118.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 100, 1111.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 101, 1108.0);
                            // This sets subcode 1 of 622 to 0 even if the table wrote a value
                            // there.
                            dependencyFacade.SetValue(Relative_Cod + 622, 1, 0.0);
                            // The 2000 combinations write only 710, 711 and 712 and never 700 or
                            // 701, which therefore stay cleared. The 1000 combinations do the
                            // opposite and leave 710 to 712 at 0.
                            dependencyFacade.SetValue(Relative_Cod + 710, 1, 20005.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 2, 20005.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 3, 20012.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 4, 20013.0);
                            // 710 subcode 5 gets 16000 here. The 20 combination writes 16122 and
                            // the 21 combination 20010 in its place.
                            dependencyFacade.SetValue(Relative_Cod + 710, 5, 16000.0);
                            // Subcodes 9 to 11 get 20026 to 20028. Subcodes 6 to 8 and 12 to 26
                            // stay at 0 from the clear above.
                            dependencyFacade.SetValue(Relative_Cod + 710, 9, 20026.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 10, 20027.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 11, 20028.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 27, 20000.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 28, 20000.0);
                            // Every 2000 combination writes 20000 to 711 subcode 11. Subcode 2
                            // gets 16008 in all of them except the 30 and 40 ones.
                            dependencyFacade.SetValue(Relative_Cod + 711, 2, 16008.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 11, 20000.0);
                            // Here 711 subcodes 12 and 13 get 16002 and 16003. The 14 and 2000
                            // combination writes 16000 and 16001 to the same two subcodes.
                            dependencyFacade.SetValue(Relative_Cod + 711, 12, 16002.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 13, 16003.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 26, 16006.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 45, 16005.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 46, 16004.0);
                            dependencyFacade.SetValue(Relative_Cod + 712, 1, 0.0);
                            // In the 2000 combinations, the 2994 and 2995 values are passed as
                            // doubles. A double represents every whole number up to 4294967295
                            // exactly, so none of these values is rounded.
                            dependencyFacade.SetValue(Relative_Cod + 2994, 15, 11.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 17, 1048587.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 105, 2228235.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 103, 2883595.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 20, 5373963.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 104, 393407.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 106, 1179839.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 74, 4194495.0);
                            // Every 2000 combination writes 102 to 2994 subcode 153.
                            dependencyFacade.SetValue(Relative_Cod + 2994, 153, 102.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 17, 67786069.0);
                            // The 20 and 2000 combination writes 2995 subcode 27 but not 21, and
                            // the 30 and 40 combinations write 21 but not 27. Nothing clears 2995,
                            // so the subcode a block skips keeps the value from an earlier change.
                            dependencyFacade.SetValue(Relative_Cod + 2995, 27, 4279194965.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 21, 4278998357.0);
                            // Subcode 114 is written by the 10, 12, 14, 30 and 40 combinations
                            // with 2000, but not by the 20 and 21 ones.
                            dependencyFacade.SetValue(Relative_Cod + 2995, 114, 4294071637.0);
                            // Every listed combination, with either value, writes 2995 subcode
                            // 109, so that subcode never keeps a value from an earlier combination
                            // once a listed pair runs.
                            dependencyFacade.SetValue(Relative_Cod + 2995, 109, 941206176.0);
                            // Every 2000 combination sets subcode 110 to 0, and no 1000
                            // combination writes it.
                            dependencyFacade.SetValue(Relative_Cod + 2995, 110, 0.0);
                            // Subcode 112 gets 4294924277 in every 2000 combination except the 21
                            // one, which writes 4294924287.
                            dependencyFacade.SetValue(Relative_Cod + 2995, 112, 4294924277.0);
                            // Subcode 115 gets 4294923647 here and in the 12, 14 and 20
                            // combinations, and 4294923775 in the 21, 30 and 40 ones.
                            dependencyFacade.SetValue(Relative_Cod + 2995, 115, 4294923647.0);
                            // Every 2000 combination writes all twenty 2995 subcodes from 214 to
                            // 233. Switching from one 2000 combination to another therefore
                            // replaces them completely, while a switch to a 1000 combination
                            // leaves them in place.
                            dependencyFacade.SetValue(Relative_Cod + 2995, 214, 4294957013.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 215, 4294639633.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 216, 476661.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 217, 16657.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 218, 4294505489.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 219, 4294901761.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 220, 4294901760.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 221, 4294921216.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 222, 4294907205.0);
                            // Subcodes 223 to 233 get the same values in every 2000 combination,
                            // so the 2000 combinations differ in this range only at subcodes 214
                            // to 222.
                            dependencyFacade.SetValue(Relative_Cod + 2995, 223, 4294901760.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 224, 4294964693.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 225, 4294957055.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 226, 4294967295.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 227, 4294924255.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 228, 4294967295.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 229, 4294923607.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 230, 4294923605.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 231, 4294923605.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 232, 4294901781.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 233, 4294923775.0);
                        }
                        // Identical to the 10 and 1000 combination except that 701 holds 16002 at
                        // subcode 3 instead of subcode 4, and 2995 subcodes 109 and 17 take other
                        // values. Subcode 4 of 701 stays 0 here.
                        if (customerId == 12.0 && newValue == 1000.0)
                        {
                            // After the table writes, this clear repeats the 39 calls of the fixed
                            // 458 clear, so the 458 list below replaces whatever the table put in
                            // subcodes 1 to 39.
                            for (int x3 = 1; x3 < 40; x3++)
                            {
                                dependencyFacade.SetValue(Relative_Cod + 458, x3, 0.0);
                            }
                            dependencyFacade.SetValue(Relative_Cod + 458, 1, 100.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 2, 101.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 3, 102.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 4, 103.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 5, 105.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 6, 104.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 7, 106.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 8, 17.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 9, 15.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 10, 150.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 1, 1003.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 1, 1001.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 2, 1000.0);
                            dependencyFacade.SetValue(Relative_Cod + 700, 1, 20005.0);
                            dependencyFacade.SetValue(Relative_Cod + 700, 2, 20005.0);
                            dependencyFacade.SetValue(Relative_Cod + 700, 7, 16000.0);
                            dependencyFacade.SetValue(Relative_Cod + 700, 3, 20012.0);
                            dependencyFacade.SetValue(Relative_Cod + 700, 4, 20013.0);
                            dependencyFacade.SetValue(Relative_Cod + 701, 3, 16002.0);
                            dependencyFacade.SetValue(Relative_Cod + 701, 8, 16003.0);
                            dependencyFacade.SetValue(Relative_Cod + 701, 9, 16000.0);
                            dependencyFacade.SetValue(Relative_Cod + 701, 10, 16001.0);
                            dependencyFacade.SetValue(Relative_Cod + 701, 2, 16008.0);
                            dependencyFacade.SetValue(Relative_Cod + 701, 34, 20000.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 150, 131124);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 103, 1835032);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 104, 524387);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 105, 1310744);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 106, 1966179);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 17, 524313);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 15, 131097);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 200, 4244591957u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 201, 480597);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 202, 4291297360u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 203, 4294901760u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 204, 4294901760u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 205, 4294901760u);
                            // 4229933728 is the subcode 109 value shared by the 12, 14, 30 and 40
                            // combinations with 1000.
                            dependencyFacade.SetValue(Relative_Cod + 2995, 109, 4229933728u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 17, 67261781);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 105, 4294923765u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 207, 4294925653u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 208, 4294924287u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 210, 4294903125u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 211, 4294923589u);
                        }
                        // Identical to the 10 and 2000 combination except that 711 drops subcodes
                        // 12 and 13 and gains subcode 47 with 16003. 2995 subcodes 27 and 109 also
                        // take other values.
                        if (customerId == 12.0 && newValue == 2000.0)
                        {
                            for (int x4 = 4; x4 < 40; x4++)
                            {
                                dependencyFacade.SetValue(Relative_Cod + 458, x4, 0.0);
                            }
                            dependencyFacade.SetValue(Relative_Cod + 458, 4, 15.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 5, 17.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 6, 105.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 7, 103.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 8, 20.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 9, 104.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 10, 106.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 11, 74.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 12, 153.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 1, 1105.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 38, 1103.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 39, 1105.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 40, 1103.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 1, 1100.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 2, 1101.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 99, 1118.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 100, 1111.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 101, 1108.0);
                            dependencyFacade.SetValue(Relative_Cod + 622, 1, 0.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 1, 20005.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 2, 20005.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 3, 20012.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 4, 20013.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 5, 16000.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 9, 20026.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 10, 20027.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 11, 20028.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 27, 20000.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 28, 20000.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 2, 16008.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 11, 20000.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 26, 16006.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 45, 16005.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 46, 16004.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 47, 16003.0);
                            dependencyFacade.SetValue(Relative_Cod + 712, 1, 0.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 15, 11.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 17, 1048587.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 105, 2228235.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 103, 2883595.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 20, 5373963.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 104, 393407.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 106, 1179839.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 74, 4194495.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 153, 102.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 17, 67786069.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 21, 4278998357.0);
                            // Subcode 27 gets 4278670677 here, and the 14 combination repeats it.
                            // The 10 and 20 combinations write 4279194965.
                            dependencyFacade.SetValue(Relative_Cod + 2995, 27, 4278670677.0);
                            // 940681888 is written to 2995 subcode 109 by this combination alone.
                            dependencyFacade.SetValue(Relative_Cod + 2995, 109, 940681888.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 110, 0.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 112, 4294924277.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 114, 4294071637.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 115, 4294923647.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 214, 4294957013.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 215, 4294639633.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 216, 476661.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 217, 16657.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 218, 4294505489.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 219, 4294901761.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 220, 4294901760.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 221, 4294921216.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 222, 4294907205.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 223, 4294901760.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 224, 4294964693.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 225, 4294957055.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 226, 4294967295.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 227, 4294924255.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 228, 4294967295.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 229, 4294923607.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 230, 4294923605.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 231, 4294923605.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 232, 4294901781.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 233, 4294923775.0);
                        }
                        // Compared with the 12 and 1000 combination, 701 uses subcodes 18, 19, 8,
                        // 4 and 31 besides 2 and 34. 2994 subcodes 103 and 105 and 2995 subcodes
                        // 202, 203 and 205 take other values.
                        if (customerId == 14.0 && newValue == 1000.0)
                        {
                            for (int x5 = 1; x5 < 40; x5++)
                            {
                                dependencyFacade.SetValue(Relative_Cod + 458, x5, 0.0);
                            }
                            dependencyFacade.SetValue(Relative_Cod + 458, 1, 100.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 2, 101.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 3, 102.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 4, 103.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 5, 105.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 6, 104.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 7, 106.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 8, 17.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 9, 15.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 10, 150.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 1, 1003.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 1, 1001.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 2, 1000.0);
                            dependencyFacade.SetValue(Relative_Cod + 700, 1, 20005.0);
                            dependencyFacade.SetValue(Relative_Cod + 700, 2, 20005.0);
                            dependencyFacade.SetValue(Relative_Cod + 700, 7, 16000.0);
                            dependencyFacade.SetValue(Relative_Cod + 700, 3, 20012.0);
                            dependencyFacade.SetValue(Relative_Cod + 700, 4, 20013.0);
                            // 701 subcodes 18 and 19 get 16002 and 16003, the values the 10
                            // combination puts in 701 subcodes 4 and 8.
                            dependencyFacade.SetValue(Relative_Cod + 701, 18, 16002.0);
                            dependencyFacade.SetValue(Relative_Cod + 701, 19, 16003.0);
                            // Here subcode 8 holds 16000 and subcode 4 holds 16001. Subcodes 9 and
                            // 10, which the 10 and 12 combinations fill, stay at 0.
                            dependencyFacade.SetValue(Relative_Cod + 701, 8, 16000.0);
                            dependencyFacade.SetValue(Relative_Cod + 701, 4, 16001.0);
                            dependencyFacade.SetValue(Relative_Cod + 701, 2, 16008.0);
                            // With subcode 31, 701 gets 20000 at two subcodes. No other 1000
                            // combination writes 20000 to more than one 701 subcode.
                            dependencyFacade.SetValue(Relative_Cod + 701, 31, 20000.0);
                            dependencyFacade.SetValue(Relative_Cod + 701, 34, 20000.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 150, 131124);
                            // 2994 subcodes 103 and 105 get 2228249 and 1572888 here, against
                            // 1835032 and 1310744 in the 10 and 12 combinations.
                            dependencyFacade.SetValue(Relative_Cod + 2994, 103, 2228249);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 104, 524387);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 105, 1572888);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 106, 1966179);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 17, 524313);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 15, 131097);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 200, 4244591957u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 201, 480597);
                            // The values of 2995 subcodes 202, 203 and 205 here are shared only
                            // with the 20 and 1000 combination.
                            dependencyFacade.SetValue(Relative_Cod + 2995, 202, 4291301456u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 203, 4294901761u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 204, 4294901760u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 205, 4294905856u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 109, 4229933728u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 17, 67261781);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 105, 4294923765u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 207, 4294925653u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 208, 4294924287u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 210, 4294903125u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 211, 4294923589u);
                        }
                        // Identical to the 12 and 2000 combination except that 711 also sets
                        // subcodes 12 and 13, and 2995 subcode 109 takes another value.
                        if (customerId == 14.0 && newValue == 2000.0)
                        {
                            for (int x6 = 4; x6 < 40; x6++)
                            {
                                dependencyFacade.SetValue(Relative_Cod + 458, x6, 0.0);
                            }
                            dependencyFacade.SetValue(Relative_Cod + 458, 4, 15.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 5, 17.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 6, 105.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 7, 103.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 8, 20.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 9, 104.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 10, 106.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 11, 74.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 12, 153.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 1, 1105.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 38, 1103.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 39, 1105.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 40, 1103.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 1, 1100.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 2, 1101.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 99, 1118.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 100, 1111.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 101, 1108.0);
                            dependencyFacade.SetValue(Relative_Cod + 622, 1, 0.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 1, 20005.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 2, 20005.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 3, 20012.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 4, 20013.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 5, 16000.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 9, 20026.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 10, 20027.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 11, 20028.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 27, 20000.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 28, 20000.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 2, 16008.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 11, 20000.0);
                            // 711 subcodes 12 and 13 get 16000 and 16001 here, where the 10
                            // combination writes 16002 and 16003.
                            dependencyFacade.SetValue(Relative_Cod + 711, 12, 16000.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 13, 16001.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 26, 16006.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 45, 16005.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 46, 16004.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 47, 16003.0);
                            dependencyFacade.SetValue(Relative_Cod + 712, 1, 0.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 15, 11.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 17, 1048587.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 105, 2228235.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 103, 2883595.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 20, 5373963.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 104, 393407.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 106, 1179839.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 74, 4194495.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 153, 102.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 17, 67786069.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 21, 4278998357.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 27, 4278670677.0);
                            // 941075104 is written to 2995 subcode 109 by this combination alone.
                            dependencyFacade.SetValue(Relative_Cod + 2995, 109, 941075104.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 110, 0.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 112, 4294924277.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 114, 4294071637.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 115, 4294923647.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 214, 4294957013.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 215, 4294639633.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 216, 476661.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 217, 16657.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 218, 4294505489.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 219, 4294901761.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 220, 4294901760.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 221, 4294921216.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 222, 4294907205.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 223, 4294901760.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 224, 4294964693.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 225, 4294957055.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 226, 4294967295.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 227, 4294924255.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 228, 4294967295.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 229, 4294923607.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 230, 4294923605.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 231, 4294923605.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 232, 4294901781.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 233, 4294923775.0);
                        }
                        // This combination fills 458 up to subcode 12. It adds 620 subcodes 14, 15
                        // and 18 and 621 subcodes 21 and 22 to the entries the 10 to 14
                        // combinations set. 701 gets eight non-zero entries besides subcodes 2 and
                        // 34.
                        if (customerId == 20.0 && newValue == 1000.0)
                        {
                            for (int n = 1; n < 40; n++)
                            {
                                dependencyFacade.SetValue(Relative_Cod + 458, n, 0.0);
                            }
                            dependencyFacade.SetValue(Relative_Cod + 458, 1, 100.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 2, 101.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 3, 102.0);
                            // Subcode 4 holds 111 and 103 moves to subcode 10. Neither 105 nor 17
                            // is in this list, so this block does not write 2994 subcodes 105 and
                            // 17, and they keep their earlier values.
                            dependencyFacade.SetValue(Relative_Cod + 458, 4, 111.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 5, 104.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 6, 106.0);
                            // 70, 71 and 72 fill subcodes 7 to 9. The same three numbers appear as
                            // consecutive 458 entries in both 20 combinations and both 21
                            // combinations.
                            dependencyFacade.SetValue(Relative_Cod + 458, 7, 70.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 8, 71.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 9, 72.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 10, 103.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 11, 15.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 12, 150.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 1, 1003.0);
                            // 620 subcodes 14, 15 and 18 get 1003, 1016 and 1000. The 30
                            // combination puts the same three values in subcodes 3, 4 and 2, and
                            // the 40 combination in 23, 24 and 22.
                            dependencyFacade.SetValue(Relative_Cod + 620, 14, 1003.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 15, 1016.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 18, 1000.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 1, 1001.0);
                            // 621 subcodes 21 and 22 repeat the values of subcodes 2 and 1, that
                            // is 1000 and 1001.
                            dependencyFacade.SetValue(Relative_Cod + 621, 21, 1000.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 2, 1000.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 22, 1001.0);
                            dependencyFacade.SetValue(Relative_Cod + 700, 1, 20005.0);
                            dependencyFacade.SetValue(Relative_Cod + 700, 2, 20005.0);
                            // 700 subcodes 3, 4 and 7 get 16120, 16121 and 16122, where the 10
                            // combination writes 20012, 20013 and 16000.
                            dependencyFacade.SetValue(Relative_Cod + 700, 7, 16122.0);
                            dependencyFacade.SetValue(Relative_Cod + 700, 3, 16120.0);
                            dependencyFacade.SetValue(Relative_Cod + 700, 4, 16121.0);
                            // The eight 701 entries besides 2 and 34 hold 16093 to 16100 in this
                            // order of subcodes: 3, 4, 8, 9, 10, 31, 18 and 19.
                            dependencyFacade.SetValue(Relative_Cod + 701, 4, 16094.0);
                            dependencyFacade.SetValue(Relative_Cod + 701, 8, 16095.0);
                            dependencyFacade.SetValue(Relative_Cod + 701, 9, 16096.0);
                            dependencyFacade.SetValue(Relative_Cod + 701, 10, 16097.0);
                            dependencyFacade.SetValue(Relative_Cod + 701, 31, 16098.0);
                            dependencyFacade.SetValue(Relative_Cod + 701, 18, 16099.0);
                            dependencyFacade.SetValue(Relative_Cod + 701, 19, 16100.0);
                            dependencyFacade.SetValue(Relative_Cod + 701, 3, 16093.0);
                            dependencyFacade.SetValue(Relative_Cod + 701, 2, 16008.0);
                            dependencyFacade.SetValue(Relative_Cod + 701, 34, 20000.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 150, 131124);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 103, 524313);
                            // 2994 subcode 111 goes with the 111 in 458 subcode 4.
                            dependencyFacade.SetValue(Relative_Cod + 2994, 111, 1048601);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 70, 1179747);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 71, 2621539);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 72, 131171);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 104, 786531);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 106, 2359395);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 15, 131097);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 200, 4244591957u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 201, 479573);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 202, 4291301456u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 203, 4294901761u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 204, 4294901760u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 205, 4294905856u);
                            // Subcode 109 gets 4227967648, a value shared only with the 21 and
                            // 1000 combination.
                            dependencyFacade.SetValue(Relative_Cod + 2995, 109, 4227967648u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 17, 67261781);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 105, 4294923765u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 207, 4294925653u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 208, 4294924287u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 210, 4294903125u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 211, 4294923589u);
                        }
                        // Here 458 runs to subcode 14, the longest list among the 2000
                        // combinations apart from the 21 one. 711 takes consecutive subcodes 2 to
                        // 9 plus subcode 11.
                        if (customerId == 20.0 && newValue == 2000.0)
                        {
                            for (int subIndex = 4; subIndex < 40; subIndex++)
                            {
                                dependencyFacade.SetValue(Relative_Cod + 458, subIndex, 0.0);
                            }
                            dependencyFacade.SetValue(Relative_Cod + 458, 4, 15.0);
                            // Subcode 5 holds 20, and 17 is not in this list, so this block does
                            // not write 2994 subcode 17 and it keeps its earlier value.
                            dependencyFacade.SetValue(Relative_Cod + 458, 5, 20.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 6, 70.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 7, 71.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 8, 72.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 9, 74.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 10, 103.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 11, 104.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 12, 106.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 13, 111.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 14, 153.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 1, 1105.0);
                            // 620 subcodes 14, 15 and 18 get 1105, 1104 and 1100, where this
                            // variant's 1000 combination writes 1003, 1016 and 1000.
                            dependencyFacade.SetValue(Relative_Cod + 620, 14, 1105.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 15, 1104.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 18, 1100.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 38, 1103.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 39, 1105.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 40, 1103.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 1, 1100.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 2, 1101.0);
                            // 621 subcodes 21 and 22 again repeat subcodes 2 and 1, this time as
                            // 1101 and 1100.
                            dependencyFacade.SetValue(Relative_Cod + 621, 21, 1101.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 22, 1100.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 99, 1118.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 100, 1111.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 101, 1108.0);
                            dependencyFacade.SetValue(Relative_Cod + 622, 1, 0.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 1, 20005.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 2, 20005.0);
                            // 710 subcodes 3 to 5 get 16120 to 16122, the values this variant's
                            // 1000 combination writes to 700 subcodes 3, 4 and 7.
                            dependencyFacade.SetValue(Relative_Cod + 710, 3, 16120.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 4, 16121.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 5, 16122.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 9, 20026.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 10, 20027.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 11, 20028.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 27, 20000.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 28, 20000.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 2, 16008.0);
                            // 711 subcodes 3 to 9 get 16093 and then 16095 to 16100. 16094, which
                            // the 1000 combination writes to 701 subcode 4, is not used here.
                            dependencyFacade.SetValue(Relative_Cod + 711, 3, 16093.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 4, 16095.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 5, 16096.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 6, 16097.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 7, 16098.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 8, 16099.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 9, 16100.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 11, 20000.0);
                            dependencyFacade.SetValue(Relative_Cod + 712, 1, 0.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 15, 11.0);
                            // Several 2994 values here differ from the 10 and 2000 combination for
                            // the same subcode. For example, subcode 20 gets 5898251 instead of
                            // 5373963, and subcode 103 gets 1048587 instead of 2883595.
                            dependencyFacade.SetValue(Relative_Cod + 2994, 20, 5898251.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 70, 1835199.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 71, 4063423.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 72, 191.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 103, 1048587.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 104, 393407.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 106, 1179839.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 111, 3506187.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 74, 4194495.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 153, 102.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 17, 67786069.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 27, 4279194965.0);
                            // 2995 subcodes 63 to 67 are written only by the 20 and 21
                            // combinations with 2000, and subcode 66 also by the 30 and 40 ones.
                            dependencyFacade.SetValue(Relative_Cod + 2995, 63, 4294923615.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 64, 4294901760.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 65, 4294901847.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 66, 4294901761.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 67, 4294923605.0);
                            // Subcode 109 gets 109216 here and in the 21 and 2000 combination.
                            dependencyFacade.SetValue(Relative_Cod + 2995, 109, 109216.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 110, 0.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 112, 4294924277.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 115, 4294923647.0);
                            // Compared with the 10 and 2000 combination, subcodes 214 to 218, 221
                            // and 222 take other values, and 219 and 220 stay the same.
                            dependencyFacade.SetValue(Relative_Cod + 2995, 214, 4294923605.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 215, 4294672373.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 216, 480757.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 217, 21845.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 218, 4294464885.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 219, 4294901761.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 220, 4294901760.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 221, 4294925312.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 222, 4294907861.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 223, 4294901760.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 224, 4294964693.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 225, 4294957055.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 226, 4294967295.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 227, 4294924255.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 228, 4294967295.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 229, 4294923607.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 230, 4294923605.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 231, 4294923605.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 232, 4294901781.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 233, 4294923775.0);
                        }
                        // 458 runs to subcode 13 here. 700 subcode 7 and 701 subcodes 4, 8, 9 and
                        // 10 take values in the 20000 range instead of the 16000 range the 20
                        // combination uses.
                        if (customerId == 21.0 && newValue == 1000.0)
                        {
                            for (int n = 1; n < 40; n++)
                            {
                                dependencyFacade.SetValue(Relative_Cod + 458, n, 0.0);
                            }
                            dependencyFacade.SetValue(Relative_Cod + 458, 1, 100.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 2, 101.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 3, 102.0);
                            // Subcodes 4 and 5 hold 17 and 16, and 105 is not in the list, so this
                            // block writes 2994 subcode 16 but not 105.
                            dependencyFacade.SetValue(Relative_Cod + 458, 4, 17.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 5, 16.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 6, 104.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 7, 106.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 8, 70.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 9, 71.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 10, 72.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 11, 103.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 12, 15.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 13, 150.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 1, 1003.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 14, 1003.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 15, 1016.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 18, 1000.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 1, 1001.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 21, 1000.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 2, 1000.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 22, 1001.0);
                            dependencyFacade.SetValue(Relative_Cod + 700, 1, 20005.0);
                            dependencyFacade.SetValue(Relative_Cod + 700, 2, 20005.0);
                            // 700 subcode 7 gets 20010, the value the 21 and 2000 combination
                            // writes to 710 subcode 5.
                            dependencyFacade.SetValue(Relative_Cod + 700, 7, 20010.0);
                            dependencyFacade.SetValue(Relative_Cod + 700, 3, 20012.0);
                            dependencyFacade.SetValue(Relative_Cod + 700, 4, 20013.0);
                            // 701 subcodes 4, 8, 9 and 10 get 20003, 20004, 20001 and 20002, the
                            // values the 21 and 2000 combination writes to 711 subcodes 1, 4, 5
                            // and 6.
                            dependencyFacade.SetValue(Relative_Cod + 701, 4, 20003.0);
                            dependencyFacade.SetValue(Relative_Cod + 701, 8, 20004.0);
                            dependencyFacade.SetValue(Relative_Cod + 701, 9, 20001.0);
                            dependencyFacade.SetValue(Relative_Cod + 701, 10, 20002.0);
                            dependencyFacade.SetValue(Relative_Cod + 701, 2, 16008.0);
                            dependencyFacade.SetValue(Relative_Cod + 701, 34, 20000.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 150, 131124);
                            // 2994 subcode 16 is written only by the two 21 combinations.
                            dependencyFacade.SetValue(Relative_Cod + 2994, 16, 1703961);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 17, 1048601);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 70, 1179747);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 71, 2621539);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 72, 131171);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 104, 786531);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 106, 2359395);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 15, 131097);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 103, 524313);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 109, 4227967648u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 200, 4244591957u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 201, 480597);
                            // Subcodes 202 to 205 get the same values as in the 10 and 12
                            // combinations.
                            dependencyFacade.SetValue(Relative_Cod + 2995, 202, 4291297360u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 203, 4294901760u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 204, 4294901760u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 205, 4294901760u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 17, 67261781);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 105, 4294923765u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 207, 4294925653u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 208, 4294924287u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 210, 4294903125u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 211, 4294923589u);
                        }
                        // The largest combination: 458 runs to subcode 16, 620 to subcode 48 and
                        // 621 to subcode 109, and 711 sets every subcode from 1 to 29. It is the
                        // only one that writes non-zero values to 622 subcodes 1 and 2, and the
                        // only one that writes 20000 to 712 subcode 1. The clearing limits for 620
                        // and 621 above end exactly at its highest subcodes.
                        if (customerId == 21.0 && newValue == 2000.0)
                        {
                            for (int x7 = 4; x7 < 40; x7++)
                            {
                                dependencyFacade.SetValue(Relative_Cod + 458, x7, 0.0);
                            }
                            dependencyFacade.SetValue(Relative_Cod + 458, 4, 15.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 5, 17.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 6, 16.0);
                            // 19 appears in a 458 list only in this combination, and 2994 subcode
                            // 19 is written for it below.
                            dependencyFacade.SetValue(Relative_Cod + 458, 7, 19.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 8, 20.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 9, 103.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 10, 104.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 11, 106.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 12, 70.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 13, 71.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 14, 72.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 15, 74.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 16, 153.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 1, 1105.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 14, 1105.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 15, 1104.0);
                            // Only this combination writes 620 subcodes 16, 17, 21 and 45 to 48.
                            // The 30 and 40 combinations with 2000 also write subcodes 19 and 20.
                            dependencyFacade.SetValue(Relative_Cod + 620, 16, 1106.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 17, 1107.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 18, 1100.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 19, 1101.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 20, 1102.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 21, 1109.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 38, 1103.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 39, 1105.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 40, 1103.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 45, 1110.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 46, 1111.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 47, 1112.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 48, 1113.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 1, 1100.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 2, 1101.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 21, 1101.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 22, 1100.0);
                            // 621 subcodes 23 to 28 and 102 to 109 are written only here.
                            dependencyFacade.SetValue(Relative_Cod + 621, 23, 1102.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 24, 1103.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 25, 1104.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 26, 1105.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 27, 1106.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 28, 1107.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 99, 1118.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 100, 1111.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 101, 1108.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 102, 1109.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 103, 1110.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 104, 1112.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 105, 1113.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 106, 1114.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 107, 1116.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 108, 1115.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 109, 1117.0);
                            dependencyFacade.SetValue(Relative_Cod + 622, 1, 1100.0);
                            dependencyFacade.SetValue(Relative_Cod + 622, 2, 1101.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 1, 20005.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 2, 20005.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 3, 20012.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 4, 20013.0);
                            // 710 subcodes 6 to 8, 21 and 22 get 20011, 20029, 20030, 20014 and
                            // 20015. The 30 and 40 combinations with 2000 also write subcode 21,
                            // with 16003 and 16105.
                            dependencyFacade.SetValue(Relative_Cod + 710, 5, 20010.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 6, 20011.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 7, 20029.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 8, 20030.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 9, 20026.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 10, 20027.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 11, 20028.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 21, 20014.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 22, 20015.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 27, 20000.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 28, 20000.0);
                            // 711 subcodes 1 to 11 hold 16008 and the ten values 20000 to 20009 in
                            // no simple order. Subcodes 30 to 56 stay at 0 from the clear above.
                            dependencyFacade.SetValue(Relative_Cod + 711, 1, 20003.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 2, 16008.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 3, 20005.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 4, 20004.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 5, 20001.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 6, 20002.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 7, 20006.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 8, 20007.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 9, 20008.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 10, 20009.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 11, 20000.0);
                            // From subcode 12 to 29, each 711 value equals 20002 plus the subcode.
                            // For example, subcode 12 gets 20014, subcode 20 gets 20022 and
                            // subcode 29 gets 20031.
                            dependencyFacade.SetValue(Relative_Cod + 711, 12, 20014.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 13, 20015.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 14, 20016.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 15, 20017.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 16, 20018.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 17, 20019.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 18, 20020.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 19, 20021.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 20, 20022.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 21, 20023.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 22, 20024.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 23, 20025.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 24, 20026.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 25, 20027.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 26, 20028.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 27, 20029.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 28, 20030.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 29, 20031.0);
                            dependencyFacade.SetValue(Relative_Cod + 712, 1, 20000.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 15, 11.0);
                            // 2994 gets 13 entries here, one for each 458 value from subcode 4 to
                            // 16.
                            dependencyFacade.SetValue(Relative_Cod + 2994, 16, 4718603.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 17, 3538955.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 19, 10223627.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 20, 9043979.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 103, 1048587.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 104, 1179839.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 106, 1966271.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 70, 2621631.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 71, 4849855.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 72, 191.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 74, 6815935.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 153, 102.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 17, 67786069.0);
                            // 2995 subcodes 18, 19, 23 and 25 are written only by this
                            // combination.
                            dependencyFacade.SetValue(Relative_Cod + 2995, 18, 4294923605.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 19, 4294923605.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 21, 4282340693.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 23, 4294923605.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 25, 4278277461.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 27, 4280243541.0);
                            // Subcodes 63 and 64 get 4294967295, the largest value written
                            // anywhere in this method. Every 2000 combination also writes it to
                            // 226 and 228.
                            dependencyFacade.SetValue(Relative_Cod + 2995, 63, 4294967295.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 64, 4294967295.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 65, 4294902783.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 66, 4294967253.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 67, 4294901765.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 109, 109216.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 110, 0.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 112, 4294924287.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 115, 4294923775.0);
                            // Compared with both the 10 and the 20 combinations, subcodes 214 to
                            // 219, 221 and 222 take other values here.
                            dependencyFacade.SetValue(Relative_Cod + 2995, 214, 4294967157.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 215, 4294967295.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 216, 524287.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 217, 65535.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 218, 4294508543.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 219, 4294901763.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 220, 4294901760.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 221, 4294966272.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 222, 4294907903.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 223, 4294901760.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 224, 4294964693.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 225, 4294957055.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 226, 4294967295.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 227, 4294924255.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 228, 4294967295.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 229, 4294923607.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 230, 4294923605.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 231, 4294923605.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 232, 4294901781.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 233, 4294923775.0);
                        }
                        // 700 subcode 1 gets 16002 instead of the 20005 the other 1000
                        // combinations use, and subcode 8 is set as in the 40 combination. 620
                        // uses subcodes 2 to 4 besides subcode 1, and 458 and 2994 carry 120 and
                        // 123.
                        if (customerId == 30.0 && newValue == 1000.0)
                        {
                            for (int subIndex = 1; subIndex < 40; subIndex++)
                            {
                                dependencyFacade.SetValue(Relative_Cod + 458, subIndex, 0.0);
                            }
                            dependencyFacade.SetValue(Relative_Cod + 458, 1, 100.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 2, 101.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 3, 102.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 4, 103.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 5, 105.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 6, 104.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 7, 106.0);
                            // 120 and 123 take subcodes 8 and 9, which moves 17, 15 and 150 up to
                            // subcodes 10 to 12.
                            dependencyFacade.SetValue(Relative_Cod + 458, 8, 120.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 9, 123.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 10, 17.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 11, 15.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 12, 150.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 1, 1003.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 3, 1003.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 4, 1016.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 2, 1000.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 1, 1001.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 2, 1000.0);
                            dependencyFacade.SetValue(Relative_Cod + 700, 2, 20005.0);
                            dependencyFacade.SetValue(Relative_Cod + 700, 7, 16003.0);
                            dependencyFacade.SetValue(Relative_Cod + 700, 1, 16002.0);
                            dependencyFacade.SetValue(Relative_Cod + 700, 3, 20012.0);
                            dependencyFacade.SetValue(Relative_Cod + 700, 4, 20013.0);
                            dependencyFacade.SetValue(Relative_Cod + 700, 8, 16000.0);
                            // 701 subcodes 21 and 22 get 16002 and 16003, and subcode 6 gets
                            // 16021. The 40 and 1000 combination writes the same set of 701
                            // subcodes.
                            dependencyFacade.SetValue(Relative_Cod + 701, 3, 16000.0);
                            dependencyFacade.SetValue(Relative_Cod + 701, 4, 16024.0);
                            dependencyFacade.SetValue(Relative_Cod + 701, 8, 16028.0);
                            dependencyFacade.SetValue(Relative_Cod + 701, 9, 16025.0);
                            dependencyFacade.SetValue(Relative_Cod + 701, 10, 16026.0);
                            dependencyFacade.SetValue(Relative_Cod + 701, 21, 16002.0);
                            dependencyFacade.SetValue(Relative_Cod + 701, 22, 16003.0);
                            dependencyFacade.SetValue(Relative_Cod + 701, 2, 16008.0);
                            dependencyFacade.SetValue(Relative_Cod + 701, 6, 16021.0);
                            dependencyFacade.SetValue(Relative_Cod + 701, 34, 20000.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 150, 131124);
                            // The 40 and 1000 combination repeats these 2994 values for 103 to
                            // 106, 17 and 15. It gives 126 and 127 the values that 120 and 123 get
                            // here.
                            dependencyFacade.SetValue(Relative_Cod + 2994, 103, 4325397);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 104, 524387);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 105, 3932181);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 106, 1572963);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 120, 1179669);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 123, 131193);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 17, 524309);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 15, 131093);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 109, 4229933728u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 200, 4244591957u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 201, 480597);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 202, 4291297360u);
                            // 4294903040 in subcode 203 is shared only with the 40 and 1000
                            // combination.
                            dependencyFacade.SetValue(Relative_Cod + 2995, 203, 4294903040u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 204, 4294901760u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 205, 4294901760u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 17, 67261781);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 105, 4294923765u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 207, 4294925653u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 208, 4294924287u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 210, 4294903125u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 211, 4294923589u);
                        }
                        // This combination writes nothing to 622 subcode 1, so a table value there
                        // remains; its only non-zero 622 entry is subcode 9. In 621, subcodes 10
                        // to 12, 17 and 18 carry values in the 16000 range, and 712 subcode 1 is
                        // 16000. 2995 subcodes 66, 150, 151 and 156 to 158 are written as well.
                        if (customerId == 30.0 && newValue == 2000.0)
                        {
                            for (int n4 = 4; n4 < 40; n4++)
                            {
                                dependencyFacade.SetValue(Relative_Cod + 458, n4, 0.0);
                            }
                            dependencyFacade.SetValue(Relative_Cod + 458, 4, 15.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 5, 17.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 6, 105.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 7, 103.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 8, 104.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 9, 106.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 10, 120.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 11, 123.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 12, 153.0);
                            // 153 stays at subcode 12, as in the 10 to 14 lists, and 72 is added
                            // after it at subcode 13.
                            dependencyFacade.SetValue(Relative_Cod + 458, 13, 72.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 1, 1105.0);
                            // 620 subcode 3 gets 1117, and subcodes 18 to 20 get 1111, 1113 and
                            // 1112. The 40 and 2000 combination repeats 18 to 20 and writes 1117
                            // to subcode 23 instead.
                            dependencyFacade.SetValue(Relative_Cod + 620, 3, 1117.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 18, 1111.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 19, 1113.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 20, 1112.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 38, 1103.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 39, 1105.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 40, 1103.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 1, 1100.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 2, 1101.0);
                            // Each 621 entry from 5 to 19 holds the value the 40 and 2000
                            // combination writes 56 subcodes higher. For example, subcode 5 here
                            // and 61 there both hold 1100, and 19 and 75 both hold 1103.
                            dependencyFacade.SetValue(Relative_Cod + 621, 5, 1100.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 6, 1122.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 7, 1123.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 8, 1102.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 9, 1101.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 10, 16004.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 11, 16005.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 12, 16006.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 13, 1118.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 14, 1113.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 15, 1111.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 16, 1105.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 17, 16003.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 18, 16002.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 19, 1103.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 99, 1118.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 100, 1106.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 101, 1108.0);
                            dependencyFacade.SetValue(Relative_Cod + 622, 9, 1101.0);
                            // This block writes eight 710 subcodes: 1 to 5, 21, 27 and 28.
                            dependencyFacade.SetValue(Relative_Cod + 710, 1, 20005.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 2, 20005.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 3, 20012.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 4, 20013.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 5, 16000.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 21, 16003.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 27, 20000.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 28, 20000.0);
                            // Subcode 1 gets 16016 and subcodes 41 to 43 and 45 to 48 get 16013 to
                            // 16015 and 16017 to 16020, so each value from 16013 to 16020 is used
                            // once. The 40 and 2000 combination writes the same subcodes, raising
                            // every value from 16013 up by 48, so 16016 becomes 16064, and leaving
                            // the others unchanged.
                            dependencyFacade.SetValue(Relative_Cod + 711, 1, 16016.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 2, 16024.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 3, 16005.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 11, 20000.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 12, 16002.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 13, 16003.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 15, 16026.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 16, 16025.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 18, 16022.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 21, 16023.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 23, 16004.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 26, 16021.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 41, 16013.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 42, 16014.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 43, 16015.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 45, 16017.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 46, 16018.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 47, 16019.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 48, 16020.0);
                            dependencyFacade.SetValue(Relative_Cod + 712, 1, 16000.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 15, 11.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 17, 1048587.0);
                            // 2994 subcode 103 gets 3276811 and subcode 106 gets 1474751, values
                            // shared with the 40 and 2000 combination.
                            dependencyFacade.SetValue(Relative_Cod + 2994, 103, 3276811.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 104, 393407.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 105, 2228235.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 106, 1474751.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 120, 5767179.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 123, 2752703.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 153, 102.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 72, 5636287.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 17, 67786069.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 21, 4278998357.0);
                            // Subcode 66 gets 4294901823 here and in the 40 and 2000 combination.
                            dependencyFacade.SetValue(Relative_Cod + 2995, 66, 4294901823.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 109, 941206176.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 110, 0.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 112, 4294924277.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 114, 4294071637.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 115, 4294923775.0);
                            // 2995 subcodes 150, 151 and 156 to 158 are written only by this
                            // combination. Subcode 151 gets the same value as subcode 114.
                            dependencyFacade.SetValue(Relative_Cod + 2995, 150, 4294923605.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 151, 4294071637.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 156, 4294967295.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 157, 4294934525.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 158, 4294923526.0);
                            // The 40 and 2000 combination writes the same values to subcodes 214
                            // to 222.
                            dependencyFacade.SetValue(Relative_Cod + 2995, 214, 4294957045.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 215, 4294923605.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 216, 638047733.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 217, 23927.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 218, 4294505845.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 219, 4294901763.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 220, 4294901760.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 221, 4294958080.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 222, 4294907231.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 223, 4294901760.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 224, 4294964693.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 225, 4294957055.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 226, 4294967295.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 227, 4294924255.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 228, 4294967295.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 229, 4294923607.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 230, 4294923605.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 231, 4294923605.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 232, 4294901781.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 233, 4294923775.0);
                        }
                        // Follows the 30 and 1000 combination, with 126 and 127 instead of 120 and
                        // 123 in 458 and 2994. 700 subcode 1 is 20005 and subcode 2 is 16104, 620
                        // uses subcodes 22 to 24, and 2995 subcodes 165 to 173 are written as
                        // well.
                        if (customerId == 40.0 && newValue == 1000.0)
                        {
                            for (int n5 = 1; n5 < 40; n5++)
                            {
                                dependencyFacade.SetValue(Relative_Cod + 458, n5, 0.0);
                            }
                            dependencyFacade.SetValue(Relative_Cod + 458, 1, 100.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 2, 101.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 3, 102.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 4, 103.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 5, 105.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 6, 104.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 7, 106.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 8, 126.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 9, 127.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 10, 17.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 11, 15.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 12, 150.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 1, 1003.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 23, 1003.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 24, 1016.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 22, 1000.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 1, 1001.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 2, 1000.0);
                            dependencyFacade.SetValue(Relative_Cod + 700, 1, 20005.0);
                            // 700 subcode 7 gets 16105 and subcode 2 gets 16104. This variant's
                            // 2000 combination also writes 16105, to 710 subcode 21.
                            dependencyFacade.SetValue(Relative_Cod + 700, 7, 16105.0);
                            dependencyFacade.SetValue(Relative_Cod + 700, 2, 16104.0);
                            dependencyFacade.SetValue(Relative_Cod + 700, 3, 20012.0);
                            dependencyFacade.SetValue(Relative_Cod + 700, 4, 20013.0);
                            dependencyFacade.SetValue(Relative_Cod + 700, 8, 16000.0);
                            dependencyFacade.SetValue(Relative_Cod + 701, 3, 16000.0);
                            // 701 subcodes 4, 6, 8, 9 and 10 hold the 30 combination's values
                            // raised by 48, so for example 16024 becomes 16072 at subcode 4.
                            // Subcodes 2, 3, 21, 22 and 34 keep the same values.
                            dependencyFacade.SetValue(Relative_Cod + 701, 4, 16072.0);
                            dependencyFacade.SetValue(Relative_Cod + 701, 8, 16076.0);
                            dependencyFacade.SetValue(Relative_Cod + 701, 9, 16073.0);
                            dependencyFacade.SetValue(Relative_Cod + 701, 10, 16074.0);
                            dependencyFacade.SetValue(Relative_Cod + 701, 21, 16002.0);
                            dependencyFacade.SetValue(Relative_Cod + 701, 22, 16003.0);
                            dependencyFacade.SetValue(Relative_Cod + 701, 2, 16008.0);
                            dependencyFacade.SetValue(Relative_Cod + 701, 6, 16069.0);
                            dependencyFacade.SetValue(Relative_Cod + 701, 34, 20000.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 150, 131124);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 103, 4325397);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 104, 524387);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 105, 3932181);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 106, 1572963);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 126, 1179669);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 127, 131193);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 17, 524309);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 15, 131093);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 109, 4229933728u);
                            // 2995 subcodes from 165 upward are written only by the two 40
                            // combinations.
                            dependencyFacade.SetValue(Relative_Cod + 2995, 165, 4294923605u);
                            // This block writes 2995 subcodes 165 to 173 and the 2000 combination
                            // writes 165 to 174. Only subcode 165 gets the same value in both.
                            dependencyFacade.SetValue(Relative_Cod + 2995, 166, 87381);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 167, 939349);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 168, 4294923605u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 169, 4294923605u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 170, 4294901761u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 171, 4294901760u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 172, 4294901844u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 173, 4294901760u);
                            // Subcodes 210 and 211 of 2995 are written a second time at the end of
                            // this block. The later call runs last, so 210 ends at 4294903125
                            // rather than this value. Subcode 211 receives the same value both
                            // times.
                            dependencyFacade.SetValue(Relative_Cod + 2995, 210, 4294919509u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 211, 4294923589u);
                            // Once the second 210 write has run, the final values of subcodes 200
                            // to 211 match those of the 30 and 1000 combination.
                            dependencyFacade.SetValue(Relative_Cod + 2995, 200, 4244591957u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 201, 480597);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 202, 4291297360u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 203, 4294903040u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 204, 4294901760u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 205, 4294901760u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 17, 67261781);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 105, 4294923765u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 207, 4294925653u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 208, 4294924287u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 210, 4294903125u);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 211, 4294923589u);
                        }
                        // Like the 30 and 2000 combination, with 126 and 127 in place of 120 and
                        // 123. Its 621 entries sit at subcodes 61 to 75 instead of 5 to 19, and
                        // its non-zero 622 entry is subcode 12. 712 subcode 1 is 16003, and 2995
                        // subcodes 165 to 174 are written instead of 150 to 158. 622 subcode 1 is
                        // not written here either, so a table value there remains.
                        if (customerId == 40.0 && newValue == 2000.0)
                        {
                            for (int n6 = 4; n6 < 40; n6++)
                            {
                                dependencyFacade.SetValue(Relative_Cod + 458, n6, 0.0);
                            }
                            dependencyFacade.SetValue(Relative_Cod + 458, 4, 15.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 5, 17.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 6, 105.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 7, 103.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 8, 104.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 9, 106.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 10, 126.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 11, 127.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 12, 153.0);
                            dependencyFacade.SetValue(Relative_Cod + 458, 13, 72.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 1, 1105.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 18, 1111.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 19, 1113.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 20, 1112.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 23, 1117.0);
                            // Only this combination writes 620 subcode 26.
                            dependencyFacade.SetValue(Relative_Cod + 620, 26, 1105.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 38, 1103.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 39, 1105.0);
                            dependencyFacade.SetValue(Relative_Cod + 620, 40, 1103.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 1, 1100.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 2, 1101.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 61, 1100.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 62, 1122.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 63, 1123.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 64, 1102.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 65, 1101.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 66, 16004.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 67, 16005.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 68, 16006.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 69, 1118.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 70, 1113.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 71, 1111.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 72, 1105.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 73, 16003.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 74, 16002.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 75, 1103.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 99, 1118.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 100, 1106.0);
                            dependencyFacade.SetValue(Relative_Cod + 621, 101, 1108.0);
                            dependencyFacade.SetValue(Relative_Cod + 622, 12, 1101.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 1, 20005.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 2, 20005.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 3, 20012.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 4, 20013.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 5, 16000.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 21, 16105.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 27, 20000.0);
                            dependencyFacade.SetValue(Relative_Cod + 710, 28, 20000.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 1, 16064.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 2, 16072.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 3, 16005.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 11, 20000.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 12, 16002.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 13, 16003.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 15, 16074.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 16, 16073.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 18, 16070.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 21, 16071.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 23, 16004.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 26, 16069.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 41, 16061.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 42, 16062.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 43, 16063.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 45, 16065.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 46, 16066.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 47, 16067.0);
                            dependencyFacade.SetValue(Relative_Cod + 711, 48, 16068.0);
                            dependencyFacade.SetValue(Relative_Cod + 712, 1, 16003.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 15, 11.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 17, 1048587.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 103, 3276811.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 104, 393407.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 105, 2228235.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 106, 1474751.0);
                            // 2994 subcode 126 gets 5767179, the value the 30 combination gives
                            // 120. Subcode 127 gets 2621631 rather than the 2752703 that 123 gets
                            // there.
                            dependencyFacade.SetValue(Relative_Cod + 2994, 126, 5767179.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 127, 2621631.0);
                            dependencyFacade.SetValue(Relative_Cod + 2994, 153, 102.0);
                            // 2994 subcode 72 gets 9175231 here and 5636287 in the 30 and 2000
                            // combination.
                            dependencyFacade.SetValue(Relative_Cod + 2994, 72, 9175231.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 17, 67786069.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 21, 4278998357.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 66, 4294901823.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 109, 941206176.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 110, 0.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 112, 4294924277.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 114, 4294071637.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 115, 4294923775.0);
                            // 2995 subcode 174 is written only by this combination.
                            dependencyFacade.SetValue(Relative_Cod + 2995, 165, 4294923605.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 166, 21845.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 167, 152917.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 168, 4294180863.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 169, 4294967293.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 170, 4294912682.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 171, 4294912680.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 172, 4294945702.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 173, 4294912680.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 174, 4294923527.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 214, 4294957045.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 215, 4294923605.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 216, 638047733.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 217, 23927.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 218, 4294505845.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 219, 4294901763.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 220, 4294901760.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 221, 4294958080.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 222, 4294907231.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 223, 4294901760.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 224, 4294964693.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 225, 4294957055.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 226, 4294967295.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 227, 4294924255.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 228, 4294967295.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 229, 4294923607.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 230, 4294923605.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 231, 4294923605.0);
                            dependencyFacade.SetValue(Relative_Cod + 2995, 232, 4294901781.0);
                            // The preset blocks read nothing back from the facade. Their writes
                            // depend only on the variant and the new value, and they overwrite the
                            // table values at every subcode they touch.
                            dependencyFacade.SetValue(Relative_Cod + 2995, 233, 4294923775.0);
                        }
                    }
                }
            }
            else
            {
                // Any change whose base code is not 5 ends here, and subcode 0 of offset + 5 is
                // set to 0 whatever the new value was.
                dependencyFacade.SetValue(Relative_Cod + 5, 0, 0);
            }
        }
    }
}
