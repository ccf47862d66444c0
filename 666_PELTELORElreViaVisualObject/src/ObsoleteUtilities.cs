/*
 * Counts the elements a visualization would show, following frame elements into the visualizations
 * they embed. CalculateMaximalElementCountInObject flattens the visualization's element list and
 * asks CalculateMaximalElementCountInElement to count each element. A frame resolves its contained
 * visualization names through FindMetaObjectStubInAllProjectsByFullname and recurses back into the
 * object count. A stack of visualization GUIDs, passed along one recursion chain, detects
 * embedding cycles.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using System.Collections;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Utility methods that were used by the TargetVisu support
    /// </summary>
    internal static class ObsoleteUtilities
    {
        #region TargetVisu CalculateMaximalElementCountInElement

		public static int CalculateMaximalElementCountInElement(IVisualElem elem, int nProjectHandle)
		{
			// Starts with no stack and bAdd false, so a frame contributes the largest of its
			// embedded visualizations.
			return CalculateMaximalElementCountInElement(elem, nProjectHandle, null, false);
		}

		private static int CalculateMaximalElementCountInElement(IVisualElem elem, int nSearchingProjectHandle, Stack objStack, bool bAdd)
		{
			if (elem == null)
				throw new System.ArgumentNullException("elem");

			if (elem.IsFrame)
			{
                int iInMax = 0;

                Debug.Assert(elem.FrameInformation != null && elem.FrameInformation.ContainedVisualizations != null);

				//aus den Namen die entsprechenden visuobjekte holen
                foreach (string stObjectName in elem.FrameInformation.ContainedVisualizations)
				{
					IMetaObjectStub mo = FindMetaObjectStubInAllProjectsByFullname(stObjectName, nSearchingProjectHandle);

					// Names that cannot be resolved contribute nothing.
					if (mo != null)
					{
						IMetaObject frameObj = APEnvironment.ObjectMgr.GetObjectToRead(mo.ProjectHandle, mo.ObjectGuid);
						VisualObject frameVisu = (VisualObject)frameObj.Object;

						if (bAdd)
						{
                            iInMax += CalculateMaximalElementCountInObject(frameVisu, nSearchingProjectHandle, objStack, bAdd);
						}
						else
						{
                            iInMax = System.Math.Max(CalculateMaximalElementCountInObject(frameVisu, nSearchingProjectHandle, objStack, bAdd), iInMax);
						}
					}					
				}

                // The frame counts itself plus its contents. With embedded visualizations of 3 and
                // 5 elements, bAdd true gives 9 and bAdd false gives 6. A frame with no resolvable
                // visualization gives 1.
                return (iInMax + 1);
			}
			return 1;
		}

		/// <summary>
		/// Ermittelt die Elementanzahl einer Visualisierung inklusive eingebetteter Visualisierungen.
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="nSearchProjectHandle">Projekt, in dem gesucht wird</param>
		/// <param name="objStack">Stapel der bereits besuchten Visualisierungen, kann null sein</param>
		/// <param name="bAdd">true: Frame-Inhalte addieren, false: Maximum verwenden</param>
		/// <returns></returns>
		/// <exception cref="ArgumentNullException"></exception>
		public static int CalculateMaximalElementCountInObject(IVisualObject obj, int nSearchProjectHandle, Stack objStack, bool bAdd)
		{
			if (obj == null)
				throw new System.ArgumentNullException("obj");
			if (objStack == null)
				objStack = new Stack();
			// A GUID already on the stack means a visualization embeds itself directly or
			// indirectly, which would recurse without end, so this throws instead.
			if (objStack.Contains(obj.MetaObject.ObjectGuid))
                throw new System.InvalidOperationException("Recursion in embedded Visualizations");
			objStack.Push(obj.MetaObject.ObjectGuid);

            int nElementCount = 0;

			// Because the list is flattened, a group counts as one element and each of its nested
			// elements counts as well.
			FlatVisualElementList elems = new FlatVisualElementList(obj.VisualElemList);
			for (int i = 0; i < elems.Count; i++)
			{
				IVisualElem elem = elems[i].Element;
                nElementCount += CalculateMaximalElementCountInElement(elem, nSearchProjectHandle, objStack, bAdd);
			}

			Debug.Assert(((Guid)objStack.Peek()) == obj.MetaObject.ObjectGuid);

			// Popping on return lets the same visualization appear in sibling frames without being
			// taken for recursion.
			objStack.Pop();
            return nElementCount;
		} 

        /// <summary>
        /// Versucht ein Visuobjekt zu finden
        /// </summary>
        /// <param name="stObjectName">qualifizierter name im format 'lib.mylib.visutarget.myparentvisu2'</param>
        /// <returns></returns>
        private static IMetaObjectStub FindMetaObjectStubInAllProjectsByFullname(string stObjectName, int nSearchingProjectHandle)        
        {            
            IVisualObjectSearchAlgorithms algo = VisualizationAlgorithmFactory.CreateAlgorithm();

            IVisualObjectSearchAlgorithms2 algo2 = algo as IVisualObjectSearchAlgorithms2;
            Guid gdFoundApp;
            int nFoundProjectHandle;
            // The project-scoped search runs first, when a handle of 0 or more is given and the
            // algorithm supports it. If that is not possible or finds nothing, the search over all
            // projects is used; null means neither search found the name.
            if (nSearchingProjectHandle >= 0 && algo2 != null && algo2.FindVisualization(stObjectName, nSearchingProjectHandle, out nFoundProjectHandle, out gdFoundApp))
                return APEnvironment.ObjectMgr.GetMetaObjectStub(nFoundProjectHandle, gdFoundApp);

            if (algo.FindVisualization(stObjectName, out nFoundProjectHandle, out gdFoundApp))
                return APEnvironment.ObjectMgr.GetMetaObjectStub(nFoundProjectHandle, gdFoundApp);

            return null;
        } 

        #endregion

    }
}
