using UnityEngine;

/// <summary>The insignia texture of a rank.</summary>
public static class RankTextureFetcher
{
	public static Texture GetTexture(SoldierStorage.SoldierRanks rank, bool small)
	{
		return Resources.Load("Ranks/" + rank + (small ? "Small" : ""), typeof(Texture)) as Texture;
	}
}
