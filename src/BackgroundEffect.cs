/*
 * Moves its own object down at speed units per second in each Update while a flag is set.
 * ActiveMoveBg_Continue and DeactiveMoveBg turn the flag on and off, and ToStartBg puts the object
 * back at the local position recorded in Awake.
 */
using UnityEngine;

/// <summary>
/// Scrolls the background down while the run moves.
/// </summary>
public class BackgroundEffect : MonoBehaviour {

    public float speed = 0.5f;
    bool isMoveBg = false;
    Vector3 start_pos;

    static BackgroundEffect instance;
    public static BackgroundEffect GetInstance() {
        return instance;
    }

    private void Awake() {
        instance = this;
        start_pos = transform.localPosition;
    }

    void Update() {
        if (isMoveBg) {
            transform.localPosition += Vector3.up * (-speed * Time.deltaTime);
        }
    }

    public void ActiveMoveBg_Continue() {
        isMoveBg = true;
    }

    public void DeactiveMoveBg() {
        isMoveBg = false;
    }

    public void ToStartBg() {
        transform.localPosition = start_pos;
    }
}
