// Namespaces that 016's files import and that contribute no type: declared empty so the usings resolve.
namespace Ellavan.UAVR.Threading.ConfigurationProcessor { }
namespace Ellavan.UAVR.Threading.Common.TasksLib { }
