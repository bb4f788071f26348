using DG.Tweening;
using UnityEngine;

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
            transform.DOMove(destination, flightTime).OnComplete(() => WidgetPool.instance.returnObject(gameObject));
        }
    }
}
