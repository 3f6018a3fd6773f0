/*
 * Builds the endless track from pooled level blocks. Prefabs are loaded from Resources into an
 * inactive buffer, and blocks move between that buffer and an active list as they are placed 10
 * units apart. GameCore calls UpdateProgress about once a second; it picks the block nearest the
 * camera and, on block changes after the first, adds a random block above the top one and recycles
 * the lowest. On death it records whether to respawn at the bottom or top of the current block.
 * ContinueGame rebuilds the track from that block, and RestartGame rebuilds it from block 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GeneratorLevel : MonoBehaviour {

    /// <summary>
    /// Inactive blocks ready to be placed. Every move between this list and listInWorksLevelBlocks
    /// removes the block from one list and adds it to the other.
    /// </summary>
    private List<LevelBlock> listBufferLevelBlocks = new List<LevelBlock>();
    private List<LevelBlock> listInWorksLevelBlocks = new List<LevelBlock>();

    private LevelBlock       start_level_block;
    private LevelBlock       current_level_block;

    public ItemSkin          current_user_skin;

    private RespawnPosition  respawn_gameover = RespawnPosition.NONE;

    public GameObject        UserInstantiate;
    public GameObject        CristalInstantiate;

    

    public bool isContinueUse = false;
    
    User mc_User;
    static GeneratorLevel instance;
    public static GeneratorLevel GetInstance() {
        return instance;
    }


    

    private void Awake() {
        instance = this;
        StartCoroutine(WaitForLoadSaves());
    }

    System.Collections.IEnumerator WaitForLoadSaves() {
        // Waits while either is still null, so the blocks are loaded with the saved segments.
        while ((GeneratorLevel.GetInstance().current_user_skin == null) || (SaveGameManager.s_SaveGameManager== null)) {
            yield return new WaitForSeconds(0.1f);
        }

        // Loads blocks from 0 up to, but not including, 9 plus the unlocked count. With 2 levels
        // unlocked that is blocks 0 to 10. InitPause runs after InitGame has placed the user.
        LoadLevelsFromResources(0, 9 + GameCore.GetInstance().user_last_donate_level);
        InitGame(0, RespawnPosition.CENTER, current_user_skin.id_skin);

        GetInstance().GetUser().InitPause();
    }

    public LevelBlock GetLevelFromResources(int _index) {
        // Indices with no prefab return null, and the loader skips them.
        UnityEngine.Object objectRes = Resources.Load("LevelPrefabs/level_block_" + _index, typeof(GameObject));
        if (objectRes!= null) {
            GameObject newLevelObject = Instantiate(objectRes) as GameObject;
            return newLevelObject.GetComponent<LevelBlock>();
        }

        return null;
    }

    public void LoadLevelsFromResources(int num_start_levels, int num_finish_levels) {
        for (int lvl = num_start_levels; lvl < num_finish_levels; lvl++) {
            LevelBlock levelBlock = GetLevelFromResources(lvl);
            if (levelBlock != null) {
                // id_block is set from the load index. FindLevelBlock and the ignore lists match
                // on this id.
                levelBlock.id_block = lvl;
                listBufferLevelBlocks.Add(levelBlock);
                levelBlock.gameObject.SetActive(false);
            }
        }

        print(listBufferLevelBlocks.Count);
    }

    /// <summary>
    /// All active blocks go back to the pool. Then the requested block is placed at 0 and two
    /// random blocks at 10 and 20. Leaving out id_prew_level keeps that block in the buffer for
    /// ContinueGame, which places it at -10 after this call returns.
    /// </summary>
    public void InitGame(int _idBlockStart, RespawnPosition _resp, string _user_skin) {
        ClearLevels();
        LevelBlock startLevelBlock = FindLevelBlock(_idBlockStart);
        startLevelBlock.SetPosBlock(0f);
        current_level_block = startLevelBlock;

        LevelBlock newLevelBlock;
        List<int> listIgnoreId = new List<int>();
        listIgnoreId.Add(id_prew_level);
        newLevelBlock = GetRandomLevelBlock(listIgnoreId);
        newLevelBlock.SetPosBlock(10f);

        listIgnoreId = new List<int>();
        listIgnoreId.Add(id_prew_level);
        newLevelBlock = GetRandomLevelBlock(listIgnoreId);
        newLevelBlock.SetPosBlock(20f);

        User user = GetUser();
        user.InitUser(_user_skin, _resp);
        

        float posY = 0f;
        // Any respawn other than CENTER is a continue: the camera starts at the user's y, and
        // isContinueUse stops GameOver from offering a second continue. CENTER starts a fresh run
        // with score 0 and the camera at 0.
        if (_resp != RespawnPosition.CENTER) {
            posY = user.GetPosUser().y;
            isContinueUse = true;
        } else {
            GameCore.GetInstance().SetScore(0, true);
            isContinueUse = false;
        }

        GameCore.GetInstance().SetPosCamera(posY);
        GameCore.GetInstance().isGameLoaded = true;

        number_level_complete = 0;
        number_current_block = _idBlockStart;

        GUIManager.GetInstance().gui_gameover.circle_finish.timeAtCurve = 0f;
        GUIManager.GetInstance().gui_gameover.circle_unlock.timeAtCurve = 0f;
    }

    void ClearLevels() {
        foreach (var item in listInWorksLevelBlocks) {
            listBufferLevelBlocks.Add(item);
            item.gameObject.SetActive(false);
        }

        listInWorksLevelBlocks.Clear();
    }

    LevelBlock FindLevelBlock(int _id) {
        foreach (var item in listBufferLevelBlocks) {
            if (item.id_block == _id) {
                listBufferLevelBlocks.Remove(item);
                listInWorksLevelBlocks.Add(item);
                item.gameObject.SetActive(true);
                return item;
            }
        }

        return null;
    }

    /// <summary>
    /// Makes up to 50 random draws, skipping start blocks and ignored ids. It returns null if all
    /// 50 draws fail, for example when the buffer holds only start blocks.
    /// </summary>
    LevelBlock GetRandomLevelBlock(List<int> _ignore_ids) {
        for (int i = 0; i < 50; i++) {
            int indexLevelBlock = UnityEngine.Random.Range(0, listBufferLevelBlocks.Count);
            LevelBlock foundedLevelBlock = listBufferLevelBlocks[indexLevelBlock];

            if (foundedLevelBlock.isStartBlock || _ignore_ids.Contains(foundedLevelBlock.id_block)) {
                continue;
            }

            listBufferLevelBlocks.Remove(foundedLevelBlock);
            listInWorksLevelBlocks.Add(foundedLevelBlock);
            foundedLevelBlock.gameObject.SetActive(true);
            return foundedLevelBlock;
        }
        return null;
    }

    int RemoveLastBlockFromWork() {
        LevelBlock removedBlock = GetLastBlockFromWork();
        listBufferLevelBlocks.Add(removedBlock);
        listInWorksLevelBlocks.Remove(removedBlock);
        removedBlock.gameObject.SetActive(false);

        return removedBlock.id_block;
    }

    /// <summary>
    /// Returns the topmost active block, the one with the highest GetPosBlock.
    /// </summary>
    LevelBlock GetFirstBlockFromWork() {
        LevelBlock firstPosBlock = listInWorksLevelBlocks[0];
        foreach (var item in listInWorksLevelBlocks) {
            if (item.GetPosBlock() > firstPosBlock.GetPosBlock()) {
                firstPosBlock = item;
            }
        }

        return firstPosBlock;
    }

    /// <summary>
    /// Returns the lowest active block, which RemoveLastBlockFromWork recycles.
    /// </summary>
    LevelBlock GetLastBlockFromWork() {
        LevelBlock lastPosBlock = listInWorksLevelBlocks[0];
        foreach (var item in listInWorksLevelBlocks) {
            if (item.GetPosBlock() < lastPosBlock.GetPosBlock()) {
                lastPosBlock = item;
            }
        }

        return lastPosBlock;
    }


    /// <summary>
    /// Created on the first call and reused; later calls return the same User.
    /// </summary>
    public User GetUser() {
        if (mc_User == null) {
            mc_User = Instantiate(UserInstantiate).GetComponent<User>();
        }

        return mc_User;
    }

    


    /// <summary>
    /// Chooses the active block whose position is closest to the camera y. Because the comparison
    /// is strict, a tie keeps the block earlier in the list.
    /// </summary>
    public void UpdateProgress() {
        float posCamera = GameCore.GetInstance().GetPosCamera();
        float delta = Mathf.Abs(listInWorksLevelBlocks[0].GetPosBlock() - posCamera);
        current_level_block = listInWorksLevelBlocks[0];
        foreach (var item in listInWorksLevelBlocks) {
            if ( Mathf.Abs( item.GetPosBlock()  - posCamera) < delta) {
                current_level_block = item;
                delta = Mathf.Abs(item.GetPosBlock() - posCamera);
            }
        }

        UpdateTrackUpdate();
    }

    int id_prew_level = 0;
    int number_level_complete = 0;
    int number_current_block = 0;
    /// <summary>
    /// After InitGame, the first block change raises number_level_complete to 1 and adds nothing.
    /// Each later change reaches 2, resets to 1, adds a block 10 above the topmost one and recycles
    /// the lowest, so the number of active blocks stays the same. id_prew_level keeps the block
    /// just left, for ContinueGame.
    /// </summary>
    void UpdateTrackUpdate() {
        if (number_current_block != current_level_block.id_block) {
            id_prew_level = number_current_block;
            number_current_block = current_level_block.id_block;
            number_level_complete++;
            if (number_level_complete ==2) {
                number_level_complete = 1;
                float firstPosBlock = GetFirstBlockFromWork().GetPosBlock() + 10f;
                LevelBlock willCreateBlock = GetRandomLevelBlock(new List<int>());
                willCreateBlock.SetPosBlock(firstPosBlock);
                RemoveLastBlockFromWork();
            }
        }
    }


    /// <summary>
    /// With the current block at 30, dying at 31.5 gives BOTTOM, and dying at 32 or higher gives
    /// TOP. With no current block, the previous value stays.
    /// </summary>
    public void CalcRespawnPosition(Vector3 _destroy_pos) {
        if (current_level_block != null) {

            if (current_level_block.GetPosBlock() + 2f > _destroy_pos.y) {
                respawn_gameover = RespawnPosition.BOTTOM;
            } else {
                respawn_gameover = RespawnPosition.TOP;
            }
        }
    }

    /// <summary>
    /// Returns true when no block is current yet, so GameOver offers no continue in that case.
    /// </summary>
    public bool IsCurrentLevelStart() {
        if (current_level_block!= null) {
            return current_level_block.isStartBlock;
        }

        return true;
    }

    public void RestartGame() {
        GameCore.GetInstance().isContinueGame = false;
        ResetTriggers();
        GUIManager.GetInstance().gui_playgame.left_panel_anim.SetTrigger("show");
        GUIManager.GetInstance().gui_playgame.right_panel_anim.SetTrigger("show");
        GUIManager.GetInstance().gui_playgame.Change_ad_game();
        GameCore.GetInstance().isStartMove = false;
        GUIManager.GetInstance().gui_playgame.center_panel_anim.SetTrigger("show");
        GetInstance().GetUser().InitPause();
        GetInstance().InitGame(0, RespawnPosition.CENTER, current_user_skin.id_skin);
        SoundController.GetInstance().PlaySingle(SoundController.SingleType.MENU_SHOW);
    }

    /// <summary>
    /// Rebuilds the track at position 0 from the block the player died in, with the user at the
    /// recorded respawn side. It then puts the previous block back at -10 below that block.
    /// </summary>
    public void ContinueGame() {
        GameCore.GetInstance().isContinueGame = true;
        ResetTriggers();
        GUIManager.GetInstance().gui_playgame.left_panel_anim.SetTrigger("show");
        GUIManager.GetInstance().gui_playgame.right_panel_anim.SetTrigger("show");
        GUIManager.GetInstance().gui_playgame.Change_ad_game();
        GetInstance().GetUser().InitPause();
        GetInstance().InitGame(current_level_block.id_block, respawn_gameover, current_user_skin.id_skin);
        LevelBlock prewBlock =  FindLevelBlock(id_prew_level);
        prewBlock.SetPosBlock(-10f);
        SoundController.GetInstance().PlaySingle(SoundController.SingleType.MENU_SHOW);
        
    }

    /// <summary>
    /// Clears any pending show and hide triggers on both side panels, so a stale trigger cannot
    /// fire together with the next SetTrigger.
    /// </summary>
    public void ResetTriggers() {
        GUIManager.GetInstance().gui_playgame.left_panel_anim.ResetTrigger("show");
        GUIManager.GetInstance().gui_playgame.right_panel_anim.ResetTrigger("show");
        GUIManager.GetInstance().gui_playgame.left_panel_anim.ResetTrigger("hide");
        GUIManager.GetInstance().gui_playgame.right_panel_anim.ResetTrigger("hide");
    }

    /// <summary>
    /// NONE until CalcRespawnPosition first runs. CENTER marks a fresh run in InitGame.
    /// </summary>
    public enum RespawnPosition {
        NONE,
        BOTTOM,
        CENTER,
        TOP
    }
}
