/*
 * Holds string constants for library-category property names, a pool name and project-information
 * identification, plus two project-info GUIDs.
 */
using PELTELOR.ElreVia.LibManObject;

namespace ELREVIA.IecXchange
{
    internal static class Common
    {
        internal const string PROPERTY_LIBRARYCATEGORIES = "LibraryCategories";
        internal const string PROPERTY_LIBRARYCATEGORYIDS = "LibraryCategoryIds";
        internal const string POOL_NAME = "ELREVIA_POOLObjects";

        internal const string ELREVIA_IECXCHANGE_PROJECTINFO = "https://www.elrevia.example/iec61131-10/projectinformation";
#pragma warning disable SA1310 // Field names must not contain underscore
        /// <summary>
        /// Guid cannot be const, so these are static readonly and are parsed from their braced
        /// string form once, when Common is first initialized.
        /// </summary>
        internal static readonly System.Guid GUID_PROJECTINFOOBJECT = new System.Guid("{11C0FC3A-9BCF-4DD8-AC38-EFB93363E521}");
        internal static readonly System.Guid GUID_PROJECTINFOOBJECT_FACTORY = new System.Guid("{045B9B01-FF24-46DA-BCCD-2555A26FF8AD}");
#pragma warning restore SA1310 // Field names must not contain underscore
    }
}
