// Stand-in for Unity's SceneManager: the host registers how each scene loads, by name; LoadScene destroys the
// current scene's objects and loads the named one (PlayerPrefs and the clock carry on). Not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        public static void LoadScene(string sceneName)
        {
            Host.DestroyScene();
            scenes[sceneName]();
        }
    }
}
