/*
 * Serializable tree node for a mire video entry, plus a list type for its children. MireVideoList
 * wraps a private List, so callers can add, index and enumerate elements but cannot remove them or
 * read a count directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Rvolution.Api.Common;

namespace Assets.Scripts.Business.MireVideo
{
    [Serializable]
    public class MireVideoElement
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string DisplayName { get; set; }

        public string Icon { get; set; }
        
        public ButtonType Type { get; set; }

        public string Path { get; set; }

        /// <summary>
        /// May be null; the tree walk in the clear-cache step treats null and empty the same way.
        /// </summary>
        public MireVideoList Children { get; set; }
    }

    public class MireVideoList : IEnumerable<MireVideoElement>
    {
        /// <summary>
        /// Created in the constructor, so it is never null for a list built through it.
        /// </summary>
        private List<MireVideoElement> Elements { get; set; }

        public MireVideoList()
        {
            Elements = new List<MireVideoElement>();
        }

        public MireVideoElement this[int index]
        {
            // An out-of-range index throws, as the underlying List does.
            get => Elements[index];
            set => Elements[index] = value;
        }
        
        public void Add(MireVideoElement mireVideoElement)
        {
            Elements.Add(mireVideoElement);
        }
        
        /// <summary>
        /// Yields elements in insertion order; changing the list during enumeration makes the
        /// underlying List enumerator throw.
        /// </summary>
        public IEnumerator<MireVideoElement> GetEnumerator()
        {
            foreach (var mireVideoElement in Elements)
            {
                yield return mireVideoElement;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
