// Namespaces that the scripts import and no line of them needs.
namespace zaltanix.coreserver.engine { }
namespace zaltanix.corebase.user { }
namespace zaltanix.kernel { }
namespace zaltanix.coreserver.calls.user { }
namespace zaltanix.coreserver.util { }
namespace Zaltanix.Game { }
namespace zaltanix.buildings { }
namespace zaltanix.staticdata.third { }
namespace zaltanix.corebase.List { }
