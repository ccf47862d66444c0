// Utilities members moved here unchanged from Utilities.cs: they name the visual element class and the visual object
// (IVisualElem, IVisualObject, the hotkeys: 663/164/666, out there), the profile and library classes that are out for
// now (VisualizationProfile, SingleLibraryInformation, LibrariesInformationUtil, the persistent text tables), or host
// members the stand-in does not serve (interface lookup and reference contexts of the language model, compile messages
// by category, the message service with online help); out for now.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using System.Security.AccessControl;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Compression.Checksums;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using PELTELOR.ElreVia.VisualObject;
using System.Threading;
using PELTELOR.ElreVia.Core.Components;
using System.Text.RegularExpressions;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	public abstract partial class Utilities
	{
		/// <summary>
		/// Each call gives the element a new Guid, so two elements made from the same signature and
		/// identifier still differ by that Guid.
		/// </summary>
		public static IVisualElem CreateVisualElement(ISignature signElement, string stIdentifier)
		{
			IVisualElem visuele = APEnvironment.CreateGenericVisualElem();
			visuele.Init(signElement, stIdentifier, Guid.NewGuid());//required for ConvertElementToInternalRepresentation
			return visuele;
		}

		/// <summary> Returns the library that acts as main library of the visualization profile the library belongs to. </summary>
		/// <param name="libs"> The list of libraries used by a profile that is to be searched for the main library </param>
		/// <exception cref="ArgumentNullException"><paramref name="libs"/> is a null reference.</exception>
		/// <returns>
		/// The library itself or <see langword="null"/> if the profile does not define one of the profile libraries to be the
		/// main library, or if the library does not belong to a visualization profile.
		/// </returns>
		public static SingleLibraryInformation GetMainLibrary(ICollection<SingleLibraryInformation> libs)
		{
			if (libs == null)
				throw new ArgumentNullException("libs");

			// The first library whose usage type is MainElementLibrary is returned and any later
			// one marked the same way is ignored; an empty collection gives null.
			foreach (SingleLibraryInformation info in libs)
			{
				if (info.UsageType == VisuLibraryUsage.MainElementLibrary)
				{
					return info;
				}
			}
			return null;
		}

		/// <summary>
		/// Each category's texts in all languages are merged per language, joined by '|'. For
		/// "A|B", where A has en=Alpha and de=Alfa and B has only en=Beta, the result maps en to
		/// "Alpha|Beta" and de to "Alfa", with the ids of A and B joined by '|'. A category for
		/// which the localizer returns no labels adds neither texts nor an id.
		/// </summary>
		internal static LocalizedEntity<string> GetLocalizableCategories(IProvidesAllLanguageTexts localizer, string stCategoriesAttrValue)
		{
			if (localizer == null)
				throw new ArgumentNullException("localizer");
			if (stCategoriesAttrValue == null)
				throw new ArgumentNullException("stCategoriesAttrValue");

			// Empty entries are dropped, so "A||B|" gives two categories, and an empty attribute
			// gives a localization with no texts and an empty id.
			string[] categories = stCategoriesAttrValue.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
			Dictionary<string, List<string>> texts = new Dictionary<string, List<string>>();
			List<string> ids = new List<string>();
			foreach (string stCategory in categories)
			{
				string stId;
				var labels = localizer.GetAllLanguageTexts(stCategory, out stId);
				if (labels != null)
				{
					foreach (KeyValuePair<string, string> categoryWithLang in labels)
					{
						List<string> categoryList;
						if (!texts.TryGetValue(categoryWithLang.Key, out categoryList))
						{
							categoryList = new List<string>();
							texts.Add(categoryWithLang.Key, categoryList);
						}
						categoryList.Add(categoryWithLang.Value);
					}
					ids.Add(stId);
				}
			}
			// The merge dictionary uses the default key comparison, but the copy uses
			// LanguageComparer, so Add throws if two gathered language keys count as equal under
			// that comparer.
			Dictionary<string, string> labelsToAdd = new Dictionary<string, string>(LocalizationLanguages.LanguageComparer);
			foreach (var categoryList in texts)
			{
				labelsToAdd.Add(categoryList.Key, string.Join("|", categoryList.Value.ToArray()));
			}
			return new LocalizedEntity<string>(labelsToAdd, string.Join("|", ids.ToArray()));
		}

		/// <summary>
		/// An element fails only when it has both the text member and the id member, and the id is
		/// empty, is not found by ContainsText, or the default text at the found row differs from
		/// the member's text. An element without the text member, or without the id member, passes
		/// its own check. Subelements of an IVisualElem8 are still checked recursively, and the
		/// first failing child ends the walk.
		/// </summary>
		private static bool CheckTextIdInVisualElem(ITextListObject textList, IVisualElem elem, string stTextMember, string stTextIdMember)
		{
			IVisualElemMember mText = elem.GetVisualElemMember(stTextMember);
			if (mText != null)
			{
				IVisualElemMember mTextId = elem.GetVisualElemMember(stTextIdMember);
				string stTextId = string.Empty;
				// The cast throws InvalidCastException if the member holds a non-string value.
				string stText = (string)mText.Value;
				if (mTextId != null)
				{
					stTextId = (string)mTextId.Value;
					if (string.IsNullOrEmpty(stTextId))
					{
						return false;
					}
					int iIndex;
					if (!textList.ContainsText(stTextId, 0, out iIndex))
					{
						return false;
					}
					if (!textList.GetTextListRowAt(iIndex).Default.Equals(stText))
					{
						return false;
					}
				}
			}
			var elementContainer = elem as IVisualElem8;
			if (elementContainer != null)//IVisualElem8 --> IVisualElemList Subelements
			{
				IVisualElemList list = elementContainer.GetSubElements();
				if (list != null && list.Count > 0)
				{
					foreach (IVisualElem element in list)
					{
						if (!CheckTextIdInVisualElem(textList, element, stTextMember, stTextIdMember))
						{
							return false;
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Hotkeys keep the order of ConfiguredHotkeys. With bMouseOnly set, only those whose input
		/// action is an IExecuteMouseAction are kept. An element with no hotkeys gets an empty
		/// list, not null.
		/// </summary>
		public static List<IHotkeyInput> GetHotkeysForElement(IHotkeysConfiguration config, Int32 iElementId, bool bMouseOnly)
		{
			if (config == null)
				throw new ArgumentNullException("config");
			List<IHotkeyInput> hotkeysForElement = new List<IHotkeyInput>();
			foreach (IHotkeyInput hotkey in config.ConfiguredHotkeys)
			{
				if (hotkey.ElementId == iElementId)
				{
					if (!bMouseOnly || (hotkey.InputAction is IExecuteMouseAction))
					{
						hotkeysForElement.Add(hotkey);
					}
				}
			}
			return hotkeysForElement;
		}

		internal static void UpdateLocalizedTextsByAttribute(string attr, Hashtable htAttributes, string library,
			PersistantTextsTable persistantTexts, ref LocalizedEntity<string> localization)
		{
			// These asserts run only in debug builds; in a release build a null htAttributes
			// throws on the lookup below.
			Debug.Assert(attr != null, "attr != null");
			Debug.Assert(htAttributes != null, "htAttributes != null");
			Debug.Assert(library != null, "library != null");
			Debug.Assert(persistantTexts != null, "persistantTexts != null");

			// A Hashtable gives null for a missing key, so an absent attribute leaves localization
			// as the caller passed it. It is also left unchanged when the helper finds no texts.
			string categoriesValue = (string)htAttributes[attr];
			if (categoriesValue != null)
			{
				string stId;
				Dictionary<string, string> languageTexts;
				if (new PersistantTextListLocalizationHelper(persistantTexts, library).TryGetAllLanguageTexts(categoriesValue, out languageTexts, out stId))
				{
					localization = new LocalizedEntity<string>(languageTexts, stId);
				}
			}
		}
		public static bool HasInterface(ISignature signature, string stInterface)
		{
		    if (signature == null)
		        throw new ArgumentNullException("signature");
		    if (stInterface == null)
		        throw new ArgumentNullException("stInterface");
		    // Only a signature that is an ISignature2 is searched. Names compare ordinal and
		    // case-insensitive, so "ifoo" matches an interface named "IFoo".
		    if (stInterface.Length == 0)
		        throw new ArgumentException(@"stInterface");

			var signature2 = signature as ISignature2;
            if (signature2 != null)
            {
                foreach (ISignature2 interfaceSignature in APEnvironment.LanguageModelMgr.GetAllInterfaces(signature2))
                {
                    if (string.Compare(interfaceSignature.Name, stInterface, StringComparison.OrdinalIgnoreCase) == 0)
                        return true;
                }
            }
			return false;
		}

		/// <summary>
		/// Finds the reference context with the application guid
		/// </summary>
		/// <param name="gdApplication"></param>
		/// <returns></returns>
		public static ICompileContext FindReferenceContext(Guid gdApplication)
		{
			// The first context whose ApplicationGuid matches is returned, or null if none
			// matches.
			foreach (ICompileContext referenceContext in APEnvironment.LanguageModelMgr.ReferenceContexts)
			{
				if (referenceContext.ApplicationGuid == gdApplication)
				{
					return referenceContext;
				}
			}
			return null;
		}

		public static string[] GetCurrentCompileErrors()
		{
			// Only error-severity messages of the compiler category are collected. If that
			// category is unavailable, the result is an empty array rather than null.
			IMessageCategory compilerMessages = APEnvironment.CompilerMessageCategoryOrNull;
			if (compilerMessages != null)
			{
				IMessage[] messages = APEnvironment.MessageStorage.GetMessages(compilerMessages, Severity.Error);
				System.Collections.ArrayList messageTexts = new System.Collections.ArrayList(messages.Length);

				foreach (IMessage message in messages)
				{
					messageTexts.Add(message.Text);
				}
				string[] results = new string[messageTexts.Count];
				messageTexts.CopyTo(results);
				return results;
			}
			return new string[0];
		}

		/// <summary>
		/// Gets the display name of the library that is used as main library in the profilesystem.
		/// </summary>
		/// <param name="profile">The visualization profile.</param>
		/// <returns></returns>
		public static string GetMainLibraryDisplayNameFromProfile(IVisualizationProfile profile)
		{
			if (profile == null)
				throw new ArgumentNullException("profile");
			// Only the concrete VisualizationProfile is accepted, because the library list is read
			// from its ProfileInfo. Any other implementation throws ArgumentException.
			if (!(profile is VisualizationProfile))
				throw new ArgumentException("profile");

			SingleLibraryInformation main = GetMainLibrary(((VisualizationProfile)profile).ProfileInfo.Libraries._Libraries);
			if (main != null)
			{
				return main.DisplayName;
			}
			return null;
		}

		public static PromptResult Prompt(string stKey, string stOnlineHelpTopic, PromptChoice choice, PromptResult defaultResult)
		{
			// The help topic is set on Engine.MessageService, and only if it supports online help,
			// right before the prompt goes out through APEnvironment.MessageService. The prompt
			// text is the Strings resource for stKey, and stKey is also passed on.
			IMessageServiceWithOnlineHelp msOnlineHelp = APEnvironment.Engine.MessageService as IMessageServiceWithOnlineHelp;
			if (msOnlineHelp != null)
			{
				msOnlineHelp.SetOnlineHelpTopicForNextCall(stOnlineHelpTopic);
			}
			return APEnvironment.MessageService.Prompt(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), stKey), choice, defaultResult, stKey);
		}

		public static bool IsVisualElementLibrary(int nProjectHandle)
		{
			IProjectInfoObject projectInfo = LibrariesInformationUtil.GetProjectInfoObjectIfAvailable(nProjectHandle);
			if (projectInfo == null)
			{
				return false;
			}
			// A project counts as an element library when its project info holds either value. A
			// handle with no project info gives false.
			return projectInfo.ContainsValue("VisuElements") || projectInfo.ContainsValue("VisuStructural");
		}

		internal static bool AllTextIdsOkInVisualization(IMetaObjectStub mosVisu, ITextListObject textList)
		{
			Debug.Assert(mosVisu != null, "mosVisu != null");
			Debug.Assert(textList != null, "textList != null");
			Debug.Assert(typeof(IVisualObject).IsAssignableFrom(mosVisu.ObjectType), "typeof(IVisualObject).IsAssignableFrom(mosVisu.ObjectType)");

			// A visualization object that cannot be read counts as correct, and so does one with
			// no elements.
			IMetaObject moVisu = APEnvironment.ObjectMgr.GetObjectToRead(mosVisu.ProjectHandle, mosVisu.ObjectGuid);
			if (moVisu != null)
			{
				IVisualElemList2 elemList = (IVisualElemList2)((IVisualObject)moVisu.Object).VisualElemList;
				IFlatVisualElementList flatElemList = APEnvironment.CreateFlatVisualElementWrapper();
				flatElemList.Initialize(elemList);
				// The first element whose text, tooltip, table column title or additional
				// localizable text fails CheckTextIdInVisualElem makes the whole visualization
				// fail.
				foreach (IVisualElem ve in flatElemList)
				{
					if (ve.ElementName.Equals("Table"))
					{
						// Table columns 0 to 99 are probed. For index 3 the paths are
						// Columns.Column.[3].Title.pstColumnTitle and
						// Columns.Column.[3].Title.sTextId. An index with no title member passes,
						// so a table with fewer columns is not rejected for the unused indices.
						for (int columnIdx = 0; columnIdx < 100; columnIdx++)
						{
							if (!CheckTextIdInVisualElem(textList, ve,
								string.Format("Columns.Column.[{0}].Title.pstColumnTitle", columnIdx),
								string.Format("Columns.Column.[{0}].Title.sTextId", columnIdx)))
							{
								return false;
							}
						}
					}

					if (!CheckTextIdInVisualElem(textList, ve, TEXT_MEMBER, TEXT_ID_MEMBER))
					{
						return false;
					}
					if (!CheckTextIdInVisualElem(textList, ve, TOOLTIP_MEMBER, TOOLTIP_ID_MEMBER))
					{
						return false;
					}

					//title and all translations of an axis
					ICollection<ILocalizableTextPaths> additionalPaths = (ve as IVisualElem13)?.AdditionalLocalizableTexts;
					if (additionalPaths != null)
					{
						foreach (ILocalizableTextPaths path in additionalPaths)
						{
							if (!CheckTextIdInVisualElem(textList, ve, path.TextPath, path.TextIDPath))
							{
								return false;
							}
						}
					}
				}
				return true;
			}
			return true;
		}
	}
}
