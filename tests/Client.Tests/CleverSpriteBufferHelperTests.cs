using System.Linq;
using Assets.Scripts.Helpers.ImageHelpers;
using UnityEngine;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The buffer hands a sprite out again only for a container no larger than the one it was
    /// made for, and makes room when full.
    /// </summary>
    public class CleverSpriteBufferHelperTests
    {
        private static Sprite NewSprite()
        {
            return Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), new Vector2(0.5f, 0.5f));
        }

        [Fact]
        public void GetSprite_ServesContainersUpToTheSizeItWasMadeFor()
        {
            var buffer = new CleverSpriteBufferHelper();
            var sprite = NewSprite();
            buffer.AddSprite("hash", sprite, 200, 300);

            Assert.Same(sprite, buffer.GetSprite("hash", 100, 150));
            Assert.Null(buffer.GetSprite("hash", 400, 600));

            var larger = NewSprite();
            buffer.AddSprite("hash", larger, 400, 600);
            buffer.AddSprite("hash", NewSprite(), 100, 150);
            Assert.Same(larger, buffer.GetSprite("hash", 400, 600));
        }

        [Fact]
        public void AddSprite_WhenFull_RemovesOneEntry()
        {
            var buffer = new CleverSpriteBufferHelper();
            for (int i = 0; i < 500; i++)
            {
                buffer.AddSprite("old" + i, NewSprite(), 10, 10);
            }
            Assert.True(buffer.IsFull());

            buffer.AddSprite("new", NewSprite(), 10, 10);

            Assert.NotNull(buffer.GetSprite("new", 10, 10));
            Assert.Equal(499, Enumerable.Range(0, 500).Count(i => buffer.GetSprite("old" + i, 10, 10) != null));
        }
    }
}
