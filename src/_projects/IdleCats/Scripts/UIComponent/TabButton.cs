/*
 * A radio button for a farm tab, styled from its farm when shown; SetFarmModel must come first.
 */
using UnityEngine;
using UnityEngine.UI;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils;
using Zenject;

namespace zaltanix.idlecats
{
    public class TabButton : RadioButton
    {
        public Image frame;

        [Inject]
        private ColorLibrary _colorLibrary;

        [Inject]
        private IAssetProvider _assetProvider;

        public FarmModel farmModel { get; private set; }

        public void SetFarmModel(FarmModel newFarmModel)
        {
            farmModel = newFarmModel;
        }

        public void Show()
        {
            gameObject.SetActive(true);
            // Colors and icons are looked up by composed names: type_index 2 reads the color
            // farmTab2, and an icon named x at level 3 loads the sprite x_3.
            frame.color = _colorLibrary.GetAssociatedColor("farmTab" + farmModel.staticModel.type_index);
            icon.sprite = _assetProvider.ProvideResourceByName<Sprite>(farmModel.staticModel.icon + "_" + farmModel.dynamicModel.level);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
