/*
 * Clears and refills a fixed group of indexed values in response to a change delivered through the
 * facade, with codes split into bands 3000 wide so the same logic serves each band. Config7 splits
 * the incoming code into a band offset and a base code using the two private helpers. Every code
 * it writes is that offset plus a fixed base, so a change in one band only touches that band. When
 * the base code is 7, it zeroes four indexed ranges and then writes the one preset chosen by the
 * new value. For any other base code it writes zero to index 0 of the band's code 7.
 */
using System;
using Lanrovel.Contracts.Dependencies;

namespace Dep8400BaseLine
{
    /// <summary>
    /// Holds no fields and only static members, so calls share no state beyond what the facade
    /// itself holds.
    /// </summary>
    public class Dep8400BaseLine
    {
        /// <summary>
        /// Maps a code to the start of its 3000-wide band: 0 below 3000 (negative codes included),
        /// then 3000 or 6000, and 9000 for any code from 9000 upward, so codes of 12000 and more
        /// stay in the last band. For example, 4521 gives 3000.
        /// </summary>
        private static int GetCodeOffset(int code)
        {
            if (code < 3000) return 0;
            else if (code < 6000) return 3000;
            else if(code < 9000) return 6000;
            else return 9000;
        }

        /// <summary>
        /// Gives the code's position inside its band, e.g. 6007 - 6000 = 7. Codes of 12000 or more
        /// give a base of 3000 or more, and negative codes come back unchanged, so neither can
        /// reach the base-7 branch.
        /// </summary>
        private static int GetBaseCode(int code)
        {
            return code - GetCodeOffset(code);
        }

        /// <summary>
        /// Reads Code and NewValue from the facade and writes results back through SetValue(code,
        /// index, value), where code is always this band's offset plus a fixed base.
        /// </summary>
        public static void Config7(IDependencyFacade dependencyFacade)
        {
            // The offset is kept separately so that every target code below stays in the same band
            // as the code that changed.
            var offset_c7 = GetCodeOffset(dependencyFacade.Code);
            var ctrlWord1 = GetBaseCode(dependencyFacade.Code);
            // NewValue is converted before the base-code check, so the conversion also runs on the
            // branch that never uses it. Presets are chosen by exact equality on this double, so
            // 10 matches but 10.5 matches none.
            var newCtrlWord1Value = Convert.ToDouble(dependencyFacade.NewValue);      

            // Example: Code 3007 gives offset 3000 and base 7, so the writes below go to codes
            // 3700, 3701, 3620 and 3621. Code 3008 goes to the else branch instead.
            if (ctrlWord1 == 7)
            {
                if (dependencyFacade.Code == (offset_c7 + 7))
                {
                    // Clearing runs before any preset so that slots set by an earlier preset but
                    // not by the new one read zero. Without it, switching from 20 to 10 would
                    // leave index 5 of offset+620 at 70. Indices start at 1, so index 0 of each
                    // code is left as it was.
                    for (var index = 1; index < 6; index++)
                    {
                        dependencyFacade.SetValue(offset_c7 + 700, index, 0d);
                    }
                    // Clears indices 1 to 13 of offset+701; every preset writes within this range,
                    // the highest being index 12 for value 30.
                    for (var index = 1; index < 14; index++)
                    {
                       dependencyFacade.SetValue(offset_c7 + 701, index, 0d);
                    }
                    // Clears indices 1 to 26 of offset+620; the presets use at most index 22.
                    for (var index = 1; index < 27; index++)
                    {
                        dependencyFacade.SetValue(offset_c7 + 620, index, 0d);
                    }
                    // Clears indices 1 to 60 of offset+621; the presets use at most index 17.
                    for (var index = 1; index < 61; index++)
                    {
                        dependencyFacade.SetValue(offset_c7 + 621, index, 0d);
                    }

                    // These are separate ifs, not else-if, but the value can equal only one
                    // constant, so at most one preset runs. A value matching none leaves all four
                    // ranges zeroed.
                    if (newCtrlWord1Value == 10)
                    {
                        // Indices not listed, such as 3 to 5 and 7, keep the zero written above.
                        dependencyFacade.SetValue(offset_c7 + 621, 1, 50d);
                        dependencyFacade.SetValue(offset_c7 + 621, 2, 51d);
                        dependencyFacade.SetValue(offset_c7 + 621, 6, 63d);
                        dependencyFacade.SetValue(offset_c7 + 621, 8, 65d);
                        dependencyFacade.SetValue(offset_c7 + 621, 9, 62d);
                        dependencyFacade.SetValue(offset_c7 + 621, 10, 63d);
                        dependencyFacade.SetValue(offset_c7 + 621, 11, 64d);
                        dependencyFacade.SetValue(offset_c7 + 621, 12, 60d);
                        dependencyFacade.SetValue(offset_c7 + 621, 13, 51d);

                        dependencyFacade.SetValue(offset_c7 + 700, 1, 10d);
                        dependencyFacade.SetValue(offset_c7 + 700, 2, 22d);
                        dependencyFacade.SetValue(offset_c7 + 700, 3, 23d);
                        dependencyFacade.SetValue(offset_c7 + 700, 5, 70d);

                        dependencyFacade.SetValue(offset_c7 + 701, 2, 15d);
                        dependencyFacade.SetValue(offset_c7 + 701, 4, 13d);
                        dependencyFacade.SetValue(offset_c7 + 701, 5, 14d);
                        dependencyFacade.SetValue(offset_c7 + 701, 6, 11d);
                        dependencyFacade.SetValue(offset_c7 + 701, 7, 12d);
                    }



                    // Same as the value-10 preset except at offset+701, which writes index 3
                    // instead of index 4.
                    if (newCtrlWord1Value == 12)
                    {
                        dependencyFacade.SetValue(offset_c7 + 621, 1, 50d);
                        dependencyFacade.SetValue(offset_c7 + 621, 2, 51d);
                        dependencyFacade.SetValue(offset_c7 + 621, 6, 63d);
                        dependencyFacade.SetValue(offset_c7 + 621, 8, 65d);
                        dependencyFacade.SetValue(offset_c7 + 621, 9, 62d);
                        dependencyFacade.SetValue(offset_c7 + 621, 10, 63d);
                        dependencyFacade.SetValue(offset_c7 + 621, 11, 64d);
                        dependencyFacade.SetValue(offset_c7 + 621, 12, 60d);
                        dependencyFacade.SetValue(offset_c7 + 621, 13, 51d);

                        dependencyFacade.SetValue(offset_c7 + 700, 1, 10d);
                        dependencyFacade.SetValue(offset_c7 + 700, 2, 22d);
                        dependencyFacade.SetValue(offset_c7 + 700, 3, 23d);
                        dependencyFacade.SetValue(offset_c7 + 700, 5, 70d);

                        dependencyFacade.SetValue(offset_c7 + 701, 2, 15d);
                        dependencyFacade.SetValue(offset_c7 + 701, 3, 13d);
                        dependencyFacade.SetValue(offset_c7 + 701, 5, 14d);
                        dependencyFacade.SetValue(offset_c7 + 701, 6, 11d);
                        dependencyFacade.SetValue(offset_c7 + 701, 7, 12d);
                    }

                    

                    // Shares its offset+621 and offset+700 entries with values 10 and 12. Only the
                    // offset+701 layout differs, and it is the only preset to write indices 8, 9
                    // and 11 there.
                    if (newCtrlWord1Value == 14)
                    {
                        dependencyFacade.SetValue(offset_c7 + 621, 1, 50d);
                        dependencyFacade.SetValue(offset_c7 + 621, 2, 51d);
                        dependencyFacade.SetValue(offset_c7 + 621, 6, 63d);
                        dependencyFacade.SetValue(offset_c7 + 621, 8, 65d);
                        dependencyFacade.SetValue(offset_c7 + 621, 9, 62d);
                        dependencyFacade.SetValue(offset_c7 + 621, 10, 63d);
                        dependencyFacade.SetValue(offset_c7 + 621, 11, 64d);
                        dependencyFacade.SetValue(offset_c7 + 621, 12, 60d);
                        dependencyFacade.SetValue(offset_c7 + 621, 13, 51d);

                        dependencyFacade.SetValue(offset_c7 + 700, 1, 10d);
                        dependencyFacade.SetValue(offset_c7 + 700, 2, 22d);
                        dependencyFacade.SetValue(offset_c7 + 700, 3, 23d);
                        dependencyFacade.SetValue(offset_c7 + 700, 5, 70d);

                        dependencyFacade.SetValue(offset_c7 + 701, 2, 15d);
                        dependencyFacade.SetValue(offset_c7 + 701, 4, 12d);
                        dependencyFacade.SetValue(offset_c7 + 701, 5, 11d);
                        dependencyFacade.SetValue(offset_c7 + 701, 8, 13d);
                        dependencyFacade.SetValue(offset_c7 + 701, 9, 14d);
                        dependencyFacade.SetValue(offset_c7 + 701, 11, 1d);
                    }

                    // Values 20 and 21 are the only presets that write offset+620 indices 5, 9 and
                    // 10 and extend offset+621 to indices 16 and 17.
                    if (newCtrlWord1Value == 20)
                    {
                        dependencyFacade.SetValue(offset_c7 + 620, 5, 70d);
                        dependencyFacade.SetValue(offset_c7 + 620, 9, 52d);
                        dependencyFacade.SetValue(offset_c7 + 620, 10, 51d);

                        dependencyFacade.SetValue(offset_c7 + 621, 1, 50d);
                        dependencyFacade.SetValue(offset_c7 + 621, 2, 51d);
                        dependencyFacade.SetValue(offset_c7 + 621, 6, 63d);
                        dependencyFacade.SetValue(offset_c7 + 621, 8, 65d);
                        dependencyFacade.SetValue(offset_c7 + 621, 9, 62d);
                        dependencyFacade.SetValue(offset_c7 + 621, 10, 63d);
                        dependencyFacade.SetValue(offset_c7 + 621, 11, 64d);
                        dependencyFacade.SetValue(offset_c7 + 621, 12, 60d);
                        dependencyFacade.SetValue(offset_c7 + 621, 13, 51d);
                        dependencyFacade.SetValue(offset_c7 + 621, 16, 51d);
                        dependencyFacade.SetValue(offset_c7 + 621, 17, 50d);

                        // Indices 1 to 3 of offset+700 get 26, 24 and 25 here, instead of the 10,
                        // 22 and 23 used by values 10, 12 and 14. Index 4 stays zero, as in every
                        // preset.
                        dependencyFacade.SetValue(offset_c7 + 700, 1, 26d);
                        dependencyFacade.SetValue(offset_c7 + 700, 2, 24d);
                        dependencyFacade.SetValue(offset_c7 + 700, 3, 25d);
                        dependencyFacade.SetValue(offset_c7 + 700, 5, 70d);

                        dependencyFacade.SetValue(offset_c7 + 701, 2, 15d);
                        dependencyFacade.SetValue(offset_c7 + 701, 3, 36d);
                        dependencyFacade.SetValue(offset_c7 + 701, 4, 37d);
                        dependencyFacade.SetValue(offset_c7 + 701, 5, 38d);
                        dependencyFacade.SetValue(offset_c7 + 701, 6, 39d);
                        dependencyFacade.SetValue(offset_c7 + 701, 7, 40d);
                    }

                    // Has the same offset+620 and offset+621 entries as value 20. It differs at
                    // offset+700 index 1 and at offset+701 indices 4 to 7, and it leaves
                    // offset+701 index 3 at zero.
                    if (newCtrlWord1Value == 21)
                    {
                        dependencyFacade.SetValue(offset_c7 + 620, 5, 70d);
                        dependencyFacade.SetValue(offset_c7 + 620, 9, 52d);
                        dependencyFacade.SetValue(offset_c7 + 620, 10, 51d);

                        dependencyFacade.SetValue(offset_c7 + 621, 1, 50d);
                        dependencyFacade.SetValue(offset_c7 + 621, 2, 51d);
                        dependencyFacade.SetValue(offset_c7 + 621, 6, 63d);
                        dependencyFacade.SetValue(offset_c7 + 621, 8, 65d);
                        dependencyFacade.SetValue(offset_c7 + 621, 9, 62d);
                        dependencyFacade.SetValue(offset_c7 + 621, 10, 63d);
                        dependencyFacade.SetValue(offset_c7 + 621, 11, 64d);
                        dependencyFacade.SetValue(offset_c7 + 621, 12, 60d);
                        dependencyFacade.SetValue(offset_c7 + 621, 13, 51d);
                        dependencyFacade.SetValue(offset_c7 + 621, 16, 51d);
                        dependencyFacade.SetValue(offset_c7 + 621, 17, 50d);

                        dependencyFacade.SetValue(offset_c7 + 700, 1, 20d);
                        dependencyFacade.SetValue(offset_c7 + 700, 2, 22d);
                        dependencyFacade.SetValue(offset_c7 + 700, 3, 23d);
                        dependencyFacade.SetValue(offset_c7 + 700, 5, 70d);

                        dependencyFacade.SetValue(offset_c7 + 701, 2, 15d);
                        dependencyFacade.SetValue(offset_c7 + 701, 4, 22d);
                        dependencyFacade.SetValue(offset_c7 + 701, 5, 23d);
                        dependencyFacade.SetValue(offset_c7 + 701, 6, 20d);
                        dependencyFacade.SetValue(offset_c7 + 701, 7, 21d);
                    }

                    // Writes offset+620 at indices 20 to 22 instead of 5, 9 and 10, and uses the
                    // common offset+621 entries without 16 and 17. It is the only preset that
                    // writes offset+701 index 12.
                    if (newCtrlWord1Value == 30)
                    {
                        dependencyFacade.SetValue(offset_c7 + 620, 20, 70d);
                        dependencyFacade.SetValue(offset_c7 + 620, 21, 52d);
                        dependencyFacade.SetValue(offset_c7 + 620, 22, 51d);

                        dependencyFacade.SetValue(offset_c7 + 621, 1, 50d);
                        dependencyFacade.SetValue(offset_c7 + 621, 2, 51d);
                        dependencyFacade.SetValue(offset_c7 + 621, 6, 63d);
                        dependencyFacade.SetValue(offset_c7 + 621, 8, 65d);
                        dependencyFacade.SetValue(offset_c7 + 621, 9, 62d);
                        dependencyFacade.SetValue(offset_c7 + 621, 10, 63d);
                        dependencyFacade.SetValue(offset_c7 + 621, 11, 64d);
                        dependencyFacade.SetValue(offset_c7 + 621, 12, 60d);
                        dependencyFacade.SetValue(offset_c7 + 621, 13, 51d);

                        // Index 5 of offset+700 gets 30 here, where every other preset writes 70.
                        dependencyFacade.SetValue(offset_c7 + 700, 1, 31d);
                        dependencyFacade.SetValue(offset_c7 + 700, 2, 22d);
                        dependencyFacade.SetValue(offset_c7 + 700, 3, 23d);
                        dependencyFacade.SetValue(offset_c7 + 700, 5, 30d);

                        dependencyFacade.SetValue(offset_c7 + 701, 2, 15d);
                        dependencyFacade.SetValue(offset_c7 + 701, 3, 11d);
                        dependencyFacade.SetValue(offset_c7 + 701, 4, 111d);
                        dependencyFacade.SetValue(offset_c7 + 701, 5, 115d);
                        dependencyFacade.SetValue(offset_c7 + 701, 6, 112d);
                        dependencyFacade.SetValue(offset_c7 + 701, 7, 113d);
                        dependencyFacade.SetValue(offset_c7 + 701, 12, 108d);
                    }
                }
            }
            else
            {
                // When the base code is not 7, index 0 of the band's code 7 is set to zero and the
                // four ranges are left untouched; e.g. Code 6008 leads to SetValue(6007, 0, 0).
                // Index 0 lies outside the cleared ranges, so this is the method's only write to
                // it.
                dependencyFacade.SetValue(offset_c7 + 7, 0, 0);
            }
        }
    }
}
