/*
 * Lazily created single instance carrying one delegate field, OnTopCoverChanged, which takes a
 * Button. Creation uses double-checked locking on _lock, so concurrent first calls still share one
 * instance.
 */
using Rvolution.Api.Common;
using System;
namespace Assets.Scripts.Business
{
    public class RefreshButtonObservable
    {
        private static RefreshButtonObservable _instance;

        public Action<Button> OnTopCoverChanged;

        public static RefreshButtonObservable Instance
        {
            get
            {
                if (_instance == null)
                {

                    lock (_lock)
                    {
                        if (_instance == null)
                        {
                            _instance = new RefreshButtonObservable();
                        }
                    }
                }

                return _instance;
            }
        }

        private static object _lock = new object();
    }
}
