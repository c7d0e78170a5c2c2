/*
 * Pet actor that follows the player. Init copies stat bonuses and relic text from a PetInfo and
 * reskins the Spine skeleton with the pet image. Movement queues RoadNodes, and each PlayerMove
 * call takes one from the queue. Each step plays the walk clip at a raised time scale, then after
 * 0.1 s tweens toward the target tile, offset 0.5 units to the side chosen by the flip state.
 * SetPetFlip keeps that side in step and moves the pet beside the player whenever the flip
 * changes.
 */
using UnityEngine;
using Spine;
using Spine.Unity;
using System.Collections.Generic;

public class PetController : GameActor
{

    /// <summary>
    /// The animation picked here is played for every step, with looping off.
    /// </summary>
    [SpineAnimation]
    public string moveAnimationName;

    [HideInInspector]
    public string Relic;
    [HideInInspector]
    public string RelicIcon;

    [HideInInspector]
    public bool juseUseSkill;
    
    private PetInfo _curInfo;

    /// <summary>
    /// These bonuses are copied from PetInfo's show values in Init and stay unchanged, which is 0
    /// on a fresh controller, when Init gets a null info.
    /// </summary>
    private int _addMaxHp;
    [HideInInspector]
    public int AddMaxHp { get { return _addMaxHp; } }
    private int _addMaxEp;
    [HideInInspector]
    public int AddMaxEp { get { return _addMaxEp; } }
    private int _addAtk;
    [HideInInspector]
    public int AddAtk { get { return _addAtk; } }
    private int _addDef;
    [HideInInspector]
    public int AddDef { get { return _addDef; } }
    private int _addMagicDef;
    [HideInInspector]
    public int AddMagicDef { get { return _addMagicDef; } }

    //存储宠物的走的寻路
    List<RoadNode> curRn = new List<RoadNode>();

    void Start()
    {        
        // Forwards Spine animation events to HandleEvent.
        actorAnimation.state.Event += HandleEvent;
    }

    public void Init(PetInfo petInfo)
    {
        // base.Init runs even when petInfo is null, so the actor is reset but keeps its previous
        // bonuses and skin.
        base.Init();
        if (petInfo == null)
        {
            return;
        }
        _curInfo = petInfo;
        Relic = _curInfo.Relic;
        RelicIcon = _curInfo.PetImage;

        _addMaxHp = _curInfo.showHp;
        _addMaxEp = _curInfo.showEP;
        _addAtk = _curInfo.showAtk;
        _addDef = _curInfo.showDef;
        _addMagicDef = _curInfo.showMagicDef;

        // PetImage serves both as the relic icon text and as the asset name loaded from the
        // bundle.
        Texture2D img2d = GameManager.myLoadedAssetBundle.LoadAsset<Texture2D>(_curInfo.PetImage);
        GameManager.SpineController.SetSkeletonChange(actorAnimation, "pet", img2d, img2d);                     
    }

    public void MoveToNode(RoadNode node)
    {
        actorCell = node.RoadCell;
        // Unlike MoveToCell, no idle animation is queued here. The pet stays on the walk clip
        // until a later PlayerMove call finds the queue empty.
        SetTimeScale(1.5f);
        SetAnimation(moveAnimationName, false);
        SetOrder();
        // TweenMove runs 0.1 s later and sizes its tween from the current clip length.
        Invoke("TweenMove", 0.1f);        
    }



    public void MoveToCell(Cell c, bool unlockCell = true)
    {
        actorCell = c;
        SetTimeScale(1.2f);
        SetAnimation(moveAnimationName, false);
        // Idle starts after the walk clip length divided by 1.5, so a 0.9 s clip switches to idle
        // at 0.6 s.
        SetNextAnimation(idleAnimationName, true, GetCurrentAnimationLength()/1.5f);
        SetOrder();
        Invoke("TweenMove", 0.1f);
        if (unlockCell)
        {
            // The time scale is reset to 1 at 0.2 s before idle starts. With a 0.9 s clip that is
            // 0.6 - 0.2 = 0.4 s.
            Invoke("PlayerEnter", GetCurrentAnimationLength() / 1.5f -0.2f);
        }        
    }

    public void SetPetFlip(bool flipstate)
    {
        FlipActor(flipstate);
        MovePetOtherRide(flipstate);
    }

    bool _curFlip;
    void MovePetOtherRide(bool curFlip)
    {
        // The pet only moves when the flip actually changes, to 0.5 units right of the player when
        // flipped and 0.5 left otherwise.
        if (_curFlip != curFlip)
        {
            Vector3 playerPos = LevelManager.Instance.GetPlayer().transform.position;
            if (curFlip)
            {
                transform.position = new Vector3(playerPos.x + 0.5f, playerPos.y, playerPos.z);
            }
            else
            {
                transform.position = new Vector3(playerPos.x - 0.5f, playerPos.y, playerPos.z);
            }
        }        
        _curFlip = curFlip;
    }

    void TweenMove()
    {
        Vector3 toPos = actorCell.GetTile().transform.position;
        // This uses the same side rule as MovePetOtherRide, adding 0.5 to x when flipped and
        // subtracting 0.5 otherwise.
        float toX = _curFlip ? toPos.x + 0.5f : toPos.x - 0.5f;
        toPos = new Vector3(toX, toPos.y, toPos.z);
        
        // The tween lasts the clip length divided by 1.5 minus 0.2 s, so a 0.9 s clip gives 0.4 s.
        iTween.MoveTo(gameObject, toPos, GetCurrentAnimationLength()/1.5f - 0.2f);
    }

    public void PlayerMove(RoadNode rn)
    {

        if (rn != null)
        {
            // A null node adds nothing but still advances the queue by one step.
            curRn.Add(rn);
        }
        PlayerMoveSelf();
    }

    void PlayerMoveSelf()
    {
        // The time scale returns to 1 before a following MoveToNode raises it to 1.5 again.
        PlayerEnter();

        if (curRn != null && curRn.Count>0)
        {

            // Nodes are taken first in, first out, in the order PlayerMove added them, one per
            // call.
            RoadNode rn = curRn[0];
            curRn.RemoveAt(0);
            MoveToNode(rn);
        }
        else
        {
            SetAnimation(idleAnimationName, true);
        }
    }

    void PlayerEnter()
    {
        SetTimeScale(1.0f);       
    }

    public void MoveToCell(int x, int y)
    {
        // Unlike the Cell overload, this plays no animation and starts no tween, and only calls
        // SetCell.
        SetCell(x, y, false);
    }

    public void PlaySkillAnimation()
    {
        SetAnimation("attack", false);
        // Idle follows after the full attack clip length, not divided as it is for movement.
        SetNextAnimation(idleAnimationName, true, GetCurrentAnimationLength());
        juseUseSkill = false;
    }
}
