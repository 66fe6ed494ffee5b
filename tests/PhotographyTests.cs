/*
 * Tests drive the main scene's photography screen through a Player from MainSceneTests. They send
 * pointer and click commands by object path, then check scene objects, files under
 * Application.persistentDataPath and VideoMaker.Single. The photo test inspects the saved PNG, and
 * the video tests count "frame " lines in the newest Video*.txt log through NewestRecording and
 * Frames.
 */
using System.IO;
using System.Linq;
using NatCorder;
using NatCorder.Clocks;
using NatCorder.Inputs;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static MainSceneTests;

public class PhotographyTests
{
    const string Bar = "Canvas/Photography(Clone)/Bar/ScrollSelectBar(Clone)";
    const string StartButton = "click Canvas/Photography(Clone)/Start";

    /// <summary>
    /// Picks the Video*.txt file with the latest write time, so a test reads the recording it just
    /// made; Last throws when no such file exists.
    /// </summary>
    static string[] NewestRecording() => File.ReadAllLines(new DirectoryInfo(Application.persistentDataPath)
        .GetFiles("Video*.txt").OrderBy(f => f.LastWriteTimeUtc).Last().FullName);

    static int Frames(string[] recording) => recording.Count(l => l.StartsWith("frame "));

    [Fact]
    public void PhotoIsAPngOfTheScreensSizeAndTheLogoIsHiddenAfterIt()
    {
        var player = new Player("Main", 720, 1280);
        // Clearing earlier photos lets Single below find exactly the one this click saves, since
        // Single throws on zero or several matches.
        foreach (var old in Directory.GetFiles(Application.persistentDataPath, "FangaoImg*.png"))
        {
            File.Delete(old);
        }
        player.Run(StartButton);
        var png = File.ReadAllBytes(Directory.GetFiles(Application.persistentDataPath, "FangaoImg*.png").Single());
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));
        // PNG stores width and height big-endian at bytes 16 to 23, inside the IHDR chunk, so 720
        // becomes 0, 0, 2, 208 and 1280 becomes 0, 0, 5, 0.
        Assert.Equal(new byte[] { 0, 0, 720 >> 8, 720 & 255, 0, 0, 1280 >> 8, 1280 & 255 }, png.Skip(16).Take(8));
        Assert.False(player.Find("ARCamera/Logo").activeSelf);
    }

    [Fact]
    public void BarSwitchesToVideoAndTheRecordButtonStartsAndStopsARecordingWithItsTimer()
    {
        var player = new Player("Main", 1080, 1920);
        // A tap, pressing and releasing at the same point 757 320, switches the bar to video.
        player.Run("pointer " + Bar + " 757 320 757 320");
        Assert.True(player.Find("Canvas/Photography(Clone)/Start/Video1").activeSelf);
        player.Run(StartButton);
        Assert.True(VideoMaker.Single.IsRecording);
        player.Wait(5);
        Assert.Equal("0:05", player.Find("Canvas/Photography(Clone)/Time").GetComponent<Text>().text);
        player.Run(StartButton);
        Assert.False(VideoMaker.Single.IsRecording);
        Assert.Equal(152, Frames(NewestRecording()));
    }

    [Fact]
    public void SwipesStepTheBarBetweenPhotoAndVideo()
    {
        var player = new Player("Main", 1080, 1920);
        player.Run("pointer " + Bar + " 700 320 400 320");
        Assert.True(player.Find("Canvas/Photography(Clone)/Start/Video1").activeSelf);
        Assert.Equal(1f, player.Find(Bar + "/Items/Video").GetComponent<Text>().color.a);
        // A second leftward swipe still leaves video selected, so the bar does not step past that
        // item.
        player.Run("pointer " + Bar + " 700 320 400 320");
        Assert.True(player.Find("Canvas/Photography(Clone)/Start/Video1").activeSelf);
        player.Run("pointer " + Bar + " 400 320 700 320");
        Assert.True(player.Find("Canvas/Photography(Clone)/Start/Photo").activeSelf);
        Assert.False(player.Find("Canvas/Photography(Clone)/Start/Video1").activeSelf);
    }

    [Fact]
    public void RecordingStopsByItselfAfter15Seconds()
    {
        var player = new Player("Main", 1080, 1920);
        Run(player, "pointer " + Bar + " 757 320 757 320", StartButton);
        player.Wait(14.9f);
        Assert.True(VideoMaker.Single.IsRecording);
        // Waiting 14.9 and then 0.2 more seconds brackets the 15-second limit.
        player.Wait(0.2f);
        Assert.False(VideoMaker.Single.IsRecording);
        Assert.Equal(string.Empty, player.Find("Canvas/Photography(Clone)/Time").GetComponent<Text>().text);
    }

    [Fact]
    public void CameraInputKeepsOneFrameInEveryNth()
    {
        var player = new Player("Main", 1080, 1920);
        var recorder = new MP4Recorder(1080, 1920, 30, 44100, 1, null);
        var input = new CameraInput(recorder, new RealtimeClock(), player.PhoneCamera) { recordEveryNthFrame = 3 };
        player.Wait(0.3f);
        // Disposing the input first stops it feeding frames before the recorder itself is
        // disposed.
        input.Dispose();
        recorder.Dispose();
        Assert.Equal(3, Frames(NewestRecording()));
    }
}
