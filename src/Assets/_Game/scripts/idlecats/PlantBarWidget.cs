/*
 * Farm bar widget whose button icon comes from the farm's static model and which starts and stops
 * an evolution particle effect.
 */
using TMPro;
using UnityEngine;
using Zaltanix.Core.Game.AssetsProviders;
using Zenject;

namespace zaltanix.idlecats
{
    public class PlantBarWidget : ShownWidget
    {
        [Inject]
        private IAssetProvider _assetProvider;

        public RadioButton button;
        public TextMeshProUGUI plantsLabel;
        public ParticleSystem evolutionFx;

        public void SetFarmModel(FarmModel farmModel)
        {
            button.icon.sprite = _assetProvider.ProvideResourceByName<Sprite>(farmModel.staticModel.icon);
        }

        public void ShowEvolutionFx()
        {
            // The isPlaying check keeps repeated calls from restarting an effect that is already
            // running.
            if (!evolutionFx.isPlaying) evolutionFx.Play();
        }

        public void HideEvolutionFx()
        {
            evolutionFx.Stop();
        }
    }
}
