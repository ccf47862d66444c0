/*
 * Describes one task group: its name, core number, default flag and editability, each tagged with
 * duplication, serialization and storage-version attributes. ReadFromSection fills name, core and
 * editable from a target section and accepts the result only when a name is present and the core
 * number is -3 or above. The default flag is set only through the constructor or the property.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.TaskConfig;
using System;

namespace PELTELOR.ElreVia.TaskConfigObject
{
    [PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{609A42D4-F974-4041-8548-F80E229CA5ED}")]
    [PELTELOR.ElreVia.Core.Components.StorageVersionAttribute("3.5.12.0")]
    public class TaskGroup : GenericObject2, ITaskGroup2
    {
        #region fields
        [DefaultDuplication(DuplicationMethod.Copy)]
        [DefaultSerialization("DefaultGroup")]
        [PELTELOR.ElreVia.Core.Components.StorageVersion("3.5.12.0")]
        private bool _bDefaultGroup;

        [DefaultDuplication(DuplicationMethod.Copy)]
        [DefaultSerialization("Groupname")]
        [PELTELOR.ElreVia.Core.Components.StorageVersion("3.5.12.0")]
        private string _stGroupname = string.Empty;

        /// <summary>
        /// Core defaults to -1 and Editable to true; a group built with the parameterless
        /// constructor and never read from a section keeps these values.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Copy)]
        [DefaultSerialization("Core")]
        [PELTELOR.ElreVia.Core.Components.StorageVersion("3.5.12.0")]
        private int _nCore = -1;

        [DefaultDuplication(DuplicationMethod.Copy)]
        [DefaultSerialization("Editable")]
        [PELTELOR.ElreVia.Core.Components.StorageVersion("3.5.12.0")]
        private bool _bEditable = true;

        #endregion

        #region constructor

        public TaskGroup()
        {
        }
        /// <summary>
        /// Stores the values as given; the check made in ReadFromSection is not applied here.
        /// </summary>
        public TaskGroup(string stGroupname, int nCore, bool bDefaultGroup, bool bEditable)
        {
            _stGroupname = stGroupname;
            _nCore = nCore;
            _bDefaultGroup = bDefaultGroup;
            _bEditable = bEditable;
        }
        #endregion

        #region ITaskGroup
        public string Groupname
        {
            get { return _stGroupname; }
            set { _stGroupname = value; }
        }

        public int Core
        {
            get { return _nCore; }
            set { _nCore = value; }
        }

        public bool DefaultGroup
        {
            get { return _bDefaultGroup; }
            set { _bDefaultGroup = value; }
        }

        public bool Editable
        {
            get { return _bEditable; }
            set { _bEditable = value; }
        }
        #endregion
        #region ITaskGroup methods
        public bool ReadFromSection(ITargetSection tsSection)
        {
            try
            {
                foreach (ITargetSetting setItem in tsSection.Settings)
                {
                    // Unknown setting names are ignored, and settings missing from the section
                    // leave the current field values in place.
                    switch (setItem.Name)
                    {
                        case "groupname":
                            _stGroupname = ((string)setItem.DefaultValue).Trim();
                            break;
                        case "core":
                            // These are unboxing casts: DefaultValue must be a boxed int, or a
                            // bool for editable, or InvalidCastException is caught below and the
                            // result is false, with fields read before that point already changed.
                            _nCore = (int)setItem.DefaultValue;
                            break;
                        case "editable":
                            _bEditable = (bool)setItem.DefaultValue;
                            break;
                        default:
                            break;
                    }
                }
                // A whitespace-only group name trims to empty and fails; core -3 passes and -4
                // fails, and an unset core stays -1 and passes.
                if (!string.IsNullOrEmpty(_stGroupname) && _nCore >= -3)
                {
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                // Any exception, including a null group name failing at Trim, gives false.
                return false;

            }
        }
        #endregion
    }
}
