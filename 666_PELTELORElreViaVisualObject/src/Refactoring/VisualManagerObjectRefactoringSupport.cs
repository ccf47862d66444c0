using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.References;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject.Refactoring
{
	/// <summary>
	/// Implements support for refactoring operations on visumanager objects.
	/// </summary>
	[TypeGuid("{2FF50071-6F05-4BF3-A94C-27C8E7B9D6D8}")]
	public class VisualManagerObjectRefactoringSupport : AbstractRefactoringSupport, ISupportExternalRefactoring
	{
		
		/// <summary>
		/// Gets a value indicating whether the current support supports a specific refactoring operation.
		/// </summary>
		/// <param name="operation">The refactoring operation to test.</param>
		/// <param name="objectType">The type of the object to carry out the refactoring.</param>
		/// <param name="embeddedObjectTypes">An array containing the types of objects embedded in the object.</param>
		/// <returns>A value indicating whether the specified refactoring operation is supported by the target object.</returns>
		public bool Supports(Type operation, Type objectType, System.Type[] embeddedObjectTypes)
		{
			if (typeof(VisualManagerObject).IsAssignableFrom(objectType))
			{
				// Objects with embedded objects are rejected, so only a plain visualization
				// manager is refactored here.
				if (embeddedObjectTypes == null || embeddedObjectTypes.Length == 0)
					return (typeof(IRefactoringRenameSignatureOperation).IsAssignableFrom(operation) ||
							typeof(IRefactoringRenameVariableOperation).IsAssignableFrom(operation) ||
							typeof(IRefactoringRemoveVariableOperation).IsAssignableFrom(operation) ||
                            typeof(IRefactoringAddVariableOperation).IsAssignableFrom(operation)||
                            typeof(IRefactoringRenameLanguageModelProvidingObjectOperation).IsAssignableFrom(operation) ||
	                        typeof(IRefactoringReorderVariablesOperation).IsAssignableFrom(operation));
        }
			return false;
		}

		/// <summary>
		/// Carries out a refactoring operation.
		/// </summary>
		/// <param name="refactoringEvent">The <see cref="RefactoringExecutionPerformerEventArgs"/> instance containing the event data.</param>
		/// <param name="mo">The meta-object of the main object of the refactoring operation.</param>
        /// <param name="crossReferences">The cross references for the main object and all cross references imported by it. The cross references are sorted by relevance.</param>
        /// <returns>A value indicating whether the refactoring was successful.</returns>
        public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, IMetaObject mo, ICrossRefCollection crossReferences)
		{
			// Perform dereferences the refactoring service below, so a missing service fails here
			// in debug builds before any object is touched.
			Debug.Assert(APEnvironment.RefactoringServiceOrNull != null, "APEnvironment.RefactoringServiceOrNull != null");

			bool isChanged = false;
			// Holds combined positions already modified, so each node position is refactored once
			// even when a rename and a variable operation both target it; values are unused.
			Dictionary<long, object> processedCrossRefs = new Dictionary<long, object>();

			// group cross refs by position id to perform one modification per position id
			IDictionary<long, ICrossRefCollection> crossRefCollections = crossReferences.SplitByPositionId();
			VisualManagerObject visualMgrObj = (VisualManagerObject)mo.Object;
            // Null when the helper lacks the third interface version; then only rename operations
            // are performed and remove, add and reorder are ignored.
            IRefactoringHelper3 refHelper = APEnvironment.RefactoringServiceOrNull.Helper as IRefactoringHelper3;
			foreach (ICrossRefCollection crossRefs in crossRefCollections.Values)
			{
				if (crossRefs != null)
				{
					foreach (ICrossReferenceNode node in crossRefs)
					{
						// Combines position and offset into one key, so two references at the same
						// position but different offsets are tracked separately.
						long position = PositionHelper.CombinePosition(node.Position, node.PositionOffset);
						IRefactoringRenameOperation renameOperation = crossRefs[node] as IRefactoringRenameOperation;
						if (renameOperation != null && !processedCrossRefs.ContainsKey(position))
						{
							VisualSourcePosition visualSourcePosition = new VisualSourcePosition(node.Position);
							// Only hotkey action positions are handled; other hotkey positions
							// fall through to the general position checks, which ignore them.
							if (visualSourcePosition.HotkeyPosition && visualSourcePosition.IsHotkeyActionPosition)
							{
								if (PerformHotkeyRefactoring(visualMgrObj.Hotkeys, renameOperation, node))
								{
									isChanged = true;
									processedCrossRefs.Add(position, null);
								}
							}
							else
							{
								if (visualSourcePosition.IsVisuManagerGeneralPosition)
								{
									// Init code and the X and Y positions each use their own
									// position id, so at most one of these three branches matches
									// a node.
									if ((ushort)VisuManagerGeneralPositionEntry.InitialisationCode == visualSourcePosition.VisuManagerGeneralPosition)
									{
										string strVisuInitializationCode = visualMgrObj.VisuInitializationCode;
										if (!String.IsNullOrEmpty(strVisuInitializationCode))
										{
											// Replaces only the references described by this node
											// inside the initialization code.
											string strVisuInitializationAfterReplace = Replace(strVisuInitializationCode, renameOperation, node, CrossReferenceMatchType.Sensitive);
											visualMgrObj.VisuInitializationCode = strVisuInitializationAfterReplace;
											// Comparison uses the original string; the property is
											// written back even when nothing was replaced.
											if (!strVisuInitializationCode.Equals(strVisuInitializationAfterReplace))
											{
												isChanged = true;
												// Only recorded when the text really changed; an
												// unchanged replace leaves the position open for the
												// variable operations below.
												processedCrossRefs.Add(position, null);
											}
										}
									}
									if ((ushort)VisuManagerGeneralPositionEntry.PositionX == visualSourcePosition.VisuManagerGeneralPosition)
									{
										// PositionX and PositionY exist only on the version 14
										// view settings; older settings are left unchanged.
										IVisualManagerViewSettings14 viewSettings = 
											visualMgrObj.ViewSettings as IVisualManagerViewSettings14;
										if (viewSettings != null)
										{
											string strPositionX = viewSettings.PositionX;
											// Empty or null expressions have nothing to rename and
											// are left as they are.
											if (!String.IsNullOrEmpty(strPositionX))
											{
												string strPositionXAfterReplace = Replace(strPositionX, renameOperation, node, CrossReferenceMatchType.Sensitive);
												viewSettings.PositionX = strPositionXAfterReplace;
												if (!strPositionX.Equals(strPositionXAfterReplace))
												{
													isChanged = true;
													processedCrossRefs.Add(position, null);
												}
											}
										}
									}
									if ((ushort)VisuManagerGeneralPositionEntry.PositionY == visualSourcePosition.VisuManagerGeneralPosition)
									{
										IVisualManagerViewSettings14 viewSettings = 
											visualMgrObj.ViewSettings as IVisualManagerViewSettings14;
										if (viewSettings != null)
										{
											string strPositionY = viewSettings.PositionY;
											if (!String.IsNullOrEmpty(strPositionY))
											{
												string strPositionYAfterReplace = Replace(strPositionY, renameOperation, node, CrossReferenceMatchType.Sensitive);
												viewSettings.PositionY = strPositionYAfterReplace;
												if (!strPositionY.Equals(strPositionYAfterReplace))
												{
													isChanged = true;
													processedCrossRefs.Add(position, null);
												}
											}
										}
									}
								}
							} 
						}
					    // if more refactorings have to be done, perform these if nothing has changed with the above refactorings
                        if (refHelper != null)
                        {
                            // These operations change a variable list rather than a name, so they
                            // go through the helper's cross reference collection instead of text
                            // replacement.
                            if (crossRefs[node] is IRefactoringRemoveVariableOperation
							|| crossRefs[node] is IRefactoringAddVariableOperation
							|| crossRefs[node] is IRefactoringReorderVariablesOperation)
                            {
                                // Wraps the single node with its own operation, so the hotkey
                                // helper only sees this reference and not the whole position
                                // group.
                                ICrossRefCollection crossRefColl = refHelper.CreateCrossRefCollection(new ICrossReferenceNode[] { node }, crossRefs[node]);
                                // Skips positions already changed by a rename in this call, so a
                                // hotkey action is never modified twice.
                                if (!(processedCrossRefs.ContainsKey(position)))
                                {
                                    VisualSourcePosition visualSourcePosition = new VisualSourcePosition(node.Position);
                                    if (visualSourcePosition.HotkeyPosition && visualSourcePosition.IsHotkeyActionPosition)
                                    {
                                        if (PerformHotkeyRefactoring(visualMgrObj.Hotkeys, refHelper, refactoringEvent, crossRefColl, mo.ObjectGuid, node))
                                        {
                                            isChanged = true;
											processedCrossRefs.Add(position, null);
										}
									}
								}
							}
						}
                    }
                }
			}
			
			// True if at least one hotkey, initialization code or position expression was
			// modified; false when no reference matched.
			return isChanged;
		}

    }
}
