using UnityEngine;

/// <summary>
/// Scrolls the map's content up and down with the mouse. IsDragging is set once the mouse has
/// moved past a small threshold while held, and cleared on the frame after release.
/// </summary>
public class MapDrag : MonoBehaviour
{
    public static MapDrag instance;
    public bool IsDragging;
    public Transform Content;
    public float MinY;
    public float MaxY;
    public float Threshold = 0.2f;

    Vector3 startMouse;
    float startY;
    bool held;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        if (!Input.GetMouseButton(0) && !Input.GetMouseButtonUp(0))
        {
            IsDragging = false;
        }
        var mouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        if (Input.GetMouseButtonDown(0) && PanelController.instance.CurrentlyIn == null)
        {
            held = true;
            startMouse = mouse;
            startY = Content.localPosition.y;
        }
        if (held && Input.GetMouseButton(0))
        {
            float dy = mouse.y - startMouse.y;
            if (Mathf.Abs(dy) > Threshold)
                IsDragging = true;
            if (IsDragging)
            {
                var pos = Content.localPosition;
                pos.y = Mathf.Clamp(startY + dy, MinY, MaxY);
                Content.localPosition = pos;
            }
        }
        if (Input.GetMouseButtonUp(0))
            held = false;
    }
}
