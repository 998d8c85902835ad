using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using EllaVan.SharedProviderModulesController;
using Xunit;

namespace EllaVan.SharedProviderModulesController.Tests
{
    public class SharedModulesControllerTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "SharedModules" + Guid.NewGuid().ToString("N"));

        public SharedModulesControllerTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        // A module the test makes itself, so that nothing else has loaded it before.
        private string MakeModule()
        {
            string name = "SharedModule" + Guid.NewGuid().ToString("N");
            AssemblyBuilder builder = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName(name), AssemblyBuilderAccess.Save, _folder);
            builder.DefineDynamicModule(name, name + ".dll").DefineType("Marker", TypeAttributes.Public).CreateType();
            builder.Save(name + ".dll");
            return name;
        }

        private static bool IsLoaded(string name)
        {
            return AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name == name && !a.IsDynamic);
        }

        [Fact]
        public void LoadsTheModulesThatSharedModulesXmlLists()
        {
            string relative = MakeModule();
            string absolute = MakeModule();
            File.WriteAllText(Path.Combine(_folder, "SharedModules.xml"),
                "<SharedModules>" +
                "<SharedModule><Path>" + relative + ".dll</Path></SharedModule>" +
                "<SharedModule><Path isRelativePath=\"false\">" + Path.Combine(_folder, absolute + ".dll") + "</Path></SharedModule>" +
                "<SharedModule><Path>Missing.dll</Path></SharedModule>" +
                "</SharedModules>");

            SharedModulesController.Load(_folder, _folder);

            Assert.True(IsLoaded(relative));
            Assert.True(IsLoaded(absolute));
        }

        [Fact]
        public void AMissingOrEmptyConfigurationLoadsNothing()
        {
            string module = MakeModule();
            SharedModulesController.Load(_folder, _folder);

            File.WriteAllText(Path.Combine(_folder, "SharedModules.xml"), "");
            SharedModulesController.Load(_folder, _folder);
            Assert.Throws<ArgumentException>(() => SharedModulesConfigurationController.Load(Path.Combine(_folder, "SharedModules.xml")));

            Assert.False(IsLoaded(module));
        }
    }
}
