/*
 * Full-screen popup showing the icon and localized name of a farm's fruit at its current evolution
 * level; SetFarmModel must be called before it animates in. It cannot be dismissed by tapping the
 * background, and the native back button opens the quit alert instead of closing it.
 */
namespace zaltanix.idlecats
{
	using UnityEngine;
	using UnityEngine.UI;
	using TMPro;
	using Zaltanix.Core.Game.AssetsProviders;
	using Zenject;
	using zaltanix.ui;

	public class EvolutionLoadingScreen : PopupMenu
	{
		public Image icon;
		public TextMeshProUGUI fruitNameLabel;
		
		[Inject]
		private IAssetProvider _assetProvider;

		private FarmModel _farmModel;

		public void SetFarmModel (FarmModel farmModel)
		{
			this._farmModel = farmModel;
		}

		public void OnInAnimationStart ()
		{
			int farmIndex = this._farmModel.staticModel.type_index;
			string spriteName = this._farmModel.staticModel.icon + "_evolution_" + this._farmModel.dynamicModel.level;
			icon.sprite = _assetProvider.ProvideResourceByName<Sprite>(spriteName);

			string fruitNameLanguageKey = "FRUIT_" + farmIndex + "_" + this._farmModel.dynamicModel.level;
			this.fruitNameLabel.text = Language.Get(fruitNameLanguageKey, "FRUITS");
		}

		public void OnOutAnimationStart ()
		{
			this._farmModel = null;
		}

		public override void OnPopupBackgroundClick ()
		{
			// Do Nothing
		}
		
		public override void OnNativeBackButtonClick ()
		{
			NativeBackButtonController.ShowQuitAlert();
		}
	}
}
