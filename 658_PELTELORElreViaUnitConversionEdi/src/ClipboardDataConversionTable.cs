/*
 * Carries a set of conversions as a storable GenericObject2, such as copied table rows. The typed
 * array is kept in memory, and serialization and duplication go through an object[] view of it
 * under the name "Conversions". Deep duplication is applied to that view.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.UnitConversionObject;

namespace PELTELOR.ElreVia.UnitConversionEditor {
    [TypeGuid("{11DCAF7A-F3B0-4121-BE6D-348B8A4E80F9}")]
    [StorageVersion("3.5.4.0")]
    internal class ClipboardDataConversionTable : GenericObject2 {
        public const string KeyWord = @"ConversionValues";

        public ClipboardDataConversionTable() {
        }

        /// <summary>
        /// The caller's array is stored as the same reference, not copied. A null array is
        /// rejected.
        /// </summary>
        public ClipboardDataConversionTable( IUnitConversionBase[] conversions ) {
            if ( conversions == null ) {
                throw new ArgumentNullException( "conversions" );
            }
            _conversions = conversions;
        }

        [DefaultSerialization( "Conversions" )]
        [StorageVersion( "3.5.4.0" )]
        [DefaultDuplication( DuplicationMethod.Deep )]
        private object[] ConversionsToStore {
            get {
                // Serialization gets a fresh object[], so the stored data does not share the array
                // with Conversions.
                object[] ret = new object[ _conversions.Length ];
                Array.Copy( _conversions, ret, _conversions.Length );
                return ret;
            }
            set {
                // Array.Copy from object[] into IUnitConversionBase[] checks each element and
                // throws InvalidCastException if any loaded element does not implement
                // IUnitConversionBase.
                _conversions = new IUnitConversionBase[ value.Length ];
                Array.Copy( value, _conversions, value.Length );
            }
        }

        public IUnitConversionBase[] Conversions {
            get {
                return _conversions;
            }
        }

        private IUnitConversionBase[] _conversions;

    } // class ClipboardDataConversionTable
} // namespace PELTELOR.ElreVia.UnitConversionEditor
