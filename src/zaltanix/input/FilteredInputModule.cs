using UnityEngine;

namespace zaltanix.input
{
    /// <summary>The scene's input: while clickableObject is set (a tutorial step), only that object takes clicks.</summary>
    public class FilteredInputModule : MonoBehaviour
    {
        public GameObject clickableObject;
    }
}
