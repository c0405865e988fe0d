/*
 * Lists the two kinds of text effect a caller can choose.
 */
namespace BreakLimit.Interface.Text.Effects
{
    public enum TextEffectType
    {
        FadeLeft,
        RotatedDropFlash,
    }
}
