// Stand-in for the SysKobo framework's event probe: is a handler attached to a control's event?
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

namespace SysKobo.Stdlib
{
    public class EventDatum
    {
        /// <summary>True when a handler is attached to the event whose key is the private static field eventKey (e.g. EVENT_DATAGRIDVIEWCELLCONTENTCLICK).</summary>
        public static bool IsGetEventID(Control c, string eventKey)
        {
            FieldInfo fi = null;
            for (System.Type t = c.GetType(); t != null && fi == null; t = t.BaseType)
                fi = t.GetField(eventKey, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.IgnoreCase);
            // mono names the key after the event: CellContentClickEvent.
            string name = eventKey.Substring(eventKey.IndexOf('_') + 1);
            for (System.Type t = c.GetType(); t != null && fi == null; t = t.BaseType)
                if (name.StartsWith(t.Name.ToUpperInvariant()))
                    fi = t.GetField(name.Substring(t.Name.Length) + "Event", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.IgnoreCase);
            if (fi == null) return false;
            var events = (EventHandlerList)typeof(Component).GetProperty("Events", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(c, null);
            return events[fi.GetValue(null)] != null;
        }
    }
}
