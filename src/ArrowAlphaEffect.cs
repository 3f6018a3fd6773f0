using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pulses the alpha of its Image. timeAtCurve is the time along the pulse; 0 starts it again.
/// </summary>
public class ArrowAlphaEffect : MonoBehaviour {

    public float timeAtCurve = 0f;

    void Update() {
        timeAtCurve += Time.deltaTime;
        GetComponent<Image>().color = new Color(1f, 1f, 1f, Mathf.PingPong(timeAtCurve, 1f));
    }
}
