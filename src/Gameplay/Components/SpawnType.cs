/*
 * Names the kinds of object or effect a spawn can produce, marked for Torque's XML schema.
 */
using GarageGames.Torque.Core;

namespace BreakLimit.Gameplay.Components
{
    [TorqueXmlSchemaType]
    public enum SpawnType
    {
        None,
        Asteroid88,
        Asteroid44,
        Asteroid22,
        Asteroid11,
        Collect,
        BlockBoom,
        Asteroid88Boom,
        Asteroid44Boom,
        Asteroid22Boom,
        Asteroid11Boom,
        Wasp
    }
}
