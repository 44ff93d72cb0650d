// A stand-in for the Google Play Games plugin's achievements, written for this game: not the
// plugin's code. Nobody is signed in: each increment is kept in a list and the callback gets false.
using System;
using System.Collections.Generic;

namespace GooglePlayGames {

public class PlayGamesPlatform {
	public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();
	public readonly List<string> incremented = new List<string>();

	public void IncrementAchievement(string achievementID, int steps, Action<bool> callback) {
		incremented.Add(achievementID);
		callback(false);
	}
}
}
