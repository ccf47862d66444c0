/*
 * Draws the vertical y-scale for a track list. A vertical line is drawn at the scale position,
 * then one direction image per visible track step, chosen by that track's WorkingDirection. Arrow
 * images are drawn at the bottom or top when the visible range does not reach the total range. The
 * track list comes from a provider delegate on every draw, so the images follow the current tracks
 * without caching. The constructor also installs CalculateScaleSteps as the step calculation that
 * the base class exposes.
 */
using Lanrovel.Motion.Gui.GraphControl.Contracts;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using Lanrovel.Motion.Gui.Properties;
using Lanrovel.Motion.Gui.PropertyControl;

namespace Lanrovel.Motion.Gui.GraphControl.Implementation
{
    /// <summary>
    /// Rendering class for the y-scale of the axes
    /// </summary>
    internal class YScaleRenderer2 : YScaleRendererBase
    {
        #region Constants

        private const float DefaultOffset = 5f;
        private const float Tolerance = 0.1f;

        #endregion

        #region fields

        private readonly System.Drawing.Image[] _directionImages;
        private readonly Lanrovel.Motion.Gui.GraphControl.Contracts.TrackListProvider _trackListProvider;

        #endregion

        /// <summary>
        /// Creates a new instance of <see cref="YScaleRenderer2"/>.
        /// </summary>
        /// <param name="trackListProvider">A delegate that provides the list of tracks.</param>
        public YScaleRenderer2(Lanrovel.Motion.Gui.GraphControl.Contracts.TrackListProvider trackListProvider)
        {
            _trackListProvider = trackListProvider;
            // The array is indexed by (int)WorkingDirection in DrawYScale. Slots GetInt(4) and
            // GetInt(5) also serve as the bottom and top arrow images.
            System.Drawing.Image[] images = new System.Drawing.Image[EmbeddedAssemblyLoader.GetInt(9)];
            images[EmbeddedAssemblyLoader.GetInt(1)] = Lanrovel.Motion.Gui.Properties.Resources.ImageResource20;
            images[EmbeddedAssemblyLoader.GetInt(2)] = Lanrovel.Motion.Gui.Properties.Resources.ImageResource16;
            images[EmbeddedAssemblyLoader.GetInt(0)] = Lanrovel.Motion.Gui.Properties.Resources.ImageResource02;
            images[EmbeddedAssemblyLoader.GetInt(4)] = Lanrovel.Motion.Gui.Properties.Resources.ImageResource11;
            images[EmbeddedAssemblyLoader.GetInt(5)] = Lanrovel.Motion.Gui.Properties.Resources.ImageResource28;
            images[EmbeddedAssemblyLoader.GetInt(3)] = Lanrovel.Motion.Gui.Properties.Resources.ImageResource25;
            _directionImages = images;
            // Fills the protected StepCalculation slot of the base class, so callers reading it
            // get this renderer's fixed step table.
            StepCalculation = new ScaleStepCalculation(CalculateScaleSteps);
        }


        public override void DrawYScale(System.Drawing.Graphics graphics, System.Drawing.Color lineColor, float visibleMin, float visibleMax, float totalMin, float totalMax, int scalePosition, int height, float step, float offset, int trackCount, float additionalValue, bool printMode, Lanrovel.Motion.Gui.GraphControl.Contracts.IGraphControlState state)
        {
            // Fetched on every call, so a changed track list shows up on the next draw.
            System.Collections.ObjectModel.ReadOnlyCollection<Lanrovel.Motion.Gui.GraphControl.Contracts.ITrack> tracks = _trackListProvider.Invoke();
            int heightPixels = height;
            // Pixels per scale step. For example, step 1, height 200 and a visible range of 0 to
            // 10 give 20. An empty visible range makes this float division yield infinity or NaN
            // instead of throwing.
            float stepHeight = step * heightPixels / (visibleMax - visibleMin);
            float start = visibleMin + offset;
            // For this scale position nothing is drawn, not even the scale line.
            if (scalePosition == EmbeddedAssemblyLoader.GetInt(65))
            {
                return;
            }
            graphics.DrawLine(new System.Drawing.Pen(lineColor), new System.Drawing.Point(scalePosition - EmbeddedAssemblyLoader.GetInt(2), EmbeddedAssemblyLoader.GetInt(1)), new System.Drawing.Point(scalePosition - EmbeddedAssemblyLoader.GetInt(2), height));
            int imageX = EmbeddedAssemblyLoader.GetInt(1);
            for (int index = EmbeddedAssemblyLoader.GetInt(1); index < tracks.Count; index += EmbeddedAssemblyLoader.GetInt(2))
            {
                // Convert.ToInt32 rounds to the nearest integer, with halves going to the even
                // value, so fractional steps map to whole track numbers.
                int trackNumber = System.Convert.ToInt32(start + index * step);
                // Track numbers past the list size are skipped. The list entry used is trackNumber
                // minus a fixed offset.
                if (trackNumber <= tracks.Count)
                {
                    System.Drawing.Image image = _directionImages[(int)tracks[trackNumber - EmbeddedAssemblyLoader.GetInt(2)].WorkingDirection];
                    // Distance of this step from the bottom in pixels. Offset 0, index 2, step 1,
                    // range 10 and height 200 give 40.
                    float imageY = (offset + index * step) / (visibleMax - visibleMin) * heightPixels;
                    // Moves the image by part of the gap between the step band and the image
                    // height, to place it within its band.
                    imageY -= (stepHeight - image.Height) / EmbeddedAssemblyLoader.GetFloat(7);
                    // Screen y grows downward, so the value measured from the bottom is flipped.
                    // With height 200, 40 becomes 160 before the adjustment above.
                    imageY = heightPixels - imageY;
                    // Puts the image to the left of the scale line. The last value is reused to
                    // place the arrows, and it keeps its initial value when no track image was
                    // drawn.
                    imageX = System.Convert.ToInt32(scalePosition - (image.Width + EmbeddedAssemblyLoader.GetFloat(13)));
                    int top = System.Convert.ToInt32(imageY);
                    graphics.DrawImage(image, new System.Drawing.Rectangle(imageX, top, image.Width, image.Height));
                }
            }
            // Arrows are considered only when the passed track count differs from the provider's
            // list size.
            if (trackCount != tracks.Count)
            {
                int arrowX = imageX - _directionImages[EmbeddedAssemblyLoader.GetInt(4)].Width - EmbeddedAssemblyLoader.GetInt(7);
                int arrowY = System.Convert.ToInt32(height - (_directionImages[EmbeddedAssemblyLoader.GetInt(4)].Height + EmbeddedAssemblyLoader.GetFloat(13)));
                // Visible range starts above the total minimum by more than the threshold, so the
                // bottom arrow image is drawn.
                if (((visibleMin - totalMin) > EmbeddedAssemblyLoader.GetFloat(23)))
                {
                    graphics.DrawImage(_directionImages[EmbeddedAssemblyLoader.GetInt(4)], new System.Drawing.Rectangle(arrowX, arrowY, _directionImages[EmbeddedAssemblyLoader.GetInt(4)].Width, _directionImages[EmbeddedAssemblyLoader.GetInt(4)].Height));
                }
                // Visible range ends below the total maximum by more than the threshold, so the
                // top arrow image is drawn near the top edge.
                if (((totalMax - visibleMax) > EmbeddedAssemblyLoader.GetFloat(23)))
                {
                    graphics.DrawImage(_directionImages[EmbeddedAssemblyLoader.GetInt(5)], new System.Drawing.Rectangle(arrowX, System.Convert.ToInt32(EmbeddedAssemblyLoader.GetFloat(13)), _directionImages[EmbeddedAssemblyLoader.GetInt(5)].Width, _directionImages[EmbeddedAssemblyLoader.GetInt(5)].Height));
                }
            }
        }


        /// <summary>
        /// Ignores all of its arguments and returns a new dictionary with the same two fixed
        /// entries on every call. If both keys were equal, the collection initializer's Add would
        /// throw.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, float> CalculateScaleSteps(float minimum, float maximum, float range, int size, int count)
        {
            return new System.Collections.Generic.Dictionary<string, float>() {
                { EncryptedStringTable.GetString(18903), EmbeddedAssemblyLoader.GetFloat(1) },
                { EncryptedStringTable.GetString(18788), EmbeddedAssemblyLoader.GetFloat(5) },
            };
        }

    }
}
