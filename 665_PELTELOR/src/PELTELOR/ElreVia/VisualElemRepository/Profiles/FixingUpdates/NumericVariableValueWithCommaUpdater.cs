using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using System;
using System.Linq;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles.FixingUpdates
{
	/// <summary>
	/// Since version 3.5.9.0 of the VisuElems library decimal numbers are allowed for variables/values as well. (until 3.5.8.0 only for constant
	/// values)<br />
	/// For a visu target profile switch from a visu without this version of the VisuElems library in use to a visu with this version of the
	/// VisuElems library, we now have to check all visu elements which variables/values allow an expression as value. If a constant value contains a
	/// comma within those fields we set the whole but parsed content into the corresponding attribute and attach a warning to the concerning field.
	/// </summary>
	class NumericVariableValueWithCommaUpdater : IOneTimeProfileSwitchUpdater
	{
		private Version _VersionLibOld;
		private Version _VersionLibNew;

		/// <inheritdoc />
		public int Ordinal
		{
			get { return 50400; }
		}

		/// <inheritdoc />
		public void EndCheckForUpdate()
		{ }

		/// <inheritdoc />
		public bool IsToUpdate(IVisualObject vo)
		{
			// Both versions must be known; a profile without a VisuElems entry leaves its field
			// null, so nothing is updated.
			if (_VersionLibNew == null || _VersionLibOld == null)
			{
				return false;
			}

			Version expectedVersion = new Version(3, 5, 9, 0);
			if (_VersionLibOld < expectedVersion && _VersionLibNew >= expectedVersion)
			{
				return true;
			}
			return false;
		}

		/// <inheritdoc />
		public void SetProfiles(VisualizationProfile oldProfile, VisualizationProfile newProfile)
		{
			if (oldProfile != null)
			{
				// Only the first library titled exactly "VisuElems" counts; the comparison is
				// case-sensitive.
				foreach (SingleLibraryInformation lib in oldProfile.ProfileInfo.Libraries._Libraries)
				{
					if (lib.Title.Equals("VisuElems"))
					{
						_VersionLibOld = lib.Version;
						break;
					}
				}
			}
			if (newProfile != null)
			{
				foreach (SingleLibraryInformation lib in newProfile.ProfileInfo.Libraries._Libraries)
				{
					if (lib.Title.Equals("VisuElems"))
					{
						_VersionLibNew = lib.Version;
						return;
					}
				}
			}
		}

		/// <inheritdoc />
		public void StartCheckForUpdate(int projectHandle)
		{ }

		/// <inheritdoc />
		public void Update(IVisualObject vo)
		{
			if (vo != null)
			{
				// The flat wrapper is walked instead of the element list itself, so that every
				// element it yields is checked, not just the top-level entries.
				IFlatVisualElementList flatVisualElementList = APEnvironment.CreateFlatVisualElementWrapper();
				flatVisualElementList.Initialize(vo.VisualElemList);

				foreach (IVisualElem ve in flatVisualElementList)
				{
					if (ve.DescriptionTree != null && ve.DescriptionTree.TypeNodes != null)
					{
						foreach (ITypeNode typenode in ve.DescriptionTree.TypeNodes)
						{
							CheckSingleNodeAndSubnodes(typenode, ve, vo);
						}
					}
				}
			}
		}

		private void CheckSingleNodeAndSubnodes(ITypeNode node, IVisualElem elem, IVisualObject vo)
		{
			// We only handle as a structure declared type variables that are marked with the attribute ieccodeconversion_datatype
			if (node.Attributes.HasAttribute("ieccodeconversion_datatype"))
			{
				// Only direct structured children are searched, one level deep, and only their
				// "DirectlyAssignable" subnodes are changed.
				for (int i = 0; i < node.ChildCount; i++)
				{
					ITypeNode childNode = node.GetChild(i);
					if (childNode is IStructuredTypeNode)
					{
						IStructuredTypeNode structNode = childNode as IStructuredTypeNode;
						for (int j = 0; j < structNode.ChildCount; j++)
						{
							ITypeNode subChildNode = structNode.GetChild(j);
							if (subChildNode.Attributes.HasAttribute("DirectlyAssignable"))
							{
								// A "DirectlyAssignable" subnode that is not a basic node becomes
								// null here and is skipped.
								IBasicTypeNode bNode = subChildNode as IBasicTypeNode;
								if (bNode != null)
								{
									ChangeBasicNode(bNode, elem, vo);
								}
							}
						}
					}
				}
			}
			else
			{
				if (node is IBasicTypeNode)
				{
					IBasicTypeNode bNode = node as IBasicTypeNode;
					// Only fields accepting an expression can hold a variable or value, so plain
					// constant fields are left alone.
					if (bNode.AcceptsExpression)
					{
						if (bNode.Attributes.HasAttribute("Visible"))
						{
							if (bNode.Attributes.GetAttributeValue("Visible") == "False")
							{
								return; // we don't handle not visible fields since those fields have no location for displaying a warning!
							}
						}
						if (bNode.Attributes.HasAttribute("UseDefaultToggleTapVariable"))
						{
							if (bNode.Value != null && bNode.Value.ToString().Equals("<toggle/tap variable>"))
							{
								return; // we don't handle toggle/tap variable fields since those fields have no location for displaying a warning! (they are visible but without location!)
							}
						}
						ChangeBasicNode(bNode, elem, vo);
					}
				}
				else
				{
					for (int i = 0; i < node.ChildCount; i++)
					{
						ITypeNode childNode = node.GetChild(i);
						CheckSingleNodeAndSubnodes(childNode, elem, vo);
					}
				}
			}
		}

		private void ChangeBasicNode(IBasicTypeNode basicNode, IVisualElem elem, IVisualObject vo)
		{
			if (basicNode.Value != null)
			{
				String nodeValueStr = basicNode.Value as String;
				if (!String.IsNullOrEmpty(nodeValueStr))
				{
					IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(nodeValueStr, false, false, false, false);
					IParser2 parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2;
					// The parser stops where the expression ends, and scanner.SourceOffset then
					// marks how much of the text it consumed.
					IExpression expression = parser.ParseExpression();
					if (expression != null)
					{
						IExprement2 exprement2 = expression as IExprement2;
						// A value that parses with errors is left unchanged, so text that is not a
						// valid number or expression is never cut.
						if (exprement2 == null || !exprement2.GetAllMessages().Any(msg => msg.Severity == Severity.Error || msg.Severity == Severity.FatalError)) // only if expression contains no "Error" or "FatalError" we will change it!
						{
							// For example, "1,5" might parse as "1" with the offset at 1, so the
							// stored value becomes "1" and the warning reports both strings.
							if (nodeValueStr.Length > scanner.SourceOffset) // i.e. a part was parsed but not everything!
							{
								if (elem is IVisualElemMemberProvider)
								{
									// because we are going to save constant expressions and direct variables at the same place and as the same member we don't care about it
									IVisualElemMember basicNodeMember = ((IVisualElemMemberProvider)elem).GetVisualElemMember(basicNode.CRCIdNumber, null, false, null);
									string parsedStr = nodeValueStr.Substring(0, scanner.SourceOffset);
									if (basicNodeMember != null)
									{
										basicNodeMember.Value = parsedStr;
									}
									else if (basicNode != null)
									{
										basicNode.Value = parsedStr;
									}

									IVisualSourcePosition2 visualSrcPos = APEnvironment.CreateVisualSourcePosition();
									// The element number and type node id place the message on the
									// changed field, which is why hidden fields are skipped
									// earlier.
									visualSrcPos.SetElementNumber((short)((IVisualElem6)elem).Id);
									visualSrcPos.SetTypeNodeId(basicNode.IdNumber);

									// Information severity, so the notice does not block the
									// project.
									IMessage message = new VisualElementRepositoryMessage(string.Format(Strings.ConversionWarning_NumericVariable, nodeValueStr, parsedStr), Severity.Information, vo.MetaObject.ProjectHandle,
										vo.MetaObject.ObjectGuid, visualSrcPos.Position, 0, 0);
									APEnvironment.MessageStorage.AddMessage(VisualElementRepositoryMessageCategory.Singleton, message);
								}
							}
						}
					}
				}
			}
		}
	}
}
