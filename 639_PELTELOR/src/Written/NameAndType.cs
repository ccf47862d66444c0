// One channel of a safety network variable list: the variable's name, its base type and whether it is
// commented out; its offset goes into the value table unless the channel structure says otherwise.
namespace _3S.ElreVia.Safety.NetVar
{
   internal class NameAndType
   {
      internal NameAndType(string stName, CodeFormatBaseType type, bool bOutCommented)
      {
         Name = stName;
         Type = type;
         OutCommented = bOutCommented;
      }

      internal string Name { get; }

      internal CodeFormatBaseType Type { get; }

      internal bool OutCommented { get; }

      internal bool WriteOffsetIntoValueTable { get; set; } = true;
   }
}
