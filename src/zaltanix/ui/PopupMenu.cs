/*
 * A menu that joins the controller's popups when its in animation starts and leaves when its out
 * animation starts, through messages it sends itself before the base ones.
 */
namespace zaltanix.ui
{
    public class PopupMenu : BasicMenu
    {
        protected override void SendAnimationEvents(bool show)
        {
            SendMessage(show ? "OnPopupInAnimationStart" : "OnPopupOutAnimationStart");
            base.SendAnimationEvents(show);
        }

        public void OnPopupInAnimationStart()
        {
            _menuController.AddPopup(this);
        }

        public void OnPopupOutAnimationStart()
        {
            _menuController.RemovePopup(this);
        }

        public virtual void OnPopupBackgroundClick()
        {
            OnCloseButtonClick();
        }
    }
}
