// Stand-in for the TCI support COM server's contract: the server itself is an outside program that is not rebuilt.

namespace TCISupportCOMServer
{
   /// <summary>The COM server's registration as the tools calling back into the engineering environment find it.</summary>
   public static class Contract
   {
      /// <summary>The ProgID the server registers its COM class under.</summary>
      public const string ProgID = "TCISupportCOMServer.ComServer";

      public static string GetProgID()
      {
         return ProgID;
      }
   }
}
