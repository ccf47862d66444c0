/*
 * Same as the base Before33 helper, except that full visualization names come from
 * VisuNameUtilsBefore33.GetFullVisunameCached. That call is handed one namespace dictionary that
 * this helper instance keeps and reuses across its calls.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete;

namespace PELTELOR.ElreVia.VisualObject
{
    [TypeGuid("{E5D9579D-F504-427e-B379-68F2685F20E2}")]
    public class Before33CachingVisualizationAlgorithmHelper : Before33VisualizationAlgorithmHelper
    {
        protected override string GetVisuFullName(IMetaObjectStub mos)
        {
            return VisuNameUtilsBefore33.GetFullVisunameCached(mos, _dictNamespaces);
        }
        private Dictionary<int, string> _dictNamespaces = new Dictionary<int, string>();
    }
}
