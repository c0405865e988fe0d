namespace BreakLimit.Interface.Templates
{
    /// <summary>
    /// An enum for baseline states that can occur to a screen
    /// </summary>
    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }
}
