/*
 * The first test emits a plug-in assembly at run time into a temporary PlugIns folder, carrying a
 * licence attribute and a GuidAttribute. It then points ComponentManager at that folder, builds
 * the plug-in cache, and checks that the plug-in appears in the fast list but not in the offered
 * one. The other two tests replace Console.In and Console.Out with scripted answers for
 * ConsoleMessageService prompts and restore both in finally.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Main;
using Xunit;

namespace MainAndUserManagement.Tests
{
    public class MainTests
    {
        [Fact]
        public void StartUpLeavesOutAPlugInWhoseCodeMeterLicenceIsMissing()
        {
            string root = Path.Combine(Path.GetTempPath(), "MainAndUserManagement-" + Guid.NewGuid().ToString("N"));
            string plugIns = Path.Combine(root, "PlugIns");
            Directory.CreateDirectory(plugIns);
            // A plug-in protected by a CodeMeter licence: scheme, product codes, feature code, shop and activation links.
            Guid plugInGuid = Guid.NewGuid();
            string name = "Protected" + plugInGuid.ToString("N");
            // The assembly is created for saving, with the PlugIns folder as its output directory.
            var asm = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName(name) { Version = new Version(1, 0, 0, 0) }, AssemblyBuilderAccess.Save, plugIns);
            ModuleBuilder module = asm.DefineDynamicModule(name, name + ".dll");
            // The attribute type is defined inside the emitted assembly under the licensing
            // namespace name, rather than taken from a compiled type.
            TypeBuilder attr = module.DefineType("PELTELOR.ElreVia.Core.Licensing.LicenseProtectionAttribute", TypeAttributes.Public | TypeAttributes.Sealed, typeof(Attribute));
            // The constructor only calls Attribute's protected parameterless constructor, which
            // NonPublic finds, so the string array lives only in the attribute's metadata.
            ConstructorBuilder ctor = attr.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, new[] { typeof(string[]) });
            ILGenerator il = ctor.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Call, typeof(Attribute).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null));
            il.Emit(OpCodes.Ret);
            attr.CreateType();
            asm.SetCustomAttribute(new CustomAttributeBuilder(ctor, new object[] { new[] { "CodeMeter", "1001", "5000304", "https://shop.invalid", "activation.invalid" } }));
            // The GuidAttribute gives the plug-in the identity that the cache lists are checked
            // against.
            asm.SetCustomAttribute(new CustomAttributeBuilder(typeof(System.Runtime.InteropServices.GuidAttribute).GetConstructor(new[] { typeof(string) }), new object[] { plugInGuid.ToString() }));
            // The file name matches the module file defined above, so the saved DLL holds the
            // manifest.
            asm.Save(name + ".dll");

            // The root and the relative plug-ins folder are set statically before the
            // ComponentManager is constructed.
            ComponentManager.SetRootFolder(root);
            ComponentManager.SetRelativePlugInsFolder("PlugIns");
            var componentManager = new ComponentManager();
            componentManager.InitializePlugInCache(null, new SkipUnlicensedPluginsLicensingInitializationReporter(), out bool bLoadError);

            // The dongle stand-in finds no licence, so the plug-in is known but not offered.
            Assert.Contains(plugInGuid, componentManager.PlugInCache.GetPlugInsFast());
            Assert.DoesNotContain(plugInGuid, componentManager.PlugInCache.GetPlugIns());
        }

        [Fact]
        public void ConsolePromptRejectsAnAnswerOutOfRangeAndTakesTheNextOne()
        {
            TextReader oldIn = Console.In;
            TextWriter oldOut = Console.Out;
            var output = new StringWriter();
            try
            {
                // The first answer, 7, is outside the 0 to 1 range of YesNo and is rejected; the
                // prompt then takes 1, which gives No instead of the default Yes.
                Console.SetIn(new StringReader("7\n1\n"));
                Console.SetOut(output);
                var service = new ConsoleMessageService(false);
                Assert.Equal(PromptResult.No, service.Prompt("Overwrite?", PromptChoice.YesNo, PromptResult.Yes));
            }
            finally
            {
                Console.SetIn(oldIn);
                Console.SetOut(oldOut);
            }
            // Choices are listed as "index: label".
            Assert.Contains("0: Yes", output.ToString());
            Assert.Contains("'7' is not valid. Enter a number from 0 to 1.", output.ToString());
        }

        [Fact]
        public void ConsoleMultiSelectMarksTheOnlyItem()
        {
            TextReader oldIn = Console.In;
            TextWriter oldOut = Console.Out;
            bool[] selection;
            try
            {
                // "0" picks the only item and the empty line ends the input.
                Console.SetIn(new StringReader("0\n\n"));
                Console.SetOut(new StringWriter());
                var service = new ConsoleMessageService(false);
                Assert.Equal(PromptResult.OK, service.Prompt("Install?", new object[] { "Pump" }, PromptChoice.OK, PromptResult.OK, out selection));
            }
            finally
            {
                Console.SetIn(oldIn);
                Console.SetOut(oldOut);
            }
            // One flag per offered item, true where the item was picked.
            Assert.Equal(new[] { true }, selection);
        }
    }
}
