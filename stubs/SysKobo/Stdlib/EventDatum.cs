// Stand-in for the SysKobo framework's record of the event handlers the framework has attached to controls.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace SysKobo.Stdlib
{
    public static partial class EventDatum
    {
        static readonly ConditionalWeakTable<Control, HashSet<string>> events = new ConditionalWeakTable<Control, HashSet<string>>();

        public static void SetEventID(Control c, string eventID)
        {
            events.GetOrCreateValue(c).Add(eventID);
        }

        public static void RemoveEventID(Control c, string eventID)
        {
            events.GetOrCreateValue(c).Remove(eventID);
        }

        /// <summary>True when the framework has attached the handler named eventID to the control.</summary>
        public static bool IsGetEventID(Control c, string eventID)
        {
            HashSet<string> set;
            return c != null && events.TryGetValue(c, out set) && set.Contains(eventID);
        }
    }
}
