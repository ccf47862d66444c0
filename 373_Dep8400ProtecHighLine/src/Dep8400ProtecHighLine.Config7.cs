/*
 * Rewrites the tables of one drive instance when its preset code is set. A nonzero value zeroes
 * the tables at 700, 701, 710 to 712, 760 to 762 and 620 to 622 from subindex 1. It then takes the
 * variant from code 5 or, failing that, from a marker an earlier run left in code 458, and runs at
 * most one block for that preset value and variant. Each block rebuilds 458 in full but overwrites
 * only named subindices of 2994 and 2995, so anything a block skips there carries over from
 * before. Each block ends by writing variant plus preset to code 8, and the marker it leaves in
 * 458 is what a later call's scan reads back.
 */
using System;
using Lanrovel.Contracts.Dependencies;

namespace Dep8400ProtecHighLine
{
    public partial class Dep8400ProtecHighLine
    {
        /// <summary>
        /// Handles a change to the application-preset code. A nonzero preset rebuilds the
        /// signal-routing and parameter tables for the detected device variant. Any code whose base
        /// is not 7 resets the preset selection to 0.
        /// </summary>
        public static void Config7(IDependencyFacade dependencyFacade)
        {
            // Every code this method reads or writes is relative to cOffset. The same body
            // therefore serves each drive instance whose codes sit at a different offset.
            int cOffset = GetCodeOffset(dependencyFacade.Code);
            int baseCode = GetBaseCode(dependencyFacade.Code);
            double newValue = Convert.ToDouble(dependencyFacade.NewValue);

            // The else branch of this test, not a zero preset, is what clears the selection. A
            // zero written to the preset code itself leaves every table untouched.
            if (baseCode == 7)
            {
                // Both conditions are required. The changed code must be exactly cOffset + 7,
                // because another code with base 7 would pass the outer test. Zero means no
                // preset, so nothing is cleared or written.
                if (dependencyFacade.Code == cOffset + 7 && newValue != 0d)
                {
                    // All routing tables of all three variants are zeroed from subindex 1,
                    // whichever variant is detected, so no routing from a previous preset
                    // survives. Subindex 0 is never touched. The bounds are exclusive: 1..29 here.
                    for (int i = 1; i < 30; i++) { dependencyFacade.SetValue(cOffset + 700, i, 0d); }
                    // Subindices 1..48. Every routing write below lands inside a range zeroed
                    // here. For example, 701 is written at most at subindex 35, 711 at 48, 761 at
                    // 26 and 710 at 31. Presets therefore never depend on earlier routing
                    // contents.
                    for (int i = 1; i < 49; i++) { dependencyFacade.SetValue(cOffset + 701, i, 0d); }
                    for (int i = 1; i < 32; i++) { dependencyFacade.SetValue(cOffset + 710, i, 0d); }
                    for (int i = 1; i < 57; i++) { dependencyFacade.SetValue(cOffset + 711, i, 0d); }
                    for (int i = 1; i < 4; i++) { dependencyFacade.SetValue(cOffset + 712, i, 0d); }
                    for (int i = 1; i < 26; i++) { dependencyFacade.SetValue(cOffset + 760, i, 0d); }
                    for (int i = 1; i < 48; i++) { dependencyFacade.SetValue(cOffset + 761, i, 0d); }
                    for (int i = 1; i < 8; i++) { dependencyFacade.SetValue(cOffset + 762, i, 0d); }
                    // Subindices 1..111 of 620, 1..199 of 621 and 1..25 of 622. The highest writes
                    // below are 620/83, 621/163 and 622/12, all inside these ranges.
                    for (int i = 1; i < 112; i++) { dependencyFacade.SetValue(cOffset + 620, i, 0d); }
                    for (int i = 1; i < 200; i++) { dependencyFacade.SetValue(cOffset + 621, i, 0d); }
                    for (int i = 1; i < 26; i++) { dependencyFacade.SetValue(cOffset + 622, i, 0d); }
                    // Read after the clearing loops. Those loops never touch codes 5, 456 or 458,
                    // so the order of the two steps does not change what is read here.
                    double deviceType = Convert.ToDouble(dependencyFacade.GetValue(cOffset + 5, 0));
                    
                    // The scan runs only when code 5 reports 0 and subindex 1 of code 456 is below
                    // 3. Otherwise the value from code 5 is used as it is. A value other than
                    // 1000, 2000 or 3000 then matches no branch.
                    if (deviceType == 0d && Convert.ToDouble(dependencyFacade.GetValue(cOffset + 456, 1)) < 3d)
                    {
                        // This scan must run before any preset branch clears and rewrites 458,
                        // because it reads the markers left by the previous configuration.
                        // Subindices 1..60 are the same range each branch clears.
                        for (int x = 1; x < 61; x++)
                        {
                            double value = Convert.ToDouble(dependencyFacade.GetValue(cOffset + 458, x));
                            // The loop has no break, so the last marker found wins. For example,
                            // 150 at subindex 3 and 153 at subindex 10 give 2000. With no marker,
                            // deviceType stays 0, no branch matches, and 458 and code 8 keep their
                            // earlier contents even though the routing tables were cleared.
                            if (value == 150d) { deviceType = 1000d; }
                            if (value == 153d) { deviceType = 2000d; }
                            if (value == 156d) { deviceType = 3000d; }
                        }
                    }
                    // Each preset value has its own block. A preset outside 10, 12, 14, 16, 20,
                    // 21, 30, 40 and 50 clears the tables above and writes nothing else. At most
                    // one block and one variant branch run, because neither value changes inside
                    // them.
                    if (newValue == 10d)
                    {
                        // Variant 1000 routes through 700/701. Each 1000 branch ends its 458 list
                        // with 150, the marker the scan above maps back to 1000, so a later preset
                        // change detects the same variant.
                        if (deviceType == 1000d)
                        {
                            // 458 is cleared here rather than with the other tables, so an
                            // undetected variant leaves it intact. Clearing subindices 1..60
                            // removes entries beyond the ten written below.
                            for (int i = 1; i < 61; i++) { dependencyFacade.SetValue(cOffset + 458, i, 0d); }
                            dependencyFacade.SetValue(cOffset + 458, 1, 100d);
                            dependencyFacade.SetValue(cOffset + 458, 2, 101d);
                            dependencyFacade.SetValue(cOffset + 458, 3, 102d);
                            dependencyFacade.SetValue(cOffset + 458, 4, 103d);
                            dependencyFacade.SetValue(cOffset + 458, 5, 105d);
                            dependencyFacade.SetValue(cOffset + 458, 6, 104d);
                            dependencyFacade.SetValue(cOffset + 458, 7, 106d);
                            dependencyFacade.SetValue(cOffset + 458, 8, 17d);
                            dependencyFacade.SetValue(cOffset + 458, 9, 15d);
                            // 150 is the variant marker. Keep exactly one of 150, 153 or 156 in
                            // the list, because the scan lets the last one found decide the
                            // variant.
                            dependencyFacade.SetValue(cOffset + 458, 10, 150d);
                            // 621/2 gets 1000 in all 1000 presets except 50, which leaves subindex
                            // 2 unset and writes 621 entries from 129 upward.
                            dependencyFacade.SetValue(cOffset + 621, 2, 1000d);
                            dependencyFacade.SetValue(cOffset + 621, 110, 1015d);
                            // In presets 10 to 16 for variant 1000, 700 gets the same five
                            // entries: 20005 at 1 and 2, 20012 and 20013 at 3 and 4, and 16000 at
                            // 7. Only 701 and some 2994/2995 entries differ between those presets.
                            dependencyFacade.SetValue(cOffset + 700, 1, 20005d);
                            dependencyFacade.SetValue(cOffset + 700, 2, 20005d);
                            dependencyFacade.SetValue(cOffset + 700, 7, 16000d);
                            dependencyFacade.SetValue(cOffset + 700, 3, 20012d);
                            dependencyFacade.SetValue(cOffset + 700, 4, 20013d);
                            // Of the 701 entries, only the subindex that receives 16002 differs
                            // between presets 10 and 12 for variant 1000: 4 here, 3 in preset 12.
                            dependencyFacade.SetValue(cOffset + 701, 4, 16002d);
                            dependencyFacade.SetValue(cOffset + 701, 8, 16003d);
                            dependencyFacade.SetValue(cOffset + 701, 9, 16000d);
                            dependencyFacade.SetValue(cOffset + 701, 10, 16001d);
                            dependencyFacade.SetValue(cOffset + 701, 2, 16008d);
                            dependencyFacade.SetValue(cOffset + 701, 34, 20000d);
                            // 2994 and 2995 are never cleared. Only the subindices listed are
                            // overwritten and all others keep their previous values, so every
                            // entry a preset relies on has to be written explicitly.
                            dependencyFacade.SetValue(cOffset + 2994, 150, 81);
                            dependencyFacade.SetValue(cOffset + 2994, 103, 3145737);
                            dependencyFacade.SetValue(cOffset + 2994, 104, 152);
                            dependencyFacade.SetValue(cOffset + 2994, 105, 2490378);
                            dependencyFacade.SetValue(cOffset + 2994, 106, 1835160);
                            dependencyFacade.SetValue(cOffset + 2994, 17, 1310730);
                            dependencyFacade.SetValue(cOffset + 2994, 15, 10);
                            // Subindex 17 of 2995 gets 4253504853 in every 1000 and 3000 branch
                            // and 67786069 in every 2000 branch. Values above 2147483647 do not
                            // fit an int, so these literals are uint, and the 2000 branches pass
                            // the same magnitudes as double.
                            dependencyFacade.SetValue(cOffset + 2995, 17, 4253504853u);
                            dependencyFacade.SetValue(cOffset + 2995, 21, 1004885);
                            dependencyFacade.SetValue(cOffset + 2995, 109, 2075296);
                            // 2995 is not cleared, so this zero is a real reset of subindex 110.
                            // Every branch writes it.
                            dependencyFacade.SetValue(cOffset + 2995, 110, 0);
                            dependencyFacade.SetValue(cOffset + 2995, 112, 4294923277u);
                            dependencyFacade.SetValue(cOffset + 2995, 114, 4294137173u);
                            dependencyFacade.SetValue(cOffset + 2995, 115, 4294923521u);
                            dependencyFacade.SetValue(cOffset + 2995, 200, 4244594133u);
                            dependencyFacade.SetValue(cOffset + 2995, 201, 522197);
                            dependencyFacade.SetValue(cOffset + 2995, 202, 524368);
                            dependencyFacade.SetValue(cOffset + 2995, 203, 4294705152u);
                            dependencyFacade.SetValue(cOffset + 2995, 204, 4294901760u);
                            dependencyFacade.SetValue(cOffset + 2995, 205, 4294901760u);
                            dependencyFacade.SetValue(cOffset + 2995, 211, 4294903111u);
                            dependencyFacade.SetValue(cOffset + 2995, 212, 4294901760u);
                            dependencyFacade.SetValue(cOffset + 2995, 213, 4294923600u);
                            // Preset identifier = variant + preset value: 1000 + 10 = 1010. The
                            // same sum holds in every branch, for example 2000 + 21 = 2021 and
                            // 3000 + 50 = 3050.
                            dependencyFacade.SetValue(cOffset + 8, 0, 1010);
                        }
                        // Variant 2000 routes through 710/711/712 and also writes 622. Its 458
                        // lists start 101, 100, 102, while variants 1000 and 3000 start 100, 101,
                        // 102.
                        if (deviceType == 2000d)
                        {
                            // Same 1..60 clear as in every branch. Subindices 13..60 stay zero,
                            // because this list has twelve entries.
                            for (int i = 1; i < 61; i++) { dependencyFacade.SetValue(cOffset + 458, i, 0d); }
                            dependencyFacade.SetValue(cOffset + 458, 1, 101d);
                            dependencyFacade.SetValue(cOffset + 458, 2, 100d);
                            dependencyFacade.SetValue(cOffset + 458, 3, 102d);
                            dependencyFacade.SetValue(cOffset + 458, 4, 15d);
                            dependencyFacade.SetValue(cOffset + 458, 5, 17d);
                            dependencyFacade.SetValue(cOffset + 458, 6, 105d);
                            dependencyFacade.SetValue(cOffset + 458, 7, 103d);
                            dependencyFacade.SetValue(cOffset + 458, 8, 20d);
                            dependencyFacade.SetValue(cOffset + 458, 9, 104d);
                            dependencyFacade.SetValue(cOffset + 458, 10, 106d);
                            dependencyFacade.SetValue(cOffset + 458, 11, 74d);
                            // 153 marks variant 2000 for the scan at the top. Entry 11, 74, is
                            // written only in 2000 lists among presets 10 to 16.
                            dependencyFacade.SetValue(cOffset + 458, 12, 153d);
                            // For variant 2000 in presets 10 to 40, 621 gets 1101 at 2, 1118 at 99
                            // and 1108 at 110. Preset 50 puts 16174 and 16175 at 2 and 99 instead.
                            dependencyFacade.SetValue(cOffset + 621, 2, 1101d);
                            dependencyFacade.SetValue(cOffset + 621, 99, 1118d);
                            dependencyFacade.SetValue(cOffset + 621, 110, 1108d);
                            dependencyFacade.SetValue(cOffset + 622, 1, 0d);
                            // For presets 10 to 16 these 710 entries are identical. They differ
                            // only from preset 20 on, where 3..5 hold 16120..16122.
                            dependencyFacade.SetValue(cOffset + 710, 1, 20005d);
                            dependencyFacade.SetValue(cOffset + 710, 2, 20005d);
                            dependencyFacade.SetValue(cOffset + 710, 3, 20012d);
                            dependencyFacade.SetValue(cOffset + 710, 4, 20013d);
                            dependencyFacade.SetValue(cOffset + 710, 5, 16000d);
                            dependencyFacade.SetValue(cOffset + 710, 9, 20026d);
                            dependencyFacade.SetValue(cOffset + 710, 10, 20027d);
                            dependencyFacade.SetValue(cOffset + 710, 11, 20028d);
                            dependencyFacade.SetValue(cOffset + 710, 27, 20000d);
                            dependencyFacade.SetValue(cOffset + 710, 28, 20000d);
                            // In this preset 711 gets 20000 at 45 and 16004 at 46. Preset 12 moves
                            // 16004 to 45 and 16003 to 46, and zeroes 47.
                            dependencyFacade.SetValue(cOffset + 711, 2, 16008d);
                            dependencyFacade.SetValue(cOffset + 711, 11, 20000d);
                            dependencyFacade.SetValue(cOffset + 711, 12, 16002d);
                            dependencyFacade.SetValue(cOffset + 711, 13, 16003d);
                            dependencyFacade.SetValue(cOffset + 711, 26, 16005d);
                            dependencyFacade.SetValue(cOffset + 711, 45, 20000d);
                            dependencyFacade.SetValue(cOffset + 711, 46, 16004d);
                            dependencyFacade.SetValue(cOffset + 712, 1, 0d);
                            // 2994/15 is 10 in every branch of every preset.
                            dependencyFacade.SetValue(cOffset + 2994, 15, 10d);
                            dependencyFacade.SetValue(cOffset + 2994, 17, 1048586d);
                            dependencyFacade.SetValue(cOffset + 2994, 105, 2228234d);
                            dependencyFacade.SetValue(cOffset + 2994, 103, 2883594d);
                            dependencyFacade.SetValue(cOffset + 2994, 20, 5373962d);
                            dependencyFacade.SetValue(cOffset + 2994, 104, 393406d);
                            dependencyFacade.SetValue(cOffset + 2994, 106, 1179838d);
                            dependencyFacade.SetValue(cOffset + 2994, 74, 4194494d);
                            // The 2994 subindex equal to the variant marker gets 101 in every 2000
                            // branch. Variant 1000 writes at 150 and variant 3000 at 156, with
                            // values that vary by preset.
                            dependencyFacade.SetValue(cOffset + 2994, 153, 101d);
                            // The 2000 branches write 2995 entries in the 214..233 range, where
                            // variant 1000 uses 200..213 and variant 3000 uses 235..243.
                            dependencyFacade.SetValue(cOffset + 2995, 17, 67786069d);
                            dependencyFacade.SetValue(cOffset + 2995, 27, 1004885d);
                            dependencyFacade.SetValue(cOffset + 2995, 28, 21845d);
                            dependencyFacade.SetValue(cOffset + 2995, 21, 808277d);
                            dependencyFacade.SetValue(cOffset + 2995, 114, 4294071637d);
                            dependencyFacade.SetValue(cOffset + 2995, 109, 941206176d);
                            dependencyFacade.SetValue(cOffset + 2995, 110, 0d);
                            dependencyFacade.SetValue(cOffset + 2995, 112, 4294924285d);
                            dependencyFacade.SetValue(cOffset + 2995, 115, 4294923647d);
                            dependencyFacade.SetValue(cOffset + 2995, 214, 4294967253d);
                            dependencyFacade.SetValue(cOffset + 2995, 215, 4294923607d);
                            dependencyFacade.SetValue(cOffset + 2995, 216, 483317d);
                            dependencyFacade.SetValue(cOffset + 2995, 217, 21845d);
                            dependencyFacade.SetValue(cOffset + 2995, 218, 4294505813d);
                            dependencyFacade.SetValue(cOffset + 2995, 219, 4294901761d);
                            dependencyFacade.SetValue(cOffset + 2995, 220, 4294901760d);
                            dependencyFacade.SetValue(cOffset + 2995, 221, 4294925312d);
                            dependencyFacade.SetValue(cOffset + 2995, 222, 4294907861d);
                            dependencyFacade.SetValue(cOffset + 2995, 223, 4294901760d);
                            dependencyFacade.SetValue(cOffset + 2995, 233, 4294918319d);
                            // 2000 + 10.
                            dependencyFacade.SetValue(cOffset + 8, 0, 2010);
                        }
                        // Variant 3000 routes through 760/761 and ends its 458 list with 156. It
                        // sets only 621/110 in 621 for presets 10 to 16.
                        if (deviceType == 3000d)
                        {
                            for (int i = 1; i < 61; i++) { dependencyFacade.SetValue(cOffset + 458, i, 0d); }
                            dependencyFacade.SetValue(cOffset + 458, 1, 100d);
                            dependencyFacade.SetValue(cOffset + 458, 2, 101d);
                            dependencyFacade.SetValue(cOffset + 458, 3, 102d);
                            dependencyFacade.SetValue(cOffset + 458, 4, 103d);
                            dependencyFacade.SetValue(cOffset + 458, 5, 105d);
                            dependencyFacade.SetValue(cOffset + 458, 6, 104d);
                            dependencyFacade.SetValue(cOffset + 458, 7, 17d);
                            dependencyFacade.SetValue(cOffset + 458, 8, 15d);
                            // 156 marks variant 3000 for the scan. This list has nine entries and
                            // no 106, unlike the ten-entry 1000 list.
                            dependencyFacade.SetValue(cOffset + 458, 9, 156d);
                            // 1212 at 621/110 is written by every variant-3000 preset.
                            dependencyFacade.SetValue(cOffset + 621, 110, 1212d);
                            // In presets 10 to 16 for variant 3000, 760 always gets 20005 at 1 and
                            // 2, 20012/20013 at 6/7 and 16000 at 8.
                            dependencyFacade.SetValue(cOffset + 760, 1, 20005d);
                            dependencyFacade.SetValue(cOffset + 760, 2, 20005d);
                            dependencyFacade.SetValue(cOffset + 760, 6, 20012d);
                            dependencyFacade.SetValue(cOffset + 760, 7, 20013d);
                            dependencyFacade.SetValue(cOffset + 760, 8, 16000d);
                            // 761 is where the variant-3000 presets differ from each other. For
                            // example, preset 12 writes 16008 at 2 and repeats 16002/16003 at
                            // 7..10, while this preset writes 16002 at 2.
                            dependencyFacade.SetValue(cOffset + 761, 2, 16002d);
                            dependencyFacade.SetValue(cOffset + 761, 6, 16003d);
                            dependencyFacade.SetValue(cOffset + 761, 7, 20000d);
                            dependencyFacade.SetValue(cOffset + 761, 12, 16000d);
                            dependencyFacade.SetValue(cOffset + 761, 13, 16001d);
                            // Marker subindex 156 gets 100 in presets 10 to 16, 91 in 20, 114 in
                            // 21, 84 in 30 and 148 in 40 and 50.
                            dependencyFacade.SetValue(cOffset + 2994, 156, 100);
                            dependencyFacade.SetValue(cOffset + 2994, 103, 3145737);
                            dependencyFacade.SetValue(cOffset + 2994, 104, 165);
                            dependencyFacade.SetValue(cOffset + 2994, 105, 2490378);
                            dependencyFacade.SetValue(cOffset + 2994, 17, 1310730);
                            dependencyFacade.SetValue(cOffset + 2994, 15, 10);
                            // Subindices 235..242 carry the variant-3000 block, in the same way
                            // 200..213 do for variant 1000.
                            dependencyFacade.SetValue(cOffset + 2995, 17, 4253504853u);
                            dependencyFacade.SetValue(cOffset + 2995, 21, 1004885);
                            dependencyFacade.SetValue(cOffset + 2995, 109, 2075296);
                            dependencyFacade.SetValue(cOffset + 2995, 110, 0);
                            dependencyFacade.SetValue(cOffset + 2995, 112, 4294923524u);
                            dependencyFacade.SetValue(cOffset + 2995, 114, 4294137173u);
                            dependencyFacade.SetValue(cOffset + 2995, 115, 4294923605u);
                            dependencyFacade.SetValue(cOffset + 2995, 235, 4294923733u);
                            dependencyFacade.SetValue(cOffset + 2995, 236, 16768853);
                            dependencyFacade.SetValue(cOffset + 2995, 237, 24405);
                            dependencyFacade.SetValue(cOffset + 2995, 238, 4290794837u);
                            dependencyFacade.SetValue(cOffset + 2995, 239, 4294901781u);
                            dependencyFacade.SetValue(cOffset + 2995, 240, 4294901760u);
                            dependencyFacade.SetValue(cOffset + 2995, 241, 4294901760u);
                            dependencyFacade.SetValue(cOffset + 2995, 242, 4294901760u);
                            // 3000 + 10.
                            dependencyFacade.SetValue(cOffset + 8, 0, 3010);
                        }
                    }
                    // Preset 12 reuses most of preset 10. The differences are named at the lines
                    // that change.
                    if (newValue == 12d)
                    {
                        // Identical to preset 10 for variant 1000 except 701/3 replacing 701/4,
                        // 2995/200 and 201, and the identifier.
                        if (deviceType == 1000d)
                        {
                            for (int i = 1; i < 61; i++) { dependencyFacade.SetValue(cOffset + 458, i, 0d); }
                            dependencyFacade.SetValue(cOffset + 458, 1, 100d);
                            dependencyFacade.SetValue(cOffset + 458, 2, 101d);
                            dependencyFacade.SetValue(cOffset + 458, 3, 102d);
                            dependencyFacade.SetValue(cOffset + 458, 4, 103d);
                            dependencyFacade.SetValue(cOffset + 458, 5, 105d);
                            dependencyFacade.SetValue(cOffset + 458, 6, 104d);
                            dependencyFacade.SetValue(cOffset + 458, 7, 106d);
                            dependencyFacade.SetValue(cOffset + 458, 8, 17d);
                            dependencyFacade.SetValue(cOffset + 458, 9, 15d);
                            dependencyFacade.SetValue(cOffset + 458, 10, 150d);
                            dependencyFacade.SetValue(cOffset + 621, 2, 1000d);
                            dependencyFacade.SetValue(cOffset + 621, 110, 1015d);
                            dependencyFacade.SetValue(cOffset + 700, 1, 20005d);
                            dependencyFacade.SetValue(cOffset + 700, 2, 20005d);
                            dependencyFacade.SetValue(cOffset + 700, 7, 16000d);
                            dependencyFacade.SetValue(cOffset + 700, 3, 20012d);
                            dependencyFacade.SetValue(cOffset + 700, 4, 20013d);
                            // Preset 10 writes 16002 at 701/4. Here it goes to 3, and 701/4 stays
                            // zero from the clear above.
                            dependencyFacade.SetValue(cOffset + 701, 3, 16002d);
                            dependencyFacade.SetValue(cOffset + 701, 8, 16003d);
                            dependencyFacade.SetValue(cOffset + 701, 9, 16000d);
                            dependencyFacade.SetValue(cOffset + 701, 10, 16001d);
                            dependencyFacade.SetValue(cOffset + 701, 2, 16008d);
                            dependencyFacade.SetValue(cOffset + 701, 34, 20000d);
                            dependencyFacade.SetValue(cOffset + 2994, 150, 81);
                            dependencyFacade.SetValue(cOffset + 2994, 103, 3145737);
                            dependencyFacade.SetValue(cOffset + 2994, 104, 152);
                            dependencyFacade.SetValue(cOffset + 2994, 105, 2490378);
                            dependencyFacade.SetValue(cOffset + 2994, 106, 1835160);
                            dependencyFacade.SetValue(cOffset + 2994, 17, 1310730);
                            dependencyFacade.SetValue(cOffset + 2994, 15, 10);
                            dependencyFacade.SetValue(cOffset + 2995, 17, 4253504853u);
                            dependencyFacade.SetValue(cOffset + 2995, 21, 1004885);
                            dependencyFacade.SetValue(cOffset + 2995, 109, 2075296);
                            dependencyFacade.SetValue(cOffset + 2995, 110, 0);
                            dependencyFacade.SetValue(cOffset + 2995, 112, 4294923277u);
                            dependencyFacade.SetValue(cOffset + 2995, 114, 4294137173u);
                            dependencyFacade.SetValue(cOffset + 2995, 115, 4294923521u);
                            // 4244594645 here against 4244594133 in preset 10. 2995/201 also
                            // changes, from 522197 to 2095061.
                            dependencyFacade.SetValue(cOffset + 2995, 200, 4244594645u);
                            dependencyFacade.SetValue(cOffset + 2995, 201, 2095061);
                            dependencyFacade.SetValue(cOffset + 2995, 202, 524368);
                            dependencyFacade.SetValue(cOffset + 2995, 203, 4294705152u);
                            dependencyFacade.SetValue(cOffset + 2995, 204, 4294901760u);
                            dependencyFacade.SetValue(cOffset + 2995, 205, 4294901760u);
                            dependencyFacade.SetValue(cOffset + 2995, 211, 4294903111u);
                            dependencyFacade.SetValue(cOffset + 2995, 212, 4294901760u);
                            dependencyFacade.SetValue(cOffset + 2995, 213, 4294923600u);
                            // 1000 + 12.
                            dependencyFacade.SetValue(cOffset + 8, 0, 1012);
                        }
                        // Same 458 list, 621, 622 and 710 entries as preset 10 for variant 2000.
                        // 711 and several 2995 entries differ.
                        if (deviceType == 2000d)
                        {
                            for (int i = 1; i < 61; i++) { dependencyFacade.SetValue(cOffset + 458, i, 0d); }
                            dependencyFacade.SetValue(cOffset + 458, 1, 101d);
                            dependencyFacade.SetValue(cOffset + 458, 2, 100d);
                            dependencyFacade.SetValue(cOffset + 458, 3, 102d);
                            dependencyFacade.SetValue(cOffset + 458, 4, 15d);
                            dependencyFacade.SetValue(cOffset + 458, 5, 17d);
                            dependencyFacade.SetValue(cOffset + 458, 6, 105d);
                            dependencyFacade.SetValue(cOffset + 458, 7, 103d);
                            dependencyFacade.SetValue(cOffset + 458, 8, 20d);
                            dependencyFacade.SetValue(cOffset + 458, 9, 104d);
                            dependencyFacade.SetValue(cOffset + 458, 10, 106d);
                            dependencyFacade.SetValue(cOffset + 458, 11, 74d);
                            dependencyFacade.SetValue(cOffset + 458, 12, 153d);
                            dependencyFacade.SetValue(cOffset + 621, 2, 1101d);
                            dependencyFacade.SetValue(cOffset + 621, 99, 1118d);
                            dependencyFacade.SetValue(cOffset + 621, 110, 1108d);
                            dependencyFacade.SetValue(cOffset + 622, 1, 0d);
                            dependencyFacade.SetValue(cOffset + 710, 1, 20005d);
                            dependencyFacade.SetValue(cOffset + 710, 2, 20005d);
                            dependencyFacade.SetValue(cOffset + 710, 3, 20012d);
                            dependencyFacade.SetValue(cOffset + 710, 4, 20013d);
                            dependencyFacade.SetValue(cOffset + 710, 5, 16000d);
                            dependencyFacade.SetValue(cOffset + 710, 9, 20026d);
                            dependencyFacade.SetValue(cOffset + 710, 10, 20027d);
                            dependencyFacade.SetValue(cOffset + 710, 11, 20028d);
                            dependencyFacade.SetValue(cOffset + 710, 27, 20000d);
                            dependencyFacade.SetValue(cOffset + 710, 28, 20000d);
                            // 711 lacks the 12/13 pair that preset 10 sets. Subindex 47 is written
                            // explicitly as 0.
                            dependencyFacade.SetValue(cOffset + 711, 2, 16008d);
                            dependencyFacade.SetValue(cOffset + 711, 11, 20000d);
                            dependencyFacade.SetValue(cOffset + 711, 26, 16005d);
                            dependencyFacade.SetValue(cOffset + 711, 45, 16004d);
                            dependencyFacade.SetValue(cOffset + 711, 46, 16003d);
                            dependencyFacade.SetValue(cOffset + 711, 47, 0d);
                            dependencyFacade.SetValue(cOffset + 712, 1, 0d);
                            dependencyFacade.SetValue(cOffset + 2994, 15, 10d);
                            dependencyFacade.SetValue(cOffset + 2994, 17, 1048586d);
                            dependencyFacade.SetValue(cOffset + 2994, 105, 2228234d);
                            dependencyFacade.SetValue(cOffset + 2994, 103, 2883594d);
                            dependencyFacade.SetValue(cOffset + 2994, 20, 5373962d);
                            dependencyFacade.SetValue(cOffset + 2994, 104, 393406d);
                            dependencyFacade.SetValue(cOffset + 2994, 106, 1179838d);
                            dependencyFacade.SetValue(cOffset + 2994, 74, 4194494d);
                            dependencyFacade.SetValue(cOffset + 2994, 153, 101d);
                            dependencyFacade.SetValue(cOffset + 2995, 17, 67786069d);
                            dependencyFacade.SetValue(cOffset + 2995, 21, 808277d);
                            dependencyFacade.SetValue(cOffset + 2995, 27, 480597d);
                            dependencyFacade.SetValue(cOffset + 2995, 28, 21845d);
                            // 2995/109 differs across 2000 presets: 941206176 in 10 and 16,
                            // 940681888 here, 941075104 in 14, 2075296 in 20 and 21, and 941599392
                            // in 30 to 50.
                            dependencyFacade.SetValue(cOffset + 2995, 109, 940681888d);
                            dependencyFacade.SetValue(cOffset + 2995, 110, 0d);
                            dependencyFacade.SetValue(cOffset + 2995, 112, 4294924285d);
                            dependencyFacade.SetValue(cOffset + 2995, 114, 4294071637d);
                            dependencyFacade.SetValue(cOffset + 2995, 115, 4294923647d);
                            dependencyFacade.SetValue(cOffset + 2995, 214, 4294967253d);
                            dependencyFacade.SetValue(cOffset + 2995, 215, 4294923605d);
                            dependencyFacade.SetValue(cOffset + 2995, 216, 480757d);
                            dependencyFacade.SetValue(cOffset + 2995, 217, 21845d);
                            dependencyFacade.SetValue(cOffset + 2995, 218, 4294505845d);
                            dependencyFacade.SetValue(cOffset + 2995, 219, 4294901761d);
                            dependencyFacade.SetValue(cOffset + 2995, 220, 4294901760d);
                            dependencyFacade.SetValue(cOffset + 2995, 221, 4294925312d);
                            dependencyFacade.SetValue(cOffset + 2995, 222, 4294909909d);
                            dependencyFacade.SetValue(cOffset + 2995, 223, 4294901760d);
                            dependencyFacade.SetValue(cOffset + 2995, 233, 4294918319d);
                            // 2000 + 12.
                            dependencyFacade.SetValue(cOffset + 8, 0, 2012);
                        }
                        // Matches preset 10 for variant 3000 except 761 and 2995/235..237.
                        if (deviceType == 3000d)
                        {
                            for (int i = 1; i < 61; i++) { dependencyFacade.SetValue(cOffset + 458, i, 0d); }
                            dependencyFacade.SetValue(cOffset + 458, 1, 100d);
                            dependencyFacade.SetValue(cOffset + 458, 2, 101d);
                            dependencyFacade.SetValue(cOffset + 458, 3, 102d);
                            dependencyFacade.SetValue(cOffset + 458, 4, 103d);
                            dependencyFacade.SetValue(cOffset + 458, 5, 105d);
                            dependencyFacade.SetValue(cOffset + 458, 6, 104d);
                            dependencyFacade.SetValue(cOffset + 458, 7, 17d);
                            dependencyFacade.SetValue(cOffset + 458, 8, 15d);
                            dependencyFacade.SetValue(cOffset + 458, 9, 156d);
                            dependencyFacade.SetValue(cOffset + 621, 110, 1212d);
                            dependencyFacade.SetValue(cOffset + 760, 1, 20005d);
                            dependencyFacade.SetValue(cOffset + 760, 2, 20005d);
                            dependencyFacade.SetValue(cOffset + 760, 6, 20012d);
                            dependencyFacade.SetValue(cOffset + 760, 7, 20013d);
                            dependencyFacade.SetValue(cOffset + 760, 8, 16000d);
                            // 16008 moves to 761/2, and 16002/16003 appear twice, at 7/8 and at
                            // 9/10. 20000 goes to both 12 and 13.
                            dependencyFacade.SetValue(cOffset + 761, 2, 16008d);
                            dependencyFacade.SetValue(cOffset + 761, 7, 16002d);
                            dependencyFacade.SetValue(cOffset + 761, 8, 16003d);
                            dependencyFacade.SetValue(cOffset + 761, 9, 16002d);
                            dependencyFacade.SetValue(cOffset + 761, 10, 16003d);
                            dependencyFacade.SetValue(cOffset + 761, 12, 20000d);
                            dependencyFacade.SetValue(cOffset + 761, 13, 20000d);
                            dependencyFacade.SetValue(cOffset + 761, 15, 16000d);
                            dependencyFacade.SetValue(cOffset + 761, 17, 16001d);
                            dependencyFacade.SetValue(cOffset + 2994, 156, 100);
                            dependencyFacade.SetValue(cOffset + 2994, 103, 3145737);
                            dependencyFacade.SetValue(cOffset + 2994, 104, 165);
                            dependencyFacade.SetValue(cOffset + 2994, 105, 2490378);
                            dependencyFacade.SetValue(cOffset + 2994, 17, 1310730);
                            dependencyFacade.SetValue(cOffset + 2994, 15, 10);
                            dependencyFacade.SetValue(cOffset + 2995, 17, 4253504853u);
                            dependencyFacade.SetValue(cOffset + 2995, 21, 1004885);
                            dependencyFacade.SetValue(cOffset + 2995, 109, 2075296);
                            dependencyFacade.SetValue(cOffset + 2995, 110, 0);
                            dependencyFacade.SetValue(cOffset + 2995, 112, 4294923524u);
                            dependencyFacade.SetValue(cOffset + 2995, 114, 4294137173u);
                            dependencyFacade.SetValue(cOffset + 2995, 115, 4294923605u);
                            // 4294923765 here, against 4294923733 in presets 10, 14 and 16.
                            dependencyFacade.SetValue(cOffset + 2995, 235, 4294923765u);
                            dependencyFacade.SetValue(cOffset + 2995, 236, 16777045);
                            dependencyFacade.SetValue(cOffset + 2995, 237, 57213);
                            dependencyFacade.SetValue(cOffset + 2995, 238, 4290794845u);
                            dependencyFacade.SetValue(cOffset + 2995, 239, 4294901781u);
                            dependencyFacade.SetValue(cOffset + 2995, 240, 4294901760u);
                            dependencyFacade.SetValue(cOffset + 2995, 241, 4294901760u);
                            dependencyFacade.SetValue(cOffset + 2995, 242, 4294901760u);
                            // 3000 + 12.
                            dependencyFacade.SetValue(cOffset + 8, 0, 3012);
                        }
                    }
                    // Preset 14 keeps preset 10's 700 entries for variant 1000 and its 710 entries
                    // for variant 2000.
                    if (newValue == 14d)
                    {
                        // 2994/150 and 104 change to 91 and 162 here, and 701 is laid out anew.
                        if (deviceType == 1000d)
                        {
                            for (int i = 1; i < 61; i++) { dependencyFacade.SetValue(cOffset + 458, i, 0d); }
                            dependencyFacade.SetValue(cOffset + 458, 1, 100d);
                            dependencyFacade.SetValue(cOffset + 458, 2, 101d);
                            dependencyFacade.SetValue(cOffset + 458, 3, 102d);
                            dependencyFacade.SetValue(cOffset + 458, 4, 103d);
                            dependencyFacade.SetValue(cOffset + 458, 5, 105d);
                            dependencyFacade.SetValue(cOffset + 458, 6, 104d);
                            dependencyFacade.SetValue(cOffset + 458, 7, 106d);
                            dependencyFacade.SetValue(cOffset + 458, 8, 17d);
                            dependencyFacade.SetValue(cOffset + 458, 9, 15d);
                            dependencyFacade.SetValue(cOffset + 458, 10, 150d);
                            dependencyFacade.SetValue(cOffset + 621, 2, 1000d);
                            dependencyFacade.SetValue(cOffset + 621, 110, 1015d);
                            dependencyFacade.SetValue(cOffset + 700, 1, 20005d);
                            dependencyFacade.SetValue(cOffset + 700, 2, 20005d);
                            dependencyFacade.SetValue(cOffset + 700, 7, 16000d);
                            dependencyFacade.SetValue(cOffset + 700, 3, 20012d);
                            dependencyFacade.SetValue(cOffset + 700, 4, 20013d);
                            // 701 uses 18/19 for 16002/16003 in this preset, and 8 and 4 for
                            // 16000/16001. Both 31 and 34 get 20000.
                            dependencyFacade.SetValue(cOffset + 701, 18, 16002d);
                            dependencyFacade.SetValue(cOffset + 701, 19, 16003d);
                            dependencyFacade.SetValue(cOffset + 701, 8, 16000d);
                            dependencyFacade.SetValue(cOffset + 701, 4, 16001d);
                            dependencyFacade.SetValue(cOffset + 701, 2, 16008d);
                            dependencyFacade.SetValue(cOffset + 701, 31, 20000d);
                            dependencyFacade.SetValue(cOffset + 701, 34, 20000d);
                            // 91 at 2994/150 is shared with presets 16 and 20. Presets 10 and 12
                            // use 81.
                            dependencyFacade.SetValue(cOffset + 2994, 150, 91);
                            dependencyFacade.SetValue(cOffset + 2994, 103, 3145737);
                            dependencyFacade.SetValue(cOffset + 2994, 104, 162);
                            dependencyFacade.SetValue(cOffset + 2994, 105, 2490378);
                            dependencyFacade.SetValue(cOffset + 2994, 106, 1835160);
                            dependencyFacade.SetValue(cOffset + 2994, 17, 1310730);
                            dependencyFacade.SetValue(cOffset + 2994, 15, 10);
                            dependencyFacade.SetValue(cOffset + 2995, 17, 4253504853u);
                            dependencyFacade.SetValue(cOffset + 2995, 21, 1004885);
                            dependencyFacade.SetValue(cOffset + 2995, 109, 2075296);
                            dependencyFacade.SetValue(cOffset + 2995, 110, 0);
                            dependencyFacade.SetValue(cOffset + 2995, 112, 4294923277u);
                            dependencyFacade.SetValue(cOffset + 2995, 114, 4294137173u);
                            dependencyFacade.SetValue(cOffset + 2995, 115, 4294923521u);
                            // 2995/200..201 equal preset 12's values. 202, 203 and 205 are
                            // specific to this preset and preset 20.
                            dependencyFacade.SetValue(cOffset + 2995, 200, 4244594645u);
                            dependencyFacade.SetValue(cOffset + 2995, 201, 2095061);
                            dependencyFacade.SetValue(cOffset + 2995, 202, 536656);
                            dependencyFacade.SetValue(cOffset + 2995, 203, 4294705219u);
                            dependencyFacade.SetValue(cOffset + 2995, 204, 4294901760u);
                            dependencyFacade.SetValue(cOffset + 2995, 205, 4294914048u);
                            dependencyFacade.SetValue(cOffset + 2995, 211, 4294903111u);
                            dependencyFacade.SetValue(cOffset + 2995, 212, 4294901760u);
                            dependencyFacade.SetValue(cOffset + 2995, 213, 4294923600u);
                            // 1000 + 14.
                            dependencyFacade.SetValue(cOffset + 8, 0, 1014);
                        }
                        // Same as preset 12 for variant 2000 except 711/12..13 and 2995/109, 216
                        // and 222.
                        if (deviceType == 2000d)
                        {
                            for (int i = 1; i < 61; i++) { dependencyFacade.SetValue(cOffset + 458, i, 0d); }
                            dependencyFacade.SetValue(cOffset + 458, 1, 101d);
                            dependencyFacade.SetValue(cOffset + 458, 2, 100d);
                            dependencyFacade.SetValue(cOffset + 458, 3, 102d);
                            dependencyFacade.SetValue(cOffset + 458, 4, 15d);
                            dependencyFacade.SetValue(cOffset + 458, 5, 17d);
                            dependencyFacade.SetValue(cOffset + 458, 6, 105d);
                            dependencyFacade.SetValue(cOffset + 458, 7, 103d);
                            dependencyFacade.SetValue(cOffset + 458, 8, 20d);
                            dependencyFacade.SetValue(cOffset + 458, 9, 104d);
                            dependencyFacade.SetValue(cOffset + 458, 10, 106d);
                            dependencyFacade.SetValue(cOffset + 458, 11, 74d);
                            dependencyFacade.SetValue(cOffset + 458, 12, 153d);
                            dependencyFacade.SetValue(cOffset + 621, 2, 1101d);
                            dependencyFacade.SetValue(cOffset + 621, 99, 1118d);
                            dependencyFacade.SetValue(cOffset + 621, 110, 1108d);
                            dependencyFacade.SetValue(cOffset + 622, 1, 0d);
                            dependencyFacade.SetValue(cOffset + 710, 1, 20005d);
                            dependencyFacade.SetValue(cOffset + 710, 2, 20005d);
                            dependencyFacade.SetValue(cOffset + 710, 3, 20012d);
                            dependencyFacade.SetValue(cOffset + 710, 4, 20013d);
                            dependencyFacade.SetValue(cOffset + 710, 5, 16000d);
                            dependencyFacade.SetValue(cOffset + 710, 9, 20026d);
                            dependencyFacade.SetValue(cOffset + 710, 10, 20027d);
                            dependencyFacade.SetValue(cOffset + 710, 11, 20028d);
                            dependencyFacade.SetValue(cOffset + 710, 27, 20000d);
                            dependencyFacade.SetValue(cOffset + 710, 28, 20000d);
                            dependencyFacade.SetValue(cOffset + 711, 2, 16008d);
                            dependencyFacade.SetValue(cOffset + 711, 11, 20000d);
                            // This preset adds 16000/16001 at 711/12..13, which preset 12 leaves
                            // zero.
                            dependencyFacade.SetValue(cOffset + 711, 12, 16000d);
                            dependencyFacade.SetValue(cOffset + 711, 13, 16001d);
                            dependencyFacade.SetValue(cOffset + 711, 26, 16005d);
                            dependencyFacade.SetValue(cOffset + 711, 45, 16004d);
                            dependencyFacade.SetValue(cOffset + 711, 46, 16003d);
                            dependencyFacade.SetValue(cOffset + 711, 47, 0d);
                            dependencyFacade.SetValue(cOffset + 712, 1, 0d);
                            dependencyFacade.SetValue(cOffset + 2994, 15, 10d);
                            dependencyFacade.SetValue(cOffset + 2994, 17, 1048586d);
                            dependencyFacade.SetValue(cOffset + 2994, 105, 2228234d);
                            dependencyFacade.SetValue(cOffset + 2994, 103, 2883594d);
                            dependencyFacade.SetValue(cOffset + 2994, 20, 5373962d);
                            dependencyFacade.SetValue(cOffset + 2994, 104, 393406d);
                            dependencyFacade.SetValue(cOffset + 2994, 106, 1179838d);
                            dependencyFacade.SetValue(cOffset + 2994, 74, 4194494d);
                            dependencyFacade.SetValue(cOffset + 2994, 153, 101d);
                            dependencyFacade.SetValue(cOffset + 2995, 17, 67786069d);
                            dependencyFacade.SetValue(cOffset + 2995, 21, 808277d);
                            dependencyFacade.SetValue(cOffset + 2995, 27, 480597d);
                            dependencyFacade.SetValue(cOffset + 2995, 28, 21845d);
                            dependencyFacade.SetValue(cOffset + 2995, 109, 941075104d);
                            dependencyFacade.SetValue(cOffset + 2995, 110, 0d);
                            dependencyFacade.SetValue(cOffset + 2995, 112, 4294924285d);
                            dependencyFacade.SetValue(cOffset + 2995, 114, 4294071637d);
                            dependencyFacade.SetValue(cOffset + 2995, 115, 4294923647d);
                            dependencyFacade.SetValue(cOffset + 2995, 214, 4294967253d);
                            dependencyFacade.SetValue(cOffset + 2995, 215, 4294923605d);
                            dependencyFacade.SetValue(cOffset + 2995, 216, 483317d);
                            dependencyFacade.SetValue(cOffset + 2995, 217, 21845d);
                            dependencyFacade.SetValue(cOffset + 2995, 218, 4294505845d);
                            dependencyFacade.SetValue(cOffset + 2995, 219, 4294901761d);
                            dependencyFacade.SetValue(cOffset + 2995, 220, 4294901760d);
                            dependencyFacade.SetValue(cOffset + 2995, 221, 4294925312d);
                            dependencyFacade.SetValue(cOffset + 2995, 222, 4294909909d);
                            dependencyFacade.SetValue(cOffset + 2995, 223, 4294901760d);
                            dependencyFacade.SetValue(cOffset + 2995, 233, 4294918319d);
                            // 2000 + 14.
                            dependencyFacade.SetValue(cOffset + 8, 0, 2014);
                        }
                        // Starts like preset 12 for variant 3000, then adds 761/14..17 and changes
                        // 2995/109.
                        if (deviceType == 3000d)
                        {
                            for (int i = 1; i < 61; i++) { dependencyFacade.SetValue(cOffset + 458, i, 0d); }
                            dependencyFacade.SetValue(cOffset + 458, 1, 100d);
                            dependencyFacade.SetValue(cOffset + 458, 2, 101d);
                            dependencyFacade.SetValue(cOffset + 458, 3, 102d);
                            dependencyFacade.SetValue(cOffset + 458, 4, 103d);
                            dependencyFacade.SetValue(cOffset + 458, 5, 105d);
                            dependencyFacade.SetValue(cOffset + 458, 6, 104d);
                            dependencyFacade.SetValue(cOffset + 458, 7, 17d);
                            dependencyFacade.SetValue(cOffset + 458, 8, 15d);
                            dependencyFacade.SetValue(cOffset + 458, 9, 156d);
                            dependencyFacade.SetValue(cOffset + 621, 110, 1212d);
                            dependencyFacade.SetValue(cOffset + 760, 1, 20005d);
                            dependencyFacade.SetValue(cOffset + 760, 2, 20005d);
                            dependencyFacade.SetValue(cOffset + 760, 6, 20012d);
                            dependencyFacade.SetValue(cOffset + 760, 7, 20013d);
                            dependencyFacade.SetValue(cOffset + 760, 8, 16000d);
                            dependencyFacade.SetValue(cOffset + 761, 2, 16008d);
                            dependencyFacade.SetValue(cOffset + 761, 7, 16002d);
                            dependencyFacade.SetValue(cOffset + 761, 8, 16003d);
                            dependencyFacade.SetValue(cOffset + 761, 9, 16002d);
                            dependencyFacade.SetValue(cOffset + 761, 10, 16003d);
                            dependencyFacade.SetValue(cOffset + 761, 12, 20000d);
                            dependencyFacade.SetValue(cOffset + 761, 13, 20000d);
                            // Subindices 14..17 carry 16001, 16000, 16005 and 16004, an order the
                            // 30 to 50 presets for variant 3000 also use at 14..19.
                            dependencyFacade.SetValue(cOffset + 761, 14, 16001d);
                            dependencyFacade.SetValue(cOffset + 761, 15, 16000d);
                            dependencyFacade.SetValue(cOffset + 761, 16, 16005d);
                            dependencyFacade.SetValue(cOffset + 761, 17, 16004d);
                            dependencyFacade.SetValue(cOffset + 2994, 156, 100);
                            dependencyFacade.SetValue(cOffset + 2994, 103, 3145737);
                            dependencyFacade.SetValue(cOffset + 2994, 104, 165);
                            dependencyFacade.SetValue(cOffset + 2994, 105, 2490378);
                            dependencyFacade.SetValue(cOffset + 2994, 17, 1310730);
                            dependencyFacade.SetValue(cOffset + 2994, 15, 10);
                            dependencyFacade.SetValue(cOffset + 2995, 17, 4253504853u);
                            dependencyFacade.SetValue(cOffset + 2995, 21, 1004885);
                            // 404728480 here and in presets 30, 40 and 50 for variant 3000. The
                            // other 3000 presets write 2075296.
                            dependencyFacade.SetValue(cOffset + 2995, 109, 404728480);
                            dependencyFacade.SetValue(cOffset + 2995, 110, 0);
                            dependencyFacade.SetValue(cOffset + 2995, 112, 4294923524u);
                            dependencyFacade.SetValue(cOffset + 2995, 114, 4294137173u);
                            dependencyFacade.SetValue(cOffset + 2995, 115, 4294923605u);
                            dependencyFacade.SetValue(cOffset + 2995, 235, 4294923733u);
                            dependencyFacade.SetValue(cOffset + 2995, 236, 16777205);
                            dependencyFacade.SetValue(cOffset + 2995, 237, 65405);
                            dependencyFacade.SetValue(cOffset + 2995, 238, 4290794847u);
                            dependencyFacade.SetValue(cOffset + 2995, 239, 4294901781u);
                            dependencyFacade.SetValue(cOffset + 2995, 240, 4294901760u);
                            dependencyFacade.SetValue(cOffset + 2995, 241, 4294901760u);
                            dependencyFacade.SetValue(cOffset + 2995, 242, 4294901760u);
                            // 3000 + 14.
                            dependencyFacade.SetValue(cOffset + 8, 0, 3014);
                        }
                    }
                    // Preset 16 changes only 701 for variant 1000, 711 for variant 2000 and 761
                    // for variant 3000, plus a few 2994/2995 values.
                    if (newValue == 16d)
                    {
                        // 701 shrinks to five entries here, with 16002/16003 at 34/35 and no 20000
                        // entry.
                        if (deviceType == 1000d)
                        {
                            for (int i = 1; i < 61; i++) { dependencyFacade.SetValue(cOffset + 458, i, 0d); }
                            dependencyFacade.SetValue(cOffset + 458, 1, 100d);
                            dependencyFacade.SetValue(cOffset + 458, 2, 101d);
                            dependencyFacade.SetValue(cOffset + 458, 3, 102d);
                            dependencyFacade.SetValue(cOffset + 458, 4, 103d);
                            dependencyFacade.SetValue(cOffset + 458, 5, 105d);
                            dependencyFacade.SetValue(cOffset + 458, 6, 104d);
                            dependencyFacade.SetValue(cOffset + 458, 7, 106d);
                            dependencyFacade.SetValue(cOffset + 458, 8, 17d);
                            dependencyFacade.SetValue(cOffset + 458, 9, 15d);
                            dependencyFacade.SetValue(cOffset + 458, 10, 150d);
                            dependencyFacade.SetValue(cOffset + 621, 2, 1000d);
                            dependencyFacade.SetValue(cOffset + 621, 110, 1015d);
                            dependencyFacade.SetValue(cOffset + 700, 1, 20005d);
                            dependencyFacade.SetValue(cOffset + 700, 2, 20005d);
                            dependencyFacade.SetValue(cOffset + 700, 7, 16000d);
                            dependencyFacade.SetValue(cOffset + 700, 3, 20012d);
                            dependencyFacade.SetValue(cOffset + 700, 4, 20013d);
                            // 701/34 gets 16002 here, where the other 1000 presets before 30 put
                            // 20000 there.
                            dependencyFacade.SetValue(cOffset + 701, 2, 16008d);
                            dependencyFacade.SetValue(cOffset + 701, 9, 16000d);
                            dependencyFacade.SetValue(cOffset + 701, 10, 16001d);
                            dependencyFacade.SetValue(cOffset + 701, 34, 16002d);
                            dependencyFacade.SetValue(cOffset + 701, 35, 16003d);
                            dependencyFacade.SetValue(cOffset + 2994, 150, 91);
                            dependencyFacade.SetValue(cOffset + 2994, 103, 3145737);
                            dependencyFacade.SetValue(cOffset + 2994, 104, 162);
                            dependencyFacade.SetValue(cOffset + 2994, 105, 2490378);
                            // 1835170 here against 1835160 in presets 10 to 14.
                            dependencyFacade.SetValue(cOffset + 2994, 106, 1835170);
                            dependencyFacade.SetValue(cOffset + 2994, 17, 1310730);
                            dependencyFacade.SetValue(cOffset + 2994, 15, 10);
                            dependencyFacade.SetValue(cOffset + 2995, 17, 4253504853u);
                            dependencyFacade.SetValue(cOffset + 2995, 21, 1004885);
                            dependencyFacade.SetValue(cOffset + 2995, 109, 2075296);
                            dependencyFacade.SetValue(cOffset + 2995, 110, 0);
                            dependencyFacade.SetValue(cOffset + 2995, 112, 4294923277u);
                            dependencyFacade.SetValue(cOffset + 2995, 114, 4294137173u);
                            dependencyFacade.SetValue(cOffset + 2995, 115, 4294923521u);
                            dependencyFacade.SetValue(cOffset + 2995, 200, 4244594133u);
                            dependencyFacade.SetValue(cOffset + 2995, 201, 2095061);
                            dependencyFacade.SetValue(cOffset + 2995, 202, 524368);
                            dependencyFacade.SetValue(cOffset + 2995, 203, 4294705216u);
                            dependencyFacade.SetValue(cOffset + 2995, 204, 4294901760u);
                            dependencyFacade.SetValue(cOffset + 2995, 205, 4294901760u);
                            dependencyFacade.SetValue(cOffset + 2995, 211, 4294903119u);
                            dependencyFacade.SetValue(cOffset + 2995, 212, 4294901760u);
                            dependencyFacade.SetValue(cOffset + 2995, 213, 4294923600u);
                            // 1000 + 16.
                            dependencyFacade.SetValue(cOffset + 8, 0, 1016);
                        }
                        // 711/3 gets 16003. 711/15 and 16 are written as 0, and 711/45..46 revert
                        // to preset 10's pair.
                        if (deviceType == 2000d)
                        {
                            for (int i = 1; i < 61; i++) { dependencyFacade.SetValue(cOffset + 458, i, 0d); }
                            dependencyFacade.SetValue(cOffset + 458, 1, 101d);
                            dependencyFacade.SetValue(cOffset + 458, 2, 100d);
                            dependencyFacade.SetValue(cOffset + 458, 3, 102d);
                            dependencyFacade.SetValue(cOffset + 458, 4, 15d);
                            dependencyFacade.SetValue(cOffset + 458, 5, 17d);
                            dependencyFacade.SetValue(cOffset + 458, 6, 105d);
                            dependencyFacade.SetValue(cOffset + 458, 7, 103d);
                            dependencyFacade.SetValue(cOffset + 458, 8, 20d);
                            dependencyFacade.SetValue(cOffset + 458, 9, 104d);
                            dependencyFacade.SetValue(cOffset + 458, 10, 106d);
                            dependencyFacade.SetValue(cOffset + 458, 11, 74d);
                            dependencyFacade.SetValue(cOffset + 458, 12, 153d);
                            dependencyFacade.SetValue(cOffset + 621, 2, 1101d);
                            dependencyFacade.SetValue(cOffset + 621, 99, 1118d);
                            dependencyFacade.SetValue(cOffset + 621, 110, 1108d);
                            dependencyFacade.SetValue(cOffset + 622, 1, 0d);
                            dependencyFacade.SetValue(cOffset + 710, 1, 20005d);
                            dependencyFacade.SetValue(cOffset + 710, 2, 20005d);
                            dependencyFacade.SetValue(cOffset + 710, 3, 20012d);
                            dependencyFacade.SetValue(cOffset + 710, 4, 20013d);
                            dependencyFacade.SetValue(cOffset + 710, 5, 16000d);
                            dependencyFacade.SetValue(cOffset + 710, 9, 20026d);
                            dependencyFacade.SetValue(cOffset + 710, 10, 20027d);
                            dependencyFacade.SetValue(cOffset + 710, 11, 20028d);
                            dependencyFacade.SetValue(cOffset + 710, 27, 20000d);
                            dependencyFacade.SetValue(cOffset + 710, 28, 20000d);
                            dependencyFacade.SetValue(cOffset + 711, 2, 16008d);
                            dependencyFacade.SetValue(cOffset + 711, 3, 16003d);
                            dependencyFacade.SetValue(cOffset + 711, 11, 20000d);
                            dependencyFacade.SetValue(cOffset + 711, 15, 0d);
                            dependencyFacade.SetValue(cOffset + 711, 16, 0d);
                            dependencyFacade.SetValue(cOffset + 711, 26, 16005d);
                            dependencyFacade.SetValue(cOffset + 711, 45, 20000d);
                            dependencyFacade.SetValue(cOffset + 711, 46, 16004d);
                            dependencyFacade.SetValue(cOffset + 712, 1, 0d);
                            dependencyFacade.SetValue(cOffset + 2994, 15, 10d);
                            dependencyFacade.SetValue(cOffset + 2994, 17, 1048586d);
                            dependencyFacade.SetValue(cOffset + 2994, 105, 2228234d);
                            dependencyFacade.SetValue(cOffset + 2994, 103, 2883594d);
                            dependencyFacade.SetValue(cOffset + 2994, 20, 5373962d);
                            dependencyFacade.SetValue(cOffset + 2994, 104, 393406d);
                            dependencyFacade.SetValue(cOffset + 2994, 106, 1179838d);
                            dependencyFacade.SetValue(cOffset + 2994, 74, 4194494d);
                            dependencyFacade.SetValue(cOffset + 2994, 153, 101d);
                            dependencyFacade.SetValue(cOffset + 2995, 17, 67786069d);
                            dependencyFacade.SetValue(cOffset + 2995, 21, 808277d);
                            dependencyFacade.SetValue(cOffset + 2995, 27, 480597d);
                            dependencyFacade.SetValue(cOffset + 2995, 28, 21845d);
                            dependencyFacade.SetValue(cOffset + 2995, 109, 941206176d);
                            dependencyFacade.SetValue(cOffset + 2995, 110, 0d);
                            dependencyFacade.SetValue(cOffset + 2995, 112, 4294924285d);
                            dependencyFacade.SetValue(cOffset + 2995, 114, 4294071637d);
                            dependencyFacade.SetValue(cOffset + 2995, 115, 4294923647d);
                            dependencyFacade.SetValue(cOffset + 2995, 214, 4294967253d);
                            dependencyFacade.SetValue(cOffset + 2995, 215, 4294923605d);
                            // 513525 and 21847 at 216/217 are specific to this preset.
                            dependencyFacade.SetValue(cOffset + 2995, 216, 513525d);
                            dependencyFacade.SetValue(cOffset + 2995, 217, 21847d);
                            dependencyFacade.SetValue(cOffset + 2995, 218, 4294505845d);
                            dependencyFacade.SetValue(cOffset + 2995, 219, 4294901761d);
                            dependencyFacade.SetValue(cOffset + 2995, 220, 4294901760d);
                            dependencyFacade.SetValue(cOffset + 2995, 221, 4294925312d);
                            dependencyFacade.SetValue(cOffset + 2995, 222, 4294909909d);
                            dependencyFacade.SetValue(cOffset + 2995, 223, 4294901760d);
                            dependencyFacade.SetValue(cOffset + 2995, 233, 4294918319d);
                            // 2000 + 16.
                            dependencyFacade.SetValue(cOffset + 8, 0, 2016);
                        }
                        // Like preset 10 for variant 3000 except 761/2 and 7 and 2995/115 and
                        // 236..238.
                        if (deviceType == 3000d)
                        {
                            for (int i = 1; i < 61; i++) { dependencyFacade.SetValue(cOffset + 458, i, 0d); }
                            dependencyFacade.SetValue(cOffset + 458, 1, 100d);
                            dependencyFacade.SetValue(cOffset + 458, 2, 101d);
                            dependencyFacade.SetValue(cOffset + 458, 3, 102d);
                            dependencyFacade.SetValue(cOffset + 458, 4, 103d);
                            dependencyFacade.SetValue(cOffset + 458, 5, 105d);
                            dependencyFacade.SetValue(cOffset + 458, 6, 104d);
                            dependencyFacade.SetValue(cOffset + 458, 7, 17d);
                            dependencyFacade.SetValue(cOffset + 458, 8, 15d);
                            dependencyFacade.SetValue(cOffset + 458, 9, 156d);
                            dependencyFacade.SetValue(cOffset + 621, 110, 1212d);
                            dependencyFacade.SetValue(cOffset + 760, 1, 20005d);
                            dependencyFacade.SetValue(cOffset + 760, 2, 20005d);
                            dependencyFacade.SetValue(cOffset + 760, 6, 20012d);
                            dependencyFacade.SetValue(cOffset + 760, 7, 20013d);
                            dependencyFacade.SetValue(cOffset + 760, 8, 16000d);
                            dependencyFacade.SetValue(cOffset + 761, 2, 16008d);
                            dependencyFacade.SetValue(cOffset + 761, 7, 16002d);
                            dependencyFacade.SetValue(cOffset + 761, 8, 16003d);
                            dependencyFacade.SetValue(cOffset + 761, 12, 16000d);
                            dependencyFacade.SetValue(cOffset + 761, 13, 16001d);
                            dependencyFacade.SetValue(cOffset + 2994, 156, 100);
                            dependencyFacade.SetValue(cOffset + 2994, 103, 3145737);
                            dependencyFacade.SetValue(cOffset + 2994, 104, 165);
                            dependencyFacade.SetValue(cOffset + 2994, 105, 2490378);
                            dependencyFacade.SetValue(cOffset + 2994, 17, 1310730);
                            dependencyFacade.SetValue(cOffset + 2994, 15, 10);
                            dependencyFacade.SetValue(cOffset + 2995, 17, 4253504853u);
                            dependencyFacade.SetValue(cOffset + 2995, 21, 1004885);
                            dependencyFacade.SetValue(cOffset + 2995, 109, 2075296);
                            dependencyFacade.SetValue(cOffset + 2995, 110, 0);
                            dependencyFacade.SetValue(cOffset + 2995, 112, 4294923524u);
                            dependencyFacade.SetValue(cOffset + 2995, 114, 4294137173u);
                            // 4294923601 here against 4294923605 in the other 3000 presets from 10
                            // to 14.
                            dependencyFacade.SetValue(cOffset + 2995, 115, 4294923601u);
                            dependencyFacade.SetValue(cOffset + 2995, 235, 4294923733u);
                            dependencyFacade.SetValue(cOffset + 2995, 236, 16777205);
                            dependencyFacade.SetValue(cOffset + 2995, 237, 65405);
                            dependencyFacade.SetValue(cOffset + 2995, 238, 4290794847u);
                            dependencyFacade.SetValue(cOffset + 2995, 239, 4294901781u);
                            dependencyFacade.SetValue(cOffset + 2995, 240, 4294901760u);
                            dependencyFacade.SetValue(cOffset + 2995, 241, 4294901760u);
                            dependencyFacade.SetValue(cOffset + 2995, 242, 4294901760u);
                            // 3000 + 16.
                            dependencyFacade.SetValue(cOffset + 8, 0, 3016);
                        }
                    }
                    // Preset 20 introduces 458 entries 70, 71, 72 and 111 and the first 620
                    // writes. Its 700/710/760 sources lie in 16120..16122.
                    if (newValue == 20d)
                    {
                        // The 458 list has twelve entries, with 111 at 4 and 70..72 at 7..9. 105
                        // and 17 from the earlier presets are absent.
                        if (deviceType == 1000d)
                        {
                            for (int i = 1; i < 61; i++) { dependencyFacade.SetValue(cOffset + 458, i, 0d); }
                            dependencyFacade.SetValue(cOffset + 458, 1, 100d);
                            dependencyFacade.SetValue(cOffset + 458, 2, 101d);
                            dependencyFacade.SetValue(cOffset + 458, 3, 102d);
                            // 111 appears in the variant-1000 and variant-3000 lists only in this
                            // preset, and in the variant-2000 list at position 13.
                            dependencyFacade.SetValue(cOffset + 458, 4, 111d);
                            dependencyFacade.SetValue(cOffset + 458, 5, 104d);
                            dependencyFacade.SetValue(cOffset + 458, 6, 106d);
                            dependencyFacade.SetValue(cOffset + 458, 7, 70d);
                            dependencyFacade.SetValue(cOffset + 458, 8, 71d);
                            dependencyFacade.SetValue(cOffset + 458, 9, 72d);
                            dependencyFacade.SetValue(cOffset + 458, 10, 103d);
                            dependencyFacade.SetValue(cOffset + 458, 11, 15d);
                            dependencyFacade.SetValue(cOffset + 458, 12, 150d);
                            // 620 is written only from preset 20 on. For variant 1000 the
                            // subindices are 14, 15 and 18 here and in preset 21.
                            dependencyFacade.SetValue(cOffset + 620, 14, 1003d);
                            dependencyFacade.SetValue(cOffset + 620, 15, 1016d);
                            dependencyFacade.SetValue(cOffset + 620, 18, 1000d);
                            dependencyFacade.SetValue(cOffset + 621, 110, 1015d);
                            dependencyFacade.SetValue(cOffset + 621, 21, 1000d);
                            dependencyFacade.SetValue(cOffset + 621, 2, 1000d);
                            dependencyFacade.SetValue(cOffset + 621, 22, 1001d);
                            dependencyFacade.SetValue(cOffset + 700, 1, 20005d);
                            dependencyFacade.SetValue(cOffset + 700, 2, 20005d);
                            // 700/3, 4 and 7 get 16120, 16121 and 16122 here. The earlier presets
                            // had 20012, 20013 and 16000 at 3, 4 and 7.
                            dependencyFacade.SetValue(cOffset + 700, 7, 16122d);
                            dependencyFacade.SetValue(cOffset + 700, 3, 16120d);
                            dependencyFacade.SetValue(cOffset + 700, 4, 16121d);
                            dependencyFacade.SetValue(cOffset + 701, 4, 16094d);
                            dependencyFacade.SetValue(cOffset + 701, 8, 16095d);
                            dependencyFacade.SetValue(cOffset + 701, 9, 16096d);
                            dependencyFacade.SetValue(cOffset + 701, 10, 16097d);
                            dependencyFacade.SetValue(cOffset + 701, 31, 16098d);
                            dependencyFacade.SetValue(cOffset + 701, 18, 16099d);
                            dependencyFacade.SetValue(cOffset + 701, 19, 16100d);
                            // 701 collects the 16093..16100 range. 16094 sits at 4, 16093 at 3,
                            // and 16098..16100 at 31, 18 and 19.
                            dependencyFacade.SetValue(cOffset + 701, 3, 16093d);
                            dependencyFacade.SetValue(cOffset + 701, 2, 16008d);
                            dependencyFacade.SetValue(cOffset + 701, 34, 20000d);
                            dependencyFacade.SetValue(cOffset + 2994, 150, 91);
                            dependencyFacade.SetValue(cOffset + 2994, 103, 3145737);
                            // Only the 2994 subindices matching new 458 entries are added, namely
                            // 111 and 70..72. 2994/105 and 17 are not written here, so they keep
                            // whatever value they had before.
                            dependencyFacade.SetValue(cOffset + 2994, 111, 1572874);
                            dependencyFacade.SetValue(cOffset + 2994, 70, 1966254);
                            dependencyFacade.SetValue(cOffset + 2994, 71, 4849838);
                            dependencyFacade.SetValue(cOffset + 2994, 72, 174);
                            dependencyFacade.SetValue(cOffset + 2994, 104, 1179822);
                            dependencyFacade.SetValue(cOffset + 2994, 106, 4194478);
                            dependencyFacade.SetValue(cOffset + 2994, 15, 10);
                            dependencyFacade.SetValue(cOffset + 2995, 17, 4253504853u);
                            // 2995/63 and 65..67 are written first in this preset. 2995/21 is not
                            // written here.
                            dependencyFacade.SetValue(cOffset + 2995, 63, 4294923615u);
                            dependencyFacade.SetValue(cOffset + 2995, 65, 4294923613u);
                            dependencyFacade.SetValue(cOffset + 2995, 66, 4294923605u);
                            dependencyFacade.SetValue(cOffset + 2995, 67, 4294923605u);
                            dependencyFacade.SetValue(cOffset + 2995, 109, 2075296);
                            dependencyFacade.SetValue(cOffset + 2995, 110, 0);
                            dependencyFacade.SetValue(cOffset + 2995, 112, 4294925327u);
                            dependencyFacade.SetValue(cOffset + 2995, 114, 4294137173u);
                            dependencyFacade.SetValue(cOffset + 2995, 115, 4294923521u);
                            dependencyFacade.SetValue(cOffset + 2995, 200, 4244594645u);
                            dependencyFacade.SetValue(cOffset + 2995, 201, 2053461);
                            dependencyFacade.SetValue(cOffset + 2995, 202, 536656);
                            dependencyFacade.SetValue(cOffset + 2995, 203, 4294705219u);
                            dependencyFacade.SetValue(cOffset + 2995, 204, 4294901760u);
                            dependencyFacade.SetValue(cOffset + 2995, 205, 4294914048u);
                            dependencyFacade.SetValue(cOffset + 2995, 211, 4294903111u);
                            dependencyFacade.SetValue(cOffset + 2995, 212, 4294901760u);
                            dependencyFacade.SetValue(cOffset + 2995, 213, 4294923600u);
                            // 1000 + 20.
                            dependencyFacade.SetValue(cOffset + 8, 0, 1020);
                        }
                        // Fourteen 458 entries, ending with 111 and the 153 marker. This is the
                        // only 2000 list with 111.
                        if (deviceType == 2000d)
                        {
                            for (int i = 1; i < 61; i++) { dependencyFacade.SetValue(cOffset + 458, i, 0d); }
                            dependencyFacade.SetValue(cOffset + 458, 1, 101d);
                            dependencyFacade.SetValue(cOffset + 458, 2, 100d);
                            dependencyFacade.SetValue(cOffset + 458, 3, 102d);
                            dependencyFacade.SetValue(cOffset + 458, 4, 15d);
                            dependencyFacade.SetValue(cOffset + 458, 5, 20d);
                            dependencyFacade.SetValue(cOffset + 458, 6, 70d);
                            dependencyFacade.SetValue(cOffset + 458, 7, 71d);
                            dependencyFacade.SetValue(cOffset + 458, 8, 72d);
                            dependencyFacade.SetValue(cOffset + 458, 9, 74d);
                            dependencyFacade.SetValue(cOffset + 458, 10, 103d);
                            dependencyFacade.SetValue(cOffset + 458, 11, 104d);
                            dependencyFacade.SetValue(cOffset + 458, 12, 106d);
                            // The marker does not have to be last, because the scan checks all 60
                            // subindices.
                            dependencyFacade.SetValue(cOffset + 458, 13, 111d);
                            dependencyFacade.SetValue(cOffset + 458, 14, 153d);
                            // 620/14, 15 and 18 get 1105, 1104 and 1100 here. Variant 1000 uses
                            // 1003, 1016 and 1000 at the same places.
                            dependencyFacade.SetValue(cOffset + 620, 14, 1105d);
                            dependencyFacade.SetValue(cOffset + 620, 15, 1104d);
                            dependencyFacade.SetValue(cOffset + 620, 18, 1100d);
                            dependencyFacade.SetValue(cOffset + 621, 2, 1101d);
                            dependencyFacade.SetValue(cOffset + 621, 21, 1101d);
                            dependencyFacade.SetValue(cOffset + 621, 22, 1100d);
                            dependencyFacade.SetValue(cOffset + 621, 99, 1118d);
                            dependencyFacade.SetValue(cOffset + 621, 110, 1108d);
                            dependencyFacade.SetValue(cOffset + 622, 1, 0d);
                            dependencyFacade.SetValue(cOffset + 710, 1, 20005d);
                            dependencyFacade.SetValue(cOffset + 710, 2, 20005d);
                            // 710/3..5 hold 16120..16122, the values variant 1000 writes to 700/3,
                            // 4 and 7.
                            dependencyFacade.SetValue(cOffset + 710, 3, 16120d);
                            dependencyFacade.SetValue(cOffset + 710, 4, 16121d);
                            dependencyFacade.SetValue(cOffset + 710, 5, 16122d);
                            dependencyFacade.SetValue(cOffset + 710, 9, 20026d);
                            dependencyFacade.SetValue(cOffset + 710, 10, 20027d);
                            dependencyFacade.SetValue(cOffset + 710, 11, 20028d);
                            dependencyFacade.SetValue(cOffset + 710, 27, 20000d);
                            dependencyFacade.SetValue(cOffset + 710, 28, 20000d);
                            dependencyFacade.SetValue(cOffset + 711, 2, 16008d);
                            dependencyFacade.SetValue(cOffset + 711, 3, 16093d);
                            dependencyFacade.SetValue(cOffset + 711, 4, 16095d);
                            dependencyFacade.SetValue(cOffset + 711, 5, 16096d);
                            dependencyFacade.SetValue(cOffset + 711, 6, 16097d);
                            dependencyFacade.SetValue(cOffset + 711, 7, 16098d);
                            dependencyFacade.SetValue(cOffset + 711, 8, 16099d);
                            dependencyFacade.SetValue(cOffset + 711, 9, 16100d);
                            dependencyFacade.SetValue(cOffset + 711, 11, 20000d);
                            dependencyFacade.SetValue(cOffset + 712, 1, 0d);
                            dependencyFacade.SetValue(cOffset + 2994, 15, 10d);
                            // 2994/20 gets 6029322 here and 5373962 in the earlier 2000 presets.
                            // 2994/17 and 105 are not written.
                            dependencyFacade.SetValue(cOffset + 2994, 20, 6029322d);
                            dependencyFacade.SetValue(cOffset + 2994, 70, 2621630d);
                            dependencyFacade.SetValue(cOffset + 2994, 71, 4849854d);
                            dependencyFacade.SetValue(cOffset + 2994, 72, 190d);
                            dependencyFacade.SetValue(cOffset + 2994, 103, 2097160d);
                            dependencyFacade.SetValue(cOffset + 2994, 104, 1179838d);
                            dependencyFacade.SetValue(cOffset + 2994, 106, 1966270d);
                            dependencyFacade.SetValue(cOffset + 2994, 111, 524324d);
                            dependencyFacade.SetValue(cOffset + 2994, 74, 6029502d);
                            dependencyFacade.SetValue(cOffset + 2994, 153, 101d);
                            dependencyFacade.SetValue(cOffset + 2995, 17, 67786069d);
                            dependencyFacade.SetValue(cOffset + 2995, 27, 16733525d);
                            dependencyFacade.SetValue(cOffset + 2995, 28, 21845d);
                            dependencyFacade.SetValue(cOffset + 2995, 63, 4294923615d);
                            dependencyFacade.SetValue(cOffset + 2995, 64, 4294923605d);
                            dependencyFacade.SetValue(cOffset + 2995, 65, 4294923615d);
                            dependencyFacade.SetValue(cOffset + 2995, 66, 4294923605d);
                            dependencyFacade.SetValue(cOffset + 2995, 67, 4294923605d);
                            dependencyFacade.SetValue(cOffset + 2995, 109, 2075296d);
                            dependencyFacade.SetValue(cOffset + 2995, 110, 0d);
                            dependencyFacade.SetValue(cOffset + 2995, 112, 4294924287d);
                            dependencyFacade.SetValue(cOffset + 2995, 115, 4294923775d);
                            dependencyFacade.SetValue(cOffset + 2995, 214, 4294923733d);
                            dependencyFacade.SetValue(cOffset + 2995, 215, 4294934517d);
                            dependencyFacade.SetValue(cOffset + 2995, 216, 480757d);
                            dependencyFacade.SetValue(cOffset + 2995, 217, 21845d);
                            dependencyFacade.SetValue(cOffset + 2995, 218, 4294464885d);
                            dependencyFacade.SetValue(cOffset + 2995, 219, 4294901761d);
                            dependencyFacade.SetValue(cOffset + 2995, 220, 4294901760d);
                            dependencyFacade.SetValue(cOffset + 2995, 221, 4294925312d);
                            dependencyFacade.SetValue(cOffset + 2995, 222, 4294907861d);
                            dependencyFacade.SetValue(cOffset + 2995, 223, 4294901760d);
                            dependencyFacade.SetValue(cOffset + 2995, 233, 4294918319d);
                            // 2000 + 20.
                            dependencyFacade.SetValue(cOffset + 8, 0, 2020);
                        }
                        // Twelve 458 entries. Entry 6 is 16 where variant 1000 uses 106. 620 gains
                        // subindex 19.
                        if (deviceType == 3000d)
                        {
                            for (int i = 1; i < 61; i++) { dependencyFacade.SetValue(cOffset + 458, i, 0d); }
                            dependencyFacade.SetValue(cOffset + 458, 1, 100d);
                            dependencyFacade.SetValue(cOffset + 458, 2, 101d);
                            dependencyFacade.SetValue(cOffset + 458, 3, 102d);
                            dependencyFacade.SetValue(cOffset + 458, 4, 111d);
                            dependencyFacade.SetValue(cOffset + 458, 5, 104d);
                            // 16 is written at 458/6 here and paired with 2994/16 below.
                            dependencyFacade.SetValue(cOffset + 458, 6, 16d);
                            dependencyFacade.SetValue(cOffset + 458, 7, 70d);
                            dependencyFacade.SetValue(cOffset + 458, 8, 71d);
                            dependencyFacade.SetValue(cOffset + 458, 9, 72d);
                            dependencyFacade.SetValue(cOffset + 458, 10, 103d);
                            dependencyFacade.SetValue(cOffset + 458, 11, 15d);
                            dependencyFacade.SetValue(cOffset + 458, 12, 156d);
                            dependencyFacade.SetValue(cOffset + 620, 14, 1205d);
                            dependencyFacade.SetValue(cOffset + 620, 15, 1204d);
                            dependencyFacade.SetValue(cOffset + 620, 18, 1200d);
                            // 1201 at 620/19 is written only by this variant-3000 branch.
                            dependencyFacade.SetValue(cOffset + 620, 19, 1201d);
                            dependencyFacade.SetValue(cOffset + 621, 21, 1203d);
                            dependencyFacade.SetValue(cOffset + 621, 22, 1200d);
                            dependencyFacade.SetValue(cOffset + 621, 110, 1212d);
                            dependencyFacade.SetValue(cOffset + 760, 1, 20005d);
                            dependencyFacade.SetValue(cOffset + 760, 2, 20005d);
                            dependencyFacade.SetValue(cOffset + 760, 6, 16120d);
                            dependencyFacade.SetValue(cOffset + 760, 7, 16121d);
                            dependencyFacade.SetValue(cOffset + 760, 8, 16122d);
                            dependencyFacade.SetValue(cOffset + 761, 2, 16008d);
                            dependencyFacade.SetValue(cOffset + 761, 3, 16093d);
                            dependencyFacade.SetValue(cOffset + 761, 4, 16094d);
                            dependencyFacade.SetValue(cOffset + 761, 6, 16095d);
                            dependencyFacade.SetValue(cOffset + 761, 7, 20000d);
                            dependencyFacade.SetValue(cOffset + 761, 12, 16096d);
                            dependencyFacade.SetValue(cOffset + 761, 13, 16097d);
                            dependencyFacade.SetValue(cOffset + 761, 26, 20005d);
                            dependencyFacade.SetValue(cOffset + 2994, 156, 91);
                            dependencyFacade.SetValue(cOffset + 2994, 103, 3014665);
                            dependencyFacade.SetValue(cOffset + 2994, 111, 1441802);
                            dependencyFacade.SetValue(cOffset + 2994, 70, 1966254);
                            dependencyFacade.SetValue(cOffset + 2994, 71, 4849838);
                            dependencyFacade.SetValue(cOffset + 2994, 72, 174);
                            dependencyFacade.SetValue(cOffset + 2994, 104, 1179822);
                            // 2994/16 matches the 16 added to 458. Subindex 106 is not written in
                            // this branch.
                            dependencyFacade.SetValue(cOffset + 2994, 16, 5505034);
                            dependencyFacade.SetValue(cOffset + 2994, 15, 10);
                            dependencyFacade.SetValue(cOffset + 2995, 17, 4253504853u);
                            dependencyFacade.SetValue(cOffset + 2995, 18, 4294923605u);
                            dependencyFacade.SetValue(cOffset + 2995, 19, 21845);
                            dependencyFacade.SetValue(cOffset + 2995, 63, 4294923615u);
                            dependencyFacade.SetValue(cOffset + 2995, 65, 4294923615u);
                            dependencyFacade.SetValue(cOffset + 2995, 66, 4294923605u);
                            dependencyFacade.SetValue(cOffset + 2995, 67, 4177483093u);
                            dependencyFacade.SetValue(cOffset + 2995, 109, 2075296);
                            dependencyFacade.SetValue(cOffset + 2995, 110, 0);
                            dependencyFacade.SetValue(cOffset + 2995, 112, 4294923524u);
                            dependencyFacade.SetValue(cOffset + 2995, 114, 4294137173u);
                            dependencyFacade.SetValue(cOffset + 2995, 235, 4294926293u);
                            dependencyFacade.SetValue(cOffset + 2995, 236, 16735573);
                            dependencyFacade.SetValue(cOffset + 2995, 237, 22357);
                            dependencyFacade.SetValue(cOffset + 2995, 238, 4290794837u);
                            dependencyFacade.SetValue(cOffset + 2995, 239, 4294901813u);
                            dependencyFacade.SetValue(cOffset + 2995, 240, 4294901760u);
                            dependencyFacade.SetValue(cOffset + 2995, 241, 4294901760u);
                            dependencyFacade.SetValue(cOffset + 2995, 242, 4294901760u);
                            // 3000 + 20.
                            dependencyFacade.SetValue(cOffset + 8, 0, 3020);
                        }
                    }
                    // Preset 21 routes through 20001..20031 rather than 16xxx. It carries the
                    // largest variant-2000 table set.
                    if (newValue == 21d)
                    {
                        // Thirteen 458 entries with 17 and 16 at 4/5. 111 and 105 are absent.
                        if (deviceType == 1000d)
                        {
                            for (int i = 1; i < 61; i++) { dependencyFacade.SetValue(cOffset + 458, i, 0d); }
                            dependencyFacade.SetValue(cOffset + 458, 1, 100d);
                            dependencyFacade.SetValue(cOffset + 458, 2, 101d);
                            dependencyFacade.SetValue(cOffset + 458, 3, 102d);
                            // 17 and 16 both have 2994 entries below, at 17 and 16.
                            dependencyFacade.SetValue(cOffset + 458, 4, 17d);
                            dependencyFacade.SetValue(cOffset + 458, 5, 16d);
                            dependencyFacade.SetValue(cOffset + 458, 6, 104d);
                            dependencyFacade.SetValue(cOffset + 458, 7, 106d);
                            dependencyFacade.SetValue(cOffset + 458, 8, 70d);
                            dependencyFacade.SetValue(cOffset + 458, 9, 71d);
                            dependencyFacade.SetValue(cOffset + 458, 10, 72d);
                            dependencyFacade.SetValue(cOffset + 458, 11, 103d);
                            dependencyFacade.SetValue(cOffset + 458, 12, 15d);
                            dependencyFacade.SetValue(cOffset + 458, 13, 150d);
                            dependencyFacade.SetValue(cOffset + 620, 14, 1003d);
                            dependencyFacade.SetValue(cOffset + 620, 15, 1016d);
                            dependencyFacade.SetValue(cOffset + 620, 18, 1000d);
                            dependencyFacade.SetValue(cOffset + 621, 110, 1015d);
                            dependencyFacade.SetValue(cOffset + 621, 21, 1000d);
                            dependencyFacade.SetValue(cOffset + 621, 2, 1000d);
                            dependencyFacade.SetValue(cOffset + 621, 22, 1001d);
                            dependencyFacade.SetValue(cOffset + 700, 1, 20005d);
                            dependencyFacade.SetValue(cOffset + 700, 2, 20005d);
                            // 700/7 gets 20010 here, where preset 20 had 16122. 700/3..4 keep
                            // 20012/20013.
                            dependencyFacade.SetValue(cOffset + 700, 7, 20010d);
                            dependencyFacade.SetValue(cOffset + 700, 3, 20012d);
                            dependencyFacade.SetValue(cOffset + 700, 4, 20013d);
                            dependencyFacade.SetValue(cOffset + 701, 4, 20003d);
                            dependencyFacade.SetValue(cOffset + 701, 8, 20004d);
                            dependencyFacade.SetValue(cOffset + 701, 9, 20001d);
                            dependencyFacade.SetValue(cOffset + 701, 10, 20002d);
                            dependencyFacade.SetValue(cOffset + 701, 2, 16008d);
                            dependencyFacade.SetValue(cOffset + 701, 34, 20000d);
                            // 104 at 2994/150 is specific to this preset for variant 1000.
                            dependencyFacade.SetValue(cOffset + 2994, 150, 104);
                            dependencyFacade.SetValue(cOffset + 2994, 16, 2490378);
                            dependencyFacade.SetValue(cOffset + 2994, 17, 1310730);
                            dependencyFacade.SetValue(cOffset + 2994, 70, 1966266);
                            dependencyFacade.SetValue(cOffset + 2994, 71, 4849850);
                            dependencyFacade.SetValue(cOffset + 2994, 72, 186);
                            dependencyFacade.SetValue(cOffset + 2994, 104, 1179834);
                            dependencyFacade.SetValue(cOffset + 2994, 106, 4194490);
                            dependencyFacade.SetValue(cOffset + 2994, 15, 10);
                            dependencyFacade.SetValue(cOffset + 2994, 103, 3145768);
                            dependencyFacade.SetValue(cOffset + 2995, 17, 4253504853u);
                            // 2995/18 and 19 get 4294901760 here. The variant-3000 branch of this
                            // preset writes 0 at 19.
                            dependencyFacade.SetValue(cOffset + 2995, 18, 4294901760u);
                            dependencyFacade.SetValue(cOffset + 2995, 19, 4294901760u);
                            dependencyFacade.SetValue(cOffset + 2995, 21, 1004885);
                            dependencyFacade.SetValue(cOffset + 2995, 63, 4294923615u);
                            dependencyFacade.SetValue(cOffset + 2995, 65, 4294923613u);
                            dependencyFacade.SetValue(cOffset + 2995, 66, 4294923605u);
                            dependencyFacade.SetValue(cOffset + 2995, 109, 2075296);
                            dependencyFacade.SetValue(cOffset + 2995, 110, 0);
                            dependencyFacade.SetValue(cOffset + 2995, 112, 4294925327u);
                            dependencyFacade.SetValue(cOffset + 2995, 115, 4294923521u);
                            dependencyFacade.SetValue(cOffset + 2995, 200, 4244594133u);
                            dependencyFacade.SetValue(cOffset + 2995, 201, 2054101);
                            dependencyFacade.SetValue(cOffset + 2995, 202, 524368);
                            dependencyFacade.SetValue(cOffset + 2995, 203, 4294705216u);
                            dependencyFacade.SetValue(cOffset + 2995, 204, 4294901760u);
                            dependencyFacade.SetValue(cOffset + 2995, 205, 4294901760u);
                            dependencyFacade.SetValue(cOffset + 2995, 211, 4294903111u);
                            dependencyFacade.SetValue(cOffset + 2995, 212, 4294901760u);
                            dependencyFacade.SetValue(cOffset + 2995, 213, 4294923600u);
                            // 1000 + 21.
                            dependencyFacade.SetValue(cOffset + 8, 0, 1021);
                        }
                        // Sixteen 458 entries, twelve 620 entries, two 622 entries and every 711
                        // subindex from 1 to 29. This is the largest branch.
                        if (deviceType == 2000d)
                        {
                            for (int i = 1; i < 61; i++) { dependencyFacade.SetValue(cOffset + 458, i, 0d); }
                            dependencyFacade.SetValue(cOffset + 458, 1, 101d);
                            dependencyFacade.SetValue(cOffset + 458, 2, 100d);
                            dependencyFacade.SetValue(cOffset + 458, 3, 102d);
                            dependencyFacade.SetValue(cOffset + 458, 4, 15d);
                            dependencyFacade.SetValue(cOffset + 458, 5, 17d);
                            dependencyFacade.SetValue(cOffset + 458, 6, 16d);
                            dependencyFacade.SetValue(cOffset + 458, 7, 19d);
                            dependencyFacade.SetValue(cOffset + 458, 8, 20d);
                            dependencyFacade.SetValue(cOffset + 458, 9, 103d);
                            dependencyFacade.SetValue(cOffset + 458, 10, 104d);
                            dependencyFacade.SetValue(cOffset + 458, 11, 106d);
                            dependencyFacade.SetValue(cOffset + 458, 12, 70d);
                            dependencyFacade.SetValue(cOffset + 458, 13, 71d);
                            dependencyFacade.SetValue(cOffset + 458, 14, 72d);
                            dependencyFacade.SetValue(cOffset + 458, 15, 74d);
                            // 153 closes the list at 16. 19 at entry 7 is used only in this list.
                            dependencyFacade.SetValue(cOffset + 458, 16, 153d);
                            // 620 gets 1104..1107 and 1100..1102 at 14..20, 1109 at 21 and
                            // 1110..1113 at 45..48.
                            dependencyFacade.SetValue(cOffset + 620, 14, 1105d);
                            dependencyFacade.SetValue(cOffset + 620, 15, 1104d);
                            dependencyFacade.SetValue(cOffset + 620, 16, 1106d);
                            dependencyFacade.SetValue(cOffset + 620, 17, 1107d);
                            dependencyFacade.SetValue(cOffset + 620, 18, 1100d);
                            dependencyFacade.SetValue(cOffset + 620, 19, 1101d);
                            dependencyFacade.SetValue(cOffset + 620, 20, 1102d);
                            dependencyFacade.SetValue(cOffset + 620, 21, 1109d);
                            dependencyFacade.SetValue(cOffset + 620, 45, 1110d);
                            dependencyFacade.SetValue(cOffset + 620, 46, 1111d);
                            dependencyFacade.SetValue(cOffset + 620, 47, 1112d);
                            dependencyFacade.SetValue(cOffset + 620, 48, 1113d);
                            // 621/21..28 run 1101, 1100, then 1102..1107. 621/102..109 follow with
                            // 1109..1117, skipping 1111.
                            dependencyFacade.SetValue(cOffset + 621, 2, 1101d);
                            dependencyFacade.SetValue(cOffset + 621, 21, 1101d);
                            dependencyFacade.SetValue(cOffset + 621, 22, 1100d);
                            dependencyFacade.SetValue(cOffset + 621, 23, 1102d);
                            dependencyFacade.SetValue(cOffset + 621, 24, 1103d);
                            dependencyFacade.SetValue(cOffset + 621, 25, 1104d);
                            dependencyFacade.SetValue(cOffset + 621, 26, 1105d);
                            dependencyFacade.SetValue(cOffset + 621, 27, 1106d);
                            dependencyFacade.SetValue(cOffset + 621, 28, 1107d);
                            dependencyFacade.SetValue(cOffset + 621, 99, 1118d);
                            dependencyFacade.SetValue(cOffset + 621, 110, 1108d);
                            dependencyFacade.SetValue(cOffset + 621, 102, 1109d);
                            dependencyFacade.SetValue(cOffset + 621, 103, 1110d);
                            dependencyFacade.SetValue(cOffset + 621, 104, 1112d);
                            dependencyFacade.SetValue(cOffset + 621, 105, 1113d);
                            dependencyFacade.SetValue(cOffset + 621, 106, 1114d);
                            dependencyFacade.SetValue(cOffset + 621, 107, 1116d);
                            dependencyFacade.SetValue(cOffset + 621, 108, 1115d);
                            dependencyFacade.SetValue(cOffset + 621, 109, 1117d);
                            // 622 is nonzero here for the first time, 1100 at 1 and 1101 at 2. The
                            // earlier 2000 presets wrote 0.
                            dependencyFacade.SetValue(cOffset + 622, 1, 1100d);
                            dependencyFacade.SetValue(cOffset + 622, 2, 1101d);
                            // 710 takes 20010/20011 and 20029/20030 at 5..8 as well as the usual
                            // 20012/20013 and 20026..20028.
                            dependencyFacade.SetValue(cOffset + 710, 1, 20005d);
                            dependencyFacade.SetValue(cOffset + 710, 2, 20005d);
                            dependencyFacade.SetValue(cOffset + 710, 3, 20012d);
                            dependencyFacade.SetValue(cOffset + 710, 4, 20013d);
                            dependencyFacade.SetValue(cOffset + 710, 5, 20010d);
                            dependencyFacade.SetValue(cOffset + 710, 6, 20011d);
                            dependencyFacade.SetValue(cOffset + 710, 7, 20029d);
                            dependencyFacade.SetValue(cOffset + 710, 8, 20030d);
                            dependencyFacade.SetValue(cOffset + 710, 9, 20026d);
                            dependencyFacade.SetValue(cOffset + 710, 10, 20027d);
                            dependencyFacade.SetValue(cOffset + 710, 11, 20028d);
                            dependencyFacade.SetValue(cOffset + 710, 21, 20014d);
                            dependencyFacade.SetValue(cOffset + 710, 22, 20015d);
                            dependencyFacade.SetValue(cOffset + 710, 27, 20000d);
                            dependencyFacade.SetValue(cOffset + 710, 28, 20000d);
                            // Every 711 subindex 1..29 is set. For subindex n in 12..29 the value
                            // is 20002 + n, so 12 gives 20014 and 29 gives 20031.
                            dependencyFacade.SetValue(cOffset + 711, 1, 20003d);
                            dependencyFacade.SetValue(cOffset + 711, 2, 16008d);
                            dependencyFacade.SetValue(cOffset + 711, 3, 20005d);
                            dependencyFacade.SetValue(cOffset + 711, 4, 20004d);
                            dependencyFacade.SetValue(cOffset + 711, 5, 20001d);
                            dependencyFacade.SetValue(cOffset + 711, 6, 20002d);
                            dependencyFacade.SetValue(cOffset + 711, 7, 20006d);
                            dependencyFacade.SetValue(cOffset + 711, 8, 20007d);
                            dependencyFacade.SetValue(cOffset + 711, 9, 20008d);
                            dependencyFacade.SetValue(cOffset + 711, 10, 20009d);
                            dependencyFacade.SetValue(cOffset + 711, 11, 20000d);
                            dependencyFacade.SetValue(cOffset + 711, 12, 20014d);
                            dependencyFacade.SetValue(cOffset + 711, 13, 20015d);
                            dependencyFacade.SetValue(cOffset + 711, 14, 20016d);
                            dependencyFacade.SetValue(cOffset + 711, 15, 20017d);
                            dependencyFacade.SetValue(cOffset + 711, 16, 20018d);
                            dependencyFacade.SetValue(cOffset + 711, 17, 20019d);
                            dependencyFacade.SetValue(cOffset + 711, 18, 20020d);
                            dependencyFacade.SetValue(cOffset + 711, 19, 20021d);
                            dependencyFacade.SetValue(cOffset + 711, 20, 20022d);
                            dependencyFacade.SetValue(cOffset + 711, 21, 20023d);
                            dependencyFacade.SetValue(cOffset + 711, 22, 20024d);
                            dependencyFacade.SetValue(cOffset + 711, 23, 20025d);
                            dependencyFacade.SetValue(cOffset + 711, 24, 20026d);
                            dependencyFacade.SetValue(cOffset + 711, 25, 20027d);
                            dependencyFacade.SetValue(cOffset + 711, 26, 20028d);
                            dependencyFacade.SetValue(cOffset + 711, 27, 20029d);
                            dependencyFacade.SetValue(cOffset + 711, 28, 20030d);
                            dependencyFacade.SetValue(cOffset + 711, 29, 20031d);
                            // 712/1 gets 20000 here. Presets 30, 40 and 50 write 16000, 16003 and
                            // 16005, and the earlier ones 0.
                            dependencyFacade.SetValue(cOffset + 712, 1, 20000d);
                            // 2994 gains 16, 19 and 20, matching 458 entries 16, 19 and 20.
                            // 2994/105 is not written.
                            dependencyFacade.SetValue(cOffset + 2994, 15, 10d);
                            dependencyFacade.SetValue(cOffset + 2994, 16, 4718602d);
                            dependencyFacade.SetValue(cOffset + 2994, 17, 3538954d);
                            dependencyFacade.SetValue(cOffset + 2994, 19, 10223626d);
                            dependencyFacade.SetValue(cOffset + 2994, 20, 9043978d);
                            dependencyFacade.SetValue(cOffset + 2994, 103, 1048586d);
                            dependencyFacade.SetValue(cOffset + 2994, 104, 1179838d);
                            dependencyFacade.SetValue(cOffset + 2994, 106, 1966270d);
                            dependencyFacade.SetValue(cOffset + 2994, 70, 2621630d);
                            dependencyFacade.SetValue(cOffset + 2994, 71, 4849854d);
                            dependencyFacade.SetValue(cOffset + 2994, 72, 190d);
                            dependencyFacade.SetValue(cOffset + 2994, 74, 6815934d);
                            dependencyFacade.SetValue(cOffset + 2994, 153, 101d);
                            dependencyFacade.SetValue(cOffset + 2995, 17, 67786069d);
                            dependencyFacade.SetValue(cOffset + 2995, 18, 4294923605d);
                            dependencyFacade.SetValue(cOffset + 2995, 19, 4294923605d);
                            dependencyFacade.SetValue(cOffset + 2995, 21, 4150613d);
                            dependencyFacade.SetValue(cOffset + 2995, 23, 4294923605d);
                            dependencyFacade.SetValue(cOffset + 2995, 25, 4294923605d);
                            dependencyFacade.SetValue(cOffset + 2995, 27, 2053461d);
                            dependencyFacade.SetValue(cOffset + 2995, 28, 21845d);
                            dependencyFacade.SetValue(cOffset + 2995, 63, 4294967295d);
                            dependencyFacade.SetValue(cOffset + 2995, 64, 4294967295d);
                            dependencyFacade.SetValue(cOffset + 2995, 65, 4294924287d);
                            dependencyFacade.SetValue(cOffset + 2995, 66, 4294967253d);
                            dependencyFacade.SetValue(cOffset + 2995, 67, 4294923607d);
                            dependencyFacade.SetValue(cOffset + 2995, 109, 2075296d);
                            dependencyFacade.SetValue(cOffset + 2995, 110, 0d);
                            dependencyFacade.SetValue(cOffset + 2995, 112, 4294924287d);
                            dependencyFacade.SetValue(cOffset + 2995, 115, 4294923775d);
                            dependencyFacade.SetValue(cOffset + 2995, 214, 4294967157d);
                            dependencyFacade.SetValue(cOffset + 2995, 215, 4294967295d);
                            dependencyFacade.SetValue(cOffset + 2995, 216, 524287d);
                            dependencyFacade.SetValue(cOffset + 2995, 217, 65535d);
                            dependencyFacade.SetValue(cOffset + 2995, 218, 4294508543d);
                            dependencyFacade.SetValue(cOffset + 2995, 219, 4294901763d);
                            dependencyFacade.SetValue(cOffset + 2995, 220, 4294901760d);
                            dependencyFacade.SetValue(cOffset + 2995, 221, 4294966272d);
                            dependencyFacade.SetValue(cOffset + 2995, 222, 4294907903d);
                            dependencyFacade.SetValue(cOffset + 2995, 223, 4294901760d);
                            dependencyFacade.SetValue(cOffset + 2995, 233, 4294918319d);
                            // 2000 + 21.
                            dependencyFacade.SetValue(cOffset + 8, 0, 2021);
                        }
                        // Twelve 458 entries, 16 and 17 without 106 or 105. Routing mirrors
                        // variant 1000 of this preset in the 760/761 layout.
                        if (deviceType == 3000d)
                        {
                            for (int i = 1; i < 61; i++) { dependencyFacade.SetValue(cOffset + 458, i, 0d); }
                            dependencyFacade.SetValue(cOffset + 458, 1, 100d);
                            dependencyFacade.SetValue(cOffset + 458, 2, 101d);
                            dependencyFacade.SetValue(cOffset + 458, 3, 102d);
                            dependencyFacade.SetValue(cOffset + 458, 4, 17d);
                            dependencyFacade.SetValue(cOffset + 458, 5, 16d);
                            dependencyFacade.SetValue(cOffset + 458, 6, 104d);
                            dependencyFacade.SetValue(cOffset + 458, 7, 70d);
                            dependencyFacade.SetValue(cOffset + 458, 8, 71d);
                            dependencyFacade.SetValue(cOffset + 458, 9, 72d);
                            dependencyFacade.SetValue(cOffset + 458, 10, 103d);
                            dependencyFacade.SetValue(cOffset + 458, 11, 15d);
                            dependencyFacade.SetValue(cOffset + 458, 12, 156d);
                            dependencyFacade.SetValue(cOffset + 620, 14, 1205d);
                            dependencyFacade.SetValue(cOffset + 620, 15, 1204d);
                            dependencyFacade.SetValue(cOffset + 620, 18, 1200d);
                            dependencyFacade.SetValue(cOffset + 621, 21, 1203d);
                            dependencyFacade.SetValue(cOffset + 621, 22, 1200d);
                            dependencyFacade.SetValue(cOffset + 621, 110, 1212d);
                            dependencyFacade.SetValue(cOffset + 760, 1, 20005d);
                            dependencyFacade.SetValue(cOffset + 760, 2, 20005d);
                            dependencyFacade.SetValue(cOffset + 760, 6, 20012d);
                            dependencyFacade.SetValue(cOffset + 760, 7, 20013d);
                            dependencyFacade.SetValue(cOffset + 760, 8, 20010d);
                            dependencyFacade.SetValue(cOffset + 761, 2, 16008d);
                            dependencyFacade.SetValue(cOffset + 761, 4, 20003d);
                            dependencyFacade.SetValue(cOffset + 761, 6, 20004d);
                            dependencyFacade.SetValue(cOffset + 761, 7, 20000d);
                            dependencyFacade.SetValue(cOffset + 761, 12, 20001d);
                            dependencyFacade.SetValue(cOffset + 761, 13, 20002d);
                            dependencyFacade.SetValue(cOffset + 761, 26, 20005d);
                            // 114 at 2994/156 is specific to this preset.
                            dependencyFacade.SetValue(cOffset + 2994, 156, 114);
                            dependencyFacade.SetValue(cOffset + 2994, 16, 2359306);
                            dependencyFacade.SetValue(cOffset + 2994, 17, 1179658);
                            dependencyFacade.SetValue(cOffset + 2994, 70, 1966276);
                            dependencyFacade.SetValue(cOffset + 2994, 71, 4849860);
                            dependencyFacade.SetValue(cOffset + 2994, 72, 196);
                            dependencyFacade.SetValue(cOffset + 2994, 104, 1179844);
                            dependencyFacade.SetValue(cOffset + 2994, 15, 10);
                            dependencyFacade.SetValue(cOffset + 2994, 103, 3342376);
                            dependencyFacade.SetValue(cOffset + 2995, 17, 4253504853u);
                            dependencyFacade.SetValue(cOffset + 2995, 18, 4294901760u);
                            // 2995 is never cleared, so this 0 overwrites subindex 19 outright.
                            dependencyFacade.SetValue(cOffset + 2995, 19, 0);
                            dependencyFacade.SetValue(cOffset + 2995, 21, 1004885);
                            dependencyFacade.SetValue(cOffset + 2995, 63, 4294923615u);
                            dependencyFacade.SetValue(cOffset + 2995, 65, 4294923615u);
                            dependencyFacade.SetValue(cOffset + 2995, 66, 4294923605u);
                            dependencyFacade.SetValue(cOffset + 2995, 109, 2075296);
                            dependencyFacade.SetValue(cOffset + 2995, 110, 0);
                            dependencyFacade.SetValue(cOffset + 2995, 112, 4294923524u);
                            dependencyFacade.SetValue(cOffset + 2995, 235, 4294925781u);
                            dependencyFacade.SetValue(cOffset + 2995, 236, 16768853);
                            dependencyFacade.SetValue(cOffset + 2995, 237, 24405);
                            dependencyFacade.SetValue(cOffset + 2995, 238, 4290794837u);
                            dependencyFacade.SetValue(cOffset + 2995, 239, 4294901813u);
                            dependencyFacade.SetValue(cOffset + 2995, 240, 4294901760u);
                            dependencyFacade.SetValue(cOffset + 2995, 241, 4294901760u);
                            dependencyFacade.SetValue(cOffset + 2995, 242, 4294901760u);
                            // 3000 + 21.
                            dependencyFacade.SetValue(cOffset + 8, 0, 3021);
                        }
                    }
                    // Preset 30 adds 458 entries 120 and 123, moves 620 to subindices 2..4 for
                    // variants 1000 and 3000, and uses the 16021..16028 routing range.
                    if (newValue == 30d)
                    {
                        // Twelve 458 entries with 120/123 at 8/9. Both have 2994 entries below.
                        if (deviceType == 1000d)
                        {
                            for (int i = 1; i < 61; i++) { dependencyFacade.SetValue(cOffset + 458, i, 0d); }
                            dependencyFacade.SetValue(cOffset + 458, 1, 100d);
                            dependencyFacade.SetValue(cOffset + 458, 2, 101d);
                            dependencyFacade.SetValue(cOffset + 458, 3, 102d);
                            dependencyFacade.SetValue(cOffset + 458, 4, 103d);
                            dependencyFacade.SetValue(cOffset + 458, 5, 105d);
                            dependencyFacade.SetValue(cOffset + 458, 6, 104d);
                            dependencyFacade.SetValue(cOffset + 458, 7, 106d);
                            // Preset 40 uses 126/127 at these two places. Preset 50 uses 248, 118,
                            // 119 and 249.
                            dependencyFacade.SetValue(cOffset + 458, 8, 120d);
                            dependencyFacade.SetValue(cOffset + 458, 9, 123d);
                            dependencyFacade.SetValue(cOffset + 458, 10, 17d);
                            dependencyFacade.SetValue(cOffset + 458, 11, 15d);
                            dependencyFacade.SetValue(cOffset + 458, 12, 150d);
                            // 620/2..4 here become 620/22..24 in preset 40, 20 subindices up, with
                            // the same values.
                            dependencyFacade.SetValue(cOffset + 620, 3, 1003d);
                            dependencyFacade.SetValue(cOffset + 620, 4, 1016d);
                            dependencyFacade.SetValue(cOffset + 620, 2, 1000d);
                            dependencyFacade.SetValue(cOffset + 621, 110, 1015d);
                            dependencyFacade.SetValue(cOffset + 621, 2, 1000d);
                            dependencyFacade.SetValue(cOffset + 700, 2, 20005d);
                            dependencyFacade.SetValue(cOffset + 700, 7, 16003d);
                            // 700/1 gets 16002 and 700/7 16003, so only 700/2 keeps 20005. 700/8
                            // is used only from this preset on.
                            dependencyFacade.SetValue(cOffset + 700, 1, 16002d);
                            dependencyFacade.SetValue(cOffset + 700, 3, 20012d);
                            dependencyFacade.SetValue(cOffset + 700, 4, 20013d);
                            dependencyFacade.SetValue(cOffset + 700, 8, 16000d);
                            // 701 gets 16021 at 6, 16024..16026 at 4, 9 and 10, and 16028 at 8.
                            // Preset 40 adds 48 to each, so 16024 becomes 16072.
                            dependencyFacade.SetValue(cOffset + 701, 3, 16000d);
                            dependencyFacade.SetValue(cOffset + 701, 4, 16024d);
                            dependencyFacade.SetValue(cOffset + 701, 8, 16028d);
                            dependencyFacade.SetValue(cOffset + 701, 9, 16025d);
                            dependencyFacade.SetValue(cOffset + 701, 10, 16026d);
                            dependencyFacade.SetValue(cOffset + 701, 21, 16002d);
                            dependencyFacade.SetValue(cOffset + 701, 22, 16003d);
                            dependencyFacade.SetValue(cOffset + 701, 2, 16008d);
                            dependencyFacade.SetValue(cOffset + 701, 6, 16021d);
                            dependencyFacade.SetValue(cOffset + 701, 34, 20000d);
                            // 77 at 2994/150 is specific to this preset.
                            dependencyFacade.SetValue(cOffset + 2994, 150, 77);
                            dependencyFacade.SetValue(cOffset + 2994, 103, 6029321);
                            dependencyFacade.SetValue(cOffset + 2994, 104, 524430);
                            dependencyFacade.SetValue(cOffset + 2994, 105, 2490378);
                            dependencyFacade.SetValue(cOffset + 2994, 106, 2883753);
                            dependencyFacade.SetValue(cOffset + 2994, 120, 3145738);
                            dependencyFacade.SetValue(cOffset + 2994, 123, 169);
                            dependencyFacade.SetValue(cOffset + 2994, 17, 1310730);
                            dependencyFacade.SetValue(cOffset + 2994, 15, 10);
                            dependencyFacade.SetValue(cOffset + 2995, 17, 4253504853u);
                            dependencyFacade.SetValue(cOffset + 2995, 21, 1004885);
                            // 2995/150..158 are specific to preset 30. Preset 40 uses 165..174
                            // instead.
                            dependencyFacade.SetValue(cOffset + 2995, 150, 4294923605u);
                            dependencyFacade.SetValue(cOffset + 2995, 151, 4294923605u);
                            dependencyFacade.SetValue(cOffset + 2995, 156, 4294923605u);
                            dependencyFacade.SetValue(cOffset + 2995, 157, 4294923605u);
                            dependencyFacade.SetValue(cOffset + 2995, 158, 4294923647u);
                            dependencyFacade.SetValue(cOffset + 2995, 109, 2075296);
                            dependencyFacade.SetValue(cOffset + 2995, 110, 0);
                            dependencyFacade.SetValue(cOffset + 2995, 112, 4294923271u);
                            dependencyFacade.SetValue(cOffset + 2995, 114, 4294137173u);
                            dependencyFacade.SetValue(cOffset + 2995, 115, 4294923521u);
                            dependencyFacade.SetValue(cOffset + 2995, 200, 4244627415u);
                            dependencyFacade.SetValue(cOffset + 2995, 201, 2095061);
                            dependencyFacade.SetValue(cOffset + 2995, 202, 524368);
                            dependencyFacade.SetValue(cOffset + 2995, 203, 4294709056u);
                            dependencyFacade.SetValue(cOffset + 2995, 204, 4294901760u);
                            dependencyFacade.SetValue(cOffset + 2995, 205, 4294901760u);
                            dependencyFacade.SetValue(cOffset + 2995, 211, 4294903111u);
                            dependencyFacade.SetValue(cOffset + 2995, 212, 4294901760u);
                            dependencyFacade.SetValue(cOffset + 2995, 213, 4294923600u);
                            // 1000 + 30.
                            dependencyFacade.SetValue(cOffset + 8, 0, 1030);
                        }
                        // Thirteen 458 entries with 72 after the 153 marker. 621/5..19 and 622/9
                        // are used only here.
                        if (deviceType == 2000d)
                        {
                            for (int i = 1; i < 61; i++) { dependencyFacade.SetValue(cOffset + 458, i, 0d); }
                            dependencyFacade.SetValue(cOffset + 458, 1, 101d);
                            dependencyFacade.SetValue(cOffset + 458, 2, 100d);
                            dependencyFacade.SetValue(cOffset + 458, 3, 102d);
                            dependencyFacade.SetValue(cOffset + 458, 4, 15d);
                            dependencyFacade.SetValue(cOffset + 458, 5, 17d);
                            dependencyFacade.SetValue(cOffset + 458, 6, 105d);
                            dependencyFacade.SetValue(cOffset + 458, 7, 103d);
                            dependencyFacade.SetValue(cOffset + 458, 8, 104d);
                            dependencyFacade.SetValue(cOffset + 458, 9, 106d);
                            dependencyFacade.SetValue(cOffset + 458, 10, 120d);
                            dependencyFacade.SetValue(cOffset + 458, 11, 123d);
                            dependencyFacade.SetValue(cOffset + 458, 12, 153d);
                            dependencyFacade.SetValue(cOffset + 458, 13, 72d);
                            // 620/3 gets 1117, and 18..20 get 1111, 1113 and 1112. Preset 40 keeps
                            // 18..20 and moves 1117 to 23.
                            dependencyFacade.SetValue(cOffset + 620, 3, 1117d);
                            dependencyFacade.SetValue(cOffset + 620, 18, 1111d);
                            dependencyFacade.SetValue(cOffset + 620, 19, 1113d);
                            dependencyFacade.SetValue(cOffset + 620, 20, 1112d);
                            // 621/5..19 become 621/61..75 in preset 40, 56 subindices up, with the
                            // same values. For example, 5 becomes 61 and 19 becomes 75.
                            dependencyFacade.SetValue(cOffset + 621, 2, 1101d);
                            dependencyFacade.SetValue(cOffset + 621, 5, 1100d);
                            dependencyFacade.SetValue(cOffset + 621, 6, 1122d);
                            dependencyFacade.SetValue(cOffset + 621, 7, 1123d);
                            dependencyFacade.SetValue(cOffset + 621, 8, 1102d);
                            dependencyFacade.SetValue(cOffset + 621, 9, 1101d);
                            dependencyFacade.SetValue(cOffset + 621, 10, 16004d);
                            dependencyFacade.SetValue(cOffset + 621, 11, 16005d);
                            dependencyFacade.SetValue(cOffset + 621, 13, 1118d);
                            dependencyFacade.SetValue(cOffset + 621, 14, 1113d);
                            dependencyFacade.SetValue(cOffset + 621, 15, 1111d);
                            dependencyFacade.SetValue(cOffset + 621, 16, 1105d);
                            dependencyFacade.SetValue(cOffset + 621, 17, 16003d);
                            dependencyFacade.SetValue(cOffset + 621, 18, 16002d);
                            dependencyFacade.SetValue(cOffset + 621, 19, 1103d);
                            dependencyFacade.SetValue(cOffset + 621, 99, 1118d);
                            dependencyFacade.SetValue(cOffset + 621, 110, 1108d);
                            // 622/9 becomes 622/12 in preset 40.
                            dependencyFacade.SetValue(cOffset + 622, 9, 1101d);
                            dependencyFacade.SetValue(cOffset + 710, 1, 20005d);
                            dependencyFacade.SetValue(cOffset + 710, 2, 20005d);
                            dependencyFacade.SetValue(cOffset + 710, 3, 20012d);
                            dependencyFacade.SetValue(cOffset + 710, 4, 20013d);
                            dependencyFacade.SetValue(cOffset + 710, 5, 16000d);
                            dependencyFacade.SetValue(cOffset + 710, 21, 16003d);
                            dependencyFacade.SetValue(cOffset + 710, 27, 20000d);
                            dependencyFacade.SetValue(cOffset + 710, 28, 20000d);
                            // 711 values from 16013 up rise by 48 in preset 40, so 16016 at 1
                            // becomes 16064. Entries 16002..16005 and 20000 stay the same.
                            dependencyFacade.SetValue(cOffset + 711, 1, 16016d);
                            dependencyFacade.SetValue(cOffset + 711, 2, 16024d);
                            dependencyFacade.SetValue(cOffset + 711, 3, 16005d);
                            dependencyFacade.SetValue(cOffset + 711, 11, 20000d);
                            dependencyFacade.SetValue(cOffset + 711, 12, 16002d);
                            dependencyFacade.SetValue(cOffset + 711, 13, 16003d);
                            dependencyFacade.SetValue(cOffset + 711, 15, 16026d);
                            dependencyFacade.SetValue(cOffset + 711, 16, 16025d);
                            dependencyFacade.SetValue(cOffset + 711, 18, 16022d);
                            dependencyFacade.SetValue(cOffset + 711, 21, 16023d);
                            dependencyFacade.SetValue(cOffset + 711, 23, 16004d);
                            dependencyFacade.SetValue(cOffset + 711, 26, 16021d);
                            dependencyFacade.SetValue(cOffset + 711, 41, 16013d);
                            dependencyFacade.SetValue(cOffset + 711, 42, 16014d);
                            dependencyFacade.SetValue(cOffset + 711, 43, 16015d);
                            dependencyFacade.SetValue(cOffset + 711, 45, 16017d);
                            dependencyFacade.SetValue(cOffset + 711, 46, 16018d);
                            dependencyFacade.SetValue(cOffset + 711, 47, 16019d);
                            dependencyFacade.SetValue(cOffset + 711, 48, 16020d);
                            // 712/1 gets 16000 here, 16003 in preset 40 and 16005 in preset 50.
                            dependencyFacade.SetValue(cOffset + 712, 1, 16000d);
                            dependencyFacade.SetValue(cOffset + 2994, 15, 10d);
                            dependencyFacade.SetValue(cOffset + 2994, 17, 1048586d);
                            dependencyFacade.SetValue(cOffset + 2994, 103, 3276810d);
                            dependencyFacade.SetValue(cOffset + 2994, 104, 393406d);
                            dependencyFacade.SetValue(cOffset + 2994, 105, 2228234d);
                            dependencyFacade.SetValue(cOffset + 2994, 106, 1474750d);
                            dependencyFacade.SetValue(cOffset + 2994, 120, 5898250d);
                            dependencyFacade.SetValue(cOffset + 2994, 123, 2752702d);
                            dependencyFacade.SetValue(cOffset + 2994, 153, 101d);
                            dependencyFacade.SetValue(cOffset + 2994, 72, 5636286d);
                            dependencyFacade.SetValue(cOffset + 2995, 17, 67786069d);
                            dependencyFacade.SetValue(cOffset + 2995, 21, 1004885d);
                            dependencyFacade.SetValue(cOffset + 2995, 66, 4294923647d);
                            dependencyFacade.SetValue(cOffset + 2995, 109, 941599392d);
                            dependencyFacade.SetValue(cOffset + 2995, 110, 0d);
                            dependencyFacade.SetValue(cOffset + 2995, 112, 4294924279d);
                            dependencyFacade.SetValue(cOffset + 2995, 114, 4294137173d);
                            dependencyFacade.SetValue(cOffset + 2995, 115, 4294923775d);
                            dependencyFacade.SetValue(cOffset + 2995, 150, 4294923605d);
                            dependencyFacade.SetValue(cOffset + 2995, 151, 4294923605d);
                            dependencyFacade.SetValue(cOffset + 2995, 156, 4294967295d);
                            dependencyFacade.SetValue(cOffset + 2995, 157, 4294934527d);
                            dependencyFacade.SetValue(cOffset + 2995, 158, 4294923615d);
                            dependencyFacade.SetValue(cOffset + 2995, 214, 4294967285d);
                            dependencyFacade.SetValue(cOffset + 2995, 215, 4294923605d);
                            dependencyFacade.SetValue(cOffset + 2995, 216, 638050293d);
                            dependencyFacade.SetValue(cOffset + 2995, 217, 56695d);
                            dependencyFacade.SetValue(cOffset + 2995, 218, 4294505845d);
                            dependencyFacade.SetValue(cOffset + 2995, 219, 4294901763d);
                            dependencyFacade.SetValue(cOffset + 2995, 220, 4294901760d);
                            dependencyFacade.SetValue(cOffset + 2995, 221, 4294958080d);
                            dependencyFacade.SetValue(cOffset + 2995, 222, 4294907231d);
                            dependencyFacade.SetValue(cOffset + 2995, 223, 4294901760d);
                            dependencyFacade.SetValue(cOffset + 2995, 233, 4294918319d);
                            // 2000 + 30.
                            dependencyFacade.SetValue(cOffset + 8, 0, 2030);
                        }
                        // Eleven 458 entries ending with 156. 621 is used at 5..10, 19 and 20.
                        if (deviceType == 3000d)
                        {
                            for (int i = 1; i < 61; i++) { dependencyFacade.SetValue(cOffset + 458, i, 0d); }
                            dependencyFacade.SetValue(cOffset + 458, 1, 100d);
                            dependencyFacade.SetValue(cOffset + 458, 2, 101d);
                            dependencyFacade.SetValue(cOffset + 458, 3, 102d);
                            dependencyFacade.SetValue(cOffset + 458, 4, 103d);
                            dependencyFacade.SetValue(cOffset + 458, 5, 105d);
                            dependencyFacade.SetValue(cOffset + 458, 6, 104d);
                            dependencyFacade.SetValue(cOffset + 458, 7, 120d);
                            dependencyFacade.SetValue(cOffset + 458, 8, 123d);
                            dependencyFacade.SetValue(cOffset + 458, 9, 17d);
                            dependencyFacade.SetValue(cOffset + 458, 10, 15d);
                            dependencyFacade.SetValue(cOffset + 458, 11, 156d);
                            // 620/2..4 get 1200, 1205 and 1212, and move to 22..24 in preset 40.
                            dependencyFacade.SetValue(cOffset + 620, 2, 1200d);
                            dependencyFacade.SetValue(cOffset + 620, 3, 1205d);
                            dependencyFacade.SetValue(cOffset + 620, 4, 1212d);
                            dependencyFacade.SetValue(cOffset + 621, 5, 1200d);
                            dependencyFacade.SetValue(cOffset + 621, 7, 1203d);
                            dependencyFacade.SetValue(cOffset + 621, 8, 1207d);
                            dependencyFacade.SetValue(cOffset + 621, 9, 1206d);
                            dependencyFacade.SetValue(cOffset + 621, 10, 1213d);
                            // 16018/16019 at 621/19..20 become 16066/16067 at 621/75..76 in preset
                            // 40: +56 on the subindex and +48 on the value.
                            dependencyFacade.SetValue(cOffset + 621, 19, 16018d);
                            dependencyFacade.SetValue(cOffset + 621, 20, 16019d);
                            dependencyFacade.SetValue(cOffset + 621, 110, 1212d);
                            // 760/1 gets 16002 and 760/8 16003. 760/9 is written only by presets
                            // 30 to 50.
                            dependencyFacade.SetValue(cOffset + 760, 1, 16002d);
                            dependencyFacade.SetValue(cOffset + 760, 2, 20005d);
                            dependencyFacade.SetValue(cOffset + 760, 6, 20012d);
                            dependencyFacade.SetValue(cOffset + 760, 7, 20013d);
                            dependencyFacade.SetValue(cOffset + 760, 8, 16003d);
                            dependencyFacade.SetValue(cOffset + 760, 9, 16000d);
                            dependencyFacade.SetValue(cOffset + 761, 2, 16008d);
                            dependencyFacade.SetValue(cOffset + 761, 6, 16028d);
                            dependencyFacade.SetValue(cOffset + 761, 7, 20000d);
                            dependencyFacade.SetValue(cOffset + 761, 9, 16018d);
                            dependencyFacade.SetValue(cOffset + 761, 10, 16019d);
                            dependencyFacade.SetValue(cOffset + 761, 11, 16021d);
                            dependencyFacade.SetValue(cOffset + 761, 12, 16025d);
                            dependencyFacade.SetValue(cOffset + 761, 13, 16026d);
                            dependencyFacade.SetValue(cOffset + 761, 14, 16001d);
                            dependencyFacade.SetValue(cOffset + 761, 15, 16000d);
                            dependencyFacade.SetValue(cOffset + 761, 16, 16003d);
                            dependencyFacade.SetValue(cOffset + 761, 17, 16002d);
                            dependencyFacade.SetValue(cOffset + 761, 26, 16024d);
                            dependencyFacade.SetValue(cOffset + 761, 18, 16005d);
                            dependencyFacade.SetValue(cOffset + 761, 19, 16004d);
                            // 84 at 2994/156 is specific to this preset.
                            dependencyFacade.SetValue(cOffset + 2994, 156, 84);
                            dependencyFacade.SetValue(cOffset + 2994, 103, 5898249);
                            dependencyFacade.SetValue(cOffset + 2994, 104, 2883763);
                            dependencyFacade.SetValue(cOffset + 2994, 105, 2359306);
                            dependencyFacade.SetValue(cOffset + 2994, 120, 3014666);
                            dependencyFacade.SetValue(cOffset + 2994, 123, 179);
                            dependencyFacade.SetValue(cOffset + 2994, 17, 1179658);
                            dependencyFacade.SetValue(cOffset + 2994, 15, 10);
                            dependencyFacade.SetValue(cOffset + 2995, 17, 4253504853u);
                            dependencyFacade.SetValue(cOffset + 2995, 21, 1004885);
                            dependencyFacade.SetValue(cOffset + 2995, 150, 4294923605u);
                            dependencyFacade.SetValue(cOffset + 2995, 151, 4294923605u);
                            dependencyFacade.SetValue(cOffset + 2995, 156, 4294926293u);
                            dependencyFacade.SetValue(cOffset + 2995, 157, 4294964565u);
                            dependencyFacade.SetValue(cOffset + 2995, 158, 4294923647u);
                            dependencyFacade.SetValue(cOffset + 2995, 109, 404728480);
                            dependencyFacade.SetValue(cOffset + 2995, 110, 0);
                            dependencyFacade.SetValue(cOffset + 2995, 112, 4294923524u);
                            dependencyFacade.SetValue(cOffset + 2995, 114, 4294137173u);
                            dependencyFacade.SetValue(cOffset + 2995, 235, 4294923735u);
                            dependencyFacade.SetValue(cOffset + 2995, 236, 16768853);
                            dependencyFacade.SetValue(cOffset + 2995, 237, 1114109);
                            dependencyFacade.SetValue(cOffset + 2995, 238, 4290795007u);
                            dependencyFacade.SetValue(cOffset + 2995, 239, 4294901781u);
                            dependencyFacade.SetValue(cOffset + 2995, 240, 4294901760u);
                            dependencyFacade.SetValue(cOffset + 2995, 241, 4294901760u);
                            dependencyFacade.SetValue(cOffset + 2995, 242, 4294901760u);
                            // 3000 + 30.
                            dependencyFacade.SetValue(cOffset + 8, 0, 3030);
                        }
                    }
                    // Preset 40 repeats preset 30 with 126/127 for 120/123, 620 subindices +20,
                    // 621 subindices +56 and routing values from 16013 up +48.
                    if (newValue == 40d)
                    {
                        // Twelve 458 entries with 126/127 at 8/9.
                        if (deviceType == 1000d)
                        {
                            for (int i = 1; i < 61; i++) { dependencyFacade.SetValue(cOffset + 458, i, 0d); }
                            dependencyFacade.SetValue(cOffset + 458, 1, 100d);
                            dependencyFacade.SetValue(cOffset + 458, 2, 101d);
                            dependencyFacade.SetValue(cOffset + 458, 3, 102d);
                            dependencyFacade.SetValue(cOffset + 458, 4, 103d);
                            dependencyFacade.SetValue(cOffset + 458, 5, 105d);
                            dependencyFacade.SetValue(cOffset + 458, 6, 104d);
                            dependencyFacade.SetValue(cOffset + 458, 7, 106d);
                            dependencyFacade.SetValue(cOffset + 458, 8, 126d);
                            dependencyFacade.SetValue(cOffset + 458, 9, 127d);
                            dependencyFacade.SetValue(cOffset + 458, 10, 17d);
                            dependencyFacade.SetValue(cOffset + 458, 11, 15d);
                            dependencyFacade.SetValue(cOffset + 458, 12, 150d);
                            // 620/22..24 match preset 30's 620/2..4 shifted by 20.
                            dependencyFacade.SetValue(cOffset + 620, 23, 1003d);
                            dependencyFacade.SetValue(cOffset + 620, 24, 1016d);
                            dependencyFacade.SetValue(cOffset + 620, 22, 1000d);
                            dependencyFacade.SetValue(cOffset + 621, 110, 1015d);
                            dependencyFacade.SetValue(cOffset + 621, 2, 1000d);
                            dependencyFacade.SetValue(cOffset + 700, 1, 20005d);
                            // 700/1 returns to 20005, 700/2 gets 16104 and 700/7 gets 16105. None
                            // of these follows the +48 shift.
                            dependencyFacade.SetValue(cOffset + 700, 7, 16105d);
                            dependencyFacade.SetValue(cOffset + 700, 2, 16104d);
                            dependencyFacade.SetValue(cOffset + 700, 3, 20012d);
                            dependencyFacade.SetValue(cOffset + 700, 4, 20013d);
                            dependencyFacade.SetValue(cOffset + 700, 8, 16000d);
                            dependencyFacade.SetValue(cOffset + 701, 3, 16000d);
                            // 16072, 16076, 16073, 16074 and 16069 are preset 30's 16024, 16028,
                            // 16025, 16026 and 16021 plus 48.
                            dependencyFacade.SetValue(cOffset + 701, 4, 16072d);
                            dependencyFacade.SetValue(cOffset + 701, 8, 16076d);
                            dependencyFacade.SetValue(cOffset + 701, 9, 16073d);
                            dependencyFacade.SetValue(cOffset + 701, 10, 16074d);
                            dependencyFacade.SetValue(cOffset + 701, 21, 16002d);
                            dependencyFacade.SetValue(cOffset + 701, 22, 16003d);
                            dependencyFacade.SetValue(cOffset + 701, 2, 16008d);
                            dependencyFacade.SetValue(cOffset + 701, 6, 16069d);
                            dependencyFacade.SetValue(cOffset + 701, 34, 20000d);
                            // 122 at 2994/150 here and in preset 50.
                            dependencyFacade.SetValue(cOffset + 2994, 150, 122);
                            dependencyFacade.SetValue(cOffset + 2994, 103, 4587576);
                            dependencyFacade.SetValue(cOffset + 2994, 104, 524477);
                            dependencyFacade.SetValue(cOffset + 2994, 105, 2490378);
                            dependencyFacade.SetValue(cOffset + 2994, 106, 1376445);
                            dependencyFacade.SetValue(cOffset + 2994, 126, 3145738);
                            dependencyFacade.SetValue(cOffset + 2994, 127, 217);
                            dependencyFacade.SetValue(cOffset + 2994, 17, 1310730);
                            dependencyFacade.SetValue(cOffset + 2994, 15, 10);
                            dependencyFacade.SetValue(cOffset + 2995, 17, 4253504853u);
                            dependencyFacade.SetValue(cOffset + 2995, 21, 1004885);
                            dependencyFacade.SetValue(cOffset + 2995, 109, 2075296);
                            dependencyFacade.SetValue(cOffset + 2995, 110, 0);
                            dependencyFacade.SetValue(cOffset + 2995, 112, 4294923271u);
                            dependencyFacade.SetValue(cOffset + 2995, 114, 4294137173u);
                            dependencyFacade.SetValue(cOffset + 2995, 115, 4294923523u);
                            // 2995/165..174 take the place of preset 30's 150..158 block.
                            dependencyFacade.SetValue(cOffset + 2995, 165, 3103806805u);
                            dependencyFacade.SetValue(cOffset + 2995, 166, 4294923605u);
                            dependencyFacade.SetValue(cOffset + 2995, 167, 2053461);
                            dependencyFacade.SetValue(cOffset + 2995, 168, 4294901760u);
                            dependencyFacade.SetValue(cOffset + 2995, 169, 4294901760u);
                            dependencyFacade.SetValue(cOffset + 2995, 170, 4294923607u);
                            dependencyFacade.SetValue(cOffset + 2995, 171, 4294923605u);
                            dependencyFacade.SetValue(cOffset + 2995, 172, 4294903165u);
                            dependencyFacade.SetValue(cOffset + 2995, 173, 4294901760u);
                            dependencyFacade.SetValue(cOffset + 2995, 174, 4294923605u);
                            dependencyFacade.SetValue(cOffset + 2995, 200, 4244627421u);
                            dependencyFacade.SetValue(cOffset + 2995, 201, 2056149);
                            dependencyFacade.SetValue(cOffset + 2995, 202, 524368);
                            dependencyFacade.SetValue(cOffset + 2995, 203, 4294706496u);
                            dependencyFacade.SetValue(cOffset + 2995, 204, 4294901760u);
                            dependencyFacade.SetValue(cOffset + 2995, 205, 4294901760u);
                            dependencyFacade.SetValue(cOffset + 2995, 211, 4294903111u);
                            dependencyFacade.SetValue(cOffset + 2995, 212, 4294901760u);
                            dependencyFacade.SetValue(cOffset + 2995, 213, 4294923600u);
                            // 1000 + 40.
                            dependencyFacade.SetValue(cOffset + 8, 0, 1040);
                        }
                        // Thirteen 458 entries with 72 after the 153 marker, as in preset 30.
                        if (deviceType == 2000d)
                        {
                            for (int i = 1; i < 61; i++) { dependencyFacade.SetValue(cOffset + 458, i, 0d); }
                            dependencyFacade.SetValue(cOffset + 458, 1, 101d);
                            dependencyFacade.SetValue(cOffset + 458, 2, 100d);
                            dependencyFacade.SetValue(cOffset + 458, 3, 102d);
                            dependencyFacade.SetValue(cOffset + 458, 4, 15d);
                            dependencyFacade.SetValue(cOffset + 458, 5, 17d);
                            dependencyFacade.SetValue(cOffset + 458, 6, 105d);
                            dependencyFacade.SetValue(cOffset + 458, 7, 103d);
                            dependencyFacade.SetValue(cOffset + 458, 8, 104d);
                            dependencyFacade.SetValue(cOffset + 458, 9, 106d);
                            dependencyFacade.SetValue(cOffset + 458, 10, 126d);
                            dependencyFacade.SetValue(cOffset + 458, 11, 127d);
                            dependencyFacade.SetValue(cOffset + 458, 12, 153d);
                            dependencyFacade.SetValue(cOffset + 458, 13, 72d);
                            // 620 keeps preset 30's 18..20 and moves 1117 to 23. 26 gets 1105,
                            // which preset 30 does not write.
                            dependencyFacade.SetValue(cOffset + 620, 18, 1111d);
                            dependencyFacade.SetValue(cOffset + 620, 19, 1113d);
                            dependencyFacade.SetValue(cOffset + 620, 20, 1112d);
                            dependencyFacade.SetValue(cOffset + 620, 23, 1117d);
                            dependencyFacade.SetValue(cOffset + 620, 26, 1105d);
                            dependencyFacade.SetValue(cOffset + 621, 2, 1101d);
                            // 621/61..75 hold preset 30's 621/5..19 values in the same order.
                            dependencyFacade.SetValue(cOffset + 621, 61, 1100d);
                            dependencyFacade.SetValue(cOffset + 621, 62, 1122d);
                            dependencyFacade.SetValue(cOffset + 621, 63, 1123d);
                            dependencyFacade.SetValue(cOffset + 621, 64, 1102d);
                            dependencyFacade.SetValue(cOffset + 621, 65, 1101d);
                            dependencyFacade.SetValue(cOffset + 621, 66, 16004d);
                            dependencyFacade.SetValue(cOffset + 621, 67, 16005d);
                            dependencyFacade.SetValue(cOffset + 621, 69, 1118d);
                            dependencyFacade.SetValue(cOffset + 621, 70, 1113d);
                            dependencyFacade.SetValue(cOffset + 621, 71, 1111d);
                            dependencyFacade.SetValue(cOffset + 621, 72, 1105d);
                            dependencyFacade.SetValue(cOffset + 621, 73, 16003d);
                            dependencyFacade.SetValue(cOffset + 621, 74, 16002d);
                            dependencyFacade.SetValue(cOffset + 621, 75, 1103d);
                            dependencyFacade.SetValue(cOffset + 621, 99, 1118d);
                            dependencyFacade.SetValue(cOffset + 621, 110, 1108d);
                            // 622/12 gets 1101 where preset 30 uses 622/9.
                            dependencyFacade.SetValue(cOffset + 622, 12, 1101d);
                            dependencyFacade.SetValue(cOffset + 710, 1, 20005d);
                            dependencyFacade.SetValue(cOffset + 710, 2, 20005d);
                            dependencyFacade.SetValue(cOffset + 710, 3, 20012d);
                            dependencyFacade.SetValue(cOffset + 710, 4, 20013d);
                            dependencyFacade.SetValue(cOffset + 710, 5, 16000d);
                            dependencyFacade.SetValue(cOffset + 710, 21, 16105d);
                            dependencyFacade.SetValue(cOffset + 710, 27, 20000d);
                            dependencyFacade.SetValue(cOffset + 710, 28, 20000d);
                            // Preset 30's 711 values from 16013 up, plus 48. Subindex 3 keeps
                            // 16005, and 12, 13 and 23 keep 16002, 16003 and 16004.
                            dependencyFacade.SetValue(cOffset + 711, 1, 16064d);
                            dependencyFacade.SetValue(cOffset + 711, 2, 16072d);
                            dependencyFacade.SetValue(cOffset + 711, 3, 16005d);
                            dependencyFacade.SetValue(cOffset + 711, 11, 20000d);
                            dependencyFacade.SetValue(cOffset + 711, 12, 16002d);
                            dependencyFacade.SetValue(cOffset + 711, 13, 16003d);
                            dependencyFacade.SetValue(cOffset + 711, 15, 16074d);
                            dependencyFacade.SetValue(cOffset + 711, 16, 16073d);
                            dependencyFacade.SetValue(cOffset + 711, 18, 16070d);
                            dependencyFacade.SetValue(cOffset + 711, 21, 16071d);
                            dependencyFacade.SetValue(cOffset + 711, 23, 16004d);
                            dependencyFacade.SetValue(cOffset + 711, 26, 16069d);
                            dependencyFacade.SetValue(cOffset + 711, 41, 16061d);
                            dependencyFacade.SetValue(cOffset + 711, 42, 16062d);
                            dependencyFacade.SetValue(cOffset + 711, 43, 16063d);
                            dependencyFacade.SetValue(cOffset + 711, 45, 16065d);
                            dependencyFacade.SetValue(cOffset + 711, 46, 16066d);
                            dependencyFacade.SetValue(cOffset + 711, 47, 16067d);
                            dependencyFacade.SetValue(cOffset + 711, 48, 16068d);
                            // 712/1 gets 16003 here.
                            dependencyFacade.SetValue(cOffset + 712, 1, 16003d);
                            dependencyFacade.SetValue(cOffset + 2994, 15, 10d);
                            dependencyFacade.SetValue(cOffset + 2994, 17, 1048586d);
                            dependencyFacade.SetValue(cOffset + 2994, 103, 3276810d);
                            dependencyFacade.SetValue(cOffset + 2994, 104, 393406d);
                            dependencyFacade.SetValue(cOffset + 2994, 105, 2228234d);
                            dependencyFacade.SetValue(cOffset + 2994, 106, 1474750d);
                            dependencyFacade.SetValue(cOffset + 2994, 126, 5898250d);
                            dependencyFacade.SetValue(cOffset + 2994, 127, 2621630d);
                            dependencyFacade.SetValue(cOffset + 2994, 153, 101d);
                            dependencyFacade.SetValue(cOffset + 2994, 72, 9175230d);
                            dependencyFacade.SetValue(cOffset + 2995, 17, 67786069d);
                            dependencyFacade.SetValue(cOffset + 2995, 21, 1004885d);
                            dependencyFacade.SetValue(cOffset + 2995, 66, 4294923647d);
                            dependencyFacade.SetValue(cOffset + 2995, 109, 941599392d);
                            dependencyFacade.SetValue(cOffset + 2995, 110, 0d);
                            dependencyFacade.SetValue(cOffset + 2995, 112, 4294924279d);
                            dependencyFacade.SetValue(cOffset + 2995, 114, 4294137173d);
                            dependencyFacade.SetValue(cOffset + 2995, 115, 4294923775d);
                            dependencyFacade.SetValue(cOffset + 2995, 165, 1073698133d);
                            dependencyFacade.SetValue(cOffset + 2995, 166, 4294923605d);
                            dependencyFacade.SetValue(cOffset + 2995, 167, 2053461d);
                            dependencyFacade.SetValue(cOffset + 2995, 168, 4294180863d);
                            dependencyFacade.SetValue(cOffset + 2995, 169, 4294950911d);
                            dependencyFacade.SetValue(cOffset + 2995, 170, 4294934527d);
                            dependencyFacade.SetValue(cOffset + 2995, 171, 4294934525d);
                            dependencyFacade.SetValue(cOffset + 2995, 172, 4294946807d);
                            dependencyFacade.SetValue(cOffset + 2995, 173, 4294912680d);
                            dependencyFacade.SetValue(cOffset + 2995, 174, 4294923527d);
                            dependencyFacade.SetValue(cOffset + 2995, 214, 4294967285d);
                            dependencyFacade.SetValue(cOffset + 2995, 215, 4294923605d);
                            dependencyFacade.SetValue(cOffset + 2995, 216, 638050293d);
                            dependencyFacade.SetValue(cOffset + 2995, 217, 23927d);
                            dependencyFacade.SetValue(cOffset + 2995, 218, 4294505845d);
                            dependencyFacade.SetValue(cOffset + 2995, 219, 4294901763d);
                            dependencyFacade.SetValue(cOffset + 2995, 220, 4294901760d);
                            dependencyFacade.SetValue(cOffset + 2995, 221, 4294958080d);
                            dependencyFacade.SetValue(cOffset + 2995, 222, 4294907231d);
                            dependencyFacade.SetValue(cOffset + 2995, 223, 4294901760d);
                            dependencyFacade.SetValue(cOffset + 2995, 233, 4294918319d);
                            // 2000 + 40.
                            dependencyFacade.SetValue(cOffset + 8, 0, 2040);
                        }
                        // Eleven 458 entries. 620 and 621 follow preset 30's variant-3000 layout
                        // shifted by 20 and 56 subindices.
                        if (deviceType == 3000d)
                        {
                            for (int i = 1; i < 61; i++) { dependencyFacade.SetValue(cOffset + 458, i, 0d); }
                            dependencyFacade.SetValue(cOffset + 458, 1, 100d);
                            dependencyFacade.SetValue(cOffset + 458, 2, 101d);
                            dependencyFacade.SetValue(cOffset + 458, 3, 102d);
                            dependencyFacade.SetValue(cOffset + 458, 4, 103d);
                            dependencyFacade.SetValue(cOffset + 458, 5, 105d);
                            dependencyFacade.SetValue(cOffset + 458, 6, 104d);
                            dependencyFacade.SetValue(cOffset + 458, 7, 126d);
                            dependencyFacade.SetValue(cOffset + 458, 8, 127d);
                            dependencyFacade.SetValue(cOffset + 458, 9, 17d);
                            dependencyFacade.SetValue(cOffset + 458, 10, 15d);
                            dependencyFacade.SetValue(cOffset + 458, 11, 156d);
                            // 620/22..24 match preset 30's 2..4.
                            dependencyFacade.SetValue(cOffset + 620, 22, 1200d);
                            dependencyFacade.SetValue(cOffset + 620, 23, 1205d);
                            dependencyFacade.SetValue(cOffset + 620, 24, 1212d);
                            dependencyFacade.SetValue(cOffset + 621, 61, 1200d);
                            dependencyFacade.SetValue(cOffset + 621, 63, 1203d);
                            dependencyFacade.SetValue(cOffset + 621, 64, 1207d);
                            dependencyFacade.SetValue(cOffset + 621, 65, 1206d);
                            dependencyFacade.SetValue(cOffset + 621, 66, 1213d);
                            // 16066/16067 are preset 30's 16018/16019 plus 48, and they sit 56
                            // subindices higher.
                            dependencyFacade.SetValue(cOffset + 621, 75, 16066d);
                            dependencyFacade.SetValue(cOffset + 621, 76, 16067d);
                            dependencyFacade.SetValue(cOffset + 621, 110, 1212d);
                            dependencyFacade.SetValue(cOffset + 760, 1, 20005d);
                            dependencyFacade.SetValue(cOffset + 760, 2, 16104d);
                            dependencyFacade.SetValue(cOffset + 760, 6, 20012d);
                            dependencyFacade.SetValue(cOffset + 760, 7, 20013d);
                            dependencyFacade.SetValue(cOffset + 760, 8, 16105d);
                            dependencyFacade.SetValue(cOffset + 760, 9, 16000d);
                            // In this branch 16008 goes to 761/1. The other variant-3000 branches
                            // write it at 761/2, which stays zero from the clear here.
                            dependencyFacade.SetValue(cOffset + 761, 1, 16008d);
                            dependencyFacade.SetValue(cOffset + 761, 6, 16076d);
                            dependencyFacade.SetValue(cOffset + 761, 7, 20000d);
                            dependencyFacade.SetValue(cOffset + 761, 9, 16066d);
                            dependencyFacade.SetValue(cOffset + 761, 10, 16067d);
                            dependencyFacade.SetValue(cOffset + 761, 11, 16069d);
                            dependencyFacade.SetValue(cOffset + 761, 12, 16073d);
                            dependencyFacade.SetValue(cOffset + 761, 13, 16074d);
                            dependencyFacade.SetValue(cOffset + 761, 14, 16001d);
                            dependencyFacade.SetValue(cOffset + 761, 15, 16000d);
                            dependencyFacade.SetValue(cOffset + 761, 16, 16003d);
                            dependencyFacade.SetValue(cOffset + 761, 17, 16002d);
                            dependencyFacade.SetValue(cOffset + 761, 26, 16072d);
                            dependencyFacade.SetValue(cOffset + 761, 18, 16005d);
                            dependencyFacade.SetValue(cOffset + 761, 19, 16004d);
                            // 148 at 2994/156 here and in preset 50.
                            dependencyFacade.SetValue(cOffset + 2994, 156, 148);
                            dependencyFacade.SetValue(cOffset + 2994, 103, 4456504);
                            dependencyFacade.SetValue(cOffset + 2994, 104, 2228432);
                            dependencyFacade.SetValue(cOffset + 2994, 105, 2359306);
                            dependencyFacade.SetValue(cOffset + 2994, 126, 3014666);
                            dependencyFacade.SetValue(cOffset + 2994, 127, 258);
                            dependencyFacade.SetValue(cOffset + 2994, 17, 1179658);
                            dependencyFacade.SetValue(cOffset + 2994, 15, 10);
                            dependencyFacade.SetValue(cOffset + 2995, 17, 4253504853u);
                            dependencyFacade.SetValue(cOffset + 2995, 21, 1004885);
                            dependencyFacade.SetValue(cOffset + 2995, 114, 4294137173u);
                            dependencyFacade.SetValue(cOffset + 2995, 109, 404728480);
                            dependencyFacade.SetValue(cOffset + 2995, 110, 0);
                            dependencyFacade.SetValue(cOffset + 2995, 112, 4294923524u);
                            dependencyFacade.SetValue(cOffset + 2995, 115, 4294923523u);
                            // 2995/165..174 replace preset 30's 150..158 here as in variant 1000.
                            dependencyFacade.SetValue(cOffset + 2995, 165, 3110098261u);
                            dependencyFacade.SetValue(cOffset + 2995, 166, 4294923605u);
                            dependencyFacade.SetValue(cOffset + 2995, 167, 2053461);
                            dependencyFacade.SetValue(cOffset + 2995, 168, 4294905841u);
                            dependencyFacade.SetValue(cOffset + 2995, 169, 4294963200u);
                            dependencyFacade.SetValue(cOffset + 2995, 170, 4294923607u);
                            dependencyFacade.SetValue(cOffset + 2995, 171, 4294923605u);
                            dependencyFacade.SetValue(cOffset + 2995, 172, 4294903165u);
                            dependencyFacade.SetValue(cOffset + 2995, 173, 4294901760u);
                            dependencyFacade.SetValue(cOffset + 2995, 174, 4294923605u);
                            dependencyFacade.SetValue(cOffset + 2995, 235, 4294923645u);
                            dependencyFacade.SetValue(cOffset + 2995, 236, 16768853);
                            dependencyFacade.SetValue(cOffset + 2995, 237, 1114109);
                            dependencyFacade.SetValue(cOffset + 2995, 238, 4290795007u);
                            dependencyFacade.SetValue(cOffset + 2995, 239, 4294901813u);
                            dependencyFacade.SetValue(cOffset + 2995, 240, 4294901760u);
                            dependencyFacade.SetValue(cOffset + 2995, 241, 4294901760u);
                            dependencyFacade.SetValue(cOffset + 2995, 242, 4294901760u);
                            // 3000 + 40.
                            dependencyFacade.SetValue(cOffset + 8, 0, 3040);
                        }
                    }
                    // Preset 50 adds 458 entries 248, 118, 119 and 249, writes 620 from 73 and 621
                    // from 129 upward, and uses 16142..16184 routing sources.
                    if (newValue == 50d)
                    {
                        // Fourteen 458 entries, the longest variant-1000 list, with 248, 118, 119
                        // and 249 at 8..11.
                        if (deviceType == 1000d)
                        {
                            for (int i = 1; i < 61; i++) { dependencyFacade.SetValue(cOffset + 458, i, 0d); }
                            dependencyFacade.SetValue(cOffset + 458, 1, 100d);
                            dependencyFacade.SetValue(cOffset + 458, 2, 101d);
                            dependencyFacade.SetValue(cOffset + 458, 3, 102d);
                            dependencyFacade.SetValue(cOffset + 458, 4, 103d);
                            dependencyFacade.SetValue(cOffset + 458, 5, 105d);
                            dependencyFacade.SetValue(cOffset + 458, 6, 104d);
                            dependencyFacade.SetValue(cOffset + 458, 7, 106d);
                            // 248 and 249 each have a matching 2994 entry below, and so do 118 and
                            // 119.
                            dependencyFacade.SetValue(cOffset + 458, 8, 248d);
                            dependencyFacade.SetValue(cOffset + 458, 9, 118d);
                            dependencyFacade.SetValue(cOffset + 458, 10, 119d);
                            dependencyFacade.SetValue(cOffset + 458, 11, 249d);
                            dependencyFacade.SetValue(cOffset + 458, 12, 17d);
                            dependencyFacade.SetValue(cOffset + 458, 13, 15d);
                            dependencyFacade.SetValue(cOffset + 458, 14, 150d);
                            // 620/73 and 80..83 are used only by preset 50. 82 gets 16125 in all
                            // three variants.
                            dependencyFacade.SetValue(cOffset + 620, 73, 1000d);
                            dependencyFacade.SetValue(cOffset + 620, 80, 1016d);
                            dependencyFacade.SetValue(cOffset + 620, 81, 1003d);
                            dependencyFacade.SetValue(cOffset + 620, 82, 16125d);
                            dependencyFacade.SetValue(cOffset + 620, 83, 1002d);
                            dependencyFacade.SetValue(cOffset + 621, 2, 1000d);
                            dependencyFacade.SetValue(cOffset + 621, 110, 1015d);
                            // 621/129, 132 and 133 are used here. 621/163 gets 16173 in all three
                            // variants of this preset.
                            dependencyFacade.SetValue(cOffset + 621, 129, 1001d);
                            dependencyFacade.SetValue(cOffset + 621, 132, 1002d);
                            dependencyFacade.SetValue(cOffset + 621, 133, 1000d);
                            dependencyFacade.SetValue(cOffset + 621, 163, 16173d);
                            dependencyFacade.SetValue(cOffset + 700, 1, 20005d);
                            // 700/2 gets 16150 and 700/7 16158, values that variant 2000 writes to
                            // 710/2 and 5 and variant 3000 to 760/2 and 8.
                            dependencyFacade.SetValue(cOffset + 700, 2, 16150d);
                            dependencyFacade.SetValue(cOffset + 700, 3, 20012d);
                            dependencyFacade.SetValue(cOffset + 700, 4, 20013d);
                            dependencyFacade.SetValue(cOffset + 700, 7, 16158d);
                            dependencyFacade.SetValue(cOffset + 700, 8, 16000d);
                            // 701/2 gets 16142 in this preset, where every other variant-1000
                            // preset writes 16008.
                            dependencyFacade.SetValue(cOffset + 701, 2, 16142d);
                            dependencyFacade.SetValue(cOffset + 701, 3, 16000d);
                            dependencyFacade.SetValue(cOffset + 701, 8, 16182d);
                            dependencyFacade.SetValue(cOffset + 701, 9, 16180d);
                            dependencyFacade.SetValue(cOffset + 701, 10, 16181d);
                            dependencyFacade.SetValue(cOffset + 701, 20, 16184d);
                            dependencyFacade.SetValue(cOffset + 701, 34, 20000d);
                            // 2994/248 and 249 are written only in this preset.
                            dependencyFacade.SetValue(cOffset + 2994, 150, 122);
                            dependencyFacade.SetValue(cOffset + 2994, 103, 6291508);
                            dependencyFacade.SetValue(cOffset + 2994, 104, 1147069);
                            dependencyFacade.SetValue(cOffset + 2994, 105, 2490378);
                            dependencyFacade.SetValue(cOffset + 2994, 106, 1376445);
                            dependencyFacade.SetValue(cOffset + 2994, 118, 3145738);
                            dependencyFacade.SetValue(cOffset + 2994, 119, 217);
                            // 2994/17 gets 1179701 here, against 1310730 in the other variant-1000
                            // presets that write it.
                            dependencyFacade.SetValue(cOffset + 2994, 248, 3670068);
                            dependencyFacade.SetValue(cOffset + 2994, 249, 7733258);
                            dependencyFacade.SetValue(cOffset + 2994, 17, 1179701);
                            dependencyFacade.SetValue(cOffset + 2994, 15, 10);
                            dependencyFacade.SetValue(cOffset + 2995, 17, 4253504853u);
                            dependencyFacade.SetValue(cOffset + 2995, 21, 1004885);
                            dependencyFacade.SetValue(cOffset + 2995, 114, 4294137173u);
                            dependencyFacade.SetValue(cOffset + 2995, 109, 2075296);
                            dependencyFacade.SetValue(cOffset + 2995, 110, 0);
                            dependencyFacade.SetValue(cOffset + 2995, 112, 4294923319u);
                            // 2995/134 and 136 are written first here, in the variant-1000 and
                            // variant-3000 branches of this preset.
                            dependencyFacade.SetValue(cOffset + 2995, 136, 4294923605u);
                            dependencyFacade.SetValue(cOffset + 2995, 134, 4294923605u);
                            dependencyFacade.SetValue(cOffset + 2995, 175, 4294923605u);
                            dependencyFacade.SetValue(cOffset + 2995, 176, 4294923605u);
                            dependencyFacade.SetValue(cOffset + 2995, 177, 4294726997u);
                            dependencyFacade.SetValue(cOffset + 2995, 178, 4294934013u);
                            dependencyFacade.SetValue(cOffset + 2995, 179, 4294967167u);
                            dependencyFacade.SetValue(cOffset + 2995, 180, 4294959103u);
                            dependencyFacade.SetValue(cOffset + 2995, 181, 4294923647u);
                            dependencyFacade.SetValue(cOffset + 2995, 182, 4294923600u);
                            dependencyFacade.SetValue(cOffset + 2995, 200, 4244627421u);
                            dependencyFacade.SetValue(cOffset + 2995, 201, 2097109);
                            dependencyFacade.SetValue(cOffset + 2995, 202, 524368);
                            dependencyFacade.SetValue(cOffset + 2995, 203, 4294705344u);
                            dependencyFacade.SetValue(cOffset + 2995, 204, 4294901760u);
                            dependencyFacade.SetValue(cOffset + 2995, 205, 4294901760u);
                            dependencyFacade.SetValue(cOffset + 2995, 211, 4294903111u);
                            dependencyFacade.SetValue(cOffset + 2995, 212, 4294901760u);
                            dependencyFacade.SetValue(cOffset + 2995, 213, 4294923600u);
                            // 1000 + 50.
                            dependencyFacade.SetValue(cOffset + 8, 0, 1050);
                        }
                        // Fifteen 458 entries including 114, the most of any variant-2000 list,
                        // with 72 after the 153 marker.
                        if (deviceType == 2000d)
                        {
                            for (int i = 1; i < 61; i++) { dependencyFacade.SetValue(cOffset + 458, i, 0d); }
                            dependencyFacade.SetValue(cOffset + 458, 1, 101d);
                            dependencyFacade.SetValue(cOffset + 458, 2, 100d);
                            dependencyFacade.SetValue(cOffset + 458, 3, 102d);
                            dependencyFacade.SetValue(cOffset + 458, 4, 15d);
                            dependencyFacade.SetValue(cOffset + 458, 5, 17d);
                            // 249 is at 6 and 248 at 10 in this list, unlike the 1000 and 3000
                            // lists where 248 comes first.
                            dependencyFacade.SetValue(cOffset + 458, 6, 249d);
                            dependencyFacade.SetValue(cOffset + 458, 7, 103d);
                            dependencyFacade.SetValue(cOffset + 458, 8, 104d);
                            dependencyFacade.SetValue(cOffset + 458, 9, 106d);
                            dependencyFacade.SetValue(cOffset + 458, 10, 248d);
                            dependencyFacade.SetValue(cOffset + 458, 11, 114d);
                            dependencyFacade.SetValue(cOffset + 458, 12, 118d);
                            dependencyFacade.SetValue(cOffset + 458, 13, 119d);
                            dependencyFacade.SetValue(cOffset + 458, 14, 153d);
                            dependencyFacade.SetValue(cOffset + 458, 15, 72d);
                            // 620 keeps 18..20 and then uses 74..78 and 81..83.
                            dependencyFacade.SetValue(cOffset + 620, 18, 1111d);
                            dependencyFacade.SetValue(cOffset + 620, 19, 1113d);
                            dependencyFacade.SetValue(cOffset + 620, 20, 1112d);
                            dependencyFacade.SetValue(cOffset + 620, 74, 1117d);
                            dependencyFacade.SetValue(cOffset + 620, 75, 1128d);
                            dependencyFacade.SetValue(cOffset + 620, 76, 1129d);
                            dependencyFacade.SetValue(cOffset + 620, 77, 1109d);
                            dependencyFacade.SetValue(cOffset + 620, 78, 1110d);
                            dependencyFacade.SetValue(cOffset + 620, 81, 1105d);
                            dependencyFacade.SetValue(cOffset + 620, 82, 16125d);
                            dependencyFacade.SetValue(cOffset + 620, 83, 1103d);
                            // 621/2 and 99 get 16174 and 16175, where presets 10 to 40 write 1101
                            // and 1118.
                            dependencyFacade.SetValue(cOffset + 621, 2, 16174d);
                            dependencyFacade.SetValue(cOffset + 621, 99, 16175d);
                            dependencyFacade.SetValue(cOffset + 621, 110, 1108d);
                            dependencyFacade.SetValue(cOffset + 621, 129, 1100d);
                            dependencyFacade.SetValue(cOffset + 621, 130, 1122d);
                            dependencyFacade.SetValue(cOffset + 621, 131, 1123d);
                            dependencyFacade.SetValue(cOffset + 621, 132, 1102d);
                            dependencyFacade.SetValue(cOffset + 621, 133, 1101d);
                            dependencyFacade.SetValue(cOffset + 621, 134, 16004d);
                            dependencyFacade.SetValue(cOffset + 621, 135, 16005d);
                            dependencyFacade.SetValue(cOffset + 621, 137, 1118d);
                            dependencyFacade.SetValue(cOffset + 621, 138, 1113d);
                            dependencyFacade.SetValue(cOffset + 621, 139, 1111d);
                            dependencyFacade.SetValue(cOffset + 621, 140, 1105d);
                            dependencyFacade.SetValue(cOffset + 621, 141, 1129d);
                            dependencyFacade.SetValue(cOffset + 621, 142, 16002d);
                            dependencyFacade.SetValue(cOffset + 621, 143, 16003d);
                            dependencyFacade.SetValue(cOffset + 621, 144, 1103d);
                            dependencyFacade.SetValue(cOffset + 621, 163, 16173d);
                            // 710 gains 16154/16155 at 7/8 and 16152/16153 at 30/31. Subindex 31
                            // is the last one the 710 clear reaches, since that loop stops at 32.
                            dependencyFacade.SetValue(cOffset + 710, 1, 20005d);
                            dependencyFacade.SetValue(cOffset + 710, 2, 16150d);
                            dependencyFacade.SetValue(cOffset + 710, 3, 20012d);
                            dependencyFacade.SetValue(cOffset + 710, 4, 20013d);
                            dependencyFacade.SetValue(cOffset + 710, 5, 16158d);
                            dependencyFacade.SetValue(cOffset + 710, 7, 16154d);
                            dependencyFacade.SetValue(cOffset + 710, 8, 16155d);
                            dependencyFacade.SetValue(cOffset + 710, 21, 16151d);
                            dependencyFacade.SetValue(cOffset + 710, 27, 20000d);
                            dependencyFacade.SetValue(cOffset + 710, 28, 20000d);
                            dependencyFacade.SetValue(cOffset + 710, 30, 16152d);
                            dependencyFacade.SetValue(cOffset + 710, 31, 16153d);
                            // 711 holds 16180..16182 at 4..6 and 16184 at 10. 16142 at 2 replaces
                            // the usual 16008.
                            dependencyFacade.SetValue(cOffset + 711, 2, 16142d);
                            dependencyFacade.SetValue(cOffset + 711, 4, 16182d);
                            dependencyFacade.SetValue(cOffset + 711, 5, 16180d);
                            dependencyFacade.SetValue(cOffset + 711, 6, 16181d);
                            dependencyFacade.SetValue(cOffset + 711, 10, 16184d);
                            dependencyFacade.SetValue(cOffset + 711, 11, 20000d);
                            dependencyFacade.SetValue(cOffset + 711, 12, 16002d);
                            dependencyFacade.SetValue(cOffset + 711, 13, 16003d);
                            dependencyFacade.SetValue(cOffset + 711, 23, 16004d);
                            // 712/1 gets 16005 here.
                            dependencyFacade.SetValue(cOffset + 712, 1, 16005d);
                            dependencyFacade.SetValue(cOffset + 2994, 15, 10d);
                            dependencyFacade.SetValue(cOffset + 2994, 17, 1048586d);
                            dependencyFacade.SetValue(cOffset + 2994, 249, 11403274d);
                            dependencyFacade.SetValue(cOffset + 2994, 103, 3276810d);
                            dependencyFacade.SetValue(cOffset + 2994, 104, 4587738d);
                            dependencyFacade.SetValue(cOffset + 2994, 106, 1474750d);
                            dependencyFacade.SetValue(cOffset + 2994, 248, 7340086d);
                            // 2994/114 matches the 114 added to this 458 list.
                            dependencyFacade.SetValue(cOffset + 2994, 114, 10485770d);
                            dependencyFacade.SetValue(cOffset + 2994, 118, 5898250d);
                            dependencyFacade.SetValue(cOffset + 2994, 119, 218d);
                            dependencyFacade.SetValue(cOffset + 2994, 153, 101d);
                            dependencyFacade.SetValue(cOffset + 2994, 72, 5112026d);
                            // 2995 entries in this branch include 134, 136 and 140 and the
                            // 175..182 block. 234 at the end is written only here.
                            dependencyFacade.SetValue(cOffset + 2995, 17, 67786069d);
                            dependencyFacade.SetValue(cOffset + 2995, 21, 1004885d);
                            dependencyFacade.SetValue(cOffset + 2995, 136, 4294923647d);
                            dependencyFacade.SetValue(cOffset + 2995, 109, 941599392d);
                            dependencyFacade.SetValue(cOffset + 2995, 110, 0d);
                            dependencyFacade.SetValue(cOffset + 2995, 112, 4294926335d);
                            dependencyFacade.SetValue(cOffset + 2995, 115, 4294923775d);
                            dependencyFacade.SetValue(cOffset + 2995, 134, 4294923605d);
                            dependencyFacade.SetValue(cOffset + 2995, 140, 4294923605d);
                            dependencyFacade.SetValue(cOffset + 2995, 66, 4294923647d);
                            dependencyFacade.SetValue(cOffset + 2995, 175, 4294923605d);
                            dependencyFacade.SetValue(cOffset + 2995, 176, 4294923605d);
                            dependencyFacade.SetValue(cOffset + 2995, 177, 4294923605d);
                            dependencyFacade.SetValue(cOffset + 2995, 178, 4294934013d);
                            dependencyFacade.SetValue(cOffset + 2995, 179, 4294967167d);
                            dependencyFacade.SetValue(cOffset + 2995, 180, 4294926333d);
                            dependencyFacade.SetValue(cOffset + 2995, 181, 4294923647d);
                            dependencyFacade.SetValue(cOffset + 2995, 182, 4294923605d);
                            dependencyFacade.SetValue(cOffset + 2995, 214, 4294966781d);
                            dependencyFacade.SetValue(cOffset + 2995, 215, 4294956535d);
                            dependencyFacade.SetValue(cOffset + 2995, 216, 638050303d);
                            dependencyFacade.SetValue(cOffset + 2995, 217, 2153847d);
                            dependencyFacade.SetValue(cOffset + 2995, 218, 4294505845d);
                            dependencyFacade.SetValue(cOffset + 2995, 219, 4294901763d);
                            dependencyFacade.SetValue(cOffset + 2995, 220, 4294901760d);
                            dependencyFacade.SetValue(cOffset + 2995, 221, 4294958080d);
                            dependencyFacade.SetValue(cOffset + 2995, 222, 4294907231d);
                            dependencyFacade.SetValue(cOffset + 2995, 223, 4294901760d);
                            dependencyFacade.SetValue(cOffset + 2995, 233, 4294918319d);
                            dependencyFacade.SetValue(cOffset + 2995, 234, 4294923615d);
                            // 2000 + 50.
                            dependencyFacade.SetValue(cOffset + 8, 0, 2050);
                        }
                        // Thirteen 458 entries with 248, 118, 119 and 249 at 7..10, matching the
                        // variant-1000 order without 106.
                        if (deviceType == 3000d)
                        {
                            for (int i = 1; i < 61; i++) { dependencyFacade.SetValue(cOffset + 458, i, 0d); }
                            dependencyFacade.SetValue(cOffset + 458, 1, 100d);
                            dependencyFacade.SetValue(cOffset + 458, 2, 101d);
                            dependencyFacade.SetValue(cOffset + 458, 3, 102d);
                            dependencyFacade.SetValue(cOffset + 458, 4, 103d);
                            dependencyFacade.SetValue(cOffset + 458, 5, 105d);
                            dependencyFacade.SetValue(cOffset + 458, 6, 104d);
                            dependencyFacade.SetValue(cOffset + 458, 7, 248d);
                            dependencyFacade.SetValue(cOffset + 458, 8, 118d);
                            dependencyFacade.SetValue(cOffset + 458, 9, 119d);
                            dependencyFacade.SetValue(cOffset + 458, 10, 249d);
                            dependencyFacade.SetValue(cOffset + 458, 11, 17d);
                            dependencyFacade.SetValue(cOffset + 458, 12, 15d);
                            dependencyFacade.SetValue(cOffset + 458, 13, 156d);
                            // 620/73 and 80..83 get 1200, 1204, 1206, 16125 and 1203.
                            dependencyFacade.SetValue(cOffset + 620, 73, 1200d);
                            dependencyFacade.SetValue(cOffset + 620, 80, 1204d);
                            dependencyFacade.SetValue(cOffset + 620, 81, 1206d);
                            dependencyFacade.SetValue(cOffset + 620, 82, 16125d);
                            dependencyFacade.SetValue(cOffset + 620, 83, 1203d);
                            dependencyFacade.SetValue(cOffset + 621, 110, 1212d);
                            dependencyFacade.SetValue(cOffset + 621, 129, 1200d);
                            dependencyFacade.SetValue(cOffset + 621, 132, 1204d);
                            dependencyFacade.SetValue(cOffset + 621, 133, 1203d);
                            dependencyFacade.SetValue(cOffset + 621, 144, 1206d);
                            dependencyFacade.SetValue(cOffset + 621, 163, 16173d);
                            // 760/2 gets 16150 and 760/8 16158, the same sources as 700/2 and 7
                            // for variant 1000.
                            dependencyFacade.SetValue(cOffset + 760, 1, 20005d);
                            dependencyFacade.SetValue(cOffset + 760, 2, 16150d);
                            dependencyFacade.SetValue(cOffset + 760, 6, 20012d);
                            dependencyFacade.SetValue(cOffset + 760, 7, 20013d);
                            dependencyFacade.SetValue(cOffset + 760, 8, 16158d);
                            dependencyFacade.SetValue(cOffset + 760, 9, 16000d);
                            dependencyFacade.SetValue(cOffset + 761, 2, 16142d);
                            dependencyFacade.SetValue(cOffset + 761, 6, 16182d);
                            dependencyFacade.SetValue(cOffset + 761, 7, 20000d);
                            dependencyFacade.SetValue(cOffset + 761, 9, 16174d);
                            dependencyFacade.SetValue(cOffset + 761, 10, 16175d);
                            dependencyFacade.SetValue(cOffset + 761, 11, 16177d);
                            dependencyFacade.SetValue(cOffset + 761, 12, 16180d);
                            dependencyFacade.SetValue(cOffset + 761, 13, 16181d);
                            dependencyFacade.SetValue(cOffset + 761, 14, 16001d);
                            dependencyFacade.SetValue(cOffset + 761, 15, 16000d);
                            dependencyFacade.SetValue(cOffset + 761, 16, 16003d);
                            dependencyFacade.SetValue(cOffset + 761, 17, 16002d);
                            dependencyFacade.SetValue(cOffset + 761, 18, 16005d);
                            dependencyFacade.SetValue(cOffset + 761, 19, 16004d);
                            dependencyFacade.SetValue(cOffset + 761, 26, 16184d);
                            // 148 at 2994/156, as in preset 40.
                            dependencyFacade.SetValue(cOffset + 2994, 156, 148);
                            dependencyFacade.SetValue(cOffset + 2994, 103, 6160449);
                            dependencyFacade.SetValue(cOffset + 2994, 104, 4587778);
                            dependencyFacade.SetValue(cOffset + 2994, 105, 3407882);
                            // 2994/248 and 249 get 3539009 and 8388618 here, against 3670068 and
                            // 7733258 for variant 1000.
                            dependencyFacade.SetValue(cOffset + 2994, 248, 3539009);
                            dependencyFacade.SetValue(cOffset + 2994, 118, 3801098);
                            dependencyFacade.SetValue(cOffset + 2994, 119, 258);
                            dependencyFacade.SetValue(cOffset + 2994, 249, 8388618);
                            dependencyFacade.SetValue(cOffset + 2994, 17, 1179658);
                            dependencyFacade.SetValue(cOffset + 2994, 15, 10);
                            dependencyFacade.SetValue(cOffset + 2995, 17, 4253504853u);
                            dependencyFacade.SetValue(cOffset + 2995, 21, 1004885);
                            dependencyFacade.SetValue(cOffset + 2995, 114, 4294137173u);
                            dependencyFacade.SetValue(cOffset + 2995, 109, 404728480);
                            dependencyFacade.SetValue(cOffset + 2995, 110, 0);
                            dependencyFacade.SetValue(cOffset + 2995, 112, 4294923540u);
                            dependencyFacade.SetValue(cOffset + 2995, 136, 4294923605u);
                            dependencyFacade.SetValue(cOffset + 2995, 134, 4294923605u);
                            dependencyFacade.SetValue(cOffset + 2995, 175, 4294923605u);
                            dependencyFacade.SetValue(cOffset + 2995, 176, 4294923605u);
                            dependencyFacade.SetValue(cOffset + 2995, 177, 4294726997u);
                            dependencyFacade.SetValue(cOffset + 2995, 178, 4294931965u);
                            dependencyFacade.SetValue(cOffset + 2995, 179, 4294967167u);
                            dependencyFacade.SetValue(cOffset + 2995, 180, 4294959103u);
                            dependencyFacade.SetValue(cOffset + 2995, 181, 4294923647u);
                            dependencyFacade.SetValue(cOffset + 2995, 182, 4294923600u);
                            dependencyFacade.SetValue(cOffset + 2995, 235, 4294923645u);
                            dependencyFacade.SetValue(cOffset + 2995, 236, 16768853);
                            dependencyFacade.SetValue(cOffset + 2995, 237, 65533);
                            dependencyFacade.SetValue(cOffset + 2995, 238, 4290795007u);
                            dependencyFacade.SetValue(cOffset + 2995, 239, 4294901813u);
                            dependencyFacade.SetValue(cOffset + 2995, 240, 4294901760u);
                            dependencyFacade.SetValue(cOffset + 2995, 241, 4294901760u);
                            dependencyFacade.SetValue(cOffset + 2995, 242, 4294901760u);
                            // 2995/243 is written only by this branch.
                            dependencyFacade.SetValue(cOffset + 2995, 243, 4294923605u);
                            // 3000 + 50.
                            dependencyFacade.SetValue(cOffset + 8, 0, 3050);
                        }
                    }
                }
            }
            else
            {
                // Runs for any code whose base is not 7 and resets the preset selection to 0. The
                // routing and parameter tables are left as they are.
                dependencyFacade.SetValue(cOffset + 7, 0, 0);
            }
        }
    }
}
