/*
 * Grid tile that picks one of three ground images from its row and column. It loads that image's
 * sprite from the current level's tile set and dims it while hidden. SetPos must run first, since
 * it fills the image index SetHide tints and starts the tile hidden. SetHide and SetLock place the
 * lock overlay's sorting order by row.
 */
using UnityEngine;

public class Tile : MonoBehaviour {

	public GameObject[] TileImage;
	public GameObject LockImage;
	public int PosRow;
	public int PosCol;
	
	private int _tileIndex;
	private bool isHide = true;

	// Use this for initialization
	void Start () {

	}
	
	void SetTileImage()
	{
		// Odd rows shift the pattern by one so images stagger: row 0 col 2 gives index 2, row 1
		// col 2 gives index 0.
		if ((PosRow & 1)== 0)
		{
			_tileIndex = PosCol%3;
		}
		else
		{
			_tileIndex = (PosCol+1)%3;
		}
		TileImage[_tileIndex].SetActive(true);
	    // Sprite names are 1-based, so index 0 loads tileSet + "_tile1".
	    Sprite sprite = Resources.Load<Sprite>("Battle/Tiles/"+LevelManager.Instance.GetLevelInfo().tileSet+"_tile"+(_tileIndex+1));
        TileImage[_tileIndex].GetComponent<SpriteRenderer>().sprite = sprite;
		SetHide(true);
		
	}
	
	public void SetPos(int row,int col)
	{
		PosRow= row;
		PosCol = col;
		
		SetTileImage();
		
	}

	public void SetHide(bool hide)
	{
		isHide = hide;
		if (isHide)
		{
			TileImage[_tileIndex].GetComponent<SpriteRenderer>().color = new Color(0.6f, 0.6f, 0.6f);
		}
		else
		{
			TileImage[_tileIndex].GetComponent<SpriteRenderer>().color = new Color(1.0f,1.0f,1.0f);
			// Visible locks sort by row: row 3 gives 3*10+7-500 = -463, so later rows draw over
			// earlier ones.
			LockImage.GetComponent<SpriteRenderer>().sortingOrder = PosRow * 10 + 7 - 500;
		}
	}

	public bool IsHide()
	{
		return isHide;
	}
	public void SetLock(bool islock)
	{
		LockImage.SetActive(islock);
		if (isHide)
		{
			// Hidden tiles push the lock far behind, to -1500.
			LockImage.GetComponent<SpriteRenderer>().sortingOrder = -1500;
		}
		else
		{
			LockImage.GetComponent<SpriteRenderer>().sortingOrder = PosRow * 10 + 7 - 500;
		}
	}
}
