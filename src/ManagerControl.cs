/*
 * Runs a tile-matching board on an 11 by 18 grid whose outer ring always stays empty (-1), so
 * connecting paths can run around the edge of the 9 by 16 playing area. Start restores the score,
 * steps the saved level through 1 to 5, fills the inner 144 cells with 72 equal pairs of tile ids,
 * and lays a background tile under each. A click goes through ClickItem: the first stores POS1,
 * and a second on another cell runs CheckPair, which compares ids and then floods every empty cell
 * reachable from POS1 with at most one turn (MarkReached) before searching outward from POS2 for a
 * flooded cell (CheckPath). On a match both cells are cleared, OnGUI draws the connecting
 * segments, and ShiftTiles slides the remaining tiles by level, checks for a win, and reshuffles
 * until some pair can connect. POS1, POS2, POS1_SAVE, POS_SAVE_MIDDLE and the REACHED arrays are
 * shared between these steps, so the flood must run before the search and the search before
 * drawing.
 */
using UnityEngine;
using System.Collections.Generic;

public class ManagerControl : MonoBehaviour {
	public List<Sprite> Sprites;
	public List<Sprite> SpritesBg;
	public List<GameObject> lsItem = new List<GameObject>();
	/// <summary>
	/// Background tile under each inner cell, keyed by (row, col); RemoveBg hides those under empty
	/// cells.
	/// </summary>
	public Dictionary<Vector2, GameObject> lsBgItem = new Dictionary<Vector2, GameObject>();

	public Dictionary<Vector2, GameObject> ls_items 		= new Dictionary<Vector2, GameObject>();
	/// <summary>
	/// Every inner tile object keyed by (row, col). The objects stay for the whole game; a cleared
	/// or shifted cell only changes its sprite.
	/// </summary>
	public Dictionary<Vector2, GameObject> ls_Fullitems 	= new Dictionary<Vector2, GameObject>();
	/// <summary>
	/// Tile id per cell: -1 means empty, otherwise an index into Sprites from 0 to SumItem - 1.
	/// </summary>
	public int [,] map = new int[NumRow, NumCol];
	private int Score;
	public float ItemWidth;
	public float ItemHeight;
	public float Distance;
	public GameObject Item;
	public GameObject BgItemPrefab;
	public static int NumRow 		= 11;
	public static int NumCol 		= 18;
	/// <summary>
	/// Number of distinct tile ids; GetSpriteItem loads this many sprites, so id n shows the sprite
	/// loaded for n + 1.
	/// </summary>
	private int SumItem 		    = 36;
	private Vector3 _center;
	/// <summary>
	/// Set by the MarkReached family for every empty cell reachable from the flood's start with at
	/// most one turn.
	/// </summary>
	public bool [,] REACHED 	    		= new bool[NumRow, NumCol];
	/// <summary>
	/// For a cell reached straight from the start, R is -1; for a cell reached after one turn, it
	/// holds the turn cell. CheckPath uses it as the extra corner of a four-point path.
	/// </summary>
	public Vec2[,] REACHED_ROOT_POS = new Vec2[NumRow, NumCol];
	private Sprite sprBg;
	public GameObject _line;
	public GameObject _line1;
	public Vec2 POS1_SAVE;
	private Vec2 CheckPath_Fast_temp;
	/// <summary>
	/// DX and DY pair up by index: 0 is row - 1, 1 is row + 1, 2 is col - 1, 3 is col + 1.
	/// </summary>
	private static int[] DX = new int[] { 0, 0, -1, 1 };
	private static int[] DY = new int[] { -1, 1, 0, 0 };
	/// <summary>
	/// The two step signs used by the flood along one axis.
	/// </summary>
	private static int[] D  = new int[] { -1, +1 };
	public Vec2 POS1;
	public Vec2 POS2;
	public int POS1_SAVE_INDEX;
	/// <summary>
	/// The flooded cell where the search from POS2 met the flood; with POS1_SAVE and its root it
	/// defines the path.
	/// </summary>
	public Vec2 POS_SAVE_MIDDLE;
	public int NumItem;
	private int LevelGame;
	private bool isClickShowUpload = false;
	private bool isShowUpload = true;
	private int countShow = 100;
	public GameObject bgClick2;
	private GameObject[] bgClick;
	private GameObject[] lsLine;
	void Start () {
		Distance = 0f;
		PlayerPrefs.SetInt ("isShowFullAdmob", 1);
		ItemWidth = Item.GetComponent<Renderer>().bounds.size.x;
		ItemHeight = Item.GetComponent<Renderer>().bounds.size.y;
		if (PlayerPrefs.HasKey("Score")) {
			Score = PlayerPrefs.GetInt("Score");
		} else {
			Score = 0;
		}
		if (PlayerPrefs.HasKey("levelGame")) {
			LevelGame =  PlayerPrefs.GetInt("levelGame");
			LevelGame++;
			// Steps through levels 1 to 5: a saved 5 becomes 6 here and is stored as 1.
			if (LevelGame > 5) { 
				PlayerPrefs.SetInt("levelGame", 1);
			} else {
				PlayerPrefs.SetInt("levelGame", LevelGame);
			}
		} else {
			PlayerPrefs.SetInt("levelGame", 1);
		}
		// Centres the grid on the origin: with 18 columns the x offset is 17 * ItemWidth / 2, so
		// column 0 sits at -8.5 widths and column 17 at +8.5. The added 0.2 then shifts the whole
		// board down.
		_center = new Vector2 (ItemWidth * NumCol - ItemWidth, ItemHeight * NumRow - ItemHeight) / 2;
		_center += new Vector3 (0, 0.2f, 0);
		GetSpriteItem ();
		int random = Random.Range (0, 4);
		// CreateMatrix has to run before CreateMatrixBg and any click, since it fills map and
		// resets REACHED_ROOT_POS to fresh objects that the flood later writes into.
		CreateMatrix ();
		CreateMatrixBg ();
		PlayerPrefs.SetInt ("isDialogUpLoad", 0);
	}
	private bool isLine;
	private float timeLine;
	/// <summary>
	/// True when the cell holds a tile.
	/// </summary>
	public bool checkValue(int row , int col)
	{
		if(map [row , col] == -1)
		{			
			return false;
		}
		return true;
	}
	void Update () {
		if (isLine) {
			timeLine += Time.deltaTime;
			// Connection lines made by CreateLine are removed 0.4 seconds after the last
			// drawALine.
			if (timeLine > 0.4f) {
				isLine = false;
				timeLine = 0;
				lsLine = GameObject.FindGameObjectsWithTag ("line");
				foreach (GameObject g in lsLine) {
					Destroy (g);
				}
			}
		}
		GameObject.Find ("txtSocre").GetComponent<TextMesh> ().text = Score.ToString ();
		// Escape opens the GameOver scene on top of this one only once; about a hundred frames
		// later time is frozen.
		if (Input.GetKey (KeyCode.Escape) && isShowUpload) {
			
			Application.LoadLevelAdditiveAsync ("GameOver");
			isClickShowUpload = true;
			isShowUpload = false;
		}
		if (isClickShowUpload) {
			countShow--;
			if (countShow < 0) {
				Time.timeScale = 0;
				isClickShowUpload = false;
			}
		}
				// Once every pair is cleared, the game scene is reloaded.
				if (NumItem <= 0) {
						Application.LoadLevel ("GameScene");
				}
	}
	public void ClickItem(int row , int col){		
			// Clicking the selected tile again deselects it and removes the highlight objects.
			if(POS1 != null && POS1.C == col && POS1.R == row){
				DeSelect();			
				bgClick = GameObject.FindGameObjectsWithTag ("bgclick");
				foreach (GameObject g in bgClick) {
					Destroy (g);
				}
			} else if(POS1 == null){
				Select(new Vec2(row , col));
			} else {						
				CheckPair(new Vec2(row , col));
			}	
				
	}
	private void Select(Vec2 pos){
		POS1 = new Vec2(pos.R , pos.C);
	}
	private void DeSelect(){
		POS1 = null;
		POS2 = null;
		Debug.Log ("DeSelect");
	}
	private void CheckPair(Vec2 pos){
		POS2 = new Vec2(pos.R, pos.C);
		// Different ids: both tiles are rotated back to zero over one second, the fail sound
		// plays, and the selection is cleared.
		if (map[POS1.R, POS1.C] != map[POS2.R, POS2.C]){
			int r0 = POS1.R;
			int c0 = POS1.C;
			int r1 = POS2.R; 
			int c1 = POS2.C;
			GameObject child2 = ls_items[new Vector2(r1, c1)];
			iTween.RotateTo(child2, new Vector3(0, 0, 0), 1);
			GameObject child1 = ls_items[new Vector2(r0, c0)];
			iTween.RotateTo(child1, new Vector3(0, 0, 0), 1);
			ls_items.Remove(new Vector2(r0, c0));
			ls_items.Remove(new Vector2(r1, c1));
			// The sound plays while the stored value is 1, and a missing key reads as 1.
			int state_sound = PlayerPrefs.GetInt ("state_sound", 1);
			if (state_sound == 1) {
				GameObject.Find ("SoundFail").GetComponent<AudioSource> ().Play ();
			}
			Debug.Log ("KHONG PHAI LA 1 CAP");
			bgClick = GameObject.FindGameObjectsWithTag ("bgclick");
			print ("----- " + bgClick.Length);
			foreach (GameObject g in bgClick) {
				Destroy (g);
			}
			POS1 = null;
			POS2 = null;
		} else {
			// Same id: CheckpairOnly floods from POS1 and searches from POS2; a non-null path
			// means the pair connects.
			if(CheckpairOnly(POS1, POS2) != null){
				// Guards against clearing a cell that is already empty.
				if (map [POS1.R, POS1.C] != -1) {
					int r0 = POS1.R;
					int c0 = POS1.C;
					PlayerPrefs.SetInt("countItem",0);
					int r1 = POS2.R;
					int c1 = POS2.C;					
					// The map cells are cleared only when ls_items still holds entries; the
					// objects keep existing and just lose their sprite.
					if (ls_items.Count > 0) {						
						GameObject child1 = ls_items [new Vector2 (r0, c0)];
						ls_items.Remove (new Vector2 (r0, c0));
						map [r0, c0] = -1;			
						child1.GetComponent<SpriteRenderer> ().sprite = null;
						GameObject child2 = ls_items [new Vector2 (r1, c1)];
						ls_items.Remove (new Vector2 (r1, c1));
						map [r1, c1] = -1;
						child2.GetComponent<SpriteRenderer> ().sprite = null;
						Score += 100;
					}
					PlayerPrefs.SetInt ("Score", Score);
					// POS1 and POS2 stay set here, so the next OnGUI draws the connection and then
					// shifts tiles.
					NumItem -= 2;
					int state_sound = PlayerPrefs.GetInt ("state_sound", 1);
					if (state_sound == 1) {
						GameObject.Find ("bg4").GetComponent<AudioSource> ().Play ();
					}
					bgClick = GameObject.FindGameObjectsWithTag ("bgclick");
					foreach (GameObject g in bgClick) {
						Destroy (g);
					}
				}
			 
		} else {
			int r0 = POS1.R;
			int c0 = POS1.C;
			int r1 = POS2.R; 
			int c1 = POS2.C;
			GameObject child2 = ls_items[new Vector2(r1, c1)];
			iTween.RotateTo(child2, new Vector3(0, 0, 0), 1);
			GameObject child1 = ls_items[new Vector2(r0, c0)];
			iTween.RotateTo(child1, new Vector3(0, 0, 0), 1);
			ls_items.Remove(new Vector2(r0, c0));
			ls_items.Remove(new Vector2(r1, c1));
			Debug.Log ("khong thay dương di ");
			bgClick = GameObject.FindGameObjectsWithTag ("bgclick");
			print ("----- " + bgClick.Length);
			foreach (GameObject g in bgClick) {
				Destroy (g);
			}
			POS1 = null;
			POS2 = null;
		}
		}		
	}
	void CreateMatrixBg(){
		// Covers only the inner cells, matching the cells CreateMatrix fills.
		for (int i=1; i< NumRow - 1;i++) {
				for (int j=1;j<NumCol - 1;j++) {						
						GameObject child = Instantiate (BgItemPrefab, transform.position, Quaternion.identity)as GameObject;
						child.transform.position = new Vector3 (j * ItemWidth, i *ItemHeight, 0) - _center;
						child.GetComponent<SpriteRenderer> ().sprite = sprBg;
						lsBgItem.Add (new Vector2 (i, j),child);
				}
		}
	}
	void CreateMatrix(){
		int a = 0;
		for (int i=0; i< NumRow;i++) {
			for (int j=0;j<NumCol;j++) {
				map[i,j] = -1;
				REACHED_ROOT_POS [i, j] = new Vec2 ();
			}
		}
		// Counts the inner cells: 9 rows by 16 columns gives 144, so 72 pairs.
		for (int i=1; i< NumRow-1;i++) {
			for (int j=1;j<NumCol-1;j++) {
				a++;
			}
		}
		NumItem = a;
		// An odd count could not be split into pairs, so the board is left unfilled.
		if(a%2 == 1) {
			Debug.LogError(" pikachu la so le");
			return;
		}
		int[] temp = new int[a];
		for(int i = 0; i< a / 2; ++i){
			temp[i] = Random.Range(0, SumItem);
		}
		// Mirrors the first half into the second: temp[72] = temp[71] and temp[143] = temp[0], so
		// every id appears an even number of times.
		for(int i = a / 2; i< a; ++i){
			temp[i] = temp[a - i - 1];
		}
		// Random swaps reorder the ids without changing how many of each there are.
		for(int i = 0; i < a / 2; ++i){
			int id0 = Random.Range(0, a);
			int id1 = Random.Range(0, a);
			int tempp = temp[id0];
			temp [id0] = temp [id1];
			temp [id1] = tempp;
		}
		int index = 0;
		for (int i=1; i< NumRow-1;i++) {
			for (int j=1;j<NumCol-1;j++) {				
				GameObject child = Instantiate(Item, transform.position, Quaternion.identity) as GameObject;
				// Uses the same placement formula as CreateMatrixBg and drawALine, so tile,
				// background and line points line up.
				child.transform.position = new Vector3 (j * ItemWidth, i *ItemHeight, 0) - _center;
				child.GetComponent<Item>().Row = i;
				child.GetComponent<Item>().Col = j;
				int number = temp[index];
				map[i,j] = number;
				child.GetComponent<SpriteRenderer>().sprite = Sprites[number];
				child.transform.localScale.Set(1.5f, 1.5f, 1f);
				index++;
				ls_Fullitems.Add(new Vector2(i, j) , child);
			}
		}
	}
	void GetSpriteItem(){
		for (int i=1; i<= SumItem;i++) {
			Sprites.Add(Resources.Load<Sprite>("Items/it"+i));
		}
		for (int i=1; i<= 4;i++) {
			SpritesBg.Add(Resources.Load<Sprite>("GamePlay/bg"+i));
		}
		
		sprBg = Resources.Load<Sprite> ("Items/bg");
	}
	
	/// <summary>
	/// Floods from v0 with root tracking, then searches from v1 using CheckPath_Slow.
	/// </summary>
	public LPath CheckpairOnly(Vec2 v0, Vec2 v1)
	{
		ResetReached();
		MarkReached(v0, true);
		return CheckPath(v1, true);
	}
	
	/// <summary>
	/// Clears every reach mark; it must run before each flood or marks from an earlier flood would
	/// create false paths.
	/// </summary>
	public void ResetReached()
	{
		for (int i = 0; i < NumRow; i++)
		{
			for (int j = 0; j < NumCol; j++)
			{
				if (REACHED[i, j])
				{
					REACHED[i, j] = false;
				}
				
			}
		}
	}
	
	/// <summary>
	/// Marks v, then walks each way along its column up to 15 steps, stopping at the grid edge or
	/// the first occupied cell. Each empty cell it passes is a straight-line reach (root R = -1)
	/// and the starting point of a sideways flood for cells one turn away. The second pair of loops
	/// does the same along the row. POS1_SAVE records v as the path's start.
	/// </summary>
	public void MarkReached(Vec2 v, bool isneedtotrack = false)
	{	
		POS1_SAVE = new Vec2(v.R, v.C);
		REACHED[v.R, v.C] = true;		
		int childV;
		for (int i = 0; i < 2; i++) 		
		{
			for (int k = 1; k < 16; k++) 
			{
				childV = v.R + (k * D[i]);
				if (childV < 0 || childV >= NumRow) 
				{
					break;
				}
				if (map[childV, v.C] != -1) 
				{
					break;
				}
				REACHED [childV, v.C] = true;
				// With tracking, a fresh root object is made so the -1 written next does not
				// overwrite a root shared with another cell.
				if (isneedtotrack) {
					REACHED_ROOT_POS [childV, v.C] = new Vec2 ();
				}
				REACHED_ROOT_POS [childV, v.C].R = -1;
				MarkReachedHorizontal(new Vec2(childV, v.C), isneedtotrack);
			}
		}
		int childH;
		for (int i = 0; i < 2; i++) 		
		{
			for (int k = 1; k < 16; k++) 
			{
				childH = v.C + (k * D[i]);
				if (childH < 0 || childH >= NumCol) 
				{
					break;
				}
				if (map[v.R, childH] != -1) 
				{
					break;
				}
				REACHED[v.R, childH] = true;
				if (isneedtotrack) {
					REACHED_ROOT_POS [v.R, childH] = new Vec2 ();
				}
				REACHED_ROOT_POS [v.R, childH].R = -1;
				MarkReachedVertical(new Vec2(v.R , childH), isneedtotrack);
			}
		}
	}
	
	/// <summary>
	/// Marks empty cells left and right of v, which is itself a straight-line reach, recording v as
	/// their turn cell. Already marked cells are skipped so a straight reach keeps its -1 root.
	/// </summary>
	public void MarkReachedHorizontal(Vec2 v, bool isneedtotrack = false)
	{
		int child;
		for (int i = 0; i < 2; i++) 		
		{
			for (int k = 1; k < 16; k++) 
			{
				child = v.C + (k * D[i]);
				if (child < 0 || child >= NumCol) 
				{
					break;
				}
				if (map[v.R, child] != -1) 
				{
					break;
				}
				if (!REACHED[v.R, child])
				{
					REACHED[v.R, child] = true;
					if (isneedtotrack) {
						REACHED_ROOT_POS [v.R, child].R = v.R;
						REACHED_ROOT_POS [v.R, child].C = v.C;
					}
				}
			}
		}
	}
		/// <summary>
		/// Chooses how remaining tiles slide after a match from the saved level: 2 left, 3 right, 4
		/// down, 5 up, anything else no slide. Every case ends in RemoveBg, which goes on to
		/// checkwin and the reshuffle check.
		/// </summary>
		private void ShiftTiles(){
			int level = PlayerPrefs.GetInt("levelGame", 1);
			switch(level){
			case 1:
				RemoveBg();
				break;
			case 2:
				SortArrayLeft();
				break;
			case 3:
				SortArrayRight();
				break;
			case 4:
				SortArrayDown();
				break;
			case 5:
				SortArrayTop();
				break;
			default:
				RemoveBg();
				break;
			}

		}	
	/// <summary>
	/// Vertical counterpart of MarkReachedHorizontal, giving turn cells for tiles reached along the
	/// start's row.
	/// </summary>
	public void MarkReachedVertical(Vec2 v, bool isneedtotrack = false)
	{
		int child;
		for (int i = 0; i < 2; i++) 		
		{
			for (int k = 1; k < 16; k++) 
			{
				child = v.R + (k * D[i]);
				if (child < 0 || child >= NumRow) 
				{
					break;
				}
				if (map[child, v.C] != -1) 
				{
					break;
				}
				if (!REACHED[child, v.C])
				{
					REACHED[child, v.C] = true;
					if (isneedtotrack) {
						REACHED_ROOT_POS [child, v.C].R = v.R;
						REACHED_ROOT_POS [child, v.C].C = v.C;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Builds the path from the start, the meeting cell and the target. Example: start (2,3),
	/// middle (2,7), target (5,7) share no single line, but start and middle share row 2, giving
	/// three points; if middle and start share neither row nor column, the middle's root is added
	/// as a fourth point.
	/// </summary>
	public LPath CheckPath(Vec2 v, bool is_slow = false)
	{
		bool result;
		if (is_slow) {
			result = CheckPath_Slow(v);
		} else {
			result = CheckPath_Fast(v, false);
		}
		if (result)
		{
			if (POS1_SAVE.R == v.R && POS_SAVE_MIDDLE.R == v.R)
			{
				return new LPath(new Vec2(POS1_SAVE.R, POS1_SAVE.C), new Vec2(v.R, v.C));
			}
			if (POS1_SAVE.C == v.C && POS_SAVE_MIDDLE.C == v.C)
			{
				return new LPath(new Vec2(POS1_SAVE.R, POS1_SAVE.C), new Vec2(v.R, v.C));
			}
			else if (POS1_SAVE.R == POS_SAVE_MIDDLE.R || POS1_SAVE.C == POS_SAVE_MIDDLE.C)
			{
				return new LPath(new Vec2(POS1_SAVE.R, POS1_SAVE.C), new Vec2(POS_SAVE_MIDDLE.R, POS_SAVE_MIDDLE.C), new Vec2(v.R, v.C));
			}
			else 
			{
				return new LPath(new Vec2(POS1_SAVE.R, POS1_SAVE.C), REACHED_ROOT_POS [POS_SAVE_MIDDLE.R, POS_SAVE_MIDDLE.C], new Vec2(POS_SAVE_MIDDLE.R,POS_SAVE_MIDDLE.C), new Vec2(v.R, v.C));
			}
		}
		return null;
	}
	
	/// <summary>
	/// Tries first the directions along the line the two tiles share, so a direct line is found
	/// before a detour; tiles sharing no line fall back to the fast search preferring
	/// straight-reach cells.
	/// </summary>
	public bool CheckPath_Slow(Vec2 v)
	{
		if (POS1.R == v.R) {
			if (CheckPath_Slow_Child (v, 0, 1)) {
				return true;
			}
			if (CheckPath_Slow_Child (v, 0, -1)) {
				return true;
			}
			if (CheckPath_Slow_Child (v, 1, 0)) {
				return true;
			}
			if (CheckPath_Slow_Child (v, -1, 0)) {
				return true;
			}
		} else if (POS1.C == v.C) {
			if (CheckPath_Slow_Child (v, 1, 0)) {
				return true;
			}
			if (CheckPath_Slow_Child (v, -1, 0)) {
				return true;
			}
			if (CheckPath_Slow_Child (v, 0, 1)) {
				return true;
			}
			if (CheckPath_Slow_Child (v, 0, -1)) {
				return true;
			}
		} else {
			return CheckPath_Fast (v, true);
		}
		return false;
	}
	
	/// <summary>
	/// Walks from v in four directions until the edge or an occupied unmarked cell. The first
	/// flooded cell met ends the search unless is_find_best_way is set; then only a straight-reach
	/// cell (root -1) ends it at once, and the first other flooded cell is kept as a fallback.
	/// </summary>
	public bool CheckPath_Fast(Vec2 v, bool is_find_best_way = false)
	{
		CheckPath_Fast_temp = null;
		int childR, childC;
		for (int i = 0; i < 4; i++)
		{
			for (int k = 1; k < 16; k++)
			{
				childR = v.R + (k * DY[i]);
				childC = v.C + (k * DX[i]);
				if (childR < 0 || childR >= NumRow || childC < 0 || childC >= NumCol)
				{
					break;
				}
				// The first tile's own cell is occupied but marked, so it passes to the mark test,
				// or a direct line would never be found.
				if (map[childR, childC] != -1 && !REACHED[childR, childC])
				{
					break;
				}
				if (REACHED[childR, childC])
				{
					if (!is_find_best_way || REACHED_ROOT_POS[childR,childC].R == -1)
					{
						POS_SAVE_MIDDLE = new Vec2(childR, childC);
						return true;
					} else if (CheckPath_Fast_temp == null) {
						CheckPath_Fast_temp = new Vec2(childR, childC);
					}
				}
			}
		}
		if (CheckPath_Fast_temp != null) {
			POS_SAVE_MIDDLE = new Vec2(CheckPath_Fast_temp.R, CheckPath_Fast_temp.C);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Walks from v in one direction; meeting POS1 itself makes a direct line, with POS1 saved as
	/// the middle.
	/// </summary>
	public bool CheckPath_Slow_Child(Vec2 v, int dRow, int dCol)
	{
		int childR, childC;
		for (int k = 1; k < 16; k++)
		{
			childR = v.R + (k * dRow);
			childC = v.C + (k * dCol);
			if (childR < 0 || childR >= NumRow || childC < 0 || childC >= NumCol)
			{
				break;
			}
			if (childR == POS1.R && childC == POS1.C) {
				POS_SAVE_MIDDLE = new Vec2(POS1.R, POS1.C);
				return true;
			}
			if (map[childR, childC] != -1)
			{
				break;
			}
			if (REACHED[childR, childC])
			{
				POS_SAVE_MIDDLE = new Vec2(childR, childC);
				return true;
			}
		}
		return false;
	}
	
	private void OnGUI()
	{
		// Draws only after a successful pair, when all three points are set; drawALine clears POS1
		// and POS2 so it runs once.
		if (POS1 != null && POS2 != null && POS_SAVE_MIDDLE != null)
		{
			
			drawALine();
		}
	}
	Color color = Color.red;
	/// <summary>
	/// Turns grid cells into local positions with the placement formula and z = -9. The corner
	/// _pos3 lies on POS1's row or column, chosen by whether the last segment is vertical, and
	/// three segments are drawn: start to corner, corner to middle, middle to target.
	/// </summary>
	void drawALine(){		
		isLine = true;
		timeLine = 0;
		float pos1x = POS1.C * ItemWidth;
		float pos1y = POS1.R * ItemHeight;

		float POS_SAVE_MIDDLE_X = POS_SAVE_MIDDLE.C * ItemWidth;
		float POS_SAVE_MIDDLE_Y = POS_SAVE_MIDDLE.R * ItemHeight;

		float POS2_X = POS2.C * ItemWidth;
		float POS2_Y = POS2.R * ItemHeight;

		Vector3 Pos1s = new Vector3 (pos1x, pos1y, -9) - _center;
		Vector3 POS_SAVE_MIDDLE_S = new Vector3 (POS_SAVE_MIDDLE_X, POS_SAVE_MIDDLE_Y, -9) - _center;
		Vector3 Pos_S2 = new Vector3 (POS2_X, POS2_Y, -9) - _center;		
		Vector3  _pos3 ;
		if (POS2.C == POS_SAVE_MIDDLE.C) {
			_pos3 = new Vector3 (pos1x, POS_SAVE_MIDDLE_Y, -9) - _center;
		} else {
			_pos3 = new Vector3 (POS_SAVE_MIDDLE_X, pos1y, -9) - _center;
		}
		Drawing.DrawLine (Pos1s, _pos3, color, 1f);
		CreateLine (Pos1s, _pos3);
		Drawing.DrawLine (POS_SAVE_MIDDLE_S, _pos3, color, 1f);
		CreateLine (POS_SAVE_MIDDLE_S, _pos3);
		Drawing.DrawLine (Pos_S2, POS_SAVE_MIDDLE_S, color, 1f);
		CreateLine (Pos_S2, POS_SAVE_MIDDLE_S);
		POS1 = null;
		POS2 = null;
		ShiftTiles ();
	}
	private Vector3 _pos_start;
	private Vector3 _pos_stop;
	/// <summary>
	/// Stretches a _line copy along the segment: its y scale is distance * 200, so 0.5 units gives
	/// 100. The +90 degrees lines the stretched local y axis up with the segment, and the copy is
	/// centred between the ends; a _line1 copy is placed at each end, all moved 1 along z.
	/// </summary>
	public void CreateLine(Vector3 v1 , Vector3 v2){
				_pos_start = v1;
				_pos_stop  = v2;
				float  distance = Vector2.Distance (_pos_start, _pos_stop);
				GameObject newLine = Instantiate (_line) as GameObject;
				newLine.name = "line";
				newLine.transform.localScale = new Vector3 (1, distance * 1000 / 5);
				
				var angle = GetAngle (_pos_start, _pos_stop);
				angle += 90;
				
				Quaternion rotation = Quaternion.Euler (0, 0, angle);
				newLine.transform.localRotation = rotation;
				// Đưa vị trí của line về giữa điểm đầu và điểm cuối
				newLine.transform.localPosition = (_pos_start + _pos_stop) / 2;
				newLine.transform.position += new Vector3( 0 , 0 , 1);
				v2 += new Vector3(0 , 0,  1);
				Instantiate (_line1, v2,newLine.transform.localRotation);
			v1 = v1 + new Vector3(0 , 0,  1);
				Instantiate (_line1, v1,newLine.transform.localRotation);
			
	}
	/// <summary>
	/// Angle in degrees of the direction from v2 to v1: for v1 = (0,0) and v2 = (1,1), atan(1) is
	/// 45, plus 180 because dx is negative, giving 225. Equal points return 0 instead of dividing
	/// zero by zero; a vertical pair divides by zero and atan of the resulting infinity gives plus
	/// or minus 90.
	/// </summary>
	public static float GetAngle(Vector3 v1, Vector3 v2)
	{
		if (v1 == v2) return 0;
		var atan = Mathf.Atan((v1.y - v2.y) / (v1.x - v2.x)) + ((v1.x - v2.x) < 0 ? Mathf.PI : 0);
		atan = atan * 180 / Mathf.PI;
		return atan;
	}
	
	public void CheckAndSwapThings()
	{
		// Reshuffles until some pair can connect; an empty board counts as available, so the loop
		// ends once all tiles are cleared.
		while (!CheckIsAvailable())
		{
			Debug.Log("mang ko con di chuyen. Reset map ");
			ResetMapnew();
		}
	}
	Vec2 hint_pos0, hint_pos1;
	int tileCount = 0;
	public void SearchItem()
	{
		// Highlights the pair found by CheckIsAvailable, or reshuffles once when none exists.
		if(CheckIsAvailable()){
			if(hint_pos0 != null){
				Debug.Log("Van Ngon ");
				GameObject child1 = ls_Fullitems[new Vector2(hint_pos0.R , hint_pos0.C)];
				GameObject child2 = ls_Fullitems[new Vector2(hint_pos1.R , hint_pos1.C)];
				Instantiate(bgClick2, child1.transform.position, Quaternion.identity);
				Instantiate(bgClick2, child2.transform.position, Quaternion.identity);
			}

		}else{
			Debug.Log("mang ko duong di chuyen. Reset map ");
			ResetMapnew();
		}

	}
	/// <summary>
	/// For each occupied inner cell, floods from it and looks for a same-id tile that connects,
	/// skipping cells at or above and to the left of it, which include the cell itself. The first
	/// pair found is stored as the hint.
	/// </summary>
	public bool CheckIsAvailable()
	{
		tileCount = 0;
		hint_pos0 = null;
		hint_pos1 = null;
		for (int i = 1; i < NumRow - 1; i++)
		{
			for (int j = 1; j < NumCol - 1; j++)
			{
				if (map[i, j] != -1)
				{
					tileCount++;
					ResetReached();
					MarkReached(new Vec2(i, j), true);
					for (int k = 1; k < NumRow - 1; k++)
					{
						for (int l = 1; l < NumCol - 1; l++)
						{
							if (k <= i && l <= j)
							{
								continue;
							}
							if (map[k, l] == map[i, j] && CheckPath_Fast(new Vec2(k, l), false))
							{
								hint_pos0 = new Vec2(i , j);
								hint_pos1 = new Vec2(k , l);
								return true;
							}
						}
					}
				}
			}
		}
		if (tileCount == 0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Swaps each tile with a random inner cell only when that cell also holds a tile, so empty
	/// cells keep their places and the id counts stay paired.
	/// </summary>
	public void ResetMapnew()
	{
		for (int i = 1; i < NumRow - 1; i++)
		{
			for (int j = 1; j < NumCol - 1; j++)
			{
				if (map[i, j] != -1)
				{
					int swapI = Random.Range(1, NumRow - 1);
					int swapJ = Random.Range(1, NumCol - 1);
					if (map[swapI, swapJ] != -1)
					{
						Swap (new Vec2 (i, j), new Vec2 (swapI, swapJ));
					}
				}
			}
		}
	}



	/// <summary>
	/// Compacts each row toward column 1: every empty cell takes the nearest tile to its right, so
	/// [x, -, y] becomes [x, y, -]. Swap2 is used because it moves sprites between objects and
	/// handles the empty cell's null sprite.
	/// </summary>
	public void SortArrayLeft(){
		for (int i=1; i< NumRow - 1;i ++){
			for (int j=1; j< NumCol - 2;j ++){
				if(map[i, j] == -1){
					for(int k = j + 1; k < NumCol - 1; k++){
						if(map[i, k] != -1){
							Swap2(new Vec2(i , j) , new Vec2(i , k));
							break;
						}
					}
				}
			}
		}
		RemoveBg ();
	}
	
	/// <summary>
	/// Mirror of SortArrayLeft, compacting each row toward column 16.
	/// </summary>
	public void SortArrayRight(){
		print (NumRow);
		for (int i=1; i< NumRow - 1;i ++){
			for (int j= NumCol - 2; j>  0;j --){
				if(map[i, j] == -1){
					for(int k = j - 1; k > 0; k--){
						if(map[i, k] != -1){
							Swap2(new Vec2(i , j) , new Vec2(i , k));
							break;
						}
					}
				}
			}
		}
		RemoveBg ();
	}
	
	/// <summary>
	/// Compacts each column toward row 9, the highest on screen since y grows with row.
	/// </summary>
	public void SortArrayTop(){
		for (int i=1; i< NumCol - 1;i ++){
			for (int j= NumRow - 2; j>  0;j --){
				if(map[j, i] == -1){
					for(int k = j - 1; k > 0; k--){
						if(map[k, i] != -1){
							Swap2(new Vec2(j , i) , new Vec2(k , i));
							break;
						}
					}
				}
			}
		}
		RemoveBg ();
	}
	
	/// <summary>
	/// Compacts each column toward row 1, the lowest on screen.
	/// </summary>
	public	void SortArrayDown(){
		for (int i=1; i< NumCol - 1;i ++){
			for (int j=1; j< NumRow - 1;j ++){
				if(map[j, i] == -1){
					for(int k = j + 1; k < NumRow - 1; k++){
						if(map[k, i] != -1){
							Swap2(new Vec2(j , i) , new Vec2(k , i));
							break;
						}
					}
				}
			}
		}
		RemoveBg ();
	}

	/// <summary>
	/// Hides the background under every empty inner cell, then checks for a win.
	/// </summary>
	public void RemoveBg(){
		for (int i=1; i< NumRow - 1;i++) {			
			for (int j=1;j<NumCol - 1;j++) {				
				if(map[i , j] == -1){
					GameObject child = lsBgItem [new Vector2 (i, j)];
					child.GetComponent<SpriteRenderer>().sprite = null;
				}				
			}
		}
		checkwin ();
	}
	public void checkwin()
	{
		// Saved as 1 when no inner cell holds a tile, otherwise 0.
		PlayerPrefs.SetInt ("isWin", 1);
		for (int i=1; i< NumRow - 1;i++) {	
			for (int j=1;j<NumCol - 1;j++) {	
						if (map [i, j] != -1) {
								PlayerPrefs.SetInt ("isWin", 0);
								break;
						} 
				}
		}
		CheckAndSwapThings ();
	}
	/// <summary>
	/// Swaps ids and the sprites already on the two objects; this works for empty cells, whose id
	/// is -1 and sprite null.
	/// </summary>
	public void Swap2(Vec2 v0 , Vec2 v1){
		int temp = map [v0.R, v0.C];
		int temp1 = map [v1.R, v1.C];
		map [v0.R, v0.C] = temp1;
		map [v1.R, v1.C] = temp;
		Sprite sprit;
		GameObject child1 = ls_Fullitems [new Vector2 (v0.R, v0.C)];
		GameObject child2  = ls_Fullitems [new Vector2 (v1.R, v1.C)];
		sprit = child1.GetComponent<SpriteRenderer> ().sprite;
		child1.GetComponent<SpriteRenderer> ().sprite = child2.GetComponent<SpriteRenderer> ().sprite;
		child2.GetComponent<SpriteRenderer> ().sprite = sprit;
	}
	/// <summary>
	/// Swaps ids and sets each sprite from Sprites by the new id, so both cells must hold tiles,
	/// since -1 has no sprite.
	/// </summary>
	public void Swap(Vec2 v0 , Vec2 v1){
		print ("Hoan doi");
		int temp = map [v0.R, v0.C];
		int temp1 = map [v1.R, v1.C];
		map [v0.R, v0.C] = temp1;
		map [v1.R, v1.C] = temp;
		
		GameObject child1 = ls_Fullitems [new Vector2 (v0.R, v0.C)];
		child1.GetComponent<SpriteRenderer> ().sprite = Sprites [temp1];

		GameObject child2 = ls_Fullitems [new Vector2 (v1.R, v1.C)];
		child2.GetComponent<SpriteRenderer> ().sprite = Sprites [temp];
	}
}
