using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;

namespace DalriNo
{
    /// <summary>
    /// Exchanges the records of a sync target with other copies of the game of the same version
    /// over network sessions, one peer at a time
    /// </summary>
    public class OnlineDataSyncManager : GameComponent
    {
        public enum Action
        {
            IDLE,
            PROCESS
        }

        readonly int version;
        readonly PacketWriter writer = new PacketWriter();
        readonly PacketReader reader = new PacketReader();
        IOnlineSyncTarget target;
        NetworkSession session;
        bool syncing;
        bool peerDone;

        public SignedInGamer HostGamer { get; private set; }

        public Action MyAction { get; private set; }

        public OnlineDataSyncManager(int version, Game game)
            : base(game)
        {
            this.version = version;
            Enabled = false;
        }

        public void start(SignedInGamer gamer, IOnlineSyncTarget target)
        {
            HostGamer = gamer;
            this.target = target;
            MyAction = Action.PROCESS;
            Enabled = true;
        }

        /// <summary>
        /// Leaves the session, disables the manager and then calls afterStop (when given)
        /// </summary>
        public void stop(AfterStopDelegate afterStop)
        {
            leaveSession();
            Enabled = false;
            MyAction = Action.IDLE;
            if (afterStop != null)
                afterStop();
        }

        public override void Update(GameTime gameTime)
        {
            if (MyAction == Action.PROCESS)
                process();
            base.Update(gameTime);
        }

        /// <summary>
        /// Joins a session of this version or hosts one. With a peer it sends all the target's records,
        /// one a packet and an empty packet at the end, and reads the peer's up to their end; then it
        /// leaves to meet the next peer.
        /// </summary>
        void process()
        {
            if (session == null)
            {
                NetworkSessionProperties properties = new NetworkSessionProperties();
                properties[0] = version;
                AvailableNetworkSessionCollection found = NetworkSession.Find(NetworkSessionType.PlayerMatch, 1, properties);
                if (found.Count > 0)
                    session = NetworkSession.Join(found[0]);
                else
                    session = NetworkSession.Create(NetworkSessionType.PlayerMatch, 1, 2, 0, properties);
            }
            LocalNetworkGamer local = session.LocalGamers[0];
            if (!syncing)
            {
                if (session.AllGamers.Count < 2)
                {
                    // The host waits for a peer; a joined session whose host has gone is left
                    if (!session.IsHost)
                        leaveSession();
                    return;
                }
                target.prepareForSending();
                target.startSynchronization();
                syncing = true;
                while (target.writeTransferRecord(writer))
                    local.SendData(writer, SendDataOptions.ReliableInOrder);
                local.SendData(writer, SendDataOptions.ReliableInOrder);
            }
            NetworkGamer sender;
            while (!peerDone && local.IsDataAvailable)
            {
                if (local.ReceiveData(reader, out sender) == 0)
                    peerDone = true;
                else
                    target.readTransferRecord(reader);
            }
            if (peerDone)
            {
                target.endSynchronization();
                leaveSession();
            }
            else if (session.AllGamers.Count < 2)
                leaveSession();
        }

        void leaveSession()
        {
            if (session != null)
                session.Dispose();
            session = null;
            syncing = false;
            peerDone = false;
        }
    }
}
