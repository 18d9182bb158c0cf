/*
 * Checks sound, leaderboards and two small display helpers, some through a player process and some
 * in the test scene. MakeSoundManager gives each SFX slot a 0.5-second clip named after its value.
 * Newest can therefore find the source playing an effect by its clip name, and TestScene.Run can
 * move time past a clip's end.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using SFX = MelriLio_Enums.SFX;

public class SoundTests
{
    [Fact]
    public void LeaderboardsShowTheNewBestAfterASolvedLevel()
    {
        List<string> commands = new List<string> { "play" };
        commands.AddRange(PlayerRun.Solution(1));
        commands.Add("leaderboards");
        // Solving level 1 makes 2 the best score, which is the value the leaderboard is expected
        // to hold.
        Assert.Contains("Leaderboards:\n  YOUR_LEADERBOARD_ID: 2\n", new PlayerRun("", commands.ToArray()).Last);
    }

    [Fact]
    public void LeaderboardsSignInFirstWhenSignedOut()
    {
        Assert.Contains("authentication successful: True", TestScene.Output(DeviceSpecificActions.ShowLeaderboards));
        Assert.Contains("Leaderboards:", TestScene.Output(DeviceSpecificActions.ShowLeaderboards));
    }

    [Fact]
    public void SoundButtonTurnsEffectsOffAndARestartKeepsThemOff()
    {
        PlayerRun run = new PlayerRun("", "sound", "play", "tap 2 2");
        Assert.Contains("sound(off)", run.m_screens[1]);
        // With effects off a tap still plays FLIP_TILE, but at volume 0, and a run reopened with
        // the saved preferences keeps them off.
        Assert.Contains("FLIP_TILE at volume 0\n", run.Last);
        Assert.Contains("sound(off)", new PlayerRun(run.m_prefs).m_screens[0]);
    }

    static SoundManager MakeSoundManager()
    {
        TestScene.Clear();
        SoundManager sound = TestScene.Make<SoundManager>("SoundManager");
        for (int i = 0; i < sound.m_clips.Length; ++i) {
            sound.m_clips[i] = new SoundManager.tAudioElement();
            sound.m_clips[i].m_clip = new AudioClip(((SFX)i).ToString(), 0.5f);
        }
        sound.ToggleSFX(true);
        return sound;
    }

    static AudioSource Newest(SFX sfx)
    {
        // Keeps the last match in the order Resources returns them, which is taken as the newest
        // source.
        AudioSource newest = null;
        foreach (AudioSource source in Resources.FindObjectsOfTypeAll(typeof(AudioSource))) {
            if (source.clip.name == sfx.ToString()) { newest = source; }
        }
        return newest;
    }

    [Fact]
    public void VoiceAskedForWhilePlayingIsQueuedByPriorityAndStartsWhenTheFirstEndsAtTheEffectsVolume()
    {
        SoundManager sound = MakeSoundManager();
        sound.SetSFXVolume(0.5f);
        sound.PlaySpeech(SFX.BUTTON_PRESS, 1, false);
        // FLIP_TILE, asked for with 2, and UNDO_USED, asked for with 1, both wait while
        // BUTTON_PRESS plays.
        sound.PlaySpeech(SFX.FLIP_TILE, 2, false);
        sound.PlaySpeech(SFX.UNDO_USED, 1, false);
        Assert.True(sound.IsSoundEffectPlaying(SFX.BUTTON_PRESS));
        Assert.False(sound.IsSoundEffectPlaying(SFX.FLIP_TILE));
        // Running 0.6 s passes the 0.5-second clip's end. BUTTON_PRESS stops and FLIP_TILE starts
        // at the volume set earlier, 0.5, while UNDO_USED still waits.
        TestScene.Run(0.6f);
        Assert.False(sound.IsSoundEffectPlaying(SFX.BUTTON_PRESS));
        Assert.True(sound.IsSoundEffectPlaying(SFX.FLIP_TILE));
        Assert.Equal(0.5f, Newest(SFX.FLIP_TILE).volume);
        Assert.False(sound.IsSoundEffectPlaying(SFX.UNDO_USED));
    }

    [Fact]
    public void EndedMusicStartsAgainUntilStopped()
    {
        SoundManager sound = MakeSoundManager();
        sound.PlayMusic(SFX.LEVEL_COMPLETE);
        TestScene.Run(0.1f);
        AudioSource music = Newest(SFX.LEVEL_COMPLETE);
        // The music's source is destroyed outright. A frame later it compares equal to null, yet
        // LEVEL_COMPLETE is expected to be playing again.
        Object.Destroy(music.gameObject);
        TestScene.Run(0.1f);
        Assert.True(music == null);
        Assert.True(sound.IsSoundEffectPlaying(SFX.LEVEL_COMPLETE));
        // Only StopSoundEffect ends the repeat: a frame later nothing plays it.
        sound.StopSoundEffect(SFX.LEVEL_COMPLETE, 1);
        TestScene.Run(0.1f);
        Assert.False(sound.IsSoundEffectPlaying(SFX.LEVEL_COMPLETE));
    }

    [Fact]
    public void EffectVolumesFollowTheSettingAndOffPlaysSilentlyWithNoSource()
    {
        SoundManager sound = MakeSoundManager();
        AudioSource tap = sound.PlaySoundEffect(SFX.FLIP_TILE, false);
        sound.SetSFXVolume(0.5f);
        // A new volume reaches a source that is already playing and is saved as sfxVolume.
        Assert.Equal(0.5f, tap.volume);
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("sfxVolume", 1));
        sound.ToggleSFX(false);
        // With effects off no source is returned, but one is still made at volume 0, and
        // SFXEnabled is saved as 0.
        Assert.Null(sound.PlaySoundEffect(SFX.UNDO_USED, false));
        Assert.Equal(0f, Newest(SFX.UNDO_USED).volume);
        Assert.Equal(0, PlayerPrefs.GetInt("SFXEnabled", 1));
        // SFX.COUNT lies past the last effect, so it prints an out-of-range message and returns
        // null.
        Assert.Contains("out of range", TestScene.Output(() => Assert.Null(sound.PlaySoundEffect(SFX.COUNT, false))));
        Assert.False(sound.IsSoundEffectPlaying(SFX.COUNT));
    }

    [Fact]
    public void LoadingSquareTurnsOnYThenXTakingTheNextColourEachHalfTurn()
    {
        TestScene.Clear();
        LoadingSquare square = TestScene.Make<LoadingSquare>("LoadingSquare");
        square.m_image = square.gameObject.AddComponent<Image>();
        square.m_colors = new Color[] { new Color(1, 0, 0), new Color(0, 0, 1) };
        square.m_image.color = square.m_colors[0];
        square.m_speed = 170;
        // After 0.4 s the square has turned on Y but kept its first colour; by 0.7 s it has taken
        // the second.
        TestScene.Run(0.4f);
        Assert.True(square.transform.localRotation.eulerAngles.y > 0);
        Assert.Equal(square.m_colors[0], square.m_image.color);
        TestScene.Run(0.3f);
        Assert.Equal(square.m_colors[1], square.m_image.color);
        TestScene.Run(0.4f);
        // By 1.1 s the turn has moved to X with Y back at 0, and by 1.7 s the colours have wrapped
        // round to the first.
        Assert.True(square.transform.localRotation.eulerAngles.x > 0);
        Assert.Equal(0f, square.transform.localRotation.eulerAngles.y);
        TestScene.Run(0.6f);
        Assert.Equal(square.m_colors[0], square.m_image.color);
    }

    [Fact]
    public void ListLoadedTexturesSkipsUnnamedOnes()
    {
        // Of two new textures only the named one is listed, as entry 1, and no entry 0 appears.
        new Texture();
        Texture named = new Texture();
        named.name = "board";
        string listed = TestScene.Output(Debugger.ListLoadedTextures);
        Assert.Contains("1. board\n", listed);
        Assert.DoesNotContain("0. ", listed);
    }
}
