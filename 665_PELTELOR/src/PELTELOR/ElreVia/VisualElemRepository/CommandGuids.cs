/*
 * Holds the fixed GUIDs of the command categories that the two repository commands return from
 * their Category property.
 */
#region Using directives

using System;

#endregion

namespace PELTELOR.ElreVia.VisualElemRepository {
    
    internal abstract class CommandGuids {
        #region fields

    		public static readonly Guid InstallationCommandCategory = new Guid("{5D307819-752A-4ea4-BCAC-D96D23491133}");

            public static readonly Guid VisualCommandCategory = new Guid("{A1E02DE2-F18A-4EA4-B2DC-56537264BC62}");

    	#endregion
    }
}
