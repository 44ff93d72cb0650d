/*
 * Holds the shared test base and checks the menu scenes: menu buttons and Escape, the jukebox's
 * tracks, the options sliders and reset dialog, and the level-select pages. The assembly attribute
 * runs tests one at a time because Engine, Input, PlayerPrefs and the achievement lists are static
 * state that every test changes, and Play's constructor resets the engine before each one. Options
 * wires a menues object by hand, and builders assigned to Engine.scene decide what each scene
 * index contains.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts a fresh run with the example's scenes.
public abstract class Play {
	protected Play() {
		Engine.Reset();
		// Scenes.Build is the default builder, and tests that need a custom scene replace it
		// before loading.
		Engine.scene = Scenes.Build;
		// 40 scene indices is the default, and tests lower it to reach the last scene.
		Application.levelCount = 40;
	}

	// Loads the scene and runs its first frames.
	protected static void Load(int scene) {
		Application.LoadLevel(scene);
		Engine.Run(0.05f);
	}

	protected static T Find<T>() where T : Component {
		// Takes the first match and throws IndexOutOfRangeException when there is none.
		return Object.FindObjectsOfType<T>()[0];
	}
}

public class MenuTests : Play {

	static menues Options() {
		menues menu = Scenes.Put<menues>("options", Vector3.zero);
		menu.whiteSpace = Engine.Prefab("white space");
		menu.sndSlider = Scenes.Put<Slider>("sound", Vector3.zero);
		menu.musSlider = Scenes.Put<Slider>("music", Vector3.zero);
		menu.sndGear = Scenes.Put<RectTransform>("sound gear", Vector3.zero);
		menu.musGear = Scenes.Put<RectTransform>("music gear", Vector3.zero);
		menu.optionsSounds = Scenes.Put<setVolume>("sounds", Vector3.zero);
		menu.optionsSounds.gameObject.AddComponent<AudioSource>();
		menu.resetMenu = new GameObject("reset menu");
		// resetGame wipes progress only when all three of these toggles are on.
		menu.toggle = new[] { Scenes.Put<Toggle>("a", Vector3.zero), Scenes.Put<Toggle>("b", Vector3.zero), Scenes.Put<Toggle>("c", Vector3.zero) };
		return menu;
	}

	/// <summary>
	/// Compares the gear's local x axis with (cos d, sin d) to three decimals, which is a turn of d
	/// degrees about z, so 90 gives (0, 1).
	/// </summary>
	static void AssertTurned(Transform gear, float degrees) {
		Vector3 right = gear.rotation * Vector3.right;
		Assert.Equal(System.MathF.Cos(degrees * System.MathF.PI / 180f), right.x, 3);
		Assert.Equal(System.MathF.Sin(degrees * System.MathF.PI / 180f), right.y, 3);
	}

	[Fact]
	public void MenusLoadTheirScenesAndEscapeGoesBack() {
		// Every index gets only a menues with its white space. levelSelect loads 1, options loads
		// 2, and Escape returns to 0.
		Engine.scene = n => Scenes.Put<menues>("menu", Vector3.zero).whiteSpace = Engine.Prefab("white space");
		Load(0);
		Find<menues>().levelSelect();
		Engine.Frame();
		Assert.Equal(1, Application.loadedLevel);
		Find<menues>().options();
		Engine.Frame();
		Assert.Equal(2, Application.loadedLevel);
		Input.keyUp = KeyCode.Escape;
		Engine.Frame();
		Assert.Equal(0, Application.loadedLevel);
		Find<menues>().neckboltAchievement();
		Assert.Equal(new[] { "ACHIEVEMENT_ID_NECKBOLT" }, Social.reported);
	}

	[Fact]
	public void OneJukeboxPlaysTheMenuTrackOnAndRestartsTheLevelTrack() {
		PlayerPrefs.SetFloat("musicVolume", 0.3f);
		Load(0);
		jukebox music = Find<jukebox>();
		Assert.Equal(0.3f, music.audio.volume);
		Engine.Run(1f);
		Load(1);
		Assert.Equal("menu theme", music.audio.clip.name);
		// A play time over 1 s shows the menu track kept playing across the load instead of
		// restarting.
		Assert.True(music.audio.time > 1f);
		Load(3);
		Engine.Run(1f);
		Load(3);
		Assert.Equal("level theme", music.audio.clip.name);
		// Scene 3 is loaded twice with 1 s between, and the level track still reads under 0.1 s,
		// so each load restarts it.
		Assert.True(music.audio.time < 0.1f);
		Application.LoadLevel(0);
		Engine.Frame();
		// In the first frame back on scene 0 no second jukebox may be playing. A few frames later
		// only the original is tagged Jukebox.
		Assert.DoesNotContain(Object.FindObjectsOfType<jukebox>(), j => j != music && j.audio.isPlaying);
		Engine.Run(0.05f);
		Assert.Equal(new[] { music.gameObject }, GameObject.FindGameObjectsWithTag("Jukebox"));
		Assert.Equal("menu theme", music.audio.clip.name);
	}

	[Fact]
	public void SoundSliderTurnsItsGearAndSetsTheSoundVolume() {
		Engine.scene = n => Options();
		Load(2);
		menues menu = Find<menues>();
		// The gear angle is 180 × (1 − value), so 0.5 gives 90 here and 0.25 gives 135 for the
		// music gear.
		menu.SoundSlider(0.5f);
		AssertTurned(menu.sndGear, 90f);
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("soundVolume", 1f));
		Assert.Equal(0.5f, menu.optionsSounds.audio.volume);
		setVolume levelSounds = Scenes.Put<setVolume>("level sounds", Vector3.zero);
		levelSounds.gameObject.AddComponent<AudioSource>();
		// A setVolume added after the change picks up the saved 0.5 within one frame.
		Engine.Frame();
		Assert.Equal(0.5f, levelSounds.audio.volume);
	}

	[Fact]
	public void MusicSliderTurnsItsGearAndSetsTheJukeboxVolume() {
		Load(0);
		Engine.scene = n => Options();
		Load(2);
		menues menu = Find<menues>();
		menu.MusicSlider(0.25f);
		AssertTurned(menu.musGear, 135f);
		Assert.Equal(0.25f, PlayerPrefs.GetFloat("musicVolume", 0.5f));
		Assert.Equal(0.25f, Find<jukebox>().audio.volume);
	}

	[Fact]
	public void ResetWipesProgressOnlyWithAllThreeToggles() {
		Load(0);
		jukebox music = Find<jukebox>();
		// Scene 0 uses the normal builder so that a new jukebox appears there, and every other
		// index builds the options menu.
		Engine.scene = n => { if(n == 0) { Scenes.Build(0); } else { Options(); } };
		Load(2);
		menues menu = Find<menues>();
		PlayerPrefs.SetInt("allstar", 5);
		menu.openReset();
		Assert.True(menu.resetMenu.activeSelf);
		menu.toggle[0].isOn = menu.toggle[1].isOn = true;
		// With only two toggles on, the reset leaves scene 2 loaded, and closeReset then switches
		// every toggle off and hides the dialog.
		menu.resetGame();
		Engine.Frame();
		Assert.Equal(2, Application.loadedLevel);
		menu.closeReset();
		Assert.DoesNotContain(menu.toggle, t => t.isOn);
		Assert.False(menu.resetMenu.activeSelf);
		menu.toggle[0].isOn = menu.toggle[1].isOn = menu.toggle[2].isOn = true;
		// With all three on, allstar is wiped, scene 0 loads, the old jukebox is destroyed and
		// exactly one tagged Jukebox remains.
		menu.resetGame();
		Engine.Frame();
		Assert.Equal(0, PlayerPrefs.GetInt("allstar", 0));
		Assert.Equal(0, Application.loadedLevel);
		Assert.False(music);
		Assert.Single(GameObject.FindGameObjectsWithTag("Jukebox"));
	}

	static string[] Numbers() {
		return Object.FindObjectsOfType<levelButton>().Select(b => b.lvlName.text).ToArray();
	}

	[Fact]
	public void WorldPagesShowTheirLevels() {
		PlayerPrefs.SetInt("currentWorld", 1);
		Load(1);
		buttonSpawner spawner = Find<buttonSpawner>();
		// Twelve levels are listed per world, so world 1 shows 13 to 24, starting at 12 × 1 + 1.
		Assert.Equal(Enumerable.Range(13, 12).Select(n => n.ToString()), Numbers());
		Assert.Equal("Forest", spawner.currentWorldName.text);
		Assert.True(spawner.prevButton.interactable);
		spawner.nextWorld(-1);
		Engine.Run(0.1f);
		Assert.Equal(Enumerable.Range(1, 12).Select(n => n.ToString()), Numbers());
		Assert.Equal("Meadow", spawner.currentWorldName.text);
		Assert.False(spawner.prevButton.interactable);
		Assert.Equal("page", spawner.audio.clip.name);
		Assert.Equal(0, PlayerPrefs.GetInt("currentWorld", 1));
		spawner.audio.Stop();
		// The sound was stopped beforehand, so a second step back from world 0 playing nothing
		// shows the call did nothing.
		spawner.nextWorld(-1);
		Assert.False(spawner.audio.isPlaying);
		Input.keyUp = KeyCode.Escape;
		Engine.Frame();
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void EnoughStarsUnlockTheNextWorld() {
		PlayerPrefs.SetInt("allstar", 10);
		Load(1);
		buttonSpawner spawner = Find<buttonSpawner>();
		// The counter shows 10 of 180 stars and the padlock shows 20 for the next world, so
		// unlockWorld plays "locked".
		Assert.Equal("10/180", spawner.starCounter.text);
		Assert.True(spawner.padlock.activeSelf);
		Assert.Equal("20", spawner.padlock.GetComponentInChildren<Text>().text);
		Assert.False(spawner.nextButton.interactable);
		spawner.unlockWorld();
		Assert.Equal("locked", spawner.audio.clip.name);
		// Releasing S for one frame raises the counter to 180/180 and levelProgress0 to 12, after
		// which the unlock succeeds.
		Input.keyUp = KeyCode.S;
		Engine.Frame();
		Assert.Equal("180/180", spawner.starCounter.text);
		Assert.Equal(12, PlayerPrefs.GetInt("levelProgress0", 1));
		spawner.unlockWorld();
		Assert.Equal(1, PlayerPrefs.GetInt("worldUnlocked01", 0));
		Assert.Equal("unlock", spawner.audio.clip.name);
		Assert.True(spawner.nextButton.interactable);
		Assert.False(spawner.padlock.activeSelf);
		spawner.nextWorld(1);
		Assert.Equal("50", spawner.padlock.GetComponentInChildren<Text>().text);
	}

	[Fact]
	public void LevelButtonsShowSavedResultsAndOpenTheirLevel() {
		// A progress of 2 makes only the first two buttons interactable, and level 1 shows two
		// stars and its flag.
		PlayerPrefs.SetInt("levelProgress0", 2);
		PlayerPrefs.SetInt("stars1", 2);
		PlayerPrefs.SetInt("complete1", 1);
		Application.levelCount = 4;
		Load(1);
		levelButton[] buttons = Object.FindObjectsOfType<levelButton>();
		Assert.Equal("1", buttons[0].lvlName.text);
		Assert.Equal(new[] { true, true, false, true }, new[] { buttons[0].StarA, buttons[0].StarB, buttons[0].StarC, buttons[0].Flag }.Select(s => s.activeSelf));
		Assert.Equal(new[] { true, true, false }, buttons.Take(3).Select(b => b.GetComponent<Button>().interactable));
		// With levelCount 4, button 1 loads scene 1, while button 0 loads scene 3, the scene Level
		// uses for a grid.
		buttons[1].gotoLevel();
		Engine.Frame();
		Assert.Equal(1, Application.loadedLevel);
		buttons[0].gotoLevel();
		Engine.Frame();
		Assert.Equal(3, Application.loadedLevel);
	}
}
