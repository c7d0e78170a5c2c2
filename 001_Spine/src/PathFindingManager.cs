/*
 * Plans the player's route on an offset-row hexagonal grid of RoadNodes that Init builds from the
 * map's cells. FindPath resets every node with UpdateNode, seeds the target with NeedStep 0 and
 * floods outward through SetNeighbor, recursing into each neighbor whose NeedStep is positive and
 * whose SetStep accepts the current node. When the flood reaches the player's cell, that node is
 * kept in _nextMoveNode, and GetNextNode then walks its ParentNode links one step per call.
 * FindNeighborPath handles targets that cannot be entered by trying each enterable neighbor of the
 * target instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class PathFindingManager : MonoBehaviour {
  private static PathFindingManager __inst;

  private RoadNode[,]    _roadNode;
  private RoadNode       _targetNode;

  /// <summary>
  /// Null until a flood reaches the player's cell.
  /// </summary>
  private RoadNode       _nextMoveNode;

  void Awake() {
    // A second instance only logs and stays unregistered.
    if (__inst != null) {
      Log.Error("Instance of {0} has already exists in scene.({1})", GetType(), __inst.gameObject.name);
      return;
    }
    __inst = this;
  }

  void OnDestroy() {
    if (__inst == this) {
      __inst = null;
    }
  }

  public static PathFindingManager Instance {
    get {
      return __inst;
    }
  }

  /// <summary>
  /// Needs the map loaded, and must run before any search, since every lookup indexes this array
  /// with the map's row and column counts.
  /// </summary>
  public void Init() {
    _roadNode = new RoadNode[MapManager.Instance.GetMapRow(), MapManager.Instance.GetMapCol()];
    for (int i = 0; i < MapManager.Instance.GetMapRow(); i++) {
      for (int j = 0; j < MapManager.Instance.GetMapCol(); j++) {
        _roadNode [i, j] = new RoadNode ();
        _roadNode [i, j].Init (MapManager.Instance.GetCell (i, j));
      }
    }
  }

  /// <summary>
  /// Requires a prior successful search; otherwise _nextMoveNode is null.
  /// </summary>
  public RoadNode GetNextNode() {
    RoadNode toReturn = _nextMoveNode.ParentNode;
    _nextMoveNode = toReturn;
    return toReturn;
  }

  public RoadNode GetTargetNode() {
    return _targetNode;
  }

  /// <summary>
  /// Returns false for enterable targets or the player's own cell; otherwise it routes to the
  /// enterable neighbor that leaves the lowest NeedStep at the player's cell.
  /// </summary>
  public bool FindNeighborPath(Cell cell) {
    _targetNode = _roadNode [cell.GetTile ().PosRow, cell.GetTile ().PosCol];
    _nextMoveNode = null;
    if (_targetNode.CanEnterNode ()) {
      return false;
    }
    if (LevelManager.Instance.GetPlayer().GetActorCell() == cell) {
      return false;
    }
    int row = _targetNode.RoadCell.GetTile ().PosRow;
    int col = _targetNode.RoadCell.GetTile ().PosCol;

    RoadNode[] neighbor = new RoadNode[6];
    neighbor [0] = GetNeighbor1 (row, col);
    neighbor [1] = GetNeighbor2 (row, col);
    neighbor [2] = GetNeighbor3 (row, col);
    neighbor [3] = GetNeighbor4 (row, col);
    neighbor [4] = GetNeighbor5 (row, col);
    neighbor [5] = GetNeighbor6 (row, col);

    int neiborIndex = -1;
    int steps = 10000;

    // Each trial floods the whole grid from one neighbor. The strict < keeps the lower index on
    // ties, so if neighbors 0 and 3 both leave NeedStep 4 at the player's cell, 0 wins. A NeedStep
    // of 10000 or more is never chosen.
    for (int i = 0; i < 6; i++) {
      if (neighbor [i] != null) {
        if (neighbor [i].CanEnterNode ()) {
          for (int p = 0; p < MapManager.Instance.GetMapRow (); p++) {
            for (int q = 0; q < MapManager.Instance.GetMapCol (); q++) {
              _roadNode [p, q].UpdateNode ();
            }
          }
          neighbor [i].NeedStep = 0;
          SetNeighbor (neighbor [i]);
          if (_nextMoveNode != null) {
            if (_nextMoveNode.NeedStep < steps) {
              neiborIndex = i;
              steps = _nextMoveNode.NeedStep;
            }
          }
        }
      }
    }
    // The trials overwrite each other's node state, so the winner's flood runs again to leave its
    // route for GetNextNode.
    if (neiborIndex >= 0) {
      for (int p = 0; p < MapManager.Instance.GetMapRow (); p++) {
        for (int q = 0; q < MapManager.Instance.GetMapCol (); q++) {
          _roadNode [p, q].UpdateNode ();
        }
      }
      neighbor [neiborIndex].NeedStep = 0;
      SetNeighbor (neighbor [neiborIndex]);
      return true;
    }
    return false;
  }

  /// <summary>
  /// True only if the flood from the target reached the player's cell.
  /// </summary>
  public bool FindPath(Cell cell) {
    _targetNode = _roadNode [cell.GetTile ().PosRow, cell.GetTile ().PosCol];
    _nextMoveNode = null;
    if (!_targetNode.CanEnterNode ()) {
      return false;
    }
    if (LevelManager.Instance.GetPlayer().GetActorCell() == cell) {
      return false;
    }
    for (int i = 0; i < MapManager.Instance.GetMapRow(); i++) {
      for (int j = 0; j < MapManager.Instance.GetMapCol(); j++) {
        _roadNode [i, j].UpdateNode ();
      }
    }
    _targetNode.NeedStep = 0;
    SetNeighbor (_targetNode);
    return (_nextMoveNode != null);
  }

  /// <summary>
  /// Depth-first: this node is checked against the player's cell, then its accepted neighbors are
  /// collected and expanded in turn. The NeedStep &gt; 0 test keeps the seed and other zero-step
  /// nodes from being re-entered.
  /// </summary>
  public void SetNeighbor(RoadNode node) {
    int row = node.RoadCell.GetTile ().PosRow;
    int col = node.RoadCell.GetTile ().PosCol;
    if (LevelManager.Instance.GetPlayer ().GetActorCell () == node.RoadCell) {
      if (_nextMoveNode == null || _nextMoveNode.NeedStep > node.NeedStep) {
        _nextMoveNode = node;
        Log.Debug ("Find path!  Next node: " + row + " " + col);
      }
    }

    List<RoadNode> nodeToGo = new List<RoadNode> ();
    RoadNode neiborNode1 = GetNeighbor1 (row, col);
    RoadNode neiborNode2 = GetNeighbor2 (row, col);
    RoadNode neiborNode3 = GetNeighbor3 (row, col);
    RoadNode neiborNode4 = GetNeighbor4 (row, col);
    RoadNode neiborNode5 = GetNeighbor5 (row, col);
    RoadNode neiborNode6 = GetNeighbor6 (row, col);

    if (neiborNode1 != null) {
      if (neiborNode1.NeedStep > 0) {
        if (neiborNode1.SetStep (node)) {
          nodeToGo.Add (neiborNode1);
        }
      }
    }
    if (neiborNode2 != null) {
      if (neiborNode2.NeedStep > 0) {
        if (neiborNode2.SetStep (node)) {
          nodeToGo.Add (neiborNode2);
        }
      }
    }
    if (neiborNode3 != null) {
      if (neiborNode3.NeedStep > 0) {
        if (neiborNode3.SetStep (node)) {
          nodeToGo.Add (neiborNode3);
        }
      }
    }
    if (neiborNode4 != null) {
      if (neiborNode4.NeedStep > 0) {
        if (neiborNode4.SetStep (node)) {
          nodeToGo.Add (neiborNode4);
        }
      }
    }
    if (neiborNode5 != null) {
      if (neiborNode5.NeedStep > 0) {
        if (neiborNode5.SetStep (node)) {
          nodeToGo.Add (neiborNode5);
        }
      }
    }
    if (neiborNode6 != null) {
      if (neiborNode6.NeedStep > 0) {
        if (neiborNode6.SetStep (node)) {
          nodeToGo.Add (neiborNode6);
        }
      }
    }
    for (int i = 0; i < nodeToGo.Count; i++) {
      SetNeighbor (nodeToGo [i]);
    }
  }

  /// <summary>
  /// Even rows sit half a cell right of odd rows, so the row above (2,3) touches (1,3) and (1,4),
  /// while (1,3) touches (0,2) and (0,3). This returns the upper-left one; it returns null on the
  /// top row or at column 0 of an odd row.
  /// </summary>
  public RoadNode GetNeighbor1(int row, int col) {
    if (row <= 0) {
      return null;
    }
    if (row % 2 == 0) {
      return _roadNode [row - 1, col];
    } else if (col > 0) {
      return _roadNode [row - 1, col - 1];
    }
    return null;
  }

  /// <summary>
  /// Upper-right: (2,3) gives (1,4) and (1,3) gives (0,3); null on the top row or at the last
  /// column of an even row.
  /// </summary>
  public RoadNode GetNeighbor2(int row, int col) {
    if (row <= 0) {
      return null;
    }
    if (row % 2 == 0) {
      if (col < MapManager.Instance.GetMapCol () - 1) {
        return _roadNode [row - 1, col + 1];
      }
    } else {
      return _roadNode [row - 1, col];
    }
    return null;
  }

  public RoadNode GetNeighbor3(int row, int col) {
    if (col <= 0) {
      return null;
    }
    return _roadNode [row, col - 1];
  }

  public RoadNode GetNeighbor4(int row, int col) {
    if (col >= MapManager.Instance.GetMapCol () - 1) {
      return null;
    }
    return _roadNode [row, col + 1];
  }

  /// <summary>
  /// Lower-left, mirroring GetNeighbor1: (2,3) gives (3,3) and (1,3) gives (2,2).
  /// </summary>
  public RoadNode GetNeighbor5(int row, int col) {
    if (row >= MapManager.Instance.GetMapRow () - 1) {
      return null;
    }
    if (row % 2 == 0) {
      return _roadNode [row + 1, col];
    } else if (col > 0) {
      return _roadNode [row + 1, col - 1];
    }
    return null;
  }

  /// <summary>
  /// Lower-right: (2,3) gives (3,4) and (1,3) gives (2,3).
  /// </summary>
  public RoadNode GetNeighbor6(int row, int col) {
    if (row >= MapManager.Instance.GetMapRow () - 1) {
      return null;
    }
    if (row % 2 == 0) {
      if (col < MapManager.Instance.GetMapCol () - 1) {
        return _roadNode [row + 1, col + 1];
      }
    } else {
      return _roadNode [row + 1, col];
    }
    return null;
  }

}
