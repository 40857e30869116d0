using System.Collections;
using UnityEngine;

/// <summary>
/// The mana star an enemy drops where it dies. Each enemy owns one, made from
/// PlayerStat.manaStarPrefab and reused on every death. The star shows for a moment, then a mana
/// object from the "ManaObject" UI pool flies from there to the MP bar and restores manaDrop mana.
/// </summary>
public class ManaStarBehaviour : MonoBehaviour
{
    [SerializeField]
    private float showTime = 0.5f;
    [SerializeField]
    private Vector2 canvasReferenceResolution = new Vector2(720f, 1280f);

    public int manaDrop { get; set; }

    private UIPool manaObjectPool;

    void Awake()
    {
        manaObjectPool = UIPoolManager.singleton.GetPool("ManaObject");
    }

    public void Activate(Vector3 _worldPos)
    {
        transform.position = _worldPos;
        gameObject.SetActive(true);

        StartCoroutine(IEnDropMana());
    }

    /// <summary>
    /// The mana object starts at the star's place on the canvas, with the pool's y offset as
    /// floating text uses it.
    /// </summary>
    IEnumerator IEnDropMana()
    {
        yield return new WaitForSeconds(showTime);

        Vector2 canvasPos = UsefulFunction.WorldPosToCanvasPos(transform.position, canvasReferenceResolution);
        canvasPos.y += manaObjectPool.yPosOffset;

        ManaObjectBehaviour manaObject = manaObjectPool.SpawnUIObjectAndReturn(canvasPos) as ManaObjectBehaviour;
        manaObject.mpBarPos = PlayerStat.instance.mpBar.anchoredPosition;
        manaObject.restoreAmount = manaDrop;
        manaObject.startMove = true;

        gameObject.SetActive(false);
    }
}
