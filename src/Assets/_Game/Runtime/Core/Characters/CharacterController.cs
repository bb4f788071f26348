/*
 * Holds a character's type, animator and the runtime state other systems keep on it, and plays its
 * actions by name.
 */
using UnityEngine;

namespace zaltanix.idlecats
{
    public class CharacterController : MonoBehaviour
    {
        /// <summary>
        /// MainScene maps the farmer prefab names to FARMER and every other name to the member
        /// matching its upper-cased form.
        /// </summary>
        public enum eType
        {
            FARMER,
            MANAGER,
            MAYOR,
            MECHANIC,
            SCIENTIST
        }

        public enum eAction
        {
            Idle,
            Tired,
            Work,
            Work1,
            Work2,
            Run,
            Break1,
            Break2
        }

        public eType type;
        public Animator animator;
        public Transform cachedTransform;

        /// <summary>
        /// These fields are hidden in the inspector and only set while the game runs.
        /// </summary>
        [HideInInspector] public eAction currentAction;
        [HideInInspector] public float timeLeft;
        [HideInInspector] public Transform targetSpot;
        [HideInInspector] public bool isNormalDirection;
        [HideInInspector] public FarmModel farmModel;
        [HideInInspector] public GameFarmModel currentFarm;
        [HideInInspector] public GameCropModel currentCrop;

        public void Enable()
        {
            gameObject.SetActive(true);
            animator.speed = 1;
        }

        public void PlayAction(eAction action)
        {
            currentAction = action;
            // The animator state must be named exactly like the eAction member. Playing on layer 0
            // from normalized time 0 restarts the state even if it is already playing.
            animator.Play(action.ToString(), 0, 0);
        }
    }
}
