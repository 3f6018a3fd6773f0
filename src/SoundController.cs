using UnityEngine;

/// <summary>
/// Plays the game's one-shot sounds: one clip for each SingleType, in its order.
/// </summary>
public class SoundController : MonoBehaviour {

    public enum SingleType {
        CRISTAL,
        USER,
        EXPLOSION,
        MENU_SHOW,
        OPEN_BLOCK
    }

    public AudioSource source;
    public AudioClip[] clips;

    static SoundController instance;
    public static SoundController GetInstance() {
        return instance;
    }

    private void Awake() {
        instance = this;
    }

    public void PlaySingle(SingleType _type) {
        source.PlayOneShot(clips[(int)_type]);
    }
}
