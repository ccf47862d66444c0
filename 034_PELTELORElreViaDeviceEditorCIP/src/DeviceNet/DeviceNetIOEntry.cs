/*
 * Describes one DeviceNet I/O message entry, filled from a seven-token EDS line by
 * ParseIOEntryLine. Two entries compare equal when their connection paths and names match. An
 * entry can be copied in full or only in its EDS flag fields. It can also be turned into a
 * user-defined entry, which IsUserDefinedIoEntry then recognises.
 */
using PELTELOR.ElreVia.DeviceEditorCIP.Extensions;
using System;
using System.Globalization;

namespace PELTELOR.ElreVia.DeviceEditorCIP.DeviceNet
{
    public class DeviceNetIOEntry
    {
        #region attributes
        public String Name { get; set; } = string.Empty;
        public String Help { get; set; } = string.Empty;
        public UInt16 Size { get; set; }
        public DeviceNetConnection.ConnectionTypes CompatibilityField { get; set; }
        public UInt16 SignificantBits { get; set; }
        public UInt16 ConnectionPathSize { get; set; }
        public EPath ConnectionPath { get; set; }
        #endregion


        #region functions
        /// <summary>
        /// Tokens by position: size in bytes, significant bits, compatibility key, name, path size
        /// in words, connection path, help text. Returns true only once the seventh token is read.
        /// It returns false if the path cannot be set or the line is shorter, keeping the fields
        /// parsed so far.
        /// </summary>
        public Boolean ParseIOEntryLine(String stLine, CIPEDSFile edsfile)
        {
            String[] tokens = CIPHelper.SplitLine(stLine);
            int token_idx = 0;

            foreach (String t in tokens)
            {
                // Each token is normalised twice: numeric positions use the number form with its
                // detected NumberStyles, and text positions use the EDS string form.
                String token = t.NormalizeNumericString(out NumberStyles style);
                String token2 = t.NormalizeEdsString();

                switch (token_idx)
                {
                    case 0:
                        UInt16 result;
                        // In every numeric position, a number that cannot be parsed becomes 0.
                        UInt16.TryParse(token, style, null, out result);
                        Size = result; // number of bytes used when exchanging this message
                        break;
                    case 1:
                        UInt16 FlagsResult;
                        UInt16.TryParse(token, style, null, out FlagsResult);
                        SignificantBits = FlagsResult;
                        break;
                    case 2:
                        UInt16 CompatibilityResult;
                        UInt16.TryParse(token, style, null, out CompatibilityResult);
                        // Only the five low bits covered by ConnectionTypes are kept, so a key of
                        // 0x3F becomes 0x1F.
                        CompatibilityResult &= 0x001F;
                        CompatibilityField = (DeviceNetConnection.ConnectionTypes)CompatibilityResult; // Connection Key (electronic key for this connection)
                        break;
                    case 3:
                        Name = token2 != null ? token2 : String.Empty;  // Message name (for GUI display)
                        break;
                    case 4:
                        UInt16 ConnectionPathSizeResult;
                        UInt16.TryParse(token, style, null, out ConnectionPathSizeResult);
                        ConnectionPathSize = ConnectionPathSizeResult;                          // Size (in words) of the Configuration Path (next token)
                        break;
                    case 5:
                        // A new packed EPath is created on every parse and replaces any earlier
                        // path, even when SetEPath then fails.
                        ConnectionPath = new EPath(EPath.EPathType.PACKED);
                        if (ConnectionPath.SetEPath(token2, true) == false)                     // Configuration Path (actual connection path that configures this message)
                            return false;
                        break;
                    case 6:
                        Help = token2 != null ? token2 : String.Empty;
                        return true;
                    default:
                        // NOP
                        break;
                }
                token_idx++;
            }
            return false;
        }
        #endregion

        public override String ToString()
        {
            return Name;
        }

        public override Int32 GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns true when the other object is a DeviceNetIOEntry with an equal connection path
        /// and name. If the compared entry's ConnectionPath is null, the exception this throws is
        /// caught and turned into false.
        /// </summary>
        public override Boolean Equals(Object obj)
        {
            try
            {
                if (obj != null)
                {
                    DeviceNetIOEntry to = obj as DeviceNetIOEntry;

                    if (to != null)
                    {
                        return to.ConnectionPath.Equals(ConnectionPath) && to.Name.Equals(Name);
                    }
                    else
                        return false;
                }
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Copies only the compatibility field and significant bits, leaving name, size, path and
        /// help untouched; copying from itself or from null does nothing.
        /// </summary>
        public void CloneOnlyEDSData(DeviceNetIOEntry original)
        {
            if (original == this || original == null)
                return;

            this.CompatibilityField = original.CompatibilityField;
            this.SignificantBits = original.SignificantBits;
        }

        /// <summary>
        /// Full copy: the connection path is rebuilt through EPath.Clone rather than shared, and a
        /// null Help becomes an empty string.
        /// </summary>
        public void Clone(DeviceNetIOEntry original)
        {
            this.Size = original.Size;
            this.CompatibilityField = original.CompatibilityField;
            this.SignificantBits = original.SignificantBits;
            this.Name = (String)original.Name.Clone();
            this.ConnectionPathSize = original.ConnectionPathSize;
            if (original.ConnectionPath != null)
            {
                this.ConnectionPath = new EPath();
                this.ConnectionPath.Clone(original.ConnectionPath);
            }
            else
                this.ConnectionPath = null;
            if (original.Help != null)
                this.Help = (String)original.Help.Clone();
            else
                this.Help = String.Empty;
        }

        /// <summary>
        /// Marks the entry as user defined by setting both Name and Help to
        /// Strings.UserDefinedPath, the pair that IsUserDefinedIoEntry checks. An existing
        /// ConnectionPath and the Size are kept, and compatibility allows every type except
        /// MULTICAST_POLL.
        /// </summary>
        public void SetUserDefinedIoEntry()
        {
            Name = Strings.UserDefinedPath;
            Help = Strings.UserDefinedPath;
            if (ConnectionPath == null)
                ConnectionPath = new EPath();
            SignificantBits = 0;
            CompatibilityField = DeviceNetConnection.ConnectionTypes.POLLED | DeviceNetConnection.ConnectionTypes.STROBED | DeviceNetConnection.ConnectionTypes.COS | DeviceNetConnection.ConnectionTypes.CYCLIC;
        }

        /// <summary>
        /// True only when both Name and Help equal the user-defined text, so changing either field
        /// removes the mark.
        /// </summary>
        public Boolean IsUserDefinedIoEntry
        {
            get {
                if (Name.Equals(Strings.UserDefinedPath) && Help.Equals(Strings.UserDefinedPath))
                    return true;
                else
                    return false;
            }
        }
    }
}
