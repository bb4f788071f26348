using DG.Tweening;
using UnityEngine;
using zaltanix.injection;
using zaltanix.ui;

namespace zaltanix.idlecats
{
    /// <summary>A won resource (gold, gems, a booster) flying from where it was won to its counter, then back to the pool.</summary>
    public class FlyingResourceWidget : MonoBehaviour
    {
        public Vector3 destination;
        public float flightTime = 0.8f;

        public void Init(Vector3 position)
        {
            transform.position = position;
            transform.DOMove(destination, flightTime).OnComplete(Arrive);
        }

        /// <summary>On arrival the main menu's counter, locked while the resource was won, shows the new amount.</summary>
        private void Arrive()
        {
            MainMenu mainMenu = InjectionSystem.Zenject.Resolve<MenuProvider>().GetMenuNow<MainMenu>("MainMenu");
            if (name == "FlyingGemsWidget")
            {
                mainMenu.UnlockGems();
            }
            else if (name == "FlyingGoldWidget")
            {
                mainMenu.UnlockMoney();
            }
            WidgetPool.instance.returnObject(gameObject);
        }
    }
}
