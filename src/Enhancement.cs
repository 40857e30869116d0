using UnityEngine;

/// <summary>
/// Live state of one enhancement, the twin of EnhancementData in the save. Inspector fields hold
/// its name and icon.
/// </summary>
[System.Serializable]
public class Enhancement
{
    public string name;
    public Sprite icon;
    public bool isUnlocked;
    public int currentPieces;
    public int level;

    /// <summary>
    /// A locked enhancement unlocks at level 1; an unlocked one gains a level. No pieces are spent.
    /// </summary>
    public void LevelUp()
    {
        if (!isUnlocked)
        {
            isUnlocked = true;
            level = 1;
        }
        else
        {
            level++;
        }
    }

    /// <summary>
    /// Does nothing if the enhancement is already at or above _level.
    /// </summary>
    public void SetLevel(int _level)
    {
        while (level < _level)
        {
            LevelUp();
        }
    }
}
