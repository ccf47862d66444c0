/*
 * Runs the installer support program on a plug-in assembly built at run time and checks the XML
 * file it writes. Reflection.Emit saves into PlugIns an assembly with a set version and an
 * assembly-level attribute whose full type name is the platform's plug-in GUID attribute. The
 * program is given that assembly's path, the Common folder and the output file names, relative to
 * the test folder. Its output must name the assembly with its version and must contain the GUID.
 */
using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using Xunit;

namespace Programs.Tests
{
    public class CoreInstallerSupportTests
    {
        [Fact]
        public void PlugInInformationIsDumpedForAPlugInAssembly()
        {
            string folder = ProgramRunner.NewFolder();
            string plugins = Path.Combine(folder, "PlugIns");
            Directory.CreateDirectory(plugins);
            Directory.CreateDirectory(Path.Combine(folder, "Common"));
            // A plug-in made for the try: an assembly that carries the platform's plug-in GUID attribute.
            var name = new AssemblyName("Try.plugin") { Version = new Version(1, 2, 3, 4) };
            // Save access with PlugIns as the directory makes asm.Save write the file into that
            // folder.
            var asm = AppDomain.CurrentDomain.DefineDynamicAssembly(name, AssemblyBuilderAccess.Save, plugins);
            var module = asm.DefineDynamicModule("Try.plugin", "Try.plugin.dll");
            // The attribute type is declared inside the plug-in itself under the platform
            // attribute's full name. It has no field, so the GUID exists only as the constructor
            // argument stored with the assembly's attribute.
            var attr = module.DefineType("_3S.ElreVia.Core.Components.PlugInGuidAttribute", TypeAttributes.Public | TypeAttributes.Sealed, typeof(Attribute));
            var ctor = attr.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, new[] { typeof(string) });
            var il = ctor.GetILGenerator();
            // The constructor only calls Attribute's protected parameterless constructor and
            // ignores its string argument.
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Call, typeof(Attribute).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null));
            il.Emit(OpCodes.Ret);
            // The type must be completed before the assembly is saved.
            attr.CreateType();
            asm.SetCustomAttribute(new CustomAttributeBuilder(ctor, new object[] { "6f1d2a3c-0b4e-4a5f-9c8d-7e6f5a4b3c2d" }));
            asm.Save("Try.plugin.dll");

            int exitCode = ProgramRunner.Run("_3S.ElreVia.CoreInstallerSupport.exe",
                "PlugIns/Try.plugin.dll Common info.xml errors.txt", folder, out string output);

            // When the program wrote an errors file, the failure message includes it.
            Assert.True(exitCode == 0, output + (File.Exists(Path.Combine(folder, "errors.txt")) ? File.ReadAllText(Path.Combine(folder, "errors.txt")) : ""));
            string info = File.ReadAllText(Path.Combine(folder, "info.xml"));
            // The version set on the AssemblyName must appear in the dumped full name.
            Assert.Contains("<AssemblyName>Try.plugin, Version=1.2.3.4", info);
            Assert.Contains("<Guid>6f1d2a3c-0b4e-4a5f-9c8d-7e6f5a4b3c2d</Guid>", info);
        }
    }
}
