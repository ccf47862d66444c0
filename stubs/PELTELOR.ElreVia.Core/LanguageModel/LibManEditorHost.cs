// Stand-in for the IDE platform's pieces that the library manager editor (573) uses and no part holds: the
// declaration tokens of the language model's pre-compile utilities (a plain text, an expression or a user-defined
// type of a declaration) and the link-label control that shows them. Called members only.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
   /// <summary>A token of a declaration as the pre-compile utilities give it.</summary>
   public interface IAttributedString
   {
      string Text { get; }
   }

   /// <summary>A token that is plain text (keywords, names, punctuation).</summary>
   public interface IPlainTextAttributedString : IAttributedString { }

   /// <summary>A token that is an expression; Available tells whether what it names can be found.</summary>
   public interface IExpressionAttributedString : IAttributedString
   {
      IExpression Expression { get; }
      bool Available { get; }
   }

   /// <summary>A token that names a user-defined type; Available tells whether the type can be found.</summary>
   public interface IUserdefTypeAttributedString : IAttributedString
   {
      IUserdefType UserdefType { get; }
      bool Available { get; }
   }
}

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
   using PELTELOR.ElreVia.Core.LanguageModel;

   public partial interface IPreCompileUtilities11
   {
      IEnumerable<IAttributedString> GetSignatureDeclarationTokens(ISignature signature, Guid appGuid, ILMPreCompileSet preCompileSet, ISignature signatureForCreatingScope);
      IEnumerable<IAttributedString> GetPropertyDeclarationTokens(IVariable variable, ISignature getter, ISignature setter, ILMPreCompileSet preCompileSet, ISignature signatureForCreatingScope);
      IEnumerable<IAttributedString> GetTypeDeclarationTokens(IType type, ILMPreCompileSet preCompileSet, ISignature scope);
      IEnumerable<IAttributedString> GetExpressionTokens(IExpression expression, ILMPreCompileSet preCompileSet, ISignature scope);
   }
}

namespace PELTELOR.ElreVia.Controls.Controls
{
   /// <summary>
   /// Shows the tokens of a content provider in a row; a link token is underlined and hands a click on it to the
   /// provider.
   /// </summary>
   public class LinkLabelControl : FlowLayoutPanel
   {
      private ILinkLabelControlContentProvider _provider;

      public LinkLabelControl()
      {
         WrapContents = true;
         AutoScroll = true;
      }

      public void SetContent(ILinkLabelControlContentProvider provider)
      {
         _provider = provider;
         SuspendLayout();
         Controls.Clear();
         foreach (AttributedString token in provider?.GetStringTokens() ?? Enumerable.Empty<AttributedString>())
         {
            AttributedString current = token;
            if (current.DrawAsLinkLabel)
            {
               var link = new LinkLabel { Text = current.Text, AutoSize = true, Margin = Padding.Empty };
               link.LinkClicked += (s, e) => _provider?.LinkLabelClicked(current);
               Controls.Add(link);
            }
            else
            {
               Controls.Add(new Label { Text = current.Text, AutoSize = true, Margin = Padding.Empty });
            }
         }
         ResumeLayout();
      }
   }
}
