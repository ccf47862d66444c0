using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
	/// <summary>
	/// <see cref="INamespaceDerivation"/>
	/// </summary>
	public class NamespaceDerivation : INamespaceDerivation3, INamespaceDerivation2, INamespaceDerivation
	{
		/// <summary>
		/// Left null by the serialization constructor; the namespace methods need the builder set
		/// by the other constructor.
		/// </summary>
		private readonly INamespaceBuilder _nsBuilder;

		/// <summary>
		/// For serialization
		/// </summary>
		internal NamespaceDerivation()
		{

		}

		internal NamespaceDerivation(IMetaObject mo)
		{			
			// Compilers from 3.5.1 on resolve namespaces per project and parent; older ones only
			// by parent.
			if (CompilerVersions.GE_V35_1)
			{
				this._nsBuilder = new NamespaceBuilder(mo.ProjectHandle, mo.ParentObjectGuid);
			}
			else
			{
				this._nsBuilder = new NamespaceBuilder_Before351(mo.ParentObjectGuid);
			}
		}
	
		/// <summary>
		/// <see cref="INamespaceDerivation.GetNamespace(string)"/>
		/// </summary>
		public virtual string[] GetNamespace(string stLibId)
		{
			return GetNamespace(stLibId, true);
		}

		/// <summary>
		/// <see cref="INamespaceDerivation2.GetNamespace(string, bool)"/>
		/// </summary>
		public virtual string[] GetNamespace(string stLibId, bool bCheckVersion)
		{
			// A null or empty library id yields an empty array without asking the builder.
			if (string.IsNullOrEmpty(stLibId))
				return new string[0];
			return _nsBuilder.GetNamespaceFromLibraryIdAsArray(stLibId, bCheckVersion);
		}

		/// <summary>
		/// Returns all leading namespaces of the given library (from short to long).
		/// Dekomposes all parts of the given namespace bit by bit (from left to right):
		/// N1.N2.N3.N4 generates following leading namespaces: N1, N1.N2, N1.N2.N3, N1.N2.N3.N4
		/// </summary>
		/// <param name="stLibId"> library id to be proceeded </param>
		/// <returns> sequence of decomopsed leading namespace arrays (from short to long) </returns>
		internal virtual List<string[]> GetAllNameSpacesShortestFirst(string stLibId)
		{
			return this._nsBuilder.GetAllNameSpacesShortestFirst(stLibId);
		}

		#region Members of INamespaceDerivation3

		/// <summary>
		/// Explicit interface member forwarding to the internal method, so the list is returned as
		/// a sequence.
		/// </summary>
		IEnumerable<string[]> INamespaceDerivation3.GetAllNameSpacesShortestFirst(string stLibId)
		{
			return this.GetAllNameSpacesShortestFirst(stLibId);
		}

		#endregion
	}
}
