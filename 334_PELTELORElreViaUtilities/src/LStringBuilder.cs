/*
 * Holds one StringBuilder and forwards every call to it. Each editing method returns this wrapper
 * rather than the inner builder, so calls chain on LStringBuilder, and ToString gives the
 * accumulated text.
 */
using System.Text;

namespace PELTELOR.ElreVia.Utilities
{
   /// <summary>
   /// The platform's string builder (StringBuilder is sealed, so it wraps one).
   /// </summary>
   public class LStringBuilder
   {
      /// <summary>
      /// Each constructor creates this builder and nothing replaces it, so all edits accumulate in
      /// the same buffer.
      /// </summary>
      private readonly StringBuilder _sb;

      public LStringBuilder()
      {
         _sb = new StringBuilder();
      }

      public LStringBuilder(int nCapacity)
      {
         _sb = new StringBuilder(nCapacity);
      }

      public LStringBuilder(string value)
      {
         _sb = new StringBuilder(value);
      }

      /// <summary>
      /// Starts with value's text. nCapacity is only the initial size, and the buffer grows past it
      /// as needed.
      /// </summary>
      public LStringBuilder(string value, int nCapacity)
      {
         _sb = new StringBuilder(value, nCapacity);
      }

      public char this[int nIndex]
      {
         get { return _sb[nIndex]; }
         set { _sb[nIndex] = value; }
      }

      public int Length
      {
         get { return _sb.Length; }
         // Setting a shorter length cuts the text; setting a longer one pads it with '\0'
         // characters.
         set { _sb.Length = value; }
      }

      public LStringBuilder Clear()
      {
         _sb.Clear();
         return this;
      }

      public LStringBuilder Append(string value)
      {
         _sb.Append(value);
         return this;
      }

      public LStringBuilder Append(char value)
      {
         _sb.Append(value);
         return this;
      }

      /// <summary>
      /// Appends the object's ToString text; a null value adds nothing.
      /// </summary>
      public LStringBuilder Append(object value)
      {
         _sb.Append(value);
         return this;
      }

      public LStringBuilder Remove(int nStartIndex, int nLength)
      {
         _sb.Remove(nStartIndex, nLength);
         return this;
      }

      public LStringBuilder Insert(int nIndex, string value)
      {
         _sb.Insert(nIndex, value);
         return this;
      }

      public LStringBuilder Insert(int nIndex, object value)
      {
         _sb.Insert(nIndex, value);
         return this;
      }

      public LStringBuilder Replace(string oldValue, string newValue)
      {
         _sb.Replace(oldValue, newValue);
         return this;
      }

      /// <summary>
      /// Format placeholders use the current culture, as StringBuilder.AppendFormat does without a
      /// format provider.
      /// </summary>
      public LStringBuilder AppendFormat(string format, params object[] args)
      {
         _sb.AppendFormat(format, args);
         return this;
      }

      public LStringBuilder AppendLine()
      {
         _sb.AppendLine();
         return this;
      }

      /// <summary>
      /// Adds Environment.NewLine after value.
      /// </summary>
      public LStringBuilder AppendLine(string value)
      {
         _sb.AppendLine(value);
         return this;
      }

      public override string ToString()
      {
         return _sb.ToString();
      }
   }
}
