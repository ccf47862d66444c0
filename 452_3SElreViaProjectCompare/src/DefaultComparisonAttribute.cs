using System;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.ProjectCompare
{
	/// <summary>
	/// Describes the default comparison for the subnodes of a <see cref="IDiffGenericNode"/>.
	/// </summary>
	/// <seealso cref="IDiffGenericNode.ChildNodes"/>
	/// <seealso cref="ComparisonRelevance"/>
	[ReleasedClass, AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited=true)]
	public class DefaultComparisonAttribute : Attribute 
	{
		#region field

		/// <summary>
		/// Both values are fixed at construction and exposed read-only.
		/// </summary>
		private string _stId;
		private ComparisonRelevance _relevance;

		#endregion

		/// <summary>
		/// Create a new instance.
		/// </summary>
		public DefaultComparisonAttribute(string stId, ComparisonRelevance relevance)
		{
			_stId = stId;
			_relevance=relevance;
		}

		/// <summary>
		/// Id is the string given to the constructor, stored as is.
		/// </summary>
		public string Id { get { return _stId; } }
		public ComparisonRelevance Relevance { get { return _relevance; } }
	}
}
