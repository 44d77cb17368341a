/*
 * On each click, casts a ray from the perspective camera against the Animal layer and sets the
 * map's current mission from the number in the hit object's name.
 */
using UnityEngine;

public class MapLevelSelect: MonoBehaviour {
	private Camera camera;
	public  Transform levelLogic;
	private MapScreenLogic mapLogic;

	// Use this for initialization
	void Start () {
		mapLogic = levelLogic.GetComponent<MapScreenLogic>();
		camera = CameraSelector.GetPerspective();
	}
	
	// Update is called once per frame
	void Update () {
		if (Pointer.IsClicked()) {
			Vector2 touchPoint = Pointer.Position(0);

			int mask = 1 << LayerMask.NameToLayer("Animal");
			RaycastHit hit;
			Ray ray = camera.ScreenPointToRay(new Vector3(touchPoint.x, touchPoint.y)); 
			Physics.Raycast(ray, out hit, 1000f, mask);

			// When the raycast misses, hit keeps its default value, so transform is null and
			// nothing changes.
			if (hit.transform != null) {
				// Skips the first five characters of the name, so "xxxxx12" gives mission 12.
				// int.Parse throws if the rest is not a number.
				var levelDigits = hit.transform.name.Substring(5);
				var levelNumber = int.Parse(levelDigits);
				mapLogic.SetCurrentMission(levelNumber);
			}
		}
	}
}
