// One short test a job of shared/JOBS.md, through the game's own code as the example's scene joins it.
using UnityEngine;
using Xunit;

public class JobTests {
	[Fact]
	public void TitleAtStart() {
		Game.Start();
		// Five frames let start-up run, so the music, the saved flag, the label and the first
		// state are in place.
		Game.Play("wait 5");
		Assert.True(Game.Heard("sound music_title on TitleMusicPlayer"));
		Assert.Equal(1, PlayerPrefs.GetInt("MusicState"));
		Assert.Equal("Play", Game.Text("Play Label"));
		Assert.Equal("Idle", Game.Narwhal().GetComponent<UnitySM>().GetStateName());
		Assert.NotEmpty(GameObject.Find("Level").GetComponent<LevelGen>().potentialItems);
	}
}
