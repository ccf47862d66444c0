using System;
using System.Drawing.Printing;

namespace PELTELOR.ElreVia.PrintEngine
{
    /// <summary>
    /// A container for <see cref="PaperSource"/> object.
    /// Responsible for displaying the <see cref="PaperSource"/> object on a combobox control properly.
    /// </summary>
    class PaperSourceItem
    {
        /// <summary>
        /// Creates a new instance of the <see cref="PaperSourceItem"/> class with the specified <see cref="PaperSource"/> object.
        /// </summary>
        /// <param name="paperSource">The <see cref="PaperSource"/> object this class instance should hold.</param>
        public PaperSourceItem(PaperSource paperSource)
        {
            // Rejecting null here lets ToString, Equals and GetHashCode use PaperSource without
            // any further checks.
            if (paperSource == null)
		    {
			    throw new ArgumentNullException("paperSource");
		    }
            PaperSource = paperSource;
        }

        /// <summary>
        /// The <see cref="PaperSource"/> object behind the class.
        /// </summary>
        public readonly PaperSource PaperSource;

        /// <summary>
        /// Converts the <see cref="PaperSourceItem"/> class to the <see cref="String"/> class.
        /// </summary>
        /// <returns>The string representation of the <see cref="PaperSource"/> object.</returns>
        public override string ToString()
        {
            // The source name is both the text the combobox shows and the key that Equals
            // compares.
            return PaperSource.SourceName;
        }

        /// <summary>
        /// Overrides the <see cref="object.Equals"/> method.
        /// </summary>
        /// <param name="obj">The other <see cref="PaperSourceItem" /> instance.</param>
        /// <returns>True if both instances are equal by string representation, otherwise false.</returns>
        public override bool Equals(object obj)
        {
            // Equality goes by source name only, so two sources that share a name but differ in
            // RawKind count as equal.
            return (obj != null) && (obj is PaperSourceItem) && (obj.ToString() == ToString());
        }

        /// <summary>
        /// Overrides the <see cref="object.GetHashCode"/> method.
        /// </summary>
        /// <returns>The hash code of the object.</returns>
        public override int GetHashCode()
        {
            return PaperSource.GetHashCode();
        }
    }
}
