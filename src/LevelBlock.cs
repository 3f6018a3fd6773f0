using UnityEngine;

/// <summary>
/// One level block of the pool, 10 units tall: its id, whether it is the start block, and the
/// height of its base.
/// </summary>
public class LevelBlock : MonoBehaviour {

    [HideInInspector]
    public int id_block = 0;
    public bool isStartBlock = false;

    public void SetPosBlock(float _yPos) {
        transform.position = new Vector3(transform.position.x, _yPos, transform.position.z);
    }

    public float GetPosBlock() {
        return transform.position.y;
    }
}
