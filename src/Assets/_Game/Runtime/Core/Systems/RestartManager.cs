/*
 * Restarts the game by saving through SaveSystem first, so current progress is kept, and then
 * reloading the Main scene.
 */
using UnityEngine.SceneManagement;
using Zenject;

namespace zaltanix.idlecats
{
    public class RestartManager
    {
        public const string MAIN_SCENE = "Main";

        [Inject] private SaveSystem _saveSystem;

        public void Restart()
        {
            _saveSystem.Save();
            SceneManager.LoadScene(MAIN_SCENE);
        }
    }
}
