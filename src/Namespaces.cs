// Namespaces that the scripts import and no line of them needs.
namespace zaltanix.coreserver.engine { }
namespace zaltanix.corebase.user { }
namespace zaltanix.coreserver.calls.user { }
namespace zaltanix.coreserver.util { }
namespace zaltanix.staticdata.third { }
namespace Zaltanix.Core.Game.Rewards { }
namespace Zaltanix.Utils.Condition { }
namespace Zaltanix.Experiments { }
namespace zaltanix.corebase.List { }
