using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Lanrovel.Engineering.Parameter.Contracts.Model
{
    /// <summary>
    /// This class is used as parameter ID.
    /// </summary>
    public class CodeId : ParameterId
    {
        private readonly int code;
        private readonly int subCode;
        private readonly string idString;

        /// <summary>
        /// Creates a new ID object for sub code 0 of the code.
        /// </summary>
        /// <param name="code">A parameter code.</param>
        public CodeId(int code)
            : this(code, 0)
        {
        }

        /// <summary>
        /// Creates a new ID object.
        /// </summary>
        /// <param name="code">A parameter code.</param>
        /// <param name="subCode">A parameter sub code.</param>
        public CodeId(int code, int subCode)
        {
            this.code = code;
            this.subCode = subCode;
            this.idString = GetId(code, subCode);
        }

        /// <summary>
        /// Creates an ID from the specified string.
        /// </summary>
        /// <param name="idValue">The textual representation of the code id.</param>
        /// <returns>An object if the id values could be created from text otherwise <c>null</c>.</returns>
        public static CodeId FromIdString(string idValue)
        {
            if (idValue == null)
            {
                return null;
            }

            try
            {
                // The pattern is anchored at the start only, so trailing text after the sub code
                // is ignored. "C06001:001xyz" still parses, while " C06001:001" does not.
                var regex = new Regex(@"^C\d+:\d+"); // "C06001:001"

                var match = regex.Match(idValue);
                if (match.Success)
                {
                    var strValue = match.Value;

                    var beginPosCode = strValue.IndexOf('C');
                    if (beginPosCode < 0)
                    {
                        return null;
                    }

                    var beginPosSubCode = strValue.IndexOf(':');
                    if (beginPosSubCode < 0)
                    {
                        return null;
                    }

                    // The digits between 'C' and ':' are parsed as decimal. A value too large for
                    // int makes TryParse fail, so the method returns null instead of throwing.
                    int code;
                    if (!int.TryParse(strValue.Substring(beginPosCode + 1, beginPosSubCode - beginPosCode - 1), out code))
                    {
                        return null;
                    }

                    // The sub code is everything after ':' in the matched text. The regex
                    // guarantees these are digits only, so only overflow can make this fail.
                    int subCode;
                    if (!int.TryParse(strValue.Substring(beginPosSubCode + 1), out subCode))
                    {
                        return null;
                    }

                    return new CodeId(code, subCode);
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// Gets the code.
        /// </summary>
        public int Code
        {
            get { return this.code; }
        }

        /// <summary>
        /// Gets the sub code.
        /// </summary>
        public int SubCode
        {
            get { return this.subCode; }
        }

        /// <summary>
        /// Gets the textual representation of this id in the format "C06001:003".
        /// </summary>
        public override string IdString
        {
            get { return this.idString; }
        }

        private static string GetId(int code, int subCode)
        {
            // Code is padded to five digits and sub code to three, so CodeId(6001, 3) gives
            // "C06001:003". Longer values are not cut, so equality based on IdString still holds.
            return string.Format(CultureInfo.InvariantCulture, "C{0:D5}:{1:D3}", code, subCode);
        }

        /// <summary>
        /// Compares this id with the specified object by code and sub code.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override int CompareTo(object obj)
        {
            // Anything that is not a CodeId falls back to ordinal string comparison. A null or
            // non-ParameterId argument then fails in the base method.
            var id = obj as CodeId;
            if (id == null)
            {
                return base.CompareTo(obj);
            }

            // The ordering is numeric, by code first and then by sub code. This can differ from
            // the string order that the < and > operators use.
            if (this.Code > id.Code)
            {
                return 1;
            }

            if (this.Code < id.Code)
            {
                return -1;
            }

            if (this.SubCode > id.SubCode)
            {
                return 1;
            }

            if (this.SubCode < id.SubCode)
            {
                return -1;
            }

            return 0;
        }
    }
}
