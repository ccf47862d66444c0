/*
 * Keeps a device description file's text as an ordered list of sections, so that single sections
 * or entries can be swapped or set and the whole list written back. The constructor splits the
 * file at each line that Section.Parse accepts as a headline. IndexOf and GetSection find sections
 * by name ignoring case, and the edit methods build on that lookup. Write emits a generator line,
 * a blank line and then each section's text in list order.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceEditorCIP.LocalAdapter
{
    public class EDSEditor
    {
        /// <summary>
        /// Sections in the order they were read, added or inserted; Write emits them in this order.
        /// </summary>
        private readonly LList<Section> _sections;

        public EDSEditor(String FilePath)
        {
            LList<String> LinesOfFile = AuthFile.ReadAllLines(FilePath).ToLList();
            // The section receiving body lines; it stays null until the first headline, so lines
            // above that headline are dropped.
            Section section = null;
            // Body lines gathered since the last headline, handed to that section when the next
            // headline or the end of the file is reached.
            LList<String> linesBuffer = new LList<string>();

            _sections = new LList<Section>();
            foreach (String line in LinesOfFile)
            {
                Section newSection = Section.Parse(line);
                if (newSection != null)   //is Section-Headline
                {
                    if (section != null)
                    {
                        section.AddContent(linesBuffer);
                        linesBuffer.Clear();
                    }

                    section = newSection;
                    _sections.Add(section);
                }
                else //not a section-headline
                {
                    if (section != null)
                        linesBuffer.Add(line);
                }
            }

            // The last section has no following headline, so its buffered lines are added here.
            if (section != null)
                section.AddContent(linesBuffer);
        }

        /// <summary>
        /// Appends at the end without checking for a section of the same name and always reports
        /// success.
        /// </summary>
        public bool AddSection(Section section)
        {
            _sections.Add(section);
            return true;
        }

        /// <summary>
        /// Removes only the first section whose name matches ignoring case; returns false when none
        /// matches.
        /// </summary>
        public bool RemoveSection(String Name)
        {
            bool bSuccessfull=false;
            int idx = this.IndexOf(Name);

            if(idx>=0)
            {
                _sections.RemoveAt(idx);
                bSuccessfull = true;
            }

            return bSuccessfull;
        }

        /// <summary>
        /// Rejects only negative indexes; the upper bound is left to the list.
        /// </summary>
        public bool InsertSection(int index,Section section)
        {
            bool bSuccessfull = false;

            if (index >= 0)
            {
                _sections.Insert(index, section);
                bSuccessfull = true;
            }

            return bSuccessfull;
        }

        /// <summary>
        /// Returns the position of the first case-insensitive name match, or a negative value when
        /// none matches, which callers test with idx &gt;= 0.
        /// </summary>
        public int IndexOf(String Name)
        {
            return _sections.FindIndex(item => item.Name.Equals(Name, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Puts the new section in place of the first match, keeping its position; a missing name
        /// adds nothing and returns false.
        /// </summary>
        public bool ReplaceSection(String Name, Section section)
        {
            bool bSuccessfull = false;
            int idx = this.IndexOf(Name);

            if (idx >= 0)
            {
                _sections[idx] = section;
                bSuccessfull = true;
            }

            return bSuccessfull;
        }

        /// <summary>
        /// Deletes any existing file first, then writes all lines in one call; any exception along
        /// the way yields false instead of propagating.
        /// </summary>
        public bool Write(string FilePath)
        {
            bool bSuccessfull = true;

            try
            {
                if (AuthFile.Exists(FilePath))
                    AuthFile.Delete(FilePath);

                LList<string> lines = new LList<string>();

                string productInfo = "$Generated with " + System.Windows.Forms.Application.ProductName + " " + System.Windows.Forms.Application.ProductVersion;
                lines.Add(productInfo);
                lines.Add(String.Empty);

                // Each section contributes its whole ToString text as one entry of the line list.
                _sections.ForEach(section => lines.AddRange(new LList<string>() { section.ToString() }));
                AuthFile.WriteAllLines(FilePath, lines);
            }
            catch
            {
                bSuccessfull = false;
            }

            return bSuccessfull;
        }

        /// <summary>
        /// When no section of that name exists, a new one is appended to the end of the list before
        /// the entry is set on it.
        /// </summary>
        public void SetSectionEntry(String SectionName, String EntryName, String Value)
        {
            Section destSection = GetSection(SectionName);

            //section not available -> add section
            if (destSection == null)
            {
                destSection = new Section() { Name = SectionName };
                _sections.Add(destSection);
            }

            destSection.SetEntry(EntryName, Value);
        }

        public Section GetSection(String Name)
        {
            return _sections.Find(section => section.Name.Equals(Name, StringComparison.InvariantCultureIgnoreCase));
        }
    }
}
