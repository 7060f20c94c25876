using System.Collections;

namespace Assets.Scripts.Framework
{
    public static class IEnumeratorHelper
    {
        /// <summary>
        /// A coroutine that ends at once, for methods that return early without a request.
        /// </summary>
        public static IEnumerator Empty()
        {
            yield break;
        }
    }
}
