/*
 * A pooled UI reward icon: Activate takes a target anchored position from RewardManager according
 * to the serialized reward kind, and Update then moves the icon toward it at a fixed speed. Within
 * 5 units it asks RewardManager to show the amount text and play a sound, then despawns.
 */
using UnityEngine;

public class RewardObject : UIPoolObject
{
    enum RewardType
    {
        Gold,
        Soul,
        Diamond
    }

    [SerializeField] private RewardType type;
    [SerializeField] private float speed = 10f;

    private int amount;
    private Vector2 target;

    private bool startMove;
    private bool isPurchase;

    private void Update()
    {
        if (!startMove) return;

        // The step follows the normalized direction, so speed is in anchored units per second:
        // speed 10 at 0.02 seconds per frame moves 0.2 units.
        rectTransform.anchoredPosition += (target - rectTransform.anchoredPosition).normalized * speed * Time.deltaTime;

        if (Vector2.Distance(rectTransform.anchoredPosition, target) <= 5f)
        {
            switch (type)
            {
                case RewardType.Gold:
                    RewardManager.singleton.SpawnRewardGoldText(amount, isPurchase);
                    RewardManager.singleton.PlayResourceGetSound(0);
                    break;
                case RewardType.Soul:
                    RewardManager.singleton.SpawnRewardSoulText(amount, isPurchase);
                    RewardManager.singleton.PlayResourceGetSound(1);
                    break;
                case RewardType.Diamond:
                    RewardManager.singleton.SpawnRewardDiamondText(amount, isPurchase);
                    RewardManager.singleton.PlayResourceGetSound(1);
                    break;
            }

            Despawn();
        }
    }

    /// <summary>
    /// The target is read only here, so Update keeps heading for this position even if the counter
    /// moves later.
    /// </summary>
    public void Activate(int _amount, bool _isPurchase = false)
    {
        amount = _amount;
        isPurchase = _isPurchase;

        switch (type)
        {
            case RewardType.Gold:
                target = RewardManager.singleton.GetGoldPos();
                break;
            case RewardType.Soul:
                target = RewardManager.singleton.GetSoulPos();
                break;
            case RewardType.Diamond:
                target = RewardManager.singleton.GetDiamondPos();
                break;
        }

        startMove = true;
    }
}
