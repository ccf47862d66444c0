/*
 * Bundles the per-embedded-object line-number supporters of one composite object type so a single
 * cached entry can produce that object's combined mapper. Slots line up by index with the object's
 * embedded objects.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Refactoring
{
    internal sealed class EmbeddedObjectSupporter : ISupportExternalLineNumberMapping, ISupportExternalRefactoring
    {

        /// <summary>
        /// One entry per embedded object in the same order; null entries are allowed and mean the
        /// embedded object maps itself.
        /// </summary>
        private readonly ISupportEmbeddedExternalLineNumberMapping[] _supporters;

        public EmbeddedObjectSupporter(List<ISupportEmbeddedExternalLineNumberMapping> supporters)
        {
            // Common builds this with one slot per embedded object and only for objects that have
            // embedded objects, so the list is non-empty there.
            Trace.Assert(supporters.Count > 0);
            _supporters = supporters.ToArray();
        }

        /// <summary>
        /// Declines every refactoring operation; Common uses the type only as a cached line-number
        /// mapper.
        /// </summary>
        public bool Supports(Type operation, Type objectType, Type[] embeddedObjectTypes)
        {
            return false;
        }

        public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, IMetaObject mo, ICrossRefCollection crossReferences)
        {
            return false;
        }

        public bool TryGetLineNumberMapper(IMetaObject mo, out LineNumberMapper mapper)
        {
            IObject obj = mo.Object;
            List<LineNumberMapper> mappers = new List<LineNumberMapper>(_supporters.Length);
            for (int i = 0; i < _supporters.Length; i++)
            {
                ISupportEmbeddedExternalLineNumberMapping supporter = _supporters[i];
                if (supporter != null)
                {
                    supporter.TryGetLineNumberMapper(mo, obj.EmbeddedObjects[i], out mapper);
                    if (mapper != null)
                    {
                        mappers.Add(mapper);
                    }
                }
                else
                {
                    ISupportLineNumberMapping lineNumberMapping = obj.EmbeddedObjects[i] as ISupportLineNumberMapping;
                    if (lineNumberMapping != null)
                    {
                        mappers.Add(lineNumberMapping.LineNumberMapper);
                    }
                }
            }
            // Always reports success; the mapper is null when no slot produced one, and two or
            // more mappers are merged through Common.Helper.Combine.
            if (mappers.Count == 0)
            {
                mapper = null;
            }
            else if (mappers.Count == 1)
            {
                mapper = mappers[0];
            }
            else if (mappers.Count == 2)
            {
                mapper = Common.Helper.Combine(mappers[0], mappers[1]);
            }
            else
            {
                mapper = Common.Helper.Combine(mappers);
            }
            return true;
        }
    }
}
