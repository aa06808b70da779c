/*
 * Loads every menu sprite, animation frame set and song clip in Awake and keeps them in public
 * lookups that other scripts read by key. Sprites come from a resolution folder picked by screen
 * width, and the song clips come from one fixed folder. Single sprites go into sprites, frame
 * sequences cut from packed sheets go into spritesArrays, and each clip array holds five songs.
 * GetInstance returns the shared instance, finding one in the scene or creating one, so the
 * lookups are filled before a caller uses them.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class SpriteManager : MonoBehaviour {

	/// <summary>
	/// Single sprites keyed by short names. A key can differ from its asset file: share_bg loads
	/// share1, so callers must use the key. A missing asset is stored as a null value under its
	/// key, because Resources.Load returns null rather than throwing.
	/// </summary>
	public Dictionary<string, Sprite> 		sprites; 
	/// <summary>
	/// Frame sequences in playback order, keyed by animation name and built once in Awake.
	/// </summary>
	public Dictionary<string, Sprite[]> 	spritesArrays; 
	/// <summary>
	/// Each clip array gets five clips from the Songs folder in Awake, numbered 1 to 5 in file
	/// order.
	/// </summary>
	public AudioClip[] nabehRhino;
	public AudioClip[] nabehBear;
	public AudioClip[] nabehBull;
	
	/// <summary>
	/// Cached instance for GetInstance. Awake does not set it, so the FindObjectOfType search on
	/// the first call picks up a scene instance.
	/// </summary>
	private static SpriteManager manager;


	// Use this for initialization
	void Awake () {
		// Widths above 1900 pixels load from the HD folder and anything else from SD; 1920 gives
		// HD and 1280 gives SD. Both folders need the same asset names, because every sprite path
		// below is built from this prefix.
		string resolution = "SD";
		if(Screen.width > 1900) resolution = "HD";
		// Both dictionaries are created fresh on each Awake, and Add throws on a duplicate key, so
		// each key may appear only once in this method.
		sprites = new Dictionary<string, Sprite>(); //initialize dictionary
		
		//Load all menu sprites
		sprites.Add("headphones", 	Resources.Load<Sprite>(resolution+"/Menu/headphones"));
		sprites.Add("badge", 		Resources.Load<Sprite>(resolution+"/Menu/badge"));
		sprites.Add("particles", 	Resources.Load<Sprite>(resolution+"/Menu/particles"));
		sprites.Add("menu_rect", 	Resources.Load<Sprite>(resolution+"/Menu/menu_rect"));
		sprites.Add("facebook", 	Resources.Load<Sprite>(resolution+"/Menu/facebook"));
		sprites.Add("twitter", 		Resources.Load<Sprite>(resolution+"/Menu/twitter"));
		sprites.Add("mute", 		Resources.Load<Sprite>(resolution+"/Menu/mute"));
		sprites.Add("bear_bio", 	Resources.Load<Sprite>(resolution+"/Menu/bear_bio"));
		sprites.Add("bull_bio", 	Resources.Load<Sprite>(resolution+"/Menu/bull_bio"));
		sprites.Add("rhino_bio", 	Resources.Load<Sprite>(resolution+"/Menu/rhino_bio"));
		sprites.Add("play", 		Resources.Load<Sprite>(resolution+"/Menu/play"));
		sprites.Add("credits_names",Resources.Load<Sprite>(resolution+"/Menu/credits_names"));
		sprites.Add("credits_content",Resources.Load<Sprite>(resolution+"/Menu/credits_content"));
		sprites.Add("credits_title",Resources.Load<Sprite>(resolution+"/Menu/credits_title"));
		sprites.Add("shuffle_bubble",Resources.Load<Sprite>(resolution+"/Menu/shuffle_bubble"));
		sprites.Add("shuffle_text",	Resources.Load<Sprite>(resolution+"/Menu/shuffle_text"));
		sprites.Add("select_rect",	Resources.Load<Sprite>(resolution+"/Menu/select_rect"));
		sprites.Add("rateBG",		Resources.Load<Sprite>(resolution+"/Menu/rateBG"));
		sprites.Add("rateBG2",		Resources.Load<Sprite>(resolution+"/Menu/rateBG2"));
		sprites.Add("rateFist",		Resources.Load<Sprite>(resolution+"/Menu/rateFist"));
		sprites.Add("rateFistBG",	Resources.Load<Sprite>(resolution+"/Menu/rateFistBG"));
		sprites.Add("rateText",		Resources.Load<Sprite>(resolution+"/Menu/rateText"));
		sprites.Add("again",		Resources.Load<Sprite>(resolution+"/Menu/again"));
		sprites.Add("star",			Resources.Load<Sprite>(resolution+"/Menu/star"));
		sprites.Add("offbeat",		Resources.Load<Sprite>(resolution+"/Menu/offbeat"));
		sprites.Add("mutewarning",	Resources.Load<Sprite>(resolution+"/Menu/mutewarning"));
		sprites.Add("badgePG",		Resources.Load<Sprite>(resolution+"/Menu/badgePG"));
		sprites.Add("own_it",		Resources.Load<Sprite>(resolution+"/Menu/own_it"));
		sprites.Add("badge_text",	Resources.Load<Sprite>(resolution+"/Menu/badge_text"));
		sprites.Add("share_bg",		Resources.Load<Sprite>(resolution+"/Menu/share1"));
		sprites.Add("share_bg2",	Resources.Load<Sprite>(resolution+"/Menu/share2"));
		sprites.Add("share_text",	Resources.Load<Sprite>(resolution+"/Menu/Tshare"));

		//Load selection animations
		sprites.Add("back",			Resources.Load<Sprite>(resolution+"/Menu/back"));
		sprites.Add("bull_select",	Resources.Load<Sprite>(resolution+"/Bull/bull_select"));
		sprites.Add("bull_locked",	Resources.Load<Sprite>(resolution+"/Bull/bull_locked"));
		sprites.Add("bear_select",	Resources.Load<Sprite>(resolution+"/Bear/bear_select"));
		sprites.Add("bear_locked",	Resources.Load<Sprite>(resolution+"/Bear/bear_locked"));
		sprites.Add("rhino_select",	Resources.Load<Sprite>(resolution+"/Rhino/rhino_select"));
		
		sprites.Add("bull_over",	Resources.Load<Sprite>(resolution+"/Bull/bull_over"));
		sprites.Add("bear_over",	Resources.Load<Sprite>(resolution+"/Bear/bear_over"));
		sprites.Add("rhino_over",	Resources.Load<Sprite>(resolution+"/Rhino/rhino_over"));
		spritesArrays = new Dictionary<string, Sprite[]>(); //initialize dictionary

		//Load Sprite Sheets
		Sprite[] bunny_sheet 	= Resources.LoadAll<Sprite>(resolution+"/Bunnies/bunny_sheet");
		spritesArrays.Add("sound", Resources.LoadAll<Sprite>(resolution+"/Menu/sound"));
		spritesArrays.Add("bunny_death", new Sprite[]{bunny_sheet[5], bunny_sheet[6], bunny_sheet[7]});
		spritesArrays.Add("bunny_jump", new Sprite[]{bunny_sheet[0], bunny_sheet[1], bunny_sheet[2], bunny_sheet[3], bunny_sheet[4]});
		Sprite[] bunny_kill = new Sprite[22];
		// Copies 22 frames starting at index 8, so bunny_kill[0] is bunny_sheet[8] and
		// bunny_kill[21] is bunny_sheet[29].
		for(int i=0; i<22; ++i){
			bunny_kill[i] = bunny_sheet[8+i];
		}
		spritesArrays.Add("bunny_kill", bunny_kill);
		sprites.Add("bunny_stand", bunny_sheet[30]);
		
		
		// All three animal sheets share one layout: 0 to 5 dance, 6 to 10 normal moves and 11 to
		// 31 double moves. Each sheet therefore needs at least 32 sprites.
		Sprite[] rhino_sheet = Resources.LoadAll<Sprite>(resolution+"/Rhino/rhino_sheet");
		Sprite[] bear_sheet	 = Resources.LoadAll<Sprite>(resolution+"/Bear/bear_sheet");
		Sprite[] bull_sheet	 = Resources.LoadAll<Sprite>(resolution+"/Bull/bull_sheet");
		
		Sprite[] rhino_dance = new Sprite[]{rhino_sheet[0], rhino_sheet[1], rhino_sheet[2], rhino_sheet[3], rhino_sheet[4], rhino_sheet[5]}; 
		Sprite[] bear_dance = new Sprite[]{bear_sheet[0], bear_sheet[1], bear_sheet[2], bear_sheet[3], bear_sheet[4], bear_sheet[5]}; 
		Sprite[] bull_dance = new Sprite[]{bull_sheet[0], bull_sheet[1], bull_sheet[2], bull_sheet[3], bull_sheet[4], bull_sheet[5]}; 

		
		// Pre-dance sequences are whole sheets taken in the order LoadAll returns them, unlike the
		// dance frames, which are picked by index.
		spritesArrays.Add("bull_dance_pre", Resources.LoadAll<Sprite>(resolution+"/Bull/bull_dance_pre")); 
		spritesArrays.Add("bull_dance", bull_dance); 
		spritesArrays.Add("bear_dance_pre", Resources.LoadAll<Sprite>(resolution+"/Bear/bear_dance_pre")); 
		spritesArrays.Add("bear_dance", bear_dance); 
		spritesArrays.Add("rhino_dance_pre", Resources.LoadAll<Sprite>(resolution+"/Rhino/rhino_dance_pre")); 
		spritesArrays.Add("rhino_dance", rhino_dance); 
		
		// Frames are stored back to front, so playback starts at sheet index 10 and ends at 6.
		Sprite[] bear_moves_normal = new Sprite[5]; //6-10
		bear_moves_normal[0]=bear_sheet[10];
		bear_moves_normal[1]=bear_sheet[9];
		bear_moves_normal[2]=bear_sheet[8];
		bear_moves_normal[3]=bear_sheet[7];
		bear_moves_normal[4]=bear_sheet[6];
		spritesArrays.Add("bear_moves_normal", bear_moves_normal); 
		
		Sprite[] rhino_moves_normal = new Sprite[5]; //6-10
		rhino_moves_normal[0]=rhino_sheet[10];
		rhino_moves_normal[1]=rhino_sheet[9];
		rhino_moves_normal[2]=rhino_sheet[8];
		rhino_moves_normal[3]=rhino_sheet[7];
		rhino_moves_normal[4]=rhino_sheet[6];
		spritesArrays.Add("rhino_moves_normal", rhino_moves_normal); 

		Sprite[] bull_moves_normal = new Sprite[5]; //6-10
		bull_moves_normal[0]=bull_sheet[10];
		bull_moves_normal[1]=bull_sheet[9];
		bull_moves_normal[2]=bull_sheet[8];
		bull_moves_normal[3]=bull_sheet[7];
		bull_moves_normal[4]=bull_sheet[6];
		spritesArrays.Add("bull_moves_normal", bull_moves_normal); 
		// The 21 double-move frames follow a fixed non-sequential order from index 31 down to 11.
		// The same order is repeated for all three animals, so a change for one sheet must be made
		// in all three.
		Sprite[] rhino_moves_double = new Sprite[21]{
			rhino_sheet[31],rhino_sheet[30],rhino_sheet[28],rhino_sheet[29],rhino_sheet[27],rhino_sheet[25],rhino_sheet[26],rhino_sheet[21],
			rhino_sheet[24],rhino_sheet[22],rhino_sheet[23],rhino_sheet[20],rhino_sheet[16],rhino_sheet[19],rhino_sheet[17],rhino_sheet[18],
			rhino_sheet[12],rhino_sheet[14],rhino_sheet[15],rhino_sheet[13],rhino_sheet[11]
		}; 

		Sprite[] bear_moves_double = new Sprite[21]{
			bear_sheet[31],bear_sheet[30],bear_sheet[28],bear_sheet[29],bear_sheet[27],bear_sheet[25],bear_sheet[26],bear_sheet[21],
			bear_sheet[24],bear_sheet[22],bear_sheet[23],bear_sheet[20],bear_sheet[16],bear_sheet[19],bear_sheet[17],bear_sheet[18],
			bear_sheet[12],bear_sheet[14],bear_sheet[15],bear_sheet[13],bear_sheet[11]
		}; 

		Sprite[] bull_moves_double = new Sprite[21]{
			bull_sheet[31],bull_sheet[30],bull_sheet[28],bull_sheet[29],bull_sheet[27],bull_sheet[25],bull_sheet[26],bull_sheet[21],
			bull_sheet[24],bull_sheet[22],bull_sheet[23],bull_sheet[20],bull_sheet[16],bull_sheet[19],bull_sheet[17],bull_sheet[18],
			bull_sheet[12],bull_sheet[14],bull_sheet[15],bull_sheet[13],bull_sheet[11]
		}; 
		
		spritesArrays.Add("rhino_moves_double", rhino_moves_double); 
		spritesArrays.Add("bear_moves_double", bear_moves_double); 
		spritesArrays.Add("bull_moves_double", bull_moves_double); 
		
		
		// Clips load from the same Songs folder at every resolution.
		nabehRhino = new AudioClip[5];
		nabehRhino[0] = 	Resources.Load<AudioClip>("Songs/1_nabeh_90");
		nabehRhino[1] = 	Resources.Load<AudioClip>("Songs/2_nabeh_90");
		nabehRhino[2] = 	Resources.Load<AudioClip>("Songs/3_nabeh_90");
		nabehRhino[3] = 	Resources.Load<AudioClip>("Songs/4_nabeh_90");
		nabehRhino[4] = 	Resources.Load<AudioClip>("Songs/5_nabeh_90");
		for(int i=0; i<5; ++i){
		}
		nabehBear = new AudioClip[5];
		nabehBear[0] = 		Resources.Load<AudioClip>("Songs/1_nabeh_125");
		nabehBear[1] = 	Resources.Load<AudioClip>("Songs/2_nabeh_125");
		nabehBear[2] = 	Resources.Load<AudioClip>("Songs/3_nabeh_125");
		nabehBear[3] = 	Resources.Load<AudioClip>("Songs/4_nabeh_125");
		nabehBear[4] = 	Resources.Load<AudioClip>("Songs/5_nabeh_125");
		for(int i=0; i<5; ++i){
		}
		nabehBull = new AudioClip[5];
		nabehBull[0] = 		Resources.Load<AudioClip>("Songs/1_nabeh_160");
		nabehBull[1] = 	Resources.Load<AudioClip>("Songs/2_nabeh_160");
		nabehBull[2] = 	Resources.Load<AudioClip>("Songs/3_nabeh_160");
		nabehBull[3] = 	Resources.Load<AudioClip>("Songs/4_nabeh_160");
		nabehBull[4] = 	Resources.Load<AudioClip>("Songs/5_nabeh_160");
		for(int i=0; i<5; ++i){
		}
	}
	
	// Use this for initialization
	void Start () {  
	} 
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Looks up the instance only while the cached reference is null. Under Unity's equality a
	/// destroyed instance also compares equal to null, so it is replaced on the next call.
	/// </summary>
	public static SpriteManager GetInstance()
	{
		// If there is no SpriteManager
		if (manager == null)
		{
			// Assign manager property for the first time
			manager = FindObjectOfType(typeof(SpriteManager)) as SpriteManager;
			
			if (manager == null)
			{
				// With no instance in the scene, a new object is made. AddComponent runs the new
				// component's Awake immediately, so the returned manager already has its
				// dictionaries filled.
				manager = new GameObject("SpriteManager").AddComponent<SpriteManager>();
			}
			
			// We want this object to persist across level changes; that is only allowed in play
			// mode, and SpriteLoad also asks for the manager in the editor.
			if (Application.isPlaying)
				DontDestroyOnLoad(manager);
		}
		return manager;
	}
}
