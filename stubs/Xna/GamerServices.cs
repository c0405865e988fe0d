// Stands in for XNA 3.1 (Microsoft.Xna.Framework.GamerServices). The console's services are plain: the game is
// unpaid (Guide.IsTrialMode answers true; only test code may flip the private static field "fullVersion" by
// reflection), the guide is never visible, marketplace and messages show nothing, and nobody is signed in.
// Test hook: new SignedInGamer("tag") is signed in to Live with every privilege (GamerPrivileges setters adjust
// them); SignedInGamer.SignedInGamers.Add(gamer) signs it in, .Remove(gamer) signs it out.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.GamerServices
{
	public static class Guide
	{
		static bool fullVersion;

		public static bool IsTrialMode { get { return !fullVersion; } }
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
		FriendsOnly = 1,
		Everyone = 2,
	}

	public class GamerPrivileges
	{
		internal GamerPrivileges()
		{
			AllowOnlineSessions = true;
			AllowPurchaseContent = true;
			AllowCommunication = GamerPrivilegeSetting.Everyone;
			AllowProfileViewing = GamerPrivilegeSetting.Everyone;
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
		public override string ToString() { return Gamertag; }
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
		public SignedInGamer(string gamertag, PlayerIndex playerIndex = PlayerIndex.One)
			: base(gamertag)
		{
			PlayerIndex = playerIndex;
			IsSignedInToLive = true;
			Privileges = new GamerPrivileges();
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

		public void Add(SignedInGamer gamer) { Items.Add(gamer); }
		public bool Remove(SignedInGamer gamer) { return Items.Remove(gamer); }
	}

	public class GamerServicesComponent : GameComponent
	{
		public GamerServicesComponent(Game game)
			: base(game)
		{
		}
	}
}
