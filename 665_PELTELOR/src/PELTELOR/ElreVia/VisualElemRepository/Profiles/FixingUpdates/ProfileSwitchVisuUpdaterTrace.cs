/*
 * Detects visual elements named "Trace" that carry an outdated type name and converts them with an
 * element converter after a profile switch. SetProfiles has to run first. It arms the check only
 * when the old profile's repository content lists a Trace element with TypeNameToReplace and the
 * new profile lists one with TypeNameToReplaceWidth. IsToUpdate then searches each element tree
 * depth-first, including nested elements. Update gets a replacement action from the converter,
 * applies it at once, and stores an information message. The sealed subclass supplies the two type
 * names and the message text, and creates its converter lazily.
 */
using System;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles.FixingUpdates
{
	internal abstract class ProfileSwitchVisuUpdaterTrace : IOneTimeProfileSwitchUpdater
	{
    #region Attribs

    /// <summary>
    /// Written only by SetProfiles, so IsToUpdate returns false for every object until profiles
    /// have been set.
    /// </summary>
    private bool _bSomethingToCheck;
    
    #endregion

    #region Methods

    /// <summary>
    /// Type name that marks an element as needing replacement; it is checked both in the old
    /// profile and in each element's TypeName.
    /// </summary>
    protected abstract string TypeNameToReplace { get; }
    /// <summary>
    /// Only SetProfiles reads this, against the new profile; the element scan never uses it.
    /// </summary>
    protected abstract string TypeNameToReplaceWidth { get; }
    protected abstract IElementConverter TraceElementConverter { get; }

    protected abstract string GetMessage(IElementReplacementAction elementReplacementAction);

    public void StartCheckForUpdate(int projectHandle)
    {
      // do nothing
    }

    public void EndCheckForUpdate()
    {
      // do nothing
    }

    public void Update(IVisualObject vo)
    {
      // The converter receives the object's metadata and its whole element list. A null result, or
      // one that is not an IElementReplacementAction, leaves the object unchanged and posts no
      // message.
      IUndoableAction replaceAction = TraceElementConverter.ReplaceElements(vo.MetaObject, vo.VisualElemList);
      if (replaceAction != null && replaceAction is IElementReplacementAction)
      {
        // Redo performs the replacement right away; after that the action is only read for its
        // replacement count in the message.
        replaceAction.Redo();
        IElementReplacementAction elementReplacementAction = (IElementReplacementAction)replaceAction;

        IMessage message = new VisualElementRepositoryMessage(GetMessage(elementReplacementAction),
                                                              PELTELOR.ElreVia.Core.Messages.Severity.Information,
                                                              vo.MetaObject.ProjectHandle,
                                                              vo.MetaObject.ObjectGuid);
        // The message is tied to the object's project handle and GUID, so it can be traced back to
        // the converted object.
        APEnvironment.MessageStorage.AddMessage(VisualElementRepositoryMessageCategory.Singleton, message);
      }
    }

    public bool IsToUpdate(IVisualObject vo)
    {
      if (this._bSomethingToCheck)
      {    
        IVisualElemList visualElemList = vo.VisualElemList;
        if (visualElemList != null)
        {
          // Only the top-level list is iterated here; FindTraceElement descends into nested
          // elements itself.
          foreach (IVisualElem visualElem in visualElemList)
          {
            if (this.FindTraceElement(visualElem))
              return true;
          }
        }
      }
      return false;
    }

    public int Ordinal
    {
      get
      {
        return 200;
      }
    }

    public void SetProfiles(VisualizationProfile oldProfile, VisualizationProfile newProfile)
    {
      // Example: the old profile lists Trace/VisuFbElemTrace and the new one lists
      // Trace/VisuFbElemRuntimeTrace, so the flag is true. If either is missing, the flag is false
      // and no object is updated.
      _bSomethingToCheck = ContainsProfileElement(oldProfile, TypeNameToReplace) && ContainsProfileElement(newProfile, TypeNameToReplaceWidth);
    }

    protected bool ContainsProfileElement(VisualizationProfile profile, string stTypeName)
    {
      bool res = false;
      try
      {
        if (profile != null && 
            profile.RepositoryProfile != null && 
            profile.RepositoryProfile.Content != null)
        {
          int i = 0;
          var elements = profile.RepositoryProfile.Content.Elements;
          if (elements != null)
          {
            // The loop stops at the first match because res stays true and i is no longer
            // advanced.
            while (i < elements.Length && !res)
            {
              // Both the element name and its type name must match; a Trace element with any other
              // type name does not count.
              res = ("Trace").Equals(elements[i].Name) && stTypeName.Equals(elements[i].TypeName);
              if (!res)
              {
                i++;
              }
            }
          }
        }
      }
      catch
      {
      }
      // Any exception raised during the lookup is caught above, so res keeps its last value,
      // normally false.
      return res;
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Depth-first search that returns at the first matching element, whether at the top level or
    /// at any nesting depth.
    /// </summary>
    private bool FindTraceElement(IVisualElem visualElem)
    {
      IVisualElem[] nestedElems;

      if (IsTraceElement(visualElem))
      {
        return true;
      }

      if (HasNestedElement(visualElem, out nestedElems)) //RECURSIVE
      {
        foreach (IVisualElem item in nestedElems)
        {
          if (FindTraceElement(item))
            return true;
        }
      }
      return false;
    }

    private bool IsTraceElement(IVisualElem visualElem)
    {
      return ("Trace").Equals(visualElem.ElementName) && 
             this.TypeNameToReplace.Equals(visualElem.TypeName);
    }

    private bool HasNestedElement(IVisualElem visualElem, out IVisualElem[] nestedElements)
    {
      nestedElements = null;
      // Elements that do not implement IVisualElem5, or that have a null NestedElements, are
      // treated as leaves.
      IVisualElem5 visualElem5 = visualElem as IVisualElem5;
      if (visualElem5 != null)
        nestedElements = visualElem5.NestedElements;
      return nestedElements != null;
    }

    #endregion
	}

	internal sealed class ProfileSwitchVisuUpdaterTraceToRuntimeTrace : ProfileSwitchVisuUpdaterTrace
	{
    #region Attribs

	  private IElementConverter _traceElementConverter;

    #endregion

    #region ProfileSwitchVisuUpdaterTrace

    protected override string TypeNameToReplace { get { return ("VisuFbElemTrace"); } }
    protected override string TypeNameToReplaceWidth { get { return ("VisuFbElemRuntimeTrace"); } }
    
    protected override IElementConverter TraceElementConverter
    {
      get
      {
        // Created on first use and cached, so every later Update on this instance reuses the same
        // converter.
        if (_traceElementConverter == null)
        {
          _traceElementConverter = APEnvironment.CreateElementConverterTraceToRuntimeTrace();
        }
        return _traceElementConverter;
      }
    }

    #endregion

    #region ProfileSwitchVisuUpdaterTrace

    protected override string GetMessage(IElementReplacementAction elementReplacementAction)
    {
      // The format string receives the number of replacements the applied action reports.
      return string.Format(Strings.ConvertTraceToRuntimeTraceDone_Text, elementReplacementAction.CountReplacements);
    }

    #endregion

  }
}
