/*
 * Spawns pooled floating text on the UI. Start fetches the pool by name from UIPoolManager, so any
 * SpawnText call made before Start has no pool to use. Overloads taking a world position map it
 * through Camera.main's viewport into coordinates centred on referenceResolution, then add the
 * pool's yPosOffset. The Vector2 overload uses its position as given. The sound variants spawn
 * through SpawnUIObjectWithSoundAndReturn instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIElementSpawner : MonoBehaviour {
	[SerializeField]
	private Vector2 referenceResolution;

	public static UIElementSpawner singleton;

	[SerializeField]
	string txtPoolName;
	UIPool txtPool;

	void Awake()
	{
		singleton = this;
	}

	void Start () {
		txtPool = UIPoolManager.singleton.GetPool(txtPoolName);
	}

	public void SpawnText(Vector3 _position, string _value, Color _color)
	{
		Vector2 viewportPos = Camera.main.WorldToViewportPoint(_position);
		// Example with a reference of 1920x1080: viewport (0.5, 0.75) gives x = 960 - 960 = 0 and
		// y = 810 - 540 = 270, plus yPosOffset. Viewport (0, 0) gives (-960, -540), so the origin
		// is the screen centre.
		Vector2 pos = new Vector2(viewportPos.x * referenceResolution.x - referenceResolution.x * 0.5f, viewportPos.y * referenceResolution.y - referenceResolution.y * 0.5f + txtPool.yPosOffset);
		// The as cast yields null if the spawned object is not a TextPoolObject, and SetValue
		// would then throw.
		TextPoolObject txt = txtPool.SpawnUIObjectAndReturn(pos) as TextPoolObject;
		txt.SetValue(_value, _color);
	}

	/// <summary>
	/// The position must already be in centred canvas units, and yPosOffset is not added here.
	/// </summary>
	public void SpawnText(Vector2 _position, string _value, Color _color){
		TextPoolObject txt = txtPool.SpawnUIObjectAndReturn(_position) as TextPoolObject;
		txt.SetValue(_value, _color);
	}

	public void SpawnTextWithSound(Vector3 _position, string _value, Color _color, AudioClip _sound)
	{
		Vector2 viewportPos = Camera.main.WorldToViewportPoint(_position);
		Vector2 pos = new Vector2(viewportPos.x * referenceResolution.x - referenceResolution.x * 0.5f, viewportPos.y * referenceResolution.y - referenceResolution.y * 0.5f + txtPool.yPosOffset);
		TextPoolObject txt = txtPool.SpawnUIObjectWithSoundAndReturn(pos, _sound) as TextPoolObject;
		txt.SetValue(_value, _color);
	}

	//override position
	public void SpawnText(Vector3 _position, float yOffset, string _value, Color _color)
	{
		Vector2 viewportPos = Camera.main.WorldToViewportPoint(_position);
		Vector2 pos = new Vector2(viewportPos.x * referenceResolution.x - referenceResolution.x * 0.5f, viewportPos.y * referenceResolution.y - referenceResolution.y * 0.5f + txtPool.yPosOffset);
		// The caller's yOffset stacks on top of the pool's yPosOffset, in the same canvas units.
		pos.y += yOffset;
		TextPoolObject txt = txtPool.SpawnUIObjectAndReturn(pos) as TextPoolObject;
		txt.SetValue(_value, _color);
	}

	public void SpawnTextWithSound(Vector3 _position, float yOffset, string _value, Color _color, AudioClip _sound)
	{
		Vector2 viewportPos = Camera.main.WorldToViewportPoint(_position);
		Vector2 pos = new Vector2(viewportPos.x * referenceResolution.x - referenceResolution.x * 0.5f, viewportPos.y * referenceResolution.y - referenceResolution.y * 0.5f + txtPool.yPosOffset);
		pos.y += yOffset;
		TextPoolObject txt = txtPool.SpawnUIObjectWithSoundAndReturn(pos, _sound) as TextPoolObject;
		txt.SetValue(_value, _color);
	}
}
