/*
 * Static relationship and type-GUID helpers used by the action object and its factory. Any child
 * type is accepted. A parent must be a POU whose interface's first variable section is not the
 * no-instance-method kind.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.ActionObject
{
	/// <summary>
	/// Handles common behaviour.
	/// </summary>
	internal abstract class Common
	{
		#region AcceptsChildObject
		public static bool AcceptsChildObject(Type childObjectType)
		{
			return true;
		}
		#endregion

		#region AcceptsParentObject
		public static Boolean AcceptsParentObject(IObject parentObject)
		{
			if ((parentObject as PELTELOR.ElreVia.POUObject.IPOUObject) == null)
				return false;
            // No action and method if the first variable section begins with NO_INSTANCE_METHOD
			string declTemp = ((parentObject as IPOUObject).Interface as ILanguageModelSnippetProvider).GetDeclarationSnippet();
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(declTemp, false, false, false, false);

			IToken token;
			// Only the first section token decides: a no-instance-method operator rejects the
			// parent, any other section ends the scan, and a declaration with no section is
			// accepted.
			while (scanner.GetNext(out token) != TokenType.EndOfFile)
			{
				if (token.Type == TokenType.Section)
				{
					if (scanner.GetOperator(token) == Operator.NoInstanceMethod)
						return false;
					else
						break;
				}
			}
			return true;
		}
		#endregion

		#region CheckRelationships
		public static int CheckRelationships(IObject parentObject, IObject[] childObjects)
		{
			// Returns -1 for a null or non-POU parent, 0 otherwise; the children are never
			// inspected.
			if (parentObject == null || !(parentObject is IPOUObject))
				return -1;

			return 0;
		}
		#endregion
        
        public static Guid TypeGuidFromPublicObject(object obj)
		{
			if (obj == null)
				throw new ArgumentNullException("obj");

			// Inherited attributes are ignored, and only the first match is read.
			object[] attrib = obj.GetType().GetCustomAttributes(typeof(TypeGuidAttribute), false);
			if (attrib.Length == 0)
				throw new ArgumentException("obj is no public type because there is no typeguid attribute", "obj");
			
			return ((TypeGuidAttribute)attrib[0]).Guid;
		}
    }
}
