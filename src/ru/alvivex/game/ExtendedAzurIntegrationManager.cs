/*
 * Adds attempt events to the base integration manager: each one passes Report an event name and a
 * dictionary with the attempt number, plus the skin for completion and failure.
 */
using System.Collections.Generic;
using ru.alvivex.core.Managers.Integrations;

namespace ru.alvivex.game
{
    public class ExtendedAzurIntegrationManager : AzurIntegrationManager
    {
        public void AttemptStart(int attempt)
        {
            Report("AttemptStart", new Dictionary<string, object> {{"attempt", attempt}});
        }

        public void AttemptComplete(int attempt, string skin)
        {
            Report("AttemptComplete", new Dictionary<string, object> {{"attempt", attempt}, {"skin", skin}});
        }

        public void AttemptFail(int attempt, string skin)
        {
            Report("AttemptFail", new Dictionary<string, object> {{"attempt", attempt}, {"skin", skin}});
        }
    }
}
