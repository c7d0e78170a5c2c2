/*
 * A node for a shortest-step path search over cells. UpdateNode resets a node to 10000 steps if it
 * can be entered, or -1 if it cannot. SetStep lowers the count through a neighbouring node and
 * records it as the parent, so following ParentNode links gives the route back to the start.
 */
using UnityEngine;

public class RoadNode//为了决定人物走路的路线，存在了node里
{
    public RoadNode ParentNode; // use for setting path
    public Cell RoadCell;
    /// <summary>
    /// -1 marks a node that is blocked or not yet updated. 10000 marks one that can be entered but
    /// is not reached yet.
    /// </summary>
    public int NeedStep; 

    public RoadNode()
    {
        
    }

    public void Init(Cell cell)
    {
        RoadCell = cell;
        ParentNode = null;
        NeedStep = -1;
    }
    // 格子上没东西，不像怪物
    public void UpdateNode()//每次计算一个格子所需走过的格子数，一开始都是10000步
    {
        ParentNode = null;
        if (CanEnterNode()) //这个格子上没怪物，没方块
        {
            NeedStep = 10000;
        }
        else
        {
            NeedStep = -1;
        }
    }

    public bool CanEnterNode() //通过if来判断
    {
        // A cell can be entered only when its tile is not hidden and no actor stands on it.
        if (!RoadCell.GetTile().IsHide() && RoadCell.GetCellActor() == null) //判断格子是不是空的，不是空的就进入不了了
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Example: a neighbour at 3 steps offers 4. A node at 10000 takes 4 and that parent, and
    /// returns true. A node already at 4 or fewer refuses. A blocked node at -1 refuses every
    /// neighbour that has 0 or more steps.
    /// </summary>
    public bool SetStep(RoadNode node)
    {
        int step = node.NeedStep + 1;
        if (NeedStep <= step )
        {
            return false;
        }
        else
        {
            NeedStep = step;
            ParentNode = node;
            return true;
        }
    }
}
