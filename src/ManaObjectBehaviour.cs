/*
 * Moves a pooled UI mana icon toward mpBarPos once startMove is set, then restores restoreAmount
 * mana through PlayerStat and returns itself to the pool.
 */
using UnityEngine;

public class ManaObjectBehaviour : UIPoolObject
{
    [SerializeField]
    private float moveSpeed = 5f;

    public bool startMove { get; set; }
    public Vector2 mpBarPos { get; set; }
    public int restoreAmount { get; set; }

    void Update()
    {
        if (!startMove)
        {
            return;
        }
        // Steps moveSpeed units per frame, not scaled by frame time.
        rectTransform.anchoredPosition += (mpBarPos - rectTransform.anchoredPosition).normalized * moveSpeed;
        if (Vector2.Distance(rectTransform.anchoredPosition, mpBarPos) <= 5f)
        {
            PlayerStat.instance.StarRestoreMana(restoreAmount);
            Despawn();
        }
    }

    private void OnDisable()
    {
        startMove = false;
    }
}
