using UnityEngine;

public class PlayerInteractEffect : MonoBehaviour
{
    public void Init(string spine, string sprite, string debuff, string text, Color color) { }
}
