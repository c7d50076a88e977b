// Namespaces of the project that files import and that supply nothing (their classes are not part of
// this code), declared empty so that those using lines compile.
namespace BeldeVia { }
namespace Vellavel { }
namespace LANLARO.CloudSaveScripts { }
namespace LANLARO.DataClass.JsonTemplates { }
namespace LANLARO.BonusScripts { }
namespace ELRANEX { }
namespace TableToData { }
namespace cfg { }
namespace Wnd { }
namespace CatProject { }
namespace CSEffect { }
