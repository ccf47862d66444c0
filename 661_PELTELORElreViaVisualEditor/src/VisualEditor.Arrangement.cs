using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.EngineInterface;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.ToolBox;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualPaintCommands;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// The visual editor
	/// </summary>
	public partial class VisualEditor : UserControl, IVisualEditor3
	{
		#region Type Implementation

		/// <summary>
		/// Called when the properties of an element have changed
		/// </summary>
		/// <param name="elem">Element whose properties have changed</param>
		private void UpdateElementProperties(IVisualElem elem)
		{
			// The first element updated while nothing is selected is marked as first selected, so
			// only one element gets the flag per empty selection.
			if (elem is IVisualElem15 && CurrentVisualElemList.SelectionCount == 0)
				(elem as IVisualElem15).FirstSelected = true;

			IVisualElem4 elem4 = elem as IVisualElem4;
			if (elem4 != null)
				elem4.UpdateElementSpecificLanguageModelGuids();
			
			IVisualElem21 elem21 = elem as IVisualElem21;
			if (elem21 != null)
				elem21.UpdateElementVersion(PELTELOR.ElreVia.VisualEditor.Utilities.GetCurrentVisuElemBaseVersion());
		}

		#endregion

		#region helper for errorhandling while Loading etc.

		/// <summary>
		/// Checks if target visu light is set in target settings and tests if the element can be Handled by target visu light
		/// </summary>
		/// <param name="bTargetVisuLightRestriction">Return parameter to say if there was something reseted</param>
		/// <param name="itvl">the IVisualObject2 which extends ITargetVisuLight</param>
		/// <param name="bIgnoreElement">return parameter to say that this element cannot be used because, it does not exist in targetvisulight</param>
		/// <param name="bRemoveElementProperties">return parameter to say that only member values cannot used in this element because, it does not exist in targetvisulight</param>
		/// <param name="elem">The element onwhich the restrictions are made</param>
		private static void HandleTargetVisuLight(ref bool bTargetVisuLightRestriction, ITargetVisuLight itvl, ref bool bIgnoreElement, ref bool bRemoveElementProperties, IVisualElem elem)
		{
			// The element is only checked when the reduced target profile is active. Otherwise all
			// output flags stay unchanged.
			if (itvl != null && itvl.IsTargetVisuLight() && elem != null)
			{
				//get Element Name
				string sName = GetElementName(elem);

				//check if this element supported by target visu light
				if (!itvl.IsSupportedElement(sName))
				{
					// An unsupported element is dropped as a whole, and its members are not
					// checked.
					bTargetVisuLightRestriction = true;
					//ignore the one in xml
					bIgnoreElement = true;
				}
				else
				{
					IVisualElem5 elem5 = elem as IVisualElem5;

                    if (elem5 != null)//check for all elements that have member list
                    {
                        IVisualElemMemberList members = elem5.MemberList;
                        // The loop does not stop at the first unsupported member. It only sets
                        // flags, so the result is the same either way.
                        for (int iMember = 0; iMember < members.Count; iMember++)
                        {
                            IVisualElemMember member = members[iMember];
                            //if this memeber is not supported simpy remove the elemInfo from the xml 
                            if (!itvl.IsSupportedElementMember(elem, member.Id, false))
                            {
                                bTargetVisuLightRestriction = true;
                                bRemoveElementProperties = true;
                            }
                        }
                    }
				}
				
			}
		}
		#endregion

		/// <summary>
		/// Method wich increases the pasteOffset if the first time the offset was used
		/// </summary>
		/// <param name="bFirstTime"></param>
		/// <param name="bPasteInSameEditor"></param>
		private void HandleFirstTimeCall(bool bFirstTime, bool bPasteInSameEditor)
		{
			//is the first call
			if (bFirstTime && bPasteInSameEditor)
			{
				//increase the PasteOffset
				this._iPasteOffset += 10;
			}
		}

		/// <summary>
		/// Get element name. If it is a convetional element, return it's alias name like "Rectangle","Line","Ellipse"
		/// Otherwise return with Class name of the element
		/// </summary>
		/// <param name="elem"></param>
		/// <returns></returns>
		private static string GetElementName(IVisualElem elem)
		{
			string sName = string.Empty;
			// Basic shapes are told apart by their static type member. An unknown static type
			// leaves the name empty and does not fall back to ElementName.
			IVisualElemMember member = elem.GetVisualElemMember("m_StaticType");
			if (member != null && member.Value != null)
			{
				string sStaticType = member.Value.ToString();
				if (sStaticType == "VISU_ST_RECTANGLE")
					sName = "Rectangle";
				else if (sStaticType == "VISU_ST_ROUNDRECT")
					sName = "Rounded Rectangle";
				else if (sStaticType == "VISU_ST_CIRCLE")
					sName = "Ellipse";
				else if (sStaticType == "VISU_ST_LINE")
					sName = "Line";
				else if (sStaticType == "VISU_PT_POLYGON")
					sName = "Polygon";
				else if (sStaticType == "VISU_PT_POLYLINE")
					sName = "Polyline";
				else if (sStaticType == "VISU_PT_POLYBEZIERS")
					sName = "Curve";
				
			}
			else
				sName = elem.ElementName;
			return sName;
		}

		private string CreateUniqueIdentifier(IVisualElem elem)
		{
			UniqueIdentifierGenerator generator = new UniqueIdentifierGenerator(elem, CurrentVisualObject);
			return generator.UniqueIdentifier;
		}

		private void RecursiveUpdateGuidsAndNames(IVisualElem elem)
		{
			Debug.Assert(elem != null);
			DevelopmentVersionAssertion(CurrentVisualMetaObject.IsToModify);

			elem.Identification = Guid.NewGuid();
			// Names with the GenElemInst_ prefix get the object's unique identifier. All other
			// names get one built for this element.
			if (elem.InstanceName.StartsWith("GenElemInst_"))
				elem.InstanceName = CurrentVisualObject.UniqueIdentifier;
			else
				elem.InstanceName = CreateUniqueIdentifier(elem);

			//Sets a static id for the list element
			IVisualElem6 elem6 = elem as IVisualElem6;
			if (elem6 != null)
			{
				//first reset the id
				elem6.Id = -1;
				if((CurrentVisualObject as IVisualObject3) != null)
					elem6.Id = UniqueId;
			}

			// Nested elements are renewed recursively, so every child also gets a new Guid and a
			// new name.
			if (Utilities.IsNestedElement(elem, out _, out IVisualElem[] visuElems))
			{
				foreach (IVisualElem nestedVisuElem in visuElems)
					RecursiveUpdateGuidsAndNames(nestedVisuElem);
			}


		}

		private void DevelopmentVersionAssertion(bool bCondition)
		{
			// The assertion only runs when the frame title carries the prerelease suffix.
			if (APEnvironment.FrameForm.Text.EndsWith("(PRERELEASE VERSION - NOT FOR RESALE!)"))
				Debug.Assert(bCondition);
		}
		#region IEditor Members

		/// <summary>
		/// Copies the selected visual elements to the clipboard
		/// </summary>
		public void CopyToClipboard()
		{
            //  Copy to clipboard
            ChunkedMemoryStream ms = new ChunkedMemoryStream();
            // The archive writer writes each selected element, together with its hotkeys, one
            // after another into a single stream. The whole byte array is put on the clipboard
            // after the loop.
            IArchiveWriter ar = APEnvironment.CreateBinaryArchiveWriter();
            Debug.Assert(ar != null);
            ar.Initialize(ms, Encoding.Unicode);
            foreach (IVisualElem elem in CurrentVisualElemList.SelectedElements)
            { 
                IHotkeyInput[] input = null;
                IVisualElem6 elem6 = elem as IVisualElem6;
                IVisualElem13 elem13 = elem as IVisualElem13;
                Rectangle oldRect = new Rectangle();
                Rectangle newRect = new Rectangle();
                if (elem13 != null)
                {
                    // The two rectangles differ by the extra flag. The element is shifted by their
                    // difference while it is saved, and the shift is undone after the save, even
                    // when the save fails.
                    elem13.GetRect(ref oldRect, true, true, true);
                    elem13.GetRect(ref newRect, true, true);
                    elem13.Offset(oldRect.X - newRect.X, oldRect.Y - newRect.Y);
                }

                if (CurrentHotkeysConfiguration != null && elem6 != null)
                {
                    List<IHotkeyInput> lstInput = Utilities.GetHotkeysForElement(CurrentHotkeysConfiguration, elem6.Id, true);
                    if (lstInput.Count > 0)
                        input = lstInput.ToArray();
                }
                VisuEditorClipboardData clipboardData = new VisuEditorClipboardData(elem, input);
                try
                {
                    ar.Save(clipboardData);
                }
                catch (Exception)
                {
                    // A failed save is reported, and copying goes on with the next element. The
                    // clipboard then holds only the elements that were written.
                    APEnvironment.MessageService.Error(Strings.VisualEditor_InternalErrorWhileCopying, "VisualEditor_InternalErrorWhileCopying");
                }
                if (elem13 != null)
                {
                    elem13.Offset(-(oldRect.X - newRect.X), -(oldRect.Y - newRect.Y));
                }
			}
			ms.Close();
            //  Copy...
            Clipboard.SetDataObject(ms.ToArray());
		}
		#endregion


        #region IVisualEditor2-Methods

        internal void SetPacket(ITraceMgrPacket packet, string stVisualElemMember)
		{
			if(GetObjectToModify() != null)
			{
				IVisualElem[] visElems = CurrentVisualElemList.SelectedElements;
				// A packet is applied only when exactly one element is selected and the member
				// holds a container. The action is applied first and then recorded for undo.
				if(visElems != null && 1 == visElems.Length)
				{
					IVisualElemMember member = visElems[0].GetVisualElemMember(stVisualElemMember);
					ITraceMgrPacketContainer container = null;
					if(member != null && member.Value != null)
						container = member.Value as ITraceMgrPacketContainer;

					if(container != null)
					{
						IUndoableAction[] ua = new IUndoableAction[1];
						ModifyTraceMgrPacketContainerAction a = new ModifyTraceMgrPacketContainerAction(this, FindElementId(visElems[0]), stVisualElemMember, container.Packet, packet);
						a.Redo();
						ua[0] = a;
						PerformUndoActions(ua, false);
						UpdatePropertyView();
						Invalidate();
					}
				}
			}
		}

		internal void SetXYChartPacket(IXYChartPropertiesPacket packet, string stVisualElemMember)
		{
			if(GetObjectToModify() != null)
			{
				IVisualElem[] visElems = CurrentVisualElemList.SelectedElements;
				if(visElems != null && 1 == visElems.Length)
				{
					IVisualElemMember member = visElems[0].GetVisualElemMember(stVisualElemMember);
					IXYChartPropertiesPacketContainer container = null;
					if(member != null && member.Value != null)
						container = member.Value as IXYChartPropertiesPacketContainer;

					if(container != null)
					{
						IUndoableAction[] ua = new IUndoableAction[1];
						ModifyXYChartPacketContainerAction a = new ModifyXYChartPacketContainerAction(this, FindElementId(visElems[0]), stVisualElemMember, container.Packet, packet);
						a.Redo();
						ua[0] = a;
						PerformUndoActions(ua, false);
						UpdatePropertyView();
						Invalidate();
					}
				}
			}
		}
		#endregion

		#region IVisualEditor Members
		/// <summary>
		/// Sets the size of the selected elements.
		/// </summary>
		/// <param name="vcType">Indicates which type of size command shall be executed.</param>
		public void ChangeSize(VisualCommandType vcType)
		{
			IMetaObject objectToModify = GetObjectToModify();
			if(objectToModify == null)
				return;

			int lastRectIndex = 0;	
			int insertionIndex = 0;
			Rectangle lastRect = Rectangle.Empty;
			Rectangle tempRect = Rectangle.Empty;

			// SizeToGrid may add two actions per element, a move and a resize, so the array is
			// doubled. The other size commands add at most one. Unused slots stay null and are
			// passed on to PerformUndoActions as they are.
			IUndoableAction[] actions = new IUndoableAction[vcType ==
				VisualCommandType.SizeToGrid ? (CurrentVisualElemList.SelectionCount * 2) :
				(CurrentVisualElemList.SelectionCount)];

			IVisualElem[] elems = CurrentVisualElemList.SelectedElements;

			// Store size of first element for this element/list of elements
			if (elems[0] is IVisualElem13)
				((IVisualElem13)elems[0]).GetRect(ref lastRect, false, true, true);
			else
				elems[0].GetRect(ref lastRect, false, true);
			lastRectIndex = 0;

			foreach (IVisualElem elem in elems)
			{
				// In case we are setting the same width, height or size as the first element, there is no need 
				// to store the action for the first element. By skipping it, double undoing is also avoided
				switch (vcType)
				{
					case VisualCommandType.MakeSameWidth: 
					case VisualCommandType.MakeSameHeigth: 
					case VisualCommandType.MakeSameSize: 
					{
						// The first selected element is the size reference, so it is skipped and
						// adds no action. lastRectIndex only tells whether the reference has been
						// passed.
						if(lastRectIndex == 0)
						{
							lastRectIndex++;
							continue;
						}
						break;
					}
					case VisualCommandType.SizeToGrid:
						break;
					default:
						// Command types not handled here add no action, so their slots in the
						// array stay null.
						continue;
				}

				Point lastRectPoint;
				Point tempRectPoint;
				if (vcType != VisualCommandType.SizeToGrid)
				{
					if(elem is IVisualElem13)
						((IVisualElem13)elem).GetRect(ref tempRect, false, true, true);
					else
						elem.GetRect(ref tempRect, false, true);
					lastRectIndex++;

					lastRectPoint = new Point(tempRect.X + tempRect.Width, tempRect.Y + tempRect.Height);
					switch (vcType)
					{
						case VisualCommandType.MakeSameWidth: 
						{
							tempRectPoint = new Point(tempRect.X + lastRect.Width, tempRect.Y + tempRect.Height);
							break;
						}
						case VisualCommandType.MakeSameHeigth: 
						{
							tempRectPoint = new Point(tempRect.X + tempRect.Width, tempRect.Y + lastRect.Height);
							break;
						}
						default: 
						{
							tempRectPoint = new Point(tempRect.X + lastRect.Width, tempRect.Y + lastRect.Height);
							break;
						}
					}
					// Corner index 4 moves the bottom-right point from the current corner to one
					// that takes the reference width, height or both. The top-left corner stays
					// fixed.
					ModifyPointVisualElemAction moveGuy = new ModifyPointVisualElemAction(this, FindElementId(elem), lastRectPoint, tempRectPoint, 4, lastRectPoint, 0, false);
					moveGuy.Redo();
					actions[insertionIndex++] = moveGuy;
				}
				else
				{
					int gridSize = OptionHelper.GridSize;
					bool bDoMove = false;
					int moveX = 0, moveY = 0;

					if (elem is IVisualElem13)
						((IVisualElem13)elem).GetRect(ref tempRect, false, true, true);
					else
						elem.GetRect(ref tempRect, false, true);

					int cordinate;
					int diff;

					cordinate = tempRect.X + moveX;
					// Integer division truncates toward zero, so diff is the grid line at or below
					// the coordinate for non-negative values. With gridSize 10 and coordinate 27,
					// diff is 20, the distance above is 7 and the distance to 30 is 3, so the
					// coordinate snaps to 30. A tie such as 25 snaps down to 20.
					diff = (cordinate / gridSize) * gridSize;     // diff = cordinate mod value
					// dynamic delta: for uneven sizes round to CloseValue (may be as near as 1)
					if ((cordinate - diff) > ((gridSize + diff) - cordinate))
						cordinate = (diff + gridSize);   // next mod value
					else
						cordinate = diff;
					moveX = cordinate - tempRect.X;

					cordinate = tempRect.Y + moveY;
					diff = (cordinate / gridSize) * gridSize;     // diff = cordinate mod value
					// dynamic delta: for uneven sizes round to CloseValue (may be as near as 1)
					if ((cordinate - diff) > ((gridSize + diff) - cordinate))
						cordinate = (diff + gridSize);   // next mod value
					else
						cordinate = diff;
					moveY = cordinate - tempRect.Y;

					if (moveX != 0 || moveY != 0)      // move without current position
						bDoMove = true;

					if (bDoMove)
					{
						MoveVisualElemAction cmd = new MoveVisualElemAction(this, FindElementId(elem), new Point(tempRect.X, tempRect.Y),
							new Point((tempRect.X + moveX), (tempRect.Y + moveY)));
						cmd.Redo();
						actions[insertionIndex++] = cmd;
					}

					tempRect.X += moveX;
					tempRect.Y += moveY;
					lastRectPoint = new Point(tempRect.X + tempRect.Width, tempRect.Y + tempRect.Height);
					tempRectPoint = new Point();

					// The right and bottom edges are snapped after the origin has been moved, so
					// the size change is measured from the already snapped position. For example,
					// X 27 with width 14 moves to 30, the right edge becomes 44 and it snaps to
					// 40.
					cordinate = tempRect.X + tempRect.Width;
					diff = (cordinate / gridSize) * gridSize;     // diff = cordinate mod value
					// dynamic delta: for uneven sizes round to CloseValue (may be as near as 1)
					if ((cordinate - diff) > ((gridSize + diff) - cordinate))
						cordinate = (diff + gridSize);   // next mod value
					else
						cordinate = diff;
					tempRectPoint.X = cordinate;

					cordinate = tempRect.Y + tempRect.Height;
					diff = (cordinate / gridSize) * gridSize;     // diff = cordinate mod value
					// dynamic delta: for uneven sizes round to CloseValue (may be as near as 1)
					if ((cordinate - diff) > ((gridSize + diff) - cordinate))
						cordinate = (diff + gridSize);   // next mod value
					else
						cordinate = diff;
					tempRectPoint.Y = cordinate;

					ModifyPointVisualElemAction cmd2 = new ModifyPointVisualElemAction(this, FindElementId(elem), lastRectPoint, tempRectPoint, 4, lastRectPoint, 0, false);
					cmd2.Redo();
					actions[insertionIndex++] = cmd2;
				}
			}

			PerformUndoActions(actions, false);
			UpdatePropertyView();
			Invalidate();
		}

		/// <summary>
		/// Sets the spacing between the selected elements.
		/// </summary>
		/// <param name="vcType">Indicates which type of spacing command shall be executed.</param>
		public void MakeSpacing(VisualCommandType vcType)
		{
			IMetaObject objectToModify = GetObjectToModify();
			if(objectToModify == null)
				return;

			int min = Int32.MaxValue;
			int max = Int32.MinValue;
			Rectangle rect = Rectangle.Empty;
			IVisualElem[] elems = CurrentVisualElemList.SelectedElements;
			List<PositionAndElement> positions = new List<PositionAndElement>();

			int iSummary = 0;
			
			IUndoableAction[] actions = new IUndoableAction[CurrentVisualElemList.SelectionCount];
			int actionIndex = 0;

			foreach (IVisualElem elem in elems)
			{
				if (elem is IVisualElem13)
					((IVisualElem13)elem).GetRect(ref rect, false, true, true);
				else
					elem.GetRect(ref rect, false, true);

				switch (vcType)
				{
					case VisualCommandType.MakeVerticalSpacingEqual:
						{
							if (min > rect.Y)
								min = rect.Y;
							if (max < rect.Y + rect.Height)
								max = rect.Y + rect.Height;
							iSummary += rect.Height;
							positions.Add(new PositionAndElement(rect.Y + (rect.Height / 2), elem));
							break;
						}
					case VisualCommandType.MakeHorizontalSpacingEqual:
					case VisualCommandType.IncreaseHorizontalSpacing:
					case VisualCommandType.DecreaseHorizontalSpacing:
					case VisualCommandType.RemoveHorizontalSpacing:
						{
							if (min > rect.X)
								min = rect.X;
							if (max < rect.X + rect.Width)
								max = rect.X + rect.Width;
							iSummary += rect.Width;
							positions.Add(new PositionAndElement(rect.X + (rect.Width / 2), elem));
							break;
						}
					case VisualCommandType.IncreaseVerticalSpacing:
					case VisualCommandType.DecreaseVerticalSpacing:
					case VisualCommandType.RemoveVerticalSpacing:
						{
							if (min > rect.Y)
								min = rect.Y;
							if (max < rect.Y + rect.Height)
								max = rect.Y + rect.Height;
							iSummary += rect.Height;
							positions.Add(new PositionAndElement(rect.Y + (rect.Height / 2), elem));
							break;
						}
				}
			}
			// The elements are sorted by their centre, so the spacing follows their visual order
			// and not the order in which they were selected.
			positions.Sort(new PositionComparer());
			// The gap is the free span shared among the spaces between elements. For example,
			// elements spanning 0 to 100 with total size 70 and three elements give (100 - 70) / 2
			// = 15. With a single selected element the divisor is zero, which gives infinity or
			// NaN as a float.
			float gap = ((max - min) - iSummary) / ((float)CurrentVisualElemList.SelectionCount - 1); // gap between the elements
			int activeElem = 0;
			float cp = min;
			int i = 0;

			switch (vcType)
			{
				case VisualCommandType.IncreaseVerticalSpacing:
				case VisualCommandType.DecreaseVerticalSpacing:
				case VisualCommandType.RemoveVerticalSpacing:
				case VisualCommandType.IncreaseHorizontalSpacing:
				case VisualCommandType.DecreaseHorizontalSpacing:
				case VisualCommandType.RemoveHorizontalSpacing:
					// For the increase, decrease and remove commands, the first selected element
					// is the anchor that stays in place. The others move relative to their sorted
					// distance from it.
					for (i = 0; i < positions.Count; i++)
					{
						if (positions[i].Element == elems[0])
						{
							activeElem = i;
							break;
						}
					}
					break;
			}

			for (i = 0; i < positions.Count; i++)
			{
				PositionAndElement p = positions[i];
				if (p.Element is IVisualElem13)
					((IVisualElem13)p.Element).GetRect(ref rect, false, false, true);
				else
					p.Element.GetRect(ref rect, false, false);

				// For equal spacing the outermost elements keep their position. They only advance
				// the running position cp by their size.
				if ((vcType == VisualCommandType.MakeVerticalSpacingEqual ||
					vcType == VisualCommandType.MakeHorizontalSpacingEqual) &&
					(i == 0 || i == positions.Count - 1))
				{
					if (vcType == VisualCommandType.MakeVerticalSpacingEqual)
						cp += rect.Height;
					else
						cp += rect.Width;
					continue;
				}

				int differenceX = 0;
				int differenceY = 0;

				switch (vcType)
				{
					case VisualCommandType.MakeVerticalSpacingEqual: 
					{
						// The gap is truncated to int each time it is used, so a fractional gap is
						// dropped at every step and the last gap before the fixed end element
						// absorbs the remainder.
						differenceY = (rect.Y - (int)(cp + gap)) * -1;
						cp += rect.Height + (int)gap;
						break;
					}
					case VisualCommandType.MakeHorizontalSpacingEqual:
					{
						differenceX = (rect.X - (int)(cp+gap)) * -1;
						cp += rect.Width + (int)gap;
						break;
					}
					case VisualCommandType.IncreaseVerticalSpacing:
					{
						if (i != activeElem)
						{
							// 5 counts left and 5 counts right equals 1 count up and 1 count down, so for example:
							// assume the spacing enlargement is always 1 count
							// 5|5 --> 4|5 --> 4|6 --> 5|6 equals moving the element 1 count up
							differenceY = i - activeElem;
						}
						break;
					}
					case VisualCommandType.DecreaseVerticalSpacing:
					{
						if (i != activeElem)
						{
							differenceY = activeElem - i;
						}
						break;
					}
					case VisualCommandType.IncreaseHorizontalSpacing:
					{
						if (i != activeElem)
						{
							differenceX = i - activeElem;
						}
						break;
					}
					case VisualCommandType.DecreaseHorizontalSpacing:
					{
						if (i != activeElem)
						{
							differenceX = activeElem - i;
						}
						break;
					}
					case VisualCommandType.RemoveHorizontalSpacing:
					case VisualCommandType.RemoveVerticalSpacing:
					{
						// Elements before the anchor are moved by adding up the free space between
						// each neighbouring pair from the anchor back to this element. This closes
						// every gap on that side, using positions from before any move.
						if (i < activeElem)
						{
							//move sequenicial useing current position of the previous element
							//and add left space of the curent element.
							int previousPotition = 0;
							for (int j = activeElem; j >= i; j--)
							{
								PositionAndElement curElem = positions[j];
								if (curElem.Element is IVisualElem13)
									((IVisualElem13)curElem.Element).GetRect(ref rect, false, false, true);
								else
									curElem.Element.GetRect(ref rect, false, false);
								
								if (vcType == VisualCommandType.RemoveVerticalSpacing)
								{
									if (j != activeElem)
									{
										differenceY += (previousPotition - (rect.Y + rect.Height));
									}
									previousPotition = rect.Y;
								}
								else
								{
									if (j != activeElem)
									{
										differenceX += (previousPotition - (rect.X + rect.Width));
									}
									previousPotition = rect.X;
								}
									
							}
						}
						else if (i > activeElem)
						{
							//move sequenicial useing current position of the previous element
							//and remove left space of the curent element.
							int movedPosition = 0;
							// Elements after the anchor are moved by adding up the gaps from the
							// anchor forward to this element. Each one then ends up directly
							// adjacent to the previous element.
							for (int j = activeElem; j <= i; j++)
							{
								PositionAndElement curElem = positions[j];
								if (curElem.Element is IVisualElem13)
									((IVisualElem13)curElem.Element).GetRect(ref rect, false, false, true);
								else
									curElem.Element.GetRect(ref rect, false, false);

								if (vcType == VisualCommandType.RemoveVerticalSpacing)
								{
									if (j != activeElem)
									{
										differenceY += (movedPosition - rect.Y);
									}
									movedPosition = rect.Y + rect.Height;
								}
								else
								{
									if (j != activeElem)
									{
										differenceX += (movedPosition - rect.X);
									}
									movedPosition = rect.X + rect.Width;
								}
									
							}
						}
						break;
					}
				}

				// Elements that do not move add no action, so the action array may contain
				// trailing nulls.
				if (differenceX != 0 || differenceY != 0)
				{
					MoveVisualElemAction moveGuy = new MoveVisualElemAction(this, FindElementId(p.Element), new Point(rect.X, rect.Y), new Point((rect.X + differenceX), (rect.Y + differenceY)));
					moveGuy.Redo();
					actions[actionIndex++] = moveGuy;
				}
			}
			PerformUndoActions(actions, false);
			UpdatePropertyView();
			Invalidate();
		}

		/// <summary>
		/// The alignments of <see cref="AlignSelection(int)"/>, numbered as its directions.
		/// </summary>
		public enum AlignAction
		{
			Left = 0,
			Right = 1,
			Top = 2,
			Bottom = 3,
			CenterVert = 4,
			CenterHor = 5,
		}

		/// <summary>
		/// Aligns the selected elements as the alignment names it.
		/// </summary>
		public void AlignSelection(AlignAction action)
		{
			AlignSelection((int)action);
		}

		/// <summary>
		/// Aligns the selected elements
		/// </summary>
		/// <param name="nDirection">Indicates the type of alignment:
		/// 0 = Align Left
		/// 1 = Align Right
		/// 2 = Align Top
		/// 3 = Align Bottom
		/// 4 = Align Center Vertically
		/// 5 = Align Center Horizontally </param>
		public void AlignSelection(int nDirection)
		{
			IMetaObject objectToModify = GetObjectToModify();
			if(objectToModify == null)
				return;

			int fMinX = Int32.MaxValue;
			int fMaxX = Int32.MinValue;
			int fMinY = Int32.MaxValue;
			int fMaxY = Int32.MinValue;
			Rectangle rect = Rectangle.Empty;
			IVisualElem[] elems = CurrentVisualElemList.SelectedElements;
			IUndoableAction[] actions = new IUndoableAction[CurrentVisualElemList.SelectionCount];
			int actionIndex = 0;

			foreach (IVisualElem elem in elems)
			{
				if (elem is IVisualElem13)
					((IVisualElem13)elem).GetRect(ref rect, false, false, true);
				else
					elem.GetRect(ref rect, false, false);
				if (fMinX > rect.X)
					fMinX = rect.X;
				if (fMaxX < rect.X + rect.Width)
					fMaxX = rect.X + rect.Width;
				if (fMinY > rect.Y)
					fMinY = rect.Y;
				if (fMaxY < rect.Y + rect.Height)
					fMaxY = rect.Y + rect.Height;
			}
			// The midpoint uses integer division, so odd extents round down. Centring an element
			// of odd width is also off by up to one unit.
			int fMiddleX = (fMinX + fMaxX) / 2;
			int fMiddleY = (fMinY + fMaxY)/2;

			foreach(IVisualElem elem in elems)
			{
				int differenceX = 0;
				int differenceY = 0;
			
				if (elem is IVisualElem13)
					((IVisualElem13)elem).GetRect(ref rect, false, false, true);
				else
					elem.GetRect(ref rect, false, false);
				switch (nDirection)
				{
					case 0: 
					{
						differenceX = (fMinX - rect.X);
						break;
					}
					case 1: 
					{
						differenceX = (fMaxX - (rect.X + rect.Width));
						break;
					}
					case 2: 
					{
						differenceY = (fMinY - rect.Y);
						break;
					}
					case 3: 
					{
						differenceY = (fMaxY - (rect.Y + rect.Height));
						break;
					}
					// Direction 5 centres horizontally and direction 4 vertically, as listed in
					// the summary. Any other value moves nothing.
					case 5:
					{
						differenceX = (fMiddleX - (rect.X + rect.Width / 2));
                        break;
					}
					case 4:
					{
						differenceY = (fMiddleY - (rect.Y + rect.Height / 2));
                        break;
					}
				}

				if (differenceX != 0 || differenceY != 0)
				{
					MoveVisualElemAction moveGuy = new MoveVisualElemAction(this, FindElementId(elem), new Point(rect.X, rect.Y), new Point((rect.X + differenceX), (rect.Y + differenceY)));
					moveGuy.Redo();
					actions[actionIndex++] = moveGuy;
				}
			}
			PerformUndoActions(actions, false);
			UpdatePropertyView();
			Invalidate();
		}

		/// <summary>
		/// Sets the order of selected elements to front or back.
		/// </summary>
		/// <param name="bInFront">true =^> front; false =^> back.</param>
		public void Order(bool bInFront)
		{
			IMetaObject objectToModify = GetObjectToModify();
			if(objectToModify == null)
				return;

			// Get the selected visual elements
			IVisualElem[] elems = CurrentVisualElemList.SelectedElements;

			// Check if the selected elements are under the same embbeded element
			bool bHasSameParentNestedElement;
			// Children of the same nested element are reordered inside their parent's group order,
			// not in the top-level list. The parent is taken from the last selected element.
			if (HasSameNestedElementParent(elems, out bHasSameParentNestedElement) && bHasSameParentNestedElement)
			{
				IVisualElem parentVisuElem = null;
				// Get all the selected visual elements IDs
				List<Guid> idsOfChildVisuElems = new List<Guid>();
				foreach (IVisualElem elem in elems)
				{
					parentVisuElem = elem;
					idsOfChildVisuElems.Add(elem.Identification);
				}
				IVisualElem13 parentNestedVisuElem = parentVisuElem as IVisualElem13;
				if (parentNestedVisuElem != null)
				{
					// Set the order for all the selected child visual elements in the parent nested visual element
					this.MoveElementsInGroupOrder(parentNestedVisuElem.NestedElementParent.Identification, idsOfChildVisuElems.ToArray(), bInFront, false);
				}

				// Update the property view and re-paint the visual editor
				UpdatePropertyView();
				Invalidate();
				return;
			}

			// Each element adds a remove action and then an add or insert action, so two slots are
			// needed per element.
			IUndoableAction[] actions = new IUndoableAction[CurrentVisualElemList.SelectionCount * 2];
			int index = 0;
			int insertIndex = 0;
			foreach (IVisualElem elem in elems)
			{
				RemoveVisualElemAction remove = new RemoveVisualElemAction(this, elem, CurrentVisualElemList.FindElement(elem), FindElementId(elem));
				remove.Redo();
				actions[index++] = remove;
				if (bInFront)
				{
                    // To bring elements to the front, each one is appended at the current end, so
                    // the selection order is kept among the moved elements.
                    AddVisualElemAction add = new AddVisualElemAction(this, elem, CurrentVisualElemList.Count, false);
					add.Redo();
					actions[index++] = add;
				}
				else
				{
					// To send elements to the back, they are inserted at index 0, 1, 2 and so on,
					// so they keep their selection order at the bottom of the list.
					InsertVisualElemAction insert = new InsertVisualElemAction(this, elem, insertIndex, FindElementId(elem));
					insert.Redo();
					actions[index++] = insert;
					insertIndex++;
				}
			}
			PerformUndoActions(actions, false);
			UpdatePropertyView();
			Invalidate();
		}

		/// <summary>
		/// Sets the order of the selected visual elements to front or back, but each element respects the other selected ones.
		/// </summary>
		/// <param name="bInFront">true =^> front; false =^> back.</param>
		public void OrderByOne(bool bInFront)
		{
			bool bUnselectedPassed = false;

			IMetaObject objectToModify = GetObjectToModify();
			if(objectToModify == null)
				return;

			// Get the selected visual elements
			IVisualElem[] elems = CurrentVisualElemList.SelectedElements;

			// Check if the selected elements are under the same embbeded element
			bool bHasSameParentNestedElement;
			if (HasSameNestedElementParent(elems, out bHasSameParentNestedElement) && bHasSameParentNestedElement)
			{
				IVisualElem parentVisuElem = null;
				// Get all the selected visual elements IDs
				List<Guid> idsOfChildVisuElems = new List<Guid>();
				foreach (IVisualElem elem in elems)
				{
					parentVisuElem = elem;
					idsOfChildVisuElems.Add(elem.Identification);
				}
				IVisualElem13 parentNestedVisuElem = parentVisuElem as IVisualElem13;
				if (parentNestedVisuElem != null)
				{
					// Set the order for all the selected child visual elements in the parent nested visual element
					this.MoveElementsInGroupOrder(parentNestedVisuElem.NestedElementParent.Identification, idsOfChildVisuElems.ToArray(), bInFront, true);
				}

				// Update the property view and re-paint the visual editor
				UpdatePropertyView();
				Invalidate();
				return;
			}

			IUndoableAction[] actions = new IUndoableAction[CurrentVisualElemList.SelectionCount * 2];
			int index = 0;
			if (bInFront)
			{
				// Get the total count of visual elements
				int totalElems = CurrentVisualElemList.Count;

				IVisualElem elem;
				// The loop walks from the top down. A selected element moves up by one only once
				// an unselected element has been seen above it. This keeps a block of selected
				// elements already at the top where it is, and keeps selected elements from
				// jumping over one another.
				for (int i = totalElems - 1; i >= 0; i--)
				{
					if (CurrentVisualElemList.GetVisualElem(i).Selected)
					{
						if (bUnselectedPassed)
						{
							elem = CurrentVisualElemList.GetVisualElem(i);
							RemoveVisualElemAction remove = new RemoveVisualElemAction(this, elem, CurrentVisualElemList.FindElement(elem), FindElementId(elem));
							remove.Redo();
							actions[index++] = remove;
                            InsertVisualElemAction insert = new InsertVisualElemAction(this, elem, i + 1, FindElementId(elem));
							insert.Redo();
							actions[index++] = insert;
						}
					}
					else
						bUnselectedPassed = true;
				}
			}
			else
			{
				IVisualElem elem;
				// This mirrors the front case. Walking from the bottom, a selected element moves
				// down by one only after an unselected element has been passed.
				for (int i = 0; i < CurrentVisualElemList.Count; i++)
				{
					if (CurrentVisualElemList.GetVisualElem(i).Selected)
					{
						if (bUnselectedPassed)
						{
							elem = CurrentVisualElemList.GetVisualElem(i);
							RemoveVisualElemAction remove = new RemoveVisualElemAction(this, elem, CurrentVisualElemList.FindElement(elem), FindElementId(elem));
							remove.Redo();
							actions[index++] = remove;
                            InsertVisualElemAction insert = new InsertVisualElemAction(this, elem, i - 1, FindElementId(elem));
							insert.Redo();
							actions[index++] = insert;
						}
					}
					else
						bUnselectedPassed = true;
				}
			}
			PerformUndoActions(actions, false);
			UpdatePropertyView();
			Invalidate();
		}

		#endregion

		#region IView Members

		/// <summary>
		/// Gets the control that contains all UI elements of this view.
		/// </summary>
		public Control Control
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// Gets a reference to all Panes belonging to this view.
		/// </summary>
		/// <value>The panes.</value>
		public Control[] Panes
		{
			get
			{
				return new Control[]{ this };
			}
		}

		/// <summary>
		/// Gets the large application icon to display.
		/// </summary>
		public Icon LargeIcon
		{
			get
			{
				return SmallIcon;
			}
		}

		/// <summary>
		/// Gets the title for model-view-controller.
		/// </summary>
		public string Caption
		{
			get
			{
				// The caption and description are looked up again on each access, so a renamed
				// object shows its new name.
				return APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid).Name;
			}
		}

		/// <summary>
		/// Gets the description for the editor
		/// </summary>
		public string Description
		{
			get
			{
				return string.Format("{0}\r\n{1}",
					APEnvironment.ObjectMgr.GetFullName(_nProjectHandle, _objectGuid),
    				StringHelper.GetOnlineStateString(_onlineState.OnlineApplication, _onlineState.InstancePath));
			}
		}

		/// <summary>
		/// Gets the default position for a new view of the given type created by <see cref="IViewFactory"/>
		/// </summary>
		public DockingPosition DefaultDockingPosition
		{
			get
			{
				return DockingPosition.Document;
			}
		}
		#endregion
	}
}
