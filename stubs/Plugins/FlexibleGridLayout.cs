// Stand-in for the FlexibleGridLayout UI script: each frame it places its children in that many
// columns of square cells across its own rect, from the top left.
using UnityEngine;

public class FlexibleGridLayout : MonoBehaviour
{
    public int columns = 1;

    void Update()
    {
        RectTransform rect = transform as RectTransform;
        float cell = rect.sizeDelta.x / columns;
        for (int i = 0; i < transform.childCount; i++)
        {
            RectTransform child = transform.GetChild(i) as RectTransform;
            child.sizeDelta = new Vector2(cell, cell);
            child.position = rect.position + new Vector3((i % columns + 0.5f) * cell - rect.sizeDelta.x / 2, rect.sizeDelta.y / 2 - (i / columns + 0.5f) * cell, 0);
        }
    }
}
