using GarageGames.Torque.Core;

namespace BreakLimit.Gameplay.Classes
{
    /// <summary>
    /// Lists the types of weapons the ship can fire; a weapon pickup hands one on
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
