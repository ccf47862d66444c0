using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualElem
{
    public partial class GenericVisualElem
    {
        #region class VisualPolygon

        internal partial class VisualPolygon : RotatableVisualElem
        {
            #region inner classes

            private partial class TreeLinkedPointList
            {
                private ArrayList m_alPoints = new ArrayList();

                /// <summary>
                /// Keeps one TreeLinkedPoint per structured child of the given array node, built
                /// eagerly here so Count and the indexer are valid from construction on.
                /// </summary>
                public TreeLinkedPointList(IDynamicArrayNode parentNode, VisualPolygon owner)
                {
                    _owner = owner;
                    m_RootNode = parentNode;
                    FillListByParent();
                }

                public void Invalidate(InvalidationFlags ifFlags)
                {
                    // Only a type-node change rebuilds the list; any other flag leaves the cached
                    // points as they are.
                    if (ifFlags == InvalidationFlags.IF_TYPENODE)
                        FillListByParent();
                }

                /// <summary>
                /// Swaps the backing array node and rebuilds at once, so the list never refers to
                /// points of the previous parent.
                /// </summary>
                public void Invalidate(IDynamicArrayNode newParent)
                {
                    m_RootNode = newParent;
                    Invalidate(InvalidationFlags.IF_TYPENODE);
                }

                public int Count
                {
                    get { return m_alPoints.Count; }
                }

                public TreeLinkedPoint this[int index]
                {
                    get { return ((TreeLinkedPoint)m_alPoints[index]); }
                }

                /// <summary>
                /// Copies coordinates into a new array in list order; an empty list gives an empty
                /// array.
                /// </summary>
                public Point[] AsPointArray()
                {
                    Point[] paPoints;
                    paPoints = new Point[Count];
                    for (int i = 0; i < paPoints.Length; i++)
                    {
                        paPoints[i] = new Point(this[i].X, this[i].Y);
                    }
                    return paPoints;
                }

                /// <summary>
                /// Clears first, so a rebuild leaves no duplicates from an earlier fill.
                /// </summary>
                private void FillListByParent()
                {
                    m_alPoints.Clear();
                    // Children that are not structured type nodes are skipped, and a point whose
                    // constructor throws ArgumentException is dropped without notice, so Count can
                    // be lower than the number of children.
                    foreach (object obItem in m_RootNode)
                    {
                        IStructuredTypeNode ssnPoint = (ITypeNode)obItem as IStructuredTypeNode;
                        if (ssnPoint != null)
                        {
                            try
                            {
                                TreeLinkedPoint tlpNew = new TreeLinkedPoint(ssnPoint, _owner);
                                m_alPoints.Add(tlpNew);
                            }
                            catch (ArgumentException)
                            {
                            }
                        }
                    }
                }
            }

            #endregion inner classes

            public enum VisualPolyShape
            {
                POLYGON = 0,
                POLYLINE,
                POLYBEZIERS
            };
        }

        #endregion class VisualPolygon
    }
}
