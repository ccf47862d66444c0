using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Lanrovel.Engineering.Parameter.Contracts.Model
{
    /// <summary>
    /// This class is used as parameter ID.
    /// </summary>
    public class IndexId : ParameterId
    {
        private readonly int index;
        private readonly int subIndex;
        private readonly string idString;

        /// <summary>
        /// Creates a new ID object.
        /// </summary>
        /// <param name="index">A parameter index.</param>
        /// <param name="subIndex">A parameter sub index.</param>
        public IndexId(int index, int subIndex)
        {
            this.index = index;
            this.subIndex = subIndex;
            this.idString = GetId(index, subIndex);
        }

        /// <summary>
        /// The ID of the object of the index itself (subindex 0).
        /// </summary>
        public IndexId(int index)
            : this(index, 0)
        {
        }

        /// <summary>
        /// Creates an ID from the specified string.
        /// </summary>
        /// <param name="idValue">The textual representation of the index id.</param>
        /// <returns>An object if the id values could be created from text otherwise <c>null</c>.</returns>
        public static IndexId FromIdString(string idValue)
        {
            if (idValue == null)
            {
                return null;
            }

            try
            {
                // This pattern is not anchored, so the id may appear anywhere in the text. For
                // example "x 0x2244:001" yields index 0x2244, sub index 1.
                var regex = new Regex(@"0x[0-9a-fA-F]+:\d+"); // "0x2244:001"

                var match = regex.Match(idValue);
                if (match.Success)
                {
                    var strValue = match.Value;

                    // The search ignores case, but the regex matches only a lowercase "0x" prefix,
                    // so this check never fails after a successful match.
                    var beginPosIndexr = strValue.IndexOf("0x", StringComparison.OrdinalIgnoreCase);
                    if (beginPosIndexr < 0)
                    {
                        return null;
                    }

                    var beginPosSubIndex = strValue.IndexOf(':');
                    if (beginPosSubIndex < 0)
                    {
                        return null;
                    }

                    int index;
                    // Only the hex digits after "0x" are parsed; "2244" gives 8772. Hex digits
                    // beyond eight, or values above int range, make TryParse fail and return null.
                    if (!int.TryParse(strValue.Substring(beginPosIndexr + 2, beginPosSubIndex - beginPosIndexr - 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out index))
                    {
                        return null;
                    }

                    int subIndex;
                    // Unlike the index, the sub index is parsed as decimal, so "0x2244:010" means
                    // sub index 10.
                    if (!int.TryParse(strValue.Substring(beginPosSubIndex + 1), out subIndex))
                    {
                        return null;
                    }

                    return new IndexId(index, subIndex);
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// Gets the index.
        /// </summary>
        public int Index
        {
            get { return this.index; }
        }

        /// <summary>
        /// Gets the sub index.
        /// </summary>
        public int SubIndex
        {
            get { return this.subIndex; }
        }

        /// <summary>
        /// Gets the textual representation of this id in the format "0x22C4:005".
        /// </summary>
        public override string IdString
        {
            get { return this.idString; }
        }

        private static string GetId(int index, int subIndex)
        {
            // The index is written as at least four uppercase hex digits, so IndexId(0x22c4, 5)
            // gives "0x22C4:005". Parsing accepts lowercase, but the string always comes out
            // uppercase.
            return string.Format(CultureInfo.InvariantCulture, "0x{0:X4}:{1:D3}", index, subIndex);
        }

        /// <summary>
        /// Compares this id with the specified object by index and sub index.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override int CompareTo(object obj)
        {
            // Comparing with a CodeId or another id type uses the base class string comparison, so
            // "0x..." and "C..." ids are ordered by their text.
            var id = obj as IndexId;
            if (id == null)
            {
                return base.CompareTo(obj);
            }

            if (this.Index > id.Index)
            {
                return 1;
            }

            if (this.Index < id.Index)
            {
                return -1;
            }

            if (this.SubIndex > id.SubIndex)
            {
                return 1;
            }

            if (this.SubIndex < id.SubIndex)
            {
                return -1;
            }

            return 0;
        }
    }
}
