using System;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
	/// <summary>
	/// This is an action class for the <see cref="AbstractAction" /> class.
	/// It represents the process of removing one or multiple <see cref="IILStatement" /> 
	/// objects.
	/// </summary>
	class RemoveILLinesAction : AbstractAction
	{
		int _iILLineIndex;
		LList<IILStatement> _ilLines;
		
		/// <summary>
		/// The constructor for <see cref="RemoveILLinesAction" />.
		/// </summary>
		/// <param name="editor">an instance of <see cref="Editor" />.</param>
		/// <param name="iIndexNW">
		/// The index of the <see cref="INetworkWithIL" /> network from which 
		/// the one or multiple <see cref="IILStatement" /> will be removed.
		/// </param>
		/// <param name="iILLineIndex">
		/// The index for the first <see cref="IILStatement" /> that will be removed.
		/// </param>
		/// <param name="nNumber"> 
		/// number of <see cref="IILStatement" />s to be removed; 
		/// The <see cref="IILStatement" />s will be removed in the order of 
		/// <see cref="IILStatement" /> list. 
		/// </param>
		public RemoveILLinesAction(NWLEditor editor, int iIndexNW,
		                           int iILLineIndex, int nNumber)
			: base(editor, iIndexNW)
		{
			_iILLineIndex = iILLineIndex;
			
			INWLImplementationObject implObj = Editor.GetImplementationObject(false);
			if(implObj != null)
			{
				INetworkWithIL inwil = implObj.GetNetwork(IndexNW) as INetworkWithIL;
				if(inwil != null)
				{
					// The removed lines are copied when the action is built so Undo can put them
					// back; if the network is missing or has no IL, _ilLines stays null.
					_ilLines = new LList<IILStatement>();
					for(int i = 0; i < nNumber; i++)
					{
						// This reads nNumber lines starting at iILLineIndex, so that range has to
						// exist in the network.
						_ilLines.Add(inwil.GetILLine(i + _iILLineIndex));
					}
				}
			}
		}
		
		/// <summary>
		/// RemoveILLines has no description.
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
		/// Undo the letest RemoveILLines modification.
		/// </summary>
		/// <returns>always null.</returns>
		public override Object Undo()
		{
			INWLImplementationObject implObj = GetModifiableImplObj();
			if(implObj != null)
			{
				INetworkWithIL inwil = implObj.GetNetwork(IndexNW) as INetworkWithIL;
				if(inwil != null)
				{
					for(int i = 0; i < _ilLines.Count; i++)
					{
                        // Inserting at _iILLineIndex + i rebuilds the removed block in its
                        // original order.
                        inwil.InsertILLine(i + _iILLineIndex, _ilLines[i]);
					}
					implObj.ReplaceNetwork(IndexNW, inwil);
					inwil.FBDValid = IsFBDValid;
					inwil.ILValid = IsILValid;
				}
			}
			
			return null;
		}
		
		
		/// <summary>
		/// Redo the letest RemoveILLines modification.
		/// </summary>
		/// <returns>always null.</returns>
		public override Object Redo()
		{
			INWLImplementationObject implObj = GetModifiableImplObj();
			if(implObj != null)
			{
				INetworkWithIL inwil = implObj.GetNetwork(IndexNW) as INetworkWithIL;
				if(inwil != null)
				{
					InvalidateLanguage(inwil);
					for(int i = 0; i < _ilLines.Count; i++)
					{
                        // Removing repeatedly at the first index takes out the whole contiguous
                        // block, because each removal shifts the remaining lines down.
                        inwil.RemoveILLine(_iILLineIndex);
					}
					implObj.ReplaceNetwork(IndexNW, inwil);
				}
			}
			
			return null;
		}
		
		
		/// <summary>
		/// Invalidate the FBD related to the <see cref="INetwork" />.
		/// </summary>
		/// <param name="inwil">
		/// 	an instance of <see cref="INetworkWithIL"/>.
		/// </param>
		public override void InvalidateLanguage(INetworkWithIL inwil)
		{
			Adapter.InvalidateFBD(inwil);
		}
	}
}
