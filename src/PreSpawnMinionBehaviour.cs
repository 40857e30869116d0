using UnityEngine;

/// <summary>
/// The ghost of the minion being charged on one side of the screen (MinionSpawner holds a left and
/// a right one). It carries one model per tier, made from the summoner's Minion.prespawnPrefab,
/// and its name label on the HUD follows it while it eases toward the finger.
/// </summary>
public class PreSpawnMinionBehaviour : MonoBehaviour
{
    [SerializeField]
    private RectTransform nameHolder;
    [SerializeField]
    private Vector2 canvasReferenceResolution = new Vector2(720f, 1280f);

    private Transform[] models;

    public void SetPosition(Vector3 _position)
    {
        transform.position = _position;
    }

    /// <summary>
    /// Shows the model of tier 0, 1 or 2 and hides the others. The spawner switches the model while
    /// the ghost is still inactive, so the models are made on the first switch rather than in
    /// Awake.
    /// </summary>
    public void SwitchModel(int _tier)
    {
        if (models == null)
        {
            CreateModels();
        }

        for (int i = 0; i < models.Length; i++)
        {
            models[i].gameObject.SetActive(i == _tier);
        }
    }

    /// <summary>
    /// Places the name label over a world point, in canvas units like the charge ring.
    /// </summary>
    public void SetNamePosition(Vector3 _worldPos)
    {
        nameHolder.anchoredPosition = UsefulFunction.WorldPosToCanvasPos(_worldPos, canvasReferenceResolution);
    }

    /// <summary>
    /// Moves a share of the remaining distance each frame (rate per second), so the ghost slows as
    /// it nears the target, and lands on it within snapDistance. The name label follows.
    /// </summary>
    public void LerpToTouchPoint(Vector3 _target, float _rate, float _snapDistance)
    {
        transform.position = Vector3.Lerp(transform.position, _target, _rate * Time.deltaTime);

        if (Vector3.Distance(transform.position, _target) <= _snapDistance)
        {
            transform.position = _target;
        }

        SetNamePosition(transform.position);
    }

    /// <summary>
    /// The tutorial charges summoner 0's minions, as the spawner does.
    /// </summary>
    void CreateModels()
    {
        Minion[] minionList = MinionSpawner.singleton.isTutorial
            ? SummonerManager.singleton.summonerList[0].minion
            : SummonerManager.singleton.selectedSummoner.minion;

        models = new Transform[minionList.Length];

        for (int i = 0; i < minionList.Length; i++)
        {
            models[i] = Instantiate(minionList[i].prespawnPrefab, transform.position, transform.rotation, transform);
        }
    }
}
