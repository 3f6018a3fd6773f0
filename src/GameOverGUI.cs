/*
 * Drives the map panel shown after a run. It adds the run's unlock credit to the stored map
 * progress, shows that progress as a shrinking mask and a marker line, and lets the player buy the
 * next 25 percent with crystals or with a rewarded video. Each purchase raises
 * GameCore.progress_open_block and starts AnimateOpenBlock. That coroutine uncovers the mask and,
 * when progress reaches 100, loads one more level block, saves the unlocked count and resets
 * progress to 0. InitParams zeroes the credit fields as it adds them, so a run is counted only
 * once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameOverGUI : MonoBehaviour {

    public Animator anim;
    public Text best_score_txt;
    public Text total_score_txt;
    public Text cristal_price_txt;

    public GameObject new_segment_txt;
    public GameObject finish_levels_txt;

    public ArrowAlphaEffect circle_finish;
    public ArrowAlphaEffect circle_unlock;

    public RectTransform line_tr;  
    public Image maska_tr;

    public Image next_level_view;
    
    public List<Sprite> listTracs = new List<Sprite>();

    

    

    /// <summary>
    /// Real-time stamp of the last accepted tap. Taps within 0.5 seconds of it are ignored, and
    /// realtimeSinceStartup keeps counting even when the time scale is 0.
    /// </summary>
    float lastClickTimer = 0f;
    

    

    

    public void MapOpenCristal() {

        if (GameCore.GetInstance().progress_open_block == 100  || Time.realtimeSinceStartup - lastClickTimer < 0.5f) {
            return;
        }

        int price = GetActualPrice();

        if (GameCore.GetInstance().user_cristals < price) {
            GUIManager.GetInstance().OpenShop(true);
            return;
        }


        // At 0 the mask is reset to fully covered, because the previous unlock animated it down to
        // empty.
        if (GameCore.GetInstance().progress_open_block == 0) {
            maska_tr.fillAmount = 1f;
        }

        

        if (GameCore.GetInstance().progress_open_block < 0) {
            new_segment_txt.gameObject.SetActive(false);
        }

        GameCore.GetInstance().user_cristals -= price;

        // The setter clamps the total at 100 and saves it.
        GameCore.GetInstance().progress_open_block += 25;
        GUIManager.GetInstance().gui_playgame.gui_play_scistals.text = GameCore.GetInstance().user_cristals.ToString();
        
        StartCoroutine(AnimateOpenBlock());

        lastClickTimer = Time.realtimeSinceStartup;

    }



    public void MapOpenVideo() {

        if (GameCore.GetInstance().progress_open_block == 100 || Time.realtimeSinceStartup - lastClickTimer < 0.5f) {
            return;
        }

        // Only requests the ad. Progress is added later in MapOpenVideoRecive when the reward
        // callback reports success, and that path has no tap delay.
        GoogleAdMobManager.GetInstance().ShowRewardAds();
        lastClickTimer = Time.realtimeSinceStartup;
    }
    public void MapOpenVideoRecive() {
        if (GameCore.GetInstance().progress_open_block == 100) {
            return;
        }

        if (GameCore.GetInstance().progress_open_block < 0) {
            new_segment_txt.gameObject.SetActive(false);
        }

        GameCore.GetInstance().progress_open_block += 25;
        StartCoroutine(AnimateOpenBlock());
    }

    IEnumerator AnimateOpenBlock() {
        float finish_val = GameCore.GetInstance().progress_open_block/100f;
        // Fill falls by 0.5 per second until it reaches 1 minus progress/100. For example,
        // progress 50 stops the fill near 0.5.
        while (maska_tr.fillAmount > 1f - finish_val) {
            maska_tr.fillAmount -= Time.deltaTime * 0.5f;
            yield return null;
        }

        if (GameCore.GetInstance().progress_open_block == 100) {
            GameCore.GetInstance().progress_open_block = 0;
            // The range [level+9, level+10) loads exactly one block, the one after those loaded at
            // startup.
            GeneratorLevel.GetInstance().LoadLevelsFromResources(GameCore.GetInstance().user_last_donate_level + 9, GameCore.GetInstance().user_last_donate_level + 10);
            GameCore.GetInstance().user_last_donate_level++;
            SaveGameManager.s_SaveGameManager.SaveOpenLevel(GameCore.GetInstance().user_last_donate_level);

            cristal_price_txt.text = GetActualPrice().ToString();
            new_segment_txt.gameObject.SetActive(true);
            SoundController.GetInstance().PlaySingle(SoundController.SingleType.OPEN_BLOCK);
            StartCoroutine(AnimateToAlpha());

        } else {
            new_segment_txt.gameObject.SetActive(false);
        }

        // After a full unlock the fill ends at 0, so InitParams is skipped and the new-segment
        // view stays. Otherwise the panel is refreshed; the credits are already zero, so this
        // refresh starts no further animation.
        if (maska_tr.fillAmount > 0f) {
            InitParams();
        }

        
    }

    IEnumerator AnimateToAlpha() {
        while (next_level_view.color.a > 0.3f) {
            next_level_view.color = new Color(1, 1, 1, next_level_view.color.a - Time.deltaTime * 2f);
            yield return null;
        }
    }

    public void InitParams() {
        best_score_txt.text = GameCore.GetInstance().user_best_score.ToString() + " m";
        total_score_txt.text = GameCore.GetInstance().user_total_score.ToString() + " m";

        // Once every track in listTracs is unlocked, progress is pinned at 100 so both buy buttons
        // return early, and the run's credit is discarded.
        if (GameCore.GetInstance().user_last_donate_level == listTracs.Count) {
            GameCore.GetInstance().progress_open_block = 100;
            GameCore.GetInstance().progress_open_block_from_game = 0;
            GameCore.GetInstance().last_progress_open_block_from_game = 0;
            cristal_price_txt.text = "0";
            maska_tr.fillAmount = 1f;
            line_tr.gameObject.SetActive(false);
            new_segment_txt.gameObject.SetActive(false);
            finish_levels_txt.SetActive(true);
            return;
        }

        bool steps_exist = false;

        // The fill is set from progress before the run credit is added, so the animation started
        // one second later shows the gain. Example: progress 40 with credits 1 and 25 gives fill
        // 0.6 and progress 66, and the mask then falls to 0.34.
        maska_tr.fillAmount = (100 - GameCore.GetInstance().progress_open_block) / 100f;
        if (  GameCore.GetInstance().progress_open_block_from_game != 0 || GameCore.GetInstance().last_progress_open_block_from_game != 0) {
            steps_exist = true;
        }
        GameCore.GetInstance().progress_open_block += GameCore.GetInstance().progress_open_block_from_game + GameCore.GetInstance().last_progress_open_block_from_game;
        GameCore.GetInstance().progress_open_block_from_game = 0;
        GameCore.GetInstance().last_progress_open_block_from_game = 0;

        


        cristal_price_txt.text = GetActualPrice().ToString();


        float val_map_perc = maska_tr.fillAmount * 100f;

        // Places the marker from the fill. Fill 0.6 gives 220 × (100 − (60 − 25)) / 100 = 143.
        float new_pos_y = 220 * (100f - (val_map_perc - 25f))/100f;
        line_tr.localPosition = new Vector3(line_tr.localPosition.x, new_pos_y, line_tr.localPosition.z);

        if (GameCore.GetInstance().user_last_donate_level < listTracs.Count) {
            next_level_view.color = new Color(1, 1, 1, 1f);
            next_level_view.sprite = listTracs[GameCore.GetInstance().user_last_donate_level];
        }

         if (GameCore.GetInstance().progress_open_block < 0) {
            new_segment_txt.gameObject.SetActive(false);
        }

         if (steps_exist) {
            // Invoke finds the method by its name string, so WaitForAnim must keep that name.
            Invoke("WaitForAnim", 1f);
        }
    }

    /// <summary>
    /// Base price is 5, reduced when progress is above 75. Progress 80 gives koef 20 and price 4;
    /// progress 90 gives koef 60 and price 2. Integer division rounds down.
    /// </summary>
    int GetActualPrice() {
        int price = 5;

        if (GameCore.GetInstance().progress_open_block > 75) {
            int koef = (GameCore.GetInstance().progress_open_block - 75)*100/25;
            price = price * (100-koef)/100;
        }

        return price;
    }
    public void WaitForAnim() {
        StartCoroutine(AnimateOpenBlock());
    }
}
