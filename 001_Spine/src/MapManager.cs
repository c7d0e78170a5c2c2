/*
 * Builds and owns the battle grid: a vSize by hSize array of Cell objects in offset rows, framed
 * by decorative block sprites, plus the neighbour logic for fog reveal and enemy locks. CreateMap
 * reads the current LevelInfo and must run before any lookup, since the other methods index
 * _cellObj, and ClearMap tears the same objects down. Neighbours follow row parity: above and
 * below an even row they sit at col and col+1, around an odd row at col-1 and col. PlayerEnterCell
 * and the three lock methods all walk that neighbour set.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapManager : MonoBehaviour {
    
    public GameObject CellPrefab;
    public GameObject BlockPrefab;

    /// <summary>
    /// Indexed [row, col]; null before CreateMap and after ClearMap.
    /// </summary>
    private Cell[,] _cellObj;
    /// <summary>
    /// Every border block instantiated by CreateMap, kept so ClearMap can destroy them.
    /// </summary>
    private List<GameObject> _blockObjList = new List<GameObject>();

    /// <summary>
    /// Copied from LevelInfo in CreateMap and used as bounds by the neighbour and lookup methods.
    /// </summary>
    private int _mapRowNum;
    private int _mapColNum;
    
    // singleton
    private static MapManager __inst;

    void Awake()
    {
        // A second MapManager only logs an error, and Instance keeps pointing at the first one.
        if (__inst != null)
        {
            Log.Error("Instance of {0} has already exists in scene.({1})",this.GetType().ToString(), __inst.gameObject.name);
            return;
        }
        __inst = this;
    }

    void OnDestroy()
	{
	    // Clears the singleton only if it is this object, so destroying a rejected duplicate
	    // leaves the live instance in place.
	    if (__inst == this)
	    {
            __inst = null;
	    }
	}

    public static MapManager Instance
    {
        get
        {
            return __inst;
        }
    }

	// Use this for initialization
	void Start () {

	}


    public void CreateMap()
    {
        LevelInfo level = LevelManager.Instance.GetLevelInfo();
        _mapRowNum = level.vSize;
        _mapColNum = level.hSize;
        _cellObj = new Cell[level.vSize, level.hSize];
        // Sprites are loaded from Resources by the level's tileSet name; each block picks block1
        // or block2 with even odds, and every background uses tile3.
        Sprite blockSprite = Resources.Load<Sprite>("Battle/Block/"+LevelManager.Instance.GetLevelInfo().tileSet+"_block1");
        Sprite block2Sprite = Resources.Load<Sprite>("Battle/Block/"+LevelManager.Instance.GetLevelInfo().tileSet + "_block2");
        Sprite sprite = Resources.Load<Sprite>("Battle/Tiles/"+LevelManager.Instance.GetLevelInfo().tileSet+"_tile3");
        for (int i = 0; i < level.vSize; i++)
        {
            for (int j = 0; j < level.hSize; j++)
            {
                // Cells are created row by row, and SetPos receives row i and column j.
                _cellObj[i, j] = Instantiate(CellPrefab).GetComponent<Cell>();
                _cellObj[i, j].SetPos(i, j);
                _cellObj[i, j].gameObject.transform.SetParent(this.transform);

                // Border blocks are added only beside the first and last column of each row; a
                // single-column map takes only the left branch because of the else-if.
                if (j == 0)
                {
                    GameObject block = Instantiate(BlockPrefab);
                    // Odd rows shift their blocks left by 0.715, and the top and bottom frame rows
                    // follow the same parity rule.
                    float shortEdgeValue = (i % 2 == 0) ? (0f) : (-0.715f);
                    // The position is set while the block has no parent, and SetParent keeps world
                    // position by default, so these are world coordinates whatever this object's
                    // transform is.
                    block.transform.localPosition = new Vector3(-CONST.CELL_WIDTH + shortEdgeValue, -i * CONST.CELL_HEIGHT);
                    block.gameObject.transform.SetParent(this.transform);
                    block.transform.Find("Sprite").gameObject.GetComponent<SpriteRenderer>().sprite =  (Random.Range(0, 100) < 50 ? blockSprite : block2Sprite);
                    // Sorting order is 10 * row - 500, so lower rows draw over higher ones; row 3
                    // gives -470 and row 0 gives -500.
                    block.transform.Find("Sprite").gameObject.GetComponent<SpriteRenderer>().sortingOrder = 10 * i - 500;
                    block.transform.Find("SpriteBg").gameObject.GetComponent<SpriteRenderer>().sprite = sprite;
                    _blockObjList.Add(block);
                    // Even rows get a second left block two widths out, without the odd-row shift.
                    if (i%2 == 0)
                    {
                        GameObject block2 = Instantiate(BlockPrefab);
                        block2.transform.localPosition = new Vector3(-CONST.CELL_WIDTH * 2f ,  -i * CONST.CELL_HEIGHT);
                        block2.gameObject.transform.SetParent(this.transform);
                        block2.transform.Find("Sprite").gameObject.GetComponent<SpriteRenderer>().sprite =  (Random.Range(0, 100) < 50 ? blockSprite : block2Sprite);
                        block2.transform.Find("Sprite").gameObject.GetComponent<SpriteRenderer>().sortingOrder = 10 * i - 500;
                        block2.transform.Find("SpriteBg").gameObject.GetComponent<SpriteRenderer>().sprite = sprite;
                        _blockObjList.Add(block2);
                    }
                }
                else if (j == level.hSize - 1)
                {
                    GameObject block = Instantiate(BlockPrefab);
                    float shortEdgeValue = (i % 2 == 0) ? (0f) : (-0.715f);
                    // Right blocks start one width past the last column: with hSize 6, j is 5 and
                    // the blocks sit at 6 and 7 widths, plus the row shift.
                    block.transform.localPosition = new Vector3((j+1) * CONST.CELL_WIDTH + shortEdgeValue, -i * CONST.CELL_HEIGHT);
                    block.gameObject.transform.SetParent(this.transform);
                    block.transform.Find("Sprite").gameObject.GetComponent<SpriteRenderer>().sprite =  (Random.Range(0, 100) < 50 ? blockSprite : block2Sprite);
                    block.transform.Find("Sprite").gameObject.GetComponent<SpriteRenderer>().sortingOrder = 10 * i - 500;
                    block.transform.Find("SpriteBg").gameObject.GetComponent<SpriteRenderer>().sprite = sprite;
                    _blockObjList.Add(block);
                    GameObject block2 = Instantiate(BlockPrefab);
                    float shortEdgeValue1 = (i % 2 == 0) ? (0f) : (-0.715f);
                    block2.transform.localPosition = new Vector3((j+2) * CONST.CELL_WIDTH + shortEdgeValue1, -i * CONST.CELL_HEIGHT);
                    block2.gameObject.transform.SetParent(this.transform);
                    block2.transform.Find("Sprite").gameObject.GetComponent<SpriteRenderer>().sprite =  (Random.Range(0, 100) < 50 ? blockSprite : block2Sprite);
                    block2.transform.Find("Sprite").gameObject.GetComponent<SpriteRenderer>().sortingOrder = 10 * i - 500;
                    block2.transform.Find("SpriteBg").gameObject.GetComponent<SpriteRenderer>().sprite = sprite;
                    _blockObjList.Add(block2);

                    // Odd rows get a third right block at (j+3) widths, shifted left by 0.715 like
                    // the rest of the row.
                    if (i%2 == 1)
                    {
                        GameObject block3 = Instantiate(BlockPrefab);
                        block3.transform.localPosition = new Vector3((j+3) * CONST.CELL_WIDTH -0.715f,-i * CONST.CELL_HEIGHT);
                        block3.gameObject.transform.SetParent(this.transform);
                        block3.transform.Find("Sprite").gameObject.GetComponent<SpriteRenderer>().sprite =  (Random.Range(0, 100) < 50 ? blockSprite : block2Sprite);
                        block3.transform.Find("Sprite").gameObject.GetComponent<SpriteRenderer>().sortingOrder = 10 * i - 500;
                        block3.transform.Find("SpriteBg").gameObject.GetComponent<SpriteRenderer>().sprite = sprite;
                        _blockObjList.Add(block3);
                    }
                }
            }

            // Top and bottom frames are built while handling the first and last row. Each spans
            // columns -2 through hSize+2, which is hSize+5 blocks per frame row, with two frame
            // rows per frame. With a single row only the top frame is built, because the bottom is
            // an else-if.
            if (i == 0)
            {
                for (int j = -2; j < level.hSize + 3; j++)
                {
                    GameObject block = Instantiate(BlockPrefab);
                    // The first top frame row sits one height above row 0 and sorts at -510,
                    // matching 10 * row - 500 for row -1; the second, at y 1.94, sorts at -520, as
                    // row -2 would.
                    block.transform.localPosition = new Vector3(j * CONST.CELL_WIDTH - 0.715f ,  CONST.CELL_HEIGHT);
                    block.gameObject.transform.SetParent(this.transform);
                    block.transform.Find("Sprite").gameObject.GetComponent<SpriteRenderer>().sprite =  (Random.Range(0, 100) < 50 ? blockSprite : block2Sprite);
                    block.transform.Find("Sprite").gameObject.GetComponent<SpriteRenderer>().sortingOrder = - 510;
                    block.transform.Find("SpriteBg").gameObject.GetComponent<SpriteRenderer>().sprite = sprite;
                    _blockObjList.Add(block);

                    GameObject block2 = Instantiate(BlockPrefab);
                    block2.transform.localPosition = new Vector3(j * CONST.CELL_WIDTH  ,  1.94f);
                    block2.gameObject.transform.SetParent(this.transform);
                    block2.transform.Find("Sprite").gameObject.GetComponent<SpriteRenderer>().sprite =  (Random.Range(0, 100) < 50 ? blockSprite : block2Sprite);
                    block2.transform.Find("Sprite").gameObject.GetComponent<SpriteRenderer>().sortingOrder = - 520;
                    block2.transform.Find("SpriteBg").gameObject.GetComponent<SpriteRenderer>().sprite = sprite;
                    _blockObjList.Add(block2);
                }
            }
            else if (i == level.vSize - 1)
            {
                for (int j = -2; j < level.hSize + 3; j++)
                {
                    GameObject block = Instantiate(BlockPrefab);
                    // The two bottom frame rows stand in for rows vSize and vSize+1: their shift
                    // follows those rows' parity, and their sorting orders equal 10 * vSize - 500
                    // and 10 * (vSize + 1) - 500.
                    float shortEdgeValue = (level.vSize % 2 == 0) ? (0f) : (-0.715f);
                    block.transform.localPosition = new Vector3(j * CONST.CELL_WIDTH + shortEdgeValue,  -level.vSize * CONST.CELL_HEIGHT);
                    block.gameObject.transform.SetParent(this.transform);
                    block.transform.Find("Sprite").gameObject.GetComponent<SpriteRenderer>().sprite =  (Random.Range(0, 100) < 50 ? blockSprite : block2Sprite);
                    block.transform.Find("Sprite").gameObject.GetComponent<SpriteRenderer>().sortingOrder = 10 * level.vSize - 500;
                    block.transform.Find("SpriteBg").gameObject.GetComponent<SpriteRenderer>().sprite = sprite;
                    _blockObjList.Add(block);

                    GameObject block2 = Instantiate(BlockPrefab);
                    float shortEdgeValue1 = (level.vSize % 2 == 1) ? (0f) : (-0.715f);
                    block2.transform.localPosition = new Vector3(j * CONST.CELL_WIDTH + shortEdgeValue1 ,  -(level.vSize+1) * CONST.CELL_HEIGHT);
                    block2.gameObject.transform.SetParent(this.transform);
                    block2.transform.Find("Sprite").gameObject.GetComponent<SpriteRenderer>().sprite =  (Random.Range(0, 100) < 50 ? blockSprite : block2Sprite);
                    block2.transform.Find("Sprite").gameObject.GetComponent<SpriteRenderer>().sortingOrder = 10 * level.vSize - 490;
                    block2.transform.Find("SpriteBg").gameObject.GetComponent<SpriteRenderer>().sprite = sprite;
                    _blockObjList.Add(block2);
                }
            }
        }
    }

    public void ClearMap()
    {
        // Sizes come from the current LevelInfo rather than the stored counts, so this must run
        // while the level info is still the one CreateMap used; a null level skips all cleanup,
        // blocks included.
        LevelInfo level = LevelManager.Instance.GetLevelInfo();
        if ( level == null )
        {
            return;
        }
        for (int i = 0; i < level.vSize; i++)
        {
            for (int j = 0; j < level.hSize; j++)
            {
                // Each Cell is torn down through its own OnDestory before the array reference is
                // dropped.
                _cellObj[i, j].OnDestory();
            }
        }
        _cellObj = null;

        foreach (var go in _blockObjList)
        {
            GameObject.Destroy(go);
        }
        // Emptying the list after Destroy lets a later CreateMap start with an empty block list.
        _blockObjList.Clear();
    }

    public void PlayerEnterCell(int x, int y)
    {
        Log.Debug("EnterCell:  Row = "+x+"  col = "+y);
        // Reveals the entered cell and its up to six neighbours; edge checks drop any neighbour
        // outside the grid.
        _cellObj[x, y].SetHide(false);
        // middle
        if (y > 0)
        {
            _cellObj[x, y -1].SetHide(false);
        }
        if (y < _mapColNum - 1)
        {
            _cellObj[x, y +1].SetHide(false);
        }

        // up and down
        if (x % 2 == 0)
        {
            // Even rows reach the right diagonal (y+1) above and below, odd rows the left one
            // (y-1): entering (2,3) reveals (1,3), (1,4), (3,3) and (3,4), while entering (1,3)
            // reveals (0,2), (0,3), (2,2) and (2,3).
            if (x > 0)
            {
                _cellObj[x-1, y].SetHide(false);
                if (y < _mapColNum - 1)
                {
                    _cellObj[x-1, y+1].SetHide(false);
                }
            }
            if (x < _mapRowNum -1)
            {
                _cellObj[x+1, y].SetHide(false);
                if (y < _mapColNum - 1)
                {
                    _cellObj[x+1, y+1].SetHide(false);
                }
            }
        }
        else
        {
            if (x > 0)
            {
                _cellObj[x-1, y].SetHide(false);
                if (y > 0)
                {
                    _cellObj[x-1, y - 1].SetHide(false);
                }
            }
            if (x < _mapRowNum -1)
            {
                _cellObj[x+1, y].SetHide(false);
                if (y > 0)
                {
                    _cellObj[x+1, y - 1].SetHide(false);
                }
            }
        }
        // sight from equip
        if (LevelEquipManager.Instance.GetEquipSightInc() > 0) // large scope
        {
            // With any sight bonus the reveal widens to every cell within two steps. Rows x±2 get
            // y-1 to y+1, rows x±1 get their two remaining end cells, and the own row gets y±2.
            // For x = 2, y = 3 that makes cols 1-5 in row 2, cols 2-5 in rows 1 and 3, and cols
            // 2-4 in rows 0 and 4, 19 cells in all.
            if (x > 1)
            {
                _cellObj[x-2, y].SetHide(false);
                if (y > 0)
                {
                    _cellObj[x-2, y-1].SetHide(false);
                }
                if (y < _mapColNum - 1)
                {
                    _cellObj[x-2, y+1].SetHide(false);
                }
            }
            if (x < _mapRowNum -2)
            {
                _cellObj[x+2, y].SetHide(false);
                if (y > 0)
                {
                    _cellObj[x+2, y-1].SetHide(false);
                }
                if (y < _mapColNum - 1)
                {
                    _cellObj[x+2, y+1].SetHide(false);
                }
            }
            if (x > 0)
            {
                // Even rows add y-1 and y+2 beside the y and y+1 already revealed; odd rows add
                // y+1 and y-2 beside y-1 and y. Either way four cells are covered.
                if (x % 2 == 0)
                {
                    if (y > 0)
                    {
                        _cellObj[x-1, y-1].SetHide(false);
                    }
                    if (y < _mapColNum - 2)
                    {
                        _cellObj[x-1, y+2].SetHide(false);
                    }
                }
                else
                {
                    if (y < _mapColNum - 1)
                    {
                        _cellObj[x-1, y+1].SetHide(false);
                    }
                    if (y > 1)
                    {
                        _cellObj[x-1, y-2].SetHide(false);
                    }
                }
            }
            if (x < _mapRowNum -1)
            {
                if (x % 2 == 0)
                {
                    if (y > 0)
                    {
                        _cellObj[x+1, y-1].SetHide(false);
                    }
                    if (y < _mapColNum-2)
                    {
                        _cellObj[x+1, y+2].SetHide(false);
                    }
                }
                else
                {
                    if (y < _mapColNum - 1)
                    {
                        _cellObj[x+1, y+1].SetHide(false);
                    }
                    if (y > 1)
                    {
                        _cellObj[x+1, y-2].SetHide(false);
                    }
                }
            }
            if (y > 1)
            {
                _cellObj[x, y-2].SetHide(false);
            }
            if (y < _mapColNum-2)
            {
                _cellObj[x, y+2].SetHide(false);
            }
        }
    }

    /// <summary>
    /// No bounds check: indices outside the grid throw IndexOutOfRangeException, unlike the Vector3
    /// overload, which returns null.
    /// </summary>
    public Cell GetCell(int x, int y)
    {
        return _cellObj[x, y];
    }

    /// <summary>
    /// Converts a world position to a cell, or returns null when the position is outside the grid.
    /// </summary>
    public Cell GetCell(Vector3 v)
    {
        // Rows grow downward, matching the -i * CELL_HEIGHT used for placement. The check sits
        // before the cast because an int cast truncates toward zero and would turn a small
        // negative into row 0.
        float vx = -v.y + 0.485f;
        if (vx < 0)
        {
            return null;
        }
        int row = (int)(vx / CONST.CELL_HEIGHT);
        // The column offset depends on row parity: odd rows add CELL_WIDTH and even rows 0.715
        // before dividing by CELL_WIDTH.
        float vy = v.x + ((row % 2 == 1) ? CONST.CELL_WIDTH : 0.715f);
        // Left of the first column is outside too; the cast alone would truncate it to column 0.
        if (vy < 0)
        {
            return null;
        }
        int col = (int)(vy / CONST.CELL_WIDTH);
        
        // Only the upper bounds can still fail here; they reject points below the last row or
        // right of the last column.
        if (row < 0 || col < 0 || row >= _mapRowNum || col >= _mapColNum)
        {
            return null;
        }

        return _cellObj[row, col];
    }

    public int GetMapRow()
    {
        return _mapRowNum;
    }
    public int GetMapCol()
    {
        return _mapColNum;
    }

    public void EnemyLockCell(Cell c)
    {
        // Locks the up to six neighbours of c, not c itself. For example, c at (1,0) is in an odd
        // row, so it locks (0,0), (1,1) and (2,0), and the col-1 cells fall off the left edge.
        int row = c.GetTile().PosRow;
        int col = c.GetTile().PosCol;
        
        // above
        if (row > 0)
        {
            if (row % 2 != 0)
            {
                if (col > 0)
                {
                    _cellObj[row - 1, col - 1].LockByEnemy();
                }
                _cellObj[row - 1, col].LockByEnemy();
            }
            else
            {
                _cellObj[row - 1, col].LockByEnemy();
                if (col < Instance.GetMapCol() - 1)
                {
                    _cellObj[row - 1, col + 1].LockByEnemy();
                }
            }
        }
        // middle
        if (col > 0)
        {
            _cellObj[row, col - 1].LockByEnemy();
        }
        if (col < Instance.GetMapCol() - 1)
        {
            _cellObj[row, col + 1].LockByEnemy();
        }
        // below
        if (row < Instance.GetMapRow() - 1)
        {
            if (row % 2 != 0)
            {
                if (col > 0)
                {
                    _cellObj[row + 1, col - 1].LockByEnemy();
                }
                _cellObj[row + 1, col].LockByEnemy();
            }
            else
            {
                _cellObj[row + 1, col].LockByEnemy();
                if (col < Instance.GetMapCol() - 1)
                {
                    _cellObj[row + 1, col + 1].LockByEnemy();
                }
            }
        }
    }

    public bool CanUnlockCell(Cell c)
    {
        // Returns false at the first neighbour that reports StillLockCell, and true only when none
        // of the cells EnemyLockCell touches does; c's own state is not checked.
        int row = c.GetTile().PosRow;
        int col = c.GetTile().PosCol;
        
        // above
        if (row > 0)
        {
            if (row % 2 != 0)
            {
                if (col > 0 && _cellObj[row - 1, col - 1].StillLockCell())
                {
                    return false;
                }
               if (_cellObj[row - 1, col].StillLockCell())
               {
                   return false;
               }
            }
            else
            {
                if (_cellObj[row - 1, col].StillLockCell())
                {
                    return false;
                }
                if (col < Instance.GetMapCol() - 1 && _cellObj[row - 1, col + 1].StillLockCell())
                {
                    return false;
                }
            }
        }
        // middle
        if (col > 0 && _cellObj[row, col - 1].StillLockCell())
        {
            return false;
        }
        if (col < Instance.GetMapCol() - 1 && _cellObj[row, col + 1].StillLockCell())
        {
            return false;
        }
        // below
        if (row < Instance.GetMapRow() - 1)
        {
            if (row % 2 != 0)
            {
                if (col > 0 && _cellObj[row + 1, col - 1].StillLockCell())
                {
                    return false;
                }
                if (_cellObj[row + 1, col].StillLockCell())
                {
                    return false;
                }
            }
            else
            {
                if (_cellObj[row + 1, col].StillLockCell())
                {
                    return false;
                }
                if (col < Instance.GetMapCol() - 1 && _cellObj[row + 1, col + 1].StillLockCell())
                {
                    return false;
                }
            }
        }
        return true;
    }

    public void EnemyUnlockCell(Cell c)
    {
        // Calls UnlockByEnemy on exactly the cells EnemyLockCell locks for the same c, so each
        // lock from a position can be paired with one unlock.
        int row = c.GetTile().PosRow;
        int col = c.GetTile().PosCol;
        
        // above
        if (row > 0)
        {
            if (row % 2 != 0)
            {
                if (col > 0)
                {
                    _cellObj[row - 1, col - 1].UnlockByEnemy();
                }
                _cellObj[row - 1, col].UnlockByEnemy();
            }
            else
            {
                _cellObj[row - 1, col].UnlockByEnemy();
                if (col < Instance.GetMapCol() - 1)
                {
                    _cellObj[row - 1, col + 1].UnlockByEnemy();
                }
            }
        }
        // middle
        if (col > 0)
        {
            _cellObj[row, col - 1].UnlockByEnemy();
        }
        if (col < Instance.GetMapCol() - 1)
        {
            _cellObj[row, col + 1].UnlockByEnemy();
        }
        // below
        if (row < Instance.GetMapRow() - 1)
        {
            if (row % 2 != 0)
            {
                if (col > 0)
                {
                    _cellObj[row + 1, col - 1].UnlockByEnemy();
                }
                _cellObj[row + 1, col].UnlockByEnemy();
            }
            else
            {
                _cellObj[row + 1, col].UnlockByEnemy();
                if (col < Instance.GetMapCol() - 1)
                {
                    _cellObj[row + 1, col + 1].UnlockByEnemy();
                }
            }
        }
    }

    public int GetActorNum(string name)
    {
        int count = 0;
        // Counts cells whose occupant's GetId equals name, skipping null cells and cells with no
        // actor; it scans the grid, whereas EnemyManager.GetEnemyCount(name) scans its enemy list.
        LevelInfo level = LevelManager.Instance.GetLevelInfo();
        for (int i = 0; i < level.vSize; i++)
        {
            for (int j = 0; j < level.hSize; j++)
            {
                if (_cellObj[i, j] != null &&
                    _cellObj[i, j].GetCellActor() != null &&
                    _cellObj[i, j].GetCellActor().GetId() == name )
                {
                    count++;
                }
            }
        }
        return count;
    }

    public int GetExploreCellNum() // not Hide
    {
        int count = 0;
        // Uses the same IsHide test that EnemyManager uses to decide which enemies lock cells.
        LevelInfo level = LevelManager.Instance.GetLevelInfo();
        for (int i = 0; i < level.vSize; i++)
        {
            for (int j = 0; j < level.hSize; j++)
            {
                if (_cellObj[i, j] != null && !_cellObj[i, j].GetTile().IsHide())
                {
                    count++;
                }
            }
        }
        return count;
    }
}
