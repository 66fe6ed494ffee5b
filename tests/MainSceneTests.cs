/*
 * Tests the Main and Test scenes' start-up, config tables, target switching and help layer, and
 * holds the All and Run helpers that GameTests also uses. The assembly attribute runs tests one at
 * a time, since they share static state such as Engine.Roots, Application.dataPath and
 * Application.platform.
 */
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MainSceneTests
{
    /// <summary>
    /// Gathers the T components under each scene root into an array, so a test can count them or
    /// keep them to check later that they were destroyed.
    /// </summary>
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
        // A desktop build reads StreamingAssets/, here tables saved with Windows line endings.
        var package = Directory.CreateTempSubdirectory("config-test").FullName;
        var folder = Directory.CreateDirectory(Path.Combine(package, "StreamingAssets", "jx", "ConfigTable")).FullName;
        // Rows are tab-separated UTF-16 with CRLF. The header stops at its empty cell, so C is
        // dropped and the columns are A and B. GameType's blank cell under B reads 0, and the 5
        // under the empty header cell is ignored. The empty line ends the table, so ModelId stays
        // empty.
        File.WriteAllBytes(Path.Combine(folder, "GameData.cfg"), Encoding.Unicode.GetBytes("EnName\tA\tB\t\tC\r\nGameType\t1\t\t5\r\n\r\nModelId\t7\t8\t9\r\n"));
        // ModelData is keyed by its Id row, so Id 8 maps to the second column's name and path.
        File.WriteAllBytes(Path.Combine(folder, "ModelData.cfg"), Encoding.Unicode.GetBytes("Id\t7\t8\r\nName\t向日葵\t卧室\r\nResPath\tPrefabs/A\tPrefabs/B\r\n"));
        var installed = Application.dataPath;
        // Both values are static, so they are swapped here and restored in finally, with the
        // platform back to Android, for the tests that follow.
        Application.dataPath = package;
        Application.platform = RuntimePlatform.WindowsEditor;
        try
        {
            var data = new GameData();
            Assert.Equal(new[] { "A", "B" }, data.EnName);
            Assert.Equal(1, data.GameType["A"]);
            Assert.Equal(0, data.GameType["B"]);
            Assert.Empty(data.ModelId);
            var models = new ModelData();
            Assert.Equal("卧室", models.CnName[8]);
            Assert.Equal("Prefabs/B", models.ResPath[8]);
        }
        finally
        {
            Application.dataPath = installed;
            Application.platform = RuntimePlatform.Android;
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
        // A target with no config entry leaves GameLayer without children.
        Assert.Equal(0, player.Find("Canvas/GameLayer").transform.childCount);
    }

    [Fact]
    public void SpaceNodeIsKeptAcrossSpaceGamesAndRemovedForAlmondAndTshirt()
    {
        var player = new Player("Main", 1080, 1920);
        player.Run("found Sunflower");
        var spaceNode = player.Find("SpaceNode(Clone)");
        player.Run("found StarryNight");
        // Sunflower and StarryNight share one SpaceNode; AlmondBlossom destroys it, and after
        // WheatField and then TshirtFront none is left at the roots.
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
