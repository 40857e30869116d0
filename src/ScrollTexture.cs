/*
 * Scrolls the main texture of this object's renderer vertically by scrollSpeed UV units per
 * second.
 */
using UnityEngine;

public class ScrollTexture : MonoBehaviour {

    public Renderer rend;
    public float scrollSpeed = 0.5f;

    void Start() {
        rend = GetComponent<Renderer>();
    }

    void Update() {
        float offset = Time.time * scrollSpeed;
        // Reading material creates an instance for this renderer, so other objects that share the
        // material do not scroll.
        rend.material.SetTextureOffset("_MainTex", new Vector2(0, offset));
    }
}
