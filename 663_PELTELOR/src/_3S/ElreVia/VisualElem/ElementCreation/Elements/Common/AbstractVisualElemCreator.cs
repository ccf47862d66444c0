/*
 * Builds GenericVisualElem instances for a concrete element type. CreateVisualElement either
 * initialises a new element from the type name, owning object and project, or copies a preset
 * element through a binary archive round trip. It then lets the subclass write its members,
 * attaches the input actions collected per event name, and configures complex inputs matched by
 * implementation name. The static helpers read and write members by path and are shared with the
 * Static helper creators. Fill does the reverse and hands an existing element to the underlying
 * creators so they read their settings back. The editor context, the element to copy, the input
 * actions and the complex inputs must all be set before CreateVisualElement is called.
 */
#region Using directives

using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.UndoManager;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem.ElementCreation;
using PELTELOR.ElreVia.VisualElem.ElementCreation.ComplexInputs;
using PELTELOR.ElreVia.VisualElem.ElementCreation.Inputs;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualPaintCommands;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;

#endregion

namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common
{
	abstract class AbstractVisualElemCreator :
		IVisualElemCreator3, ICreatorFillingFromElement
	{
		/// <summary>
		/// Used as a set of the event names accepted by AddInputAction and GetInputActions; only
		/// the keys matter. Lookups use the default case-sensitive comparer, so "onmousedown" is
		/// rejected.
		/// </summary>
		private static Dictionary<string, object> s_SupportedInputActions;

		/// <summary>
		/// The editor context to use. If null we are not creating an element inside an editor.
		/// </summary>
		IVisualElemEditiorContext _editorContext;

		/// <summary>
		/// If not null this GenericVisualElem will be duplicated and it will be used as base for the creation.
		/// Only a few elements creator will use this feature. In this case the visualization of the input, output and body
		/// of the visual element will be taken as is from here. The visibility and property view transform method will not be used.
		/// </summary>
		GenericVisualElem _genericVisualElemToDuplicate;

		/// <summary>
		/// Maps an event name to its action creators in the order they were added.
		/// CreateVisualElement turns each list into an IInputAction array in that same order.
		/// </summary>
		Dictionary<string, List<IInputActionCreator>> _inputActions = new Dictionary<string, List<IInputActionCreator>>();
		/// <summary>
		/// Keyed by ImplementationName. The first creator added under a name wins; later ones with
		/// the same name are ignored.
		/// </summary>
		Dictionary<string, IComplexInputCreator> _complexInputs = new Dictionary<string, IComplexInputCreator>();

		/// <summary>
		/// The type name of the created visual element.
		/// </summary>
		protected abstract string TypeName
		{
			get;
		}

		/// <summary>
		/// Write-only. When it is set, CreateVisualElement copies this element instead of calling
		/// Init on a fresh one.
		/// </summary>
		internal GenericVisualElem GenericVisualElemToDuplicate
		{
			set { _genericVisualElemToDuplicate = value; }
		}

		/// <summary>
		/// Fixed init data for a fresh element. It carries no signature, no sub-element type and no
		/// hotkey objects, has Id 0, and InitByDefault is true, so the element takes its default
		/// setup for the given type name.
		/// </summary>
		private sealed class VisualElemInitData : IVisualElemInitData5
		{
			private string _stInstanceName;
			private string _stTypeName;
			private Guid _gdOwningObject;
			int _iProjectHandle;

			internal VisualElemInitData(string stTypeName, string stInstanceName, Guid gdOwningObject, int iProjectHandle)
			{
				_stTypeName = stTypeName;
				_stInstanceName = stInstanceName;
				_gdOwningObject = gdOwningObject;
				_iProjectHandle = iProjectHandle;
			}

			#region IVisualElemInitData Members

			public string TypeName
			{
				get { return _stTypeName; }
			}

			public ISignature Signature
			{
				get { return null; }
			}

			public string Identifier
			{
				get { return _stInstanceName; }
			}

			public Guid OwningObjectGuid
			{
				get { return _gdOwningObject; }
			}

			public bool InitByDefault
			{
				get { return true; }
			}

			public ISubElementType SubElementType
			{
				get
				{
					return null;
				}
			}

			public int Id
			{
				get { return 0; }
			}

			#endregion

			public object AvailableHotkeysProvider
			{
				get { return null; }
			}

			public object HotkeysConfiguration
			{
				get { return null; }
			}

			public int ProjectHandle
			{
			    get { return _iProjectHandle; }
			}
		}

		/// <summary>
		/// Creates a visual element.
		/// </summary>
		/// 
		/// <param name="stInstanceName"></param>
		/// The name of the element.
		/// <returns>
		/// The created visual elements.
		/// </returns>
		public IVisualElem CreateVisualElement(string stInstanceName)
		{
		    // Both branches leave genericVisualElem non-null. The steps after the if/else rely on
		    // that.
		    GenericVisualElem genericVisualElem = null;

			if (null == _genericVisualElemToDuplicate)
			{
			    genericVisualElem = new GenericVisualElem();
			    Guid owningObjectGuid;
			    int iProjectHandle;
			    // With an editor context, the element belongs to the edited object and its
			    // project. Without one, it gets an empty owning Guid.
			    if (null != _editorContext)
			    {
			        owningObjectGuid = _editorContext.ObjectGuid;
			        iProjectHandle = _editorContext.ProjectHandle;
			    }
			    else
			    {
			        owningObjectGuid = Guid.Empty;
			        // Falls back to the primary project's handle, or -1 when no primary project is
			        // open.
			        iProjectHandle = (APEnvironment.Engine.Projects.PrimaryProject != null ? APEnvironment.Engine.Projects.PrimaryProject.Handle : -1);
			    }
			    genericVisualElem.Init(new VisualElemInitData(TypeName, stInstanceName, owningObjectGuid, iProjectHandle));
			}
			else
			{
				// We cannot just duplicate because this method could be called concurrently.
				// And the !Duplicate!Connected!Use Case! is not thread safe.

				MemoryStream stream = new MemoryStream();
				// Writing to a MemoryStream and reading back yields an element that shares no
				// objects with the preset, since the reader builds every object anew.
				IArchiveWriter iArchiveWriter = APEnvironment.CreateBinaryArchiveWriter();
				iArchiveWriter.Initialize(stream, Encoding.Unicode);

				// The wrapper lets the duplicated element be saved and loaded as one archived
				// object.
				VisualElementWrapper visualElementWrapper = new VisualElementWrapper((GenericVisualElem) _genericVisualElemToDuplicate.Duplicate());
				iArchiveWriter.Save(visualElementWrapper);

				// Rewinds the stream. Without this the reader would start at the end of the
				// written data and find nothing to load.
				stream.Seek(0, SeekOrigin.Begin);
				IArchiveReader iArchiveReader = APEnvironment.CreateBinaryArchiveReader();
				iArchiveReader.Initialize(stream);

				visualElementWrapper = (VisualElementWrapper)iArchiveReader.Load();
				genericVisualElem = visualElementWrapper.VisualElement;
				// The loaded copy still has the preset's name, so the requested instance name
				// replaces it.
				genericVisualElem.InstanceName = stInstanceName;
				stream.Close();

				if (null != _editorContext)
				{
					genericVisualElem.OwningObjectGuid = _editorContext.ObjectGuid;
				}
				else
				{
					genericVisualElem.OwningObjectGuid = Guid.Empty;
				}

			}
			
			// Runs after either branch, so fresh and copied elements both get the editor context
			// when there is one.
			if ( null != _editorContext )
            {
				genericVisualElem.SetEditorContext(_editorContext);
            }

			// The subclass writes its members after init or copy, so its values override the
			// defaults and anything taken from the preset.
			SetVisualElementMembers(genericVisualElem);


            // Each call runs every action creator again, so the same collected lists feed every
            // element this creator builds.
            if (0 < _inputActions.Count)
            {
                System.Collections.Hashtable ht = genericVisualElem.ConfiguredInputs;

                foreach (KeyValuePair<string, List<IInputActionCreator>> kvp in _inputActions)
                {
                    string stActionName = kvp.Key; //The name of the event, i. e. OnMouseDown.
                    List<IInputActionCreator> lInputActions = kvp.Value;

                    IInputAction[] lIAs = new IInputAction[lInputActions.Count];

                    for (int i = 0; i < lInputActions.Count; i++)
                    {
                        lIAs[i] = lInputActions[i].CreateInputAction();
                    }

                    // Hashtable.Add throws when ConfiguredInputs already holds this event name. An
                    // event reached through GetInputActions but never given actions still gets an
                    // empty array here.
                    ht.Add(stActionName, lIAs);
                }
            }

			// Complex inputs are only configured when the element already has some. Creators whose
			// names match none of them, or that are not AbstractComplexInputCreator, are skipped
			// without error.
			Hashtable complexInputs = genericVisualElem.AllComplexInputs;

			if (null != complexInputs)
			{
				if (0 < complexInputs.Count)
				{
					foreach (IComplexInputCreator complexInputCreator in _complexInputs.Values)
					{
						if (complexInputCreator is AbstractComplexInputCreator)
						{
							AbstractComplexInputCreator aci = (AbstractComplexInputCreator)complexInputCreator;
							if (complexInputs.ContainsKey(complexInputCreator.ImplementationName))
							{
								object co = complexInputs[complexInputCreator.ImplementationName];

								if (co is ComplexInput)
								{
									ComplexInput ci = (ComplexInput)co;
									aci.configureComplexInput(ci);
								}
							}
						}
					}
				}
			}
            return genericVisualElem;
		}


		/// <summary>
		/// Will be implemented by the visualelement creators for specific visual elements.
		/// </summary>
		/// <param name="genericVisualElem">the created visual element to initialize</param>
		protected abstract void SetVisualElementMembers(GenericVisualElem genericVisualElem);
	

		/// <summary>
		/// Assigns the value to the visual element member at the given path. A null value is not assigned.
		/// </summary>
		internal static void SetVisualElementMember(GenericVisualElem genericVisualElem, string stPath, object value)
		{
		    if (null != value)
		    {
		        // The value goes both to the member lookup and to the returned member's Value.
		        genericVisualElem.GetVisualElemMember(stPath, true, value).Value = value;
		    }
		}

	    internal static int GetNumericVisualElementMemberValueAsInt(GenericVisualElem genericVisualElem, string stPath)
		{
	        Debug.Assert(genericVisualElem != null, "genericVisualElem != null");
	        IVisualElemMember visualElemMember = genericVisualElem.GetVisualElemMember(stPath, false, null);

	        if (null == visualElemMember)
	        {
	            // A path that finds no member reads as 0, which callers such as Fill cannot tell
	            // apart from a stored zero.
	            return 0;
	        }

	        TypeSafeInteger ti = new TypeSafeInteger(visualElemMember.Value);

			return ti.AsInt;
	    }

		internal static void SetColor(GenericVisualElem genericVisualElem, string stPath, Color color)
		{
		    // Colours are stored as a one-item list holding the ARGB value as uint. For example,
		    // opaque red has ToArgb -65536 and is stored as 4294901760 (0xFFFF0000).
		    ArrayList array = new ArrayList();
		    array.Add((uint) (color.ToArgb()));
		    SetVisualElementMember(genericVisualElem, stPath, array);
		}

		internal static void SetFont(GenericVisualElem genericVisualElem, string stPath, Font font, Color color)
		{
		    if (null != font)
		    {
		        // The font size is cut to an int, so 8.25 pt becomes 8. A null font writes
		        // nothing.
		        FontDescription fontDescription = new FontDescription( font.Name, (int) font.Size, font.Style,
		                                                               color, FontStyleFlags.None, 0 );
		        ArrayList array = new ArrayList();
		        array.Add(fontDescription);
		        SetVisualElementMember(genericVisualElem, stPath, array);
		    }
		}

		internal static void SetFont(GenericVisualElem genericVisualElem, string stPath, INamedStyleFont styleFont)
		{
		    ArrayList array = new ArrayList();
		    array.Add(styleFont);
		    SetVisualElementMember(genericVisualElem, stPath, array);
		}

		protected string GetVisualElemStringMember(GenericVisualElem genericVisualElem, string stPath, out bool bConfigured)
		{
			return GetVisualElemStringMember2(genericVisualElem, stPath, out bConfigured);
		}
	
		/// <summary>
		/// bConfigured is true only when the member exists and holds a string. A missing member or
		/// a non-string value gives null and false.
		/// </summary>
		internal static string GetVisualElemStringMember2(GenericVisualElem genericVisualElem, string stPath, out bool bConfigured)
		{
			string stValue = null;
			bConfigured = false;

			IVisualElemMember visualElemMemberBGBitmapID = genericVisualElem.GetVisualElemMember(stPath);
			if (null != visualElemMemberBGBitmapID)
			{
				if (null != visualElemMemberBGBitmapID.Value &&
				    visualElemMemberBGBitmapID.Value is string)
				{
					bConfigured = true;
					stValue = (string)visualElemMemberBGBitmapID.Value;
				}
			}
			return stValue;
		}

		/// <summary>
		/// Even with bIsSet true, a null stValue writes nothing, because SetVisualElementMember
		/// skips null values.
		/// </summary>
		internal static void CheckAndSet(GenericVisualElem genericVisualElem, bool bIsSet, string stPath, string stValue)
		{
			if (bIsSet)
			{
				SetVisualElementMember(genericVisualElem, stPath, stValue);
			}
		}


		public List<IInputActionCreator> GetInputActions(string stEventName)
		{
			// Throws ArgumentException for any name outside the supported set.
			if (false == s_SupportedInputActions.ContainsKey(stEventName))
				throw new System.ArgumentException(Strings.InvalidInputEventName_Error);

			List<IInputActionCreator> inputActionCreators = null;
			// Returns the live stored list, creating an empty one on first use. Adding to the
			// returned list changes what CreateVisualElement attaches.
			if (false == _inputActions.TryGetValue(stEventName, out inputActionCreators))
			{
				inputActionCreators = new List<IInputActionCreator>();

				_inputActions.Add(stEventName, inputActionCreators);
			}

			return inputActionCreators;
		}


		public void AddComplexInput(IComplexInputCreator complexInputCreator)
		{
			if (false == _complexInputs.ContainsKey(complexInputCreator.ImplementationName))
			{
				_complexInputs.Add(complexInputCreator.ImplementationName, complexInputCreator);
			}

		}

		/// <summary>
		/// Removing a name that is not present does nothing.
		/// </summary>
		public void RemoveComplexInput(string stImplementationName)
		{
			if (_complexInputs.ContainsKey(stImplementationName))
			{
				_complexInputs.Remove(stImplementationName);
			}

		}



static AbstractVisualElemCreator()
		{
			s_SupportedInputActions = new Dictionary<string, object>();
			s_SupportedInputActions.Add("OnDialogClosed", null);
			s_SupportedInputActions.Add("OnMouseClick", null);
			s_SupportedInputActions.Add("OnMouseDown", null);
			s_SupportedInputActions.Add("OnMouseEnter", null);
			s_SupportedInputActions.Add("OnMouseLeave", null);
			s_SupportedInputActions.Add("OnMouseMove", null);
			s_SupportedInputActions.Add("OnMouseUp", null);
			s_SupportedInputActions.Add("OnValueChanged", null);
		}



		/// <summary>
		/// Appends to the event's list, so repeated calls with the same action add it again.
		/// Unsupported names throw ArgumentException.
		/// </summary>
		public void AddInputAction(IInputActionCreator inputAction, string stEventName)
		{
			if (s_SupportedInputActions.ContainsKey(stEventName))
			{
				if (_inputActions.ContainsKey(stEventName))
				{
					_inputActions[stEventName].Add(inputAction);
				}
				else
				{
					List<IInputActionCreator> x = new List<IInputActionCreator>();
					x.Add(inputAction);
					_inputActions.Add(stEventName, x);
				}

			}
			else
				throw new System.ArgumentException(Strings.InvalidInputEventName_Error);
		}


		#region IVisualElemCreator3 Members

		public IVisualElemEditiorContext EditorContext
		{
			// Must be assigned before CreateVisualElement to affect owning Guid, project handle
			// and editor context.
			set { _editorContext = value; }
		}

		#endregion

		#region ICreatorFillingFromElement Members

		/// <summary>
		/// Only underlying creators that implement ICreatorFillingFromElement take part; all others
		/// are skipped.
		/// </summary>
		public virtual void Fill(GenericVisualElem elem)
		{
			foreach (object element in GetUnderlyingCreators())
			{
				ICreatorFillingFromElement iCFFE = element as ICreatorFillingFromElement;

				if (null != iCFFE)
				{
					iCFFE.Fill(elem);
				}
			}
		}

		protected abstract IEnumerable<Object> GetUnderlyingCreators();

		#endregion

		/// <summary>
		/// Used only inside CreateVisualElement as the single archived object holding the element
		/// copy.
		/// </summary>
		[StorageVersion("3.4.2.0")]
		[TypeGuid("{D315CF3E-E9D2-4010-B0CA-A22424D5F6F9}")]
		internal class VisualElementWrapper : GenericObject2
		{
			[StorageVersion("3.4.2.0")]
			[DefaultSerialization("Elem")]
			[DefaultDuplication(DuplicationMethod.Connected)] // We clone anyway and will never change the copy.
			GenericVisualElem _elem;
			public VisualElementWrapper()
			{
			}

			internal VisualElementWrapper(GenericVisualElem elem)
			{
				_elem = elem;
			}

			internal GenericVisualElem VisualElement
			{
				get
				{
					return _elem;
				}
			}
		}
	}
}
