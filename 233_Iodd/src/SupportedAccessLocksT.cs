/*
 * Four access-lock flags on one element, each stored as a string attribute and read back as a
 * bool. Every getter treats a missing attribute as false, so an element without these attributes
 * reports no locks, and every setter writes an explicit "true" or "false", so setting false still
 * leaves the attribute present.
 */
namespace Iodd
{
    public class SupportedAccessLocksT : ElementT
    {
        public const string ConstSupportedAccessLocks = "SupportedAccessLocks";
        public const string ConstParameter = "parameter";
        public const string ConstDataStorage = "dataStorage";
        public const string ConstLocalParameterization = "localParameterization";
        public const string ConstLocalUserInterface = "localUserInterface";

        public SupportedAccessLocksT(ElementT parentElement) : base(parentElement)
        {
        }

        public override string ElementName => _elementName ?? ConstSupportedAccessLocks;

        /// <summary>
        /// A missing attribute reads as false. bool.Parse throws on "1" or "0". The setter writes
        /// "true" or "false".
        /// </summary>
        public bool Parameter
        {
            get
            {
                var stringResult = GetAttributeValue(ConstParameter);
                return stringResult != null && bool.Parse(stringResult);
            }
            set => AddAttribute(ConstParameter, value ? "true" : "false");
        }

        /// <summary>
        /// DataStorage, LocalParameterization and LocalUserInterface follow the same
        /// missing-as-false read and explicit true/false write as Parameter.
        /// </summary>
        public bool DataStorage
        {
            get
            {
                var stringResult = GetAttributeValue(ConstDataStorage);
                return stringResult != null && bool.Parse(stringResult);
            }
            set => AddAttribute(ConstDataStorage, value ? "true" : "false");
        }

        public bool LocalParameterization
        {
            get
            {
                var stringResult = GetAttributeValue(ConstLocalParameterization);
                return stringResult != null && bool.Parse(stringResult);
            }
            set => AddAttribute(ConstLocalParameterization, value ? "true" : "false");
        }

        public bool LocalUserInterface
        {
            get
            {
                var stringResult = GetAttributeValue(ConstLocalUserInterface);
                return stringResult != null && bool.Parse(stringResult);
            }
            set => AddAttribute(ConstLocalUserInterface, value ? "true" : "false");
        }
    }
}
