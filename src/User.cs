using UnityEngine;

/// <summary>
/// The player: placed at the start or respawn point, wearing the chosen skin, taken and released
/// by touch. Its collider is on layer 8, which GameCore's probes skip.
/// </summary>
public class User : MonoBehaviour {

    public ParticleSystem effect_expl_cristal;
    public Animator anim;

    [HideInInspector]
    public string id_skin = string.Empty;

    /// <summary>
    /// CENTER is the start point; BOTTOM and TOP are low and high in the block placed at 0.
    /// </summary>
    public void InitUser(string _id_skin, GeneratorLevel.RespawnPosition _resp) {
        id_skin = _id_skin;

        float posY = 0f;
        if (_resp == GeneratorLevel.RespawnPosition.BOTTOM) {
            posY = 1f;
        } else if (_resp == GeneratorLevel.RespawnPosition.TOP) {
            posY = 8f;
        }

        transform.position = new Vector3(0f, posY, transform.position.z);
    }

    public Vector3 GetPosUser() {
        return transform.position;
    }

    public void InitMove() {
        anim.SetTrigger("move");
    }

    public void InitPause() {
        anim.SetTrigger("pause");
    }

    void OnMouseDown() {
        GameCore.GetInstance().SetTouchUser(transform);
    }

    void OnMouseUp() {
        GameCore.GetInstance().SetTouchUser(null);
    }
}
