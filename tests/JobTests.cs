using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The jobs, through the start's own scene and commands.</summary>
public class JobTests {

    static PlayGameGUI Play => GUIManager.GetInstance().gui_playgame;

    public JobTests() {
        PlayerPrefs.DeleteAll();
        Program.Build();
    }

    /// <summary>What the field holds at a world point: a tag, "user" or "".</summary>
    static string At(float x, float y) {
        Collider2D c = Physics2D.Raycast(new Vector2(x, y), Vector2.zero, 0f, ~0).collider;
        return c == null ? "" : c.gameObject.layer == 8 ? "user" : c.gameObject.tag;
    }

    [Fact]
    public void StartPlacesTheStartBlockTwoBlocksAboveAndThePlayer() {
        Assert.Equal("background", At(-2.75f, 5f));
        Assert.Equal("", At(1.5f, 7f) + At(-1.5f, 7f));
        Assert.Equal("background", At(-2.75f, 25f));
        Assert.Equal("", At(-2.75f, 35f) + At(-2.75f, -5f));
        Assert.Equal("user", At(0f, 0f));
        Assert.Equal("0 m", Play.gui_play_score.text);
    }
}
