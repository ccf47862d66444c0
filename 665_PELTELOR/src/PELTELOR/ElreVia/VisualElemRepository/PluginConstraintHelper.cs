/*
 * Parses plugin version constraints from a semicolon-separated attribute of "guid:version" pairs.
 * It keeps one constraint per plugin Guid, holding the highest minimum version seen across all
 * calls. ResultingConstraints hands out a snapshot array of the merged set.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using System.Diagnostics;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

#endregion

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class PluginConstraintHelper
    {
        Dictionary<Guid, PluginVersionConstraint> _dictPluginGuidToAtLeastVersion = new Dictionary<Guid, PluginVersionConstraint>();

        public void AddConstraintsFromAttribute(string stAttr)
        {
            // A null or empty attribute adds nothing.
            if (String.IsNullOrEmpty(stAttr)) return;
            foreach (var stProp in stAttr.Split(';'))
            {
                var aParts = stProp.Split(':');
                // Each entry must split into exactly two parts; a trailing semicolon yields an
                // empty entry with one part, which throws.
                if (2 != aParts.Length)
                    throw new InvalidPluginVersionConstraintException(Strings.TooFewParameters);

                Guid guidPlug;
                try
                {
                    guidPlug = new Guid(aParts[0]);
                    // Bad Guid or version text, such as "1.x", is wrapped in
                    // InvalidPluginVersionConstraintException.
                    AddConstraint(new PluginVersionConstraint(guidPlug, new Version(aParts[1])));
                }
                catch (Exception e)
                {
                    throw new InvalidPluginVersionConstraintException(e);
                }
            }
        }

        void AddConstraint(PluginVersionConstraint constraint)
        {
            Debug.Assert(null != constraint);

            PluginVersionConstraint constraintExisting;
            if (_dictPluginGuidToAtLeastVersion.TryGetValue(constraint.PluginGuid, out constraintExisting))
            {
                // Example: an existing 1.2 is replaced by 1.5, a later 1.3 is then ignored, and an
                // equal version keeps the first constraint.
                if (constraint.MinimumVersion > constraintExisting.MinimumVersion)
                    _dictPluginGuidToAtLeastVersion[constraint.PluginGuid] = constraint;
            }
            else
            {
                _dictPluginGuidToAtLeastVersion.Add(constraint.PluginGuid, constraint);
            }
        }

        public PluginVersionConstraint[] ResultingConstraints
        {
            get
            {
                // A copy, so changes to the returned array do not reach the dictionary; order
                // follows the dictionary's value enumeration.
                var a = new PluginVersionConstraint[_dictPluginGuidToAtLeastVersion.Values.Count];
                _dictPluginGuidToAtLeastVersion.Values.CopyTo(a, 0);
                return a;
            }
        }
    }
}
