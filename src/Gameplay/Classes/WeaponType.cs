using GarageGames.Torque.Core;

namespace BreakLimit.Gameplay.Classes
{
    /// <summary>
    /// Lists the types of weapons that can be obtained at the end of a main quest
    /// </summary>
    [TorqueXmlSchemaType]
    public enum WeaponType
    {
        Standard,
        Spread3,
        Spread5,
        Wave,
        Beam,
        Missile
    }

}
