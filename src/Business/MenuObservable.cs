/*
 * Shared holder of two menu-focus callbacks, reachable through one lazily created instance;
 * handlers are assigned directly to the public delegate fields.
 */
using Assets.Scripts.Components.Menu;
using System;
namespace Assets.Scripts.Business
{
    public class MenuObservable
    {
        private static MenuObservable _instance;

        public Action<BaseMenuComponent> OnPreviousMenuFocused;

        public Action<BaseMenuComponent> OnNewMenuFocused;

        public static MenuObservable Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops two threads that both saw null from each creating one.
                if (_instance == null)
                {

                    lock (_lock)
                    {
                        if (_instance == null)
                        {
                            _instance = new MenuObservable();
                        }
                    }
                }

                return _instance;
            }
        }

        private static object _lock = new object();
    }
}
