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
	/// It represents the process of inserting an multiple instances 
	/// of <see cref="INetwork" />.
	/// </summary>
	class InsertMultipleNetworksAction : AbstractAction
	{
		LList<INetwork> _listNetworks;

		/// <summary>
		/// The Constructor of <see cref="InsertMultipleNetworksAction" />.
		/// </summary>
		/// <param name="editor">an instance of <see cref="Editor" />.</param>
		/// <param name="iIndexNW">an index of <see cref="INetwork" /> 
		/// before which the new <see cref="INetwork" /> will be inserted.
		/// The value -1 is for appending the <see cref="INetwork" />
		/// at the end of the list of the network.</param>
		/// <param name="listNetworks">
		/// a list of <see cref="INetwork" />.
		/// </param>
		public InsertMultipleNetworksAction(NWLEditor editor, int iIndexNW, LList<INetwork> listNetworks)
			: base(editor, iIndexNW)
		{
			_listNetworks = listNetworks;
		}
		
		
		/// <summary>
		/// InsertMultipleNetworks has no description.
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
		/// Undo the letest InsertMultipleNetworks modification.
		/// </summary>
		/// <returns>always null.</returns>
		public override Object Undo()
		{
			INWLImplementationObject implObj = GetModifiableImplObj();

			if(implObj != null)
			{
				int length = implObj.NetworkList.Length;
				Adapter.SaveObjectCopy(implObj);
				Debug.Assert(implObj is ISafetyNWLImplementationObject);
				if (!((ISafetyNWLImplementationObject)implObj).ConductPresentationBaseConsistencyCheck())
				{
					return null;
				}
				// length follows the shrinking list; once IndexNW is no longer below it, the loop
				// stops. An IndexNW of -1 always passes this test.
				for(int i = 0; i < _listNetworks.Count && IndexNW < length; i++)
				{
					if (IndexNW == -1)
					{
						// In append mode (-1) the inserted networks sit at the end, so the last
						// network is removed each time.
						Adapter.RemoveNetworkWithoutUpdate(implObj, length - 1);
					}
					else
					{
						// The inserted networks sit one after another from IndexNW, so each
						// removal at IndexNW drops the next one.
						Adapter.RemoveNetworkWithoutUpdate(implObj, IndexNW);
					}
					length--;
				}
				
				Adapter.TriggerUpdate(implObj);
			}
			
			return null;
		}


		/// <summary>
		/// Redo the letest InsertMultipleNetworks modification.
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

				for(int i = 0; i < _listNetworks.Count; i++)
				{
					// Network i goes to IndexNW + i when that slot exists; otherwise, or when
					// IndexNW is -1, it is appended to the end.
					if (IndexNW >= 0 && implObj.NetworkList.Length > IndexNW + i)
					{
						Adapter.InsertNetworkWithoutUpdate(implObj, IndexNW + i, _listNetworks[i]);
					}
					else
					{
						Adapter.AppendNetworkWithoutUpdate(implObj, _listNetworks[i]);
					}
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
