using System;

using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisualElem;
using System.Windows.Forms;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.VisuGenerated.VisualElement;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using VisuUtilities;

namespace PELTELOR.ElreVia.VisualEditor.OfflinePainting
{
	/// <summary>
	/// Wraps access to element generated code.
	/// </summary>
	internal class VisualElementIecWrapper
	{
		/// <summary>
		/// IEC visual element.
		/// </summary>
		private IVisualElementIEC _elemIec;

		/// <summary>
		/// Corresponding .NET box element.
		/// </summary>
		private IVisualElem _elem;

		/// <summary>
		/// Provides access to generic element access.
		/// </summary>
		private IGenericAccess _elemGenericAccess;

		/// <summary>
		/// Provides access to client data.
		/// </summary>
		private IVisuStructClientData _clientData;

		/// <summary>
		/// Is antialiasing configured per default for this element?
		/// </summary>
		private bool _bAntialiasingPerSingleVisuElementPossible;

		/// <summary>
		/// Initializes a new instance of the <see cref="VisualElementIecWrapper"/> class.
		/// </summary>
		/// <param name="elemIec">Visual element IEC object.</param>
		/// <param name="elem">Associated VisualElem object.</param>
		/// <param name="bAntialiasingPerSingleVisuElementPossible">Is antialiasing configured per default for this element?</param>
		public VisualElementIecWrapper(IVisualElementIEC elemIec, IVisualElem elem, bool bAntialiasingPerSingleVisuElementPossible)
		{
			Debug.Assert(elemIec != null, "elemIec != null");
			this._elemIec = elemIec;
			this._elem = elem;
			this._bAntialiasingPerSingleVisuElementPossible = bAntialiasingPerSingleVisuElementPossible;
			// This is a hard cast, so an element without IGenericAccess fails here with
			// InvalidCastException. The asserts do not stop a null element in release builds.
			this._elemGenericAccess = (IGenericAccess)elemIec;
		}

		#region Structure definition

		/// <summary>
		/// Initializes the instance.
		/// </summary>
		/// <param name="parentVisu">Parent visualisation.</param>
		/// <param name="clientData">Client paint data.</param>
		/// <param name="globalContext">Global visualisation data access.</param>
		/// <param name="bStaticElement">Outputs value of isStaticElement method.</param>
		public void Initialize(IVisualisationIEC parentVisu, IVisuStructClientData clientData, IGlobalContext globalContext, ref bool bStaticElement)
		{
			Debug.Assert(parentVisu != null, "parentVisu != null");
			Debug.Assert(clientData != null, "clientData != null");
			Debug.Assert(globalContext != null, "globalContext != null");
			this._clientData = clientData;

			// Client data is set both before and after Initialize and SetStaticState. Keep both
			// calls, so the data is in place during initialization and still bound once it has
			// run.
			this._elemIec.SetClientData(clientData, globalContext);
			this._elemIec.Initialize(parentVisu, globalContext);
			this._elemIec.SetStaticState(globalContext);
			bStaticElement = false;
			if (this._elemIec is IVisualElementStaticIEC)
			{
				bStaticElement = ((IVisualElementStaticIEC)this._elemIec).IsStaticElement(globalContext);
			}
			if (bStaticElement)
			{
				// A static polygon stays static only while its dynamic point-array variable is an
				// empty string. A non-empty variable makes it dynamic. If the member is missing or
				// is not a string, the earlier result stands.
				if (this._elem.ElementName == "Polygon" && this._elem.TypeName == "VisuFbElemPolygon")
				{
					IVisualElemMember member = this._elem.GetVisualElemMember("m_pDynamicPolygonVariable..pPointArray");
					if (member != null && member.Value != null && member.Value is string)
					{
						bStaticElement = string.IsNullOrEmpty((string)member.Value);
					}
				}
			}
			this._elemIec.SetClientData(clientData, globalContext);
		}

		#endregion

		#region Assign Configured Values

		/// <summary>
		/// Assigns configured values defined in the element "user interface".
		/// </summary>
		/// <param name="createArguments">Create arguments.</param>
		/// <param name="tnt">Type node tree.</param>
		/// <param name="globalContext">Global visualisation data access.</param>
		/// <param name="elem">VisualElem IVisualElem object.</param>
		/// <param name="bForStaticElements">If true the value assignments are done for IEC element for static elements.</param>
		/// <param name="offlineRenderer">Reference to the OfflineRenderer instance.</param>
		public void AssignConfiguredValues(
			IVisualisationFactoryCreateArguments createArguments,
			ITypeNodeTree tnt,
			IGlobalContext globalContext,
			IVisualElem elem,
			bool bForStaticElements,
			OfflineRenderer offlineRenderer)
		{
			Debug.Assert(createArguments != null, "createArguments != null");
			Debug.Assert(tnt != null, "tnt != null");
			Debug.Assert(globalContext != null, "globalContext != null");

			// This is true only when the renderer, its editor and WebBasedEditorIf are all
			// non-null. A null renderer, as passed by GetCompleteSurroundingRect, gives false.
			bool bWebBasedEditor = offlineRenderer?.VisualEditor?.WebBasedEditorIf != null;
			Hashtable initValues = this.CollectInitAssignments(createArguments, tnt, bWebBasedEditor);
			// Initial values are applied before any animation instance is created.
			this._elemGenericAccess.SetValuesGeneric(initValues);

			// Elements without IVisualElem10 get only the initial values: no animation instances
			// and no offline painting values.
			IVisualElem10 elem10 = elem as IVisualElem10;
			if (elem10 == null)
			{
				return;
			}

			IVisualElementIECGenericAccess genericAccess = null;
			IVisualElemMemberList memberList = null;
			IVisuGlobalContextAccess visuGlobalContextAccess = globalContext as IVisuGlobalContextAccess;

			genericAccess = (IVisualElementIECGenericAccess)this._elemGenericAccess;
			Hashtable instancesCache = new Hashtable();
			memberList = elem10.GetMemberList(createArguments, null);

			for (int i = 0, c = memberList.Count; i < c; i++)
			{
				IVisualElemMember member = memberList.GetVisualElemMember(i);
				if (member.Value != null && member.Value is string)
				{
					string value = (string)member.Value;
					// Empty strings are no animations or triggers
					if (value.Length == 0 || (bForStaticElements && "<toggle/tap variable>".Equals(value)))
					{
						continue;
					}
				}

				// These two member ids never get an animation instance. The table is keyed by id,
				// so members sharing an id yield one entry.
				if (1285906596L != member.Id
					&& 3184209983L != member.Id)
				{
					instancesCache[member.Id] = visuGlobalContextAccess;
				}
			}
			genericAccess.CreateAnimationInstances(instancesCache, visuGlobalContextAccess);

			this.AssignOfflinePaintingValues(createArguments, tnt, offlineRenderer);
		}

		/// <summary>
		/// Collects the initialization assignments for the property of the VisuElement.
		/// </summary>
		/// <param name="createArguments">Provides access to all creation parameters.</param>
		/// <param name="tnt">The type node tree.</param>
		/// <param name="bWebBasedEditor">True, if a web based editor is open.</param>
		/// <returns>Hashtable with initialize assignment values.</returns>
		private Hashtable CollectInitAssignments(IVisualisationFactoryCreateArguments createArguments, ITypeNodeTree tnt, bool bWebBasedEditor)
		{
			IInitializeAssignmentsCollector collector = APEnvironment.CreateInitializeAssignmentsCollector();
			collector.Initialize(createArguments, tnt);
			IAssignment[] assignments = collector.InitializeAssignments;

			Hashtable idToValueMap = new Hashtable();
			foreach (IAssignment anAssign in assignments)
			{
				// For a web based editor, the rotation angle is always assigned 0, whichever of
				// the two paths holds it.
				bool rotationAssignment = anAssign.CompletePath == "m_iAngle" || anAssign.CompletePath == "m_StaticPosition.m_iAngle";
				if(bWebBasedEditor && rotationAssignment)
				{
					idToValueMap[anAssign.Id] = 0;
				}
				else
				{
					idToValueMap[anAssign.Id] = anAssign.Value;
				}
			}

			return idToValueMap;
		}

        /// <summary>
        /// Removes the property assignments from the set, which are not known by the dialog.
        /// </summary>
        /// <param name="htValues">Table with with assigned properties.</param>
        private void RemoveIrrelevantPropertyAssignments(Hashtable htValues)
        {
            htValues.Remove(1999528970L);
            htValues.Remove(2496894244L);
            htValues.Remove(2114174855L);
        }

		/// <summary>
		/// Assigns offline painting values to the elements.
		/// </summary>
		/// <param name="createArguments">Provides access to all creation parameters.</param>
		/// <param name="tnt">The type node tree.</param>
		/// <param name="offlineRenderer">Reference to the OfflineRenderer instance.</param>
		private void AssignOfflinePaintingValues(IVisualisationFactoryCreateArguments createArguments, ITypeNodeTree tnt, OfflineRenderer offlineRenderer)
		{
			// If Visual Element is Frame no placeholder will be set.
			if (this._elem.IsFrame)
			{
				return;
			}

			// Unfortunately the IFrameAssignmentsCollector does not collect the assignments correctly.
			// In the createArguments.Members the assignments with a double marker are compiled as a sub struct.
			// So we have to use the FrameAssignmentCollector manually instead of the common InitAssignmentCollector usage.
			if (offlineRenderer?.FramePlaceholderResolver == null)
			{
				return;
			}

			// Returns early for frames, without a resolver, or with no placeholders. A null
			// renderer always ends here.
			Dictionary<string, object> dictParameterMapping = offlineRenderer.FramePlaceholderResolver.GetPlaceholders();
			if (dictParameterMapping.Count == 0)
			{
				return;
			}

			IAssignment[] assignments = this.GetFrameAssignments(createArguments, tnt);
			Hashtable htUsedValues = new Hashtable();

			// First match wins: an exact placeholder name, then a font reference, then container
			// size placeholders. Any other value is copied only when AssignUpdateStatements is
			// set.
			foreach (IAssignment assign in assignments)
			{
				object objMappedParameterValue;
				string stringAssignValue = assign.Value as string;
				if (stringAssignValue != null && dictParameterMapping.TryGetValue(stringAssignValue, out objMappedParameterValue))
				{
					htUsedValues[assign.Id] = objMappedParameterValue;
				}
				else if (this.IsFontAssignment(assign, dictParameterMapping))
				{
					htUsedValues[assign.Id] = this.HandleFontAssignment(dictParameterMapping, assign.Value);
				}
				else
				{
					string stringValue = assign.Value as string;
					if (stringValue != null && Utilities.ContainsContainerSizePlaceholders(stringValue))
					{
						htUsedValues[assign.Id] = Utilities.ReplaceContainerSizePlaceholders(stringValue, createArguments, offlineRenderer, dictParameterMapping);
					}
					// update statements will only be copied when building diagram in offline simulation
					// but not during display rendering
					else if (offlineRenderer.AssignUpdateStatements)
					{
						htUsedValues[assign.Id] = assign.Value;
					}
				}
			}

			if (htUsedValues.Count > 0)
			{
				this.RemoveIrrelevantPropertyAssignments(htUsedValues);
			}

			// Checked again because the removal above can empty the table, and an empty table is
			// never passed to SetValuesGeneric.
			if (htUsedValues.Count > 0)
			{
				this._elemGenericAccess.SetValuesGeneric(htUsedValues);
			}
		}

		private IAssignment[] GetFrameAssignments(IVisualisationFactoryCreateArguments createArguments, ITypeNodeTree tnt)
		{
			IFrameAssignmentsCollector collector = APEnvironment.CreateFrameAssignmentsCollector();
			collector.Initialize(createArguments, tnt);
			return collector.FrameAssignments;
		}

		private bool IsFontAssignment(IAssignment assign, Dictionary<string, object> dictParameterMapping)
		{
			if (assign.Value is IFontSizeObject)
			{
				return true;
			}

			string stringValue = assign.Value as string;
			if (stringValue != null)
			{
				// Only the part before the first dot is looked up. For example, "fontParam.Size"
				// is looked up as "fontParam", and a string without a dot is looked up whole.
				string firstPart = stringValue.Split('.')[0];
				if (dictParameterMapping.ContainsKey(firstPart) && dictParameterMapping[firstPart] is FontParameterStructure)
				{
					return true;
				}
			}

			return false;
		}

		private object HandleFontAssignment(Dictionary<string, object> dictParameterMapping, object assignValue)
		{
			string stringName = "";

			IFontSizeObject fontSize = assignValue as IFontSizeObject;
			if (fontSize != null)
			{
				stringName = fontSize.Expression;
			}
			else
			{
				string stringValue = assignValue as string;
				if (stringValue != null)
				{
					stringName = stringValue;
				}
			}

			string columnName = stringName.Split('.').First();
			object value;

			// An empty name, a missing key or a mapped value that is not a FontParameterStructure
			// yields null. The original assignment value, not the name, is passed on.
			if (stringName != "" && dictParameterMapping.TryGetValue(columnName, out value))
			{
				FontParameterStructure fontParam = value as FontParameterStructure;
				return fontParam?.GetAssignmentValue(assignValue);
			}
			return null;
		}

		#endregion

		#region Draw Visual Element

		/// <summary>
		/// Draws the IEC element to the command buffer.
		/// </summary>
		/// <param name="lPaintFlags">Paint flags</param>
		/// <param name="globalContext">Global visualisation data access.</param>
		public void DrawElement(long lPaintFlags, IGlobalContext globalContext)
		{
			bool bDisableAntialiasing = false;
			bool bOldAntialiasingState = false;

			Debug.Assert(globalContext != null, "globalContext != null");
			// Update runs before the antialiasing switch and before Paint.
			this._elemIec.Update(globalContext);

			// Check if AntialiasedDrawing has been exclicitly specified in the diagram settings.
			IVisualElemMember member = this._elem.GetVisualElemMember("AntialiasedDrawing:");
			// Antialiasing is turned off only when the member is explicitly false and switching
			// per element is possible. A missing or null member keeps the context's setting.
			if (member != null && member.Value != null)
			{
				if (!Convert.ToBoolean(member.Value))
				{
					bDisableAntialiasing = this._bAntialiasingPerSingleVisuElementPossible;
				}
			}

			IVisuGlobalContextProxy8 contextExt = globalContext as IVisuGlobalContextProxy8;
			if (contextExt != null && bDisableAntialiasing)
			{
				// The previous state is returned and restored after Paint, so the switch affects
				// only this element.
				bOldAntialiasingState = contextExt.VisuFctSetAntialiasingInactive(this._clientData, bDisableAntialiasing, globalContext);
			}

			this._elemIec.Paint(lPaintFlags, globalContext);

			if (contextExt != null && bDisableAntialiasing)
			{
				contextExt.VisuFctSetAntialiasingInactive(this._clientData, bOldAntialiasingState, globalContext);
			}
		}

		#endregion

		#region Get Complete Surrounding Rect

		/// <summary>
		/// Gets the complete surrounding rect for the element.
		/// </summary>
		/// <param name="createArguments">Create arguments.</param>
		/// <param name="globalContext">Global visualisation data access.</param>
		/// <param name="elem">VisualElem IVisualElem object.</param>
		/// <param name="parentVisu">Parent visualisation.</param>
		/// <param name="clientData">Client paint data.</param>
		/// <returns>A rectangle.</returns>
		public IVisuStructSimpleRectangle GetCompleteSurroundingRect(IVisualisationFactoryCreateArguments createArguments, IGlobalContext globalContext, IVisualElem elem, IVisualisationIEC parentVisu, IVisuStructClientData clientData)
		{
			// Only IVisualElementIEC3 elements can report the rectangle; others give null. Values
			// are assigned without a renderer, so no placeholders are resolved, and Initialize
			// replaces the stored client data.
			if (this._elemIec is IVisualElementIEC3)
			{
				this.AssignConfiguredValues(createArguments, elem.DescriptionTree, globalContext, elem, false, null);

				bool bStaticElement = false;
				this.Initialize(parentVisu, clientData, globalContext, ref bStaticElement);
				return (this._elemIec as IVisualElementIEC3).GetCompleteSurroundingRect(globalContext);
			}

			return null;
		}

		#endregion
	}
}
