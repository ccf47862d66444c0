/*
 * Lists, for the input assistant, the distinct text-list languages found in every loaded project
 * except the requesting one. GetItems passes the project handle to CollectItems, which reads each
 * plain text list and then each text list inside a container. AddLanguages merges their languages
 * into two parallel lists, strings for duplicate checks and items to return, so the result follows
 * the order in which each language first appears.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TextList
{
	/// <summary>
	/// Input assistant category listing the languages of the text lists in the other loaded projects.
	/// </summary>
	[TypeGuid("{6BD9F8EB-1C91-4fb7-A4B5-26B31E6852AC}")]
	public class AvailableLanguagesInLibrariesInputAssistantCategory : IInputAssistantCategory
	{
    private string m_stName = Strings.LanguagesLibraries;

    #region IInputAssistantCategory Members

    public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid)
    {
      IInputAssistantItem[] items = CollectItems( nProjectHandle, objectGuid);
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

    /// <summary>
    /// Projects are filtered by handle, so the requesting project's languages never appear here;
    /// with no other project loaded, the result is an empty array.
    /// </summary>
    private LanguageInputAssistantItem[] CollectItems(int nRequestingProjHandle, Guid gdrequestingObj)
    {
      ArrayList alRet = new ArrayList();
      ArrayList alRetItems = new ArrayList();
      foreach (PELTELOR.ElreVia.Core.IProject project in APEnvironment.Engine.Projects.Projects)
      {
        if (project.Handle != nRequestingProjHandle)
        {
          foreach (IMetaObjectStub stub in ObjectUtilities.GetAllTextListStubs(project.Handle))
          {
            IMetaObject dataObj = (IMetaObject)stub;
            // Stubs whose object cannot be read give null and are skipped; readable ones are cast
            // directly to a text list.
            IMetaObject dataObjImpl = APEnvironment.ObjectMgr.GetObjectToRead(dataObj.ProjectHandle, dataObj.ObjectGuid);
            if (dataObjImpl != null)
            {
              ITextListObject textList = (ITextListObject)dataObjImpl.Object;
              AddLanguages(alRet, alRetItems, textList);
            }
          }
          foreach (IMetaObjectStub stub in ObjectUtilities.GetAllTextListObjectContainerStubs(project.Handle))
          {
            IMetaObject first;
            if ((first = APEnvironment.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid)) != null)
            {
              // A stub whose object is not a container is ignored.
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
        // The check uses string Equals, so it is case-sensitive: lists de, en and en, fr give de,
        // en, fr, but EN would be kept as a separate item.
        if (!alRet.Contains(language))
        {
          alRet.Add(language);
          alRetItems.Add(new LanguageInputAssistantItem(language));
        }
			}
		}
	}
}
