using System;
using System.Drawing.Printing;

namespace PELTELOR.ElreVia.PrintEngine
{
    /// <summary>
    /// A container for <see cref="PrinterResolution"/> object.
    /// Responsible for displaying the <see cref="PrinterResolution"/> object on a combobox control properly.
    /// </summary>
    class PrinterResolutionItem
    {
        /// <summary>
        /// Creates a new instance of the <see cref="PrinterResolutionItem"/> class with the specified <see cref="PrinterResolution"/> object.
        /// </summary>
        /// <param name="printerResolution">The <see cref="PrinterResolution"/> object this class instance should hold.</param>
        public PrinterResolutionItem(PrinterResolution printerResolution)
        {
            if (printerResolution == null)
		    {
			    throw new ArgumentNullException("printerResolution");
		    }
            PrinterResolution = printerResolution;
        }

        /// <summary>
        /// The <see cref="PrinterResolution"/> object behind the class.
        /// </summary>
        public readonly PrinterResolution PrinterResolution;

        /// <summary>
        /// Converts the <see cref="PrinterResolutionItem"/> class to the <see cref="String"/> class.
        /// </summary>
        /// <returns>The string representation of the <see cref="PrinterResolution"/> object.</returns>
        public override string ToString()
        {
            // Custom resolutions show their dots, e.g. X 600 and Y 300 give "600 x 300 dpi". Any
            // other kind shows only its enum name, such as "High", whatever X and Y hold.
            return (PrinterResolution.Kind == PrinterResolutionKind.Custom) ? string.Format("{0} x {1} dpi", PrinterResolution.X, PrinterResolution.Y) : PrinterResolution.Kind.ToString();
        }

        /// <summary>
        /// Overrides the <see cref="object.Equals"/> method.
        /// </summary>
        /// <param name="obj">The other <see cref="PrinterResolutionItem"/> instance.</param>
        /// <returns>True if both instances are equal by string representation, otherwise false.</returns>
        public override bool Equals(object obj)
        {
            // Because the comparison uses the display text, two non-custom resolutions of the same
            // Kind are equal even when their X and Y differ.
            return (obj != null) && (obj is PrinterResolutionItem) && (obj.ToString() == ToString());
        }

        /// <summary>
        /// Overrides the <see cref="object.GetHashCode"/> method.
        /// </summary>
        /// <returns>The hash code of the object.</returns>
        public override int GetHashCode()
        {
            return PrinterResolution.GetHashCode();
        }
    }
}
