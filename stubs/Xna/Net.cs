// Stands in for XNA 3.1's Microsoft.Xna.Framework.Net namespace: only what DalriNo's sync code calls.
// Sessions live in this process (no address is used): one hosts, another finds it and joins, and packets
// go straight to the other gamers of the session. Each session has one local gamer.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace Microsoft.Xna.Framework.Net
{
	public enum NetworkSessionType
	{
		PlayerMatch = 2
	}

	public enum SendDataOptions
	{
		ReliableInOrder = 3
	}

	public class PacketWriter : BinaryWriter
	{
		public PacketWriter()
			: base(new MemoryStream())
		{
		}

		/// <summary>
		/// Hands out what was written and empties the writer, as sending does.
		/// </summary>
		internal byte[] TakeData()
		{
			MemoryStream stream = (MemoryStream)BaseStream;
			byte[] data = stream.ToArray();
			stream.SetLength(0);
			return data;
		}
	}

	public class PacketReader : BinaryReader
	{
		public PacketReader()
			: base(new MemoryStream())
		{
		}

		internal void Fill(byte[] data)
		{
			MemoryStream stream = (MemoryStream)BaseStream;
			stream.SetLength(0);
			stream.Write(data, 0, data.Length);
			stream.Position = 0;
		}
	}

	public class NetworkSessionProperties
	{
		readonly int?[] values = new int?[8];

		public int? this[int index]
		{
			get { return values[index]; }
			set { values[index] = value; }
		}

		internal bool Matches(NetworkSessionProperties search)
		{
			for (int i = 0; i < values.Length; i++)
				if (search.values[i] != null && search.values[i] != values[i])
					return false;
			return true;
		}
	}

	public class NetworkGamer
	{
		internal NetworkGamer()
		{
		}
	}

	public class LocalNetworkGamer : NetworkGamer
	{
		readonly NetworkSession session;
		readonly Queue<KeyValuePair<NetworkGamer, byte[]>> received = new Queue<KeyValuePair<NetworkGamer, byte[]>>();

		internal LocalNetworkGamer(NetworkSession session)
		{
			this.session = session;
		}

		public bool IsDataAvailable
		{
			get { return received.Count > 0; }
		}

		/// <summary>
		/// Sends the packet to every other gamer in the session and empties the writer.
		/// </summary>
		public void SendData(PacketWriter data, SendDataOptions options)
		{
			byte[] packet = data.TakeData();
			foreach (NetworkGamer gamer in session.AllGamers)
				if (gamer != this)
					((LocalNetworkGamer)gamer).received.Enqueue(new KeyValuePair<NetworkGamer, byte[]>(this, packet));
		}

		public int ReceiveData(PacketReader data, out NetworkGamer sender)
		{
			KeyValuePair<NetworkGamer, byte[]> packet = received.Dequeue();
			sender = packet.Key;
			data.Fill(packet.Value);
			return packet.Value.Length;
		}
	}

	public class AvailableNetworkSession
	{
		internal readonly NetworkSession Host;

		internal AvailableNetworkSession(NetworkSession host)
		{
			Host = host;
		}
	}

	public class AvailableNetworkSessionCollection : ReadOnlyCollection<AvailableNetworkSession>
	{
		internal AvailableNetworkSessionCollection(IList<AvailableNetworkSession> sessions)
			: base(sessions)
		{
		}
	}

	public class NetworkSession : IDisposable
	{
		static readonly List<NetworkSession> hosted = new List<NetworkSession>();

		readonly NetworkSession host;
		readonly NetworkSessionType type;
		readonly int maxGamers;
		readonly NetworkSessionProperties properties;
		readonly List<NetworkGamer> gamers = new List<NetworkGamer>();
		readonly LocalNetworkGamer localGamer;
		readonly ReadOnlyCollection<LocalNetworkGamer> localGamers;

		NetworkSession(NetworkSession host, NetworkSessionType type, int maxGamers, NetworkSessionProperties properties)
		{
			this.host = host ?? this;
			this.type = type;
			this.maxGamers = maxGamers;
			this.properties = properties;
			localGamer = new LocalNetworkGamer(this);
			localGamers = new List<LocalNetworkGamer> { localGamer }.AsReadOnly();
			this.host.gamers.Add(localGamer);
		}

		public static NetworkSession Create(NetworkSessionType sessionType, int maxLocalGamers, int maxGamers, int privateGamerSlots, NetworkSessionProperties sessionProperties)
		{
			NetworkSession session = new NetworkSession(null, sessionType, maxGamers, sessionProperties);
			hosted.Add(session);
			return session;
		}

		/// <summary>
		/// Lists the hosted sessions of that type with a free slot whose properties match those searched for.
		/// </summary>
		public static AvailableNetworkSessionCollection Find(NetworkSessionType sessionType, int maxLocalGamers, NetworkSessionProperties searchProperties)
		{
			List<AvailableNetworkSession> found = new List<AvailableNetworkSession>();
			foreach (NetworkSession session in hosted)
				if (session.type == sessionType && session.gamers.Count + maxLocalGamers <= session.maxGamers && session.properties.Matches(searchProperties))
					found.Add(new AvailableNetworkSession(session));
			return new AvailableNetworkSessionCollection(found);
		}

		public static NetworkSession Join(AvailableNetworkSession availableSession)
		{
			NetworkSession host = availableSession.Host;
			return new NetworkSession(host, host.type, host.maxGamers, host.properties);
		}

		public bool IsHost
		{
			get { return host == this; }
		}

		public ReadOnlyCollection<NetworkGamer> AllGamers
		{
			get { return host.gamers.AsReadOnly(); }
		}

		public ReadOnlyCollection<LocalNetworkGamer> LocalGamers
		{
			get { return localGamers; }
		}

		/// <summary>
		/// Leaves the session; when the host leaves, the session is no longer found.
		/// </summary>
		public void Dispose()
		{
			host.gamers.Remove(localGamer);
			hosted.Remove(this);
		}
	}
}
