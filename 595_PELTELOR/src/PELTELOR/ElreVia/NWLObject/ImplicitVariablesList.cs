/*
 * Keeps a set of implicit variables keyed by a name built from an action name, a major id and a
 * minor id. Add, GetVar, GetName and Contains each rebuild that name through
 * GetImplicitVariableName. A variable added with a triple is therefore found again with the same
 * triple, or with the built name string. Adding a name that is already present does nothing, and
 * List hands out a copy of the stored values.
 */
using PELTELOR.ElreVia.Utilities;
using System.Collections.Generic;
using PELTELOR.ElreVia.NWLObject;

namespace PELTELOR.ElreVia.NWLObject
{
  /// <exclude/>
  public class ImplicitVariablesList
  {
    #region private member
    /// <summary>
    /// Keyed by the built name, which Add also passes to the ImplicitVariable it creates.
    /// </summary>
    LDictionary<string, ImplicitVariable> _implVariables;
    #endregion


    #region constructor
    public ImplicitVariablesList()
    {
      _implVariables = new LDictionary<string, ImplicitVariable>();
    }
    #endregion


    #region properties
    /// <summary>
    /// Builds a new list on every get, so adding to or removing from the returned list leaves this
    /// collection unchanged.
    /// </summary>
    public LList<ImplicitVariable> List
    {
      get
      {
        LList<ImplicitVariable> lImplVar = new LList<ImplicitVariable>();
        lImplVar.AddRange(_implVariables.Values);
        return lImplVar;
      }
    }
    #endregion


    #region public methods
    /// <summary>
    /// A repeated triple is ignored, so the first ImplicitVariable created for a name is the one
    /// kept.
    /// </summary>
    public void Add(string stActionName, long lIdMajor, int nIdMinor)
    {
      string stName = GetImplicitVariableName(stActionName, lIdMajor, nIdMinor);
      if (!_implVariables.ContainsKey(stName))
      {
        ImplicitVariable ivar = new ImplicitVariable(stName);
        _implVariables.Add(stName, ivar);
      }
    }

    public void RemoveAll()
    {
      _implVariables.Clear();
    }

    /// <summary>
    /// Takes the already built name, not the triple; an unknown name gives null.
    /// </summary>
    public ImplicitVariable GetVar(string stImplVarName)
    {
      ImplicitVariable ivar;
      if (!_implVariables.TryGetValue(stImplVarName, out ivar))
      {
        return null;
      }
      return ivar;
    }

    public ImplicitVariable GetVar(string stActionName, long lIdMajor, int nIdMinor)
    {
      ImplicitVariable ivar;
      string stName = GetImplicitVariableName(stActionName, lIdMajor, nIdMinor);
      if (!_implVariables.TryGetValue(stName, out ivar))
      {
        return null;
      }
      return ivar;
    }

    /// <summary>
    /// Gives an empty string, not null, when the name is not stored.
    /// </summary>
    public string GetName(string stImplVarName)
    {
      ImplicitVariable ivar = GetVar(stImplVarName);
      if (ivar != null)
      {
        return ivar.Name;
      }
      return string.Empty;
    }

    public string GetName(string stActionName, long lIdMajor, int nIdMinor)
    {
      ImplicitVariable ivar = GetVar(stActionName, lIdMajor, nIdMinor);
      if (ivar != null)
      {
        return ivar.Name;
      }
      return string.Empty;
    }

    public bool Contains(string stImplVarName)
    {
      return _implVariables.ContainsKey(stImplVarName);
    }

    public bool Contains(string stActionName, long lIdMajor, int nIdMinor)
    {
      string stName = GetImplicitVariableName(stActionName, lIdMajor, nIdMinor);
      return _implVariables.ContainsKey(stName);
    }
    #endregion



    #region private member
    /// <summary>
    /// Example: ("Act", 12, 3) gives "__Act__ImpVar12_3", and (null, 12, 0) gives "__ImpVar12". A
    /// minor id of zero adds no suffix, so (a, 12, 0) never collides with (a, 12, 3).
    /// </summary>
    private string GetImplicitVariableName(string stActionName, long lIdMajor, int nIdMinor)
    {
      string actPrefix = stActionName;
      if (actPrefix != null)
      {
        actPrefix = "__" + actPrefix;
      }
      else
      {
        actPrefix = string.Empty;
      } 
      if (nIdMinor != 0)
      {
        return string.Format("{0}__ImpVar{1}", actPrefix, lIdMajor) + "_" + nIdMinor.ToString();
      }
      else
      {
        return string.Format("{0}__ImpVar{1}", actPrefix, lIdMajor);
      }
    }
    #endregion
  }
}
