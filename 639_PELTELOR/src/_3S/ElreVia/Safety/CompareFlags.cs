// The marks a safety table gets when it is compared with another version: a line's or cell's content changed or
// inserted, and the number of lines deleted before and after a line; a cell carries its content with its marks.
namespace _3S.ElreVia.Safety
{
   public class CompareFlags
   {
      public bool Changed { get; set; }

      public bool Inserted { get; set; }

      public int DeletedBefore { get; set; }

      public int DeletedAfter { get; set; }
   }

   public class StringWithCompareFlags
   {
      public string Content { get; set; } = string.Empty;

      public bool Changed { get; set; }

      public bool Inserted { get; set; }
   }

   public class BoolWithCompareFlags
   {
      public bool Content { get; set; }

      public bool Changed { get; set; }

      public bool Inserted { get; set; }
   }
}
