/*
 * Holds one fixed Guid that ProjectLoadHelper passes when reading project info objects.
 */
using System;

namespace PELTELOR.ElreVia.VisualElem
{
    static class Guids
    {
        public static readonly Guid ProjectInfoObject = new Guid("{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}");
    }
}
