using zaltanix.ui;
using UnityEngine;
using Zenject;
using Zaltanix.Messaging;
using zaltanix.ui.events;

namespace zaltanix.idlecats {
	/**
	 * BasicMenu which implements native back button functionality
	 */
	public class IdleCatsBasicMenu : BasicMenu {
		[Inject]
		protected MenuProvider _menuProvider;

		[Inject]
		private IMessageBus _messageBus;
		
		public string closeSound;
		
		//la key del menu al que voy a enviar al usuario cuando cierro este menu que no es el menu principal.
		public string backToMenu = string.Empty;
		
		public override void OnNativeBackButtonClick() {
			if (!string.IsNullOrEmpty(backToMenu)) {
				_menuProvider.GetMenu<IdleCatsBasicMenu>(backToMenu, delegate(IdleCatsBasicMenu menu) {
					_menuController.ShowMainMenu(menu, true);
				});
				
			}
			else {
				QuitGameAlert();
			}
		}

		private void QuitGameAlert() {
			_messageBus.Notify<EventShowQuitDialog>(new EventShowQuitDialog());
		}

		public override void OnCloseButtonClick() {
			base.OnCloseButtonClick();
		}
	}
}
