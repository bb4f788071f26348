namespace Zaltanix.Core.Game.Base.Model.Inbox
{
    public class InBoxModel { }
}
