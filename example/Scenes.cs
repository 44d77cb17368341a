/*
 * Builds, entirely in code, the object trees the game's scenes and prefabs need, and registers
 * each builder with Engine under the name the game loads it by. Root makes a named top-level
 * object with the given components. Child nests objects under a parent and creates any missing
 * intermediate ones. Field and Fields create children named after a script's public Transform
 * fields and assign them. Builders fetch prefabs through Prefab with the same paths Register gives
 * to RegisterPrefab. Several builders set some fields before calling Fields, which fills only the
 * fields still empty.
 */
using System;
using System.Reflection;
using UnityEngine;

/// <summary>The scenes and prefabs the scripts load, built from the game's own components.</summary>
public static class Scenes
{
	/// <summary>
	/// Lower-case item names from which Level derives button and InGameMenuNew field names.
	/// "airstrike" gives "AirstrikeButton", "airstrikeNumberText", "airstrikePrice" and
	/// "airstrikeMinusButton", so each must match a public field of that script.
	/// </summary>
	static readonly string[] shopItems = { "airstrike", "bazooka", "grenade", "medipack", "intelpack", "paratrooper", "speedboost" };
	/// <summary>
	/// Order matters: in RealMoneyMenu, entry i maps to "ItemContainer" i + 1, and the array length
	/// sets how many containers are made.
	/// </summary>
	static readonly string[] specials = { "rookiePack", "valuePack", "specialist", "cpDouble", "xpDouble", "zombieUnlock", "removeAds" };

	public static void Register()
	{
		Engine.RegisterPrefab("Menu/PlusParticles", () => Root("PlusParticles", typeof(ParticleSystem)).gameObject);
		Engine.RegisterPrefab("Particles/PromoteRank", () => Root("PromoteRank", typeof(ParticleSystem)).gameObject);
		Engine.RegisterPrefab("Menu/RedGlow", () => Root("RedGlow", typeof(Renderer)).gameObject);
		Engine.RegisterPrefab("options/OptionsPrefab", () => Panel("OptionsPrefab", typeof(OptionsLogic)));
		Engine.RegisterPrefab("options/OptionsLitePrefab", () => Panel("OptionsLitePrefab", typeof(OptionsLiteLogic)));
		Engine.RegisterPrefab("RealMoney/RealMoneyMenuNew", RealMoneyMenu);
		Engine.RegisterPrefab("RealMoney/RealMoneyMenuNewLow", RealMoneyMenu);
		Engine.RegisterPrefab("Debrief", Debrief);
		// Each pass of the foreach has its own drop variable, so every lambda builds the drop it
		// was registered for.
		foreach (string drop in new[] { "Bazooka", "Grenade", "Medpack", "AirStrike", "SpeedBoost" })
		{
			Engine.RegisterPrefab("Drops/" + drop, () => Root(drop, typeof(Airdrop)).gameObject);
		}
		// The combination drop is a root carrying Airdrop with an "Item" child carrying
		// AirdropItem; .parent hands back the root.
		Engine.RegisterPrefab("Drops/Combination", () => Child(Root("Combination", typeof(Airdrop)), "Item", typeof(AirdropItem)).parent.gameObject);
		Engine.RegisterPrefab("Drops/Paratrooper", () => Tagged(Root("Paratrooper", typeof(CharacterBase)), "Soldier").gameObject);

		Engine.RegisterScene("MainMenuNew", MainMenu);
		Engine.RegisterScene("LevelLoadingScene", () => Root("LevelLoader", typeof(LevelLoader)));
		for (int n = 1; n <= 31; n++)
		{
			// The separators 8, 16 and 24 are no levels.
			if (n % 8 == 0)
			{
				continue;
			}
			// The for variable is shared by all passes, so lambdas capturing n directly would all
			// see its final value 32. The copy gives each scene its own number.
			int number = n;
			Engine.RegisterScene("Level" + number, () => Level(number));
		}
		for (int n = 2; n <= 5; n++)
		{
			// The four chapter intro names, chapter2_intro to chapter5_intro, share one builder.
			Engine.RegisterScene("chapter" + n + "_intro", () => Root("ChapterIntro", typeof(ChapterIntro)));
		}
		// Level(0) builds the boot camp under whatever name GameSettings holds.
		Engine.RegisterScene(GameSettings.bootCampSceneName, () => Level(0));
	}

	static void MainMenu()
	{
		Transform camera = Root("Camera", typeof(Camera));
		camera.position = new Vector3(0, 0, -100);

		// TopBarLogic's text, highlight and particle fields are wired to children made here, so
		// the script finds them filled.
		TopBarLogic bar = Root("TopBar", typeof(TopBarLogic)).GetComponent<TopBarLogic>();
		bar.CPAmount = Child(bar.transform, "CPAmount", typeof(SpriteText)).GetComponent<SpriteText>();
		bar.MedalAmount = Child(bar.transform, "MedalAmount", typeof(SpriteText)).GetComponent<SpriteText>();
		bar.plusHilight = Child(bar.transform, "PlusHilight", typeof(Renderer)).gameObject;
		bar.plusParticles = Prefab("Menu/PlusParticles");
		bar.showDebugButtons = true;
		foreach (string button in new[] { "BackButton", "ShopButton", "OptionsButton" })
		{
			Child(bar.transform, button, typeof(UIActionBtn));
		}
		// The mirror carries no script; the loop below gives it the same PointsBarPos texts as the
		// bar.
		Transform mirror = Root("TopBarMirror");
		foreach (Transform topBar in new[] { bar.transform, mirror })
		{
			Child(topBar, "PointsBarPos/CPAmountText", typeof(SpriteText));
			Child(topBar, "PointsBarPos/DTAmountText", typeof(SpriteText));
		}
		TopBarUpdate updater = Root("TopBarUpdater", typeof(TopBarUpdate)).GetComponent<TopBarUpdate>();
		updater.topBars = new[] { bar.transform, mirror };
		updater.RealMoneyMenu = Prefab("RealMoney/RealMoneyMenuNew");
		Child(updater.transform, "BuyCommandPointsButton", typeof(UIActionBtn));

		bar.mainScreenLogic = Root("MainScreen", typeof(MainScreenLogic)).GetComponent<MainScreenLogic>();
		Child(bar.mainScreenLogic.transform, "3D");
		Child(bar.mainScreenLogic.transform, "2D/PlayButton", typeof(UIActionBtn));

		// The map root carries both scripts, and MapLevelSelect's levelLogic points back at the
		// map itself.
		Transform map = Root("MapScreen", typeof(MapScreenLogic), typeof(MapLevelSelect));
		map.GetComponent<MapLevelSelect>().levelLogic = map;
		Child(map, "MissionNumberText", typeof(SpriteText));
		for (int n = 1; n <= 31; n++)
		{
			if (n % 8 == 0)
			{
				continue;
			}
			// A tap at screen (x, y) reaches world (x - 480, y - 320): marker 1 is at screen (60, 570).
			Transform marker = Child(map, "Level" + n, typeof(BoxCollider));
			marker.gameObject.layer = LayerMask.NameToLayer("Animal");
			marker.GetComponent<BoxCollider>().size = new Vector3(60, 60, 1);
			// Eight columns 110 apart, with rows 110 apart going down. n = 10 gives (-310, 140,
			// 0), and since multiples of eight are skipped, each row holds seven markers.
			marker.localPosition = new Vector3(-420 + (n - 1) % 8 * 110, 250 - (n - 1) / 8 * 110, 0);
		}
		// The map and the squad screen start inactive, so Show skips their texts and send refuses
		// their objects until something activates them.
		map.gameObject.SetActive(false);
		bar.mapScreenLogic = map.GetComponent<MapScreenLogic>();

		Transform squad = Root("SquadScreen", typeof(SquadLogic));
		for (int i = 1; i <= 3; i++)
		{
			Child(squad, "Soldier" + i + "/NameText", typeof(SpriteText));
			Child(squad, "Soldier" + i + "/RankText", typeof(SpriteText));
		}
		squad.gameObject.SetActive(false);
		bar.squadLogic = squad.GetComponent<SquadLogic>();
	}

	/// <summary>A level; number 0 is the boot camp.</summary>
	static void Level(int number)
	{
		// Features carries Airsupport, Paratroopers and Map and is tagged "Features". The drop
		// prefabs below are fetched by the paths Register gave them.
		Airsupport air = Tagged(Root("Features", typeof(Airsupport), typeof(Paratroopers), typeof(Map)), "Features").GetComponent<Airsupport>();
		air.AirsupportBazooka = Prefab("Drops/Bazooka");
		air.AirsupportGrenade = Prefab("Drops/Grenade");
		air.AirsupportMedpack = Prefab("Drops/Medpack");
		air.airsupportAirStrike = Prefab("Drops/AirStrike");
		air.airsupportSpeedBoost = Prefab("Drops/SpeedBoost");
		air.combinationDrop = Prefab("Drops/Combination");
		air.GetComponent<Paratroopers>().paratrooper = Prefab("Drops/Paratrooper");
		Transform end = Tagged(Root("LevelEnd", typeof(LevelEndCheck)), "LevelEnd");
		if (number == 0)
		{
			// Only the boot camp, number 0, gets BootCamp on LevelEnd.
			end.gameObject.AddComponent<BootCamp>();
		}
		Tagged(Root("Settings", typeof(LevelSettings)), "Settings").GetComponent<LevelSettings>().levelNumber = number;
		for (int i = 1; i <= 3; i++)
		{
			// The three soldiers stand at x = -2, 0 and 2, from i * 2 - 4 for i = 1 to 3.
			Tagged(Root("Soldier" + i, typeof(CharacterBase)), "Soldier").position = new Vector3(i * 2 - 4, 0, 0);
		}

		Transform buttons = Tagged(Root("InGameButtons", typeof(InGameButtonsNew)), "InGameButtons");
		Child(buttons, "StoreButton", typeof(UIActionBtn));
		InGameMenuNew menu = Child(buttons, "InGameMenu", typeof(InGameMenuNew)).GetComponent<InGameMenuNew>();
		Transform m = menu.transform;
		foreach (string item in shopItems)
		{
			// "intelpack" gives "IntelpackButton", and the NumberText and Price children sit under
			// that button.
			Transform button = Child(m, char.ToUpper(item[0]) + item.Substring(1) + "Button", typeof(UIActionBtn));
			Field(menu, item + "NumberText", button);
			Field(menu, item + "Price", button);
			// As HideMinusButton leaves it: the store shows a minus button only for a count above zero.
			Transform minus = Field(menu, item + "MinusButton", m, typeof(UIActionBtn));
			minus.GetComponent<UIActionBtn>().SetControlState(UIButton.CONTROL_STATE.DISABLED);
			// Together with the disabled state, this makes send refuse the minus button and keeps
			// Show from printing its own text.
			minus.renderer.enabled = false;
		}
		menu.buyButtonGO = Child(m, "BuyButton", typeof(UIActionBtn));
		Field(menu, "buyText", menu.buyButtonGO);
		Field(menu, "buyHighLight", menu.buyButtonGO);
		Field(menu, "backHighLight", Child(m, "CloseButton", typeof(UIActionBtn)));
		Field(menu, "abortText", Child(m, "AbortButton", typeof(UIActionBtn)));
		// These Find calls rely on the loop above having made BazookaButton and IntelpackButton.
		Field(menu, "bazookaHighLight", m.Find("BazookaButton"));
		Field(menu, "intelPackPurchased", m.Find("IntelpackButton"));
		Child(m, "OptionsButton", typeof(UIActionBtn));
		// Child makes "TopBar" and "RealMoneyButtonParent" on the way.
		Child(m, "TopBar/RealMoneyButtonParent/RealMoneyButton", typeof(UIActionBtn));
		// Runs last, so the fields set above are kept; any Transform field still empty gets a
		// child directly under the menu.
		Fields(menu, field => m);

		Transform mapMenu = Child(buttons, "MapMenu", typeof(InGameMapMenu));
		Child(mapMenu, "CPAmountText", typeof(SpriteText));
		Child(mapMenu, "MedalAmountText", typeof(SpriteText));
	}

	static GameObject RealMoneyMenu()
	{
		// Registered under two paths with the same builder, so each load builds a fresh tree.
		RealMoneyMenuNew menu = Root("RealMoneyMenuNew", typeof(RealMoneyMenuNew)).GetComponent<RealMoneyMenuNew>();
		Transform t = menu.transform;
		// Each page is stored in the menu's field and also kept in a local for the children below.
		Transform main = menu.mainPage = Child(t, "MainPage");
		Transform cp = menu.cpPage = Child(t, "CpPage");
		Transform medals = menu.medalsPage = Child(t, "MedalsPage");
		Transform special = menu.specialsPage = Child(t, "SpecialsPage");
		Child(t, "BackButton", typeof(UIActionBtn));
		Child(t, "RestoreButton", typeof(UIActionBtn));
		Child(main, "CpButton", typeof(UIActionBtn));
		Child(main, "MedalButton", typeof(UIActionBtn));
		Child(main, "SpecialsButton", typeof(UIActionBtn));
		Field(menu, "firstBlockGetIt", Child(main, "RookieButton", typeof(UIActionBtn)));
		Field(menu, "secondBlockGetIt", Child(main, "SpecialistButton", typeof(UIActionBtn)));
		foreach (string field in new[] { "firstBlockPackCp", "secondBlockPackCp", "firstBlockMedals", "secondBlockMedals" })
		{
			// Each of these four fields gets an "Icon" renderer child.
			Child(Field(menu, field, main), "Icon", typeof(Renderer));
		}
		for (int i = 1; i <= 5; i++)
		{
			// Five CP and five medal buttons, matching the five packages of each kind in
			// GameSettings.
			Child(cp, "Cp" + i + "Button", typeof(UIActionBtn));
			Child(medals, "Medal" + i + "Button", typeof(UIActionBtn));
		}
		for (int i = 1; i <= specials.Length; i++)
		{
			// One container per specials entry: ItemContainer1 to ItemContainer7.
			Child(special, "List/Mover/ItemContainer" + i, typeof(UIActionBtn));
		}
		// Picks the parent for each remaining empty field by its name, checked in this order. A
		// field starting "valuePack" and ending "SpecialsPage" goes to ItemContainer2, and one
		// ending "SpecialsPage" with no known prefix goes to the specials page. One starting
		// "cpPack" and ending in 3 goes to Cp3Button. Page suffixes come next, then "first",
		// "second" or "MainPage" go to the main page, and anything else goes to the menu root.
		Fields(menu, field =>
		{
			// The last character serves as the package digit, so cpPack and medalsPack field names
			// are expected to end in 1 to 5.
			char last = field[field.Length - 1];
			int item = Array.FindIndex(specials, prefix => field.StartsWith(prefix));
			if (field.EndsWith("SpecialsPage"))
			{
				return item < 0 ? special : special.Find("List/Mover/ItemContainer" + (item + 1));
			}
			if (field.StartsWith("cpPack"))
			{
				return cp.Find("Cp" + last + "Button");
			}
			if (field.StartsWith("medalsPack"))
			{
				return medals.Find("Medal" + last + "Button");
			}
			if (field.EndsWith("CpPage") || field.EndsWith("MedalsPage"))
			{
				return field.EndsWith("CpPage") ? cp : medals;
			}
			return field.StartsWith("first") || field.StartsWith("second") || field.EndsWith("MainPage") ? main : t;
		});
		return menu.gameObject;
	}

	static GameObject Debrief()
	{
		// AudioSource is added with the script so counterAudio can be taken from the same object.
		InGameDebrief debrief = Root("Debrief", typeof(InGameDebrief), typeof(AudioSource)).GetComponent<InGameDebrief>();
		Transform t = debrief.transform;
		Transform fg = Child(t, "FG");
		debrief.counterAudio = debrief.GetComponent<AudioSource>();
		debrief.promoteRankParticle = Prefab("Particles/PromoteRank").transform;
		// ButtonForward gets a "BlueGlow" child, the one ButtonAnimations.DoNotDestroyBlueGlow
		// looks for.
		Child(Child(fg, "ButtonForward", typeof(UIActionBtn), typeof(ButtonAnimations)), "BlueGlow", typeof(Renderer));
		Child(fg, "ShareButton", typeof(UIActionBtn));
		Child(t, "BG/BlackPlane", typeof(Renderer));
		Child(t, "BG/BG", typeof(Renderer));
		for (int i = 1; i <= 3; i++)
		{
			// bullet1 to bullet3 each get a "ShowParticle" child, and soldier1Bar to soldier3Bar
			// get their rank, name, KIA icon and resurrect button.
			Child(Field(debrief, "bullet" + i, fg, typeof(UIActionBtn)), "ShowParticle", typeof(ParticleSystem));
			Transform bar = Field(debrief, "soldier" + i + "Bar", fg);
			Child(bar, "Rank", typeof(Renderer));
			Child(bar, "SoldierNameText", typeof(SpriteText));
			Child(bar, "KIAicon", typeof(Renderer));
			Child(bar, "ButtonResurrect", typeof(UIActionBtn));
		}
		Field(debrief, "combatQuoteButton", fg, typeof(UIActionBtn));
		// Fields must run before the loop below, which reads bonusMissionText, camoBonusText and
		// missionTotalText as parents.
		Fields(debrief, field => fg);
		foreach (Transform text in new[] { debrief.bonusMissionText, debrief.camoBonusText, debrief.missionTotalText })
		{
			Child(text, "Bluefade", typeof(Renderer));
		}
		return debrief.gameObject;
	}

	static GameObject Panel(string name, Type logic)
	{
		Transform panel = Root(name, logic);
		Child(panel, "Title", typeof(SpriteText)).GetComponent<SpriteText>().Text = "OPTIONS";
		return panel.gameObject;
	}

	static GameObject Prefab(string path)
	{
		// The cast yields null when nothing is loaded at the path.
		return (GameObject)Resources.Load(path);
	}

	static Transform Root(string name, params Type[] components)
	{
		// The new GameObject sits at the scene's top level, and components are added in the order
		// given.
		GameObject go = new GameObject(name);
		foreach (Type type in components)
		{
			go.AddComponent(type);
		}
		return go.transform;
	}

	static Transform Tagged(Transform transform, string tag)
	{
		// Returns the same transform so a tag can be set inside a larger expression.
		transform.gameObject.tag = tag;
		return transform;
	}

	/// <summary>A child at PATH ("A/B/C"); missing objects on the way are made too.</summary>
	static Transform Child(Transform parent, string path, params Type[] components)
	{
		// Worked case: "List/Mover/ItemContainer1" finds or makes "List/Mover", recursively making
		// "List" first, then makes "ItemContainer1" under it with the components. Only the last
		// name is always made new, so two calls with one path give two siblings. Intermediate
		// objects get no components.
		int slash = path.LastIndexOf('/');
		if (slash >= 0)
		{
			string head = path.Substring(0, slash);
			parent = parent.Find(head) ?? Child(parent, head);
			path = path.Substring(slash + 1);
		}
		Transform child = Root(path, components);
		child.parent = parent;
		return child;
	}

	/// <summary>Fills the script's Transform field with a labelled child named after it.</summary>
	static Transform Field(MonoBehaviour script, string field, Transform parent, params Type[] components)
	{
		// The child's name is the field name with its first letter upper-cased: "buyText" gives
		// "BuyText". SpriteText and Renderer let it carry a text and be hidden through its
		// renderer.
		Transform child = Child(parent, char.ToUpper(field[0]) + field.Substring(1), components);
		child.gameObject.AddComponent<SpriteText>();
		child.gameObject.AddComponent<Renderer>();
		// The field must be a public field of the script's type.
		script.GetType().GetField(field).SetValue(script, child);
		return child;
	}

	/// <summary>Fills every Transform field still empty (under parentOf(field)) and gives every Material field a new material.</summary>
	static void Fields(MonoBehaviour script, Func<string, Transform> parentOf)
	{
		// Only public fields are seen. A Transform field already set is kept, while every Material
		// field is replaced on each call.
		foreach (FieldInfo field in script.GetType().GetFields())
		{
			if (field.FieldType == typeof(Transform) && field.GetValue(script) == null)
			{
				Field(script, field.Name, parentOf(field.Name));
			}
			else if (field.FieldType == typeof(Material))
			{
				field.SetValue(script, new Material());
			}
		}
	}

	/// <summary>A blank stand-in for a chapter intro scene: goes on to the main menu through LevelLoadingScene.</summary>
	class ChapterIntro : MonoBehaviour
	{
		void Start()
		{
			// The next level is stored before the loading scene is requested.
			MenuProperties.nextLevelStr = GameSettings.mainMenuSceneName;
			Application.LoadLevel("LevelLoadingScene");
		}
	}
}
