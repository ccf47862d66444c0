/*
 * Leaf node of the compare tree that holds one scalar setting value, compares it with Equals and
 * shows it with ToString. When a difference is accepted, AssignValue casts the incoming value back
 * to the setting's type and writes it into a trend recording object, choosing the property by the
 * configuration entry given at construction.
 */
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.TrendRecordingObjects;

namespace PELTELOR.ElreVia.TrendRecordingEditors.Compare {
    internal class EditableDiffNode : IDiffGenericNode, IDiffGenericNodeWithSimpleValue {
        protected readonly object _value;
        protected readonly ConfigurationEntry _eConfigurationEntry;

        internal EditableDiffNode(object value, ConfigurationEntry eConfigurationEntry) {
            _value = value;
            _eConfigurationEntry = eConfigurationEntry;
        }

        /// <summary>
        /// A new empty array on each read, so this node never has children.
        /// </summary>
        public IList<IDiffGenericNode> ChildNodes => new IDiffGenericNode[0];

        public virtual bool EqualsFlat(IDiffGenericNode other) {
            if (!(other is EditableDiffNode editableNode))
                return false;

            // Null-safe equality: two null values match, null against non-null does not; boxed
            // byte 5 against boxed byte 5 gives true.
            return _value?.Equals(editableNode._value) ?? editableNode._value is null;
        }

        public virtual Icon Icon {
            get {
                return null;
            }
        }

        public virtual string GetString() {
            return _value?.ToString() ?? string.Empty;
        }

        public object Value {
            get {
                return _value;
            }
        }

        /// <summary>
        /// Objects that are not ITrendRecordingObject2, and the Undefined entry, are left unchanged
        /// without error.
        /// </summary>
        public virtual void AssignValue(IObject modifiableObject, object value) {
            if (!(modifiableObject is ITrendRecordingObject2 trendRecordingObject2))
                return;

            switch (_eConfigurationEntry) {
                case ConfigurationEntry.MaxNumberOfVariables:
                    // Unboxing cast, so value must be a boxed byte; a boxed int would throw
                    // InvalidCastException, and likewise uint below.
                    trendRecordingObject2.MaxNumberOfVariables = (byte)value;
                    break;

                case ConfigurationEntry.StoreEveryNMilliseconds:
                    trendRecordingObject2.StoreEveryNMilliseconds = (uint) value;
                    break;
            }
        }
    }
}
