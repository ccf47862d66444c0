namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using PELTELOR.ElreVia.Core.LanguageModel;
  using PELTELOR.ElreVia.VisualElem;

  /// <summary>
  /// <remarks>Sie muss eine eigene Klasse sein, weil über den Aufruf der Methode
  /// GetCode() der von der Klasse gehaltene <see cref="FunctionBlock"/> wieder free'ed wird. 
  /// Wenn man das als enclosing Methode machen würde, hätte eine erneuter Aufruf 
  /// innerhalb der selben Instanzmethode zu einem NullPointerException geführt.</remarks>
  /// </summary>
  [DebuggerDisplay("InputHandlingFB: {_fb.Name}")]
  internal class InputHandlingFB
  {
    FunctionBlock _fb;
    /// <summary>
    /// Method wrappers are keyed by name without regard to case, so "OnClick" and "onclick" share
    /// one wrapper and one underlying method.
    /// </summary>
    Dictionary<string, InputHandlingFBMethod> _methods = new Dictionary<string, InputHandlingFBMethod>(StringComparer.OrdinalIgnoreCase);

    public InputHandlingFB(FunctionBlock fb)
    {
      Debug.Assert(fb != null, "fb != null");
      _fb = fb;
    }

    /// <summary>
    /// Der Funktionsbaustein, der später exportiert werden soll.
    /// </summary>
    internal FunctionBlock FunctionBlock { get { return _fb; } }

    /// <summary>
    /// Die Methode, die das Feldtechnikaktion-Handling bündelt.
    /// </summary>
    internal FTHandlingMethod MethodFTParams { get; set; }


    #region MethodHandling

    /// <summary>
    /// Returns the same wrapper for repeated calls with one name; the first call creates it from
    /// the function block's method of that name.
    /// </summary>
    internal InputHandlingFBMethod GetMethod(string name)
    {
      InputHandlingFBMethod r;
      if (!_methods.TryGetValue(name, out r))
      {
        r = new InputHandlingFBMethod(_fb.GetMethod(name));
        _methods.Add(name, r);
      }

      return r;
    }

    #endregion // MethodHandling


    #region CodeGeneration

    internal IEnumerable<InputHandlingFBMethod> UsedMethods { get { return _methods.Values; } }

    /// <summary>
    /// Richtet den codebefüllten funktionsCodebefüllten Funktionsbaustein zu und gibt ihn zurück. (Free)
    /// </summary>
    internal FunctionBlock GetCode(int projectHandle, LanguageModelHelper lmHelp, InputHandlingVariableDeclarationTable_Base variables)
    {
      Debug.Assert(lmHelp != null, "lmHelp != null");
      Debug.Assert(variables != null, "variables != null");

      // Every generated block derives from VisuFbInputBase2, set again on each call to GetCode.
      _fb.BaseExpression = lmHelp.Builder.CreateVariableExpression(null, "VisuFbInputBase2");

      // Zu entfernende Methoden bestimmen (hinzufügen)
      HashSet<Guid> languageModelObjectsToRemove = new HashSet<Guid>();
      // Every existing method and property starts as a removal candidate; only those that receive
      // an implementation below are taken off the set.
      foreach (Method m in _fb.Methods)
        languageModelObjectsToRemove.Add(m.LanguageModelGuid);
      foreach (Property p in _fb.Properties)
        languageModelObjectsToRemove.Add(p.LanguageModelGuid);

      // Standard Baustein-Methoden implementieren
      foreach (InputHandlingFBMethod methodBuilder in UsedMethods)
      {
        // The instance-lazies flag is looked up per method name, so each method carries the
        // attribute only when its own name asks for it.
        methodBuilder.FillUnderlyingMethod(lmHelp, variables.UsingInstanceLazies(methodBuilder.Method.Name));
        // libsurge.bugs.154: Entfernt werden alle Methoden, die eine Implementierung bekommen haben
        languageModelObjectsToRemove.Remove(methodBuilder.Method.LanguageModelGuid);
      }

      // Alte Methoden entfernen: libsurge.bugs.154
      _fb.RemoveUnusedMethods();
      // The language model entries of the leftover candidates are removed only after the unused
      // methods and properties are gone from the block.
      _fb.RemoveUnusedProperties();
      // LanguageModel Guids entfernen 
      foreach (Guid g in languageModelObjectsToRemove)
        LanguageModelUtils.RemoveLanguageModelOfObject(projectHandle, g);

      // The block is handed to the caller here; this class does not reuse it after GetCode.
      return _fb;
    }

    #endregion // CodeGeneration
  }
}
