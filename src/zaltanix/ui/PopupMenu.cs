namespace zaltanix.ui
{
    /// <summary>A menu over the others: while it shows it takes the focus and the native back button.</summary>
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
