/*
 * Checks that recording three stars for the first level unlocks only the second and writes a
 * non-zero pref under the level's name, and that a new InfoManager after Restart reads the stars,
 * score and unlock back.
 */
using UnityEngine;
using Xunit;

public class ProgressTests : GameTest
{
	[Fact]
	public void FinishedLevelUnlocksTheNextAndIsReadBackAfterARestart()
	{
		InfoManager info = InfoManager.GetInstance();
		info.Init();
		string level = info.GetLevelName(0);
		Assert.False(info.IsUnlocked(1));

		info.SetTopStarScore(level, 100000, 3);

		Assert.Equal(3, info.GetTopStarScore(0));
		Assert.True(info.IsUnlocked(1));
		Assert.NotEqual(0, PlayerPrefs.GetInt(level));

		Restart();
		InfoManager again = InfoManager.GetInstance();
		again.Init();
		// A distinct instance means the checks below cannot be reading the first object.
		Assert.NotSame(info, again);
		Assert.Equal(3, again.GetTopStarScore(0));
		Assert.Equal(100000, again.GetHighScore(level));
		Assert.True(again.IsUnlocked(1));
		Assert.False(again.IsUnlocked(2));
	}
}
