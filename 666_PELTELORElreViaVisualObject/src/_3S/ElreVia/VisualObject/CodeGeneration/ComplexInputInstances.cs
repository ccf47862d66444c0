namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
  using System.Collections.Generic;
  using System.Diagnostics;
  using PELTELOR.ElreVia.Core.LanguageModel;
  using PELTELOR.ElreVia.VisualElem;


  internal class ComplexInputInstances
  {
    /// <summary>
    /// A pair of strings; equality requires both to match, while ordering compares the two joined
    /// together.
    /// </summary>
    class Key : System.IComparable<Key>
    {
      readonly string _st1;
      readonly string _st2;

      public Key(string st1, string st2)
      {
        Debug.Assert(st1 != null, "st1 != null");
        Debug.Assert(st2 != null, "st2 != null");

        _st1 = st1;
        _st2 = st2;
      }

      public string String1 { get { return _st1; } }
      public string String2 { get { return _st2; } }

      public override int GetHashCode()
      {
        return _st1.GetHashCode() ^ _st2.GetHashCode();
      }
      public override bool Equals(object obj)
      {
        Key m = obj as Key;
        if (m == null)
          return false;

        return m._st1 == _st1 && m._st2 == _st2;
      }

      public int CompareTo(Key other)
      {
         // Joining the strings means ("ab","c") and ("a","bc") sort as equal even though Equals
         // tells them apart.
         return string.Compare(_st1 + _st2, other._st1 + other._st2) ;
      }
    }

    readonly CodeGenContext _context;
    /// <summary>
    /// One array variable per (function block name, implementation name). The int is the highest
    /// index handed out so far, not the element count.
    /// </summary>
    readonly Dictionary<Key, KeyValuePair<string, int>> _dictArrayDecls = new Dictionary<Key, KeyValuePair<string, int>>();

    /// <summary>
    /// Im Dictionary Liegt Elem-Identifikation + ComplexInput ImplementationNames drin.
    /// Wenn man also eine Instanz eines Elements holen will, macht man es ueber den Identifikationsstring
    /// und den Implementationsnamen.
    /// </summary>
    readonly Dictionary<Key, KeyValuePair<string, int>> _elemIdentAndComplInput2AccessExpression = new Dictionary<Key, KeyValuePair<string, int>>();

    private const string VariablePrefix = "GEN_CI";

    internal ComplexInputInstances(CodeGenContext context)
    {
      Debug.Assert(context != null, "context != null");
      _context = context;
    }

    /// <summary>
    /// Adds the instance.
    /// </summary>
    /// <param name="elem">Das Element, welches in dem Funktionsblock angelegt werden soll.</param>
    /// <param name="inputFbName">Name des Funktionsbausteins</param>
    /// <param name="input">Das Eingabeelement</param>
    public IExpression AddInstance(IVisualElem elem, string inputFbName, IComplexInput input)
    {
      KeyValuePair<string, int> arrayDecl;

      Key key = new Key(inputFbName, input.ImplementationName);
      if (_dictArrayDecls.TryGetValue(key, out arrayDecl))
      {
        // A further element of the same kind takes the next index in the existing array; for
        // example the third element gets index 2.
        arrayDecl = new KeyValuePair<string, int>(arrayDecl.Key, arrayDecl.Value + 1);
        _dictArrayDecls[key] = arrayDecl;
      }else
      {

        // The first element of this kind creates a new uniquely named GEN_CI array and takes index
        // 0.
        string varname = _context.IdentifierGenerator.GetUniqueVariableName(inputFbName, VariablePrefix);

        //Wir brauchen den zweier-Keypair, da wir beim Columns/RowsEditor, an dessen Instanz kommen muessen, ohne das das Element drin ist.
        //Wir geben System.String.Empty uebergeben, welches erlaubt ist, in der Vereinbarung muss die Dimension dann aber 1 reduziert werden.
        arrayDecl = new KeyValuePair<string, int>(varname, 0);
        _dictArrayDecls.Add(key, arrayDecl);
      }

      _elemIdentAndComplInput2AccessExpression[new Key(elem.Identification.ToString(), input.ImplementationName)] = arrayDecl;

      return CreateInstanceAccess(null, arrayDecl.Key, arrayDecl.Value);
    }

    /// <summary>
    /// Creates the instance of an already registered element
    /// </summary>
    /// <param name="parentInstance">The parent instance (may be null).</param>
    /// <param name="elemIdent">The guid of the visual element.</param>
    /// <param name="inputImplName">The name of the implementation of the ComplexInput.</param>
    internal IExpression CreateInstanceAccess(IExpression parentInstance, System.Guid elemIdent, string inputImplName)
    {
      //Aus der abgespeicherten Elementidentifikation und
      Key key = new Key(elemIdent.ToString(), inputImplName);
      // The element must have been registered through AddInstance first.
      Debug.Assert(_elemIdentAndComplInput2AccessExpression.ContainsKey(key), "_elemIdentAndComplInput2AccessExpression.ContainsKey(key)");

      KeyValuePair<string, int> arrayDecl = _elemIdentAndComplInput2AccessExpression[key];
      return CreateInstanceAccess(parentInstance, arrayDecl.Key, arrayDecl.Value);
    }

    private IExpression CreateInstanceAccess(IExpression optParent, string arrayVar, int index)
    {
      Debug.Assert(arrayVar != null, "arrayVar != null");

      IVariableExpression2 v = _context.LMHelp.CreateVarExpr(arrayVar);
      IExpression expr = v;
      // With a parent instance, the access becomes parent.array[index]; otherwise just
      // array[index].
      if (optParent != null)
        expr = _context.LMHelp.Builder.CreateCompoAccessExpression(null, optParent, v);

      return _context.LMHelp.Builder.CreateIndexAccessExpression(null, expr, _context.LMHelp.Builder.CreateLiteralExpression(null, (long)index));
    }

    internal IEnumerable<VarInfo> Declarations
    {
      get
      {
        List<VarInfo> result = new List<VarInfo>();

        List<KeyValuePair<Key, KeyValuePair<string, int>>> lstInfos = new List<KeyValuePair<Key, KeyValuePair<string, int>>>(_dictArrayDecls);

        // Sorting by key gives a fixed declaration order, independent of dictionary order.
        lstInfos.Sort(CompareEntriesByKey);

        foreach (KeyValuePair<Key, KeyValuePair<string, int>> item in lstInfos)
        {
          VarInfo info = VarInfo.Create();
          info.name = item.Value.Key;
          info.vartype = Operator.VarLocal;
          //Achtung!!! Hier ist wirklich die Groesste Zahl und nicht das (groesste Zahl + Plus Eins) Element erwartet!
          info.type = string.Format("ARRAY[0..{0}] OF {1}", item.Value.Value, item.Key.String2);
          result.Add(info);
        }

        return result;
      }
    }

    private int CompareEntriesByKey(
      KeyValuePair<Key, KeyValuePair<string, int>> left,
      KeyValuePair<Key, KeyValuePair<string, int>> right
      )
    {
      return left.Key.CompareTo(right.Key);
    }
  }
}
