/*
 * Flies a pooled widget from a start point to its destination with a DOTween move. On arrival it
 * unlocks the matching main menu counter and returns itself to the pool.
 */
using DG.Tweening;
using UnityEngine;
using zaltanix.injection;
using zaltanix.ui;

namespace zaltanix.idlecats
{
    public class FlyingResourceWidget : MonoBehaviour
    {
        public Vector3 destination;
        public float flightTime = 0.8f;

        public void Init(Vector3 position)
        {
            transform.position = position;
            transform.DOMove(destination, flightTime).OnComplete(Arrive);
        }

        private void Arrive()
        {
            MainMenu mainMenu = InjectionSystem.Zenject.Resolve<MenuProvider>().GetMenuNow<MainMenu>("MainMenu");
            // The pool names each object after the resource it was loaded from, so the name tells
            // gems from gold; any other name unlocks nothing.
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
