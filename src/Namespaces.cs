// Namespaces that the scripts import and no line of them needs.
namespace zaltanix.coreserver.util { }
namespace zaltanix.staticdata.third { }
namespace Zaltanix.Core.Game.Rewards { }
namespace Zaltanix.Utils.Condition { }
namespace Zaltanix.Experiments { }
namespace zaltanix.corebase.List { }
namespace Zaltanix.codilog { }
namespace zaltanix.UISystem { }
namespace Zaltanix.Core.Game.Systems { }
namespace zaltanix.corebase.inapp { }
namespace Local { }
namespace zaltanix.game.scenes { }
namespace zaltanix.idlecats.domain { }
namespace Zaltanix.Core.Game.Progress.LocalQuests { }
namespace zaltanix.coreserver.eventcontrol { }
namespace Zaltanix.Core.Game.Base.Model.GameDynamicData { }
