using System.Collections.Generic;
using System.Collections;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	/// <summary>
	/// Collects VarInfo objects
	/// </summary>
	public class VarInfoList : IEnumerable<VarInfo>
	{
		#region CtorDtor

		/// <summary>
		/// Default CTOR
		/// </summary>
		public VarInfoList()
		{
		}

		#endregion

		#region members
        /// <summary>
        /// Keeps insertion order and allows duplicates and null entries.
        /// </summary>
        private List<VarInfo> m_lstVariables = new List<VarInfo>();
		#endregion

		#region impl

		/// <summary>
		/// Adds a VarInfo object to the internal list
		/// </summary>
		/// <param name="var"></param>
		public void AddVarInfo(VarInfo var)
		{
			this.m_lstVariables.Add( var );
		}

        /// <summary>
        /// Adds VarInfo objects to the internal list
        /// </summary>
        /// <param name="via"></param>
        public void AddVarInfos(IEnumerable<VarInfo> via)
        {
            // Null input is treated as an empty sequence.
            if (via == null)
            {
                return;
            }
            foreach (var vi in via)
            {
                AddVarInfo(vi);
            }
        }

        /// <summary>
        /// IEnumerable.GetEnumerator()
        /// </summary>
        /// <returns></returns>
		public IEnumerator GetEnumerator()
		{
			return m_lstVariables.GetEnumerator();
		}

        IEnumerator<VarInfo> IEnumerable<VarInfo>.GetEnumerator()
        {
            return m_lstVariables.GetEnumerator();
        }

		#endregion

        /// <summary>
        /// Shallow copy: the new list holds the same VarInfo objects, so editing an entry changes
        /// both lists.
        /// </summary>
        internal VarInfoList Clone()
        {
            VarInfoList result = new VarInfoList();
            result.AddVarInfos(this);
            return result;
        }
    }
}
