/*
 * Fits a list of AssemblyParameter to a given bit size. Resize truncates or drops parameters
 * beyond the size. It then grows the last parameter, appends copies of EDS reference parameters
 * found at the same bit offsets, and pads any gap with generic byte parameters. Parameters marked
 * SkippedByIndirectParameter are ignored in all offset and size calculations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DeviceEditorCIP.Devices;
namespace PELTELOR.ElreVia.DeviceEditorCIP.Extensions
{
    /// <summary>
    /// Provides extension methods for the <see cref="List<AssemblyParameter>"/>.
    /// </summary>
    public static class AssemblyParameterOffsetListExtension
    {
        /// <summary>
        /// Resizes the specified parameter list according to operational bit size.
        /// If the operational bit size is larger than the current calculated size, padding data is inserted.
        /// </summary>
        /// <param name="paramList">The parameter list.</param>
        /// <param name="paramBaseName">Name of the parameter.</param>
        /// <param name="bitSize">Size of the bit.</param>
        /// <param name="edsParameter">The eds parameter to check against the current size.</param>
        public static void Resize(this List<AssemblyParameter> paramList, string paramBaseName, int bitSize, List<AssemblyParameter> edsParameter = null)
        {
            List<AssemblyParameter> removeParameter = new List<AssemblyParameter>();
           
            // Calculate current parameter size
            int currentOffset = 0;
            int remainingBitSize = bitSize;
             if(paramList == null)
                 return;
            // A parameter starting at or past bitSize is marked for removal, and one reaching past
            // it is cut to the remaining bits. With sizes 16, 16, 8 and bitSize 20, the second
            // becomes 4 bits, the third is removed, and remainingBitSize ends at 0.
            foreach (var param in paramList.Where(param => !param.SkippedByIndirectParameter))
            {
                // Remove parameter if offset is larger than the operational bit size
                if (currentOffset >= bitSize)
                {
                    removeParameter.Add(param);
                    continue;
                }
                // Adapt parameter bitsize if is larger than operational bit size
                if (param.AssemblyBitSize > remainingBitSize)
                    param.AssemblyBitSize = remainingBitSize;
                currentOffset += param.AssemblyBitSize;
                // Calculate the remaining bit size
                remainingBitSize = (bitSize - currentOffset);
            }
            // Removal waits until after the loop because a List cannot change while it is being
            // enumerated.
            paramList.RemoveAll(removeParameter.Contains);
            if (remainingBitSize <= 0)
                return;
            // Offsets of the EDS reference list, used to find which EDS parameter covers a bit
            // position.
            var bitOffsetParam = edsParameter != null ? CalculateBitOffsets(edsParameter) : null;
            if (paramList.Any(p => !p.SkippedByIndirectParameter))
            {
                var lastParam = paramList.Last(p => !p.SkippedByIndirectParameter);
                // This is the start bit of the last counted parameter. If an EDS parameter of the
                // same data type starts exactly there and is larger, the last parameter grows back
                // toward its EDS size, limited to the missing bits.
                var paramBitOffset = currentOffset - lastParam.AssemblyBitSize;
                var param = bitOffsetParam != null ? bitOffsetParam.GetParamByBitOffset(paramBitOffset) : null;
                if (param != null && param.BitOffset == paramBitOffset &&
                    param.Parameter.Datatype == lastParam.Datatype)
                {
                    if (param.Parameter.AssemblyBitSize > lastParam.AssemblyBitSize)
                    {
                        var fill = Math.Min(param.Parameter.AssemblyBitSize - lastParam.AssemblyBitSize,
                            remainingBitSize);
                        currentOffset += fill;
                        remainingBitSize -= fill;
                        lastParam.AssemblyBitSize += fill;
                    }
                }
                else if (lastParam.DataSize*8 > lastParam.AssemblyBitSize) //try to fill dataSize gap
                {
                    // This runs only when no matching EDS parameter starts there. It uses spare
                    // bits of the last parameter's own data size: with DataSize 2, 4 bits used and
                    // 10 missing, it grows by min(10, 12) to 14 bits.
                    var fill =
                        Math.Min(remainingBitSize,
                            lastParam.DataSize*8 - lastParam.AssemblyBitSize);
                    lastParam.AssemblyBitSize += fill;
                    currentOffset += fill;
                    remainingBitSize -= fill;
                }
            }
            AssemblyParameterBitOffset nextParam;
            do
            {

                // Copies of EDS parameters covering the current end offset are appended until the
                // size is reached. The loop stops when GetParamByBitOffset returns null past the
                // reference list, or at once when there is no list.
                nextParam = bitOffsetParam != null ? bitOffsetParam.GetParamByBitOffset(currentOffset) : null;
                if (nextParam != null && remainingBitSize > 0)
                {
                    var paramToAdd = new AssemblyParameter(nextParam.Parameter);
                    // If the end offset falls inside an EDS parameter, only its rest is copied.
                    // For example, offset 12 inside a 16-bit parameter starting at bit 8 gives a
                    // 12-bit copy, which is then capped by the missing bits.
                    if (currentOffset > nextParam.BitOffset)
                    {
                        paramToAdd.AssemblyBitSize -= (currentOffset - nextParam.BitOffset);

                    }
                    paramToAdd.AssemblyBitSize = Math.Min(paramToAdd.AssemblyBitSize, remainingBitSize);
                    paramList.Add(paramToAdd);
                    currentOffset += paramToAdd.AssemblyBitSize;
                    remainingBitSize = bitSize - currentOffset;
                }
            } while (nextParam != null && remainingBitSize > 0);

            // If operational bit size is larger than the calculate one, generic param will be added to reach the correct size.
            if (remainingBitSize > 0)
              AddGenericParameters(paramList, paramBaseName, remainingBitSize, false);
        }

        /// <summary>
        /// Each counted parameter's start bit is the running sum of the sizes before it, so the
        /// result is sorted by offset as GetParamByBitOffset's FindLast lookup needs. Skipped
        /// parameters get no entry.
        /// </summary>
        public static List<AssemblyParameterBitOffset> CalculateBitOffsets(this List<AssemblyParameter> paramList)
        {
            var result = new List<AssemblyParameterBitOffset>(paramList.Count);
            var currentOffset = 0;
            foreach (var param in paramList)
            {
                if (param.SkippedByIndirectParameter)
                    continue;
                var item = new AssemblyParameterBitOffset
                {
                    Parameter = param,
                    BitOffset = currentOffset
                };
                currentOffset += param.AssemblyBitSize;
                result.Add(item);
            }
            return result;
        }

        /// <summary>
        /// The result is a new list of copy-constructed items, so adding or removing entries does
        /// not touch the source list.
        /// </summary>
        public static List<AssemblyParameter> Clone(this List<AssemblyParameter> paramList)
        {
            var result = new List<AssemblyParameter>();
            foreach (var item in paramList)
              result.Add(new AssemblyParameter(item));
            return result;
        }

        public static void AddGenericParameters(this List<AssemblyParameter> paramList, string AssemblyName, int numberOfBits, bool fillBits)
        {
            var offset = 0;
            while (numberOfBits > 0)
            {
                var bitsToSave = Math.Min(numberOfBits, 8);
                // Bits are split into BYTE parameters of at most 8 bits, each ranging from 0 to
                // 2^bits-1. Without fillBits, names use the list count before adding: 20 bits
                // added to a 3-entry list named In give In_Param3 and In_Param4 (8 bits, max 255)
                // and In_Param5 (4 bits, max 15). Zero or negative bits add nothing.
                string stName = fillBits ? Strings.UnusedChannel : string.Format("{0}_Param{1}", AssemblyName, paramList.Count);
                CipDataType datatype = CipDataType.BYTE;
                numberOfBits -= bitsToSave;
                var parameter = new AssemblyParameter(stName, datatype, bitsToSave)
                {
                    IsReadOnly = false,
                    Minimum = "0",
                    Maximum = string.Format("{0}",Math.Pow(2,bitsToSave)-1)
                };
                paramList.Add(parameter);
                offset += parameter.AssemblyBitSize;
            }
        }
    }
}
