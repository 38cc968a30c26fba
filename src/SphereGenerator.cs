/*
 * Runs a puzzle on a grid of cube GameObjects: the player clears connected cubes of one colour.
 * Start fills SphereGrid, an array of columns with each column listing its cubes from the bottom
 * up, and gives every cube a colour tag. MouseOver caches the connected group under the pointer.
 * When resortFlag is set, Update calls ResortGrid, which drops the cubes above the group, hides
 * the group and starts AddPoints. Update then runs ShiftColumns once nothing is falling, refills
 * removed columns outside annihilation mode, and starts CheckGameOver when removal ends. The
 * static counters FallingObjectCount and SphereShiftCount gate each stage.
 */
using UnityEngine;
using System.Collections;
 
[System.Serializable]
 
public class SphereGenerator : MonoBehaviour {
	
	/// <summary>
	/// Outer array indexed by column; each entry is an inner array of that column's cubes, with row
	/// 0 at the bottom.
	/// </summary>
	public UnityScript.Lang.Array SphereGrid;
	
	private Vector3 StartLocation;
	private Vector3 NextLocation;
	
	/// <summary>
	/// Sized GridSize, but Start writes only the first GridWidth entries.
	/// </summary>
	private bool[] CollumnsHaveMoved;

	public float UnitSpace = 2.5f;
	public int GridWidth = 8;
	public int GridHeight = 8;
	
	public int GridSize;
	/// <summary>
	/// Cubes still in play: ResortGrid subtracts each cleared group, and AppendColumns and
	/// ResizeGrid add new cubes. In annihilation mode, zero at game end means the board was
	/// cleared.
	/// </summary>
	private int SphereCount = 0;
	private bool GameOver = false;
	private GameObject NewObject;
	private string HoverTag;
	
	private GameObject SelectedObj;
	
	public GameObject ScoreBox;
	public GameObject LastScore;
	public GameObject GameOverBanner;
	public GameObject GameClearedBanner;
	public GameObject instructions;
	public AudioSource  IntroSound;

	/// <summary>
	/// Cubes of the cached cluster, with SelectedObj at index 0; only the first GroupCount entries
	/// are filled.
	/// </summary>
	private GameObject[] SphereGroup;
	private int Found;
	private int GroupCount;
	
	/// <summary>
	/// True from a successful ResortGrid until Update sees no shift or fall pending; while true,
	/// hover and further removals are ignored.
	/// </summary>
	[System.NonSerialized]
	public static bool IsRemoving = false;
	
	private int PointsRed = 2;
	private int PointsBlue = 3;
	private int PointsGreen = 4;
	private int PointsYellow = 5;
	private int PointsCyan = 6;
	private int PointsMagenta = 7;
	private int PointsOrange = 8;
	private int PointsPurple = 9;
	private int PointsGray = 10;
	
	[System.NonSerialized]
	public static int Score = 0;
	
	private AudioSource AudioDevice = null;
	public AudioClip RemoveSound;
	public AudioClip[] PopSounds;
	public AudioClip TransitionSound;

	[System.NonSerialized]
	public static bool HasMouseOver = false;
	
	[System.NonSerialized]
	public static int FallingObjectCount = 0;
	
	/// <summary>
	/// DoShift is set by ResortGrid and consumed by Update once all falls finish; DoAppend marks
	/// emptied columns still waiting to be refilled.
	/// </summary>
	bool DoShift = false;
	bool DoAppend = false;
	
	[System.NonSerialized]
	public static int SphereShiftCount = 0;
	public GameObject SphereRemovalParticle;
	
	/// <summary>
	/// Accumulates removed columns until Update appends the same number of new ones.
	/// </summary>
	int NewColumns = 0;
	
	public GameObject cubesample;
	public Color[] cubecolors;
	/// <summary>
	/// Number of colours GetRandomColor draws from; AddPoints caps it at 9, the number of colour
	/// tags.
	/// </summary>
	int colorrange =3;
	public GameObject[] cubeobjects;
	public GameObject[] lightsobjects;
	
	UnityScript.Lang.Array SphereColumn (int column) {
		return (UnityScript.Lang.Array)SphereGrid[column];
	}
	
	/// <summary>
	/// Row 0 is the bottom cell of the column.
	/// </summary>
	GameObject SphereAt (int column, int row) {
		return (GameObject)SphereColumn(column)[row];
	}

	// Use this for initialization
	public void  Start () {
		
		if (GUISettingss.showInstructions == false) 
			instructions.SetActive (false);
		movescounter = 0;
		GUIAbout.coincharged = false;
		posted = false;
		if (GUISettingss.relaxmode == true) 
			posted = true;
		// selectionSet picks both the cube prefab and the light, so it must be a valid index into
		// cubeobjects and into lightsobjects, which has at least the five entries switched off
		// below.
		cubesample = cubeobjects[GUISettingss.selectionSet];
		
		lightsobjects[0].SetActive (false);
		lightsobjects[1].SetActive (false);
		lightsobjects[2].SetActive (false);
		lightsobjects[3].SetActive (false);
		lightsobjects[4].SetActive (false);
		lightsobjects[GUISettingss.selectionSet].SetActive (true);
		if (GUISettingss.selectionSet == 1) 
			lightsobjects[0].SetActive (true);
		
		HasMouseOver = false;
		
		// Example: selectionLevel 1 gives an 8x8 grid and 4 colours in both modes (annihilation: 4
		// + 1/2 = 4 by integer division).
		GridWidth = 6 + GUISettingss.selectionLevel*2;
		GridHeight = 6 + GUISettingss.selectionLevel*2;
		if (GUISettingss.anihilation == true) colorrange = 4 + GUISettingss.selectionLevel/2;
		else colorrange = 3 + GUISettingss.selectionLevel;
		
		GameOver = false;
		
		// Example with 8 columns and UnitSpace 2.5: x starts 9.375 left of this object and y
		// starts 11.25 below it. Each cube is placed after y is raised, so the bottom row sits
		// 8.75 below.
		StartLocation = new Vector3(transform.position.x - UnitSpace * GridWidth/2+UnitSpace/4, transform.position.y - UnitSpace * GridHeight/2-UnitSpace/2, transform.position.z + 30);
		// Example: 2.5 * 8 / 2 + 2.5 = 12.5.
		Camera.main.orthographicSize = UnitSpace * GridWidth/2+UnitSpace;

		NextLocation = StartLocation;
		
		IsRemoving = false;
		
		PointsRed = 2;
		// The casts truncate, so Blue scores 2, Yellow 3, Magenta 4 and Purple 5.
		PointsBlue = (int) 2.5f;
		PointsGreen = 3;
		PointsYellow = (int) 3.5f;
		PointsCyan = 4;
		PointsMagenta = (int) 4.5f;
		PointsOrange = 5;
		PointsPurple = (int) 5.6f;	
		PointsGray = 6;
		
		Score = 0;
		resortFlag = false;
		
		ScoreBox.guiText.text = "Score : " + Score;

		if (GUISettingss.relaxmode == true) ScoreBox.SetActive (false);
		
		GridSize = GridWidth * GridHeight;
		SphereCount = GridSize;
		
		CollumnsHaveMoved = new bool[GridSize];

		SphereGrid = new UnityScript.Lang.Array(GridWidth);

		// This runtime AudioSource plays the removal, finish and coin sounds.
		AudioDevice = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
		

		// Spawn Spheres!
		int i = 0; int j = 0;
		for (i = 0; i < GridWidth; i++) {
			CollumnsHaveMoved[i] = false;
			//define grid.
			SphereGrid[i] = new UnityScript.Lang.Array();
			for (j = 0; j < GridHeight; j++) {


				// y is raised before spawning, so row 0 lands one UnitSpace above StartLocation.y.
				NextLocation.y += UnitSpace;
				NewObject = (GameObject) Instantiate(cubesample, NextLocation, Quaternion.identity);
				NewObject.SetActive (true);
				// GetRandomColor works on the NewObject field, so it must run after NewObject is
				// assigned.
				GetRandomColor();
				NewObject.AddComponent("SphereManager");
				SphereColumn(i).Push(NewObject);
			}
			NextLocation.x += UnitSpace;
			NextLocation.y = StartLocation.y;
		}
	}
	
	/// <summary>
	/// ResortGrid removes whatever SphereGroup and GroupCount this last hover left behind.
	/// </summary>
	public void MouseOver (GameObject NewObject) {	
		if (IsRemoving || GameOver) return;
		
		SelectedObj = NewObject;
		
		HoverTag = SelectedObj.tag;
		GroupCount = FindClusterOfTag(HoverTag);		

		HasMouseOver = true;
	}
	
	/// <summary>
	/// Dropping the cached group makes a later ResortGrid return early, because GroupCount is below
	/// 2.
	/// </summary>
	public void MouseExit () {
		if (IsRemoving || GameOver) return;
		
		HasMouseOver = false;
		
		if (GroupCount > 0) {
			GroupCount = 0;
			SphereGroup = null;
		}
	}
	
	/// <summary>
	/// Grows the cluster breadth-first from SelectedObj. Each member of SphereGroup, in order, is
	/// tested against every object with the tag. An object exactly one UnitSpace left, right, above
	/// or below it (Unity's Vector3 == allows a tiny tolerance) is appended if it is not already
	/// present. Returns the cluster size including the seed, so 1 means no matching neighbour.
	/// Example: three reds in a row, seeded at the left one: i=0 adds the middle cube, i=1 adds the
	/// right one, i=2 adds nothing, and the result is 3.
	/// </summary>
	public int FindClusterOfTag (string TAG) {
		Found = 0;

		// FindGameObjectsWithTag returns only active objects, so hidden cubes and those retagged
		// "Delete" are left out.
		var Spheres = GameObject.FindGameObjectsWithTag(TAG);
		
		Found = Spheres.Length;
		
		if (Found == 0) {
			return 0;
		} else {
			SphereGroup = new GameObject[Found];
			SphereGroup[0] = SelectedObj;
			int SphereGroupCount = 1;
		
			for (int i = 0; i < SphereGroupCount; i++) {
				for (int j = 0; j < Found; j++) {
					Vector3 posl = SphereGroup[i].transform.position;
					Vector3 posr = SphereGroup[i].transform.position;
					Vector3 posu = SphereGroup[i].transform.position;
					Vector3 posd = SphereGroup[i].transform.position;
					
					posl.x -= UnitSpace;
					posr.x += UnitSpace;
					posu.y += UnitSpace;
					posd.y -= UnitSpace;
					
					Vector3 TestPos = Spheres[j].transform.position;
					
					bool AlreadyExists = false;
					
					// Linear membership test over the group built so far.
					for (int k = 0; k < SphereGroupCount; k++) {
						if (Spheres[j] == SphereGroup[k]) {
							AlreadyExists = true;
							break;
						}
						AlreadyExists = false;
					}
					
					if ( posl == TestPos || posr == TestPos || posu == TestPos || posd == TestPos ) {
						if (!AlreadyExists && SphereGroupCount > 0) {
							SphereGroup[SphereGroupCount] = Spheres[j];
							SphereGroupCount++;
						}
					}
				}
			}
			return SphereGroupCount;
		}
	}
	
	public IEnumerator AddPoints () {
		int Points = 0;
		
		// A tag outside this list leaves Points at 0.
		switch (HoverTag) {
			case "Red": 	Points = PointsRed; 	break;
			case "Blue": 	Points = PointsBlue; 	break;
			case "Green": 	Points = PointsGreen; 	break;
			case "Yellow": 	Points = PointsYellow; 	break;
 			case "Cyan":	Points = PointsCyan; 	break;
			case "Magenta":	Points = PointsMagenta;	break;
			case "Orange":	Points = PointsOrange;	break;
			case "Purple":	Points = PointsPurple; 	break;
			case "Gray":	Points = PointsGray; 	break;
		}
		
		// Example: 4 Green cubes give 4 * 20 * 3 = 240.
		Points = GroupCount * 20 * Points;		
		
		Score += Points;
		LastScore.guiText.text = "Last : " + Points;
		ScoreBox.guiText.text = "Score : " + Score;

		if (GUISettingss.anihilation == false) {
					
			// Score / 2500 is integer division. Example: level 1 with score 5200 gives 6 + 2 + 2 =
			// 10; against GridWidth 8, widthdiff is 2, so two columns and two rows are added. The
			// range is capped at 16.
			float GridRange = 6 + GUISettingss.selectionLevel * 2 + Mathf.Floor(Score /2500);
			if (GridRange > 16) GridRange = 16;
			float widthdiff = GridRange - GridWidth;


			// Waits frame by frame until no shift, fall, append or removal is pending, because
			// ResizeGrid reads column lengths and cube positions that those stages change.
			if (widthdiff > 0f) {
				while (DoShift == true || SphereShiftCount != 0 || FallingObjectCount != 0 || DoAppend == true || IsRemoving == true) yield return null;
				ResizeGrid((int)widthdiff,(int)widthdiff);
				

				// The grid grows right and up from StartLocation, so the camera moves half the
				// added size on each axis. Example with widthdiff 2: 2.5 units on each axis and
				// size 2.5 * 10 / 2 + 2.5 = 15.
				Camera.main.orthographicSize = UnitSpace * GridWidth/2+UnitSpace;

				Vector3 CameraPosition = Camera.main.transform.position;
				CameraPosition.x = CameraPosition.x + widthdiff*UnitSpace*0.5f;
				CameraPosition.y = CameraPosition.y + widthdiff*UnitSpace*0.5f;
				Camera.main.transform.position = CameraPosition;
								
				IntroSound.clip = TransitionSound;
				// Example: GridRange 10 gives pitch 1.4.
				IntroSound.pitch = GridRange*0.1f + 0.4f;
				IntroSound.volume = GUISettingss.volumeFX;
				IntroSound.Play();
			}	
			// Example: level 1 with score 10000 gives 3 + 1 + 2 = 6 colours.
			colorrange = (int)(3 + GUISettingss.selectionLevel + Mathf.Floor(Score / 5000));
				if (colorrange > 9) colorrange = 9;
		}

		// Plays after the wait above, so a pending resize delays the removal sound.
		AudioDevice.clip = RemoveSound;
		AudioDevice.pitch = Random.Range(0.75f, 1.5f);
		AudioDevice.volume = GUISettingss.volumeFX;
		AudioDevice.Play();
	}
	
	public void ResortGrid () {
		if (IsRemoving || GameOver) return;
		
		// A removal needs a cached group of at least two from MouseOver.
		if (GroupCount < 2) return;
		
		IsRemoving = true;
			
		bool HaveFound = false;
		Vector3 LandingPos = Vector3.zero;
		
		
		// The group is retagged first so the column scan below and later cluster searches can tell
		// it apart.
		for (int i = 0; i < GroupCount; i++) {
			SphereGroup[i].tag = "Delete";
		}
		
		bool DoActivateGravity = false;

		// Scans each column bottom-up. The first active "Delete" cube sets the landing spot, and
		// every active non-Delete cube above it is sent there by ActivateGravity while the spot
		// rises one UnitSpace. Example, bottom to top A, D, B, D, C: the landing spot is row 1, B
		// falls to row 1 and C to row 2. The column arrays are not reordered here.
		for (int i=0; i<SphereGrid.length; i++) {
			HaveFound = false;
			for (int j=0; j < GridHeight; j++) {
				
				DoActivateGravity = SphereAt(i, j).active;
				
				if (HaveFound == false && SphereAt(i, j).tag == "Delete") {
					if (DoActivateGravity == true) {
						HaveFound = true;
					LandingPos = SphereAt(i, j).transform.position;
					
					}
				}
				
				if (HaveFound == true && SphereAt(i, j).tag != "Delete") {

					if (DoActivateGravity == true) {

						((SphereManager)SphereAt(i, j).GetComponent("SphereManager")).ActivateGravity(LandingPos, 5);
						// Update waits for this count to return to zero before shifting columns.
						FallingObjectCount++;
						LandingPos.y += UnitSpace;
						
					}
				}
			}
		}
		// For each group member, finds its grid cell, spawns a removal particle there, then hides
		// the cube.
		for (int i=0; i < GroupCount; i++) {

			for (int j=0; j<SphereGrid.length; j++)
			{
				for(int k=0; k<GridHeight; k++)
				{
					if(SphereGroup[i] == SphereAt(j, k))
					{
						GameObject Particle = (GameObject)Instantiate(SphereRemovalParticle, SphereAt(j, k).transform.position, SphereAt(j, k).transform.rotation);
					
						Particle.SetActive (true);

						Color[] colorkeys;
						Transform Sparks = Particle.transform.Find("Sparks");
						Transform Stars = Particle.transform.Find("Stars");


						colorkeys = ((ParticleAnimator)Stars.GetComponent (typeof(ParticleAnimator))).colorAnimation;

						// The cube colour is scaled by 5 for the particles. For set 4,
						// GetRandomColor stored the colour in _SpecColor, so it is read from there
						// instead.
						Color thecolor = SphereGroup[i].renderer.material.color*5;

						if (GUISettingss.selectionSet == 4) 	thecolor = SphereGroup[i].renderer.material.GetColor("_SpecColor"); 
						// Five colour keys fade alpha from 1 to 0.2; this needs the Stars animator
						// to have at least five keys.
						colorkeys[0] = thecolor; 		colorkeys[0].a = 1f;
						colorkeys[1] = thecolor; 		colorkeys[1].a = 0.8f;
						colorkeys[2] = thecolor; 		colorkeys[2].a = 0.6f;
						colorkeys[3] = thecolor; 		colorkeys[3].a = 0.4f;
						colorkeys[4] = thecolor; 		colorkeys[4].a = 0.2f;

						((ParticleAnimator)Stars.GetComponent (typeof(ParticleAnimator))).colorAnimation = colorkeys;
						((ParticleAnimator)Sparks.GetComponent (typeof(ParticleAnimator))).colorAnimation = colorkeys;

						// The particle lives 1.4 s, which also limits how long its pop sound can
						// play.
						Destroy(Particle, 1.4f);



						AudioSource ParticleSound = (AudioSource)Particle.GetComponent (typeof(AudioSource));
						// The integer Random.Range excludes its maximum, so the index runs 0..8
						// and PopSounds needs at least nine clips.
						ParticleSound.clip = PopSounds[Random.Range(0, 9)];
						ParticleSound.pitch = Random.Range(0.5f, 2);
						ParticleSound.volume = GUISettingss.volumeFX;
						ParticleSound.Play();
				
						// The cube is hidden rather than destroyed, keeping its slot so
						// ShiftColumns can count empty cells.
						SphereAt(j, k).SetActive (false);
					}
				}
			}
		}
		DoShift = true;
		StartCoroutine(AddPoints());
		SphereCount -= GroupCount;		
	}
	
	/// <summary>
	/// Works in two passes. The first removes every column whose cells are all inactive; the
	/// bottom-cell test is a quick filter, and i-- revisits the index after RemoveAt moves later
	/// columns left. The second slides every active cube to consecutive x positions from
	/// StartLocation.x, leaving y unchanged, and counts each move in SphereShiftCount. Returns the
	/// number of removed columns. Example: with column 1 of 0..3 empty, it is removed, and old
	/// columns 2 and 3 move to the first and second steps right of StartLocation.x.
	/// </summary>
	public int ShiftColumns() {
		int j = 0;
		int RemoveColumnCount = 0;
		
		// Reset so the count covers only moves started by this call.
		SphereShiftCount = 0;

		for (int i=0; i<SphereGrid.length; i++)
		{
			j=0;
			
			if (!SphereAt(i, 0).active)
			{
				for(int k=0; k<GridHeight;k++)	if (!SphereAt(i, k).active) j++;

				if(j == GridHeight)
				{
					SphereColumn(i).Clear();
					SphereGrid.RemoveAt(i);
					i--;
					RemoveColumnCount++;
				}
			}
		}
		
		//reset and set collumns
		float CurrentXPos = StartLocation.x;
		bool MadeActive;
		Vector3 pos;
		
		
		for (int i = 0; i < SphereGrid.length; i++)
		{
			MadeActive = false;
			
			for(int k=0; k<GridHeight;k++) {
				if (SphereAt(i, k).active) {
				
					pos=SphereAt(i, k).transform.position;
					pos.x = CurrentXPos;
				
					SphereManager TheObject = (SphereManager)SphereAt(i, k).GetComponent("SphereManager");
					TheObject.ActivateShift(pos, 5);
					SphereShiftCount++;
					MadeActive = true;
				}
			}
			// A column with no active cube does not advance x.
			if(MadeActive)
				CurrentXPos+=UnitSpace;

		}

		return RemoveColumnCount;
	}
	
	/// <summary>
	/// Adds ColumnCount full columns of GridHeight cubes on the right. x continues from the bottom
	/// cell of the last column, which keeps its position even when hidden. Each new column starts
	/// one UnitSpace above StartLocation.y. Update runs ShiftColumns right after this, which
	/// realigns the new columns.
	/// </summary>
	public void AppendColumns (int ColumnCount) {
		int OldLength = SphereGrid.length;
		
		// Growing length adds empty slots that the loop below fills.
		SphereGrid.length = SphereGrid.length + ColumnCount;
		
		// On an empty grid, the first new column lands one UnitSpace right of StartLocation.x; the
		// following ShiftColumns pulls it back.
		if (OldLength == 0) NextLocation = StartLocation;
		else NextLocation = SphereAt(OldLength - 1, 0).transform.position;
		
		for (int i = OldLength; i < SphereGrid.length; i++) {
			SphereGrid[i] = new UnityScript.Lang.Array();
			NextLocation.y = StartLocation.y;
			NextLocation.x += UnitSpace;
			
			for (int j = 0; j < GridHeight; j++) {
				NextLocation.y += UnitSpace;
				
				NewObject = (GameObject)Instantiate(cubesample, NextLocation, Quaternion.identity);
				NewObject.SetActive (true);
				GetRandomColor();
				NewObject.transform.position = NextLocation;
				NewObject.AddComponent("SphereManager");
				SphereColumn(i).Push(NewObject);
				SphereCount++;
			}
		}
	}
	
	[System.NonSerialized]
	public static bool resortFlag = false;

	bool prevRemoving;
	[System.NonSerialized]
	public static bool posted;


	public Transform radio;


	[System.NonSerialized]
	public static int movescounter;
	
	/// <summary>
	/// Runs the stages once per frame in order: pending removal, column shift once falls finish,
	/// end-of-removal detection, then column append.
	/// </summary>
	public void Update () {
		// resortFlag is cleared after one attempt even when ResortGrid returned early.
		if ( resortFlag == true ) {


			instructions.SetActive (false);
			ResortGrid();
			resortFlag = false;
			
		}
		
		if (DoShift && FallingObjectCount == 0 && SphereShiftCount == 0 ) {
		
			DoShift = false;
			int RemovedColumnCount = ShiftColumns();
			if (RemovedColumnCount > 0 && GUISettingss.anihilation == false) {
				
				NewColumns += RemovedColumnCount;
				DoAppend = true;
				
			}
			// With no column removed, the cached group is cleared here; CheckGameOver also clears
			// it.
			if (RemovedColumnCount == 0) {
				GroupCount = 0;
				SphereGroup = null;
			}
		
		}
		
		// prevRemoving holds the previous frame's IsRemoving. CheckGameOver therefore starts once,
		// on the frame after IsRemoving is cleared below, and only if no shift or append is
		// pending.
		if ( !IsRemoving && prevRemoving && !DoShift && !DoAppend ) StartCoroutine(CheckGameOver());
		prevRemoving = IsRemoving;
		
		if (!DoShift && SphereShiftCount == 0 && FallingObjectCount == 0) IsRemoving = false;
		
		// Appending waits only for shifts to finish; ShiftColumns then aligns the new columns.
		if ( GUISettingss.anihilation == false  && DoAppend && SphereShiftCount == 0) {
		
			DoAppend = false;
			AppendColumns(NewColumns);
			NewColumns = 0;
			ShiftColumns();
			
			
		}
	}
	
	public IEnumerator CheckGameOver () {
		
		int CheckRed = 0;
		int CheckGreen = 0;
		int CheckBlue = 0;
		int CheckYellow = 0;
		int CheckCyan = 0;
		int CheckMagenta = 0;
		int CheckOrange = 0;
		int CheckPurple = 0;
		int CheckGray = 0;
		
		// For each colour, every cube is tried as a seed until a cluster of two or more is found.
		// As a side effect, this overwrites SelectedObj, SphereGroup and GroupCount, so the hovered
		// group is dropped at the end and found again by the next hover.
		var Spheres = GameObject.FindGameObjectsWithTag("Red");
		if (Spheres.Length > 1) {
			for(int SphereCounter =0 ; SphereCounter < Spheres.Length; SphereCounter++) {
				SelectedObj = Spheres[SphereCounter];				
				CheckRed = FindClusterOfTag("Red");
				if( CheckRed > 1) {
					GroupCount = CheckRed;
					break;
				}
				CheckRed = 0;
			}
		} else {
			CheckRed = 0;
		}
		
		Spheres = GameObject.FindGameObjectsWithTag("Blue");
		if (Spheres.Length > 1) {
			for(int SphereCounter =0 ; SphereCounter < Spheres.Length; SphereCounter++) {
			SelectedObj = Spheres[SphereCounter];				
			CheckBlue = FindClusterOfTag("Blue");
				if( CheckBlue > 1) {
					GroupCount = CheckBlue;
					break;
				}
			CheckBlue = 0;
			}
		} else {
			CheckBlue = 0;
		}
		
		Spheres = GameObject.FindGameObjectsWithTag("Green");
		if (Spheres.Length > 1) {
			for(int SphereCounter =0 ; SphereCounter < Spheres.Length; SphereCounter++) {
			SelectedObj = Spheres[SphereCounter];				
			CheckGreen = FindClusterOfTag("Green");
				if( CheckGreen > 1) {
					GroupCount = CheckGreen;
					break;
				}
			CheckGreen = 0;
			}
		} else {
			CheckGreen = 0;
		}
		
		Spheres = GameObject.FindGameObjectsWithTag("Yellow");
		if (Spheres.Length > 1) {
			for(int SphereCounter =0 ; SphereCounter < Spheres.Length; SphereCounter++) {
			SelectedObj = Spheres[SphereCounter];				
			CheckYellow = FindClusterOfTag("Yellow");
				if( CheckYellow > 1) {
					GroupCount = CheckYellow;
					break;
				}
			CheckYellow = 0;
			}
		} else {
			CheckYellow = 0;
		}
		
		Spheres = GameObject.FindGameObjectsWithTag("Cyan");
		if (Spheres.Length > 1) {
			for(int SphereCounter =0 ; SphereCounter < Spheres.Length; SphereCounter++) {
			SelectedObj = Spheres[SphereCounter];
			CheckCyan = FindClusterOfTag("Cyan");
			
				if( CheckCyan > 1) {
					GroupCount = CheckCyan;
					break;
				}
			CheckCyan = 0;
			
			}
		} else {
			CheckCyan = 0;
		}
		
		Spheres = GameObject.FindGameObjectsWithTag("Magenta");
		if (Spheres.Length > 1) {
			for(int SphereCounter =0 ; SphereCounter < Spheres.Length; SphereCounter++) {
			SelectedObj = Spheres[SphereCounter];				
			CheckMagenta = FindClusterOfTag("Magenta");
				if( CheckMagenta > 1) {
					GroupCount = CheckMagenta;
					break;
				}
			CheckMagenta = 0;
			}
		} else {
			CheckMagenta = 0;
		}
		
		Spheres = GameObject.FindGameObjectsWithTag("Orange");
		if (Spheres.Length > 1) {
			for(  int SphereCounter =0 ; SphereCounter < Spheres.Length; SphereCounter++) {
				SelectedObj = Spheres[SphereCounter];				
				CheckOrange = FindClusterOfTag("Orange");
				if( CheckOrange > 1) {
					GroupCount = CheckOrange;
					break;
				}
				CheckOrange = 0;
			}
		} else {
			CheckOrange = 0;
		}
		
		Spheres = GameObject.FindGameObjectsWithTag("Purple");
		if (Spheres.Length > 1) {
			for(int SphereCounter =0 ; SphereCounter < Spheres.Length; SphereCounter++) {
			SelectedObj = Spheres[SphereCounter];				
			CheckPurple = FindClusterOfTag("Purple");
				if( CheckPurple > 1) {
					GroupCount = CheckPurple;
					break;
				}
			CheckPurple = 0;
			}
		} else {
			CheckPurple = 0;
		}
		
		Spheres = GameObject.FindGameObjectsWithTag("Gray");
		if (Spheres.Length > 1) {
			for(int SphereCounter =0 ; SphereCounter < Spheres.Length; SphereCounter++) {
			SelectedObj = Spheres[SphereCounter];				
			CheckGray = FindClusterOfTag("Gray");
				if ( CheckGray > 1) {
					GroupCount = CheckGray;
					break;
				}
			CheckGray = 0;
			}
		} else {
			CheckGray = 0;
		}
		
		GroupCount = 0;
		SphereGroup = null;
		
		// No colour has a cluster of two or more, so no move remains. In annihilation mode, an
		// empty board counts as cleared and earns 5000 points.
		if ( CheckRed < 2 && CheckGreen < 2 && CheckBlue < 2 && CheckYellow < 2 && CheckCyan < 2 && CheckMagenta < 2 && CheckOrange < 2 && CheckPurple < 2 && CheckGray < 2) {
			GameOver = true;

						AudioDevice.clip = finish;
			AudioDevice.volume = GUISettingss.volumeFX;
			AudioDevice.Play();

			if (GUISettingss.anihilation == true) {
				if (SphereCount > 0 ) GameOverBanner.SetActive(true);
					else {
							GameClearedBanner.SetActive(true);
							Score += 5000;
							ScoreBox.guiText.text = "Score : " + Score;
					}
			} else GameOverBanner.SetActive(true);

			radio.audio.Stop();

			// After 3 seconds, an unlocked game loads "Scores" unless relaxmode is on, in which
			// case the scene stays; otherwise it loads "About".
			yield return new WaitForSeconds(3);

			if (GUIAbout.unlocked)
			{
				if (GUISettingss.relaxmode == false) Application.LoadLevel("Scores");
			}
			
			else Application.LoadLevel("About");

		}
		// Counts each finished removal. From the 20th onward, the game loads "About" unless
		// GUIAbout.unlocked is set or koins is positive. At exactly the 20th, with koins and no
		// charge yet, it starts checkPPPRegister.
		movescounter ++;
		if (movescounter > 19) {
			if (GUIAbout.unlocked == true || GUIAbout.koins>0) {

				if(GUIAbout.coincharged == false && GUIAbout.koins > 0 && movescounter == 20) StartCoroutine(checkPPPRegister());
				}
			else Application.LoadLevel("About");
		}
	
	}

	public AudioClip koin;
	public AudioClip finish;

	/// <summary>
	/// ColorBase is drawn from 0..colorrange-1 and picks both the cubecolors entry and the tag, so
	/// cubecolors must follow the order Red, Blue, Green, Yellow, Cyan, Magenta, Orange, Purple,
	/// Gray. Set 2 darkens the colour to 70%. Set 4 writes it to _SpecColor with alpha 0 and leaves
	/// the main colour alone.
	/// </summary>
	public void GetRandomColor() {
	
		// Returns without changes when NewObject is null.
		if (NewObject == null) return;
		
		int ColorBase = Random.Range(0,colorrange );

			if (GUISettingss.selectionSet == 0) NewObject.renderer.material.color = cubecolors[ColorBase];
			if (GUISettingss.selectionSet == 1) NewObject.renderer.material.color = cubecolors[ColorBase];
			if (GUISettingss.selectionSet == 3) NewObject.renderer.material.color = cubecolors[ColorBase];
			if (GUISettingss.selectionSet == 2) NewObject.renderer.material.color = cubecolors[ColorBase]*0.7f;
			if (GUISettingss.selectionSet == 4) {
				Color temp = cubecolors[ColorBase];
				temp.a = 0;
				NewObject.renderer.material.SetColor("_SpecColor",temp);
			}
		switch (ColorBase) {
			
			
			
			case 0:
				NewObject.tag = "Red";
				break; case 1:
				NewObject.tag = "Blue";
				break; case 2:
				NewObject.tag = "Green";
				break; case 3:
				NewObject.tag = "Yellow";
				break; case 4:
				NewObject.tag = "Cyan";
				break; case 5:
				NewObject.tag = "Magenta";
				break; case 6:
				NewObject.tag = "Orange";
				break; case 7:
				NewObject.tag = "Purple";
				break; case 8:
				NewObject.tag = "Gray";
				break;
		}
	}
	
	/// <summary>
	/// Posts an id and PlayIntroSound.thecode to GUIAbout.thepaddress, then reads a result string
	/// and a count from the reply. A failed request sets theresult to "Error", which zeroes koins.
	/// If the result equals GUIAbout.getMacAddress(), a count below 1 zeroes koins; otherwise the
	/// same fields go to GUIAbout.theppaddress, and on success koins becomes count - 1, coincharged
	/// is set and the coin sound plays.
	/// </summary>
	public IEnumerator checkPPPRegister() {
		
		string theresult = string.Empty;
		
		int tempkoins = 0;
		
		WWWForm myform = new WWWForm();
		myform.AddField("id", "null");
		myform.AddField("Key", (string)PlayIntroSound.thecode);
		WWW macaddress_post = new WWW(GUIAbout.thepaddress, myform);
		
		yield return macaddress_post;
		
		if (string.IsNullOrEmpty(macaddress_post.error))
		{
			theresult = macaddress_post.text;
			
			if (theresult != null && theresult != string.Empty) {
				// Example: the reply "a<br>b<br>3" becomes "a>b>3" and splits into "a", "b", "3",
				// giving result "b" and count 3.
				theresult = theresult.Replace("<br", string.Empty);
				string[] lines = theresult.Split('>');
				theresult = lines[1];
				tempkoins = int.Parse(lines[2]);
			}
		} else {
			theresult = "Error";
		}
		
		// Retried once after 2 seconds, only when theresult is still null.
		if (theresult == null)
		{
			yield return new WaitForSeconds(2);
			
			WWW macaddress_post2 = new WWW(GUIAbout.thepaddress, myform);
			
			yield return macaddress_post2;
			
			if (string.IsNullOrEmpty(macaddress_post2.error))
			{
				theresult = macaddress_post2.text;
				
				if (theresult != null && theresult != string.Empty) {
					theresult = theresult.Replace("<br", string.Empty);
					string[] lines = theresult.Split('>');
					theresult = lines[1];
					tempkoins = int.Parse(lines[2]);
				}
			} else {
				theresult = "Error";
			}
		}
		
		if (theresult == "Error") GUIAbout.koins = 0;
		
		string themacaddress = GUIAbout.getMacAddress();
		if (theresult == themacaddress) {
			if (tempkoins < 1) GUIAbout.koins = 0;
			else {

				myform = new WWWForm();
				myform.AddField("id", "null");
				myform.AddField("Key", (string)PlayIntroSound.thecode);
				macaddress_post = new WWW(GUIAbout.theppaddress, myform);
				
				yield return macaddress_post;
				
				if (string.IsNullOrEmpty(macaddress_post.error))
				{
					GUIAbout.koins = tempkoins - 1;
					GUIAbout.coincharged = true;
					AudioDevice.clip = koin;
					AudioDevice.volume = GUISettingss.volumeFX;
					AudioDevice.Play();
				}
			}
		}
		
	}

	/// <summary>
	/// Grows GridWidth and GridHeight, adds Y cubes on top of each existing column, then adds X
	/// full-height columns through AppendColumns, which reads the new GridHeight.
	/// </summary>
	public void ResizeGrid (int X, int Y) {
		
		int oldw = GridWidth;
		int oldh = GridHeight;
		int FillWidth = 0;
		Vector3 newpos = Vector3.zero;
		GridWidth+= X;
		GridHeight+= Y;
		
		for (int w = 0; w < oldw; w++) {
			
			//fill check
			FillWidth = SphereColumn(w).length + Y;
			for (int h = 0; h < FillWidth; h++) {
				
				// newpos follows the last active cube in the old rows, so each added cube sits one
				// UnitSpace above the previous one. Example: with the top active cube at y 5 and Y
				// 2, new cubes go to 7.5 and 10.
				if (h < oldh && SphereAt(w, h).active == true) newpos = SphereAt(w, h).transform.position;
				if (h >= oldh) {
					newpos.y += UnitSpace;
					NewObject = (GameObject)Instantiate(cubesample, newpos, Quaternion.identity);
					NewObject.SetActive (true);
					GetRandomColor();
					NewObject.transform.position = newpos;
					NewObject.AddComponent("SphereManager");
					// The cube is hidden after its tag and colour are set, so it stays out of
					// FindGameObjectsWithTag results while SphereCount still counts it.
					NewObject.SetActive(false);
					SphereColumn(w).Push(NewObject);
					SphereCount++;
				}
			}
		}
		AppendColumns(X);
	
	}
}
