/*
 * Shows inbox messages one at a time as a popup. The message that expires first is shown with its
 * title and one line per loot entry, and accepting it claims it on the server. A successful claim
 * reports each loot entry to analytics and then shows the next message. A failed claim only clears
 * the showing flag.
 */
using System.Linq;
using zaltanix.coreserver.calls.inbox;
using zaltanix.ui;
using Zaltanix.Core.Analytics;
using Zaltanix.Core.Game.Base.Model.Inbox;
using Zaltanix.Core.Game.Base.Systems;

namespace zaltanix.idlecats.Util
{
    public class InBoxChecker
    {
        private readonly CoreInBoxSystem _inBoxSystem;
        private readonly MenuProvider _menuProvider;
        private readonly IAnalyticsProvider _analyticsProvider;
        /// <summary>
        /// Keeps a second popup from opening while one is up; both claim outcomes reset it.
        /// </summary>
        private bool _showing;

        public InBoxChecker(CoreInBoxSystem inBoxSystem, GameDynamicModel gameDynamicModel, MenuProvider menuProvider,
                            CallInBoxClaim.Factory callInBoxClaimFactory, IAnalyticsProvider analyticsProvider)
        {
            _inBoxSystem = inBoxSystem;
            _menuProvider = menuProvider;
            _analyticsProvider = analyticsProvider;
        }

        public void RefreshInbox()
        {
            if (_showing)
                return;
            string id = _inBoxSystem.GetSortedMessagesIds().FirstOrDefault();
            if (id == null)
                return;

            InBoxModel message = _inBoxSystem.GetMessage(id);
            LabelPopup popup = _menuProvider.GetMenuNow<LabelPopup>("LabelPopup");
            popup.SetTitleText(message.title.GetText());
            // Loot with value 50 yields a line of 50, a space and the text Language gives for its
            // json key; the lines are joined with newlines.
            popup.SetDescriptionText(string.Join("\n", message.body.loot.Select(loot => loot.value + " " + Language.Get(loot.json, "UI"))));
            popup.SetAcceptButtonCallback(() => _inBoxSystem.Claim(id, claim => OnClaimed(message), claim => _showing = false));
            _showing = true;
            popup.Show();
        }

        private void OnClaimed(InBoxModel message)
        {
            foreach (InBoxLootModel loot in message.body.loot)
                _analyticsProvider.SendEvent(new ResourceEvent(ResourceEvent.EType.SOURCE, "inbox", message.id, loot.value, loot.json));
            _showing = false;
            RefreshInbox();
        }
    }
}
