using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// In-game panel: distance and crystal texts, the side and center panels, and the picture of an
/// advertised game, which moves on to the next one at each pause.
/// </summary>
public class PlayGameGUI : MonoBehaviour {

    public Text gui_play_score;
    public Text gui_play_scistals;

    public Animator left_panel_anim;
    public Animator right_panel_anim;
    public Animator center_panel_anim;

    public Image ad_game_view;
    public List<Sprite> listAdGames = new List<Sprite>();
    int id_ad_game = 0;

    public void Change_ad_game() {
        id_ad_game = (id_ad_game + 1) % listAdGames.Count;
        ad_game_view.sprite = listAdGames[id_ad_game];
    }
}
