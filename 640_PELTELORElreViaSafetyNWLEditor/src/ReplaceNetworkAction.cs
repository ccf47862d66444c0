using System;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Safety.NWLObject;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
	/// <summary>
	/// This is an action class for the <see cref="AbstractAction" /> class.
	/// It represents the process of replacing a <see cref="INetwork" /> object.
	/// </summary>
	class ReplaceNetworkAction : AbstractAction
	{
		/// <summary>
		/// The replacement network handed to the constructor; Redo puts it in and then keeps a
		/// clone of it.
		/// </summary>
		INetwork _inw;
		INetwork _inwOld;
		
		/// <summary>
		/// The Constructor of <see cref="ReplaceNetworkAction" />.
		/// </summary>
		/// <param name="editor">an instance of <see cref="Editor" />.</param>
		/// <param name="iIndexNW">index of the <see cref="INetwork" />.</param>
		/// <param name="inw">an instance of <see cref="INetwork" /> to replace.</param>
		public ReplaceNetworkAction(NWLEditor editor, int iIndexNW, INetwork inw)
			: base(editor, iIndexNW)
		{
			_inw = inw;
			
			// The old network is captured now, before any Redo runs, so Undo can restore it; if
			// there is no implementation object it stays null.
			INWLImplementationObject implObj = Editor.GetImplementationObject(false);
			if(implObj != null)
			{
				_inwOld = implObj.GetNetwork(iIndexNW);
			}
		}


		/// <summary>
		/// ReplaceNetwork has no description.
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
		/// Undo the letest ReplaceNetwork modification.
		/// </summary>
		/// <returns>always null.</returns>
		public override Object Undo()
		{
			INWLImplementationObject implObj = GetModifiableImplObj();
			
			if(implObj != null)
			{
				implObj.ReplaceNetwork(IndexNW, _inwOld);
				Editor.Select((_inwOld as INWLItem).Id, 0);
				
				// A clone is kept after restoring, so the instance now held by the implementation
				// object is not the one a later Undo puts back in.
				ICloneable nw = _inwOld as ICloneable;
				if(nw != null)
				{
					_inwOld = nw.Clone() as INetwork;
				}
			}
			
			return null;
		}


		/// <summary>
		/// Redo the letest ReplaceNetwork modification.
		/// </summary>
		/// <returns>always null.</returns>
		public override Object Redo()
		{
			INWLImplementationObject implObj = GetModifiableImplObj();

			if(implObj != null)
			{
				implObj.ReplaceNetwork(IndexNW, _inw);
				// The network is read back from the implementation object rather than using _inw,
				// so the language that is invalidated belongs to the instance that is actually
				// stored.
				InvalidateLanguage(implObj.GetNetwork(IndexNW) as INetworkWithIL);
				
				ICloneable nw = _inw as ICloneable;
				if(nw != null)
				{
					_inw = nw.Clone() as INetwork;
				}
			}
			
			return null;
		}
		
		
		/// <summary>
		/// Invalidate the IL or FBD of the <see cref="INetworkWithIL" />.
		/// </summary>
		/// <param name="inwil">
		/// 	an instance of <see cref="INetworkWithIL"/>.
		/// </param>
		public override void InvalidateLanguage(INetworkWithIL inwil)
		{
			if (inwil != null)
			{
				// Whichever language is active stays as the edited one; the other view is marked
				// out of date.
				if (inwil.ILActive)
				{
					Adapter.InvalidateFBD(inwil);
				}
				else
				{
					Adapter.InvalidateIL(inwil);
				}
			}
		}
	}
}
