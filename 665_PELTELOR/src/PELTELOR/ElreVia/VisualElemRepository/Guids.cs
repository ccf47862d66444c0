/*
 * Holds fixed Guid identifiers for a project info object, a workspace object, a file-new command,
 * a global text list object and its create command, as static fields shared by all code.
 */
#region Using directives

using System;

#endregion

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public abstract class Guids
    {
        /// <summary>
        /// Protected, so the abstract class can only be derived from.
        /// </summary>
        protected Guids() { }

        public static readonly Guid ProjectInfoObject = new Guid("{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}");
        public static readonly Guid WorkspaceObject = new Guid("{6470A90F-B7CB-43ac-9AE5-94B2338B4573}");
        public static readonly Guid FileNewCommand = new Guid("{142063FF-039A-46ff-AFD8-16C0C4AFAACD}");

        public static readonly Guid GlobalTextListObject = new Guid("{B5430773-3042-47d6-A6D3-28650A6CE532}");
        public static readonly Guid CreateGlobalTextListCommand = new Guid("{3B079581-EC53-400c-88CB-79E702354D5B}");
    }
}
