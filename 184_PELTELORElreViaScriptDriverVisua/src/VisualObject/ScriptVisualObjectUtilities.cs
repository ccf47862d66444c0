namespace PELTELOR.ElreVia.ScriptDriverVisualization.VisualObject
{
    using System;
    using System.Diagnostics;

    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.PropertyView;
    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.VisualElem;

    /// <summary>
    /// Provides some basic tools for <see cref="ScriptVisualObject"/>.
    /// </summary>
    internal static class ScriptVisualObjectUtilities
    {

        internal static IPropertyViewNode4 FindChildNodeByPath(string stPath, IPropertyViewNode4 node)
        {
            IPropertyViewNode4 result = null;
            // Recursion stops at a node whose own name equals the remaining path; a leaf with
            // another name yields null.
            if (node.ChildCount > 0 && !stPath.Equals(node.Item.Name))
            {
                for (int j = 0; j < node.ChildCount; j++)
                {
                    // Children are searched in order and the first match wins.
                    result = FindNode(stPath, node, ref result, j);
                    if (result != null)
                    {
                        break;
                    }
                }
            }
            else if (stPath.Equals(node.Item.Name))
            {
                return node;
            }
            return result;
        }

        internal static IPropertyViewNode4 FindNode(string stPath, IPropertyViewNode4 node, ref IPropertyViewNode4 result,
            int i)
        {
            if (node.Item.Name.Length > 0)
            {
                // The node name is searched anywhere in the path, not only as a prefix; it must
                // form a whole segment followed by a separator.
                int nPos = stPath.IndexOf(node.Item.Name);
                while (nPos >= 0 && !IsSegmentAt(stPath, nPos, node.Item.Name.Length))
                {
                    nPos = stPath.IndexOf(node.Item.Name, nPos + 1);
                }
                if (nPos >= 0)
                {
                    // Skips the name plus one separator character; for "Pos.X" at node "Pos" the
                    // remaining path is "X".
                    string stAlteredPath = stPath.Substring(nPos + node.Item.Name.Length + 1);
                    result =
                        FindChildNodeByPath(stAlteredPath,
                            (IPropertyViewNode4)node.GetChild(i));
                }
            }
            else
            {
                // Unnamed nodes are transparent; the full path is passed on to the child.
                result = FindChildNodeByPath(stPath, (IPropertyViewNode4)node.GetChild(i));
            }
            return result;
        }

        private static bool IsSegmentAt(string stPath, int nPos, int nLength)
        {
            int nEnd = nPos + nLength;
            bool bStart = nPos == 0 || !(char.IsLetterOrDigit(stPath[nPos - 1]) || stPath[nPos - 1] == '_');
            return bStart && nEnd < stPath.Length && !(char.IsLetterOrDigit(stPath[nEnd]) || stPath[nEnd] == '_');
        }

        /// <summary>
        /// Gets the visual element by the specified identifier.
        /// </summary>
        /// <param name="visualElemList">The visual element list.</param>
        /// <param name="id">The identifier.</param>
        /// <returns></returns>
        internal static IVisualElem GetElementById(IVisualElemList visualElemList, int id)
        {
            foreach (IVisualElem elem in visualElemList)
            {
                // Elements not implementing IVisualElem6 have no Id and can never be found.
                if (elem is IVisualElem6 && ((IVisualElem6)elem).Id == id)
                {
                    return elem;
                }
            }
            return null;
        }

        /// <summary>
        /// Clones the specified object.
        /// </summary>
        /// <param name="cloneObject">The clone object.</param>
        /// <returns></returns>
        internal static IArchivable CloneObject(IArchivable cloneObject)
        {
            Debug.Assert(cloneObject != null, "cloneObject != null");

            // Cloning is a round trip through the binary archive: save to memory, rewind, load a
            // new object.
            ChunkedMemoryStream ms = new ChunkedMemoryStream();
            IArchiveWriter writer = APEnvironment.CreateNewBinaryArchiveWriter();

            Debug.Assert(writer != null, "writer != null");

            writer.Initialize(ms, System.Text.Encoding.Unicode);
            writer.Save(cloneObject);

            // Rewind so the reader starts from the first saved byte.
            ms.Position = 0;

            IArchiveReader reader = APEnvironment.CreateNewBinaryArchiveReader();
            Debug.Assert(reader != null, "reader != null");

            reader.Initialize(ms);
            return reader.Load();
        }
    }
}
