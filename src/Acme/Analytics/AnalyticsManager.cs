using System.Collections.Generic;
using System.Linq;

namespace Acme.Analytics
{
    /// <summary>
    /// Sends game events with their parameters to the game's log.
    /// </summary>
    public class AnalyticsManager
    {
        public void Event(string name)
        {
            Event(name, new Dictionary<string, object>());
        }

        public void Event(string name, Dictionary<string, object> parameters)
        {
            D.Log("[Unity] AnalyticsManager: Event: ", name, " ", string.Join(", ", parameters.Select(x => x.Key + " = " + x.Value)));
        }
    }
}
