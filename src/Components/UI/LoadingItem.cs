/*
 * Tracks running loading operations in a static counter that each instance raises on construction
 * and lowers on disposal, with the finalizer lowering it for instances that were never disposed.
 */
using System;

namespace Assets.Scripts.Components.UI
{
    public class LoadingItem : IDisposable
    {
        public static int RunningTaskCount = 0;
        private bool _disposed = false;
        private readonly object _lock = new object();

        public LoadingItem()
        {
            RunningTaskCount++;
        }

        public void Dispose()
        {
            lock (_lock)
            {
                RunningTaskCount--;
                _disposed = true;
            }
        }

        ~LoadingItem()
        {
            if (!_disposed)
                Dispose();
        }
    }
}
