using UnityEngine;

/// <summary>
/// Puts the level camera over the map so every cell is on screen; while CanDragCamera is set a held touch drags
/// the view.
/// </summary>
public class LevelCameraManager : MonoBehaviour
{
    private static LevelCameraManager __inst;

    public bool CanDragCamera;

    private Vector3 _lastMouse;

    void Awake()
    {
        if (__inst != null)
        {
            Log.Error("Instance of {0} has already exists in scene.({1})", GetType().ToString(), __inst.gameObject.name);
            return;
        }
        __inst = this;
    }

    void OnDestroy()
    {
        if (__inst == this)
        {
            __inst = null;
        }
    }

    public static LevelCameraManager Instance
    {
        get { return __inst; }
    }

    /// <summary>
    /// Centres the camera on the map built by MapManager, then moves it down by pos rows, and sizes it to show all
    /// cells: cells are 1.43 apart across (odd rows half a cell to the left) and 0.97 apart down.
    /// </summary>
    public void UpdateCameraPos(int pos)
    {
        int rows = MapManager.Instance.GetMapRow();
        int cols = MapManager.Instance.GetMapCol();
        Camera cam = Camera.main;
        cam.transform.position = new Vector3(((cols - 1) * CONST.CELL_WIDTH - 0.715f) / 2f, -(rows - 1 + 2 * pos) * CONST.CELL_HEIGHT / 2f, cam.transform.position.z);
        float halfHeight = (rows + 1) * CONST.CELL_HEIGHT / 2f;
        float halfWidth = (cols + 1) * CONST.CELL_WIDTH / 2f;
        cam.orthographicSize = Mathf.Max(halfHeight, halfWidth * Screen.height / Screen.width);
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            _lastMouse = Input.mousePosition;
        }
        else if (CanDragCamera && Input.GetMouseButton(0))
        {
            Camera cam = Camera.main;
            cam.transform.position += cam.ScreenToWorldPoint(_lastMouse) - cam.ScreenToWorldPoint(Input.mousePosition);
            _lastMouse = Input.mousePosition;
        }
    }
}
