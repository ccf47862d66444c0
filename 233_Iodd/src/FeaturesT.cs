/*
 * Wraps the Features element: its blockParameter and dataStorage attributes read as booleans, and
 * SupportedAccessLocks is the only child type that CreateChild builds by name.
 */
namespace Iodd
{
    using System;

    /// <summary>
    /// Features element of the device function: its flag attributes and the supported access locks.
    /// </summary>
    public class FeaturesT : ElementT
    {
        public const string ConstFeatures = "Features";
        public const string ConstBlockParameter = "blockParameter";
        public const string ConstDataStorage = "dataStorage";

        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            return typeOfChild == typeof(SupportedAccessLocksT);
        }

        public FeaturesT(ElementT parentElement) : base(parentElement) { }

        internal override ElementT CreateChild(string childElementName)
        {
            // Other child names go to the base class, which decides how to handle them.
            if (childElementName == SupportedAccessLocksT.ConstSupportedAccessLocks)
            {
                return new SupportedAccessLocksT(this);
            }

            return base.CreateChild(childElementName);
        }

        /// <summary>
        /// A name already set in _elementName takes precedence over "Features".
        /// </summary>
        public override string ElementName => _elementName ?? ConstFeatures;

        /// <summary>
        /// A missing attribute reads as false.
        /// </summary>
        public bool BlockParameter => bool.TryParse(GetAttributeValue(ConstBlockParameter), out var value) && value;

        /// <summary>
        /// Parsed like BlockParameter. bool.TryParse accepts "true" and "false" in any letter case,
        /// and anything else, including "1", reads as false.
        /// </summary>
        public bool DataStorage => bool.TryParse(GetAttributeValue(ConstDataStorage), out var value) && value;

        public SupportedAccessLocksT SupportedAccessLocks => GetFirstChildWith(SupportedAccessLocksT.ConstSupportedAccessLocks) as SupportedAccessLocksT;
    }
}
