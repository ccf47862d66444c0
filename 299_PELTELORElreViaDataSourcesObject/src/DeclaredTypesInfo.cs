using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.DataSourcesObject
{
	/// <summary>
	/// Stores which data types were declared already. Common IO types like bool or uint need to be declared only once.
	/// </summary>
	internal class DeclaredTypesInfo
	{
		/// <summary>
		/// Whether a structured type with that content has already been declared.
		/// </summary>
		/// <param name="typeContent">The content of the type, i.e. the type mapping.</param>
		/// <returns>True if a structured type with that content has already been declared.</returns>
		internal bool ContainsStructuredTypeContent(string typeContent)
		{
			return _structuredContent.Contains(typeContent);
		}

		/// <summary>
		/// Whether a structured type with that name has already been declared.
		/// </summary>
		/// <param name="mappingName">The name of the type, i.e. the mapping name.</param>
		/// <returns>True if a structured type with that name has already been declared.</returns>
		internal bool ContainsStructuredTypeName(string mappingName)
		{
			return _structuredTypeName2ContentAndDatasource.ContainsKey(mappingName);
		}

		/// <summary>
		/// Whether a simple type has already been declared.
		/// </summary>
		/// <param name="typeName">The name of the type.</param>
		/// <returns>True if a simple type with that name has already been declared.</returns>
		internal bool ContainsSimpleType(string typeName)
		{
			return _simpleTypeInfos.Contains(typeName);
		}

		/// <summary>
		/// Add a simple type.
		/// </summary>
		/// <param name="typeName">The name of the type.</param>
		internal void AddSimpleTypeInfo(string typeName)
		{
			// A duplicate name is ignored by the HashSet.
			_simpleTypeInfos.Add(typeName);
		}

		/// <summary>
		/// Add a structured type.
		/// </summary>
		/// <param name="mappingName">The name of the type.</param>
		/// <param name="typeContent">The type content, i.e. the type mapping.</param>
		/// <param name="datasourceName">The name of the datasource for which the type will be added.</param>
		/// <param name="otherDatasourceName">Returns the name of another datasource for which a type with the same name
		/// but different content was declared, if this has happened.</param>
		internal bool AddStructuredTypeContent(string mappingName, string typeContent, string datasourceName, out string otherDatasourceName)
		{
			// The content is recorded even when the name conflict below returns false. After that,
			// ContainsStructuredTypeContent is true for refused content too.
			_structuredContent.Add(typeContent);
			Tuple<string, string> contentAndDatasource;
			// The first datasource to declare a name keeps it. Declaring it again with the same
			// content returns true and keeps the stored owner.
			if (_structuredTypeName2ContentAndDatasource.TryGetValue(mappingName, out contentAndDatasource))
			{
				if (contentAndDatasource.Item1 != typeContent)
				{
					// Example: "A" is declared with content X for ds1, then "A" with content Y for
					// ds2. The result is false, with otherDatasourceName set to "ds1".
					otherDatasourceName = contentAndDatasource.Item2;
					return false;
				}
			}
			else
			{
				_structuredTypeName2ContentAndDatasource.Add(mappingName, new Tuple<string, string>(typeContent, datasourceName));
			}
			otherDatasourceName = null;
			return true;
		}

		#region fields

		/// <summary>
		/// All lookups use default ordinal string equality, so names that differ only in case count
		/// as different types.
		/// </summary>
		private HashSet<string> _structuredContent = new HashSet<string>();
		private Dictionary<string, Tuple<string, string>> _structuredTypeName2ContentAndDatasource = new Dictionary<string, Tuple<string, string>>();
		private HashSet<string> _simpleTypeInfos = new HashSet<string>();

		#endregion
	}
}
