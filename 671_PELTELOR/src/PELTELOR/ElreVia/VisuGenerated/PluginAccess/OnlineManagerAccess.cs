using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;

namespace PELTELOR.ElreVia.VisuGenerated.PluginAccess
{
	/// <summary>
	/// Static helpers around the online manager; instantiation is blocked by the private
	/// constructor.
	/// </summary>
	internal sealed class OnlineManagerAccess
	{
        /// <summary>
        /// Determines the combined monitoring path for a given guid and simple monitoring path.
        /// </summary>
        internal static string GetCombinedMonitoringPath(int nProjectHandle, Guid guidObject, string stExpression)
        {
            string path = stExpression;
            try
            {
                // Walks parent links up to the root object whose parent guid is empty; the root's
                // name heads the path.
                IMetaObjectStub visuStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidObject);
                string objName = visuStub.Name;
                while (visuStub.ParentObjectGuid != Guid.Empty)
                {
                    visuStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, visuStub.ParentObjectGuid);
                }
                string parentName = visuStub.Name;
                // Yields "Root.Object.Expression", e.g. "App.Visu.x"; intermediate parents are not
                // part of the path.
                path = string.Format("{0}.{1}.{2}", parentName, objName, stExpression);
            }
            catch { }

            return path;
        }

        /// <summary>
        /// Creates an IOnlineVarRef for a given variable name in an specific application
        /// </summary>
        /// <param name="variable">
        /// The arguments holding the application and the variable
        /// </param>
        /// <param name="visualization">visualization</param>
        internal static IOnlineVarRef CreateWatch(IOnlineVarRefCreateArguments variable, IVisualisationIEC visualization)
		{
            // Like Parse, this only accepts the concrete OnlineVarRefCreateArguments; the cast is
            // outside the try and so throws.
            OnlineVarRefCreateArguments varRefCreateArg = (OnlineVarRefCreateArguments)variable;
            Guid appGuid = varRefCreateArg.Application;
            string stVarName = varRefCreateArg.Variable;
            try
            {
                // Resolves the name with an empty scope, -1 and an empty guid; any failure in
                // resolving or creating the watch returns null.
                IVarRef varRef = APEnvironment.LanguageModelMgr.GetVarReference(appGuid, "", stVarName, -1, Guid.Empty);
                return APEnvironment.OnlineMgr.CreateWatch(varRef);
            }
            catch
            {
                return null;
            }            
		}


        /// <summary>
        /// Writes a given array of watched variables to the target.
        /// </summary>
        /// <param name="gdOnlineApplication">The guid of the active online application.</param>
        /// <param name="variables">The variables.</param>
        internal static void WriteVariables(Guid gdOnlineApplication, IOnlineVarRef[] variables)
        {
            // Writes new values to the target system.
            APEnvironment.OnlineMgr.GetApplication(gdOnlineApplication).WriteVariables(variables);
        }

		/// <summary>
		/// Empty private ctor to prevent instantiation.
		/// </summary>
		private OnlineManagerAccess()
		{}
	}
}
