// The game's scenes, built in code: only the objects and components the scripts look up or bind;
// art is blank (sprite names only).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Views
{
	public static class Scenes
	{
		const float CAMERA_Z = -20f;

		// Builds the named scene under a root of that name; an unknown scene is an empty root.
		// Everything is wired while the root is inactive, so each Awake finds its fields set.
		public static GameObject Build(string name)
		{
			GameObject root = new GameObject(name);
			root.SetActive(false);

			Action layOut = null;
			if (name == "PlayScene")
				layOut = BuildPlay(root);
			else if (name == "StageScene")
				BuildStage(root);

			root.SetActive(true);

			// Layout needs the live camera (CELL_SCALE reads Camera.main).
			if (layOut != null)
				layOut();
			return root;
		}

		static GameObject Child(GameObject parent, string name, bool active = true)
		{
			return Prefabs.Child(parent, name, active);
		}

		static T Child<T>(GameObject parent, string name, bool active = true) where T : Component
		{
			return Prefabs.Child<T>(parent, name, active);
		}

		static tk2dSprite Sprite(GameObject parent, string name, string spriteName = null, bool active = true)
		{
			return Prefabs.Sprite(parent, name, spriteName, active);
		}

		static tk2dTextMesh Text(GameObject parent, string name, float x, float y, bool active = true)
		{
			tk2dTextMesh text = Child<tk2dTextMesh>(parent, name, active);
			text.transform.localPosition = new Vector3(x, y, 0f);
			return text;
		}

		// Camera.main: orthographic with a tk2dCamera; a view 20 high makes a cell about 1 wide.
		static Camera MakeCamera(GameObject root)
		{
			GameObject go = Child(root, "Main Camera");
			go.tag = "MainCamera";
			go.transform.localPosition = new Vector3(0f, 0f, CAMERA_Z);
			Camera cam = go.AddComponent<Camera>();
			cam.orthographic = true;
			cam.orthographicSize = 10f;
			go.AddComponent<tk2dCamera>();
			return cam;
		}

		// The play scene: camera, board, mission UI, stage intro, item bar, handler.
		// Returns the layout step that runs once the root is active.
		static Action BuildPlay(GameObject root)
		{
			Camera cam = MakeCamera(root);

			// The board sits at the origin; its blocks, panels and effects become its children.
			GameObject boardGo = Child(root, "Board");
			BoardControl board = boardGo.AddComponent<BoardControl>();
			board.cam = cam;
			board.bound = Child<DashBoundBoard>(boardGo, "DashBoundBoard");
			board.textLog = Text(boardGo, "TextLog", 0f, -1f, false);

			GameObject ui = Child(root, "UI");
			GameClearMission mission = MakeClearMission(ui);
			StartInfo startInfo = MakeStartInfo(ui);
			GameObject itemBar = Child(root, "ItemBar");
			ItemInfo[] items = MakeItemBar(itemBar);
			Animator babyJenny = Child<Animator>(ui, "BabyJenny");
			babyJenny.transform.localPosition = new Vector3(-4.5f, 7f, -2f);

			// Last, so its Awake comes after the others'.
			PlaySceneHandler handler = Child<PlaySceneHandler>(root, "PlaySceneHandler");
			handler.board = board;
			handler.gameClearMission = mission;
			handler.startInfo = startInfo;
			handler.itemInfos = items;
			handler.babyJennyAnimator = babyJenny;

			return delegate
			{
				// The 9x9 board centred in the space between the banner and the top margin.
				Rect extents = cam.GetComponent<tk2dCamera>().ScreenExtents;
				float banner = AdManagerV3.GetBannerHeightInPixel() / cam.pixelHeight * extents.height;
				Vector3 centre = boardGo.transform.position + BlockControl.GetPos(4f, 4f);
				centre.y += (AccessOption.TOP_MARGIN - banner) * 0.5f;

				// The screen's left edge at x 0, as the buttons' layout expects.
				cam.transform.position = new Vector3(extents.width * 0.5f, centre.y, CAMERA_Z);
				ui.transform.position = new Vector3(extents.width * 0.5f, centre.y, 0f);
				// Mission UI in the top margin, the item bar on the banner.
				float top = extents.height * 0.5f;
				mission.transform.localPosition = new Vector3(0f, top - 2f, -2f);
				AccessOption.SetButtonPosition(itemBar, cam);
			};
		}

		// Four goal slots, the move count, three stars with their cores, the gauge and Jenny.
		static GameClearMission MakeClearMission(GameObject ui)
		{
			GameObject go = Child(ui, "GameClearMission");
			GameClearMission mission = go.AddComponent<GameClearMission>();

			mission.missionIconRoots = new GameObject[4];
			mission.missionIcons = new tk2dSprite[4];
			mission.missionState = new tk2dSprite[4];
			mission.missionCheck = new tk2dSprite[4];
			mission.missionCounts = new tk2dTextMesh[4];
			for (int i = 0; i < 4; i++)
			{
				GameObject slot = Child(go, "Mission" + i, false);
				mission.missionIconRoots[i] = slot;
				mission.missionIcons[i] = Sprite(slot, "Icon", null, false);
				mission.missionState[i] = Sprite(slot, "State", null, false);
				mission.missionCheck[i] = Sprite(slot, "Check", "mission_check", false);
				mission.missionCounts[i] = Text(slot, "Count", 0f, -0.6f);
			}

			mission.moveCount = Text(go, "MoveCount", -4.5f, 0f);

			mission.starPositions = new Transform[3];
			mission.starCores = new GameObject[3];
			for (int i = 0; i < 3; i++)
			{
				GameObject star = Child(go, "Star" + (i + 1));
				mission.starPositions[i] = star.transform;
				mission.starCores[i] = Child(star, "Core", false);
			}

			mission.starGauge = Child<tk2dSlicedSprite>(go, "StarGauge");
			mission.starGauge.spriteName = "star_gauge";
			mission.starGauge.transform.localPosition = new Vector3(-2.2f, -2.5f, 0f);

			mission.jennyAnimator = Child<Spine.Unity.SkeletonAnimation>(go, "Jenny");
			mission.jennyAnimator.transform.localPosition = new Vector3(4.5f, 0f, 0f);

			// Off screen to the right; it slides in by 8.5 when five moves are left.
			mission.move5WarnigJenny = Child(go, "Move5WarningJenny", false);
			mission.move5WarnigJenny.transform.localPosition = new Vector3(8.5f, -4f, -1f);
			return mission;
		}

		// The intro panel: its pieces wait 13 to the right and slide to x 0, then out to -13.
		static StartInfo MakeStartInfo(GameObject ui)
		{
			GameObject go = Child(ui, "StartInfo");
			StartInfo info = go.AddComponent<StartInfo>();

			info.stageText = Text(go, "StageText", 13f, 2f, false);
			info.targetText = Text(go, "TargetText", 13f, 0.5f, false);
			info.stageBestScoreText = Text(go, "StageBestScoreText", 0f, -1f, false);

			info.episode = Child(go, "Episode", false);
			info.episode.transform.localPosition = new Vector3(13f, 3.5f, 0f);
			info.episodeName = Text(info.episode, "Name", 0f, 0f);
			info.episodeIcon = Sprite(info.episode, "Icon");

			info.blockerTarget = Child(go, "BlockerTarget", false);
			info.blockerTarget.transform.localPosition = new Vector3(13f, -2.5f, 0f);
			info.touchLimit = Text(info.blockerTarget, "TouchLimit", -0.53f, -0.99f);
			Prefabs.RendererOf(info.touchLimit.gameObject);

			// Each goal: Icon (with Icon/State) and Text.
			info.objBlockers = new GameObject[4];
			for (int i = 0; i < info.objBlockers.Length; i++)
			{
				GameObject blocker = Child(info.blockerTarget, "Blocker" + i, false);
				Sprite(Sprite(blocker, "Icon").gameObject, "State", null, false);
				Text(blocker, "Text", 0f, -0.8f);
				info.objBlockers[i] = blocker;
			}
			return info;
		}

		// One button per in-game item (every ITEM_MODE but NONE), in enum order.
		static ItemInfo[] MakeItemBar(GameObject bar)
		{
			List<ItemInfo> items = new List<ItemInfo>();
			foreach (BoardControl.ITEM_MODE mode in Enum.GetValues(typeof(BoardControl.ITEM_MODE)))
			{
				if (mode == BoardControl.ITEM_MODE.NONE)
					continue;

				GameObject go = Child(bar, "Item_" + mode);
				go.transform.localPosition = new Vector3((items.Count - 2) * 2f, 0f, 0f);
				ItemInfo item = go.AddComponent<ItemInfo>();
				item.itemMode = mode;
				item.invenId = StoreName(go, mode);
				item.itemToggleButton = Child<tk2dUIToggleButton>(go, "Toggle");
				item.itemCount = Text(go, "Count", 0.5f, -0.5f);
				item.buySprite = Child(go, "Buy", false);
				item.lockSprite = Child(go, "Lock", false);
				items.Add(item);
			}
			return items.ToArray();
		}

		// The item's inventory id: the name of the store item it is, as StoreItem.GetStoreName
		// gives it.
		static string StoreName(GameObject go, BoardControl.ITEM_MODE mode)
		{
			StoreItem store = go.AddComponent<StoreItem>();
			switch (mode)
			{
				case BoardControl.ITEM_MODE.HAMMER:			store.storeItem = STOREITEM.HAMMER; break;
				case BoardControl.ITEM_MODE.ROW_BREAKER:	store.storeItem = STOREITEM.ROW_BREAKER; break;
				case BoardControl.ITEM_MODE.COL_BREAKER:	store.storeItem = STOREITEM.COLUMN_BREAKER; break;
				case BoardControl.ITEM_MODE.LOLLIPOP:		store.storeItem = STOREITEM.LOLLIPOP; break;
				case BoardControl.ITEM_MODE.PAINT:			store.storeItem = STOREITEM.PAINT; break;
				default:									return null;
			}
			return store.GetStoreName();
		}

		// The stage map: camera, handler and a gift box for each level that has a jenny gift.
		static void BuildStage(GameObject root)
		{
			MakeCamera(root);
			GameObject map = Child(root, "Map");

			List<JennyGift> boxes = new List<JennyGift>();
			Data.LevelData[] levels = DataContainer<Data.Root>.Data.levelData;
			for (int i = 0; levels != null && i < levels.Length; i++)
			{
				if (levels[i] == null || levels[i].jennyGift == null)
					continue;

				// The map node holds the box; JennyGift.Init places the box within it.
				int n = boxes.Count;
				GameObject node = Child(map, "Stage" + (i + 1));
				node.transform.localPosition = new Vector3((n % 4 - 1.5f) * 2.5f, (n / 4) * 2.5f - 7.5f, 0f);

				GameObject go = Child(node, "JennyGift");
				JennyGift box = go.AddComponent<JennyGift>();
				box.myStage = i + 1;
				box.boxColl = go.AddComponent<BoxCollider>();
				box.giftImage = Sprite(go, "GiftImage", "jenny_gift");
				box.backLight = Child(go, "BackLight", false);
				// the gift is the store item its type names
				go.AddComponent<StoreItem>().storeItem = (STOREITEM)levels[i].jennyGift.type;
				boxes.Add(box);
			}

			StageSceneHandler handler = Child<StageSceneHandler>(root, "StageSceneHandler");
			handler.giftBoxes = boxes.ToArray();
		}
	}
}
