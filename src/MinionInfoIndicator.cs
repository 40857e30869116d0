/*
 * Positions a UI indicator above a world point on a canvas and shows an HP fill and a two-digit
 * lifetime. SetCanvasInfo must run before SetPosition so the resolution and offset are set. The
 * indicator hides itself once the game ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class MinionInfoIndicator : MonoBehaviour {

    [SerializeField] private RectTransform rectTransform;
    [SerializeField] private Image hpBar;
    [SerializeField] private Text lifetimeText;

    private float yOffset;
    private Vector2 refResolution;

    // Update is called once per frame
    void Update() {
        if(PlayerStat.instance.gameEnded && gameObject.activeInHierarchy)
        {
            gameObject.SetActive(false);
        }
    }

    public void SetCanvasInfo(RectTransform canvas, Vector2 _refResolution, float _yOffset)
    {
        refResolution = _refResolution;
        yOffset = _yOffset;
        rectTransform.SetParent(canvas);
        // SetParent keeps the world scale by default, which can leave a non-unit local scale, so
        // it is reset here.
        rectTransform.localScale = Vector3.one;
    }

    public void SetPosition(Vector3 _position)
    {
        Vector2 canvasPos = UsefulFunction.WorldPosToCanvasPos(_position, refResolution);
        // The offset is added in canvas units after conversion: a canvas y of 300 with an offset
        // of 10 gives 310.
        canvasPos.y += yOffset;
        rectTransform.anchoredPosition = canvasPos;
    }

    public void SetHpBarFill(float _fill)
    {
        hpBar.fillAmount = _fill;
    }

    public void SetLifeTime(int _lifeTime)
    {
        // The "00" format pads to two digits: 7 shows as "07", while 123 stays "123".
        lifetimeText.text = _lifeTime.ToString("00");
    }
}
