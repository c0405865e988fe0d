using System.Collections.Generic;
using System.Linq;
using BreakLimit.Gameplay.Classes;

namespace BreakLimit.Interface.Templates
{
    /// <summary>
    /// Enumeration to hold different types of menus
    /// </summary>
    public enum MenuType
    {
        /// <summary>
        /// After a new save is loaded this will be the first menu loaded for setting screen position
        /// </summary>
        ScreenAdjust,
        /// <summary>
        /// This type is for sliders that rely on a minimum and maximum.
        /// </summary>
        Slider,
        /// <summary>
        /// This type consists of LEFT RIGHT options for chosing from 1 static set.
        /// </summary>
        Toggle,
        /// <summary>
        /// This type as well as text uses a list of selectable items
        /// </summary>
        List,
        /// <summary>
        /// This type as well as List is for choosing from multiple sets
        /// </summary>
        Text,
        Formation,
        PartySelector,
    }
}
