using Microsoft.Xna.Framework.Net;
using GarageGames.Torque.GameUtil;
using GarageGames.Torque.Core;
using GarageGames.Torque.XNA;
using Microsoft.Xna.Framework;

/// <summary>
/// This namespace is to handle setting and writing values for online multiplayer
/// </summary>
namespace DalriNo
{
    public delegate void AfterStopDelegate();

    /// <summary>
    /// Interface for online sync targets
    /// </summary>
    public interface IOnlineSyncTarget
    {
        /// <summary>
        /// Starts the online synchronization
        /// </summary>
        void startSynchronization();

        /// <summary>
        /// Signals the server/clients that the statistic transfer has ended
        /// </summary>
        void endSynchronization();

        /// <summary>
        /// This tells the OnlineSync objects to change the upper bounds of records so they are unique
        /// </summary>
        void prepareForSending();

        bool writeTransferRecord(PacketWriter writer);

        bool readTransferRecord(PacketReader reader);
    }
}
