using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
	/// <summary>
	/// This is an action class for the <see cref="AbstractAction" /> class.
	/// It represents the process of removing multiple instances of <see cref="INetwork" />.
	/// </summary>
	class RemoveMultipleNetworksAction : AbstractAction
	{
		INetwork[] _networksOld;
		int[] _nIndexes;


		/// <summary>
		/// The Constructor of <see cref="RemoveMultipleNetworksAction" />.
		/// </summary>
		/// <param name="editor">an instance of <see cref="Editor" />.</param>
		/// <param name="listIndexNW">a list with indexes of <see cref="INetwork" />
		/// that have to be removed.</param>
		public RemoveMultipleNetworksAction(NWLEditor editor, LList<int> listIndexNW)
			: base(editor, listIndexNW.Count > 0 ? listIndexNW[0] : 0)
		{
			_nIndexes = listIndexNW.ToArray();


			INWLImplementationObject implObj = Editor.GetImplementationObject(false);
			if(implObj != null)
			{
				  _networksOld = new INetwork[listIndexNW.Count];
				  for(int i = 0; i < _nIndexes.Length; i++)
				  {
					  // The networks are captured before removal, paired by position with
					  // _nIndexes, so Undo can put each one back at its old index.
					  _networksOld[i] = implObj.GetNetwork(_nIndexes[i]);
				  }
			}
		}


		/// <summary>
		/// RemoveMultipleNetworks has no description.
		/// </summary>
		public override String Description
		{
			get
			{
				String strDescript = String.Empty;
				return strDescript;
			}
		}


		/// <summary>
		/// Undo the letest RemoveMultipleNetworks modification.
		/// </summary>
		/// <returns>always null.</returns>
		public override Object Undo()
		{
			INWLImplementationObject implObj = GetModifiableImplObj();

			if(implObj != null && _networksOld != null)
			{
				Adapter.SaveObjectCopy(implObj);
				Debug.Assert(implObj is ISafetyNWLImplementationObject);
				// If the consistency check fails, nothing is changed and the undo ends early.
				if (!((ISafetyNWLImplementationObject)implObj).ConductPresentationBaseConsistencyCheck())
				{
					return null;
				}

                // The indexes are restored in list order, so with ascending indexes each network
                // returns to its old slot; an index past the current end is appended instead.
                for(int i = 0; i < _nIndexes.Length; i++)
				{
					if (implObj.NetworkList.Length <= _nIndexes[i])
					{
						Adapter.AppendNetworkWithoutUpdate(implObj, _networksOld[i]);
					}
					else
					{
						Adapter.InsertNetworkWithoutUpdate(implObj, _nIndexes[i], _networksOld[i]);
					}
				}
				
				Adapter.TriggerUpdate(implObj);
			}
			
			return null;
		}


		/// <summary>
		/// Redo the letest RemoveMultipleNetworks modification.
		/// </summary>
		/// <returns>always null.</returns>
		public override Object Redo()
		{
			INWLImplementationObject implObj = GetModifiableImplObj();

			if(implObj != null)
			{
				Adapter.SaveObjectCopy(implObj);
				Debug.Assert(implObj is ISafetyNWLImplementationObject);
				if (!((ISafetyNWLImplementationObject)implObj).ConductPresentationBaseConsistencyCheck())
				{
					return null;
				}

				// Removal runs backwards, so taking out a higher index never shifts a lower index
				// that is still waiting to be removed; for example, {1, 3} removes 3 first, then
				// 1.
				for(int i = _nIndexes.Length - 1; i >= 0; i--)
				{
					Adapter.RemoveNetworkWithoutUpdate(implObj, _nIndexes[i]);
				}
				
				Adapter.TriggerUpdate(implObj);
			}
			
			return null;
		}
		
		
		/// <summary>
		/// Does nothing for this action.
		/// </summary>
		/// <param name="inwil">
		/// 	an instance of <see cref="INetworkWithIL"/>.
		/// </param>
		public override void InvalidateLanguage(INetworkWithIL inwil)
		{
		}
	}
}
