using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pooled floating text (damage, "Block", "+mana", rewards) that despawns itself lifeTime seconds
/// after it is spawned.
/// </summary>
public class TextPoolObject : UIPoolObject
{
    [SerializeField]
    private Text valueText;

    [SerializeField]
    private float lifeTime = 1f;

    /// <summary>
    /// The timer stops with the object, so an early despawn leaves no timer for the next use.
    /// </summary>
    private void OnEnable()
    {
        StartCoroutine(IEnWaitAndDespawn());
    }

    public void SetValue(string _value, Color _color)
    {
        valueText.text = _value;
        valueText.color = _color;
    }

    IEnumerator IEnWaitAndDespawn()
    {
        yield return new WaitForSeconds(lifeTime);
        Despawn();
    }
}
