using UnityEngine;

/// <summary>
/// A skin of the player. The scene wires the selected one into GeneratorLevel.current_user_skin.
/// </summary>
public class ItemSkin : MonoBehaviour {

    public string id_skin = "default";
}
