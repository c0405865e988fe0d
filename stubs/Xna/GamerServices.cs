// Stands in for XNA 3.1 (Microsoft.Xna.Framework.GamerServices). The console's services are plain: the game is
// unpaid (Guide.IsTrialMode answers true), the guide is never visible, marketplace and messages show nothing, and
// nobody is signed in.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.GamerServices
{
	public static class Guide
	{
		public static bool IsTrialMode { get { return true; } }
		/// <summary>
		/// Stored but never read here, so IsTrialMode stays true; in XNA on Windows, IsTrialMode
		/// follows this setting.
		/// </summary>
		public static bool SimulateTrialMode { get; set; }
		public static bool IsVisible { get { return false; } }

		public static void ShowMarketplace(PlayerIndex player)
		{
		}

		public static void ShowComposeMessage(PlayerIndex player, string text, IEnumerable<Gamer> recipients)
		{
		}
	}

	public enum GamerPrivilegeSetting
	{
		Blocked = 0,
	}

	public class GamerPrivileges
	{
		internal GamerPrivileges()
		{
		}

		public bool AllowOnlineSessions { get; set; }
		public bool AllowPurchaseContent { get; set; }
		public GamerPrivilegeSetting AllowCommunication { get; set; }
		public GamerPrivilegeSetting AllowProfileViewing { get; set; }
	}

	public abstract class Gamer
	{
		static SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

		protected Gamer(string gamertag)
		{
			Gamertag = gamertag;
		}

		public static SignedInGamerCollection SignedInGamers { get { return signedInGamers; } }
		public string Gamertag { get; private set; }
	}

	public sealed class FriendGamer : Gamer
	{
		FriendGamer(string gamertag)
			: base(gamertag)
		{
		}
	}

	public sealed class FriendCollection : ReadOnlyCollection<FriendGamer>
	{
		internal FriendCollection()
			: base(new List<FriendGamer>())
		{
		}
	}

	public sealed class SignedInGamer : Gamer
	{
		SignedInGamer(string gamertag)
			: base(gamertag)
		{
		}

		public PlayerIndex PlayerIndex { get; private set; }
		public bool IsSignedInToLive { get; set; }
		public GamerPrivileges Privileges { get; private set; }

		public FriendCollection GetFriends()
		{
			return new FriendCollection();
		}
	}

	public sealed class SignedInGamerCollection : ReadOnlyCollection<SignedInGamer>
	{
		internal SignedInGamerCollection()
			: base(new List<SignedInGamer>())
		{
		}

		public SignedInGamer this[PlayerIndex index]
		{
			get
			{
				foreach (SignedInGamer gamer in this)
				{
					if (gamer.PlayerIndex == index)
					{
						return gamer;
					}
				}
				return null;
			}
		}
	}

	public class GamerServicesComponent : GameComponent
	{
		public GamerServicesComponent(Game game)
			: base(game)
		{
		}
	}
}
