using UnityEngine;

public class LevelCameraManager : MonoBehaviour
{
    private static LevelCameraManager __inst;
    public bool CanDragCamera;
    public static LevelCameraManager Instance { get { return __inst; } }
    void Awake() { __inst = this; }
    public void UpdateCameraPos(int pos) { }
}
