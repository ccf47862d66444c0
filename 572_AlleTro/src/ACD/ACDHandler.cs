/*
 * Rewrites generated ACD access code inside the declaration and structured-text implementation of
 * a POU function block, between pairs of start and end marker comments. Each method that edits
 * text checks the object out from the object manager and copies its text into a StringBuilder. It
 * then clears the marked region down to a line-break placeholder, inserts freshly built text right
 * after the start marker where code is generated, writes the text back and hands the object back
 * in a finally block. AddACDSlaveAccessCodeToModuleFB chooses between the standard slave region,
 * filled with one pointer and reference per slave, and the multi-instance region, which also picks
 * a master by module name through a counter variable and a CASE block. A missing marker raises
 * TemplateDestructedException, so both markers of every region touched must exist in the text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.VarDeclObject;

namespace AlleTro.ACD
{
	class ACDHandler
	{
		/// <summary>
		/// Inserts pointer and reference declarations right after the slave start marker, replacing
		/// the old slave region; with no slaves the region is left empty.
		/// </summary>
		private void AddDeclarationToModuleFB(int nProjectHandle, Guid guidObject, List<SlaveItem> slaveItems)
		{
			// Declared outside the try so the finally block can tell whether an object was
			// actually checked out.
			IMetaObject pouToModify = null;
			IObjectManager om = AlleTroHelper.GetObjectManager2();
			try
			{
				IMetaObjectStub stub = om.GetMetaObjectStub(nProjectHandle, guidObject);
				// Objects that are not POUs are left untouched and nothing is checked out, so the
				// finally block does nothing.
				if (typeof(IPOUObject).IsAssignableFrom(stub.ObjectType))
				{
					// The object returned here is writable and must be given back through
					// SetObject, which the finally block does.
					pouToModify = om.GetObjectToModify(nProjectHandle, guidObject);

					IPOUObject pouObj = pouToModify.Object as IPOUObject;
					if (pouObj == null)
						throw new NullReferenceException("pouObj");

					ITextVarDeclObject ivdObj = pouObj.Interface as ITextVarDeclObject;
					StringBuilder sbText = new StringBuilder(ivdObj.TextDocument.Text);

					// Clearing first keeps repeated runs from stacking old and new declarations;
					// afterwards only the placeholder line break and tab remain between the
					// markers.
					RemoveACDSlaveDeclaration(ref sbText, pouToModify.Name);

					string sACDDeclarationPart = CreateACDSlaveDeclarationPart(slaveItems);
					if (!string.IsNullOrEmpty(sACDDeclarationPart))
					{
						// The position is searched again on the edited text because removal
						// shifted every offset. Insertion lands directly after the start marker,
						// ahead of the placeholder, so the placeholder ends up just before the end
						// marker.
						int nACDStartInsertPos = GetACDInsertStartPos(sbText.ToString(), pouToModify.Name);
						sbText.Insert(nACDStartInsertPos, sACDDeclarationPart);
					}
					ivdObj.TextDocument.Text = sbText.ToString();
				}
			}
			finally
			{
				if (pouToModify != null)
				{
					// Runs even when an exception is thrown part-way, so a checked-out object is
					// always passed back to the object manager.
					if (pouToModify.IsToModify)
					{
						om.SetObject(pouToModify, true, null);
					}
				}
			}
		}

		/// <summary>
		/// Same check-out, clear, insert and write-back sequence as the declaration method, applied
		/// to the structured-text implementation; a non-ST implementation raises
		/// InvalidPOUTypeException.
		/// </summary>
		private void AddImplemenationToModuleFB(int nProjectHandle, Guid guidObject, List<SlaveItem> slaveItems)
		{
			IMetaObject pouToModify = null;
			IObjectManager om = AlleTroHelper.GetObjectManager2();
			try
			{
				IMetaObjectStub stub = om.GetMetaObjectStub(nProjectHandle, guidObject);
				if (typeof(IPOUObject).IsAssignableFrom(stub.ObjectType))
				{
					pouToModify = om.GetObjectToModify(nProjectHandle, guidObject);

					IPOUObject pouObj = pouToModify.Object as IPOUObject;
					if (pouObj == null)
						throw new NullReferenceException("pouObj");

					ISTImplementationObject isTImplObj = pouObj.Implementation as ISTImplementationObject;
					if (isTImplObj == null)
						throw new InvalidPOUTypeException("pouObj.stImplementation");

					StringBuilder sbText = new StringBuilder(isTImplObj.TextDocument.Text);

					RemoveACDSlaveImplementation(ref sbText, pouToModify.Name);

					string sACDImplementationPart = CreateACDSlaveImplementationPart(slaveItems);
					// CreateACDSlaveImplementationPart returns an empty string for an empty list,
					// so the region is then left holding only the placeholder line break.
					if (!string.IsNullOrEmpty(sACDImplementationPart))
					{
						int nACDInsertStartPos = GetACDInsertStartPos(sbText.ToString(), pouToModify.Name);
						sbText.Insert(nACDInsertStartPos, sACDImplementationPart);
					}
					isTImplObj.TextDocument.Text = sbText.ToString();
				}
			}
			finally
			{
				if (pouToModify != null)
				{
					if (pouToModify.IsToModify)
					{
						om.SetObject(pouToModify, true, null);
					}
				}
			}
		}

		/// <summary>
		/// Null Slaves returns before any text is touched, so code generated earlier stays as it
		/// is. The multi-instance path is taken only when the master's ACD type is called more than
		/// once and the observer reports the called slave address as unique. For example, two
		/// masters of one type with a unique address go to AddACDMultiInstanceCode; a type called
		/// once always goes to AddACDStandardCode.
		/// </summary>
		internal void AddACDSlaveAccessCodeToModuleFB(int nProjectHandle, Guid guidFB, ref SlaveObserver slaveObserverInstance, MasterModule theMasterModule)
		{
			if (theMasterModule == null)
				throw new ArgumentNullException("theMasterModule == null");

			if (theMasterModule.Slaves == null)
				return;

			bool isMultiCalled = slaveObserverInstance.IsTypeMultipleCalled(theMasterModule.Master.TypeNameACD);
			bool modAdrIsUnique = slaveObserverInstance.IsCalledSlaveAdressUnique(theMasterModule);
			if (isMultiCalled && modAdrIsUnique)
			{
				List<SlaveItem> lsACD_Remaining;
				AddACDMultiInstanceCode(nProjectHandle, guidFB, ref slaveObserverInstance, theMasterModule, out lsACD_Remaining);
			}
			else
			{
				AddACDStandardCode(nProjectHandle, guidFB, ref slaveObserverInstance, theMasterModule.Slaves);
			}
		}

		/// <summary>
		/// Empties both the standard slave region and the multi-instance region in the declaration
		/// and in the implementation, leaving only the placeholders.
		/// </summary>
		internal void ClearACDSlaveAccessSections(int nProjectHandle, Guid guidFB)
		{
			IMetaObject pouToModify = null;
			IObjectManager om = AlleTroHelper.GetObjectManager2();
			try
			{
				IMetaObjectStub stub = om.GetMetaObjectStub(nProjectHandle, guidFB);
				if (typeof(IPOUObject).IsAssignableFrom(stub.ObjectType))
				{
					pouToModify = om.GetObjectToModify(nProjectHandle, guidFB);

					IPOUObject pouObj = pouToModify.Object as IPOUObject;
					if (pouObj == null)
						throw new NullReferenceException("pouObj");

					ITextVarDeclObject ivdObj = pouObj.Interface as ITextVarDeclObject;
					ISTImplementationObject implObj = pouObj.Implementation as ISTImplementationObject;
					// For a non-ST implementation the method returns here, yet the finally block
					// still hands the checked-out object back, with no text changed.
					if (implObj == null)
						return;
					StringBuilder sbTextDecl = new StringBuilder(ivdObj.TextDocument.Text);
					StringBuilder sbTextImpl = new StringBuilder(implObj.TextDocument.Text);

					RemoveACDSlaveDeclaration(ref sbTextDecl, pouToModify.Name);
					RemoveMultiInstanceDeclaration(ref sbTextDecl, pouToModify.Name);

					RemoveACDSlaveImplementation(ref sbTextImpl, pouToModify.Name);
					RemoveMultiInstanceImplementation(ref sbTextImpl, pouToModify.Name);

					ivdObj.TextDocument.Text = sbTextDecl.ToString();
					implObj.TextDocument.Text = sbTextImpl.ToString();
				}
			}
			finally
			{
				if (pouToModify != null)
				{
					if (pouToModify.IsToModify)
					{
						om.SetObject(pouToModify, true, null);
					}
				}
			}
		}

		/// <summary>
		/// The declaration and the implementation are each checked out and handed back separately,
		/// one after the other.
		/// </summary>
		private void AddACDStandardCode(int nProjectHandle, Guid guidFB, ref SlaveObserver slaveObserverInstance, List<SlaveItem> slaveItems)
		{
			AddDeclarationToModuleFB(nProjectHandle, guidFB, slaveItems);
			AddImplemenationToModuleFB(nProjectHandle, guidFB, slaveItems);
		}

		/// <summary>
		/// Rebuilds only the multi-instance regions of the declaration and the implementation in
		/// one check-out; the standard slave regions are not touched here.
		/// </summary>
		internal void AddACDMultiInstanceCode(int nProjectHandle, Guid guidFB, ref SlaveObserver slaveObserverInstance, MasterModule theMasterModule, out List<SlaveItem> slaveItemsStandard)
		{
			IMetaObject pouToModify = null;
			IObjectManager om = AlleTroHelper.GetObjectManager2();
			try
			{
				IMetaObjectStub stub = om.GetMetaObjectStub(nProjectHandle, guidFB);
				if (typeof(IPOUObject).IsAssignableFrom(stub.ObjectType))
				{
					pouToModify = om.GetObjectToModify(nProjectHandle, guidFB);

					IPOUObject pouObj = pouToModify.Object as IPOUObject;
					if (pouObj == null)
						throw new NullReferenceException("pouObj");

					ITextVarDeclObject ivdObj = pouObj.Interface as ITextVarDeclObject;
					StringBuilder sbText = new StringBuilder(ivdObj.TextDocument.Text);

					// The marker is looked up again after removal because the removal changed the
					// offsets.
					RemoveMultiInstanceDeclaration(ref sbText, pouToModify.Name);
					string sACDDeclarationPart = CreateMultiInstanceDeclarationPart(slaveObserverInstance, theMasterModule);
					if (!string.IsNullOrEmpty(sACDDeclarationPart))
					{
						int nACDStartInsertPos = GetMultiInstanceInsertStartPos(sbText.ToString(), pouToModify.Name);
						sbText.Insert(nACDStartInsertPos, sACDDeclarationPart);
					}
					ivdObj.TextDocument.Text = sbText.ToString();

					ISTImplementationObject implObj = pouObj.Implementation as ISTImplementationObject;
					if (implObj == null)
						throw new InvalidPOUTypeException("pouObj.stImplementation");

					StringBuilder sbImplText = new StringBuilder(implObj.TextDocument.Text);

					RemoveMultiInstanceImplementation(ref sbImplText, pouToModify.Name);
					string sACDImplemenationPart = CreateMultiInstanceImplementationPart(slaveObserverInstance, theMasterModule);
					if (!string.IsNullOrEmpty(sACDImplemenationPart))
					{
						int nACDInsertStartPos = GetMultiInstanceInsertStartPos(sbImplText.ToString(), pouToModify.Name);
						sbImplText.Insert(nACDInsertStartPos, sACDImplemenationPart);
					}
					implObj.TextDocument.Text = sbImplText.ToString();
				}
				// Reports the master's slaves whose IEC type differs from the master's own. This
				// runs even when the object was not a POU, so the out value is assigned on every
				// normal return.
				slaveItemsStandard = theMasterModule.Slaves.Where(x => x.TypeNameIEC != theMasterModule.Master.TypeNameIEC).ToList();
			}
			finally
			{
				if (pouToModify != null)
				{
					if (pouToModify.IsToModify)
					{
						om.SetObject(pouToModify, true, null);
					}
				}
			}
		}

		/// <summary>
		/// Returns the index just past the start marker, where generated text begins. For example,
		/// a marker found at index 10 with length 20 gives 30.
		/// </summary>
		private int GetACDInsertStartPos(string sSearchString, string sObjectName)
		{
			int nInsertPos = sSearchString.IndexOf(RefactoringConstants.ACD_SLAVE_START_COMMENT);
			if (nInsertPos == -1)
				throw new TemplateDestructedException(string.Format("The needed comment '{0}' was not found in '{1}'", RefactoringConstants.ACD_SLAVE_START_COMMENT, sObjectName));
			return nInsertPos + RefactoringConstants.ACD_SLAVE_START_COMMENT.Length;
		}

		/// <summary>
		/// Returns the index of the end marker itself, so removal up to this point keeps the end
		/// marker.
		/// </summary>
		private int GetACDInsertEndPos(string sSearchString, string sObjectName)
		{
			int nInsertEndPos = sSearchString.IndexOf(RefactoringConstants.ACD_SLAVE_END_COMMENT);
			if (nInsertEndPos == -1)
				throw new TemplateDestructedException(string.Format("The needed comment '{0}' was not found in '{1}'", RefactoringConstants.ACD_SLAVE_END_COMMENT, sObjectName));
			return nInsertEndPos;
		}

		private int GetMultiInstanceInsertStartPos(string sSearchString, string sObjectName)
		{
			int nInsertPos = sSearchString.IndexOf(RefactoringConstants.ACD_MULTI_INSTANCE_START_COMMENT);
			if (nInsertPos == -1)
				throw new TemplateDestructedException(string.Format("The needed comment '{0}' was not found in '{1}'", RefactoringConstants.ACD_MULTI_INSTANCE_START_COMMENT, sObjectName));
			return nInsertPos + RefactoringConstants.ACD_MULTI_INSTANCE_START_COMMENT.Length;
		}

		private int GetMultiInstanceInsertEndPos(string sSearchString, string sObjectName)
		{
			int nInsertEndPos = sSearchString.IndexOf(RefactoringConstants.ACD_MULTI_INSTANCE_END_COMMENT);
			if (nInsertEndPos == -1)
				throw new TemplateDestructedException(string.Format("The needed comment '{0}' was not found in '{1}'", RefactoringConstants.ACD_MULTI_INSTANCE_END_COMMENT, sObjectName));
			return nInsertEndPos;
		}

		/// <summary>
		/// When the end marker does not lie after the start position, nLength is zero or less,
		/// nothing is removed, and the placeholder is still inserted.
		/// </summary>
		private void RemoveMultiInstanceDeclaration(ref StringBuilder sbDeclaration, string sObjectName)
		{
			int nStartPos = GetMultiInstanceInsertStartPos(sbDeclaration.ToString(), sObjectName);
			int nLength = GetMultiInstanceInsertEndPos(sbDeclaration.ToString(), sObjectName) - nStartPos;
			if (nLength > 0)
			{
				sbDeclaration.Remove(nStartPos, nLength);
			}
			sbDeclaration.Insert(nStartPos, "\r\n\t"); //do not remove last tab; is important for ST editor to force it in the new line
		}

		/// <summary>
		/// Same as the declaration variant, except the placeholder is a bare line break with no
		/// tab.
		/// </summary>
		internal void RemoveMultiInstanceImplementation(ref StringBuilder sbImplementation, string sObjectName)
		{
			int nStartPos = GetMultiInstanceInsertStartPos(sbImplementation.ToString(), sObjectName);
			int nLength = GetMultiInstanceInsertEndPos(sbImplementation.ToString(), sObjectName) - nStartPos;
			if (nLength > 0)
			{
				sbImplementation.Remove(nStartPos, nLength);
			}
			sbImplementation.Insert(nStartPos, "\r\n");
		}

		/// <summary>
		/// Returns empty unless the master's ACD type is called more than once. Otherwise it
		/// declares a pointer and reference pair for every slave of every master of that type, plus
		/// the counter variable when any of the collected modules has a slave.
		/// </summary>
		private string CreateMultiInstanceDeclarationPart(SlaveObserver slaveObserver, MasterModule theMasterModule)
		{
			if (!slaveObserver.IsTypeMultipleCalled(theMasterModule.Master.TypeNameACD))
				return string.Empty;

			StringBuilder sbDeclarationPart = new StringBuilder();
			sbDeclarationPart.Append("\n");

			List<MasterModule> lsMasterModule = slaveObserver.GetMasterModulesOfType(theMasterModule.Master.TypeNameACD);

			List<SlaveItem> lsSlaveItems = new List<SlaveItem>();

			foreach (MasterModule mm in lsMasterModule)
			{
				lsSlaveItems.AddRange(mm.Slaves);
			}

			// Modules found under a slave's IEC instance name are added to the list only so that
			// HasMastersAnySlave also looks at them.
			foreach (SlaveItem si in lsSlaveItems)
			{
				MasterModule theSlaveModule = slaveObserver.GetMasterModuleByInstanceName(si.InstanceNameIEC);
				if (theSlaveModule != null)
				{
					lsMasterModule.Add(theSlaveModule);
				}
			}

			foreach (SlaveItem si in lsSlaveItems)
			{
				string sACDPointerName = "pACD" + si.InstanceNameACD;
				string sACDReferenceName = "rACD" + si.InstanceNameACD;

				sbDeclarationPart.Append("\t");
				sbDeclarationPart.Append(sACDPointerName);
				sbDeclarationPart.Append("\t:\t");
				sbDeclarationPart.Append("Pointer TO MACD_sc" + si.TypeNameACD + ";");
				sbDeclarationPart.Append("\n");

				sbDeclarationPart.Append("\t");
				sbDeclarationPart.Append(sACDReferenceName);
				sbDeclarationPart.Append("\t:\t");
				sbDeclarationPart.Append("REFERENCE TO MACD_sc" + si.TypeNameACD + ";");
				sbDeclarationPart.Append("\n");
			}

			// The counter variable is emitted only here, so the CASE selector in the
			// implementation part needs at least one module with slaves.
			if (HasMastersAnySlave(lsMasterModule))
			{
				string sMultiCountVariable = string.Format("\t{0} :\t WORD := 0;", RefactoringConstants.ACD_MULTI_COUNT_VAR);
				sbDeclarationPart.AppendLine(sMultiCountVariable);
			}

			// The trailing tab, like the placeholder tab, starts the following line indented.
			sbDeclarationPart.Append("\t");

			return sbDeclarationPart.ToString();
		}

		/// <summary>
		/// Builds an IF/ELSIF chain that sets the counter to a 1-based index per master of the
		/// type, then a CASE block on that counter. For masters M1 and M2 this gives IF
		/// Par.sModuleName = 'M1' THEN counter := 1, ELSIF ... 'M2' THEN counter := 2, END_IF. The
		/// CASE branch 1 then assigns M1's slave pointers and branch 2 assigns M2's.
		/// </summary>
		private string CreateMultiInstanceImplementationPart(SlaveObserver slaveObserver, MasterModule theMasterModule)
		{
			if (!slaveObserver.IsTypeMultipleCalled(theMasterModule.Master.TypeNameACD))
				return string.Empty;

			List<KeyValuePair<int, string>> lsMasterIdToInstanceNameStr = new List<KeyValuePair<int, string>>();

			StringBuilder sbImplementationPart = new StringBuilder();
			sbImplementationPart.Append("\n");

			bool bFirst = true;
			List<MasterModule> lsMasterInstances = slaveObserver.GetInstancesByType(theMasterModule.Master.TypeNameACD);
			int masterId = 1;
			// With no instances or no slaves at all, only a single line break is returned, so no
			// IF or CASE code is written.
			if (lsMasterInstances.Count <= 0)
			{
				return sbImplementationPart.ToString();
			}

			if (!HasMastersAnySlave(lsMasterInstances))
			{
				return sbImplementationPart.ToString();
			}

			List<string> lsMasterNameApl = lsMasterInstances.Select(x => x.Master.InstanceNameACD).ToList();

			foreach (string sMasterName in lsMasterNameApl)
			{
				string sLineIf = string.Empty;
				string sLinePosCounter = string.Empty;
				if (bFirst)
				{
					sLineIf = string.Format("IF Par.sModuleName = '{0}' THEN", sMasterName);
					bFirst = false;
				}
				else
				{
					sLineIf = string.Format("ELSIF Par.sModuleName = '{0}' THEN", sMasterName);
				}
				sLinePosCounter = string.Format("\t{0} := {1};", RefactoringConstants.ACD_MULTI_COUNT_VAR, masterId);
				sbImplementationPart.AppendLine(sLineIf);
				sbImplementationPart.AppendLine(sLinePosCounter);
				lsMasterIdToInstanceNameStr.Add(new KeyValuePair<int, string>(masterId, sMasterName));
				masterId++;
			}

			sbImplementationPart.AppendLine("END_IF");
			// AppendLine on "\n" writes that break plus the environment line break, which leaves a
			// blank line before the CASE block.
			sbImplementationPart.AppendLine("\n");
			sbImplementationPart.AppendLine(string.Format("CASE {0} OF", RefactoringConstants.ACD_MULTI_COUNT_VAR));
			foreach (KeyValuePair<int, string> idToInstanceName in lsMasterIdToInstanceNameStr)
			{
				// The master is looked up again by its ACD instance name to get its slaves and its
				// SlaveItemsAsString label for the branch comment.
				MasterModule theMatchingMasterModule = slaveObserver.GetMasterModuleByInstanceName(idToInstanceName.Value);
				string sLineInG7episodeG8 = string.Format("\t{0}: //Communication to {1}", idToInstanceName.Key, theMatchingMasterModule.SlaveItemsAsString);
				if (theMatchingMasterModule.Slaves.Count == 0)
				{
					sLineInG7episodeG8 = string.Format("\t{0}: //No slaves available", idToInstanceName.Key);
				}
				sbImplementationPart.AppendLine(sLineInG7episodeG8);

				if (theMatchingMasterModule.Slaves.Count > 0)
				{
					foreach (SlaveItem si in theMatchingMasterModule.Slaves)
					{
						// For slave Axis1 of type Drive at address 5 this gives pACDAxis1 :=
						// AccessACD(MM_Address:= 5, dwSize:= SIZEOF(MACD_scDrive)); followed by
						// rACDAxis1 REF= pACDAxis1^;.
						string sLineAcdPointerAssignment = string.Format("\t\tpACD{0}\t:=\tAccessACD(MM_Address:= {1}, dwSize:= SIZEOF(MACD_sc{2}));", si.InstanceNameACD, si.Address, si.TypeNameACD);
						string sLineAcdReferenceAssignment = string.Format("\t\trACD{0} REF= pACD{0}^;", si.InstanceNameACD);

						sbImplementationPart.AppendLine(sLineAcdPointerAssignment);
						sbImplementationPart.AppendLine(sLineAcdReferenceAssignment);
					}
				}
				else
				{
					// A master without slaves gets an empty statement, so its CASE branch still
					// holds a statement.
					sbImplementationPart.AppendLine("\t\t;");
				}
			}

			sbImplementationPart.AppendLine("END_CASE");

			return sbImplementationPart.ToString();
		}

		/// <summary>
		/// Throws on a null list; stops at the first master with at least one slave and returns
		/// true, and returns false for an empty list.
		/// </summary>
		private bool HasMastersAnySlave(List<MasterModule> multipleMasters)
		{
			if (multipleMasters == null)
			{
				throw new ArgumentNullException("multipleMasters");
			}
			bool hasAnySlave = false;
			foreach (MasterModule mm in multipleMasters)
			{
				if (mm.Slaves.Count > 0)
				{
					hasAnySlave = true;
					break;
				}
			}
			return hasAnySlave;
		}

		private void RemoveACDSlaveDeclaration(ref StringBuilder sbDeclaration, string sObjectName)
		{
			int nStartPos = GetACDInsertStartPos(sbDeclaration.ToString(), sObjectName);
			int nLength = GetACDInsertEndPos(sbDeclaration.ToString(), sObjectName) - nStartPos;
			if (nLength > 0)
			{
				sbDeclaration.Remove(nStartPos, nLength);
			}
			sbDeclaration.Insert(nStartPos, "\r\n\t"); //do not remove last tab; is important for ST editor to force it in the new line
		}

		internal void RemoveACDSlaveImplementation(ref StringBuilder sbImplementation, string sObjectName)
		{
			int nStartPos = GetACDInsertStartPos(sbImplementation.ToString(), sObjectName);
			int nLength = GetACDInsertEndPos(sbImplementation.ToString(), sObjectName) - nStartPos;
			if (nLength > 0)
			{
				sbImplementation.Remove(nStartPos, nLength);
			}
			sbImplementation.Insert(nStartPos, "\r\n");
		}

		/// <summary>
		/// For one slave Axis1 of type Drive this yields a line break, then tab pACDAxis1 tab colon
		/// tab Pointer TO MACD_scDrive;, then the matching REFERENCE TO line, then a closing tab.
		/// An empty list yields an empty string.
		/// </summary>
		private string CreateACDSlaveDeclarationPart(List<SlaveItem> slaveItems)
		{
			if (slaveItems.Count == 0) return string.Empty;

			StringBuilder sbDeclarationPart = new StringBuilder();
			sbDeclarationPart.Append("\n");
			foreach (SlaveItem si in slaveItems)
			{
				string sACDPointerName = "pACD" + si.InstanceNameACD;
				string sACDReferenceName = "rACD" + si.InstanceNameACD;

				sbDeclarationPart.Append("\t");
				sbDeclarationPart.Append(sACDPointerName);
				sbDeclarationPart.Append("\t:\t");
				sbDeclarationPart.Append("Pointer TO MACD_sc" + si.TypeNameACD + ";");
				sbDeclarationPart.Append("\n");

				sbDeclarationPart.Append("\t");
				sbDeclarationPart.Append(sACDReferenceName);
				sbDeclarationPart.Append("\t:\t");
				sbDeclarationPart.Append("REFERENCE TO MACD_sc" + si.TypeNameACD + ";");
				sbDeclarationPart.Append("\n");
			}
			sbDeclarationPart.Append("\t");
			return sbDeclarationPart.ToString();
		}

		/// <summary>
		/// Each slave adds a line break, a pointer assignment from AccessACD using its address and
		/// type size, and a reference bound to that pointer. An empty list yields an empty string.
		/// </summary>
		private string CreateACDSlaveImplementationPart(List<SlaveItem> slaveItems)
		{
			StringBuilder sbImplementationPart = new StringBuilder();
			foreach (SlaveItem si in slaveItems)
			{
				string sACDPointerAssignment = string.Format("pACD{0}\t:=\tAccessACD(MM_Address:= {1}, dwSize:= SIZEOF(MACD_sc{2}));", si.InstanceNameACD, si.Address, si.TypeNameACD);
				string sACDReferenceAssignment = string.Format("rACD{0} REF= pACD{0}^;", si.InstanceNameACD);

				sbImplementationPart.Append("\n");
				sbImplementationPart.AppendLine(sACDPointerAssignment);
				sbImplementationPart.AppendLine(sACDReferenceAssignment);
			}
			return sbImplementationPart.ToString();
		}
	}
}
