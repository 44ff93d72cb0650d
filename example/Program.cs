/*
 * Plays the game without a screen. After setting Scenes.Build as the scene builder, it alternates
 * two steps: calling a handler found by type, then Engine.Run over simulated seconds. After each
 * pair it prints the live texts, level buttons, players and shown balloons through Show. A handler
 * only changes state or asks for a load, so the Run that follows is what lets Update, coroutines
 * and the end-of-frame load act.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The start of the game. It does Unity's part (loads the scenes, runs frames, passes on taps)
/// and plays level 1 as a person would, through the handlers the scenes wire to buttons.
/// </summary>
public static class Program {

	public static void Main() {
		Application.levelCount = 4;
		Engine.scene = Scenes.Build;
		// This only records index 0; the menu is built at the end of the first frame of the Run
		// below.
		Application.LoadLevel(0);
		Engine.Run(1f);
		Show("main menu");

		Object.FindObjectsOfType<menues>()[0].levelSelect();
		Engine.Run(1f);
		Show("level select");

		Object.FindObjectsOfType<levelButton>().First(b => b.levelName == 1).gotoLevel();
		Engine.Run(1f);
		Show("level 1: the box stands in the player's way");

		// A swipe upward on the box, dragged past 128 px.
		Input.mousePosition = new Vector3(300f, 200f, 0f);
		// Engine.Frame raises no mouse events, so the press is sent by hand. One frame then runs
		// at the start point before the pointer moves 200 px up.
		Object.FindObjectsOfType<movableBox>()[0].gameObject.SendMessage("OnMouseDown");
		Engine.Frame();
		Input.mousePosition = new Vector3(300f, 400f, 0f);
		Engine.Run(3f);
		Show("the box slid into the alcove; the player walked to the goal");

		Engine.Run(7f);
		Show("the result screen");

		Object.FindObjectsOfType<hudButtons>()[0].gotoMenu();
		Engine.Run(1f);
		Show("back at the level select");

		string[] saved = { "stars1", "score1", "complete1", "levelProgress0", "worldstar0", "allstar", "allbloon" };
		// A key saved as an int is not a float, so GetFloat falls back to its default, which is
		// the GetInt value; a key never saved prints 0.
		Console.WriteLine("saved: " + string.Join(", ", saved.Select(k => k + " " + PlayerPrefs.GetFloat(k, PlayerPrefs.GetInt(k, 0)))));
		Console.WriteLine("achievements: " + string.Join(", ", Social.reported.Concat(GooglePlayGames.PlayGamesPlatform.Instance.incremented)));
	}

	static void Show(string step) {
		Console.WriteLine("scene " + Application.loadedLevel + ", " + step);
		foreach(Text text in Object.FindObjectsOfType<Text>().Where(t => t.gameObject.name != "number")) {
			Console.WriteLine("  " + text.gameObject.name + ": " + text.text);
		}
		foreach(levelButton button in Object.FindObjectsOfType<levelButton>().Take(3)) {
			int stars = new[] { button.StarA, button.StarB, button.StarC }.Count(s => s.activeSelf);
			Console.WriteLine("  level " + button.levelName + (button.GetComponent<Button>().interactable ? " open, " : " locked, ") + stars + " stars" + (button.Flag.activeSelf ? ", flag" : ""));
		}
		foreach(pathfinder player in Object.FindObjectsOfType<pathfinder>()) {
			Console.WriteLine("  player at " + player.transform.position + ": " + player.stars + " stars, score " + player.score + " x" + player.scoreMultipier);
		}
		foreach(GameObject balloon in Object.FindObjectsOfType<goalArea>().Select(g => g.balloon).Where(b => b.activeSelf && b.transform.parent.gameObject.activeSelf)) {
			Console.WriteLine("  a balloon: a full score");
		}
	}
}
