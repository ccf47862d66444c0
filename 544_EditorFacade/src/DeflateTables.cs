/*
 * Holds the static tables of Deflate (RFC 1951) and the helpers that turn symbol statistics into
 * codes and decoding trees. The static constructor fills the fixed literal/length and distance
 * codes and then builds FixedTrees from them. Frequencies pass through CalculateCodeLengths, which
 * is a length-limited package-merge in HuffmanBuilder. CreateSymbolCodes turns those lengths into
 * canonical codes, BuildTrees turns codes into bit-by-bit decoding trees, and RunLengthEncode
 * packs a length sequence into the code-length alphabet. GetLengthInfo and GetDistanceInfo map a
 * match length or distance to its symbol plus extra bits.
 */
using System;

internal sealed class DeflateTables
{
    /// <summary>
    /// Fixed literal/length code for symbols 0 to 287. It is read by TotalEncodedBits and, with
    /// DistanceCodes, feeds FixedTrees.
    /// </summary>
    internal static SymbolCode[] LiteralCodes;
    internal static SymbolCode[] DistanceCodes;
    internal static DeflateTrees FixedTrees;
    /// <summary>
    /// Order in which the code-length code lengths are listed in a dynamic block header, as the
    /// standard sets it.
    /// </summary>
    internal static readonly int[] CodeLengthOrder;
    /// <summary>
    /// Smallest match length for each length symbol 257 to 285, indexed by symbol minus 257. The
    /// values must stay ascending because GetLengthInfo binary-searches them.
    /// </summary>
    internal static readonly int[] LengthBase;
    internal static readonly int[] LengthExtraBits;
    internal static readonly int[] DistanceBase;
    /// <summary>
    /// Smallest distance for each distance symbol 0 to 29. The values ascend for the same binary
    /// search in GetDistanceInfo.
    /// </summary>
    internal static readonly int[] DistanceExtraBits;

    static DeflateTables()
    {
        LiteralCodes = new SymbolCode[288];
        DistanceCodes = new SymbolCode[32];

        CodeLengthOrder = new int[]
        {
            16, 17, 18, 0, 8, 7, 9, 6, 10, 5, 11, 4, 12, 3, 13, 2, 14, 1, 15
        };

        LengthBase = new int[]
        {
            3, 4, 5, 6, 7, 8, 9, 10, 11, 13, 15, 17, 19, 23, 27, 31,
            35, 43, 51, 59, 67, 83, 99, 115, 131, 163, 195, 227, 258
        };

        // Indices 0 to 7 and index 28 stay zero. The loop gives 1 bit to indices 8 to 11, 2 bits
        // to 12 to 15, and so on up to 5 bits for 24 to 27. Index 27 (base 227) therefore spans
        // 227 to 258, while 258 itself keeps a zero-bit symbol.
        LengthExtraBits = new int[29];
        int lengthExtra = 0;
        for (int i = 8; i < 28; i++)
        {
            if (i % 4 == 0)
            {
                lengthExtra++;
            }

            LengthExtraBits[i] = lengthExtra;
        }

        DistanceBase = new int[]
        {
            1, 2, 3, 4, 5, 7, 9, 13, 17, 25, 33, 49, 65, 97, 129, 193,
            257, 385, 513, 769, 1025, 1537, 2049, 3073, 4097, 6145, 8193, 12289, 16385, 24577
        };

        // Indices 0 to 3 stay zero. After that each pair shares a count that rises by one, so
        // indices 4 and 5 get 1 bit and indices 28 and 29 get 13 bits.
        DistanceExtraBits = new int[30];
        int distanceExtra = 0;
        for (int i = 4; i < 30; i++)
        {
            if (i % 2 == 0)
            {
                distanceExtra++;
            }

            DistanceExtraBits[i] = distanceExtra;
        }

        // Code values are most-significant-bit first. Symbol 0 gets 48 (00110000) and symbol 143
        // gets 191, each in 8 bits.
        for (int i = 0; i <= 143; i++)
        {
            LiteralCodes[i].Code = 48 + i;
            LiteralCodes[i].Length = 8;
        }

        // Symbols 144 to 255 get 9-bit codes starting at 400 (110010000).
        for (int i = 144; i <= 255; i++)
        {
            LiteralCodes[i].Code = 400 + i - 144;
            LiteralCodes[i].Length = 9;
        }

        // End-of-block (256) and the first length symbols take the shortest codes: 7 bits counting
        // up from 0.
        for (int i = 256; i <= 279; i++)
        {
            LiteralCodes[i].Code = i - 256;
            LiteralCodes[i].Length = 7;
        }

        for (int i = 280; i <= 287; i++)
        {
            LiteralCodes[i].Code = 192 + i - 280;
            LiteralCodes[i].Length = 8;
        }

        // All 32 slots get a 5-bit code equal to their index, including 30 and 31, which
        // GetDistanceInfo never returns.
        for (int i = 0; i <= 31; i++)
        {
            DistanceCodes[i].Code = i;
            DistanceCodes[i].Length = 5;
        }

        // This must run last, since BuildTree reads the code values filled in above.
        FixedTrees = BuildTrees(LiteralCodes, DistanceCodes);
    }

    /// <summary>
    /// Dot product driven by the length of first, so second must be at least as long. For example,
    /// {2,3} with {4,1} gives 11.
    /// </summary>
    internal static int SumProduct(int[] first, int[] second)
    {
        int sum = 0;
        for (int i = 0; i < first.Length; i++)
        {
            sum += first[i] * second[i];
        }

        return sum;
    }

    /// <summary>
    /// Counts only symbol bits under the fixed code, not extra bits or headers. The count arrays
    /// may not be longer than 288 and 32.
    /// </summary>
    internal static int TotalEncodedBits(int[] literalCounts, int[] distanceCounts)
    {
        int total = 0;
        for (int i = 0; i < literalCounts.Length; i++)
        {
            total += literalCounts[i] * LiteralCodes[i].Length;
        }

        for (int i = 0; i < distanceCounts.Length; i++)
        {
            total += distanceCounts[i] * DistanceCodes[i].Length;
        }

        return total;
    }

    /// <summary>
    /// A length of zero marks an unused symbol, which keeps code 0 and is later skipped by
    /// BuildTree.
    /// </summary>
    internal static SymbolCode[] CreateSymbolCodes(int[] lengths)
    {
        SymbolCode[] codes = new SymbolCode[lengths.Length];
        for (int i = 0; i < lengths.Length; i++)
        {
            codes[i].Length = lengths[i];
        }

        AssignCanonicalCodes(codes);
        return codes;
    }

    /// <summary>
    /// Assigns canonical Huffman codes in place, so the codes depend only on the lengths. It needs
    /// at least one entry because it reads codes[0]. For example, lengths {2,1,3,3} give codes
    /// {2,0,6,7}, that is 10, 0, 110 and 111.
    /// </summary>
    internal static void AssignCanonicalCodes(SymbolCode[] codes)
    {
        int maxLength = codes[0].Length;
        for (int i = 1; i < codes.Length; i++)
        {
            if (maxLength < codes[i].Length)
            {
                maxLength = codes[i].Length;
            }
        }

        int[] lengthCounts = new int[maxLength + 1];
        for (int i = 0; i < codes.Length; i++)
        {
            lengthCounts[codes[i].Length]++;
        }

        int[] nextCodes = new int[maxLength + 1];
        int code = 0;
        // Zeroing this count keeps unused symbols from pushing up the first code of each length.
        lengthCounts[0] = 0;
        for (int bits = 1; bits <= maxLength; bits++)
        {
            // The first code of each length is the previous length's first code plus that length's
            // count, shifted left by one.
            code = (code + lengthCounts[bits - 1]) << 1;
            nextCodes[bits] = code;
        }

        // Symbols of equal length take consecutive codes in index order.
        for (int i = 0; i < codes.Length; i++)
        {
            int length = codes[i].Length;
            if (length != 0)
            {
                codes[i].Code = nextCodes[length];
                nextCodes[length]++;
            }
        }
    }

    internal static DeflateTrees BuildTrees(SymbolCode[] literalCodes, SymbolCode[] distanceCodes)
    {
        return new DeflateTrees
        {
            LiteralTree = BuildTree(literalCodes),
            DistanceTree = BuildTree(distanceCodes)
        };
    }

    /// <summary>
    /// Gathers only symbols with a nonzero length, keeping each one's alphabet index. It then
    /// splits them bit by bit from an empty prefix at depth 0.
    /// </summary>
    internal static TreeNode BuildTree(SymbolCode[] codes)
    {
        IndexedSymbol[] symbols = new IndexedSymbol[codes.Length];
        int count = 0;
        for (int i = 0; i < codes.Length; i++)
        {
            if (codes[i].Length > 0)
            {
                IndexedSymbol symbol = default(IndexedSymbol);
                symbol.Code = codes[i];
                // A ushort holds any index of the 288- or 32-entry alphabets.
                symbol.Index = (ushort)i;
                symbols[count++] = symbol;
            }
        }

        return BuildNode(symbols, count, 0, 0);
    }

    /// <summary>
    /// Recursively builds the subtree for all codes starting with prefix, whose length is depth.
    /// The left child takes a 0 bit and the right child a 1 bit. Two scratch arrays of size count
    /// are allocated on each call.
    /// </summary>
    private static TreeNode BuildNode(IndexedSymbol[] symbols, int count, int prefix, int depth)
    {
        IndexedSymbol[] zeroSymbols = new IndexedSymbol[count];
        IndexedSymbol[] oneSymbols = new IndexedSymbol[count];
        TreeNode node = new TreeNode();
        node.isLeaf = false;
        int oneCount = 0;
        int zeroCount = 0;

        for (int i = 0; i < count; i++)
        {
            IndexedSymbol symbol = symbols[i];
            // A code ends exactly here, so this node decodes to that symbol.
            if (symbol.Code.Length == depth && symbol.Code.Code == prefix)
            {
                node.isLeaf = true;
                node.symbol = symbol.Index;
                continue;
            }

            // Tests the bit just below this depth, counting from the code's top bit. Code 6 (110)
            // of length 3 at depth 1 shifts by 1, sees 1, and goes right.
            if (((symbol.Code.Code >> (symbol.Code.Length - depth - 1)) & 1) != 0)
            {
                oneSymbols[oneCount++] = symbol;
            }
            else
            {
                zeroSymbols[zeroCount++] = symbol;
            }
        }

        // A leaf gets no children; in a prefix code no other symbol continues past a complete
        // code.
        if (!node.isLeaf)
        {
            if (zeroCount > 0)
            {
                node.left = BuildNode(zeroSymbols, zeroCount, prefix << 1, depth + 1);
            }

            if (oneCount > 0)
            {
                node.right = BuildNode(oneSymbols, oneCount, (prefix << 1) | 1, depth + 1);
            }
        }

        return node;
    }

    /// <summary>
    /// Expects a length symbol from 257 to 285.
    /// </summary>
    internal static void GetLengthCode(int code, out int baseLength, out int extraBits)
    {
        baseLength = LengthBase[code - 257];
        extraBits = LengthExtraBits[code - 257];
    }

    /// <summary>
    /// Expects a length from 3 to 258. For length 20, the search misses and lands between 19 and
    /// 23. That gives index 12, so code 269 with extra value 1 in 2 bits.
    /// </summary>
    internal static void GetLengthInfo(int length, out int code, out int extraValue, out int extraBits)
    {
        int index = Array.BinarySearch(LengthBase, length);
        if (index < 0)
        {
            // On a miss, the complement of the result is the insertion point. One less is the
            // largest base not above the value.
            index = ~index - 1;
        }

        code = index + 257;
        extraValue = length - LengthBase[index];
        extraBits = LengthExtraBits[index];
    }

    /// <summary>
    /// For distance 100, the search settles on base 97 at index 13. That gives code 13 with extra
    /// value 3 in 5 bits.
    /// </summary>
    internal static void GetDistanceInfo(int distance, out int code, out int extraValue, out int extraBits)
    {
        int index = Array.BinarySearch(DistanceBase, distance);
        if (index < 0)
        {
            index = ~index - 1;
        }

        code = index;
        extraValue = distance - DistanceBase[index];
        extraBits = DistanceExtraBits[index];
    }

    internal static int[] CalculateCodeLengths(int[] frequencies, int maxBits)
    {
        return HuffmanBuilder.ComputeLengths(frequencies, maxBits);
    }

    /// <summary>
    /// 15 is the longest code length that Deflate allows for literal/length and distance codes.
    /// </summary>
    internal static int[] CalculateDefaultLengths(int[] frequencies)
    {
        return HuffmanBuilder.ComputeLengths(frequencies, 15);
    }

    /// <summary>
    /// In the code-length alphabet, 16 repeats the previous length 3 to 6 times, 17 writes 3 to 10
    /// zeros, and 18 writes 11 to 138 zeros.
    /// </summary>
    internal static int GetRepeatExtraBits(int symbol)
    {
        switch (symbol)
        {
            case 16:
                return 2;
            case 17:
                return 3;
            case 18:
                return 7;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Output mixes symbols with extra values: every 16, 17 or 18 is followed by its repeat count
    /// minus the base. The caller must read the stream in pairs after those symbols, since an extra
    /// value can equal a length.
    /// </summary>
    internal static int[] RunLengthEncode(int[] lengths, int offset, int count)
    {
        IntList result = new IntList();
        int position = 0;

        while (position < count)
        {
            if (lengths[offset + position] == 0)
            {
                // Counts consecutive zeros, capped at the 138 that symbol 18 can express.
                int run = 0;
                do
                {
                    run++;
                }
                while (position + run < count && run < 138 && lengths[offset + position + run] == 0);

                // One or two zeros are cheaper written as plain 0 symbols.
                if (run < 3)
                {
                    if (run >= 1)
                    {
                        result.Add(0);
                    }

                    if (run >= 2)
                    {
                        result.Add(0);
                    }
                }
                else if (run < 11)
                {
                    result.Add(17);
                    result.Add(run - 3);
                }
                else
                {
                    result.Add(18);
                    result.Add(run - 11);
                }

                position += run;
            }
            else
            {
                // A nonzero length is always written once, and then up to 6 following copies may
                // be folded into a 16.
                int value = lengths[offset + position++];
                result.Add(value);

                int repeat = 0;
                while (position + repeat < count && repeat < 6 && lengths[offset + position + repeat] == value)
                {
                    repeat++;
                }

                // Fewer than 3 copies are left unconsumed, so later passes write them literally.
                // For example, {5,5,5,5,5} becomes 5, 16, 1, while {8,8,8} stays 8, 8, 8.
                if (repeat >= 3)
                {
                    result.Add(16);
                    result.Add(repeat - 3);
                    position += repeat;
                }
            }
        }

        return result.ToArray();
    }

    private sealed class HuffmanBuilder
    {
        /// <summary>
        /// Sorts frequencies ascending with their indices carried along. Zero-frequency symbols get
        /// length 0, and lengths for the rest are mapped back to their original positions.
        /// </summary>
        internal static int[] ComputeLengths(int[] frequencies, int maxBits)
        {
            int[] indices = new int[frequencies.Length];
            int[] sorted = new int[frequencies.Length];
            for (int i = 0; i < indices.Length; i++)
            {
                indices[i] = i;
            }

            Array.Copy(frequencies, sorted, frequencies.Length);
            Array.Sort(sorted, indices);

            int firstUsed = 0;
            while (firstUsed < sorted.Length && sorted[firstUsed] == 0)
            {
                firstUsed++;
            }

            int[] used = new int[sorted.Length - firstUsed];
            Array.Copy(sorted, firstUsed, used, 0, used.Length);

            int[] usedLengths;
            if (used.Length == 0)
            {
                usedLengths = new int[0];
            }
            else if (used.Length == 1)
            {
                // A lone used symbol still gets a 1-bit code, since a zero length would mark it
                // unused.
                usedLengths = new int[] { 1 };
            }
            else
            {
                usedLengths = PackageMerge(used, maxBits);
            }

            int[] lengths = new int[frequencies.Length];
            for (int i = 0; i < usedLengths.Length; i++)
            {
                // usedLengths follows sorted order offset by the skipped zeros, and indices turns
                // that back into alphabet positions.
                lengths[indices[i + firstUsed]] = usedLengths[i];
            }

            return lengths;
        }

        /// <summary>
        /// Package-merge over ascending weights. Level 0 holds the weights, and each higher level
        /// merges pairs from the level below with the weights again. For example, weights {1,1,2,3}
        /// with maxBits 3 give lengths {3,3,2,1}.
        /// </summary>
        private static int[] PackageMerge(int[] weights, int maxBits)
        {
            int symbolCount = weights.Length;
            int[][] levels = new int[maxBits][];
            levels[0] = weights;

            // Adjacent pairs become packages; an odd last item is dropped.
            int[] packages = new int[weights.Length / 2];
            for (int i = 0; i < packages.Length; i++)
            {
                packages[i] = weights[i * 2] + weights[i * 2 + 1];
            }

            for (int level = 1; level < maxBits; level++)
            {
                int[] merged = Merge(packages, weights);
                levels[level] = merged;
                packages = new int[merged.Length / 2];
                for (int i = 0; i < packages.Length; i++)
                {
                    packages[i] = merged[i * 2] + merged[i * 2 + 1];
                }
            }

            // Walks from the top level down, taking the cheapest 2*active items at each level.
            // Each weight taken adds one bit to its symbol, and the packages taken set how many
            // pairs are needed from the level below.
            int[] lengths = new int[symbolCount];
            int active = symbolCount - 1;
            for (int level = maxBits - 1; level >= 0; level--)
            {
                int[] row = levels[level];
                int packageCount = 0;
                int symbol = 0;
                for (int i = 0; i < active * 2; i++)
                {
                    // Items are told apart by comparing them with the next unused weight. Merge
                    // puts weights before packages on ties.
                    if (symbol < weights.Length && weights[symbol] == row[i])
                    {
                        lengths[symbol]++;
                        symbol++;
                    }
                    else
                    {
                        packageCount++;
                    }
                }

                active = packageCount;
            }

            return lengths;
        }

        /// <summary>
        /// Two-way merge of ascending arrays. On equal values it takes from second first.
        /// </summary>
        private static int[] Merge(int[] first, int[] second)
        {
            int[] result = new int[first.Length + second.Length];
            int firstIndex = 0;
            int secondIndex = 0;
            int resultIndex = 0;

            while (firstIndex < first.Length && secondIndex < second.Length)
            {
                if (first[firstIndex] < second[secondIndex])
                {
                    result[resultIndex++] = first[firstIndex++];
                }
                else
                {
                    result[resultIndex++] = second[secondIndex++];
                }
            }

            while (firstIndex < first.Length)
            {
                result[resultIndex++] = first[firstIndex++];
            }

            while (secondIndex < second.Length)
            {
                result[resultIndex++] = second[secondIndex++];
            }

            return result;
        }
    }

    /// <summary>
    /// Pairs a symbol's code with its position in the alphabet, so BuildNode can store the symbol
    /// number in a leaf.
    /// </summary>
    private struct IndexedSymbol
    {
        internal SymbolCode Code;
        internal ushort Index;
    }
}
