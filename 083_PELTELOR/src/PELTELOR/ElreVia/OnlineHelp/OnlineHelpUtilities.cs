namespace PELTELOR.ElreVia.OnlineHelp
{
  using System;
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Core.LanguageModel;
  using ELREVIA.OnlineHelp;

  /// <summary>
  /// Implementation for interface IOnlineHelpUtilities
  /// </summary>
  [TypeGuid("{D6FD9248-BA50-4F40-B800-B1B21C54170C}")]
  public class OnlineHelpUtilities : IOnlineHelpUtilities
  {
    /// <summary>
    /// Checks whether the current word belongs to a library and eventually returns the library search string.
    /// 
    /// The library is recognized by the signature's name and library path; the GUID of the object
    /// is used for further identification.
    /// </summary>
    /// <param name="exprement">the expression of the current word</param>
    /// <param name="gSourceObject">The base value of GUID which is used to determine the object - mostly the current project</param>
    /// <param name="librarySearch">search string built from the signature name, the library path and the object GUID</param>
    /// <returns>True if the current word links to a library, else False</returns>
    public bool LeadsToLibrary(Core.LanguageModel.IExprement exprement, Guid gSourceObject, out string librarySearch)
    {
      // librarySearch is always assigned, so callers get an empty string on every false return.
      librarySearch = string.Empty;
      IExpression6 exp1 = exprement as IExpression6;

      if (exp1 == null)
      {
        return false;
      }
      if (exp1.IdentifierInfo == null)
      {
        return false;
      }

      //use the actual object, not the project
      gSourceObject = UpdateSourceObjectGuidFromExpression(gSourceObject, exp1);

      //component access: use the left side of the expression
      if (exp1 is ICompoAccessExpression)
      {
        // For a component access such as a.b, the left side is used when it has identifier info.
        IExpression6 exp1a = ((ICompoAccessExpression)exp1).Left as IExpression6;

        if (exp1a != null)
        {
          if (exp1a.IdentifierInfo != null)
          {
            exp1 = exp1a;
          }
        }
        gSourceObject = UpdateSourceObjectGuidFromExpression(gSourceObject, exp1);
      }

      //from a FBKCOUNTUP fbKCu; 
      //when identifying on the first to get fbKcu
      //then jumping to KCounUp as exp1a
      IUserdefType2 userType = exp1.IdentifierInfo.Variable?.Type as IUserdefType2;
      if (userType != null)
      {
        IExpression6 exp1a = userType.NameExpression as IExpression6;
        if (exp1a != null)
        {
          if (exp1a.IdentifierInfo != null)
          {
            exp1 = exp1a;
          }
        }
        gSourceObject = UpdateSourceObjectGuidFromExpression(gSourceObject, exp1);
      }

      if (!string.IsNullOrEmpty(exp1.IdentifierInfo.Signature?.LibraryPath))
      {
        if (exp1.IdentifierInfo.Signature.ObjectGuid != Guid.Empty)
        {
          // The signature's own object GUID takes precedence over the source position GUID
          // whenever it is not empty.
          gSourceObject = exp1.IdentifierInfo.Signature.ObjectGuid;
        }

        librarySearch = GetCombinedSearchString(exp1.IdentifierInfo.Signature.Name, exp1.IdentifierInfo.Signature.LibraryPath, gSourceObject.ToString());
      }

      return !string.IsNullOrEmpty(librarySearch);
    }

    private static Guid UpdateSourceObjectGuidFromExpression(Guid sourceObject, IExpression6 exp1)
    {
      // This returns sourceObject unchanged when the variable, its source position or its GUID is
      // missing or empty.
      if (exp1.IdentifierInfo.Variable?.SourcePosition?.ObjectGuid != null)
      {
        Guid? checkForEmpty = exp1.IdentifierInfo.Variable?.SourcePosition?.ObjectGuid;
        if (checkForEmpty != null)
        {
          if (checkForEmpty != Guid.Empty)
          {
            sourceObject = exp1.IdentifierInfo.Variable.SourcePosition.ObjectGuid;
          }
        }
      }

      return sourceObject;
    }

    private static string GetCombinedSearchString(string stSearch, string stLibrary, string stObjectGuid)
    {
      // The format matches what IsLibrarySearch and SplitLibrarySearchKeywords parse: word, then
      // "&Library=" path, then "&Object=" GUID.
      return stSearch + "&Library=" + stLibrary + "&Object=" + stObjectGuid;
    }
  }
}
