/// <summary>Names every item the game sells or hands out.</summary>
public class ItemBase
{
	public enum ItemName
	{
		Armor1,
		AirStrike,
		Bazooka,
		Grenade,
		Medipack,
		Intelpack,
		Paratrooper,
		SpeedBoost,
		CPx2,
		XPx2,
		RookiePack,
		ValuePack,
		UnlockSpecialists,
		ZombieUnlock,
		RemoveAds,
		CpPackage1,
		CpPackage2,
		CpPackage3,
		CpPackage4,
		CpPackage5,
		MedalsPackage1,
		MedalsPackage2,
		MedalsPackage3,
		MedalsPackage4,
		MedalsPackage5
	}
}
