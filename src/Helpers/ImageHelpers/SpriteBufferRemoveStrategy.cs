/*
 * Declares three strategies for removing sprites from a buffer: random, FIFO, LIFO.
 */
namespace Assets.Scripts.Helpers.ImageHelpers
{
    public enum SpriteBufferRemoveStrategy
    {
        RandomRemove,
        FIFO,
        LIFO
    }
}
