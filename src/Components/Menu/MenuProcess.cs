/*
 * Increments a menu's ProcessCount on construction and decrements it on Dispose, so a using block
 * marks work in progress.
 */
using System;

namespace Assets.Scripts.Components.Menu
{
    public class MenuProcess : IDisposable
    {
        private BaseMenuComponent _menu;
        public MenuProcess(BaseMenuComponent menu)
        {
            _menu = menu;
            _menu.ProcessCount++;
        }

        public void Dispose()
        {
            _menu.ProcessCount--;
        }
    }
}
