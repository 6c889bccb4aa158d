/*
 * Shows the WPF wait cursor while an instance is alive and puts back the override that was active
 * when it was created, so nested instances unwind correctly when disposed in reverse order.
 */
using System;
using System.Windows.Input;

namespace SeldaDor
{
    public class WaitCursor : IDisposable
    {
        public WaitCursor()
        {
            _previousCursor = Mouse.OverrideCursor;

            Mouse.OverrideCursor = Cursors.Wait;
        }

        #region IDisposable Members

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                // Only explicit disposal restores the cursor; the finalizer path skips that and
                // just marks the instance as done.
                if (disposing)
                {
                    Mouse.OverrideCursor = _previousCursor;
                }

                _disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~WaitCursor()
        {
            Dispose(false);
        }

        private Cursor _previousCursor;
        private bool _disposed;
        #endregion
    }
}
