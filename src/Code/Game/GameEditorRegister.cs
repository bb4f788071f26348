/*
 * Registers the test, core server, in-app and player info menus with the shared GameEditor when
 * Start runs.
 */
using zaltanix.game.ui;
using zaltanix.gameeditor;
using UnityEngine;

namespace zaltanix.game
{
    public class GameEditorRegister : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
            // These static instances are read during Start, so they must already be set. The menus
            // are registered in the order listed.
            GameEditor gameEditor = GameEditor.instance;
            gameEditor.RegisterMenu(TestUIGameEditorMenu.instance);
            gameEditor.RegisterMenu(TestUIGameEditorMenu2.instance);
            gameEditor.RegisterMenu(CoreServerGameEditorMenu.instance);
            gameEditor.RegisterMenu(InAppGameEditorMenu.instance);
            gameEditor.RegisterMenu(PlayerInfoGameEditorMenu.instance);
        }
    }
}
