/*
 * Plays the Main scene through Player commands given as text lines, such as finding and losing
 * image targets, touches, drags, pinches, clicks, presses on UI and microphone input, and checks
 * what the games leave behind. Each test builds a new Player at a screen size and sends its
 * commands in order, often through Run from MainSceneTests, which also supplies All for gathering
 * components across the scene.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static MainSceneTests;

public class GameTests
{
    /// <summary>
    /// Path of the palette game's swatch board; a click on '/PaletteSelector(Clone)#2' under it
    /// selects the swatch that the tests then find at index 2 of GetComponentsInChildren.
    /// </summary>
    const string Swatches = "Canvas/GameLayer/PaletteGame(Clone)/Board/Sel";
    const string Pens = "Canvas/GameLayer/DrawInStarrySkyGame(Clone)/PenNode";

    static Color PartColor(Player player, string part = "Flower") => player.Find("DetailTouchModel/Sunflower(Clone)/" + part).GetComponent<Renderer>().sharedMaterial.color;

    [Fact]
    public void PaletteGamePaintsTheTappedPartWithTheChosenSwatchAndCancelRestoresIt()
    {
        var player = new Player("Main", 1080, 1920);
        player.Run("found Sunflower");
        var swatches = player.Find(Swatches).GetComponentsInChildren<PaletteSelector>();
        bool[] Selected() => swatches.Select(s => s.transform.Find("Select").gameObject.activeSelf).ToArray();
        Assert.Equal(new[] { true, false, false, false, false, false }, Selected());
        // 0.00392 is about 1/255, so this is the byte colour 230, 110, 30 on the 0–1 scale, for
        // example 230 × 0.00392 ≈ 0.902.
        Assert.Equal(new Color(230 * 0.00392f, 110 * 0.00392f, 30 * 0.00392f), swatches[1].GetPaletteColor());
        Assert.Equal("灵魂的火焰", player.Find("Canvas/GameLayer/PaletteGame(Clone)/Title").GetComponent<Text>().text);
        Run(player, "touch 540 600", "up 540 600");
        Assert.Equal(swatches[0].GetPaletteColor(), PartColor(player));
        // After swatch 2 is chosen, the two taps at different heights leave both Flower and Stem
        // in its colour.
        Run(player, "click " + Swatches + "/PaletteSelector(Clone)#2", "touch 540 600", "up 540 600", "touch 540 420", "up 540 420");
        Assert.Equal(new[] { false, false, true, false, false, false }, Selected());
        Assert.Equal(swatches[2].GetPaletteColor(), PartColor(player));
        Assert.Equal(swatches[2].GetPaletteColor(), PartColor(player, "Stem"));
        player.Run("click Canvas/GameLayer/PaletteGame(Clone)/Btn2");
        Assert.Equal(Color.white, PartColor(player));
        Assert.Equal(Color.white, PartColor(player, "Stem"));
        Run(player, "lost Sunflower", "found Bedroom");
        Assert.Equal("文森特在阿尔勒的卧室", player.Find("Canvas/GameLayer/PaletteGame(Clone)/Title").GetComponent<Text>().text);
    }

    [Fact]
    public void ModelTurnsWithADragWithoutATapAndAPinchScalesItWithinItsLimits()
    {
        var player = new Player("Main", 1080, 1920);
        player.Run("found Sunflower");
        var model = player.Find("DetailTouchModel").transform;
        // A 100-pixel drag to the right turns the model about y to 310 degrees, checked to one
        // decimal place, and paints nothing, so the drag is not taken as a tap.
        Run(player, "touch 540 600", "move 640 600", "up 640 600");
        Assert.Equal(310, model.localEulerAngles.y, 1);
        Assert.Equal(Color.white, PartColor(player));
        // A spread far past any real pinch stops at the upper scale limit of 5, and the tiny
        // spread that follows stops at the lower limit of 0.2.
        Run(player, "pinch 540 600", "pinchmove 3000 3000");
        Assert.Equal(5, model.localScale.x, 3);
        Run(player, "pinchmove 1 1", "pinchup 1 1");
        Assert.Equal(0.2f, model.localScale.x, 3);
    }

    [Fact]
    public void APressThatStartsOnUIBeginsNoTouch()
    {
        var player = new Player("Main", 1080, 1920);
        player.Run("found Sunflower");
        // The press starts and ends on the Title UI object, at the point where a tap paints
        // Flower, yet the part stays white.
        player.Run("pointer Canvas/GameLayer/PaletteGame(Clone)/Title 540 600 540 600");
        Assert.Equal(Color.white, PartColor(player));
    }

    [Fact]
    public void TrackModelStandsOnItsNodeAndFollowsIt()
    {
        var player = new Player("Main", 1080, 1920);
        player.Run("found AlmondBlossom");
        var model = All<TrackModel>().Single();
        Assert.True(model.TrackTarget == player.Find("ImageTargets/AlmondBlossom/Model").transform);
        Assert.Equal(0.3f, model.transform.localScale.x, 3);
        player.Find("ImageTargets/AlmondBlossom").transform.position = new Vector3(0.2f, 0.1f, 1.2f);
        player.Step();
        Assert.True(model.transform.position == new Vector3(0.2f, 0.1f, 1.2f));
    }

    /// <summary>
    /// Counts OnEnable calls on the object it is added to; the test expects exactly one after the
    /// tap.
    /// </summary>
    class EnableCounter : MonoBehaviour
    {
        public int Count;
        void OnEnable() => Count++;
    }

    [Fact]
    public void TapOnTheAlmondModelReplaysDummy001()
    {
        var player = new Player("Main", 1080, 1920);
        player.Run("found AlmondBlossom");
        var counter = player.Find("TrackModel/Almond(Clone)/Dummy001").AddComponent<EnableCounter>();
        Run(player, "touch 540 960", "up 540 960");
        Assert.Equal(1, counter.Count);
    }

    [Fact]
    public void IrisesTargetGivesOneModelOnItsNode()
    {
        var player = new Player("Main", 1080, 1920);
        player.Run("found Irises");
        Assert.Single(All<IrisesGame>());
        Assert.Single(All<TrackModel>());
    }

    [Fact]
    public void SecondTshirtTargetJoinsTheRunningGameAndLosingOneRemovesOnlyItsModel()
    {
        var player = new Player("Main", 1080, 1920);
        Run(player, "found TshirtFront", "found TshirtBack");
        // Both T-shirt targets share one TshirtGame, but each gets its own TrackModel; after the
        // front is lost, the remaining one follows the back's Model node.
        Assert.Single(All<TshirtGame>());
        Assert.Equal(2, All<TrackModel>().Length);
        player.Run("lost TshirtFront");
        Assert.True(All<TrackModel>().Single().TrackTarget == player.Find("ImageTargets/TshirtBack/Model").transform);
    }

    [Fact]
    public void StarrySkyPensSwitchTheTextureAndAFingerDrawsAStroke()
    {
        var player = new Player("Main", 1080, 1920);
        player.Run("found StarryNight");
        var pens = player.Find(Pens).GetComponentsInChildren<PenSelector>();
        bool[] Selected() => pens.Select(p => p.transform.Find("Bg").gameObject.activeSelf).ToArray();
        var pen = player.Find("ARCamera/PenModel").transform;
        var trail = pen.GetComponentInChildren<TrailRenderer>();
        Assert.Equal(new[] { true, false, false, false, false }, Selected());
        // Pen 0 gives the texture bichu_01 and pen 2 gives bichu_03, so the selected pen sets the
        // trail's main texture.
        Assert.Equal("bichu_01", trail.sharedMaterial.mainTexture.name);
        player.Run("click " + Pens + "/PenSelector(Clone)#2");
        Assert.Equal(new[] { false, false, true, false, false }, Selected());
        Assert.Equal("bichu_03", trail.sharedMaterial.mainTexture.name);

        Run(player, "touch 300 900", "move 400 950", "move 500 1000", "move 600 1000", "up 600 1000");
        var stroke = player.Find("MeshMaker").GetComponentsInChildren<MeshFilter>().Single().mesh;
        // The four-point drag makes a single stroke mesh under MeshMaker with 8 vertices and 18
        // triangle indices, while the trail records more than three points.
        Assert.Equal(8, stroke.vertexCount);
        Assert.Equal(18, stroke.triangles.Length);
        Assert.True(trail.positionCount > 3);
        var penAt = pen.position;
        player.Run("pointer " + Pens + " 100 100 100 100");
        Assert.True(pen.position == penAt);

        // Finding a target of another game destroys the pen and leaves no MeshMaker or MeshFilter
        // in the scene.
        player.Run("found Sunflower");
        Assert.True(pen == null);
        Assert.Empty(All<MeshMaker>());
        Assert.Empty(All<MeshFilter>());
    }

    /// <summary>
    /// Writes a one-second, 16-bit mono PCM WAV of a 440 Hz sine at 44100 samples a second to the
    /// temp folder and returns its path; an amplitude of 0.5 peaks near 16383.
    /// </summary>
    static string Tone(float amplitude)
    {
        var path = Path.Combine(Path.GetTempPath(), "tone" + amplitude + ".wav");
        using (var wav = new BinaryWriter(File.Create(path)))
        {
            wav.Write("RIFF"u8);
            // The RIFF size is the 36 header bytes after this field plus 88200 data bytes, which
            // is 44100 samples of 2 bytes each.
            wav.Write(36 + 88200);
            wav.Write("WAVEfmt "u8);
            wav.Write(16);
            wav.Write((short)1);
            wav.Write((short)1);
            wav.Write(44100);
            wav.Write(88200);
            wav.Write((short)2);
            wav.Write((short)16);
            wav.Write("data"u8);
            wav.Write(88200);
            for (var i = 0; i < 44100; i++)
            {
                wav.Write((short)(amplitude * 32767 * Math.Sin(2 * Math.PI * 440 * i / 44100)));
            }
        }
        return path;
    }

    [Fact]
    public void LoudMicrophoneSendsBirdsThatLeaveBothListsAfter20Seconds()
    {
        var player = new Player("Main", 1080, 1920);
        Run(player, "mic " + Tone(0.5f), "found WheatField");
        player.Wait(2);
        var birds = All<MotionModel>();
        Assert.InRange(birds.Length, 8, 10);
        var bone = player.Find("ARCamera/ModelRootNode").GetComponentInChildren<DynamicBone>();
        // Each bird's collider is in the DynamicBone's list, in the order in which All returned
        // the birds.
        Assert.Equal(birds.Select(b => b.GetComponentInChildren<DynamicBoneCollider>()), bone.m_Colliders);
        player.Wait(20);
        // After 20 more seconds every bird is destroyed, and the list matches the colliders still
        // in the scene.
        Assert.All(birds, b => Assert.True(b == null));
        Assert.Equal(All<DynamicBoneCollider>(), bone.m_Colliders);
        player.Run("found Sunflower");
        Assert.Equal(0, Microphone.GetPosition(Microphone.devices[0]));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void QuietOrMissingMicrophoneSendsNoBird(bool hasDevice)
    {
        var player = new Player("Main", 1080, 1920);
        // Microphone.inputFile is static, so each run sets it; 0.05 is a tenth of the loud tone's
        // amplitude, and null stands for a missing device.
        Microphone.inputFile = hasDevice ? Tone(0.05f) : null;
        player.Run("found WheatField");
        player.Wait(2);
        Assert.Empty(All<MotionModel>());
    }

    [Fact]
    public void MotionModelReachesItsTargetAndCallsItsEndEvent()
    {
        var player = new Player("Main", 1080, 1920);
        var bird = MotionModel.Create(1008, null);
        MotionModel arrived = null;
        bird.SetMoveEndEvent(m => arrived = m);
        bird.MoveTo(new Vector3(0, 0, 1), 0.1f);
        // The end event has not fired after 0.1 s but has fired by 0.3 s, with the bird then
        // within 0.1 of the target.
        player.Wait(0.1f);
        Assert.Null(arrived);
        player.Wait(0.2f);
        Assert.True(arrived == bird);
        Assert.InRange(Vector3.Distance(bird.transform.position, new Vector3(0, 0, 1)), 0, 0.1f);
    }
}
