using UnityEngine;

/// <summary>
/// Keeps crystals, map progress and unlocked segments in PlayerPrefs, and loads them into GameCore
/// at start.
/// </summary>
public class SaveGameManager : MonoBehaviour {

    public static SaveGameManager s_SaveGameManager;

    void Start() {
        s_SaveGameManager = this;
        GameCore.GetInstance().user_cristals = PlayerPrefs.GetInt("gold", 0);
        GameCore.GetInstance().progress_open_block = PlayerPrefs.GetInt("progress_open_level", 0);
        GameCore.GetInstance().user_last_donate_level = PlayerPrefs.GetInt("open_level", 0);
    }

    public void SaveGold(int _gold) {
        PlayerPrefs.SetInt("gold", _gold);
    }

    public void SaveProgressOpenLevel(int _progress) {
        PlayerPrefs.SetInt("progress_open_level", _progress);
    }

    public void SaveOpenLevel(int _level) {
        PlayerPrefs.SetInt("open_level", _level);
    }
}
