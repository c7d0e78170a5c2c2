using UnityEngine;

/// <summary>
/// The HP and attack numbers shown over an enemy.
/// </summary>
public class EnemyBar : MonoBehaviour
{
    public TextMesh HpText;
    public TextMesh AtkText;

    public void SetHpText(int hp)
    {
        HpText.text = string.Empty + hp;
    }

    public void SetAtkText(int atk)
    {
        AtkText.text = string.Empty + atk;
    }
}
