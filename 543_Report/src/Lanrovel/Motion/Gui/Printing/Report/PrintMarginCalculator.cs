namespace Lanrovel.Motion.Gui.Printing.Report
{
    using System;
    using System.Drawing;

    internal class PrintMarginCalculator
    {
        private float offsetX;
        private float offsetY;
        private float maxX;
        private float maxY;

        private const short HorzSize = 4;	// Device capability index: width of the physical page in millimeters.
        private const short VertSize = 6;	// Device capability index: height of the physical page in millimeters.
        private const short HorzRes = 8;	// Device capability index: width of the printable area in pixels.
        private const short VertRes = 10;	// Device capability index: height of the printable area in pixels.

        private const short PhysicalOffsetX = 112;	// Device capability index: X offset of the printable area.
        private const short PhysicalOffsetY = 113;	// Device capability index: Y offset of the printable area.

        public PrintMarginCalculator(IntPtr hDC, bool rotated)
        {
            float dcOffsetX = Convert.ToSingle(NativeMethods.GetDeviceCaps(hDC, PhysicalOffsetX));
            float dcOffsetY = Convert.ToSingle(NativeMethods.GetDeviceCaps(hDC, PhysicalOffsetY));
            float dcPhysicalWidthPixels = Convert.ToSingle(NativeMethods.GetDeviceCaps(hDC, HorzRes));
            // Dividing by 25.4 turns the millimeter count into inches, so the values named
            // MilliMeters here hold inches.
            float dcPhysicalWidthMilliMeters = Convert.ToSingle(NativeMethods.GetDeviceCaps(hDC, HorzSize)) / 25.4f;
            float dcPhysicalHeightMilliMeters = Convert.ToSingle(NativeMethods.GetDeviceCaps(hDC, VertSize)) / 25.4f;
            float pixelsPerMilliMeter = dcPhysicalWidthPixels / dcPhysicalWidthMilliMeters;

            // Dividing the pixel offset by pixels per inch and multiplying by 100 gives hundredths
            // of an inch. For example, 300 pixels at 600 per inch gives 50.
            this.offsetX = ((dcOffsetX / pixelsPerMilliMeter) * 100);
            this.offsetY = ((dcOffsetY / pixelsPerMilliMeter) * 100);

            // The maximum values are the physical page size plus the offset, in the same
            // hundredths of an inch as the offsets.
            this.maxY = offsetY + (dcPhysicalHeightMilliMeters * 100);
            this.maxX = offsetX + (dcPhysicalWidthMilliMeters * 100);

            // The axes are swapped only when landscape is requested and the device still reports a
            // portrait page. This keeps X along the longer side.
            if (rotated && (dcPhysicalWidthMilliMeters < dcPhysicalHeightMilliMeters))
            {
                // Swap offsets X and Y
                float tmp = this.offsetX;
                this.offsetX = this.offsetY;
                this.offsetY = tmp;

                // Swap values X and Y
                tmp = this.maxX;
                this.maxX = this.maxY;
                this.maxY = tmp;
            }
        }

        /// <summary>
        /// Offsets are taken off first, so clipping works in printable-area coordinates. They are
        /// added back only when addOffsets is set, and scale is applied last to everything.
        /// </summary>
        public Bounds ToPrintBounds(System.Drawing.Rectangle rectangle, float scale, bool clip, bool addOffsets)
        {
            float realLeft = rectangle.Left - this.offsetX;
            float realTop = rectangle.Top - this.offsetY;
            float realRight = rectangle.Right - this.offsetX;
            float realBottom = rectangle.Bottom - this.offsetY;

            if (clip)
            {
                if (realLeft < 0)
                {
                    // This shifts the rectangle inside without changing its width. For example,
                    // left -20 and right 80 become left 0 and right 100.
                    realRight -= realLeft;
                    realLeft = 0;
                }
                if (realTop < 0)
                {
                    realBottom -= realTop;
                    realTop = 0;
                }

                // Check if coordinates are bigger than max allowed values
                if (realRight > this.maxX)
                {
                    // The right and bottom edges are clamped, not shifted, so a rectangle that is
                    // too large is cut short.
                    realRight = this.maxX;
                }
                if (realBottom > this.maxY)
                {
                    realBottom = this.maxY;
                }
            }

            if (addOffsets)
            {
                // Add offsets to coordinates
                realLeft += this.offsetX;
                realRight += this.offsetX;
                realTop += this.offsetY;
                realBottom += this.offsetY;
            }

            // Scale the points
            realLeft *= scale;
            realTop *= scale;
            realRight *= scale;
            realBottom *= scale;

            // Return the coordinates
            return new Bounds(realLeft, realTop, realRight, realBottom);
        }
    };
};
