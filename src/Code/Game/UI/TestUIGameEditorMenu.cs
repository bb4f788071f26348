/*
 * Two more editor menu types, each with its own static instance.
 */
using zaltanix.gameeditor;

namespace zaltanix.game.ui
{
    public class TestUIGameEditorMenu : GameEditorMenu<TestUIGameEditorMenu> { }

    public class TestUIGameEditorMenu2 : GameEditorMenu<TestUIGameEditorMenu2> { }
}
