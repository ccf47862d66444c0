// Stand-in pieces of the IDE platform (the host, not rebuilt) that the LES adapter plug-in (623)
// uses. Called members only.

namespace PELTELOR.ElreVia.Core.Online
{
   public static class ContentAlignmentsOfTheLesAdapter
   {
      extension(ContentAlignment)
      {
         /// <summary>Content that starts one byte after a multiple of four bytes.</summary>
         public static ContentAlignment Align41 => new ContentAlignment(4, 1);

         /// <summary>Content that starts three bytes after a multiple of four bytes.</summary>
         public static ContentAlignment Align43 => new ContentAlignment(4, 3);
      }
   }
}
