/*
 * Runs the private static Compile.GetMappedObjectsCAN through reflection against a Moq parameter
 * set that answers GetParameter for fixed ids. The method fills the given Hashtable with one
 * Compile.myParam per mapped object. The Parameter helper builds each answered parameter from
 * identifier and value pairs, and the method reads those pairs through SubElements.
 */
using System.Collections;
using System.Reflection;
using Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin;
using Moq;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace MotionAndLogic.Tests
{
   /// <summary>The mapping the compile step reads from a CAN slave's PDOs for its axes.</summary>
   public class CompileTests
   {
      /// <summary>
      /// Arguments come in identifier, value pairs, so an odd count throws at elements[i + 1]. No
      /// arguments give a parameter with no sub-elements, and every parameter built here reports
      /// the Value "1".
      /// </summary>
      private static IParameter12 Parameter(params string[] elements)
      {
         var list = new ArrayList();
         for (int i = 0; i < elements.Length; i += 2)
            list.Add(Mock.Of<IDataElement7>(d => d.Identifier == elements[i] && d.Value == elements[i + 1]));
         var subElements = new Mock<IDataElementCollection>();
         // The lambda hands out a new enumerator on each call, so the sub-elements can be walked
         // more than once. A single enumerator returned once would already be exhausted after the
         // first loop.
         subElements.Setup(c => c.GetEnumerator()).Returns(() => list.GetEnumerator());
         return Mock.Of<IParameter12>(p => p.SubElements == subElements.Object && p.Value == "1");
      }

      // One receive PDO in use with two mapped objects: both reach the axes, each with its index and subindex.
      [Fact]
      public void EveryMappedObjectOfACanPdoIsCollected()
      {
         var parameterSet = new Mock<IParameterSet>();
         parameterSet.Setup(s => s.GetParameter(4L)).Returns(Parameter());
         // The values use the IEC 61131-3 base prefix 16#, so "16#201" is a hexadecimal number.
         parameterSet.Setup(s => s.GetParameter(0x01400000L)).Returns(Parameter("numberofentries", "2", "cobid", "16#201"));
         parameterSet.Setup(s => s.GetParameter(0x11600010L)).Returns(Parameter("index", "16#6040", "subindex", "16#00"));
         parameterSet.Setup(s => s.GetParameter(0x11600020L)).Returns(Parameter("index", "16#6060", "subindex", "16#00"));
         var mapList = new Hashtable();

         // If the private method is renamed, GetMethod returns null and Invoke throws
         // NullReferenceException. The argument array must match the method's parameter order.
         typeof(Compile).GetMethod("GetMappedObjectsCAN", BindingFlags.NonPublic | BindingFlags.Static)
            .Invoke(null, new object[] { 4L, 0x01400000L, 0x11600011L, mapList, parameterSet.Object, "1" });

         Assert.Equal(2, mapList.Count);
         // The entry for the second mapped object sits under key 0x11600021. Its IndexSubindex is
         // 0x6060 × 65536 = 1616904192, written in decimal: the index lands in the upper 16 bits,
         // and with subindex 0 the lower 16 bits stay 0.
         Assert.Equal((0x6060L * 65536).ToString(), ((Compile.myParam)mapList[0x11600021L]).IndexSubindex);
      }
   }
}
