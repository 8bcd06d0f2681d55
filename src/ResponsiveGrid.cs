using UnityEngine;

/// <summary>
/// Sets the grid to four columns once, when the object starts.
/// </summary>
public class ResponsiveGrid : MonoBehaviour
{
    public FlexibleGridLayout gridScript;
    // Start is called before the first frame update
    void Start()
    {
        gridScript = GetComponent<FlexibleGridLayout>();
        gridScript.columns = 4;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
