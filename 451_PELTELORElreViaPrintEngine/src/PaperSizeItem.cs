using System;
using System.Drawing.Printing;

namespace PELTELOR.ElreVia.PrintEngine
{
    /// <summary>
    /// A container for <see cref="PaperSize"/> object.
    /// Responsible for displaying the <see cref="PaperSize"/> object on a combobox control properly.
    /// </summary>
    class PaperSizeItem
    {
        /// <summary>
        /// Creates a new instance of the <see cref="PaperSizeItem"/> class with the specified <see cref="PaperSize"/> object.
        /// </summary>
        /// <param name="paperSize">The <see cref="PaperSize"/> object this class instance should hold.</param>
        public PaperSizeItem(PaperSize paperSize)
        { 
            // The null check lets ToString, Equals and GetHashCode read PaperSize without any
            // further checks.
            if(paperSize == null)
		    {
			    throw new ArgumentNullException("paperSize");
		    }
            PaperSize = paperSize;
        }

        /// <summary>
        /// The <see cref="PaperSize"/> object behind the class.
        /// </summary>
        public readonly PaperSize PaperSize;

        /// <summary>
        /// Converts the <see cref="PaperSizeItem"/> class to the <see cref="String"/> class.
        /// </summary>
        /// <returns>The string representation of the <see cref="PaperSize"/> object.</returns>
        public override string ToString()
        {
            // The paper name is both the text the combobox shows and the key that Equals compares.
            return PaperSize.PaperName;
        }

        /// <summary>
        /// Overrides the <see cref="object.Equals"/> method.
        /// </summary>
        /// <param name="obj">The other <see cref="PaperSizeItem" /> instance.</param>
        /// <returns>True if both instances are equal by string representation, otherwise false.</returns>
        public override bool Equals(object obj)
        {
            // Items are equal when their paper names match, so two sizes with the same name but
            // different dimensions count as one entry.
            return (obj != null) && (obj is PaperSizeItem) && (obj.ToString() == ToString ());
        }

        /// <summary>
        /// Overrides the <see cref="object.GetHashCode"/> method.
        /// </summary>
        /// <returns>The hash code of the object.</returns>
        public override int GetHashCode()
        {
            return PaperSize.GetHashCode();
        }
    }
}
