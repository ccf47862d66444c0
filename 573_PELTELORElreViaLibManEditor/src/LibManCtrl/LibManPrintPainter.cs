/*
 * Prints a library manager's libraries and their dependencies as an indented text tree. The
 * constructor renders the whole tree into a string once. Each PrintPage call then draws the next
 * lines from a reader over that string until the page is full. The reader keeps its position, so
 * each page continues where the last one stopped; once all lines are read, further calls draw
 * nothing and return false.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;

using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor.LibManCtrl
{
    class LibManPrintPainter : IPrintPainter
    {
        private readonly StringReader _reader;

        /// <param name="lmo">The library manager-object to be printed.</param>
        internal LibManPrintPainter(ILibManObject lmo)
        {
            if (lmo == null) throw new ArgumentNullException("lmo");

            LStringBuilder sb = new LStringBuilder();
            LStack<string> nameStack = new LStack<string>();
            BuildString(sb, lmo.GetAllLibraries(false), nameStack);

            _reader = new StringReader(sb.ToString());
        }


        /// <summary>
        /// Walks depth-first and indents each item five spaces per name on the stack, which is one
        /// step per ancestor. If an item's name is already among its ancestors, the walk writes
        /// "(recursive reference)" one level deeper and does not expand it, so a cycle such as A to
        /// B to A ends.
        /// </summary>
        private static void BuildString(LStringBuilder sb, ILibManItem[] items, LStack<string> nameStack)
        {
            System.Diagnostics.Debug.Assert(sb != null);

            if (items != null)
            {
                foreach (ILibManItem libManItem in items)
                {
                    //Tab
                    for (int i = 0; i < nameStack.Count; ++i)
                        sb.Append("     ");

                    sb.AppendLine(libManItem.Name);
                    if (nameStack.Contains(libManItem.Name))
                    {
                        for (int i = 0; i < nameStack.Count+1; ++i)
                            sb.Append("     ");
                        sb.AppendLine("(recursive reference)");
                    }
                    else
                    {
                        // Pushing before the recursive call and popping after it keeps the stack
                        // equal to the chain of ancestors of the items being written.
                        nameStack.Push(libManItem.Name);
                        BuildString(sb, libManItem.GetDependencies(), nameStack);
                        nameStack.Pop();
                    }
                }
            }
        }

        public bool PrintPage(Graphics g, Rectangle pageRect, out int nConsumedHeight)
        {
            using (var font = new Font(FontFamily.GenericSansSerif, 8.25f))
            {
                string stNameExamplein60p = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789_";
                // Line height is the measured height of a sample string of letters and digits plus
                // one pixel of spacing.
                int lineheight = g.MeasureString(stNameExamplein60p, font).ToSize().Height + 1;

                int top = pageRect.Top;
                while (_reader.Peek() != -1)
                {
                    // A line that would cross the bottom waits for the next page, and true tells
                    // the caller more pages follow. Example: with top 100, bottom 130 and line
                    // height 14, lines go at 100 and 114, then 128 + 14 > 130 stops.
                    if (top + lineheight > pageRect.Bottom)
                    {
                        nConsumedHeight = top - pageRect.Top;
                        return true;
                    }

                    string s = _reader.ReadLine();
                    g.DrawString(s, font, Brushes.Black, pageRect.Left, top);
                    top += lineheight;
                }

                nConsumedHeight = top - pageRect.Top;
                return false;
            }
        }
    }
}
