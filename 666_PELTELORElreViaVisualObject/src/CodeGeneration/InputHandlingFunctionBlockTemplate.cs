/*
 * Holds the code-generation data for a function block that handles visualization input. This
 * covers which method serves each named event, which methods serve hotkey presses and releases,
 * the names of several special variables, and a list of locked variables. Callers fill it through
 * the setters and Add methods and read it back later through the lookup methods and properties.
 * SpecialVars exposes five of the variable names through IInputSpecialVariables by reading the
 * template's properties at each access, so it reflects later changes. Duplicate copies all of this
 * state into a new instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
  internal class InputHandlingFunctionBlockTemplate : FunctionBlock
  {
    private string _hotkeyDownMethod;
    private string _hotkeyUpMethod;
    private string _elemNrVar;
    private string _owningElemVar;
    private string _parentVisuVar;
    private string _clientDataVar;
    private string _mousePosVar;
    private string _parentVisuParamVar;
    private string _keyCodeParamVar;
    private string _keyModifiersParamVar;
    private readonly IInputSpecialVariables _specialVars;

    /// <summary>
    /// Event names are matched case-insensitively, so "MouseDown" and "mousedown" address the same
    /// entry.
    /// </summary>
    private Dictionary<string, string> _event2Method =
        new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    private readonly List<string> _lockedVars = new List<string>();

    internal InputHandlingFunctionBlockTemplate(string name)
      : base(name)
    {
      // The view is bound to this instance; a duplicate gets its own view through its own
      // constructor rather than sharing this one.
      _specialVars = new SpecialVariables(this);
    }

    internal IInputSpecialVariables SpecialVars
    {
      get { return _specialVars; }
    }

    internal override BasePOU Duplicate(ILanguageModelBuilder3 lmBuilder)
    {
      var inputTemplate = new InputHandlingFunctionBlockTemplate(Name);

      DuplicateBase(lmBuilder, inputTemplate);
      // The copy's dictionary was created with the same case-insensitive comparer, so keys that
      // were unique here stay unique and Add cannot collide.
      foreach (var evtName in _event2Method)
      {
        inputTemplate._event2Method.Add(evtName.Key, evtName.Value);
      }

      inputTemplate._hotkeyDownMethod = _hotkeyDownMethod;
      inputTemplate._hotkeyUpMethod = _hotkeyUpMethod;
      inputTemplate._elemNrVar = _elemNrVar;
      inputTemplate._owningElemVar = _owningElemVar;
      inputTemplate._parentVisuVar = _parentVisuVar;
      inputTemplate._clientDataVar = _clientDataVar;
      inputTemplate._mousePosVar = _mousePosVar;
      inputTemplate._parentVisuParamVar = _parentVisuParamVar;
      inputTemplate._keyCodeParamVar = _keyCodeParamVar;
      inputTemplate._keyModifiersParamVar = _keyModifiersParamVar;
      // Locked variables are appended in order, so the copy's list matches this one, including any
      // repeats.
      inputTemplate._lockedVars.AddRange(_lockedVars);

      return inputTemplate;
    }

    /// <summary>
    /// In release builds the asserts are gone: a missing event name makes the indexer throw
    /// KeyNotFoundException, and a null name throws ArgumentNullException.
    /// </summary>
    internal string MethodByEvent(string eventName)
    {
      System.Diagnostics.Debug.Assert(!string.IsNullOrEmpty(eventName), "!string.IsNullOrEmpty(eventName)");
      System.Diagnostics.Debug.Assert(_event2Method.ContainsKey(eventName), "_event2Method.ContainsKey(eventName)");
      return _event2Method[eventName];
    }

    internal string MethodByHotkey(IHotkey hotkey)
    {
      System.Diagnostics.Debug.Assert(hotkey != null, "hotkey != null");
      // ReactToKeyDown selects the direction: true returns the key-down method and false returns
      // the key-up one.
      return MethodByHotkeyDirection(hotkey.ReactToKeyDown);
    }

    internal string MethodByHotkeyDirection(bool down)
    {
      // Either method is null until its setter has been called.
      if (down)
      {
        return _hotkeyDownMethod;
      }
      return _hotkeyUpMethod;
    }

    /// <summary>
    /// Dictionary.Add throws ArgumentException if the event name, compared without regard to case,
    /// is already mapped.
    /// </summary>
    internal void AddEvent2MethodMapping(string eventName, string methodName)
    {
      // hint: duplicates should not occur
      _event2Method.Add(eventName, methodName);
    }

    internal void SetHotkeyDownMethod(string method)
    {
      SetHotkeyMethod(method, ref _hotkeyDownMethod);
    }

    internal void SetHotkeyUpMethod(string method)
    {
      SetHotkeyMethod(method, ref _hotkeyUpMethod);
    }

    /// <summary>
    /// Both hotkey setters use this method; the ref parameter lets one non-empty assert guard the
    /// writes to either field.
    /// </summary>
    private void SetHotkeyMethod(string method, ref string methodDest)
    {
      System.Diagnostics.Debug.Assert(!string.IsNullOrEmpty(method), "!string.IsNullOrEmpty(method)");
      methodDest = method;
    }

    internal string ElemNrVar
    {
      get { return _elemNrVar; }
      set { _elemNrVar = value; }
    }

    internal string OwningElemVar
    {
      get { return _owningElemVar; }
      set { _owningElemVar = value; }
    }

    internal string ParentVisuVar
    {
      get { return _parentVisuVar; }
      set { _parentVisuVar = value; }
    }

    internal string ClientDataVar
    {
      get { return _clientDataVar; }
      set { _clientDataVar = value; }
    }

    internal string MousePosVar
    {
      get { return _mousePosVar; }
      set { _mousePosVar = value; }
    }


    /// <summary>
    /// This name and the two key parameter names below are not part of the SpecialVars view.
    /// </summary>
    internal string ParentVisuParamVar
    {
      get { return _parentVisuParamVar; }
      set { _parentVisuParamVar = value; }

    }

    internal string KeyCodeParamVar
    {
      get { return _keyCodeParamVar; }
      set { _keyCodeParamVar = value; }

    }

    internal string KeyModifiersParamVar
    {
      get { return _keyModifiersParamVar; }
      set { _keyModifiersParamVar = value; }

    }

    /// <summary>
    /// Names are not deduplicated; adding the same name twice stores it twice.
    /// </summary>
    internal void AddLockedVar(string var)
    {
      System.Diagnostics.Debug.Assert(!string.IsNullOrEmpty(var), "!string.IsNullOrEmpty(var)");
      _lockedVars.Add(var);
    }

    /// <summary>
    /// Returns the list itself rather than a snapshot, so later AddLockedVar calls show up through
    /// a reference obtained earlier.
    /// </summary>
    internal IEnumerable<string> LockedVars
    {
      get { return _lockedVars; }
    }

    /// <summary>
    /// Each getter forwards to the matching template property at the moment of access, so the view
    /// holds no state besides the template reference.
    /// </summary>
    private class SpecialVariables : IInputSpecialVariables
    {
      private readonly InputHandlingFunctionBlockTemplate _template;

      internal SpecialVariables(InputHandlingFunctionBlockTemplate template)
      {
        System.Diagnostics.Debug.Assert(template != null, "template != null");
        _template = template;
      }

      #region IInputSpecialVariables Members

      public string ElementNumberVariable
      {
        get { return _template.ElemNrVar; }
      }

      public string OwningElementVariable
      {
        get { return _template.OwningElemVar; }
      }

      public string ParentVisuVariable
      {
        get { return _template.ParentVisuVar; }
      }

      public string ClientDataVariable
      {
        get { return _template.ClientDataVar; }
      }

      public string MousePositionVariable
      {
        get { return _template.MousePosVar; }
      }

      #endregion
    }
  }
}
