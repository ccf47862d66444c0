using System;
using System.Text;

namespace PELTELOR.ElreVia.Utilities
{
   /// <summary>
   /// Reads one answer from the console, character by character, through a filter and an optional key handler.
   /// </summary>
   public static class ConsoleUtils
   {
      /// <summary>What a key handler makes of a key.</summary>
      public enum ProcessState
      {
         /// <summary>The key is handled as usual: kept when the filter allows it.</summary>
         CollectData,
         /// <summary>The key is dropped.</summary>
         Reject,
         /// <summary>The input ends with the buffer as it is.</summary>
         Accept
      }

      public static string ReadLine(bool bCancellable, Func<char, bool> isAllowed)
      {
         return ReadLine(bCancellable, isAllowed, false, null);
      }

      /// <summary>
      /// Reads up to the end of the line and returns the allowed characters, or null when the input is
      /// cancelled (Escape or the end of the input) and cancelling is allowed. The console echoes what
      /// it reads, so bMaskInput has nothing to hide.
      /// </summary>
      public static string ReadLine(bool bCancellable, Func<char, bool> isAllowed, bool bMaskInput, Func<StringBuilder, ConsoleKeyInfo, ProcessState> keyHandler)
      {
         var buffer = new StringBuilder();
         while (true)
         {
            int nChar = Console.In.Read();
            if (nChar == -1 || nChar == 27)
            {
               if (bCancellable)
               {
                  return null;
               }
               if (nChar == -1)
               {
                  return buffer.ToString();
               }
               continue;
            }
            char ch = (char)nChar;
            if (ch == '\n')
            {
               return buffer.ToString();
            }
            if (ch == '\r')
            {
               continue;
            }
            var key = new ConsoleKeyInfo(ch, (ConsoleKey)char.ToUpperInvariant(ch), false, false, false);
            ProcessState state = keyHandler != null ? keyHandler(buffer, key) : ProcessState.CollectData;
            if (state == ProcessState.Accept)
            {
               // the rest of the line belongs to this answer
               Console.In.ReadLine();
               return buffer.ToString();
            }
            if (state == ProcessState.CollectData)
            {
               if (ch == '\b')
               {
                  if (buffer.Length > 0)
                  {
                     buffer.Length--;
                  }
               }
               else if (isAllowed == null || isAllowed(ch))
               {
                  buffer.Append(ch);
               }
            }
         }
      }
   }
}
