using UnityEngine;

/// <summary>
/// The live enhancements, one per saveData.enhancementData entry at the same index. It lives on the
/// persistent root, since the win scene adds pieces to them.
/// </summary>
public class EquippedEnhancementHolder : MonoBehaviour
{
    public static EquippedEnhancementHolder instance { get; private set; }

    public Enhancement[] enhancements = new Enhancement[5];

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }
}
