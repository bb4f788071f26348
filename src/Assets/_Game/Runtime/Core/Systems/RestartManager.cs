using UnityEngine.SceneManagement;

namespace zaltanix.idlecats
{
    public class RestartManager
    {
        public const string MAIN_SCENE = "Main";

        /// <summary>Starts the game over: the main scene loads again and logs in anew.</summary>
        public void Restart()
        {
            SceneManager.LoadScene(MAIN_SCENE);
        }
    }
}
