/*
 * Represents the communication network profile of a device. Its revision, compatibility and schema
 * type are held as plain string attributes, and it has a single TransportLayers child. CreateChild
 * builds the TransportLayersT for that child, and the TransportLayers property finds it again by
 * name.
 */
namespace Iodd
{
    using System;

    public class CommNetworkProfileT : ElementT
    {
        public const string ConstCommNetworkProfile = "CommNetworkProfile";
        public const string ConstIolinkRevision = "iolinkRevision";
        public const string ConstCompatibleWith = "compatibleWith";
        public const string ConstXsiType = "xsi:type";

        /// <summary>
        /// TransportLayersT is the only accepted child class.
        /// </summary>
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            if (typeOfChild == typeof(TransportLayersT))
            {
                return true;
            }
            return false;
        }

        public CommNetworkProfileT(ElementT parentElement) : base(parentElement) { }

        internal override ElementT CreateChild(string childElementName)
        {
            switch (childElementName)
            {
                case "TransportLayers":
                    return new TransportLayersT(this);

                default:
                    return base.CreateChild(childElementName);
            }
        }

        #region Properties
        /// <summary>
        /// Falls back to CommNetworkProfile when the instance holds no element name.
        /// </summary>
        public override string ElementName
        {
            get
            {
                return (_elementName ?? ConstCommNetworkProfile);
            }
        }

        /// <summary>
        /// The key passed to the attribute methods is the full text xsi:type, prefix included.
        /// </summary>
        public string XsiType
        {
            get { return this.GetAttributeValue(ConstXsiType); }
            set { this.AddAttribute(ConstXsiType, value); }
        }

        /// <summary>
        /// Revision text is returned as stored, not parsed into a number.
        /// </summary>
        public string IolinkRevision
        {
            get { return this.GetAttributeValue(ConstIolinkRevision); }
            set { this.AddAttribute(ConstIolinkRevision, value); }
        }

        public string CompatibleWith
        {
            get { return this.GetAttributeValue(ConstCompatibleWith); }
            set { this.AddAttribute(ConstCompatibleWith, value); }
        }

        /// <summary>
        /// Null when no TransportLayers child of class TransportLayersT exists.
        /// </summary>
        public TransportLayersT TransportLayers
        {
            get { return this.GetFirstChildWith("TransportLayers") as TransportLayersT; }
        }
        #endregion
    }
}
