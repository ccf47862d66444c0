/*
 * Orders object entries for sorting. Entries are grouped by a fixed rank of their type string, and
 * entries with the same rank are ordered by domain and then by name, both compared without regard
 * to case.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Compiler;

using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.SafetyChecker;
using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.SafetyEditor.PinUtil;
using PELTELOR.ElreVia.Safety.PlcLogic;

namespace PELTELOR.ElreVia.Safety.Application
{
    internal class ObjectEntryComparer : IComparer<IObjectEntry>
    {
        public ObjectEntryComparer()
        {
        }

        /// <summary>
        /// Maps a type string to a rank from 0 ("APP") to 6. "PRG" and "FB" share rank 2. "PAR",
        /// any unrecognized type and a null type all fall to the default rank 6, so they sort last.
        /// </summary>
        private int RateType(IObjectEntry node)
        {
            switch (node.Type)
            {
                case "APP":
                    return 0;
                case "TASK":
                    return 1;
                case "PRG":
                case "FB":
                    return 2;
                case "GVL":
                    return 3;
                case "MAP":
                    return 4;
                case "CNF":
                    return 5;
                case "PAR":
                default:
                    return 6;
            }
        }

        /// <summary>
        /// The type rank decides first, so a "GVL" entry (rank 3) always precedes a "MAP" entry
        /// (rank 4) whatever their names; only a tie in rank reaches the text comparisons below.
        /// </summary>
        public int Compare(IObjectEntry x, IObjectEntry y)
        {
            int xType = RateType(x);
            int yType = RateType(y);

            if (xType < yType)
            {
                return -1;
            }
            else if (xType > yType)
            {
                return 1;
            }
            // same type = check domain
            // same type and domain = check name

			int compareDomain = string.Compare(x.Domain, y.Domain, true);
            if (0 != compareDomain)
            {
                return compareDomain;
            }

			int compareName = string.Compare(x.Name, y.Name, true);
            if (0 != compareName)
            {
                return compareName;
            }

            return 0;

        }
    }
}
