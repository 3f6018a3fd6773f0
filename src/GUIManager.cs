/*
 * Opens and closes the continue, game-over and shop windows by setting their objects' active
 * flags, and reports whether any of them is open. ShowFaderToGameOver closes the continue window
 * and raises GameCore's best score to the run's score when that is higher. It does this before it
 * activates the game-over panel and calls its InitParams.
 */
using UnityEngine;

/// <summary>
/// Holds the in-game panel and the continue, game-over and shop windows.
/// </summary>
public class GUIManager : MonoBehaviour {

    public PlayGameGUI gui_playgame;
    public GameOverGUI gui_gameover;
    public GameObject continue_window;
    public GameObject shop_window;

    static GUIManager instance;
    public static GUIManager GetInstance() {
        return instance;
    }

    private void Awake() {
        instance = this;
    }

    public bool isGuiWindowOpen {
        get { return continue_window.activeSelf || gui_gameover.gameObject.activeSelf || shop_window.activeSelf; }
    }

    public void ShowContinue() {
        continue_window.SetActive(true);
    }

    public void ShowFaderToGameOver() {
        continue_window.SetActive(false);
        if (GameCore.GetInstance().user_score > GameCore.GetInstance().user_best_score) {
            GameCore.GetInstance().user_best_score = GameCore.GetInstance().user_score;
        }

        gui_gameover.gameObject.SetActive(true);
        gui_gameover.InitParams();
    }

    public void OpenShop(bool _isOpen) {
        shop_window.SetActive(_isOpen);
    }
}
