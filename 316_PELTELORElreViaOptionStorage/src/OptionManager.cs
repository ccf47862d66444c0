/*
 * Collects option keys for export in two serializable lists, one for user options and one for
 * machine options. Each entry pairs the chain of key names that leads to an option with the
 * IOptionKey itself. AddUserOption and AddMachineOption append entries, and the two properties
 * hand the lists back in insertion order.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Projects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.OptionStorage
{
    [TypeGuid("{741E6CF1-7455-40C3-A42F-188435048D90}")]
    [StorageVersion("3.5.11.0")]
    public class ExportedOptions : GenericObject2
    {
        [DefaultSerialization("UserOptions"), StorageVersion("3.5.11.0"), DefaultDuplication(DuplicationMethod.CopyReference)]
        private readonly List<ExportedOption> _userOptions = new List<ExportedOption>();

        [DefaultSerialization("MachineOptions"), StorageVersion("3.5.11.0"), DefaultDuplication(DuplicationMethod.CopyReference)]
        private readonly List<ExportedOption> _machineOptions = new List<ExportedOption>();

        public void AddUserOption(IEnumerable<string> path, IOptionKey option)
        {
            // Entries are appended without a duplicate check, so adding the same path twice yields
            // two entries.
            _userOptions.Add(new ExportedOption(path, option));
        }

        public void AddMachineOption(IEnumerable<string> path, IOptionKey option)
        {
            _machineOptions.Add(new ExportedOption(path, option));
        }

        public IEnumerable<ExportedOption> UserOptions
        {
            // Returns the list itself rather than a copy, typed as IEnumerable so callers can only
            // enumerate it.
            get { return _userOptions; }
        }

        public IEnumerable<ExportedOption> MachineOptions
        {
            get { return _machineOptions; }
        }
    }

    [TypeGuid("{250C2C82-916A-438C-89C6-5EBADDBA11A8}")]
    [StorageVersion("3.5.11.0")]
    public class ExportedOption : GenericObject2
    {
        private string[] _path;
        private IOptionKey _option;

        /// <summary>
        /// Leaves both fields null; the internal setters of Path and Option are the only other way
        /// to fill them.
        /// </summary>
        public ExportedOption()
        {
            _path = null;
            _option = null;
        }

        public ExportedOption(IEnumerable<string> path, IOptionKey option)
        {
            // ToArray snapshots the path, so later changes to the caller's sequence do not alter
            // the entry, and a null path throws ArgumentNullException; the key itself is kept by
            // reference.
            _path = System.Linq.Enumerable.ToArray(path);
            _option = option;
        }

        [DefaultSerialization("Path"), StorageVersion("3.5.11.0"), DefaultDuplication(DuplicationMethod.CopyReference)]
        public string[] Path
        {
            get { return _path; }
            internal set { _path = value; }
        }

        [DefaultSerialization("Option"), StorageVersion("3.5.11.0"), DefaultDuplication(DuplicationMethod.CopyReference)]
        public IOptionKey Option
        {
            get { return _option; }
            internal set { _option = value; }
        }
    }
}
