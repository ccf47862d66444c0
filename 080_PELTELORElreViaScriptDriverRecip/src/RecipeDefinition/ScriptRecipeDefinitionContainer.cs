/*
 * Lets a script create a recipe definition object beneath a given parent object. The public
 * constructor takes the parent's project and guid. create_recipedefinition then checks that the
 * parent exists and is a recipe manager. CreateRecipeDefinition picks the single registered recipe
 * definition factory, fills in a unique name when none is given, adds the new object under the
 * parent and tells the factory about it. The resulting guid is wrapped as a script object for the
 * caller.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Utilities;
using PELTELOR.ElreVia.Core.Projects;

using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.RecipeManObject;

namespace PELTELOR.ElreVia.ScriptDriverRecipe.RecipeDefinition
{
	#region ScriptRecipeDefinitionContainer
	internal class ScriptRecipeDefinitionContainer
	{
		private readonly IScriptProject _project;
		private readonly Guid _parentGuid;

		internal ScriptRecipeDefinitionContainer(IScriptObject parentObject) : this(parentObject.project.BaseObject, parentObject.guid) { }

		private ScriptRecipeDefinitionContainer(IScriptProject project, Guid parentGuid)
		{
			_project = project;
			_parentGuid = parentGuid;
		}

		#region IScriptRecipeDefinitionManager Members
		public IExtendedObject<IScriptObject> create_recipedefinition([Optional] string name)
		{
			// An empty parent guid leaves nothing to add under, so it is refused with the same
			// error as a parent of the wrong type.
			if (_parentGuid == Guid.Empty)
				throw new InvalidOperationException(Strings.NoRecipeDefinitionAllowed);

			IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(_project.handle, _parentGuid);
			if (metaObject == null || !typeof(IRecipeManObject).IsAssignableFrom(metaObject.ObjectType))
				throw new InvalidOperationException(Strings.NoRecipeDefinitionAllowed);

				Guid recipeGuid = CreateRecipeDefinition(name);
				return APEnvironment.ScriptDriverProjects.CreateScriptObject(_project.Extender, recipeGuid);
		}
		#endregion

		#region internals
		private Guid CreateRecipeDefinition(string name)
		{
			IObjectFactory factory = GetFactory();
			if (name == null)
				name = APEnvironment.ObjectMgr.GetUniqueName(_project.handle, _parentGuid, factory.Namespace, factory.ObjectBaseName ?? factory.Name ?? "RecipeDefinition", out _);
			Guid curId = APEnvironment.ObjectMgr.AddObject(_project.handle, _parentGuid, Guid.NewGuid(), factory.Create(), name, -1);
			// The factory is notified only after AddObject succeeds, using the id AddObject
			// returned.
			factory.ObjectCreated(_project.handle, curId);
			return curId;
		}
		
		private IObjectFactory GetFactory()
		{
			IObjectFactory[] fac = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactories(typeof(IRecipeDefinitionObject));
			// Finding no factories and finding several both throw, so the chosen factory is never
			// ambiguous.
			if (fac == null || fac.Length != 1)
				throw new InvalidOperationException(Strings.NoRecipeDefinitionObjectFactories);
			return fac[0];
		}
		#endregion
	}
	#endregion
}
