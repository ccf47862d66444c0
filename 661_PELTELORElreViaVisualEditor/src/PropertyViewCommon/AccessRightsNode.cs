using System;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Controls.Controls;
using System.Windows.Forms.Design;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VisualEditor;
using Drawing = System.Drawing;

namespace PELTELOR.ElreVia.VisualEditor.PropertyViewCommon
{
	/// <summary>
	/// One row of the access rights table: a user group and its right, held as three mutually
	/// exclusive flags shown as the Operable, Visible and Invisible columns.
	/// </summary>
	public class AccessRightsNode : ITreeTableNode
	{
		private AccessRightsModel _model;
		private string _groupname = null;

		private bool _bOperable;
		private bool _bVisible;
		private bool _bInvisible;

		public const int COLIDX_GROUP = 0;
		public const int COLIDX_OPERABLE = 1;
		public const int COLIDX_VISIBLE = 2;
		public const int COLIDX_INVISIBLE = 3;

		private static readonly Drawing.Image IMAGE_GROUP = Drawing.Bitmap.FromHicon((APEnvironment.Engine as IEngine).ResourceManager.GetIcon(typeof(AccessRightsNode), "PELTELOR.ElreVia.VisualEditor.Resources.UsersAndGroupsSmall.ico").Handle);	

		public AccessRightsNode(IVisuAccessRightInfo groupAndRight, AccessRightsModel model)
		{
			_groupname = groupAndRight.GroupName;
			if (groupAndRight.AccessRight == VisuAccessRightType.Operable)
				this._bOperable = true;
			else if(groupAndRight.AccessRight == VisuAccessRightType.OnlyVisible)
				this._bVisible = true;
			else if (groupAndRight.AccessRight == VisuAccessRightType.Invisible)
				this._bInvisible = true;
			
			_model = model;
		}	

		#region ITreeTableNode Member

		/// <summary>
		/// Column 0 yields icon plus group name, columns 1 to 3 the flag as a bool; any other index
		/// yields null.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case COLIDX_GROUP: return new IconLabelTreeTableViewCellData(IMAGE_GROUP, _groupname);
				case COLIDX_OPERABLE: return _bOperable;
				case COLIDX_VISIBLE: return _bVisible;
				case COLIDX_INVISIBLE: return _bInvisible;
			}
			return null;
		}

		/// <summary>
		/// Applies the edit, then repairs neighbouring rows so the rights stay consistent with the
		/// 'None' row, and finally lets the model refresh. The comparisons rely on the enum order
		/// of VisuAccessRightType, where a greater value is a stronger right.
		/// </summary>
		public void SetValue(int nColumnIndex, object value)
		{
			//if assignment has changed, the others will be changed also
			AccessRightsNode[] nodesArray = _model.GetAllNodes();
			int nodesCount = nodesArray.Length;
			int nChangedNodeIndex = _model.GetChangedNodeIndex();
			int iDependendNodeIndex = -1;
			bool bAccessForAllUsersMustNotBeWeaker = false;
			VisuAccessRightType rightTypeMustBeStronger = VisuAccessRightType.Invisible;

			// The 'None' row is recognised by its exact, case-sensitive group name; when it is the
			// edited row, every other row is clamped to it instead of ordered against its
			// neighbours.
			if (this._groupname.Equals("None"))
			{
				bAccessForAllUsersMustNotBeWeaker = true;
				iDependendNodeIndex = nChangedNodeIndex;
			}
			// Layer model: rows are kept ordered from the edited row outward, each not weaker than
			// its neighbour toward the edited row, skipping over the 'None' row.
			if (_model.UseLayerModel())
			{
				// Sets the flags without an immediate model update; a single RaiseColumnsChanged
				// follows after all neighbours are corrected.
				SetValueDependingOnLayerModel(nColumnIndex, value, false);

				if (bAccessForAllUsersMustNotBeWeaker)
				{
					rightTypeMustBeStronger = GetSetRight(nColumnIndex, value);
				}
				// With a single row there is nothing to keep consistent.
				if (nodesCount > 1)
				{
					if (nChangedNodeIndex == 0)//topmost changed ('None')
					{
						for (int i = 1; i < nodesCount; i++)//from the next to the last (the indices higher than that of the changed node)
						{
							if (bAccessForAllUsersMustNotBeWeaker)//'None' is the one to be changed, not a group,
							{														//so correct others' rights if they are not weaker than None
								// Example: 'None' set to Visible turns an Operable row into
								// Visible, while Invisible rows stay as they are.
								if (nodesArray[i].GetNodeAccessRight() > rightTypeMustBeStronger)
								{
									nodesArray[i].SetNodeAccessRight(rightTypeMustBeStronger);
								}
							}
							else
								if (nodesArray[i]._groupname.Equals("None"))
								{//save 'None' node index
									iDependendNodeIndex = i;
								}
								else//correct the rights
									if (i - 1 == iDependendNodeIndex)//next after None
									{
										//user is stronger than None, next is stronger than None, so the user 
										//should not be weaker than the next after None
										if (nodesArray[i].GetNodeAccessRight() < nodesArray[i - 2].GetNodeAccessRight())
										{
											nodesArray[i].SetNodeAccessRight(nodesArray[i-2].GetNodeAccessRight());
										}
									}
									else
										if (nodesArray[i].GetNodeAccessRight() < nodesArray[i-1].GetNodeAccessRight())
										{
											nodesArray[i].SetNodeAccessRight(nodesArray[i - 1].GetNodeAccessRight());			
										}
						}//for (int i = 1; i < nodesCount; i++)
					}	
					else
						if (nChangedNodeIndex == nodesCount -1)//last changed
						{
							// Walks upward from the last row, so each row ends up no stronger than
							// the row below it.
							for (int i = nodesCount - 2; i > -1;  i--)
							{
								if (bAccessForAllUsersMustNotBeWeaker)
								{//'None' is the one to be changed, not a group
									//so correct others' rights if they are not weaker than None
									if (nodesArray[i].GetNodeAccessRight() > rightTypeMustBeStronger)
									{
										nodesArray[i].SetNodeAccessRight(rightTypeMustBeStronger);
									}
								}
								else
									if (nodesArray[i]._groupname.Equals("None"))
									{//save 'None' node index
										iDependendNodeIndex = i;
									}
									else//correct the rights
										if (i + 1 == iDependendNodeIndex)//one before None
										{
											//user is stronger than None, next is stronger than None, so the user 
											//should not be weaker than the next after None
											if (nodesArray[i].GetNodeAccessRight() > nodesArray[i + 2].GetNodeAccessRight())
											{
												nodesArray[i].SetNodeAccessRight(nodesArray[i+2].GetNodeAccessRight());
											}
											
										}
										else	//group must not be stronger than the group before
											if (nodesArray[i].GetNodeAccessRight() > nodesArray[i +1].GetNodeAccessRight())
											{
												nodesArray[i].SetNodeAccessRight(nodesArray[i + 1].GetNodeAccessRight());
											}
							}//for (int i = nodesCount - 2; i > -1; i)
						}
						else
						{//if none of the nodes at the end has been changed, but some node in the middle
							//node1<=node2<=node3>=node4 (for ascending assignment of rights)
						
							for (int i = nChangedNodeIndex - 1; i > -1; i--)
							{
								if (bAccessForAllUsersMustNotBeWeaker)
								{
									//'None' is the one to be changed, not a group
									//so correct others' rights if they are not weaker than None
									if (nodesArray[i].GetNodeAccessRight() > rightTypeMustBeStronger)
									{
										nodesArray[i].SetNodeAccessRight(rightTypeMustBeStronger);
									}
								}
								else
									if (nodesArray[i]._groupname.Equals("None"))
									{//save 'None' node index
										iDependendNodeIndex = i;
									}
									else//correct the rights
										if (i + 1 == iDependendNodeIndex)//the node before the 'None'
										{
											//user is stronger than None, the next is stronger than None, so the user 
											//should not be weaker than the next after None
											if (nodesArray[i].GetNodeAccessRight() > nodesArray[i + 2].GetNodeAccessRight())
											{
												nodesArray[i].SetNodeAccessRight(nodesArray[i + 2].GetNodeAccessRight());
											}
										}
										else
											if (nodesArray[i].GetNodeAccessRight() > nodesArray[i +1].GetNodeAccessRight())
											{
												nodesArray[i].SetNodeAccessRight(nodesArray[i+1].GetNodeAccessRight());
											}
							
							}//first for

							for(int i = nChangedNodeIndex + 1; i < nodesCount; i++)
							{
								if (bAccessForAllUsersMustNotBeWeaker)
								{//'None' is the one to be changed, not a group
									//so correct others' rights if they are not weaker than None
									if (nodesArray[i].GetNodeAccessRight() > rightTypeMustBeStronger)
									{
										nodesArray[i].SetNodeAccessRight(rightTypeMustBeStronger);
									}
								}
								else
									if (nodesArray[i]._groupname.Equals("None"))
									{//save 'None' node index
										iDependendNodeIndex = i;
									}
									else//correct the rights
										if (i - 1 == iDependendNodeIndex)
										{ 
											//user is stronger than None, the node next after the 'None' is stronger than 
											//None, so the node before the 'None' should not be weaker than the next 
											//after None
											if (nodesArray[i].GetNodeAccessRight() < nodesArray[i -2].GetNodeAccessRight())
											{
												nodesArray[i].SetNodeAccessRight(nodesArray[i - 2].GetNodeAccessRight());
											}
										}
										else
											if (nodesArray[i].GetNodeAccessRight() < nodesArray[i - 1].GetNodeAccessRight())
											{
												nodesArray[i].SetNodeAccessRight(nodesArray[i - 1].GetNodeAccessRight());
											}
							}						
						}
					// After ordering, 'None' is raised to the right of the last row, or of the row
					// before it when 'None' is itself last.
					if (iDependendNodeIndex != -1)
					{
						//None should not be stronger than the strongest of all
						if (iDependendNodeIndex != (nodesCount -1))
						{
							if (nodesArray[iDependendNodeIndex].GetNodeAccessRight() 
								< nodesArray[nodesCount-1].GetNodeAccessRight())
							{
									nodesArray[iDependendNodeIndex].SetNodeAccessRight(
										nodesArray[nodesCount - 1].GetNodeAccessRight());
							}
						}
						else
							if (iDependendNodeIndex == (nodesCount -1))
							{//if None is last but the group before it is 'Visible'? , then None could be 
								//set to visible
								if (nodesArray[iDependendNodeIndex].GetNodeAccessRight() 
									< nodesArray[nodesCount -2].GetNodeAccessRight())
								{
									nodesArray[iDependendNodeIndex].SetNodeAccessRight(
										nodesArray[nodesCount - 2].GetNodeAccessRight());
								}
							}
					}
				}
				_model.RaiseColumnsChanged();
			}//end of use layer
			else
			{//if no layer model is used
				// Without a layer model, the node updates the model at once, and only 'None' is
				// kept consistent with the other rows.
				SetValueDependingOnLayerModel(nColumnIndex, value, true);
				if (nodesCount > 1)
				{
					//find a group with strongest rights
					//if this group is stronger than None, None should get it's rights
					if (!bAccessForAllUsersMustNotBeWeaker)
					{//the changed node is not 'None'
						// Starts from Operable, so the result is never weaker than Operable
						// whatever the other rows hold.
						VisuAccessRightType strongest = VisuAccessRightType.Operable;//a node with the strongest right
							VisuAccessRightType noneRightType = VisuAccessRightType.Invisible;// 'None' node right
						
						for (int i = 0; i < nodesCount; i++)
						{
							if (nodesArray[i]._groupname.Equals("None"))
							{//save node and remember it's right
								iDependendNodeIndex = i;
								noneRightType = nodesArray[i].GetNodeAccessRight();
								
							}
							else
							{//remember strongest right
								if (strongest < nodesArray[i].GetNodeAccessRight())
								{
									strongest = nodesArray[i].GetNodeAccessRight();
								}
							}
						}
						// 'None' takes the strongest group right when it is weaker. If no 'None'
						// row exists, the index is still -1 here.
						if (noneRightType < strongest)
						{
							nodesArray[iDependendNodeIndex].SetNodeAccessRight(strongest);
							_model.RaiseColumnsChanged();
						}
					}
					else//if None node changed, correct the rights of all other nodes
					{
						rightTypeMustBeStronger = GetSetRight(nColumnIndex, value);
						bool bColumnsChanged = false;
						// The 'None' row itself is included, but it already holds the new right
						// and is never above it.
						for (int i = 0; i < nodesCount; i++)
						{
							if (nodesArray[i].GetNodeAccessRight() > rightTypeMustBeStronger)
							{
								nodesArray[i].SetNodeAccessRight(rightTypeMustBeStronger);
								bColumnsChanged = true;
							}
						}
						if (bColumnsChanged)
							_model.RaiseColumnsChanged();
					}
				}
			}
			// Runs on every path, including a one-row table.
			_model.UpdateGroupsAndRights();
		}

		/// <summary>
		/// returns the right that was set in the changed column
		/// </summary>
		/// <param name="nColumnIndex"></param>
		/// <param name="value"></param>
		private VisuAccessRightType GetSetRight(int nColumnIndex, object value)
		{
			VisuAccessRightType stNodeAccessRight = VisuAccessRightType.Invisible;
			switch (nColumnIndex)
			{
				case COLIDX_GROUP:
					return stNodeAccessRight;
				case COLIDX_OPERABLE:
					//user has clicked on Operable
					if ((bool)value == true)//if new value is true
						stNodeAccessRight = VisuAccessRightType.Operable;
					return stNodeAccessRight;
				case COLIDX_VISIBLE:
					//user has clicked on visible
					if ((bool)value)//if new value is true
						stNodeAccessRight = VisuAccessRightType.OnlyVisible;
					return stNodeAccessRight;
				case COLIDX_INVISIBLE:
					//user has clicked on invisible
					if ((bool)value)//if new value is true
						stNodeAccessRight = VisuAccessRightType.Invisible;
					return stNodeAccessRight;

			}
			return stNodeAccessRight;
		}

		public bool HasChildren
		{
			get { return false; }
		}

		public int ChildCount
		{
			get { return 0; }
		}

		public int GetIndex(ITreeTableNode node)
		{
      // The position is taken from the model's sentinel, since rows have no parent of their own.
      int result = _model.Sentinel.GetIndex(node);
      return result;
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			// Rows never have children, so this is not expected to be called.
			throw new ArgumentNullException("NoChild");
		}

		public bool IsEditable(int nColumnIndex)
		{
			//group column is not supposed to be editable
			if (nColumnIndex == COLIDX_GROUP)
				return false;
			else 
				return true;
		}


		public ITreeTableNode Parent
		{
			get { return null; }
		}
		#endregion

		/// <summary>
		/// Operable outranks Visible; when no flag is set, the result is Invisible.
		/// </summary>
		public VisuAccessRightType GetNodeAccessRight()
		{
			if (_bOperable)
				return VisuAccessRightType.Operable;
			if (_bVisible)
				return VisuAccessRightType.OnlyVisible;
			return VisuAccessRightType.Invisible;
		}

		/// <summary>
		/// Sets exactly one flag; no model update and no event are raised here.
		/// </summary>
		private void SetNodeAccessRight(VisuAccessRightType right)
		{
			switch (right)
			{
				case VisuAccessRightType.Operable:
					this._bOperable = true;
					this._bVisible = false;
					this._bInvisible = false;
					break;
				case VisuAccessRightType.OnlyVisible:
					this._bOperable = false;
					this._bVisible = true;
					this._bInvisible = false;
					break;
				case VisuAccessRightType.Invisible:
					this._bOperable = false;
					this._bVisible = false;
					this._bInvisible = true;
					break;
				default: break;
			}
		}

		/// <summary>
		/// Only a true value is applied, because unchecking a column leaves the row's right as it
		/// was. When the flag is true, the model is updated at once.
		/// </summary>
		public void SetValueDependingOnLayerModel(int nColumnIndex, object value, bool bImmediateUpdate)
		{
			switch (nColumnIndex)
			{
				case COLIDX_GROUP:
					_groupname = value.ToString();
					break;
				case COLIDX_OPERABLE:
					if ((bool)value == true)
					{
						this._bOperable = (bool)value;
						this._bInvisible = false;
						this._bVisible = false;
						if (bImmediateUpdate)
						{
							this._model.UpdateNode(this);
						}
					}
					break;
				case COLIDX_VISIBLE:
					if ((bool)value == true)
					{
						this._bVisible = (bool)value;
						this._bOperable = false;
						this._bInvisible = false;
						if (bImmediateUpdate)
						{
							this._model.UpdateNode(this);
						}
					}
					break;
				case COLIDX_INVISIBLE:
					if ((bool)value == true)
					{
						this._bInvisible = (bool)value;
						this._bOperable = false;
						this._bVisible = false;
						if (bImmediateUpdate)
						{
							this._model.UpdateNode(this);
						}
					}
					break;
			}		
		}

		public string GetNodeGroupname()
		{
			return this._groupname;
		}

	}
}
