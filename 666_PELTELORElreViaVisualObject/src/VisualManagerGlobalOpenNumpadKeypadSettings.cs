/*
 * Holds the global setting for where a numeric keypad opens: an opening mode plus X and Y
 * positions kept as strings. The public properties pass straight through to private fields with no
 * validation or parsing. Storage names, default values and duplication rules come from the
 * attributes on those fields, so the fields carry the persisted state and the properties only
 * expose it.
 */
namespace PELTELOR.ElreVia.VisualObject {
    //#####################################################################################################

    #region using

    using System;
    using System.Runtime;
    using System.Windows.Forms;

	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.MessageService;
    using PELTELOR.ElreVia.DeviceObject;

    #endregion using

    //#####################################################################################################

    [StorageVersion("3.5.11.0")]
    [TypeGuid("{422ED780-41E9-4352-8132-B322B16154C1}")]
    public class VisualManagerGlobalOpenNumpadKeypadSettings : GenericObject2 {
        #region Constructor

        /// <summary>
        /// Sets nothing; the fields keep their language defaults until assigned or loaded.
        /// </summary>
        public VisualManagerGlobalOpenNumpadKeypadSettings() { }

        #endregion Constructor

        #region Properties

        public GlobalOpenNumpadKeypadType GlobalOpenNumpadKeypadType {
            get {
                return _GlobalOpenNumpadKeypadType;
            }
            set {
                _GlobalOpenNumpadKeypadType = value;
            }
        }

        /// <summary>
        /// Any text is accepted, including null or non-numeric text; no conversion to a number
        /// happens here.
        /// </summary>
        public String PositionX {
            get { return _stPositionX; }
            set { _stPositionX = value; }
        }

        public String PositionY {
            get { return _stPositionY; }
            set { _stPositionY = value; }
        }

        #endregion Properties

        #region Field

        /// <summary>
        /// The serialization keys match the property names; this field's stored default is
        /// OpenCentered and it is duplicated with the Standard method.
        /// </summary>
        [DefaultSerialization("GlobalOpenNumpadKeypadType")]
        [StorageDefaultValue(GlobalOpenNumpadKeypadType.OpenCentered)]
        [StorageVersion("3.5.11.0")]
        [DefaultDuplication(DuplicationMethod.Standard)]
        private GlobalOpenNumpadKeypadType _GlobalOpenNumpadKeypadType;

        /// <summary>
        /// Both position fields have a stored default of null and use Shallow duplication, unlike
        /// the mode field.
        /// </summary>
        [DefaultSerialization("PositionX")]
        [StorageDefaultValue(null)]
        [StorageVersion("3.5.11.0")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        private String _stPositionX;

        [DefaultSerialization("PositionY")]
        [StorageDefaultValue(null)]
        [StorageVersion("3.5.11.0")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        private String _stPositionY;

        #endregion Field
    }

    //#####################################################################################################
}
