// Stand-in for the sign-in service's local player: whether someone is signed in.
namespace GooglePlayGames.BasicApi
{
	/// <summary>The player on this device.</summary>
	public class LocalUser
	{
		public bool authenticated { get; internal set; }
	}
}
