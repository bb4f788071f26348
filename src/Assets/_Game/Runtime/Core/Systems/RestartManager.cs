using UnityEngine.SceneManagement;

namespace zaltanix.idlecats
{
    public class RestartManager
    {
        public const string MAIN_SCENE = "Main";

        public void Restart()
        {
            SceneManager.LoadScene(MAIN_SCENE);
        }
    }
}
