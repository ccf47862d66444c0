/*
 * Captures six optional boolean attributes of a library manager item as a plain value and writes
 * them back. Each attribute is read and written only through the versioned interface that declares
 * it. On read, an attribute whose interface the item lacks comes out false; on write, it is
 * skipped, so the item keeps whatever it had. Equals and GetHashCode compare all six flags, so two
 * captures can be compared by value.
 */
using System;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// extended item attributes that are available in later versions of the library manager.
    /// </summary>
    /// <remarks> This class is compatible with <see cref="System.Object.Equals"/></remarks>
    public class ExtendedLibManItemAttributes
    {
        public bool Optional { get; set; }
        public bool QualifiedOnly { get; set; }
        public bool LinkAllContent { get; set; }
        public bool SystemLibrary { get; set; }
        public bool HideWhenReferencedAsDependency { get; set; }
        public bool PublishSymbolsInContainer { get; set; }

        public static ExtendedLibManItemAttributes CreateFromItem(ILibManItem lmi)
        {
            // Each as cast yields null when the item lacks that interface; a null item gives null
            // for all of them.
            IExtendedLibManItemAttributes extLmiIf = lmi as IExtendedLibManItemAttributes;
            IExtendedLibManItemAttributes2 extLmi2If = lmi as IExtendedLibManItemAttributes2;
            IExtendedLibManItemAttributes3 extLmi3If = lmi as IExtendedLibManItemAttributes3;
            IExtendedLibManItemAttributes4 extLmi4If = lmi as IExtendedLibManItemAttributes4;
            IExtendedLibManItemAttributes5 extLmi5If = lmi as IExtendedLibManItemAttributes5;

            // Any flag whose interface is missing reads as false. For example, an item with only
            // the first two interfaces gives false for Optional, QualifiedOnly and LinkAllContent.
            return new ExtendedLibManItemAttributes()
            {
                Optional = (extLmi5If != null && extLmi5If.Optional),
                QualifiedOnly = (extLmi4If != null && extLmi4If.QualifiedOnly),
                LinkAllContent = (extLmi3If != null && extLmi3If.LinkAllContent),
                SystemLibrary = (extLmi2If != null && extLmi2If.SystemLibrary),
                HideWhenReferencedAsDependency = (extLmiIf != null && extLmiIf.HideWhenReferencedAsDependency),
                PublishSymbolsInContainer = (extLmiIf != null && extLmiIf.PublishSymbolsInContainer),
            };
        }

        public void WriteToItem(ILibManItem lmi)
        {
            IExtendedLibManItemAttributes extLmiIf = lmi as IExtendedLibManItemAttributes;
            IExtendedLibManItemAttributes2 extLmi2If = lmi as IExtendedLibManItemAttributes2;
            IExtendedLibManItemAttributes3 extLmi3If = lmi as IExtendedLibManItemAttributes3;
            IExtendedLibManItemAttributes4 extLmi4If = lmi as IExtendedLibManItemAttributes4;
            IExtendedLibManItemAttributes5 extLmi5If = lmi as IExtendedLibManItemAttributes5;

            // Each block runs only when the item implements that interface. Flags set on this
            // object for a missing interface are dropped, and a null item receives nothing.
            if(extLmiIf != null)
            {
                extLmiIf.HideWhenReferencedAsDependency = HideWhenReferencedAsDependency;
                extLmiIf.PublishSymbolsInContainer = PublishSymbolsInContainer;
            }
            if(extLmi2If != null)
            {
                extLmi2If.SystemLibrary = SystemLibrary;
            }
            if(extLmi3If != null)
            {
                extLmi3If.LinkAllContent = LinkAllContent;
            }
            if(extLmi4If != null)
            {
                extLmi4If.QualifiedOnly = QualifiedOnly;
            }
            if(extLmi5If != null)
            {
                extLmi5If.Optional = Optional;
            }
        }

        public override bool Equals(object obj)
        {
            // A null or unrelated object fails the cast and compares unequal.
            ExtendedLibManItemAttributes extLmiAttribs = obj as ExtendedLibManItemAttributes;

            return extLmiAttribs != null &&
                extLmiAttribs.HideWhenReferencedAsDependency == this.HideWhenReferencedAsDependency &&
                extLmiAttribs.LinkAllContent == this.LinkAllContent &&
                extLmiAttribs.Optional == this.Optional &&
                extLmiAttribs.PublishSymbolsInContainer == this.PublishSymbolsInContainer &&
                extLmiAttribs.QualifiedOnly == this.QualifiedOnly &&
                extLmiAttribs.SystemLibrary == this.SystemLibrary;
        }

        public override int GetHashCode()
        {
            // Starts from the runtime type's hash and XORs a fixed constant for each true flag.
            // Objects with equal flags therefore hash equally; with only Optional true, the result
            // is the type hash XOR that constant.
            int hash = this.GetType().GetHashCode();
            if(this.HideWhenReferencedAsDependency)
            {
                hash ^= 1204813993;
            }
            if(this.LinkAllContent)
            {
                hash ^= -1881721371;
            }
            if(this.Optional)
            {
                hash ^= -1412376807;
            }
            if(this.PublishSymbolsInContainer)
            {
                hash ^= -818850166;
            }
            if(this.QualifiedOnly)
            {
                hash ^= 552618075;
            }
            if(this.SystemLibrary)
            {
                hash ^= 1515808630;
            }

            return hash;
        }
    }
}
