/*
 * A component holding one object reference and no behaviour.
 */
using UnityEngine;

namespace zaltanix.input
{
    public class FilteredInputModule : MonoBehaviour
    {
        public GameObject clickableObject;
    }
}
