/*
 * Keeps the CP and dog tag labels on every bar in topBars in step with the totals, clamping CP to
 * 0 to 99,999,999 and tags to 0 to 99, and rewrites text only when a total changes. Both updates
 * are skipped when the next mission is a zombie one. Update polls every frame; Start refreshes
 * early only under a parent named BuyCommandPoints.
 */
using UnityEngine;

public class TopBarUpdate : MonoBehaviour
{
	public Transform[] topBars = null;
	
	public GameObject RealMoneyMenu;
	
	private int cpAmount = -1;
	private int dtAmount = -1;
	
	private void UpdateCommandPointsIfNeeded()
	{				
		if(MenuProperties.nextMissionIsZombie == true)
		{
			return;
		}
		
		if(cpAmount != CommandPoints.GetCommandPoints())
		{
			cpAmount = CommandPoints.GetCommandPoints();
		
			if(cpAmount < 0)
			{
				cpAmount = 0;
			}
			else if(cpAmount > 99999999)
			{
				cpAmount = 99999999;
			}
			
			for(int i = 0; i < topBars.Length; i++)
			{	
				// Each bar needs a PointsBarPos child holding a CPAmountText with a SpriteText.
				topBars[i].FindChild("PointsBarPos").FindChild ("CPAmountText").GetComponent< SpriteText >().Text = Functions.GetSpaceToCPAmount( cpAmount.ToString() );
			}
		}
	}
	
	private void UpdateDogTagsIfNeeded()
	{		
		if(MenuProperties.nextMissionIsZombie == true)
		{
			return;
		}
		
		if(dtAmount != DogTags.GetDogTags())
		{
			dtAmount = DogTags.GetDogTags();
		
			if(dtAmount < 0)
			{
				dtAmount = 0;
			}
			else if(dtAmount > 99)
			{
				dtAmount = 99;
			}
			
			for(int i = 0; i < topBars.Length; i++)
			{	
				topBars[i].FindChild("PointsBarPos").FindChild ("DTAmountText").GetComponent< SpriteText >().Text = dtAmount.ToString();
			}
		}
	}	
	
	private void Start()
	{
		if(base.transform.parent != null && base.transform.parent.name.Contains("BuyCommandPoints") == true)
		{
			UpdateCommandPointsIfNeeded();
			UpdateDogTagsIfNeeded();
		}
	}
	
	private void Update()
	{
		UpdateCommandPointsIfNeeded();
		UpdateDogTagsIfNeeded();
	}
	
	public void LoadRealMoneyMenu()
	{
		// Spawns a new copy on every call at z -20 and keeps no reference to it.
		Object.Instantiate(RealMoneyMenu, new Vector3(0, 0, -20), Quaternion.identity);
	}
}
