using UnityEngine;

/// <summary>
/// A poolable interface object. It is placed by anchoredPosition under the canvas its UIPool
/// parents it to, and is free for reuse while inactive.
/// </summary>
public class UIPoolObject : MonoBehaviour
{
    public RectTransform rectTransform
    {
        get { return transform as RectTransform; }
    }

    public void Spawn(Vector2 _anchoredPos)
    {
        rectTransform.anchoredPosition = _anchoredPos;
        gameObject.SetActive(true);
    }

    public void Despawn()
    {
        gameObject.SetActive(false);
    }
}
