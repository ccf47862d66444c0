/*
 * Fixes wrong upper array borders in the elements of a visual object, independent of profile
 * versions. AllRelevantElems flattens the element list and yields each element that has a type
 * node carrying the CreateArrayInfo attribute at any depth of its description tree. IsToUpdate and
 * Update both ask an array-info updater from APEnvironment whether such an element has wrong
 * borders. For each element that does, Update rewrites the array info and records an Information
 * message pointing at it. SetProfiles and the start and end hooks are empty.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles.FixingUpdates
{
    internal class HistogramWrongArrayDimensionUpdater : IOneTimeProfileSwitchUpdater
    {
        public void StartCheckForUpdate(int projectHandle)
        {
        }

        public void EndCheckForUpdate()
        {
        }

        public void Update(IVisualObject vo)
        {
            // IsToUpdate returns false when no updater can be created; this path only asserts that
            // one exists.
            var updater = APEnvironment.TryCreateArrayInfoUpdater();
            Debug.Assert(updater != null, "updater != null");

            foreach (var pair in AllRelevantElems(vo))
            {
                // Elements that are not IVisualElemMemberProvider are passed over.
                var elem = pair.Item1 as IVisualElemMemberProvider;

                if ((elem != null)
                    && updater.IsToUpdateForWrongBorders(elem, vo.MetaObject.ProjectHandle, vo.MetaObject.ObjectGuid))
                {
                    updater.UpdateArrayVarInfo(elem, vo.MetaObject.ProjectHandle, vo.MetaObject.ObjectGuid);
                    AddMessageForElement(pair.Item1, vo, Strings.AutomaticallyFixedWrongArrayUpperBorder);
                }
            }
        }

        /// <summary>
        /// Builds a source position from the element's Id, cast to short, and stores an Information
        /// message with that position and zeros for the two trailing numbers in the repository
        /// message category.
        /// </summary>
        private void AddMessageForElement(IVisualElem elem, IVisualObject vo, string msgText)
        {
            var sourcePos = APEnvironment.CreateVisualSourcePosition();
            sourcePos.SetElementNumber((short)((IVisualElem6)elem).Id);
            IMessage msg = new VisualElementRepositoryMessage(msgText, Severity.Information, vo.MetaObject.ProjectHandle, vo.MetaObject.ObjectGuid, sourcePos.Position, 0, 0);
            APEnvironment.MessageStorage.AddMessage(VisualElementRepositoryMessageCategory.Singleton, msg);
        }

        public bool IsToUpdate(IVisualObject vo)
        {
            Debug.Assert(vo != null, "vo != null");

            var updater = APEnvironment.TryCreateArrayInfoUpdater();
            if (updater == null)
            {
                return false;
            }

            foreach (var pair in AllRelevantElems(vo))
            {
                var elem = pair.Item1 as IVisualElemMemberProvider;

                if ((elem != null)
                    && updater.IsToUpdateForWrongBorders(elem, vo.MetaObject.ProjectHandle, vo.MetaObject.ObjectGuid))
                {
                    return true;
                }
            }

            return false;
        }

        public int Ordinal
        {
            // Fixed value 1000, the lowest of the three updaters in this folder.
            get { return 1000; }
        }

        public void SetProfiles(VisualizationProfile oldProfile, VisualizationProfile newProfile)
        {
        }

        private IEnumerable<Tuple<IVisualElem, ITypeNode>> AllRelevantElems(IVisualObject vo)
        {
            Debug.Assert(vo != null, "vo != null");
            var flatVeList = APEnvironment.CreateFlatVisualElementWrapper();
            flatVeList.Initialize(vo.VisualElemList);

            // FirstOrDefault stops the lazy search at the first matching node, so each element is
            // yielded at most once, paired with that node.
            foreach (var elem in flatVeList.Cast<IVisualElem>())
            {
                var firstRelevantNode = FindTypeNodesByAttribute(elem, "CreateArrayInfo").FirstOrDefault();

                if (firstRelevantNode != null)
                {
                    yield return new Tuple<IVisualElem, ITypeNode>(elem, firstRelevantNode);
                }
            }
        }

        private static IEnumerable<ITypeNode> FindTypeNodesByAttribute(IVisualElem elem, string stAttr)
        {
            Debug.Assert(elem != null, "elem != null");

            if (elem.DescriptionTree != null)
            {
                foreach (var tn in elem.DescriptionTree.TypeNodes)
                {
                    foreach (var foundtn in FindTypeNodesByAttribute(tn, stAttr))
                    {
                        yield return foundtn;
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first search in pre-order: a node is yielded before its descendants, so the first
        /// result is the first match in tree order.
        /// </summary>
        private static IEnumerable<ITypeNode> FindTypeNodesByAttribute(ITypeNode tn, string stAttr)
        {
            Debug.Assert(tn != null, "tn != null");
            Debug.Assert(stAttr != null, "stAttr != null");

            if (tn.Attributes.HasAttribute(stAttr))
            {
                yield return tn;
            }
            foreach (ITypeNode child in tn)
            {
                foreach (var elem in FindTypeNodesByAttribute(child, stAttr))
                {
                    yield return elem;
                }
            }
        }
    }
}
