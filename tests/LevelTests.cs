/*
 * Drives whole levels through the Engine fake and checks what the game scripts do to the player,
 * boxes, lasers, keys, buttons, goal and HUD. Each test first runs Play's constructor, then Level
 * swaps the scene builder for a text grid and loads scene 3. Time passes only through Engine.Frame
 * and Engine.Run, and input is faked by setting Input fields before a frame, so every assertion
 * holds at the exact point the test has stepped to. Saved progress is read back from PlayerPrefs
 * and achievements from Social.reported and PlayGamesPlatform.Instance.incremented.
 */
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class LevelTests : Play {

	// Loaded, before its first Start.
	static pathfinder Level(params string[] rows) {
		// The builder ignores its scene number n, so any scene loaded afterwards, including a
		// reset or the next level, is built from this same grid.
		Engine.scene = n => Scenes.Level(rows);
		// Index 3 is the scene HudPausesRestartsAndLeaves starts from, where nextLevel then goes
		// to 4 and gotoMenu to 1.
		Application.LoadLevel(3);
		// A single frame is enough for Find to see the built objects, and the caller still decides
		// when the level starts running.
		Engine.Frame();
		return Find<pathfinder>();
	}

	/// <summary>
	/// Puts a bare T at (x, 0, z) and adds a Collider, which KeyUnlocksTheBlock reads back through
	/// collider.enabled.
	/// </summary>
	static T Part<T>(string name, float x, float z) where T : Component, new() {
		T part = Scenes.Put<T>(name, new Vector3(x, 0f, z));
		part.gameObject.AddComponent<Collider>();
		return part;
	}

	// A finger put on the box at (400, 400) in the next frame and lifted after the drag.
	static void Swipe(movableBox box, float dx, float dy) {
		Engine.Frame();
		Input.mousePosition = new Vector3(400f, 400f, 0f);
		box.gameObject.SendMessage("OnMouseDown");
		Engine.Frame();
		// dx and dy are screen pixels added to the press point, so Swipe(box, 30, 10) releases at
		// (430, 410).
		Input.mousePosition = new Vector3(400f + dx, 400f + dy, 0f);
		// The release flag is set in the same frame as the moved position, so the release frame
		// sees the full drag.
		Input.mouseUp = true;
		Engine.Frame();
	}

	[Fact]
	public void PlayerWalksAroundWallsToTheGoalAndWaits() {
		pathfinder player = Level("#####", "#P#G#", "#...#", "#####");
		Vector3 start = player.transform.position;
		// The player is held first by pausing and then by setting boxpushing, for 0.5 s each, and
		// the equality with start afterwards shows that it moved in neither stretch.
		player.paused = true;
		Engine.Run(0.5f);
		player.paused = false;
		player.boxpushing = player.gameObject;
		Engine.Run(0.5f);
		Assert.Equal(start, player.transform.position);
		player.boxpushing = null;
		Engine.Run(0.5f);
		// Column maps to x and row to negative z: 'P' in row 1, column 1 starts at (1, 0, -1), and
		// the wall beside it sends the route down to row 2, where it stands at (2, 0, -2).
		Assert.Equal(new Vector3(2f, 0f, -2f), player.transform.position);
		// Respawn moves the player back to its start cell at once, with no frame in between, and
		// 1.1 s of walking from there reaches the goal.
		player.Respawn();
		Assert.Equal(start, player.transform.position);
		Engine.Run(1.1f);
		Assert.True(player.objectiveCompleted);
	}

	[Fact]
	public void StarsCountUpAndCoinsAddTheirValue() {
		pathfinder player = Level("########", "#P***$G#", "########");
		Engine.Run(1.5f);
		Assert.Equal(3, player.stars);
		// The expected score is written as the sum 100 + 200 + 300 + 50, three rising amounts for
		// the three stars in the row and one more for the coin.
		Assert.Equal(100 + 200 + 300 + 50, player.score);
		Assert.Empty(Object.FindObjectsOfType<goldenStar>());
		Assert.Empty(Object.FindObjectsOfType<invisibleCoin>());
		// Assert.Equal on the sequence also checks order, so the clip names must count up star by
		// star.
		Assert.Equal(new[] { "star 1", "star 2", "star 3" }, Object.FindObjectsOfType<AudioSource>().Where(a => a.gameObject.name == "star burst").Select(a => a.clip.name));
	}

	[Fact]
	public void SwipedBoxSlidesSnapsAndThrowsItsItemOnceAndATapHops() {
		pathfinder player = Level("#####G", "#P#.B..#", "########");
		movableBox box = Find<movableBox>();
		// The item is parented under the box, so it moves with the box until it is thrown and then
		// keeps its own position.
		GameObject item = box.item = Scenes.Add<Transform>("item", box.transform).gameObject;
		Swipe(box, 30f, 10f);
		Engine.Run(1f);
		// The box starts at column 4 and slides along +x until the wall at column 7 stops it at x
		// = 6, while the item lands at (8, -1, -1), two further along x and one lower.
		Assert.Equal(new Vector3(6f, 0f, -1f), box.transform.position);
		Assert.Equal(new Vector3(8f, -1f, -1f), item.transform.position);
		// The multiplier rises to 2 with the first throw and is still 2 after the next swipe,
		// which hits the wall and leaves the box where it is.
		Assert.Equal(2, player.scoreMultipier);
		Swipe(box, 30f, 0f);
		Engine.Run(0.5f);
		Assert.Equal(new Vector3(6f, 0f, -1f), box.transform.position);
		Assert.Equal(2, player.scoreMultipier);
		// Only these ids, in this order, may have been incremented by this point.
		Assert.Equal(new[] { "ACHIEVEMENT_ID_BOX_PUSHES_1", "ACHIEVEMENT_ID_BOX_PUSHES_2", "ACHIEVEMENT_ID_BOX_PUSHES_3" }, PlayGamesPlatform.Instance.incremented);
		// A leftward drag slides the box back to x = 3, next to the wall at column 2, and the
		// thrown item stays where it landed.
		Swipe(box, -30f, 10f);
		Engine.Run(1f);
		Assert.Equal(new Vector3(3f, 0f, -1f), box.transform.position);
		Assert.Equal(new Vector3(8f, -1f, -1f), item.transform.position);
		Swipe(box, 30f, 0f);
		Engine.Run(1f);
		// The multiplier is back at 1 after this second rightward slide.
		Assert.Equal(1, player.scoreMultipier);
		// A drag of (3, 2) pixels makes the box hop in place. Over ten frames it peaks at y = 0.2
		// while its first child reads y = 0.01 in every frame, and the box ends at the same cell.
		Swipe(box, 3f, 2f);
		float top = 0f;
		// The height is sampled before each frame, so the state left by the swipe is included.
		for(int i = 0; i < 10; i++) {
			top = System.Math.Max(top, box.transform.position.y);
			Assert.Equal(0.01f, box.transform.GetChild(0).position.y, 4);
			Engine.Frame();
		}
		Assert.Equal(0.2f, top, 4);
		Assert.Equal(new Vector3(6f, 0f, -1f), box.transform.position);
		Assert.Equal(1, player.scoreMultipier);
	}

	[Fact]
	public void BoxStaysWhilePausedAfterTheGoalOrWhileAnotherMoves() {
		pathfinder player = Level("#####G", "#P#B.#", "######");
		movableBox box = Find<movableBox>();
		// Each action switches one blocking condition on or off: pause, completed objective, or
		// another object marked as being pushed. The condition is cleared again before the 0.5 s
		// run, so a box still at x = 3 shows the swipe was dropped, not just delayed.
		foreach(System.Action<bool> hold in new System.Action<bool>[] { on => player.paused = on, on => player.objectiveCompleted = on, on => player.boxpushing = on ? player.gameObject : null }) {
			hold(true);
			Swipe(box, 30f, 0f);
			hold(false);
			Engine.Run(0.5f);
			Assert.Equal(new Vector3(3f, 0f, -1f), box.transform.position);
		}
	}

	[Fact]
	public void BoxThatReachesThePlayerKillsIt() {
		pathfinder player = Level("#########", "#P.....G#", "#####.###", "#####B###", "#########");
		Engine.Run(0.9f);
		// The box at column 5, row 3 is dragged upward on screen, which is toward row 1 through
		// the gap in row 2. The player, walking since 0.9 s, ends back on its start cell with the
		// box-death achievements recorded.
		Swipe(Find<movableBox>(), 0f, 200f);
		Engine.Run(0.5f);
		Assert.Equal(new Vector3(1f, 0f, -1f), player.transform.position);
		Assert.Contains("ACHIEVEMENT_ID_BOX_DEATH", Social.reported);
		Assert.Contains("ACHIEVEMENT_ID_BOX_DEATHS_1", PlayGamesPlatform.Instance.incremented);
	}

	[Fact]
	public void LaserReachesTheWallAndKillsThePlayer() {
		pathfinder player = Level("#######", "#P...G#", "#######");
		laser beam = Scenes.Put<laser>("laser", new Vector3(3f, 0f, -2f));
		Engine.Run(0.2f);
		// At 0.2 s the beam's z scale reads 1.5, and by 0.6 s the player is behind x = 2 and both
		// laser-death achievements are recorded.
		Assert.Equal(1.5f, beam.transform.localScale.z, 4);
		Engine.Run(0.4f);
		Assert.True(player.transform.position.x < 2f);
		Assert.Contains("ACHIEVEMENT_ID_LASER_DEATH", Social.reported);
		Assert.Contains("ACHIEVEMENT_ID_LASER_DEATHS", PlayGamesPlatform.Instance.incremented);
	}

	[Fact]
	public void KeyUnlocksTheBlock() {
		pathfinder player = Level("#######", "#P...G#", "#######");
		keyBlock block = Part<keyBlock>("key block", 3f, -1f);
		block.gameObject.AddComponent<AudioSource>();
		Animator animator = block.gameObject.AddComponent<Animator>();
		block.key = Part<key>("key", 1f, -1f).gameObject;
		block.key.layer = LayerMask.NameToLayer("PickupLayer");
		// By 0.5 s the unlock sound plays and the "unlock" trigger is set while the collider is
		// still on. By 0.7 s the collider is off, and by 1.1 s the block is destroyed, which
		// Unity's bool conversion of a destroyed object reports as false.
		Engine.Run(0.5f);
		Assert.True(block.audio.isPlaying);
		Assert.Equal("unlock", animator.trigger);
		Assert.True(block.collider.enabled);
		Engine.Run(0.2f);
		Assert.False(block.collider.enabled);
		Assert.True(block);
		Engine.Run(0.4f);
		Assert.False(block);
		Engine.Run(1f);
		Assert.True(player.objectiveCompleted);
	}

	[Fact]
	public void PressureButtonGlowsWhileTouched() {
		Level("#######", "#P...G#", "#######");
		buttonScript button = Part<buttonScript>("button", 3f, -1f);
		button.gameObject.layer = LayerMask.NameToLayer("PickupLayer");
		button.glow = new GameObject("glow");
		button.mesh = new GameObject("mesh");
		Material material = button.mesh.AddComponent<Renderer>().material;
		// At 0.5 s the player is on the button: it is activated, the glow shows and the texture
		// offset x is 0.5. 0.5 s later all three are back to off and 0.
		Engine.Run(0.5f);
		Assert.True(button.activated);
		Assert.True(button.glow.activeSelf);
		Assert.Equal(0.5f, material.GetTextureOffset("_MainTex").x);
		Engine.Run(0.5f);
		Assert.False(button.activated);
		Assert.False(button.glow.activeSelf);
		Assert.Equal(0f, material.GetTextureOffset("_MainTex").x);
	}

	[Fact]
	public void RotatorTurnsByItsDegreesPerSecond() {
		Rotator rotator = Scenes.Put<Rotator>("rotator", Vector3.zero);
		rotator.rotationXYZ = new Vector3(0f, 90f, 0f);
		// Turning 90 degrees per second about y for 1 s moves forward from +z to +x, checked to
		// three decimals.
		Engine.Run(1f);
		Assert.Equal(1f, rotator.transform.forward.x, 3);
		Assert.Equal(0f, rotator.transform.forward.z, 3);
	}

	[Fact]
	public void GoalSavesTheClearAndShowsTheResult() {
		pathfinder player = Level("#######", "#P*$.G#", "#######");
		goalArea goal = Find<goalArea>();
		// A maxScore of 450 equals the score this run collects, so the result reads 100%.
		goal.maxScore = 450;
		Engine.Run(1.5f);
		Assert.True(player.objectiveCompleted);
		// With nothing saved before, each counter becomes 1 and levelProgress0 becomes 2.
		Assert.Equal(new[] { 1, 1, 1, 1, 1, 1, 2 }, new[] { "stars1", "worldstar0", "allstar", "complete1", "worldbloon0", "allbloon", "levelProgress0" }.Select(k => PlayerPrefs.GetInt(k, 0)));
		Assert.Equal(450f, PlayerPrefs.GetFloat("score1", 0f));
		// The result screen fills in over time, so 6 more seconds pass before its texts and images
		// are read.
		Engine.Run(6f);
		Assert.Equal("450", goal.scoreText.text);
		Assert.Equal("100% of Max", goal.percentText.text);
		// fillAmount is capped at 1 before comparing, so a value over 1 still counts as full. Only
		// starA is full, and the other two stars and the new-record image stay empty.
		Assert.Equal(new[] { 1f, 0f, 0f, 0f }, new[] { goal.starA, goal.starB, goal.starC, goal.imageNewRecord }.Select(s => System.Math.Min(s.fillAmount, 1f)));
		Assert.True(goal.balloon.activeSelf);
		Assert.Equal("balloon", goal.audio.clip.name);
		Assert.Equal(new[] { "ACHIEVEMENT_ID_FIRST_BALLOON" }, Social.reported);
	}

	[Fact]
	public void ReplayAddsOnlyGainsAndStampsABeatenScore() {
		// The saved star and progress values are at least what this run earns, so they are
		// unchanged afterwards, while the saved score of 100 is beaten by 450.
		foreach(string k in new[] { "stars1", "worldstar0", "allstar" }) {
			PlayerPrefs.SetInt(k, 2);
		}
		PlayerPrefs.SetInt("complete1", 1);
		PlayerPrefs.SetInt("allbloon", 1);
		PlayerPrefs.SetInt("levelProgress0", 5);
		PlayerPrefs.SetFloat("score1", 100f);
		Level("#######", "#P*$.G#", "#######");
		goalArea goal = Find<goalArea>();
		// 450 of 452 is 99.56%, which still prints as 100%.
		goal.maxScore = 452;
		Engine.Run(8f);
		Assert.Equal(new[] { 2, 2, 2, 1, 5 }, new[] { "stars1", "worldstar0", "allstar", "allbloon", "levelProgress0" }.Select(k => PlayerPrefs.GetInt(k, 0)));
		Assert.Equal(450f, PlayerPrefs.GetFloat("score1", 0f));
		Assert.Equal("100% of Max", goal.percentText.text);
		// complete1 was already set, so the balloon stays hidden and the new-record clip plays
		// instead.
		Assert.False(goal.balloon.activeSelf);
		Assert.True(goal.imageNewRecord.fillAmount >= 1f);
		Assert.Equal("new record", goal.audio.clip.name);
	}

	[Fact]
	public void HudPausesRestartsAndLeaves() {
		pathfinder player = Level("#######", "#P...G#", "#######");
		hudButtons hud = Find<hudButtons>();
		// Escape released for one frame pauses the game, and over the next 0.5 s the player keeps
		// its position.
		Input.keyUp = KeyCode.Escape;
		Engine.Frame();
		Vector3 at = player.transform.position;
		Engine.Run(0.5f);
		Assert.True(player.paused);
		Assert.True(hud.pausescreen.activeSelf);
		Assert.Equal(at, player.transform.position);
		hud.resume();
		Assert.False(player.paused);
		Assert.False(hud.pausescreen.activeSelf);
		Engine.Run(0.5f);
		// ResetLevel reloads from the same grid, so one frame later the old player is destroyed
		// and a new one stands at (1, 0, -1).
		hud.ResetLevel();
		Engine.Frame();
		Assert.False(player);
		Assert.Equal(new Vector3(1f, 0f, -1f), Find<pathfinder>().transform.position);
		Engine.Frame();
		Find<hudButtons>().nextLevel();
		Engine.Frame();
		Assert.Equal(4, Application.loadedLevel);
		Find<hudButtons>().gotoMenu();
		Engine.Frame();
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void NextLevelWaitsForTheNextWorldAndStopsAtTheLastScene() {
		Engine.scene = n => Scenes.Level("#####", "#P.G#", "#####");
		// Scene 14 is loaded with a small grid. Without worldUnlocked01 the next-level button gets
		// an override sprite, and nextLevel falls back to scene 1.
		Load(14);
		hudButtons hud = Find<hudButtons>();
		Assert.NotNull(hud.nextLevelButton.image.overrideSprite);
		hud.nextLevel();
		Engine.Frame();
		Assert.Equal(1, Application.loadedLevel);
		// Once world 01 is unlocked, nextLevel moves from 14 to 15 and sets currentWorld to 1.
		PlayerPrefs.SetInt("worldUnlocked01", 1);
		Load(14);
		Find<hudButtons>().nextLevel();
		Engine.Frame();
		Assert.Equal(15, Application.loadedLevel);
		Assert.Equal(1, PlayerPrefs.GetInt("currentWorld", 0));
		// With levelCount 16, scene 15 is the last index, so nextLevel from it returns to scene 1.
		Application.levelCount = 16;
		Engine.Run(0.05f);
		Find<hudButtons>().nextLevel();
		Engine.Frame();
		Assert.Equal(1, Application.loadedLevel);
	}
}
