/*
 * Declares four slide states: hidden, visible, fading in and fading out.
 */
namespace Assets.Scripts.Business
{
    public enum SlideStateEnum
    {
        Hidden,
        Visible,
        FadeIn,
        FadeOut
    }
}
