using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MainSceneTests
{
    internal static T[] All<T>() => Engine.Roots.SelectMany(r => r.GetComponentsInChildren<T>()).ToArray();

    internal static void Run(Player player, params string[] lines)
    {
        foreach (var line in lines)
        {
            player.Run(line);
        }
    }

    [Fact]
    public void ConfigTableHeaderEndsAtAnEmptyCellBlankCellsCountAsZeroAndAnEmptyLineEndsIt()
    {
        var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "config-test", "assets", "jx", "ConfigTable")).FullName;
        File.WriteAllBytes(Path.Combine(folder, "GameData.cfg"), Encoding.Unicode.GetBytes("EnName\tA\tB\t\tC\nGameType\t1\t\t5\n\nModelId\t7\t8\t9\n"));
        var installed = Application.dataPath;
        Application.dataPath = Path.GetFullPath(Path.Combine(folder, "../../.."));
        try
        {
            var data = new GameData();
            Assert.Equal(new[] { "A", "B" }, data.EnName);
            Assert.Equal(1, data.GameType["A"]);
            Assert.Equal(0, data.GameType["B"]);
            Assert.Empty(data.ModelId);
        }
        finally
        {
            Application.dataPath = installed;
        }
    }

    [Fact]
    public void PaletteTargetFoundAgainRebuildsItsGame()
    {
        var player = new Player("Main", 1080, 1920);
        player.Run("found Sunflower");
        var first = All<PaletteGame>().Single();
        Run(player, "lost Sunflower", "found Sunflower");
        Assert.True(first == null);
        Assert.Single(All<PaletteGame>());
        Assert.Single(All<DetailTouchModel>());
    }

    [Fact]
    public void TargetMissingFromTheConfigStartsNothing()
    {
        var player = new Player("Main", 1080, 1920);
        player.Run("found CafeTerrace");
        Assert.Equal(0, player.Find("Canvas/GameLayer").transform.childCount);
    }

    [Fact]
    public void SpaceNodeIsKeptAcrossSpaceGamesAndRemovedForAlmondAndTshirt()
    {
        var player = new Player("Main", 1080, 1920);
        player.Run("found Sunflower");
        var spaceNode = player.Find("SpaceNode(Clone)");
        player.Run("found StarryNight");
        Assert.True(spaceNode == player.Find("SpaceNode(Clone)"));
        player.Run("found AlmondBlossom");
        Assert.True(spaceNode == null);
        Run(player, "found WheatField", "found TshirtFront");
        Assert.DoesNotContain(Engine.Roots, r => r.name == "SpaceNode(Clone)");
    }

    [Theory]
    [InlineData(1125, 2436, "Long")]
    [InlineData(1080, 1920, "Short")]
    public void LaunchImageKeepsTheNearestArtAndIsGoneAfterItsFade(int width, int height, string kept)
    {
        var player = new Player("Main", width, height);
        var launchImage = player.Find("Canvas/LaunchImage(Clone)").transform;
        Assert.Equal(kept, launchImage.GetChild(0).name);
        Assert.Equal(1, launchImage.childCount);
        player.Wait(4);
        Assert.True(launchImage == null);
    }

    [Fact]
    public void HelpButtonOpensTheHelpLayerAndItsCloseButtonClosesIt()
    {
        var player = new Player("Main", 1080, 1920);
        player.Run("click Canvas/HelpBtn");
        var helpLayer = player.Find("Canvas/HelpLayer(Clone)");
        player.Run("click Canvas/HelpLayer(Clone)/CloseBtn");
        Assert.True(helpLayer == null);
    }

    [Fact]
    public void TestSceneOpensTheHelpLayer()
    {
        var player = new Player("TestScene", 1080, 1920);
        Assert.NotNull(player.Find("Canvas/HelpLayer(Clone)").GetComponent<HelpLayer>());
    }
}
