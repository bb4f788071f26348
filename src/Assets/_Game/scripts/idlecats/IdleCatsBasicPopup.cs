/*
 * Popup that adds open and close UI sounds, set per instance, to the base popup's animation-start
 * handlers, running the base behaviour first.
 */
using zaltanix.ui;
using Zenject;

namespace zaltanix.idlecats {
	public class IdleCatsBasicPopup : PopupMenu {
		[Inject]
		private MusicSystem _musicSystem;
		
		public string openSound;
		public string closeSound;
		public void OnPopupInAnimationStart() {
			base.OnPopupInAnimationStart();
			_musicSystem.PlayUISound("ui_menu_open", openSound);
		}

		public void OnPopupOutAnimationStart() {
			base.OnPopupOutAnimationStart();
			_musicSystem.PlayUISound("ui_menu_close", closeSound);
		}
	}
}
