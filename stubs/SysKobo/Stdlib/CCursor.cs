// Stand-in for the SysKobo framework's wait-cursor scope.
using System;
using System.Windows.Forms;

namespace SysKobo.Stdlib
{
    public class CCursor : IDisposable
    {
        readonly Control control;
        readonly Cursor before;

        public CCursor(Control c)
        {
            control = c;
            before = c != null ? c.Cursor : Cursor.Current;
            if (c != null) c.Cursor = Cursors.WaitCursor;
            Cursor.Current = Cursors.WaitCursor;
        }

        public void Dispose()
        {
            if (control != null && !control.IsDisposed) control.Cursor = before;
            Cursor.Current = Cursors.Default;
        }
    }
}
