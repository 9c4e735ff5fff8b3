// The game's pooled prefabs, built in code: only the objects and components the scripts look up
// or bind; art is blank (sprite and material names only).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Views
{
	public static class Prefabs
	{
		// One builder per pool name; each fills a new inactive root named as the key.
		static readonly Dictionary<string, Action<GameObject>> builders = new Dictionary<string, Action<GameObject>>
		{
			// BMPool
			{ "Block",					MakeBlock },
			{ "BackPanel",				go => go.AddComponent<BlockBackPanel>() },
			{ "BlockCrash",				MakeBlockCrash },
			{ "GainedMission",			MakeGainedMission },
			{ "LayeredBlock",			MakeLayeredBlock },
			{ "Teleport",				MakeTeleport },
			{ "LollipopLine",			go => go.AddComponent<MeshRenderer>() },
			{ "LollipopShootingStar",	go => go.AddComponent<LollipopShootingStar>() },
			{ "ItemUsingEffect",		go => go.AddComponent<tk2dSpriteAnimator>() },
			{ "Stage",					Plain },

			// SweetopiaPool wrappers: the effect itself is child 0, named as the key too.
			{ "BlockChange",			Wrap },
			{ "BlockGlow",				go => Child(Child(go, "BlockGlow"), "ice") },
			{ "BombExplosion",			Wrap },
			{ "BreakerLaser",			MakeBreakerLaser },
			{ "BurstEffectForShootingStar", Wrap },
			{ "CakeRoot",				go => Child<CakeRoot>(go, "CakeRoot").gameObject.AddComponent<tk2dSprite>() },
			{ "CandyJarRoot",			MakeCandyJar },
			{ "ChocolateRoot",			MakeChocolate },
			{ "Circle",					go => Child<ParticleSystem>(go, "Circle") },
			{ "Cloud",					Wrap },
			{ "CookieCrash",			go => Child<ParticleSystem>(go, "CookieCrash").gameObject.AddComponent<MeshRenderer>() },
			{ "DefaultCrash",			MakeDefaultCrash },
			{ "DoubleItemEffect",		Wrap },
			{ "FreezeAnimation",		go => Child<tk2dSpriteAnimator>(Child(go, "FreezeAnimation"), "Animation") },
			{ "Frozen",					Wrap },
			{ "IceCrash",				Wrap },
			{ "IngameBreaker",			MakeIngameBreaker },
			{ "JollyFish",				Wrap },
			{ "Limit",					go => Child<tk2dTextMesh>(go, "Limit") },
			{ "LineCircle",				Wrap },
			{ "LolliPopEffectStar",		go => Child<ParticleSystem>(go, "LolliPopEffectStar") },
			{ "LollipopBlender",		Wrap },
			{ "LollipopEffect",			go => Child<tk2dSpriteAnimator>(go, "LollipopEffect") },
			{ "LollipopRoot",			MakeLollipop },
			{ "Moon",					Wrap },
			{ "Overlay",				Wrap },
			{ "PastelColorCircle",		Wrap },
			{ "PopcornEffect",			go => Child<MeshRenderer>(Child(go, "PopcornEffect"), "popcornParticle") },
			{ "RainbowRoot",			MakeRainbow },
			{ "SpreadStar",				go => Child<ParticleSystem>(go, "SpreadStar") },
		};

		// A new inactive instance of the named prefab, or null for an unknown name.
		public static GameObject Create(string name)
		{
			Action<GameObject> build;
			if (name == null || !builders.TryGetValue(name, out build))
				return null;

			GameObject go = new GameObject(name);
			go.SetActive(false);
			build(go);
			return go;
		}

		// A child with local values zero, active unless told otherwise.
		internal static GameObject Child(GameObject parent, string name, bool active = true)
		{
			GameObject go = new GameObject(name);
			go.transform.SetParent(parent.transform, false);
			go.SetActive(active);
			return go;
		}

		// A child carrying one component.
		internal static T Child<T>(GameObject parent, string name, bool active = true) where T : Component
		{
			return Child(parent, name, active).AddComponent<T>();
		}

		// A child with a blank sprite of the given name.
		internal static tk2dSprite Sprite(GameObject parent, string name, string spriteName = null, bool active = true)
		{
			tk2dSprite sprite = Child<tk2dSprite>(parent, name, active);
			if (spriteName != null)
				sprite.spriteName = spriteName;
			return sprite;
		}

		// The object's renderer, added when it has none.
		internal static Renderer RendererOf(GameObject go)
		{
			Renderer r = go.GetComponent<Renderer>();
			return r != null ? r : go.AddComponent<MeshRenderer>();
		}

		static void Plain(GameObject go)
		{
		}

		// A wrapper around a bare effect named as the key.
		static void Wrap(GameObject go)
		{
			Child(go, go.name);
		}

		// Blank materials named prefix_0, prefix_1, ...
		static Material[] Materials(string prefix, int count)
		{
			Material[] mats = new Material[count];
			for (int i = 0; i < count; i++)
				mats[i] = new Material { name = prefix + "_" + i };
			return mats;
		}

		// The board block: a collider to tap, and BlockImage holding every wired sub-object, since
		// Reset returns all other children to SweetopiaPool.
		static void MakeBlock(GameObject go)
		{
			go.AddComponent<BoxCollider>();
			BlockControl block = go.AddComponent<BlockControl>();

			block.blockImage = Sprite(go, "BlockImage", "block_b");
			GameObject image = block.blockImage.gameObject;
			RendererOf(image);

			block.shadowImage = Sprite(image, "Shadow", "block_shadow");
			block.stateSprite = Sprite(image, "State", null, false);
			block.mysteryHatLight = Child(image, "MysteryHatLight", false);
			block.shine = Child<BlockShine>(image, "Shine", false);
			block.hintShine = Child(image, "HintShine", false);
			block.shiningAnimator = Child<tk2dSpriteAnimator>(image, "Shining", false);
			block.sinkerAnimator = Child<tk2dSpriteAnimator>(image, "Sinker");
			block.myPosition = Child<tk2dTextMesh>(image, "Position", false);
		}

		// Ice by colour - 1 (and [3] for sinkers), ginger man 0..3, popcorn 0..1, chocolate by
		// 1 + colour; colors by block colour 0..6.
		static void MakeBlockCrash(GameObject go)
		{
			BlockCrash crash = go.AddComponent<BlockCrash>();
			crash.iceBlock = Materials("ice", 6);
			crash.gingerManMat = Materials("gingerman", 4);
			crash.popcornMat = Materials("popcorn", 2);
			crash.chocolateMat = Materials("chocolate", 8);
			crash.colors = new Color[]
			{
				Color.white,
				new Color(0.11f, 0.78f, 1f),
				new Color(1f, 0.31f, 0.49f),
				new Color(0.74f, 0.42f, 1f),
				new Color(1f, 0.86f, 0.12f),
				new Color(0.37f, 0.95f, 0.29f),
				new Color(1f, 0.52f, 0f)
			};
		}

		static void MakeGainedMission(GameObject go)
		{
			GainedMission gained = go.AddComponent<GainedMission>();
			gained.aniBlockImage = Child<tk2dSpriteAnimator>(go, "AniBlockImage", false);
			gained.blockImage = Sprite(go, "BlockImage", null, false);
			gained.state = Sprite(gained.blockImage.gameObject, "State", null, false);
			gained.clearMission = Child<ParticleSystem>(go, "ClearMission");
		}

		static void MakeLayeredBlock(GameObject go)
		{
			LayeredBlockControl layer = go.AddComponent<LayeredBlockControl>();
			layer.image = Sprite(go, "Image");
			layer.tartgetImage = Sprite(go, "TargetImage", null, false);
			layer.bubbleParticle = Child(go, "BubbleParticle", false);
			layer.achieveParticle = Child(go, "AchieveParticle", false);
		}

		static void MakeTeleport(GameObject go)
		{
			TeleportManager tele = go.AddComponent<TeleportManager>();
			tele.inTeleportImage = Sprite(go, "InTeleport", null, false);
			tele.outTeleportImage = Sprite(go, "OutTeleport", null, false);
			tele.inLight = Child<SpriteRenderer>(tele.inTeleportImage.gameObject, "InLight");
			tele.outLight = Child<SpriteRenderer>(tele.outTeleportImage.gameObject, "OutLight");
		}

		// Laser beams: children named Col* are columns, the others rows; BreakerImg beside Laser.
		static void MakeBreakerLaser(GameObject go)
		{
			GameObject effect = Child(go, "BreakerLaser");
			GameObject laser = Child(effect, "Laser");
			Child<tk2dSpriteAnimator>(laser, "Col", false);
			Child<tk2dSpriteAnimator>(laser, "Row", false);
			Child<tk2dSpriteAnimator>(effect, "BreakerImg", false);
		}

		// The jar reads BlockImage through its grandparent, the block.
		static void MakeCandyJar(GameObject go)
		{
			CandyJarRoot jar = Child<CandyJarRoot>(go, "CandyJarRoot");
			jar.candies = new tk2dSprite[6];
			for (int i = 0; i < jar.candies.Length; i++)
				jar.candies[i] = Sprite(jar.gameObject, "Candy" + (i + 1));
		}

		static void MakeChocolate(GameObject go)
		{
			ChocolateManager choco = Child<ChocolateManager>(go, "ChocolateRoot");
			choco.mainChocolate = Sprite(choco.gameObject, "MainChocolate", "chocolate_w");
			choco.chocolatePieces = new GameObject[4];
			for (int i = 0; i < choco.chocolatePieces.Length; i++)
				choco.chocolatePieces[i] = Child(choco.gameObject, "Piece" + (i + 1), false);
		}

		static void MakeDefaultCrash(GameObject go)
		{
			GameObject effect = Child(go, "DefaultCrash");
			Child<MeshRenderer>(effect, "ice");
			Child(effect, "crystal", false);
		}

		static void MakeIngameBreaker(GameObject go)
		{
			GameObject effect = Child(go, "IngameBreaker");
			Child(effect, "CloudR", false);
			Child(effect, "CloudU", false);
		}

		static void MakeLollipop(GameObject go)
		{
			tk2dSprite lollipop = Sprite(Child(go, "LollipopRoot"), "Lollipop");
			// the spin sprite turns while the lollipop shows
			Sprite(lollipop.gameObject, "LollipopSpin").gameObject.AddComponent<LollipopRotation>();
		}

		// Up to ten rings named Circle* under child 0 (listed first), then the spin sprite.
		static void MakeRainbow(GameObject go)
		{
			GameObject effect = Child(go, "RainbowRoot");
			for (int i = 0; i < 10; i++)
				Sprite(effect, "Circle" + i, "rainbow_circle", false);
			Child<SpriteRenderer>(effect, "RainbowSpin_new");
		}
	}
}
