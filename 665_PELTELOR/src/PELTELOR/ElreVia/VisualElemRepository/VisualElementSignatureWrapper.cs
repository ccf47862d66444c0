/*
 * Wraps a language-model signature that describes a visual element and turns its attributes into
 * typed properties such as name, element type, category, sort order, visibility and validity.
 * Several derived values are computed on first read and kept in fields: the sub element types, the
 * allowed complex inputs, the input events and the icon sets. ReadIcons and IconsFallback both
 * read SubTypes to decide how many icons to build, so reading an icon property can also trigger
 * sub type derivation. Validity needs the "VisualElement" attribute and a recursive walk over
 * member types marked "VisuBlobInit". SubElementTypeInfo holds the parsed sub element names, their
 * localized texts and their text ids for one library.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Drawing;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>
	/// Every property and helper except the parameterless constructor reads _signElement. An
	/// instance built with the parameterless constructor keeps a null field, so any member access
	/// on it dereferences null.
	/// </summary>
	class VisualElementSignatureWrapper
	{
		#region Helpers

		/// <summary>
		/// The wrapped signature, set once by the checking constructor and read by all members
		/// afterwards.
		/// </summary>
		protected ISignature _signElement;
		#endregion

		#region ctors

        /// <summary>
        /// Leaves _signElement null; no member here assigns it later.
        /// </summary>
        public VisualElementSignatureWrapper()
        { }

		/// <summary>
		/// Rejects a null signature up front, so every later read of _signElement can rely on it
		/// being set.
		/// </summary>
		public VisualElementSignatureWrapper(ISignature signElement)
		{
            if (signElement == null)
            {
                throw new ArgumentNullException("signElement");
            }
			_signElement = signElement;
        }

		#endregion

		#region External Properties

        /// <summary>
        /// A "Name" attribute takes precedence over the signature's own name, so a signature named
        /// X with Name="Y" reports "Y".
        /// </summary>
        public string ElementName
		{
			get
			{
                if (_signElement.HasAttribute("Name"))
                {
                    return _signElement.GetAttributeValue("Name");
                }
                else
                {
                    return _signElement.Name;
                }
			}
		}

		/// <summary>
		/// Both a missing attribute and an unrecognized value give ntRectangle. Matching ignores
		/// case, so "frametype" gives ntFrame, while "Frame" falls through to the rectangle
		/// default.
		/// </summary>
		public VisualElementType Type
		{
			get
			{
                if (!_signElement.HasAttribute("ElementType"))
                {
                    return VisualElementType.ntRectangle;    //NtRect as default
                }

				string typeString = _signElement.GetAttributeValue("ElementType");

                if (string.Compare(typeString, "RectangleType", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return VisualElementType.ntRectangle;
                }
                else if (string.Compare(typeString, "FrameType", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return VisualElementType.ntFrame;
                }
                else if (string.Compare(typeString, "PolygonType", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return VisualElementType.ntPolygon;
                }
                else if (string.Compare(typeString, "PieType", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return VisualElementType.ntPie;
                }

				//Default
				return VisualElementType.ntRectangle;
			}
		}

        /// <summary>
        /// Returns OrgName rather than Name, which is the same value Dump prints on its "
        /// Signature:" line.
        /// </summary>
        public string TypeName
        {
            get
            {
                return _signElement.OrgName;
            }
        }

		/// <summary>
		/// The &amp;&amp; short-circuits, so the member walk in NoSignatureCheckProblems runs only
		/// for signatures that carry the "VisualElement" attribute.
		/// </summary>
		public virtual bool Valid
		{
			get
			{
				bool valid = _signElement.HasAttribute("VisualElement");
				valid = valid && NoSignatureCheckProblems();
				return valid;
			}
		}

		/// <summary>
		/// Builds a multi-line text block: a header with ElementName, an invalid marker when Valid
		/// is false, then this signature and each base signature in turn, indented one space deeper
		/// per level.
		/// </summary>
		internal string Dump()
		{
			StringBuilder builder = new StringBuilder();
			builder.AppendLine(string.Format("--- Info for Element '{0}' ---", ElementName));

			if (!Valid)
			{
                builder.AppendLine(" !! Invalid");
			}

			builder.AppendLine(string.Format(" Signature: {0} ({1})", _signElement.OrgName, _signElement.LibraryPath));

			// The base-signature lookup needs the ISignature2 interface; a plain ISignature gets a
			// single explanatory line instead of the chain.
			ISignature2 baseSign = _signElement as ISignature2;

			if (baseSign != null)
			{
				// The first base signature is indented by two spaces, the next by three, and so
				// on. The loop stops as soon as GetBaseSignature returns null or something that is
				// not an ISignature2.
				int depth = 2;

				while ((baseSign = APEnvironment.LanguageModelMgr.GetBaseSignature(baseSign) as ISignature2) != null)
				{
					for (int i = 0; i < depth; i++)
					{
						builder.Append(' ');
					}

					builder.AppendLine(string.Format(": Signature: {0} ({1})", baseSign.OrgName, baseSign.LibraryPath));
					depth++;
				}
			}
			else
			{
				builder.AppendLine(" !! Cannot find out about base signatures due to missing AP interface implementations");
			}

			return builder.ToString();
		}

        /// <summary>
        /// A signature that is not an ISignature2 counts as passing. Among all variables, only
        /// user-defined types with a "VisuBlobInit" attribute are checked: the value must be a
        /// non-empty integer, so "12" passes and "" or "abc" fails. The member's type must then
        /// pass the recursive check. Variables of any other type class are skipped even when they
        /// carry the attribute.
        /// </summary>
        private bool NoSignatureCheckProblems()
        {
            ISignature2 sig2 = _signElement as ISignature2;
            if (sig2 == null)
            {
                return true;
            }

            foreach (IVariable var in APEnvironment.LanguageModelMgr.GetAllVariables(sig2))
            {
                IType type = var.Type;
                if (type.Class == TypeClass.Userdef && var.HasAttribute("VisuBlobInit"))
                {
                    string attributedInitValue = var.GetAttributeValue("VisuBlobInit");

                    if (string.IsNullOrEmpty(attributedInitValue))
                    {
                        return false;
                    }

                    int result;
                    if (!int.TryParse(attributedInitValue, out result))
                    {
                        return false;
                    }

                    // The cast relies on a Userdef type class meaning the type implements
                    // IUserdefType2.
                    if (!CheckForVisuBlobInitProblemsUserdef((IUserdefType2)type))
                    {
                        return false;
                    }

                }
            }

            return true;
        }

        /// <summary>
        /// Resolves the user-defined type by its name expression. A type that cannot be resolved
        /// counts as no problem. A type marked "DynamicArray" or named IVISUALISATION fails.
        /// Otherwise every member variable is checked through CheckForVisuBlobInitProblems, which
        /// recurses back here for nested user-defined types.
        /// </summary>
        private bool CheckForVisuBlobInitProblemsUserdef(IUserdefType2 iUserdefType)
        {
            // The "as ISignature2" turns a signature that lacks ISignature2 into null, which
            // returns true below. That is also what makes the ISignature2 cast in the loop valid.
            ISignature typeSignature = Utilities.FindSignatureGlobally(iUserdefType.NameExpression.ToString()) as ISignature2;
            
            if (typeSignature == null)
            {
                return true;
            }
            
            if (typeSignature.HasAttribute("DynamicArray"))
            {
                return false;
            }
            else if (typeSignature.Name == "IVISUALISATION")
            {
                return false;
            }

            foreach (IVariable var in APEnvironment.LanguageModelMgr.GetAllVariables((ISignature2)typeSignature))
            {
                if (!CheckForVisuBlobInitProblems(var.Type, var))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Array, pointer and reference types fail outright, and user-defined types recurse. Every
        /// other type class goes on to the attribute check, where any of the listed attributes on
        /// the variable fails the check as well.
        /// </summary>
        private bool CheckForVisuBlobInitProblems(IType type, IVariable var)
        {
            if (type.Class == TypeClass.Array)
            {
                return false;
            }
            else if (type.Class == TypeClass.Pointer || type.Class == TypeClass.Reference)
            {   
                return false;
            }
            else if (type.Class == TypeClass.Userdef)
            {
                if (!CheckForVisuBlobInitProblemsUserdef((IUserdefType2)type))
                {
                    return false;
                }
            }
            else
            {
                // Nothing to do
            }

            // The attribute check runs only after the type check has passed, so a variable fails
            // if either its type or its attributes are rejected.
            if (var.HasAttribute("AllocateText") ||
                var.HasAttribute("TypeAssignSource") || 
                var.HasAttribute("TypeAssignDest") ||
                var.HasAttribute("SizeAssignSource") ||
                var.HasAttribute("TypeAssignDest") ||
                var.HasAttribute("AddressAssign"))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gives null, not an empty string, when the attribute is absent. An empty attribute value
        /// is passed through as it stands.
        /// </summary>
        public string Category
        {
            get
            {
                if (_signElement.HasAttribute("Category"))
                {
                    return _signElement.GetAttributeValue("Category");
                }

                return null;
            }
        }

		/// <summary>
		/// Same pattern as Category: the raw attribute text, or null when the attribute is absent.
		/// </summary>
		public string Description
		{
            get
            {
                if (_signElement.HasAttribute("Description"))
                {
                    return _signElement.GetAttributeValue("Description");
                }

                return null;
            }
		}

		/// <summary>
		/// Reads the numeric value of the "SortFlag" attribute;
		/// reports an error for an empty or non-numeric value
		/// </summary>
		internal int SortFlag
		{
			get
			{
				// Stays 0 when the attribute is missing, empty or non-numeric, so callers cannot
				// tell those cases apart from an explicit "0" by the value alone.
				int sortingOrder = 0;
                if (_signElement.HasAttribute("SortFlag"))
                {
                    string sortFlag = _signElement.GetAttributeValue("SortFlag");
                    // A non-null resourceKey signals an error to report. Either branch may set it,
                    // and an error is reported on every read of the property, not only the first.
                    string resourceKey = null;
                    if (string.IsNullOrEmpty(sortFlag))
                    {
                        resourceKey = "EmptySortFlag_Message";
                    }
                    else
                    {
                        try
                        {
                            sortingOrder = Int32.Parse(sortFlag);
                        }
                        catch (FormatException)
                        {
                            resourceKey = "NonnumericSortFlag_Message";
                        }
                    }

                    if (resourceKey != null)
                    {
                        // The resource text gets ElementName as its {0} argument, so the message
                        // names the element whose flag is wrong.
                        string message = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), resourceKey), ElementName);
                        APEnvironment.MessageService.Error(message, "VisualElemRepository_Sortflag_Error");
                    }
                }

				return sortingOrder;
			}
		}
        /// <summary>
        /// Returns the raw attribute text without interpreting it, or null when the attribute is
        /// absent.
        /// </summary>
        internal string VisualElementUpdateAttributeValue
        {
			get
			{
                if (_signElement.HasAttribute("VisualElementUpdatesNecessaryChanges"))
                {
                    return _signElement.GetAttributeValue("VisualElementUpdatesNecessaryChanges");
                }
                else
                {
                    return null;
                }
			}
        }

        /// <summary>
        /// Returns the attribute text as it stands; despite the name, it is not parsed into a Guid
        /// here.
        /// </summary>
        internal string VisualElemDelegateGuid
        {
            get
            {
                if (_signElement.HasAttribute("VisualElemDelegate"))
                {
                    return _signElement.GetAttributeValue("VisualElemDelegate");
                }
                return null;
            }
        }

		internal bool ElementVisible
		{
			get
			{
                // An element is visible when the attribute is absent or equals "true" ignoring
                // case. "TRUE" is visible, while "false", "" or "yes" are hidden.
                return !_signElement.HasAttribute("Visible") || _signElement.GetAttributeValue("Visible").Equals("true", StringComparison.OrdinalIgnoreCase);
            }
		}

		////////////////////////////////////////
		// Subtypes of Visual Elements
		////////////////////////////////////////

		public string SubTypeMember
		{
			// Returns the name stored in "SubElementMember" only when the signature really
			// declares a variable of that name; otherwise it returns null.
			get
			{
                if (!_signElement.HasAttribute("SubElementMember"))
				{
					return null;
				}

                string subTypeMember = _signElement.GetAttributeValue("SubElementMember");
                IVariable varDecl = _signElement[subTypeMember];
				if (varDecl == null)
				{
					return null;
				}

                return subTypeMember;
			}
		}

		/// <summary>
		/// A separate flag is needed because null is a valid cached result; without it, an element
		/// with no sub types would redo the lookup on every read.
		/// </summary>
		bool _subTypesDerived = false;
		SubElementTypeInfo _subTypes;

		/// <summary>
		/// Derived once and then cached, including every null outcome. The member named by
		/// "SubElementMember" is looked up, its type is resolved globally, and each visible
		/// variable of that type becomes one sub element entry.
		/// </summary>
		public SubElementTypeInfo SubTypes
		{
			get
			{
				if (_subTypesDerived)
				{
					return _subTypes;
				}

				if (!_signElement.HasAttribute("SubElementMember"))
				{
					// no subtypes defined
					_subTypes = null;
					_subTypesDerived = true;
					return _subTypes;
				}
                string subTypeMember = _signElement.GetAttributeValue("SubElementMember");
                IVariable varDecl = _signElement[subTypeMember];
                if (varDecl == null)
				{
					_subTypes = null;
					_subTypesDerived = true;
					return _subTypes;
				}

				// The member's type is looked up by its textual form. If it does not resolve to a
				// signature, there are no sub types.
				ISignature signUdt = Utilities.FindSignatureGlobally(varDecl.Type.ToString());
				if (signUdt == null)
				{
					_subTypes = null;
					_subTypesDerived = true;
					return _subTypes;
				}

				// parse sub elements

				var lstName2Localization = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, LocalizedEntity<string>>>();
				var lstAttributes = new System.Collections.Generic.List<string>();
				
				TextLocalizationHelper localizer = new TextLocalizationHelper(signUdt.LibraryPath);

				// The comparison here is case-sensitive. A member is skipped only when it has a
				// "Visible" attribute whose value is not exactly "True"; members without the
				// attribute are kept.
				foreach (IVariable var in signUdt.All)
				{
					if (var.HasAttribute("Visible") && var.GetAttributeValue("Visible") != "True")
					{
						continue;
					}

                    // A member without "DisplayTextId" still gets an entry, with a null text id
                    // and a null localized entity.
                    LocalizedEntity<string> localizedEntity = null;
                    string textId = null;
                    if (var.HasAttribute("DisplayTextId"))
                    {
                        textId = var.GetAttributeValue("DisplayTextId");
                        string errorText;
                        // The error text from the localizer is stored with the texts, so later
                        // consumers can see why a lookup failed.
                        localizedEntity = new LocalizedEntity<string>(localizer.GetAllLanguageTexts(textId, out errorText), errorText);
                    }

                    // Both lists grow in lockstep, one item per kept member, so index i in each
                    // refers to the same sub element. SubElementTypeInfo asserts that the two
                    // counts are equal.
                    lstAttributes.Add(textId);
                    lstName2Localization.Add(new System.Collections.Generic.KeyValuePair<string, LocalizedEntity<string>>(var.Name, localizedEntity));
				}

				// The library path of the sub element type, not of this element, is kept so the
				// texts can be resolved against it.
				_subTypes = new SubElementTypeInfo(signUdt.LibraryPath, lstName2Localization, lstAttributes);

				_subTypesDerived = true;
				return _subTypes;
			}
		}

		/// <summary>
		/// Null means not yet computed. Only the branch that finds "ComplexInputs" assigns it, so
		/// that result is cached even when empty.
		/// </summary>
		VisualElementInputInformation[] _allowedInputs;

		/// <summary>
		/// The complex inputs named on the element's input variable are matched against all
		/// available input signatures. When there is no input variable or no "ComplexInputs"
		/// attribute, a new empty array is returned and nothing is cached, so the lookup repeats on
		/// the next read.
		/// </summary>
		public VisualElementInputInformation[] AllowedInputs
		{
			get
			{
                if (_allowedInputs != null)
                {
                    return _allowedInputs;
                }

                {
                    IVariable varInput = GetInputVariableIf();
                    if (varInput != null && varInput.HasAttribute("ComplexInputs") && varInput.GetAttributeValue("ComplexInputs") != null)
                    {
                        // Any of , ; / | separates names. For example, "A, B;;C" splits into "A",
                        // " B", "", "C", and trimming plus the length check leave A, B and C.
                        string[] inputNames = varInput.GetAttributeValue("ComplexInputs").Split(new char[] { ',', ';', '/', '|' });
                        System.Collections.ArrayList trimmedNamesList = new System.Collections.ArrayList(inputNames.Length);

                        foreach (string name in inputNames)
                        {
                            string nameTrimmed = name.Trim();
                            if (nameTrimmed.Length > 0)
                            {
                                trimmedNamesList.Add(nameTrimmed);
                            }
                        }

                        inputNames = new string[trimmedNamesList.Count];
                        trimmedNamesList.CopyTo(inputNames);
                        // The same list is cleared and reused to collect the
                        // VisualElementInputInformation results.
                        trimmedNamesList.Clear();

                        // The result follows the order of GetAvailableInputs. A wrapper whose name
                        // matches two configured names, such as "Foo,foo", is added twice.
                        foreach (VisualElementInputSignatureWrapper wrapper in ComplexInputSignatureColletor.GetAvailableInputs())
                        {
                            foreach (string sInputName in inputNames)
                            {
                                // An input is accepted only when its name matches ignoring case,
                                // it is valid, and its library is one of this element's library's
                                // dependencies. IsDependantLibrary throws for libraries it cannot
                                // resolve.
                                if (
                                  (string.Compare(sInputName, wrapper.Name, StringComparison.OrdinalIgnoreCase) == 0)
                                  && wrapper.Valid && IsDependantLibrary(wrapper.Library, _signElement.LibraryPath))
                                {
                                    ISignature signInput = wrapper.Signature;
                                    // Each accepted input carries the libraries that its own
                                    // library depends on.
                                    string[] allowedInputLibraries = LibrariesInformationUtil.GetDependantLibrariesFromLoadedLib(wrapper.Library);
                                    Debug.Assert(allowedInputLibraries != null);
                                    VisualElementInputInformation info = new VisualElementInputInformation(signInput, wrapper.Library, allowedInputLibraries);
                                    trimmedNamesList.Add(info);
                                }
                            }
                        }

                        _allowedInputs = new VisualElementInputInformation[trimmedNamesList.Count];
                        trimmedNamesList.CopyTo(_allowedInputs);
                        return _allowedInputs;
                    }
                    else
                    {
                        return new VisualElementInputInformation[0];
                    }
                }
			}
		}
		/// <summary>
		/// Filled together with _smallIcons by ReadIcons or IconsFallback, so reading either icon
		/// property populates both.
		/// </summary>
		Icon[] _largeIcons;

		/// <summary>
		/// Reads the icons on first access. Later reads return the cached array even when it came
		/// from the fallback path.
		/// </summary>
		public Icon[] LargeIcons
		{
			get
			{
                if (_largeIcons == null)
                {
                    ReadIcons();
                }

                return _largeIcons;
			}
		}
		/// <summary>
		/// Counterpart of _largeIcons, with 16-pixel images when derived by stretching.
		/// </summary>
		Icon[] _smallIcons;

		/// <summary>
		/// Same lazy read as LargeIcons; the null test only decides whether ReadIcons runs.
		/// </summary>
		public Icon[] SmallIcons
		{
			get
			{
                if (_smallIcons == null)
                {
                    ReadIcons();
                }

                return _smallIcons;
			}
		}

        /// <summary>
        /// Negative values are clamped to 0, so "-3" gives 0 and "5" gives 5. Any parse exception,
        /// such as for non-numeric or overflowing text, is swallowed and also gives 0.
        /// </summary>
        public int NumberOfLmGuids
        {
            get
            {
                try
                {
                    if (_signElement.HasAttribute("NumberOfLmGuids"))
                    {
                        return Math.Max(0, Int32.Parse(_signElement.GetAttributeValue("NumberOfLmGuids")));
                    }
                }
                catch
                { }
                return 0;
            }
        }

		/// <summary>
		/// Returns the first variable carrying an "Input" attribute, in the order that
		/// Utilities.GetAllVariables yields them, or null when there is none.
		/// </summary>
		private IVariable GetInputVariableIf()
		{
            foreach (IVariable var in Utilities.GetAllVariables(_signElement))
			{
				if (var.HasAttribute("Input"))
				{
					return var;
				}
			}

			// element declares no input and cannot have events to notify
			return null;
		}

		/// <summary>
		/// Null means not yet computed. Empty arrays are non-null, so an element without events is
		/// also cached.
		/// </summary>
		AvailableInputEvent[] _allowedInputEvents = null;

		/// <summary>
		/// Computed on first read and cached in every case, including the empty result when no
		/// input variable exists.
		/// </summary>
		public AvailableInputEvent[] AvailableInputEvents
		{
			get
			{
                if (_allowedInputEvents != null)
                {
                    return _allowedInputEvents;
                }

                IVariable varInput = GetInputVariableIf();
                if (varInput == null)
                {
                    // element declares no input and cannot have events to notify
                    _allowedInputEvents = new AvailableInputEvent[] { };
                    return _allowedInputEvents;
                }

                _allowedInputEvents = DetermineAvailableInputEvents(varInput);
                return _allowedInputEvents;
			}
		}

		/// <summary>
		/// Collects possible input events from all methods of the input base signature
		/// that carry the "InputEvent" attribute
		/// </summary>
		private AvailableInputEvent[] DetermineAvailableInputEvents(IVariable varInput)
		{
			// Null means the input variable sets no restriction and every event found is allowed.
			System.Collections.Generic.List<string> allowedEvents = ConfiguredAllowedInputEvents(varInput);

            // Events always come from the globally resolved "VisuFbInputBase2" signature, not from
            // the element itself. If that signature is missing, the result is empty and the caller
            // caches it.
            ISignature2 signInputBase = Utilities.FindSignatureGlobally("VisuFbInputBase2") as ISignature2;
            if (signInputBase == null)
            {
                return new AvailableInputEvent[] { };
            }

			// list of possible input eventes
			System.Collections.Generic.List<AvailableInputEvent> listTemp = new System.Collections.Generic.List<AvailableInputEvent>();

            ISignature2[] methods = APEnvironment.LanguageModelMgr.GetAllMethods(signInputBase);
            // Texts are localized against the input base's library, since that library declares
            // the event methods.
            TextLocalizationHelper localizer = new TextLocalizationHelper(signInputBase.LibraryPath);

            foreach (ISignature2 sign in methods)
			{
                if (sign.HasAttribute("InputEvent"))
                {
                    AddSignatureAsAvailableInput(sign, localizer, allowedEvents, listTemp, signInputBase);
                }
			}

			return listTemp.ToArray();
		}

        /// <summary>
        /// The event id is the "InputEvent" attribute value, or the method name when that value is
        /// empty. Category and description texts are localized when their attributes are present.
        /// The event is added only when allowedEvents is null or contains the id upper-cased, so
        /// "OnClick" matches a configured "onclick" because both become "ONCLICK".
        /// </summary>
        private static void AddSignatureAsAvailableInput(ISignature2 sign, TextLocalizationHelper localizer,
            System.Collections.Generic.List<string> allowedEvents, System.Collections.Generic.List<AvailableInputEvent> listTemp,
            ISignature2 signInputBase)
        {
            string attrValue = sign.GetAttributeValue("InputEvent");
            string inputEventName = sign.Name;

            if (string.IsNullOrEmpty(attrValue))
            {
                attrValue = inputEventName;
            }

            // get category display text
            string category = null;
            if (sign.HasAttribute("Category"))
            {
                category = sign.GetAttributeValue("Category");
            }

            LocalizedEntity<string> localizableCategories = null;
            if (!string.IsNullOrEmpty(category))
            {
                localizableCategories = Utilities.GetLocalizableCategories(localizer, category);
            }

            // get description display text
            string descriptionTextId = null;
            if (sign.HasAttribute("DescriptionTextId"))
            {
                descriptionTextId = sign.GetAttributeValue("DescriptionTextId");
            }

            LocalizedEntity<string> localizableName = null;
            if (!string.IsNullOrEmpty(descriptionTextId))
            {
                string errorText;
                localizableName = new LocalizedEntity<string>(localizer.GetAllLanguageTexts(descriptionTextId, out errorText), errorText);
            }

            // The filter is applied after the localization work, so texts are also fetched for
            // events that end up excluded.
            if ((allowedEvents == null || allowedEvents.Contains(attrValue.ToUpperInvariant())))
            {
                listTemp.Add(new AvailableInputEvent(attrValue, inputEventName, localizableCategories, localizableName, category, descriptionTextId, signInputBase.LibraryPath));
            }
        }

        /// <summary>
        /// Returns null when "AllowedInputEvents" is absent, which allows every event. Otherwise it
        /// returns trimmed, upper-cased names split on , ; / |. Empty pieces are kept, so a present
        /// but empty attribute yields a list holding only "", which matches no real event.
        /// </summary>
        private static System.Collections.Generic.List<string> ConfiguredAllowedInputEvents(IVariable varInput)
        {
            System.Collections.Generic.List<string> allowedEvents = null;
            if (varInput.HasAttribute("AllowedInputEvents"))
            {
                allowedEvents = new System.Collections.Generic.List<string>();
                string[] trimmedEvents = varInput.GetAttributeValue("AllowedInputEvents").Split(new char[] { ',', ';', '/', '|' });
                foreach (string name in trimmedEvents)
                {
                    allowedEvents.Add(name.Trim().ToUpperInvariant());
                }
            }

            return allowedEvents;
        }
		/// <summary>
		/// Falls back to generic icons when the element's library project is not open. Otherwise it
		/// reads the image named by "ImageId" and shapes it to one icon per sub type. A missing
		/// image and an unreadable image are reported with different messages before falling back.
		/// </summary>
		private void ReadIcons()
		{
			int projectHandle;
            if (!Utilities.ProjectHandleIfOpened(_signElement.LibraryPath, out projectHandle))
			{
                IconsFallback();
				return;
			}

			// An empty specifier is passed when "ImageId" is absent, leaving ImageHelper to decide
			// what to search for.
			string imageSpecifier = string.Empty;
            if (_signElement.HasAttribute("ImageId"))
			{
                imageSpecifier = _signElement.GetAttributeValue("ImageId");
			}

			bool isLargeIcon;
			Color transparencyColor;
			string imageSearched;
			Icon[] pImageBitmaps = null;
			Icon[] readIcon = ImageHelper.ReadSquareElementIconsFromRectangle(projectHandle, _signElement.ObjectGuid, imageSpecifier, out isLargeIcon, out transparencyColor, out imageSearched, out pImageBitmaps);
			if (readIcon == null)
			{
				APEnvironment.MessageService.Error(string.Format(Strings.NotCorrectObjectImage, imageSearched), "VisualElemRepository_NotCorrectObjectImage");
                IconsFallback();
				return;
			}

			// A single null entry means the image was not found, as opposed to a null array, which
			// is reported as an incorrect image.
			if (readIcon.Length == 1 && readIcon[0] == null)
			{
				APEnvironment.MessageService.Error(string.Format(Strings.NotExistingObjectImage, imageSearched), "VisualElemRepository_NotExistingObjectImage");
                IconsFallback();
				return;
			}

			Icon[] icons = null;

			// A single image is repeated once per sub type, or used alone when there are no sub
			// types. With sub types whose Count is 0, the result is an empty array.
			if (readIcon.Length == 1)
			{
				if (SubTypes == null)
				{
					icons = readIcon;
				}
				else
				{
					icons = new Icon[SubTypes.Count];
					for (int i = 0; i < icons.Length; i++)
					{
						icons[i] = readIcon[0];
					}
				}
			}
			else if (SubTypes == null || SubTypes.Count == 0)
			{
                icons = new Icon[] { readIcon[0] };
			}
            else if (readIcon.Length == SubTypes.Count)
            {
                icons = readIcon;
            }
            else // readIcon.Length differs from SubTypes.Count
            {
                icons = new Icon[SubTypes.Count];
                Array.Copy(readIcon, icons, Math.Min(readIcon.Length, icons.Length));

                // put the rest to generic 'missing image'
                for (int i = Math.Min(readIcon.Length, icons.Length); i < icons.Length; i++)
                {
                    icons[i] = GetFallbackIcon(isLargeIcon);
                }
            }

            // The read size decides the direction of derivation. Large icons are shrunk to 16
            // pixels for the small set, and small icons are stretched to 32 pixels for the large
            // set, both keeping the transparency color.
            if (isLargeIcon)
            {
                _largeIcons = icons;

                _smallIcons = new Icon[_largeIcons.Length];
                for (int i = 0; i < _largeIcons.Length; i++)
                {
                    _smallIcons[i] = ImageHelper.StretchIcon(_largeIcons[i], 16, transparencyColor);
                }

                // The small set is built from the shaped icons before this swap, so only
                // _largeIcons is replaced by the bitmaps that ImageHelper returned.
                if (pImageBitmaps != null)
                {
                    _largeIcons = pImageBitmaps;
                }
            }
            else
            {
                _smallIcons = icons;

                _largeIcons = new Icon[_smallIcons.Length];
                for (int i = 0; i < _largeIcons.Length; i++)
                {
                    _largeIcons[i] = ImageHelper.StretchIcon(_smallIcons[i], 32, transparencyColor);
                }
            }
		}

        /// <summary>
        /// Picks the shared placeholder icon that matches the requested size.
        /// </summary>
        private Icon GetFallbackIcon(bool large)
        {
            return large ? Common.Icons.VisualElemLarge : Common.Icons.VisualElemSmall;
        }

        /// <summary>
        /// Produces one placeholder per sub type, or a single one when SubTypes is null, so the
        /// icon counts line up with the sub types just as ReadIcons does. Reading SubTypes here may
        /// trigger its derivation.
        /// </summary>
        private void IconsFallback()
        {
            if (SubTypes == null)
            {
                _smallIcons = new Icon[] { GetFallbackIcon(false) };
                _largeIcons = new Icon[] { GetFallbackIcon(true) };
            }
            else
            {
                _smallIcons = new Icon[SubTypes.Count];
                _largeIcons = new Icon[SubTypes.Count];

                for (int i = 0; i < SubTypes.Count; i++)
                {
                    _smallIcons[i] = GetFallbackIcon(false);
                    _largeIcons[i] = GetFallbackIcon(true);
                }
            }
        }

        /// <summary>
        /// Both arguments must be non-null. An empty root library with an open primary project is
        /// tested against that project's referenced libraries. Otherwise both names must resolve by
        /// display name, or an ArgumentException is thrown, and the test is whether any of the
        /// root's dependencies has stLibToTest as its display name, ignoring case.
        /// </summary>
        private bool IsDependantLibrary(string stLibToTest, string stRootLib)
		{
			if (stLibToTest == null)
			{
				throw new ArgumentNullException("stLibToTest");
			}

			if (stRootLib == null)
			{
				throw new ArgumentNullException("stRootLib");
			}

            // An empty root with no primary project does not take this branch and goes on to the
            // display-name lookup instead.
            if (stRootLib == string.Empty && APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                foreach (string str in APEnvironment.LibraryLoader.GetReferencedLibraries(APEnvironment.Engine.Projects.PrimaryProject.Handle, Guid.Empty, null, null))
                {
                    if (str.Equals(stLibToTest, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }
            else
            {
                PELTELOR.ElreVia.LibManObject.IManagedLibrary library1 = Utilities.FindLibraryByDisplayName(stRootLib);
                PELTELOR.ElreVia.LibManObject.IManagedLibrary library2 = Utilities.FindLibraryByDisplayName(stLibToTest);

                if (library1 == null || library2 == null)
                {
                    throw new ArgumentException("invalid library", "stLibToTest, stRootLib");
                }
                else
                {
                    foreach (string str in library1.Dependencies)
                    {
                        string stLibName = LibraryCollector.LibraryDisplayNameFromDependency(str);
                        // Dependency strings are first turned into display names. Entries that
                        // yield null are skipped rather than compared.
                        if (stLibName != null && string.Compare(stLibName, stLibToTest, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
		}

		#endregion
	}

	/// <summary>
	/// Container of information about any existing sub element types
	/// for a given visual element
	/// </summary>
	class SubElementTypeInfo
	{
		/// <summary>
		/// The library that defines the sub element type, as passed in by SubTypes.
		/// </summary>
		string _libraryPath;
		/// <summary>
		/// One text id per sub element, possibly null, at the same index as the matching entry in
		/// _subTypesWithLocalization.
		/// </summary>
		string[] _displayTextAttributes;

		// array with localized strings
        KeyValuePair<string, LocalizedEntity<string>>[] _subTypesWithLocalization;

		/// <param name="libraryPath">Path of the library which defines the sub element types.</param>
        public SubElementTypeInfo(string libraryPath, System.Collections.Generic.List<KeyValuePair<string, LocalizedEntity<string>>> lstName2Localization, System.Collections.Generic.IEnumerable<string> lstAttributes)
		{
			// These checks run only in debug builds. Release builds accept null or mismatched
			// inputs without complaint.
			System.Diagnostics.Debug.Assert(libraryPath != null, "libraryPath != null");
			System.Diagnostics.Debug.Assert(lstName2Localization != null, "lstName2Localization != null");
			System.Diagnostics.Debug.Assert(lstAttributes != null, "lstAttributes != null");
            // The two inputs must describe the same sub elements index by index, so their counts
            // have to match.
            System.Diagnostics.Debug.Assert(lstName2Localization.Count == Fun.Count(lstAttributes), "lstName2Localization.Count == Fun.Count(lstAttributes)");
			
			_libraryPath = libraryPath;
			// The list is copied into an array here, so later changes to the caller's list do not
			// affect this instance.
			_subTypesWithLocalization = lstName2Localization.ToArray();
			_displayTextAttributes = Fun.ToArr(lstAttributes);
		}

		/// <summary>
		/// Counts the text-id array, which by the constructor's assertion has as many items as
		/// there are named entries.
		/// </summary>
		internal int Count
		{
			get
			{
				return _displayTextAttributes.Length;
			}
		}

		internal string LibraryPath
		{
			get
			{
				return _libraryPath;
			}
		}

		/// <summary>
		/// Items are null for sub elements that declared no "DisplayTextId".
		/// </summary>
		internal string[] DisplayTextAttributes
		{
			get
			{
				return _displayTextAttributes;
			}
		}

        /// <summary>
        /// Each key is a member name, and its value is the localized display text, or null when the
        /// member had no text id.
        /// </summary>
        internal KeyValuePair<string, LocalizedEntity<string>>[] TypeNames2Localization
		{
			get
			{
				return _subTypesWithLocalization;
			}
		}
	}
}
