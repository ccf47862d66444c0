/*
 * Names visual element categories: one obsolete fixed constant, one fixed all-categories constant,
 * and two categories read on each access from the visual element repository's predefined
 * categories.
 */
using System;

namespace PELTELOR.ElreVia.VisualEditor
{
    public static class SpecialVisuElemCategories
    {
        [Obsolete("This constant should be used only in compatibility code", false)]
        public const string Input = "Input";     
        public const string AllCategories = "";

        public static string DefaultCategory
        {
            get { return APEnvironment.VisualElementRepository.PredefinedCategories.DefaultCategory; }
        }

        public static string ColumnsCategory
        {
            get { return APEnvironment.VisualElementRepository.PredefinedCategories.ColumnsCategory; }
        }
    }
}
