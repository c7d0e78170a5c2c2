using System.Collections;
using UnityEngine;

public class Player : GameActor
{
    public int ActorEP;
    public int ActorMaxEp;
    public int ActorMagicDefense;
    public bool CanTouch;
    public string Relic = string.Empty;
    public void Init(CharacterInfo info) { }
    public void MoveToCell(int row, int col) { }
    public void ChangeEP(int num) { }
    public IEnumerator EnemyBeHitPlayer(int atk) { yield break; }
    public int GetPlayerAttack() { return 0; }
    public int GetPlayerDefine() { return 0; }
    public int GetPlayerElementDefine(GameActor.ElementType type) { return 0; }
    public void PlayerBeEnemy2Hit(int atk, GameActor.ElementType elementType) { }
    public void PlayerBeHit(int atk, GameActor.ElementType elementType) { }
    public void PlayerDead() { }
    public void PlayerEpChgBuff(int ep) { }
    public void PlayerHpChgBuff(int hp) { }
    public IEnumerator PlayerPlayHitAnimation(float delay, int atk, GameActor.ElementType elementType, Enemy enemy) { yield break; }
    public void PlayerPoision(int dmg) { }
    public void PlayerRevive(bool flag) { }
}
