// Stand-in namespaces: these third-party packages (PureMVC, More Effective Coroutines, Battlehub
// Dispatcher) are only imported by src/ files, which use nothing from them.
namespace PureMVC.Interfaces { }
namespace PureMVC.Patterns.Proxy { }
namespace MovementEffects { }
namespace Battlehub.Dispatcher { }
