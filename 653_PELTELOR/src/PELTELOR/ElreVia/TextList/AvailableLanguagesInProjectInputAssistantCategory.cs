/*
 * Lists, for the input assistant, the distinct languages used by the text lists of the requesting
 * project itself. CollectItems reads the project's plain text lists first and then the text lists
 * held in containers. AddLanguages collects their languages into a string list used for duplicate
 * checks and a parallel list of items, so the returned array follows the order in which each
 * language first appears.
 */
using System;
using System.Collections;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.TextList
{
	/// <summary>
	/// Input assistant category listing the languages of the text lists in the project.
	/// </summary>
	[TypeGuid("{1D6D1215-2BEC-4096-A92B-0BEF27B9B7EB}")]
	public class AvailableLanguagesInProjectInputAssistantCategory : IInputAssistantCategory
	{
    /// <summary>
    /// Category caption comes from the localized resources; the Name setter may replace it.
    /// </summary>
    private string m_stName = Strings.LanguagesProject;

    #region IInputAssistantCategory Members

    public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
    {
      IInputAssistantItem[] items = CollectItems(nProjectHandle, objectGuid);
      return items;
    }

    public string Name
    {
      get
      {
        return m_stName;
      }
      set
      {
        m_stName = value;
      }
    }

    public bool EnableStructuredView
    {
      get
      {
        return false;
      }
    }

    #endregion

    private LanguageInputAssistantItem[] CollectItems(int nRequestingProjHandle, Guid gdrequestingObj)
    {
      // Only stubs of the requesting project are read, unlike the libraries category, which skips
      // that project.
      IMetaObjectStub[] fbs = ObjectUtilities.GetAllTextListStubs(nRequestingProjHandle);
      ArrayList alRet = new ArrayList();
      ArrayList alRetItems = new ArrayList();
      foreach (IMetaObjectStub stub in fbs)
      {
        IMetaObject dataObj = (IMetaObject)stub;
        // Unreadable stubs give null and are skipped.
        IMetaObject dataObjImpl = APEnvironment.ObjectMgr.GetObjectToRead(dataObj.ProjectHandle, dataObj.ObjectGuid);
        if (dataObjImpl != null)
        {
          ITextListObject textList = (ITextListObject)dataObjImpl.Object;
          AddLanguages(alRet, alRetItems, textList);
        }
      }
      
      foreach (IMetaObjectStub stub in ObjectUtilities.GetAllTextListObjectContainerStubs(nRequestingProjHandle))
      {
        IMetaObject first;
        if ((first = APEnvironment.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid)) != null)
        {
          // Objects that are not containers are skipped by the as check.
          ITextListObjectContainer container = first.Object as ITextListObjectContainer;
          if (container != null)
          {
            foreach (ITextListObjectImplementation impl in container.TextListObjectImplementations)
            {
              AddLanguages(alRet, alRetItems, impl.TextListObject);
            }
          }
        }
      }

      LanguageInputAssistantItem[] rets = new LanguageInputAssistantItem[alRetItems.Count];
      alRetItems.CopyTo(rets);

      return rets;
    }

    private static void AddLanguages(ArrayList alRet, ArrayList alRetItems, ITextListObject textlist)
    {
      foreach (string language in textlist.Languages)
      {
        // Contains compares strings case-sensitively, so a language seen in both a text list and a
        // container is listed once: en, de followed by de, fr gives en, de, fr.
        if (!alRet.Contains(language))
        {
          alRet.Add(language);
          alRetItems.Add(new LanguageInputAssistantItem(language));
        }
      }
    }
	}
}
