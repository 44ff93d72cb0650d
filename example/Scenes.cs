/*
 * Builds each scene's objects in code; Engine calls Build with the scene index after every load,
 * and indices other than 0, 1 and 3 build nothing. A level comes from a character grid, each cell
 * becoming an object at (column, 0, −row). So row 2 of level1, "#P*B$G#", puts the player at x 1,
 * the star at 2, the box at 3, the coin at 4 and the goal at 5, all at z −2. Every object goes
 * through Put, which names, tags and places it; Add and Hidden also parent it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The objects of the game's scenes, built in code as Unity builds them from its scene files:
/// 0 the main menu, 1 the level select, 3 level 1.
/// </summary>
public static class Scenes {

	// '#' wall, 'P' player, 'G' goal, '*' golden star, '$' invisible coin, 'B' movable box.
	// A row is one step down in z.
	public static readonly string[] level1 = {
		"#######",
		"###.###",
		"#P*B$G#",
		"#######",
	};

	public static void Build(int scene) {
		if(scene == 0) {
			// whiteSpace is a prefab, which is never live, so FindObjectsOfType and the frame
			// calls pass it over.
			Put<menues>("menu", Vector3.zero).whiteSpace = Engine.Prefab("white space");
			jukebox music = Put<jukebox>("jukebox", Vector3.zero, "Jukebox");
			music.gameObject.AddComponent<AudioSource>();
			music.audioClip = Clips("menu theme", "level theme");
		} else if(scene == 1) {
			LevelSelect();
		} else if(scene == 3) {
			Level(level1);
		}
	}

	static void LevelSelect() {
		buttonSpawner spawner = Put<buttonSpawner>("level buttons", Vector3.zero);
		spawner.gameObject.AddComponent<AudioSource>();
		spawner.numberOfLevels = 12;
		spawner.numberOfWorlds = 4;
		spawner.worldNames = new[] { "Meadow", "Forest", "Caves", "Glacier", "Castle" };
		spawner.sounds = Clips("page", "locked", "unlock");
		spawner.whiteSpace = Engine.Prefab("white space");
		spawner.currentWorldName = Add<Text>("world name", null);
		spawner.starCounter = Add<Text>("star counter", null);
		spawner.prevButton = Add<Button>("previous world", null);
		spawner.nextButton = Add<Button>("next world", null);
		spawner.padlock = new GameObject("padlock");
		Add<Text>("stars needed", spawner.padlock.transform);

		// The level button is a template prefab whose number, stars and flag are its children. A
		// child is live only while its parent is, so none of them are found or updated in the
		// scene.
		levelButton button = Engine.Prefab("level button").AddComponent<levelButton>();
		button.gameObject.AddComponent<Button>();
		button.lvlName = Add<Text>("number", button.transform);
		button.StarA = Hidden("star A", button.transform);
		button.StarB = Hidden("star B", button.transform);
		button.StarC = Hidden("star C", button.transform);
		button.Flag = Hidden("flag", button.transform);
		spawner.button = button;
	}

	/// <summary>
	/// A level from its map, with the goal's result screen and the in-level buttons.
	/// </summary>
	public static void Level(params string[] rows) {
		// NameToLayer returns the same number for the same name every time, so this layer matches
		// the mask pathfinder builds from that name.
		int pickups = LayerMask.NameToLayer("PickupLayer");
		for(int r = 0; r < rows.Length; r++) {
			for(int c = 0; c < rows[r].Length; c++) {
				Vector3 at = new Vector3(c, 0f, -r);
				// '.' and any other character create nothing, leaving an open cell, such as (3, 0,
				// −1) above the box.
				switch(rows[r][c]) {
				case '#':
					Put<Collider>("wall", at);
					break;
				case 'P':
					pathfinder player = Put<pathfinder>("player", at, "Player");
					// On the pickup layer, the player's own collider is left out of pathfinder's
					// linecasts, whose mask excludes that layer.
					player.gameObject.layer = pickups;
					player.gameObject.AddComponent<Collider>();
					player.speed = 4f;
					player.scoreMultipier = 3;
					break;
				case 'G':
					// The goal is put on the same layer so it never blocks the path search that
					// ends on its cell.
					Goal(at).gameObject.layer = pickups;
					break;
				case '*':
					goldenStar star = Put<goldenStar>("golden star", at);
					star.scoreValue = 100;
					star.FX = Engine.Prefab("star burst");
					star.FX.AddComponent<AudioSource>();
					star.audioClip = Clips("star 1", "star 2", "star 3");
					Pickup(star, pickups);
					break;
				case '$':
					invisibleCoin coin = Put<invisibleCoin>("invisible coin", at);
					coin.scoreValue = 50;
					Pickup(coin, pickups);
					break;
				case 'B':
					movableBox box = Put<movableBox>("box", at);
					box.moveSpeed = 8f;
					box.audioClip = Clips("push", "stop", "throw");
					box.gameObject.AddComponent<AudioSource>();
					box.gameObject.AddComponent<Collider>();
					Add<Transform>("shadow", box.transform).gameObject.tag = "blobshadow";
					break;
				}
			}
		}
		hudButtons hud = Put<hudButtons>("hud", Vector3.zero);
		hud.gameObject.AddComponent<AudioSource>();
		hud.nextLevelButton = Add<Button>("next level", hud.transform);
		hud.nextLevelButton.gameObject.AddComponent<Image>();
		hud.lockedButton = new Sprite();
		hud.pausescreen = Hidden("pause screen", hud.transform);
	}

	/// <summary>
	/// The result screen starts inactive, so every text and image and the balloon under it stay not
	/// live until the screen is shown.
	/// </summary>
	static goalArea Goal(Vector3 at) {
		goalArea goal = Put<goalArea>("goal", at, "Finish");
		goal.gameObject.AddComponent<Collider>();
		goal.gameObject.AddComponent<AudioSource>();
		goal.maxScore = 300;
		goal.audioClip = Clips("goal", "arrival", "balloon", "new record");
		goal.particles = new[] { Add<ParticleSystem>("confetti", goal.transform), Add<ParticleSystem>("sparkles", goal.transform) };
		goal.scoreScreen = Hidden("score screen", goal.transform);
		Transform screen = goal.scoreScreen.transform;
		goal.scoreText = Add<Text>("score", screen);
		goal.percentText = Add<Text>("percent", screen);
		goal.starA = Add<Image>("star A", screen);
		goal.starB = Add<Image>("star B", screen);
		goal.starC = Add<Image>("star C", screen);
		goal.imageNewRecord = Add<Image>("new record", screen);
		goal.balloon = new GameObject("balloon");
		goal.balloon.transform.SetParent(screen);
		return goal;
	}

	static void Pickup(Component pickup, int layer) {
		pickup.gameObject.layer = layer;
		pickup.gameObject.AddComponent<Collider>();
		pickup.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
	}

	/// <summary>
	/// GetComponent comes first because every GameObject already holds a Transform, so
	/// Put&lt;Transform&gt; returns that one rather than adding a second.
	/// </summary>
	public static T Put<T>(string name, Vector3 at, string tag = "Untagged") where T : Component, new() {
		GameObject go = new GameObject(name);
		go.tag = tag;
		go.transform.position = at;
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	public static T Add<T>(string name, Transform parent) where T : Component, new() {
		// A null parent places the part at the origin. Position is set before SetParent, which
		// keeps world position, so the part starts on its parent's point.
		T part = Put<T>(name, parent ? parent.position : Vector3.zero);
		part.transform.SetParent(parent);
		return part;
	}

	static GameObject Hidden(string name, Transform parent) {
		GameObject part = Add<Transform>(name, parent).gameObject;
		part.SetActive(false);
		return part;
	}

	public static AudioClip[] Clips(params string[] names) {
		return names.Select(n => new AudioClip { name = n }).ToArray();
	}
}
