namespace BreakLimit.Interface.Text
{
    /// <summary>
    /// This enumeration represents the button images found in the individual device fonts
    /// </summary>
    public enum ButtonImages
    {
        ButtonA,
        ButtonB,
        ButtonX,
        ButtonY,
        ButtonRB,
        ButtonLB,
        ButtonRT,
        ButtonLT,
        MaxAmount
    }
}
