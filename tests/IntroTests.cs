/*
 * Starts the player through Play.Start and checks the intro: the saved settings loaded into
 * GUISettingss, the intro video and sound, the switch to the Game level, the key check and the
 * version check against the locally served files. The download test puts a fake xdg-open first on
 * PATH and restores PATH afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class IntroTests
{
	[Fact]
	public void TheIntroLoadsTheSavedSettingsThenTheGame()
	{
		StringWriter output = Play.Start("Level=2 TileSet=3 Anihilation=1 RelaxMode=1 Instructions=0 VolumeFX=0.4");
		Assert.Equal((2, 3, true, true, false, 0.4f), (GUISettingss.selectionLevel, GUISettingss.selectionSet,
			GUISettingss.anihilation, GUISettingss.relaxmode, GUISettingss.showInstructions, GUISettingss.volumeFX));
		Assert.True(((PlayIntroSound)Play.Find("Intro").GetComponent("PlayIntroSound")).MyVideoTexture.isPlaying);
		Assert.Contains("sound: intro sound", output.ToString());
		// Start returns after 2 seconds, so the intro still shows at 3.9 seconds and the game has
		// loaded by 4.1.
		Player.Run("wait 1.9");
		Assert.Equal("Intro", Application.loadedLevelName);
		Player.Run("wait 0.2");
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.Matches(@"Loading the game...\s+loading level Game", output.ToString());
	}

	[Fact]
	public void TheKeyCheckKeepsTheGameLocked()
	{
		StringWriter output = Play.Start("Email=player@example.com KeyCode=0000-0000-0000-0000");
		Assert.Contains("Email or KeyCode is not correct.", output.ToString());
		Assert.False(GUIAbout.unlocked);
		// A KeyCode with no Email writes no error but still leaves the game locked.
		output = Play.Start("KeyCode=0000-0000-0000-0000");
		Assert.DoesNotContain("not correct", output.ToString());
		Assert.False(GUIAbout.unlocked);
		Assert.All(Play.asked, path => Assert.StartsWith("/Kubix/downloads/", path));
	}

	[Fact]
	public void ANewMajorVersionOffersTheDownload()
	{
		string bin = Directory.CreateTempSubdirectory().FullName, opened = Path.Combine(bin, "opened");
		// The fake opener writes its arguments to a .part file and then renames it, so the test
		// never reads a half-written file.
		File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$@\" > " + opened + ".part && mv " + opened + ".part " + opened + "\n");
		File.SetUnixFileMode(Path.Combine(bin, "xdg-open"), UnixFileMode.UserRead | UnixFileMode.UserExecute);
		string path = Environment.GetEnvironmentVariable("PATH");
		Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
		try
		{
			// A served major version of 8, against the default of 7, makes the intro offer the
			// download.
			Assert.Contains("[Download New Version]", Play.Start("", "8").ToString());
			Player.Run("press Download New Version");
			// Polls at most 50 times, 100 ms apart, so it waits up to 5 seconds.
			for (int i = 0; i < 50 && !File.Exists(opened); i++)
				Thread.Sleep(100);
			Assert.Equal("http://www.kubix-games.example/Kubix/downloads/Linux/Kubix.zip\n", File.ReadAllText(opened));
			Assert.DoesNotContain("Download New Version", Play.Start("").ToString());
		}
		finally
		{
			Environment.SetEnvironmentVariable("PATH", path);
		}
	}
}
