/*
 * Runs the climb. Each frame it lets a touch drag the player, scrolls the camera upward while a
 * run is active, turns that movement into score and map-unlock credit, and probes around the
 * player for crystals and walls. SetTouchUser starts or pauses a run. GameOver ends it, first
 * asking GeneratorLevel where to respawn and then destroying the player. Score, crystal and unlock
 * values are shared state that GameOverGUI reads and clears, and both property setters save every
 * assignment through SaveGameManager. Awake stores the static instance returned by GetInstance.
 */
using UnityEngine;

public class GameCore : MonoBehaviour {


    public GameObject expl_effect;
    
    /// <summary>
    /// Transform of the dragged player. Update does nothing while it is null. SetTouchUser(null)
    /// keeps the previous transform, so the collision probes still run while the run is paused.
    /// </summary>
    Transform put_user;
    public bool isTake = false;
    bool isCameraMove = false;


    [HideInInspector]
    public bool isGameLoaded = false;
    /// <summary>
    /// Seconds since the last GeneratorLevel.UpdateProgress call. It keeps growing while
    /// isGameLoaded is false, so the first update after a load can fire on the very next frame.
    /// </summary>
    float timerUpdateProgress = 0f;

    [HideInInspector]
    public Transform     cameraTransform;

    [HideInInspector]
    public int user_score = 0;
    [HideInInspector]
    public int user_best_score = 0;
    [HideInInspector]
    public int user_total_score = 0;
    [HideInInspector]
    public int user_cristals {
        get { return _user_cristals;}
        // Every assignment is saved at once, including the ++ and -= done by Update and
        // GameOverGUI.
        set {
            _user_cristals = value;
            SaveGameManager.s_SaveGameManager.SaveGold(_user_cristals);
        }
    }
    public int user_last_donate_level = 0;
    
    
    [HideInInspector]
    public int progress_open_block_from_game = 0;
    [HideInInspector]
    public int last_progress_open_block_from_game = 0;
    [HideInInspector]
    public int progress_open_block {
        get {
            return _progress_open_block;
        }
        // Clamped to 0..100 before saving, so adding 25 at 90 stores 100, not 115.
        set {
            _progress_open_block = value;
            if (_progress_open_block< 0) {
                _progress_open_block = 0;
            }

            if (_progress_open_block > 100) {
                _progress_open_block = 100;
            }

            

            SaveGameManager.s_SaveGameManager.SaveProgressOpenLevel(_progress_open_block);
        }
    }

    int _progress_open_block = 0;
    int _user_cristals = 0;

    /// <summary>
    /// Ticks left in the current piece. It starts at 100 and is refilled to 100 plus
    /// complexity_pice_open, both when a piece finishes and in GameOver.
    /// </summary>
    int progress_pice_level = 100;
    int complexity_pice_open = 0;


    [HideInInspector]
    public string id_candidate_open_block = string.Empty;

    public bool isContinueGame = false;

    static GameCore instance;
    public static GameCore GetInstance() {
        return instance;
    }

    private void Awake() {
        instance = this;
        cameraTransform = Camera.main.transform;
        YManager.Create();
    }

    public void SetScore(int _score, bool _isWithGUI = false) {
        user_score = _score;
        if (_isWithGUI && GUIManager.GetInstance()!= null) {
            GUIManager.GetInstance().gui_playgame.gui_play_score.text = user_score.ToString() + " m";
        }
        
    }

    /// <summary>
    /// Called once per score tick from Update. It raises both scores and recomputes the unlock
    /// credit earned so far in the current piece.
    /// </summary>
    public 
    void AddScore(bool _isWithGUI = false) {
        user_score++;
        user_total_score++;
        progress_pice_level--;
        // Credit grows as the ticks left fall. With 100 ticks per piece, 99 left gives perc 99,
        // plus_score 24 and credit 1, while 0 left gives the full 25. Integer division rounds down
        // at each step. On the second piece (110 ticks), 109 left gives perc 99 again.
        int perc = progress_pice_level*100 / (100 + complexity_pice_open);
        int plus_score = perc*25/100;

        progress_open_block_from_game = 25 - plus_score;

        // A finished piece banks its credit into last_progress_open_block_from_game and leaves
        // none in the live field. Each piece after that costs 10 more ticks.
        if (progress_pice_level <=0) {
            last_progress_open_block_from_game +=  progress_open_block_from_game;
            progress_open_block_from_game = 0;

            complexity_pice_open+=10;
            progress_pice_level = 100 + complexity_pice_open;

        }


        if (_isWithGUI && GUIManager.GetInstance() != null) {
            GUIManager.GetInstance().gui_playgame.gui_play_score.text = user_score.ToString() + " m";
        }
            
    }


    float tick_counter = 0f;
    float acceleration = 0f;


    public bool isStartMove = false;
    // Update is called once per frame
    void Update() {

        // Checked before the early return, so Escape quits even with a GUI window open or no
        // player.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            Application.Quit();
        }

        if ( (GUIManager.GetInstance() != null && GUIManager.GetInstance().isGuiWindowOpen) || put_user == null) {
            return;
        }

        timerUpdateProgress += Time.deltaTime;
        // Runs UpdateProgress about once a second instead of every frame.
        if (isGameLoaded && timerUpdateProgress >= 1f) {
            timerUpdateProgress = 0f;
            GeneratorLevel.GetInstance().UpdateProgress();
        }
        
        if (isCameraMove) {
            // Below camera y 10, acceleration resets to 0 unless a continued game is running, so a
            // fresh run starts at speed 2. Above y 10 it grows by 0.01 per second, so the speed
            // reaches 3 after 100 seconds.
            if (cameraTransform.position.y < 10f) {
                if (!isContinueGame) {
                    acceleration = 0f;
                }
            }
            else {
                acceleration += Time.deltaTime * 0.01f;
            }

            cameraTransform.position += Vector3.up * Time.deltaTime * (2f + acceleration);
            // tick_counter grows by 2 per second, so at base speed (2 units per second) one score
            // point lands about every half second, roughly one per unit climbed. Resetting to 0
            // drops any overshoot past 1.
            tick_counter +=Time.deltaTime * 2f;
                
             
            if (tick_counter > 1f) {
                tick_counter = 0f;
                AddScore(true);
            }

        }

        
        if (isTake) {
            // While the player is held, it follows the touch only when the touch is less than 1
            // unit above it. A move of 1 unit or more upward in one frame ends the run, and any
            // downward move is followed.
            Vector2 mousePos = Input.touches[0].position;
            Vector3 vec3_world_pos = Camera.main.ScreenToWorldPoint(mousePos);
            if (  (vec3_world_pos.y - put_user.position.y) < 1f) {
                put_user.position = new Vector3(vec3_world_pos.x, vec3_world_pos.y, put_user.position.z);
            } else {
                GameOver();
                return;
            }
        }

        // The mask leaves out layer 8 from all four probes.
        const int layerBits = 1 << 8;
        const int mask = ~layerBits;

        Vector3 myPos = put_user.position;
        // A raycast with zero direction and zero length tests a single point. Points 0.05 units
        // above, right of, below and left of the player are probed in that order. The first probe
        // that touches a background or cristal collider handles it and returns, so at most one
        // pickup or death happens per frame. Colliders with any other tag fall through to the next
        // probe.
        RaycastHit2D hit = Physics2D.Raycast(new Vector2(myPos.x ,myPos.y + 0.05f), Vector2.zero, 0f, mask);
        if (hit.collider != null) {
            if (hit.collider.CompareTag("background") || hit.collider.CompareTag("cristal")) {

                if (hit.collider.CompareTag("cristal")) {
                    Destroy(hit.collider.gameObject);
                    GameCore.GetInstance().user_cristals++;
                    GUIManager.GetInstance().gui_playgame.gui_play_scistals.text = GameCore.GetInstance().user_cristals.ToString();
                    SoundController.GetInstance().PlaySingle(SoundController.SingleType.CRISTAL);
                    GeneratorLevel.GetInstance().GetUser().effect_expl_cristal.Play();
                }
                else {
                    GameOver();
                }
                return;
            }
        }

        hit = Physics2D.Raycast(new Vector2(myPos.x + 0.05f, myPos.y), Vector2.zero, 0f, mask);
        if (hit.collider != null) {
            if (hit.collider.CompareTag("background") || hit.collider.CompareTag("cristal")) {

                if (hit.collider.CompareTag("cristal")) {
                    Destroy(hit.collider.gameObject);
                    GameCore.GetInstance().user_cristals++;
                    GUIManager.GetInstance().gui_playgame.gui_play_scistals.text = GameCore.GetInstance().user_cristals.ToString();
                    SoundController.GetInstance().PlaySingle(SoundController.SingleType.CRISTAL);
                    GeneratorLevel.GetInstance().GetUser().effect_expl_cristal.Play();
                } else {
                    GameOver();
                }
                return;
            }
        }

        hit = Physics2D.Raycast(new Vector2(myPos.x, myPos.y - 0.05f), Vector2.zero, 0f, mask);
        if (hit.collider != null) {
            if (hit.collider.CompareTag("background") || hit.collider.CompareTag("cristal")) {

                if (hit.collider.CompareTag("cristal")) {
                    Destroy(hit.collider.gameObject);
                    GameCore.GetInstance().user_cristals++;
                    GUIManager.GetInstance().gui_playgame.gui_play_scistals.text = GameCore.GetInstance().user_cristals.ToString();
                    SoundController.GetInstance().PlaySingle(SoundController.SingleType.CRISTAL);
                    GeneratorLevel.GetInstance().GetUser().effect_expl_cristal.Play();
                } else {
                    GameOver();
                }
                return;
            }
        }

        hit = Physics2D.Raycast(new Vector2(myPos.x - 0.05f, myPos.y), Vector2.zero, 0f, mask);
        if (hit.collider != null) {
            if (hit.collider.CompareTag("background") || hit.collider.CompareTag("cristal")) {

                if (hit.collider.CompareTag("cristal")) {
                    Destroy(hit.collider.gameObject);
                    GameCore.GetInstance().user_cristals++;
                    GUIManager.GetInstance().gui_playgame.gui_play_scistals.text = GameCore.GetInstance().user_cristals.ToString();
                    SoundController.GetInstance().PlaySingle(SoundController.SingleType.CRISTAL);
                    GeneratorLevel.GetInstance().GetUser().effect_expl_cristal.Play();
                } else {
                    GameOver();
                }
                return;
            }
        }
    }

    


    /// <summary>
    /// A non-null transform grabs the player. The first grab of a run starts the camera, the
    /// background and the player's movement, and hides the panels. A null transform releases the
    /// player: the run pauses, the panels come back and the background stops. Calls are ignored
    /// while a GUI window is open.
    /// </summary>
    public void SetTouchUser( Transform _tr ) {
        if (GUIManager.GetInstance() != null && GUIManager.GetInstance().isGuiWindowOpen) {
            return;
        }

        if (_tr != null) {
            put_user = _tr;
        }

        


        
        isTake = true;
        if (isCameraMove == false) {
            isCameraMove = true;
            BackgroundEffect.GetInstance().ActiveMoveBg_Continue();
            GeneratorLevel.GetInstance().ResetTriggers();
            GUIManager.GetInstance().gui_playgame.left_panel_anim.SetTrigger("hide");
            GUIManager.GetInstance().gui_playgame.right_panel_anim.SetTrigger("hide");
            GeneratorLevel.GetInstance().GetUser().InitMove();
            GUIManager.GetInstance().gui_playgame.center_panel_anim.SetTrigger("hide");
        }

        

        if (_tr == null) {
            isTake = false;
            isCameraMove = false;
            BackgroundEffect.GetInstance().DeactiveMoveBg();
            GUIManager.GetInstance().gui_playgame.left_panel_anim.SetTrigger("show");
            GUIManager.GetInstance().gui_playgame.right_panel_anim.SetTrigger("show");
            GUIManager.GetInstance().gui_playgame.Change_ad_game();
            GeneratorLevel.GetInstance().GetUser().InitPause();
        }

        SoundController.GetInstance().PlaySingle(SoundController.SingleType.USER);
    }


    /// <summary>
    /// CalcRespawnPosition reads put_user.position, so it must run before the player is destroyed.
    /// A continue is offered only when the current block is not a start block and no continue was
    /// used in this run; otherwise the game-over fader is shown. Partial progress on the current
    /// piece is dropped. complexity_pice_open and the credit fields keep their values for
    /// GameOverGUI.
    /// </summary>
    public void GameOver() {
        GeneratorLevel.GetInstance().CalcRespawnPosition(put_user.position);
        
        if (!GeneratorLevel.GetInstance().IsCurrentLevelStart() && !GeneratorLevel.GetInstance().isContinueUse ) {
            GUIManager.GetInstance().ShowContinue();
        }
        else {
            GUIManager.GetInstance().ShowFaderToGameOver();
        }

        BackgroundEffect.GetInstance().DeactiveMoveBg();
        Destroy(put_user.gameObject);
        isTake = false;
        put_user = null;

        isCameraMove = false;
        isGameLoaded = false;
        progress_pice_level = 100 + complexity_pice_open;
        SoundController.GetInstance().PlaySingle(SoundController.SingleType.EXPLOSION);
    }

    /// <summary>
    /// X is forced to 0. A y of 0, which InitGame passes for a fresh run, also returns the
    /// background to its start.
    /// </summary>
    public void SetPosCamera(float _yPos) {
        cameraTransform.position = new Vector3(0f, _yPos, cameraTransform.position.z);

        if (_yPos == 0f) {
            BackgroundEffect.GetInstance().ToStartBg();
        }
    }

    public float GetPosCamera() {
        return (cameraTransform.position.y);
    }
}
