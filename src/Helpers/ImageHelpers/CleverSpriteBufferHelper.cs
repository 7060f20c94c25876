using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Helpers.ImageHelpers
{
    /// <summary>
    /// Keeps the sprites already built from the picture cache, one per picture hash. A sprite
    /// made for a container at least as large as the one asking is handed out again, since
    /// it only gets scaled down; a smaller one is not. When the buffer is full (500 pictures),
    /// adding a new picture first removes one entry, chosen at random.
    /// </summary>
    public class CleverSpriteBufferHelper
    {
        private class Entry
        {
            public Sprite Sprite;
            public int Width;
            public int Height;
        }

        private readonly Dictionary<string, Entry> _entries = new Dictionary<string, Entry>();
        private readonly List<string> _order = new List<string>();
        private readonly System.Random _random = new System.Random();
        private const int Capacity = 500;

        /// <summary>
        /// The sprite kept for this hash if it was made for a container of at least this size;
        /// otherwise null.
        /// </summary>
        public Sprite GetSprite(string hash, int width, int height)
        {
            Entry entry;
            if (hash != null && _entries.TryGetValue(hash, out entry) && entry.Width >= width && entry.Height >= height)
            {
                return entry.Sprite;
            }
            return null;
        }

        /// <summary>
        /// Keeps the sprite unless a sprite for a container at least as large is already kept.
        /// </summary>
        public void AddSprite(string hash, Sprite sprite, int containerWidth, int containerHeight)
        {
            if (hash == null || sprite == null)
            {
                return;
            }

            Entry entry;
            if (_entries.TryGetValue(hash, out entry))
            {
                if (entry.Width >= containerWidth && entry.Height >= containerHeight)
                {
                    return;
                }
                _order.Remove(hash);
            }
            else if (IsFull())
            {
                RemoveOne();
            }

            _entries[hash] = new Entry { Sprite = sprite, Width = containerWidth, Height = containerHeight };
            _order.Add(hash);
        }

        public bool IsFull()
        {
            return _entries.Count >= Capacity;
        }

        public void Clean()
        {
            _entries.Clear();
            _order.Clear();
        }

        private void RemoveOne()
        {
            if (_order.Count == 0)
            {
                return;
            }

            int index = _random.Next(_order.Count);
            _entries.Remove(_order[index]);
            _order.RemoveAt(index);
        }
    }
}
