using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the two sub card buttons; the lifecycle methods are empty, so this component does nothing
/// at runtime.
/// </summary>
public class SubCardSkillManager : MonoBehaviour
{
    public Button[] SubCard = new Button[2];

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    private void Initialize()
    {
        
    }
}
