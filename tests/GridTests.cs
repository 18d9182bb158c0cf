/*
 * Builds a 5 by 8 light grid in the test scene and checks which cells a press flips, which presses
 * are refused, how world points map to cells, and the tween's end points. MakeGrid clears the
 * scene, so it comes first in each grid test. Lit then reads the board back through each cell's
 * Image colour.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GridTests
{
    static readonly Color s_on = new Color(1, 1, 0);

    static LightGrid MakeGrid()
    {
        TestScene.Clear();
        LightBlock prefab = TestScene.Make<LightBlock>("LightBlock");
        prefab.m_onColor = s_on;
        LightGrid grid = TestScene.Make<LightGrid>("LightGrid");
        grid.m_lightPrefab = prefab;
        grid.m_colors = new Color[] { new Color(0, 0, 0) };
        // Lit reads the cells back as child x * 8 + y, so they are expected in column order: cell
        // (2,3) is child 19.
        grid.CreateGrid(5, 8);
        return grid;
    }

    static HashSet<string> Lit(LightGrid grid)
    {
        TestScene.Run(1);
        HashSet<string> lit = new HashSet<string>();
        for (int x = 0; x < 5; ++x) {
            for (int y = 0; y < 8; ++y) {
                if (grid.transform.GetChild(x * 8 + y).GetComponent<Image>().color == s_on) { lit.Add(x + "," + y); }
            }
        }
        return lit;
    }

    [Fact]
    public void PressFlipsThePlusShapeCutAtEdgesAndCorners()
    {
        LightGrid grid = MakeGrid();
        Assert.True(grid.SwitchLight(2, 3, false));
        Assert.Equal(new HashSet<string> { "2,3", "1,3", "3,3", "2,2", "2,4" }, Lit(grid));
        // Pressing (2,3) again must clear the five cells it lit, or the next expected set would
        // include them too.
        Assert.True(grid.SwitchLight(2, 3, false));
        Assert.True(grid.SwitchLight(4, 3, false));
        Assert.Equal(new HashSet<string> { "4,3", "3,3", "4,2", "4,4" }, Lit(grid));
        Assert.True(grid.SwitchLight(4, 3, false));
        Assert.True(grid.SwitchLight(0, 7, false));
        Assert.Equal(new HashSet<string> { "0,7", "1,7", "0,6" }, Lit(grid));
    }

    [Fact]
    public void OutOfRangeAndUnhintedPressesAreRefused()
    {
        LightGrid grid = MakeGrid();
        int lightsOn = LightBlock.GetLightsOn();
        Assert.False(grid.SwitchLight(-1, 0, false));
        Assert.False(grid.SwitchLight(5, 0, false));
        Assert.False(grid.SwitchLight(0, 8, false));
        Assert.False(grid.SwitchLight(1, 1, true));
        Assert.Equal(lightsOn, LightBlock.GetLightsOn());

        // After (1,1) is pressed and HighlightUsed runs, a press with the flag set is expected to
        // pass only on (1,1). That second press on (1,1) undoes the first, so the lit count is
        // back where it started.
        grid.SwitchLight(1, 1, false);
        grid.HighlightUsed();
        Assert.False(grid.SwitchLight(2, 1, true));
        Assert.True(grid.SwitchLight(1, 1, true));
        Assert.Equal(lightsOn, LightBlock.GetLightsOn());
    }

    [Fact]
    public void GetGridCoordMapsPointsToCellsAndOffBoardOutside()
    {
        LightGrid grid = MakeGrid();
        // The expected cells fit one-unit squares over x from -2.5 to 2.5 and y from -4 to 4. For
        // example, 0.1 + 2.5 = 2.6 gives column 2 and 0.1 + 4 = 4.1 gives row 4, while -2.6 falls
        // below the board and gives -1, not 0.
        GridCoord corner = grid.GetGridCoord(new Vector2(-2.4f, -3.9f));
        Assert.Equal(0, corner.x);
        Assert.Equal(0, corner.y);
        GridCoord middle = grid.GetGridCoord(new Vector2(0.1f, 0.1f));
        Assert.Equal(2, middle.x);
        Assert.Equal(4, middle.y);
        Assert.Equal(-1, grid.GetGridCoord(new Vector2(-2.6f, 0)).x);
        Assert.Equal(5, grid.GetGridCoord(new Vector2(2.6f, 0)).x);
        Assert.Equal(8, grid.GetGridCoord(new Vector2(0, 4.1f)).y);
    }

    [Theory]
    [InlineData(Tweener.Type.None)]
    [InlineData(Tweener.Type.Exponential_EaseOut)]
    public void TweenGoesFromStartToEnd(Tweener.Type type)
    {
        // For both tween types the result is expected to be 3 when the second argument is 0, and 7
        // when it reaches 2, the last argument.
        Assert.Equal(3f, Tweener.Tween(type, 0, 3, 7, 2));
        Assert.Equal(7f, Tweener.Tween(type, 2, 3, 7, 2));
    }
}
