/*
 * Classifies where an attached element's rectangle lies relative to an element's rectangle, checks
 * a collection of such locations for clashing slots, and picks the description that matches a
 * location. DetermineLocation reduces two rectangles to one AttachedElementLocation value.
 * IsOverlapping checks a collection of those values against each other. FindLocation maps one
 * value to the description offered for it. The helpers are static and keep no state between calls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.Common
{
    internal static class AttachedElementLocationHelper
    {
        /// <summary>
        /// Reports true when two entries claim the same slot. Each side location expands into both
        /// of its aligned slots, so Above together with AboveLeftAligned counts as overlapping.
        /// Undefined is ignored. The duplicate is found through Dictionary.Add throwing
        /// ArgumentException.
        /// </summary>
        internal static bool IsOverlapping(ICollection<AttachedElementLocation> locations)
        {
            // The values are never read. The dictionary only records which slots are taken, so the
            // first repeated Add ends the walk.
            Dictionary<AttachedElementLocation, object> attachedElementLocations = new Dictionary<AttachedElementLocation, object>();
            try
            {
                foreach (AttachedElementLocation location in locations)
                {
                    // Example: { Above, AboveRightAligned } adds AboveLeftAligned and
                    // AboveRightAligned for Above, then adds AboveRightAligned again, which
                    // throws, giving true. { Above, BelowLeftAligned } fills three distinct slots
                    // and gives false. Two identical entries also clash, and an empty collection
                    // gives false.
                    switch (location)
                    {
                        case AttachedElementLocation.Above:
                            attachedElementLocations.Add(AttachedElementLocation.AboveLeftAligned, null);
                            attachedElementLocations.Add(AttachedElementLocation.AboveRightAligned, null);
                            break;
                        case AttachedElementLocation.Below:
                            attachedElementLocations.Add(AttachedElementLocation.BelowLeftAligned, null);
                            attachedElementLocations.Add(AttachedElementLocation.BelowRightAligned, null);
                            break;
                        case AttachedElementLocation.Left:
                            attachedElementLocations.Add(AttachedElementLocation.LeftTopAligned, null);
                            attachedElementLocations.Add(AttachedElementLocation.LeftBottomAligned, null);
                            break;
                        case AttachedElementLocation.Right:
                            attachedElementLocations.Add(AttachedElementLocation.RightTopAligned, null);
                            attachedElementLocations.Add(AttachedElementLocation.RightBottomAligned, null);
                            break;
                        // Undefined takes no slot, so any number of Undefined entries never clash
                        // with each other or with anything else.
                        case AttachedElementLocation.Undefined:
                            break;
                        default:
                            // Aligned locations occupy exactly their own slot, so they clash only
                            // with the same aligned value or with the side location that expands
                            // into them.
                            attachedElementLocations.Add(location, null);
                            break;
                    }
                }
            }
            catch (ArgumentException)
            {
                // The exception stops the check at the first clash, so later entries are never
                // examined.
                return true;
            }
            return false;
        }

        /// <summary>
        /// The checks run in priority order and the first match wins. Same width and X means Above
        /// or Below. Same height and Y means Left or Right. After that come left-aligned,
        /// right-aligned, top-aligned and bottom-aligned. Undefined is returned if nothing fits or
        /// the rectangles overlap.
        /// </summary>
        internal static AttachedElementLocation DetermineLocation(Rectangle elementPosition, Rectangle attachedElementPosition)
        {
            // Each block runs only while no earlier block has chosen a location, so the order of
            // the blocks is the priority. The result names where the attached rectangle lies
            // relative to the element's rectangle.
            AttachedElementLocation resultLocation = AttachedElementLocation.Undefined;
            if (resultLocation == AttachedElementLocation.Undefined)
            {
                // Example: element (X10, Y10, W100, H20) and attached (X10, Y40, W100, H20) share
                // X and width. The element's bottom, 30, is at or above the attached top, 40, so
                // the result is Below.
                if (elementPosition.Width == attachedElementPosition.Width && elementPosition.X == attachedElementPosition.X)
                {
                    if (elementPosition.Height + elementPosition.Y <= attachedElementPosition.Y)
                    {
                        resultLocation = AttachedElementLocation.Below;
                    }
                    else if (attachedElementPosition.Y + attachedElementPosition.Height < elementPosition.Y)
                    {
                        resultLocation = AttachedElementLocation.Above;
                    }
                }
            }
            if (resultLocation == AttachedElementLocation.Undefined)
            {
                // Example: element (X0, Y0, W50, H20) and attached (X60, Y0, W30, H20) share Y and
                // height. The element's right edge, 50, is at or left of 60, so the result is
                // Right.
                if (elementPosition.Height == attachedElementPosition.Height && elementPosition.Y == attachedElementPosition.Y)
                {
                    if (elementPosition.Width + elementPosition.X <= attachedElementPosition.X)
                    {
                        resultLocation = AttachedElementLocation.Right;
                    }
                    else if (attachedElementPosition.X + attachedElementPosition.Width <= elementPosition.X)
                    {
                        resultLocation = AttachedElementLocation.Left;
                    }
                }
            }
            if (resultLocation == AttachedElementLocation.Undefined)
            {
                // Only the left edges must match here, and the sizes may differ. Example: element
                // (X10, Y0, W100, H20) and attached (X10, Y30, W40, H10) give an element bottom of
                // 20, which is at most 30, so the result is BelowLeftAligned.
                if (elementPosition.X == attachedElementPosition.X)
                {
                    if (elementPosition.Height + elementPosition.Y <= attachedElementPosition.Y)
                    {
                        resultLocation = AttachedElementLocation.BelowLeftAligned;
                    }
                    else if (attachedElementPosition.Y + attachedElementPosition.Height <= elementPosition.Y)
                    {
                        resultLocation = AttachedElementLocation.AboveLeftAligned;
                    }
                }
            }
            if (resultLocation == AttachedElementLocation.Undefined)
            {
                // Right edges are compared as X plus Width, so rectangles of different widths can
                // still be right-aligned.
                if (elementPosition.X + elementPosition.Width == attachedElementPosition.X + attachedElementPosition.Width)
                {
                    if (elementPosition.Height + elementPosition.Y <= attachedElementPosition.Y)
                    {
                        resultLocation = AttachedElementLocation.BelowRightAligned;
                    }
                    else if (attachedElementPosition.Y + attachedElementPosition.Height <= elementPosition.Y)
                    {
                        resultLocation = AttachedElementLocation.AboveRightAligned;
                    }
                }
            }
            if (resultLocation == AttachedElementLocation.Undefined)
            {
                // The top edges are equal and the rectangles are separated horizontally. The
                // attached rectangle lying to the right gives RightTopAligned, and lying to the
                // left gives LeftTopAligned.
                if (elementPosition.Y == attachedElementPosition.Y)
                {
                    if (elementPosition.Width + elementPosition.X <= attachedElementPosition.X)
                    {
                        resultLocation = AttachedElementLocation.RightTopAligned;
                    }
                    else if (attachedElementPosition.X + attachedElementPosition.Width <= elementPosition.X)
                    {
                        resultLocation = AttachedElementLocation.LeftTopAligned;
                    }
                }
            }
            if (resultLocation == AttachedElementLocation.Undefined)
            {
                // Bottom edges are compared as Y plus Height. The horizontal separation decides
                // Right or Left, as in the top-aligned case.
                if (elementPosition.Y + elementPosition.Height == attachedElementPosition.Y + attachedElementPosition.Height)
                {
                    if (elementPosition.Width + elementPosition.X <= attachedElementPosition.X)
                    {
                        resultLocation = AttachedElementLocation.RightBottomAligned;
                    }
                    else if (attachedElementPosition.X + attachedElementPosition.Width <= elementPosition.X)
                    {
                        resultLocation = AttachedElementLocation.LeftBottomAligned;
                    }
                }
            }
            // Every block needs the rectangles to be separated on one axis and to share an edge.
            // Overlapping rectangles, and rectangles with no shared edge, still reach this point
            // as Undefined.
            return resultLocation;
        }

        /// <summary>
        /// Returns the first match. If none matches, it returns a new Undefined description rather
        /// than null.
        /// </summary>
        internal static AttachedElementLocationDescription FindLocation(AttachedElementLocation location, ICollection<AttachedElementLocationDescription> possibleElementLocations)
        {
            // If several descriptions carry the same location, the one enumerated first is
            // returned.
            foreach (AttachedElementLocationDescription possibleElementLocation in possibleElementLocations)
            {
                if (possibleElementLocation.Location == location)
                {
                    return possibleElementLocation;
                }
            }
            return AttachedElementLocationDescription.CreateInstance(AttachedElementLocation.Undefined);
        }
    }
}
