/*
 * Orders the elements of a selection that spans several layout elements, and gathers the
 * expressions the editor monitors in a network, both keyed by the identification model's paths and
 * positions. The compound selection keeps the elements of one network, drops those nested under
 * another selected element, and sorts the rest by position. The monitoring service walks the
 * network depth first through LadderTree and records each non-empty operand or block instance
 * expression under that object's path.
 */
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ELREVIA.LadderObject.Identification;

// The services of the ladder object library the ladder editor (587) asks for beside the layout and the modification
// service, declared by no part and written from their callers: the order of a compound selection, and the
// expressions of a network that the editor monitors online.
namespace PELTELOR.ELREVIA.LadderObject.Layout {
    [TypeGuid("{0C7E5B29-4A61-4F8D-9E2B-7D31A8C6F454}")]
    public sealed class CompoundSelectionDataService : ICompoundSelectionDataService {
        public ILadderElement[] CreateOrderedCompoundElements(ILadderElement[] elements, IIdentificationModel identificationModel, string networkId) {
            // A null array counts as empty, and elements the model has no path for, or that sit in
            // another network, are dropped.
            var inNetwork = (elements ?? new ILadderElement[0])
                .Select(e => new { Element = e, Path = identificationModel.GetPath(e) })
                .Where(e => e.Path != null && e.Path.NetworkId == networkId)
                .ToList();
            // An element is dropped when a shorter selected path is its prefix: [0,1,2] goes when
            // [0,1] is selected. Position ids follow the model's depth-first numbering, so the
            // result keeps the network's order.
            return inNetwork
                .Where(e => !inNetwork.Any(o => o.Path.ElementPath.Length < e.Path.ElementPath.Length
                    && e.Path.ElementPath.Take(o.Path.ElementPath.Length).SequenceEqual(o.Path.ElementPath)))
                .OrderBy(e => identificationModel.GetPositionId(e.Element))
                .Select(e => e.Element)
                .ToArray();
        }
    }
}

namespace PELTELOR.ELREVIA.LadderObject.LanguageModel {
    [TypeGuid("{6F2B8D41-93C7-4E1A-B5D0-2A8E4C7F9B36}")]
    public sealed class MonitoringExpressionService : IMonitoringExpressionService {
        public LanguageModelServiceParams CreateMonitoringServiceParams(ILocus locus, LanguageModelParams languageModelParams, string ownerObjectName) {
            return new LanguageModelServiceParams { Locus = locus, LanguageModelParams = languageModelParams, OwnerObjectName = ownerObjectName };
        }

        public IDictionary<ILadderPath, string> GetExpressions(Network network, IIdentificationModel identificationModel, LanguageModelServiceParams serviceParams) {
            var expressions = new Dictionary<ILadderPath, string>();
            Collect(network, identificationModel, expressions);
            return expressions;
        }

        /// <summary>
        /// Records this object's expression, then recurses into its children, so nested blocks and
        /// branches are covered.
        /// </summary>
        private static void Collect(object obj, IIdentificationModel identificationModel, Dictionary<ILadderPath, string> expressions) {
            if (obj is OperandElement element && element.Operand.Expression.Length > 0) {
                ILadderPath path = identificationModel.GetPath(element);
                if (path != null) {
                    // The indexer overwrites, so an object reached twice keeps one entry under the
                    // path the model gives it.
                    expressions[path] = element.Operand.Expression;
                }
            }
            else if (obj is Block block && block.Instance.Expression.Length > 0) {
                ILadderPath path = identificationModel.GetPath(block);
                if (path != null) {
                    expressions[path] = block.Instance.Expression;
                }
            }
            foreach (object child in LadderTree.GetChildren(obj)) {
                if (child != null) {
                    Collect(child, identificationModel, expressions);
                }
            }
        }
    }
}
