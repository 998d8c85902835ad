using System.Linq;
using Xunit;

namespace EllaVan.ManagedObjectTypes.Tests
{
    public class ManagedObjectTypesTests
    {
        [Fact]
        public void TheConsoleKnowsFourManagedObjectTypes()
        {
            Assert.Equal(
                new[]
                {
                    "00000000-0000-0000-0000-000000000000 Domain: Active Directory domain",
                    "dca2e67d-081c-47b6-966f-99c4391cfce9 Organization Unit: AD nested container of AD objects",
                    "cf8c0002-b548-48ab-97d1-029bd6e4d6b4 Computer Collection: Collection of AD computer objectss",
                    "7c875c6d-8821-4ba5-8dbb-cc0a10ee2066 Virtual server: Virtualization engine",
                },
                ManagedObjectTypeManager.Collection.Select(item => item.Key + " " + item.Value.Name + ": " + item.Value.Description));
            Assert.All(ManagedObjectTypeManager.Collection, item => Assert.Equal(item.Key, item.Value.Guid));
        }
    }
}
