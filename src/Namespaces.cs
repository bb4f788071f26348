// Namespaces that the scripts import and no line of them needs.
namespace zaltanix.coreserver.util { }
namespace zaltanix.staticdata.third { }
namespace zaltanix.corebase.List { }
<<<<<<< HEAD
namespace Zaltanix.codilog { }
namespace zaltanix.UISystem { }
=======
>>>>>>> systems
namespace Zaltanix.Core.Game.Rewards { }
namespace Zaltanix.Utils.Condition { }
namespace Zaltanix.Experiments { }
namespace Zaltanix.Core.Game.Systems { }
namespace zaltanix.corebase.inapp { }
namespace Local { }
namespace zaltanix.game.scenes { }
namespace zaltanix.idlecats.domain { }
namespace zaltanix.injection { }
namespace Zaltanix.Core.Game.Base.Systems { }
namespace zaltanix.core.global { }
namespace zaltanix.coreserver.global { }
namespace zaltanix.corebase.global { }
namespace Zaltanix.CoreBase.Scenes { }
namespace Zaltanix.Frameworks.CoreServerSystems { }
namespace Zaltanix.Frameworks.CoreTime { }
namespace Zaltanix.Frameworks.Systems { }
namespace Zaltanix.Core.Game.Base.Contexts { }
namespace Zaltanix.Core.Game.Base.DbLoaders { }
namespace FuncesServer.Global { }
namespace FuncesServer.DbLoaders { }
namespace zaltanix.core.DBLoader { }
namespace Zaltanix.Core.Game.Base.Ecs.Components { }
namespace Zaltanix.Core.Game.Base.Model.Templates { }
namespace Zaltanix.Core.Game.Base.Systems.Factories { }
namespace zaltanix.idlecatsserver.global { }
namespace Zaltanix.Core.Game.Progress.LocalQuests { }
