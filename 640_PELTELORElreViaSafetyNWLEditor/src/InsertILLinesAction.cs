using System;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
	/// <summary>
	/// This is an action class for the <see cref="AbstractAction" /> class.
	/// It represents the process of inserting one or multiple <see cref="IILStatement" /> 
	/// objects.
	/// </summary>
	class InsertILLinesAction : AbstractAction
	{
		int _iILLineIndex;
		LList<IILStatement> _ilLines;
		
		/// <summary>
		/// The constructor for <see cref="InsertILLinesAction" />.
		/// </summary>
		/// <param name="editor">an instance of <see cref="Editor" />.</param>
		/// <param name="iIndexNW">
		/// The index of the <see cref="INetworkWithIL" /> network to which 
		/// the one or multiple <see cref="IILStatement" /> will be inserted.
		/// </param>
		/// <param name="iILLineIndex">
		/// The index of the <see cref="IILStatement" /> before which the IL 
		///lines will be inserted.
		/// </param>
		/// <param name="ilLines">
		/// The <see cref="LList{IILStatement}" /> that contains one or multiple 
		/// <see cref="IILStatement" />.
		/// </param>
		public InsertILLinesAction(NWLEditor editor, int iIndexNW,
		                           int iILLineIndex,
		                           LList<IILStatement> ilLines)
			: base(editor, iIndexNW)
		{
			_iILLineIndex = iILLineIndex;
			_ilLines = ilLines;
		}
		
		/// <summary>
		/// InsertILLines has no description.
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
		/// Undo the letest InsertILLines modification.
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
					// Each removal at the same index shifts the following lines up, so removing
					// _ilLines.Count times at _iILLineIndex takes out exactly the block Redo
					// inserted.
					for(int i = 0; i < _ilLines.Count; i++)
					{
                        inwil.RemoveILLine(_iILLineIndex);
					}
					implObj.ReplaceNetwork(IndexNW, inwil);
					// The validity flags saved by the base action are restored after the lines are
					// removed, so the network returns to its state before the edit.
					inwil.FBDValid = IsFBDValid;
					inwil.ILValid = IsILValid;
				}
			}
			
			return null;
		}
		
		
		/// <summary>
		/// Redo the letest InsertILLines modification.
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
					// The FBD is invalidated before the lines go in, because IL lines are edited
					// and the FBD view no longer matches.
					InvalidateLanguage(inwil);
					for(int i = 0; i < _ilLines.Count; i++)
					{
                        // Line i goes to _iILLineIndex + i, so the block keeps its order; for
                        // example, three lines at index 4 land on 4, 5 and 6.
                        inwil.InsertILLine(i + _iILLineIndex, _ilLines[i]);
					}
					implObj.ReplaceNetwork(IndexNW, inwil);
				}
			}
			
			return null;
		}
		
		
		/// <summary>
		/// Invalidate the FBD of the <see cref="INetworkWithIL" />.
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
