namespace PELTELOR.ElreVia.DeviceEditorCIP.LocalAdapter
{
    using System;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using PELTELOR.ElreVia.Utilities;

    /// <summary>
    /// A section within an EDS file
    /// </summary>
    public class Section
    {
        private static string s_sectionGroupName = "section";
        /// <summary>
        /// The section name is everything between the outermost brackets on a line, surrounding
        /// whitespace allowed; "  [Params]  " gives "Params", and "[]" gives an empty name.
        /// </summary>
        private static Regex s_sectionRegex = new Regex($@"^\s*\[(?<{s_sectionGroupName}>.*)\]\s*$", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>
        /// Name of the section
        /// </summary>
        public string Name { get; set; }

        LList<SectionEntry> _entries { get; set; } = new LList<SectionEntry>();

        /// <summary>
        /// Number of space characters to add in front of the section statement when outputting the section as a string
        /// </summary>
        public int SectionIndentation { get; set; }

        /// <summary>
        /// Number of space characters to add in front of each section entry when outputting the section as a string
        /// </summary>
        public int ContentIndentation { get; set; } = 8;

        /// <summary>
        /// Returns a string representation of the section, including the section header and all entries
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            var stringBuilder = new StringBuilder();
            if (this.SectionIndentation > 0)
            {
                // " ".PadRight(n) yields n spaces for n >= 1, so the guard only skips the zero and
                // negative cases.
                stringBuilder.Append(" ".PadRight(this.SectionIndentation));
            }
            stringBuilder.AppendLine($"[{this.Name}]");

            foreach (var entry in this._entries)
            {
                // Entry indentation is the section indentation plus the content indentation, so
                // with defaults of 0 and 8 each entry line starts with 8 spaces.
                if ((this.SectionIndentation + this.ContentIndentation) > 0)
                {
                    stringBuilder.Append(" ".PadRight(this.SectionIndentation + this.ContentIndentation));
                }
                // Multiline entries indent their own continuation lines via MultiLineIndentation,
                // independent of the prefix added here.
                stringBuilder.AppendLine(entry.ToString());
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Adds one or more entries and assigns them as the contnet of this section.
        /// </summary>
        /// <param name="Content"></param>
        public void AddContent(LList<string> Content)
        {
            // Lines before the first recognised "name = value" line have no entry to attach to and
            // are dropped.
            var entry = default(SectionEntry);
            var lines = new LList<string>();

            foreach (var line in Content)
            {
                var newEntry = SectionEntry.Parse(line);
                if (newEntry != null)
                {
                    // Continuation lines collected so far belong to the previous entry, so they
                    // are flushed into it before the new entry takes over.
                    if (entry != null)
                    {
                        entry.AddContent(lines);
                        lines.Clear();
                    }
                    entry = newEntry;

                    this._entries.Add(entry);
                }
                else if (entry != null)
                {
                    lines.Add(line);
                }
            }

            // The last entry has no following entry to trigger its flush, so its trailing lines
            // are added here; with no entries at all this does nothing.
            entry?.AddContent(lines);
        }

        /// <summary>
        /// Adds the content to the section in the form of one or more contents.
        /// </summary>
        /// <param name="Content">The content.</param>
        public void AddContent(string Content)
        {
            // Splitting on Environment.NewLine only, so text with a different line ending stays
            // one line and is parsed as a single entry or dropped.
            this.AddContent(Content.Split(new[] { Environment.NewLine }, StringSplitOptions.None).ToLList());
        }

        /// <summary>
        /// Parses a line as a section statement
        /// </summary>
        /// <param name="line">Line to parse</param>
        /// <returns>Section object containing one entry for each property defined in the source Line</returns>
        public static Section Parse(string line)
        {
            var result = default(Section);
            var match = s_sectionRegex.Match(line);
            // Returns null when the line is not a section header, which callers use to tell
            // headers from content.
            if (match?.Success == true)
            {
                result = new Section()
                {
                    Name = match.Groups[s_sectionGroupName].Value,
                };
            }

            return result;
        }

        /// <summary>
        /// Retrieves the <see cref="SectionEntry"/> with the specified entry.
        /// </summary>
        /// <param name="Name">The name.</param>
        /// <returns></returns>
        public SectionEntry GetEntry(string Name)
        {
            // Name lookup ignores case, so "Assem1" and "ASSEM1" address the same entry; with
            // duplicates the first one wins.
            return this._entries.Find(entry => entry.Name.Equals(Name, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Sets the value of an entry or adds a new entry.
        /// </summary>
        /// <param name="Name">The name of the entry.</param>
        /// <param name="Value">The value.</param>
        public void SetEntry(string Name, string Value)
        {
            // Setting an existing entry replaces all of its value lines but keeps its position
            // among the entries.
            var entry = this.GetEntry(Name);
            if (entry == null)
            {
                entry = new SectionEntry()
                {
                    Name = Name
                };
                this._entries.Add(entry);
            }
            entry.Value.Clear();
            // An empty Value still yields one empty line, so the last-line index below is always
            // valid.
            var value = Value.Split(new[] { Environment.NewLine }, StringSplitOptions.None).ToLList();

            //Parameter preset comment begins with '$' and is written to a new line. Only the semicolon at the end of the comment line is missing.
            //Adding this if-else statement to add it.
            var lastLine = value[value.Count - 1].Split('$');
            // Only text before the first '$' is checked for the closing semicolon; for "1,2 $
            // gain" the result is "1,2;$ gain".
            var lastLineWithoutComment = lastLine[0].TrimEnd();
            if (!lastLineWithoutComment.EndsWith(";"))
            {
                // Text after a second '$' is not kept, since only lastLine[1] is written back.
                if (lastLine.Count() > 1)
                {
                    value[value.Count - 1] = $"{lastLineWithoutComment};${lastLine[1]}";
                }
                else
                {
                    value[value.Count - 1] = $"{lastLineWithoutComment};";
                }
            }

            // Blank lines are dropped and non-comment lines trimmed by AddContent, so the stored
            // value may have fewer lines than the input.
            entry.AddContent(value);
            
        }
    }

    /// <summary>
    /// Represents an entry in an EDS or CIP file
    /// </summary>
    public class SectionEntry
    {
        private static string s_entryGroupName = "entry";
        private static string s_entryValueGroupName = "value";
        /// <summary>
        /// The entry name must be word characters only; "Assem1 = 0,1;" gives name "Assem1" and
        /// value "0,1;", while a line with no '=' gives no match.
        /// </summary>
        private static Regex s_entryRegex = new Regex($@"^\s*(?<{s_entryGroupName}>\w+)\s*=\s*(?<{s_entryValueGroupName}>.*)$", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        private string _Name;
        /// <summary>
        /// Name of the entry
        /// </summary>
        public string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                // Assigning null throws here, because Trim is called on the value.
                this._Name = value.Trim();
            }
        }

        /// <summary>
        /// Value of the entry
        /// </summary>
        public LList<string> Value { get; set; } = new LList<string>();

        /// <summary>
        /// Number of space characters to add in front of each line of a multiline entry 
        /// when outputting the entry as a string
        /// </summary>
        public int MultiLineIndentation { get; set; } = 16;

        /// <summary>
        /// Adds the content.
        /// </summary>
        /// <param name="Content">The content.</param>
        public void AddContent(LList<string> Content)
        {
            // Blank and whitespace-only lines are never stored, so an entry can end up with zero
            // value lines.
            Content.ForEach(line =>
            {

                if (!String.IsNullOrWhiteSpace(line))
                {
                    var value = line.Trim();
                    // Lines that start with '$' after trimming are stored untrimmed so their
                    // original leading spaces are kept.
                    if (value.StartsWith("$")) //It is a comment which does not need to be trimmed. It overwrites the 'Trim' method.
                    {
                        this.Value.Add(line);
                    }
                    else
                    {
                        this.Value.Add(value);
                    }
                }
            });
        }

        /// <summary>
        /// Adds the content.
        /// </summary>
        /// <param name="Content">The content.</param>
        public void AddContent(string Content)
        {
            this.AddContent(Content.Split(new[] { Environment.NewLine }, StringSplitOptions.None).ToLList());
        }

        /// <summary>
        /// Parses the specified line.
        /// </summary>
        /// <param name="line">The line.</param>
        /// <returns></returns>
        public static SectionEntry Parse(string line)
        {
            var result = default(SectionEntry);
            var match = s_entryRegex.Match(line);
            if (match?.Success == true)
            {
                result = new SectionEntry()
                {
                    Name = match.Groups[s_entryGroupName].Value,
                };
                String valueString = match.Groups[s_entryValueGroupName].Value;
                // An empty value after '=' leaves the entry with no lines, so ToString writes just
                // "Name =" and a line break.
                if (!string.IsNullOrWhiteSpace(valueString))
                {
                    result.AddContent(new LList<string>() { valueString } );           
                }
            }

            return result;
        }

        /// <summary>
        /// Returns a string representation of the entry. If the entry has more than one line of values,
        /// - the second line is started on a new line and
        /// - each line is indented by <see cref="MultiLineIndentation"/> space characters
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            var stringBuilder = new StringBuilder();
            stringBuilder.Append(this.Name + " =");

            // A single value line stays on the name line; zero or several lines go through the
            // multiline branch below.
            if (this.Value.Count == 1)
            {
                stringBuilder.Append(" " + this.Value[0]);
            }
            else
            {
                stringBuilder.AppendLine();
                for (var i = 0; i < this.Value.Count; i++)
                {
                    if (this.MultiLineIndentation > 0)
                    {
                        stringBuilder.Append(" ".PadRight(this.MultiLineIndentation));
                    }
                    stringBuilder.Append(this.Value[i]);
                    // No line break after the last value line, since the section adds one with
                    // AppendLine.
                    if (i < (this.Value.Count - 1))
                    {
                        stringBuilder.AppendLine();
                    }
                }
            }

            return stringBuilder.ToString();
        }
    }
}
