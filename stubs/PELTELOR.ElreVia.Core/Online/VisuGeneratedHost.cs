// Stand-in for the host pieces the generated visualization's implementation (671) names: the online variable marker its
// local visualization variables carry. Called members only.
namespace PELTELOR.ElreVia.Core.Online
{
   /// <summary>A variable the online manager monitors (the generated visualization's local variables are such).</summary>
   public interface IOnlineVariable
   {
   }
}

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>The language-model calls of the generated visualization (671) in the forms it makes them.</summary>
   public static class VisuGeneratedLanguageModelCalls
   {
      extension(ICompiledType type)
      {
         /// <summary>Whether a value of the type may be given where the other is expected: the same type class, and for
         /// user-defined types the same type.</summary>
         public bool IsCompatible(ICompiledType expectedType)
         {
            if (null == expectedType || type.Class != expectedType.Class)
            {
               return false;
            }
            return type.Class != TypeClass.Userdef || string.Equals(type.ToString(), expectedType.ToString(), System.StringComparison.OrdinalIgnoreCase);
         }
      }

      extension(ICompiledType2 type)
      {
         /// <summary>The stand-in resolves no type through a scope: as <see cref="IsCompatible(ICompiledType)"/>.</summary>
         public bool IsCompatible(ICompiledType expectedType, IScope2 scope) => ((ICompiledType)type).IsCompatible(expectedType);
      }

      extension(PELTELOR.ElreVia.LanguageModelUtilities.IConstantEvaluator evaluator)
      {
         public ILiteralValue Evaluate(IExpression expression) => evaluator.Evaluate(expression.ToString());
      }

      extension(ILiteralValue literal)
      {
         // Whether the integer literal's value fits (the visual object's native element types (666) read the result).
         public bool GetSignedLong(out long value)
         {
            if (literal.KindOf == KindOfLiteral.UnsignedLong)
            {
               value = unchecked((long)literal.UnsignedLong);
               return literal.UnsignedLong <= long.MaxValue;
            }
            value = literal.SignedLong;
            return literal.KindOf == KindOfLiteral.SignedLong;
         }

         public bool GetUnsignedLong(out ulong value)
         {
            if (literal.KindOf == KindOfLiteral.SignedLong)
            {
               value = unchecked((ulong)literal.SignedLong);
               return literal.SignedLong >= 0;
            }
            value = literal.UnsignedLong;
            return literal.KindOf == KindOfLiteral.UnsignedLong;
         }
      }
   }
}

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
   using PELTELOR.ElreVia.Core.LanguageModel;

   /// <summary>The pre-compile calls of the generated visualization (671). The stand-in keeps no evaluation contexts across
   /// projects and has no compiler, so there is no context, and no initial value of a variable is found.</summary>
   public static class VisuGeneratedPreCompileCalls
   {
      extension(IPreCompileUtilities4 utilities)
      {
         public object CreateBufferLibInfo() => null;

         public IEvaluationContext CreateContext3(int nProjectHandle, int nPrimaryProjectHandle, System.Guid objectGuid, object bufferLibInfo) => null;
      }

      extension(IPreCompileUtilities5 utilities)
      {
         public object CreateBufferLibInfo() => null;

         public IEvaluationContext CreateAppSpecificContext3(int nProjectHandle, int nPrimaryProjectHandle, System.Guid applicationGuid, System.Guid objectGuid, object bufferLibInfo) => null;

         /// <summary>Refuses, as the host does for a name it finds no initial value of.</summary>
         public void DetermineInitialValue(IEvaluationContext context, string stVariable, out IExpression expression, out IEvaluationContext valueContext)
         {
            throw new System.ArgumentException("No initial value of " + stVariable + " is known: no compiler is there.", nameof(stVariable));
         }
      }
   }
}

namespace PELTELOR.ElreVia.ImagePool
{
   public static class VisuGeneratedImagePoolCalls
   {
      extension(IImagePoolObject imagePool)
      {
         /// <summary>Whether the pool holds an image of the id, and where.</summary>
         public bool ContainsID(string stId, out int nIndex)
         {
            for (nIndex = 0; nIndex < imagePool.Count; nIndex++)
            {
               if (string.Equals(imagePool[nIndex].ID, stId, System.StringComparison.OrdinalIgnoreCase))
               {
                  return true;
               }
            }
            nIndex = -1;
            return false;
         }
      }
   }
}

namespace PELTELOR.ElreVia.Controls.Controls
{
   public static class VisuGeneratedNamedColorCalls
   {
      extension(object namedColor)
      {
         /// <summary>The name a named colour (as <see cref="NamedColorHelper"/> passes it) is stored under.</summary>
         public string GetCanonicalName() => NamedColorHelper.GetCanonicalName((object[])namedColor);
      }
   }
}
