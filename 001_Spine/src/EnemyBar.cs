using UnityEngine;

public class EnemyBar : MonoBehaviour
{
    public void SetHpText(int hp) { }
    public void SetAtkText(int atk) { }
}
