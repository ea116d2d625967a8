/*
 * Drives a character status screen: one shared instance, built from a UI prefab, fills a header, a
 * skill panel, a status page, an optional sync-rate page and a story page from the character
 * tables and the character's own data, then scales the layer in. The static Show and
 * ShowOtherPlayer methods create the UI when needed and call ShowStatue, which resets paging, runs
 * LoadStatue to fill every panel and starts the scale-in. Several coroutines wait for that scale
 * to finish before they reveal pages, the background effect, the story lines and the heart cycle.
 * Paging slides the status, sync and story panels 1100 units per step, from buttons or from a drag
 * handle. The back button first closes any open description popup and only then destroys the
 * layer, while a share flow posts a captioned screenshot through the Facebook SDK and reports the
 * share to the game server.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Facebook.Unity;

public class AS_CharStatusClass : MonoBehaviour 
{
	public bool debugMode;
	public int debugUID = 1;	
	
	/// <summary>
	/// True for the player's own character; HeartButton does nothing when this is false.
	/// </summary>
	bool isSelfChar;
	/// <summary>
	/// Set to 0 when the screen is opened from a bare AS_CharData, so lock, heart and share calls
	/// then use UID 0.
	/// </summary>
	int charUID;
	int charID;
	
	public  GameObject		CharStatusLayer;
	UIFadeInOut				CharStatusFadeInOut;

	UIFadeInOut				StatusFadeInOut;
	UIFadeInOut				Story1FadeInOut;
	UIFadeInOut				Story2FadeInOut;

	GameObject				NextButtonLayer;
	GameObject				LastButtonLayer;

	/// <summary>
	/// Current page index: 0 is the status page, and each step slides every panel by 1100 units.
	/// </summary>
	int						curPage = 0;
	/// <summary>
	/// Last page index: 2 when the sync-rate UI is enabled (status, sync, story) and 1 otherwise
	/// (status, story).
	/// </summary>
	int						MaxPage = 1;

	public GameObject		HeaderLayer;
	
	GameObject				AreaSkill;
	GameObject				Ability;

	GameObject				SkillLayer;

	tk2dTextMesh			TextMeshSkLevel;

	GameObject				StatusPage;
	tk2dSprite				SpriteType;
	TextMesh				TextMeshSeries;
	tk2dTextMesh			TextMeshValue;
	tk2dTextMesh[]			TextMeshSync = new tk2dTextMesh[4];
	tk2dTextMesh			TextMeshBreak;
	tk2dTextMesh			TextMeshLevel;
	tk2dTextMesh			TextMeshExp;
	GameObject				ExpBarCover;

	GameObject				CharHeartLayer;
	GameObject				HeartLayer;
	GameObject				HeartCover;
	tk2dTextMesh			TextMeshHeart;
	/// <summary>
	/// Set by ValiHeart and read by HeartEffect, which alternates the heart text between this level
	/// and the percent.
	/// </summary>
	int						HeartLevel;
	/// <summary>
	/// Progress toward the next heart level as 0 to 100, or -1 at the top level, which is shown as
	/// "MAX".
	/// </summary>
	int						HeartPercent;

	GameObject				StoryPage1;
	TextMesh				TextMeshStory1;
	tk2dUIScrollableArea	ScrollableArea;

	GameObject					DummyBG;
	GameObject					DummyMonster;
	GameObject					DummyShadow;

	GameObject					CharBG;

	/// <summary>
	/// Layout positions captured at the end of calcLayerSize, after the screen-height shift; only
	/// their z values are reused when placing the background and character.
	/// </summary>
	Vector3						OrgBG;
	Vector3						OrgMonster;
	Vector3						OrgShadow;

	GameObject					BGEffect;
	/// <summary>
	/// Indexed by charDefine.element1 in LoadStatue; indices 0 and 4 both name the light
	/// background.
	/// </summary>
	string[]					eleBG = {	"Gamebg_ele-light" ,
											"Gamebg_ele-fire",
											"Gamebg_ele-water",
											"Gamebg_ele-wood",
											"Gamebg_ele-light",
											"Gamebg_ele-dark"};
	/// <summary>
	/// Particle prefab names indexed the same way as eleBG; a "02" suffix is appended for spCard 2
	/// characters.
	/// </summary>
	string[]					BGEff = {
											"BG_Particle_light" ,
											"BG_Particle_fire",
											"BG_Particle_water",
											"BG_Particle_Wood",
											"BG_Particle_light",
											"BG_Particle_Dark"};
	/// <summary>
	/// Both start at -1 so the first load always builds a background and effect; later loads
	/// rebuild them only when the element changes.
	/// </summary>
	int							curBGID = -1;
	int							curBGEffID = -1;

	GameObject					DragArea;

	GameObject					DesType;
	UIFadeInOut					DesTypeFadeInOut;
	GameObject					DesTerrian;
	UIFadeInOut					DesTerrianFadeInOut;
	GameObject					DesSync;
	UIFadeInOut					DesSyncFadeInOut;
	GameObject					DesAbility;
	UIFadeInOut					DesAbilityFadeInOut;

	/// <summary>
	/// Set while the drag handle is held; Update compares the handle's x against DragOrgPos to turn
	/// a drag into one page change.
	/// </summary>
	bool						DragDown = false;
	Vector3						DragOrgPos;

	GameObject					DragButton;

	/// <summary>
	/// False until LoadCharFull has received the full-size texture; BackButton is ignored until
	/// then.
	/// </summary>
	bool						LoadCharComplete;
	AS_LockCharCallback			LockCharCallBack;

	GameObject					shareButton;
	GameObject					backButton;
	GameObject					FBCaption;
	TextMesh					CaptionText;

	TouchScreenKeyboard			keyboard;
	/// <summary>
	/// Caption typed for the share post; the OK and cancel buttons set the two flags, screenShotFB
	/// polls them and resets both when it ends.
	/// </summary>
	string						strOutput = string.Empty;
	bool						bFBOK = false;
	bool						bFBCancel = false;

	int							DownloadError;
	bool						DownloadComplete;

	tk2dSpriteCollectionData	CollectionData;

	/// <summary>
	/// Wrap widths for the terrain, ability and story text; LoadStatue raises them to 18, 22 and 24
	/// for Korean, and nothing in this class lowers them again.
	/// </summary>
	int							TerrainDesTxtLimit = 12;
	int							SkillDesTxtLimit = 18;
	int							StoryTxtLimit = 19;
	/// <summary>
	/// Set in Awake and cleared in OnDestroy and DestroyUI; the static Show methods create the UI
	/// whenever it is null.
	/// </summary>
	public static AS_CharStatusClass instance;

	/// <summary>
	/// Starts true so an Escape press that is still held while the screen opens does not close it;
	/// any frame without a fresh Escape press clears it.
	/// </summary>
	bool						IsBackButtonDown = true;

	/// <summary>
	/// Caches the prefab's children by path, so the names and nesting passed to Find must match the
	/// prefab or the lookups fail.
	/// </summary>
	void Awake()
	{
		instance = this;
		
		CharStatusFadeInOut = CharStatusLayer.GetComponent<UIFadeInOut> ();

		HeaderLayer = CharStatusLayer.transform.Find("Header").gameObject;	
		AreaSkill = HeaderLayer.transform.Find("AreaSkill").gameObject;
		Ability = HeaderLayer.transform.Find ("Ability").gameObject;
		// The ability header is hidden for good here when abilities are disabled globally;
		// LoadStatue also hides it per character.
		Ability.SetActive (AS_GlobalData.Instance.abilityEnabled);

		Transform tf = CharStatusLayer.transform.Find("Skill");
		SkillLayer = tf.gameObject;
		TextMeshSkLevel = tf.Find("SkillLevel").GetComponent<tk2dTextMesh>();

		shareButton = tf.Find("ShareButton").gameObject;

		tf = CharStatusLayer.transform.Find("Status");
		StatusPage = tf.gameObject;
		SpriteType = tf.Find("Grade").GetComponent<tk2dSprite>();
		TextMeshSeries = tf.Find("Series").GetComponent<TextMesh>();
		TextMeshValue = tf.Find("Value").GetComponent<tk2dTextMesh>();
		TextMeshSync [0] = tf.Find ("SyncRateHp").GetComponent<tk2dTextMesh> ();
		TextMeshSync [1] = tf.Find ("SyncRateAtk").GetComponent<tk2dTextMesh> ();
		TextMeshSync [2] = tf.Find ("SyncRateDef").GetComponent<tk2dTextMesh> ();
		TextMeshSync [3] = tf.Find ("SyncRateHel").GetComponent<tk2dTextMesh> ();
		TextMeshBreak = tf.Find("SyncRateBreak").GetComponent<tk2dTextMesh>();
		TextMeshLevel = tf.Find("Level").GetComponent<tk2dTextMesh>();
		// With the sync-rate layout the level value and its label move together by (250, -60) so
		// they stay aligned.
		if (AS_GlobalData.Instance.syncRateUIEnabled)
		{
			TextMeshLevel.transform.localPosition += new Vector3(250f, -60f, 0f);
			tf.Find("TypeLevel").localPosition += new Vector3(250f, -60f, 0f);
		}
		TextMeshExp = tf.Find("Exp").GetComponent<tk2dTextMesh>();
		ExpBarCover = tf.Find("ExpBarCover").gameObject;
		// The next-level exp text and its label are shown only in the layout without sync rate.
		TextMeshExp.gameObject.SetActive(AS_GlobalData.Instance.syncRateUIEnabled == false);
		tf.Find("TypeExp").gameObject.SetActive(AS_GlobalData.Instance.syncRateUIEnabled == false);

		StatusFadeInOut = tf.GetComponent<UIFadeInOut> ();

		// Swaps the series background for the sync-rate layout and shows the sync-rate grid only
		// in that layout.
		tf.Find("SeriesBGNew").gameObject.SetActive(AS_GlobalData.Instance.syncRateUIEnabled);
		tf.Find("SeriesBG").gameObject.SetActive(AS_GlobalData.Instance.syncRateUIEnabled == false);
		tf.Find("SyncRateBG").gameObject.SetActive(AS_GlobalData.Instance.syncRateUIEnabled);

		if (AS_GlobalData.Instance.syncRateUIEnabled)
		{
			TextMeshSeries.transform.localPosition += new Vector3(50f, -85f, 0f);
			tf.Find("Grade").localPosition += new Vector3(0f, -108f, 0f);
		}

		HeartLayer = tf.Find("HeartLayer").gameObject;
		TextMeshHeart = HeartLayer.GetComponent<tk2dTextMesh> ();
		HeartCover = HeartLayer.transform.Find ("Cover/Mask").gameObject;

		StoryPage1 = CharStatusLayer.transform.Find("Story1").gameObject;
		Story1FadeInOut = StoryPage1.GetComponent<UIFadeInOut> ();
		TextMeshStory1 = StoryPage1.transform.Find("Msg").GetComponent<TextMesh>();
		ScrollableArea = StoryPage1.transform.Find("ScrollableArea").GetComponent<tk2dUIScrollableArea>();

		DummyBG = CharStatusLayer.transform.Find("CharBG").gameObject;
		DummyMonster = CharStatusLayer.transform.Find("CharPos/CharFull").gameObject;
		DummyShadow = CharStatusLayer.transform.Find("CharPos/CharFullShadow").gameObject;

		DragArea = CharStatusLayer.transform.Find("DragArea").gameObject;
		DragButton = DragArea.transform.Find("DraggableButton").gameObject;
		NextButtonLayer = DragArea.transform.Find("NextButton").gameObject;
		LastButtonLayer = DragArea.transform.Find("LastButton").gameObject;

		backButton = HeaderLayer.transform.Find("ButtonBack").gameObject;
		FBCaption = CharStatusLayer.transform.Find("FBCaption").gameObject;
		CaptionText = FBCaption.transform.Find ("CaptionText").GetComponent<TextMesh> ();

		DesType = CharStatusLayer.transform.Find("Status/DesType").gameObject;
		DesTypeFadeInOut = DesType.GetComponent<UIFadeInOut>();

		DesTerrian = HeaderLayer.transform.Find("DesTerrain").gameObject;
		DesTerrianFadeInOut = DesTerrian.GetComponent<UIFadeInOut>();

		DesSync = CharStatusLayer.transform.Find("DesSync").gameObject;
		DesSyncFadeInOut = DesSync.GetComponent<UIFadeInOut>();

		DesAbility = HeaderLayer.transform.Find("DesAbility").gameObject;
		DesAbilityFadeInOut = DesAbility.GetComponent<UIFadeInOut>();

		// Stored rest position of the drag handle, restored by DragButtonRelease and used as the
		// zero point in Update.
		DragOrgPos = DragButton.transform.localPosition;
		
		// Must run after all the lookups above, because it moves HeaderLayer, SkillLayer,
		// StatusPage, DummyBG, StoryPage1 and DragArea.
		calcLayerSize ();
	}

	// Use this for initialization
	void Start () 
	{
		// Sprite collections load asynchronously, so the localized text sprites appear once the
		// coroutine finishes.
		StartCoroutine (LoadCollectionData());
	}

	/// <summary>
	/// Waits a frame at a time until each asset bundle loader reports Loaded, then assigns
	/// localized title sprites; the first collection is kept in CollectionData and the second is
	/// used only for the YES and NO graphics.
	/// </summary>
	IEnumerator LoadCollectionData()
	{
		AS_AssetsBundleCollectionDataClass loader = AS_AssetsBundleCollectionDataClass.Load(CharStatusLayer, AS_Define.GetLocalizationPath() + "/UI/CharStatusTextSpriteCollection");
		while(loader.Loaded == false)
		{
			yield return null;
		}
		CollectionData = loader.Data;
		// Resets the first loader after its data is taken, since the same variable is reused for
		// the second load.
		loader.Reset();
		if(CollectionData != null)
		{
			AS_EditorSetSprite.SetSprite(StoryPage1, "Title", CollectionData, "statusstory_title");

			Transform tf2 = CharStatusLayer.transform.Find("Status");
			AS_EditorSetSprite.SetSprite(tf2, "Type1", CollectionData, "text_hp");
			AS_EditorSetSprite.SetSprite(tf2, "Type2", CollectionData, "text_atk");
			AS_EditorSetSprite.SetSprite(tf2, "Type3", CollectionData, "text_def");
			AS_EditorSetSprite.SetSprite(tf2, "Type4", CollectionData, "text_hel");
			AS_EditorSetSprite.SetSprite(tf2, "SyncRateBG/Text", CollectionData, "text_synchronism");

			AS_EditorSetSprite.SetSprite (CharStatusLayer, "Story2/Title", CollectionData, "statusstory_title");

			Transform tf = CharStatusLayer.transform.Find("Skill");
			AS_EditorSetSprite.SetSprite (tf, "LeaderSkillType", CollectionData, "Title_LeaderSk");
			AS_EditorSetSprite.SetSprite(tf, "SkillType", CollectionData, "Title_UniqueSk");

			AS_EditorSetSprite.SetSprite (HeaderLayer, "AreaSkill/AreaIcon", CollectionData, "Landskill");
			AS_EditorSetSprite.SetSprite (HeaderLayer, "DesTerrain/AreaIcon", CollectionData, "Landskill");

			AS_EditorSetSprite.SetSprite (DesSync, "Type", CollectionData, "text_potential");
			AS_EditorSetSprite.SetSprite (DesSync, "TypeAtk", CollectionData, "text_atk");
			AS_EditorSetSprite.SetSprite (DesSync, "TypeDef", CollectionData, "text_def");
			AS_EditorSetSprite.SetSprite (DesSync, "TypeHp", CollectionData, "text_hp");
			AS_EditorSetSprite.SetSprite (DesSync, "TypeRej", CollectionData, "text_hel");
		}

		loader = AS_AssetsBundleCollectionDataClass.Load(CharStatusLayer, AS_Define.GetLocalizationPath() + "/UI/CommonTextSpriteCollection", true);
		while(loader.Loaded == false)
		{
			yield return null;
		}
		if(CollectionData != null)
		{
			AS_EditorSetSprite.SetSprite (CharStatusLayer, "FBCaption/OK/ButtonGraphic", loader.Data, "YES");
			AS_EditorSetSprite.SetSprite (CharStatusLayer, "FBCaption/Cancel/ButtonGraphic", loader.Data, "NO");
		}
		loader.Reset();
	}

	/// <summary>
	/// Releases the texture loader used by LoadCharFull and clears the shared instance so the next
	/// Show builds a fresh UI.
	/// </summary>
	void OnDestroy()
	{
		TextureLoaderClass loader = gameObject.GetComponent<TextureLoaderClass>();
		loader.Reset();

		instance = null;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// A drag of more than 100 units to the right goes to the previous page and more than 100
		// to the left goes to the next; for example a handle at +120 from DragOrgPos calls
		// LastButton. DragDown is cleared first so one press changes one page.
		if (DragDown) 
		{
			if(DragButton.transform.localPosition.x - DragOrgPos.x > 100f)
			{
				DragDown = false;
				LastButton ();
			}
			else if(DragButton.transform.localPosition.x - DragOrgPos.x < -100f)
			{
				DragDown = false;
				NextButton ();
			}
		}
		// Escape is also the key Unity reports for the Android back button; on iPhone it is not
		// checked at all.
		if(Application.platform != RuntimePlatform.IPhonePlayer)
		{
			if (Input.GetKeyDown(KeyCode.Escape)) 
			{
				// Acts only on a fresh press after a frame without one, so the same press does not
				// trigger BackButton twice.
				if(IsBackButtonDown == false)
				{
					IsBackButtonDown = true;
					BackButton ();
				}
			}
			else
			{
				IsBackButtonDown = false;
			}
		}
	}

	/// <summary>
	/// The layout is authored for a 1920-unit tall UI; this shifts each panel by half the height
	/// difference so the header sticks to the top and the rest to the bottom. For example, with
	/// HightUI 2200 the header goes to y 140, the other panels move by -140 and CharPos goes to y
	/// -290; integer division truncates odd differences toward zero.
	/// </summary>
	void calcLayerSize()
	{
		int HightUI = ScreenCmd.HightUI ();
		GameObject CameraUIObj = null;
		if((CameraUIObj = GameObject.Find("tk2dCamera MainUI")) == null)
		{
			CameraUIObj = GameObject.Find("tk2dCamera");
		}

		Vector3 tv = HeaderLayer.transform.localPosition;
		tv.y = (HightUI - 1920) / 2;
		HeaderLayer.transform.localPosition = tv;

		tv = SkillLayer.transform.localPosition;
		tv.y += (1920 - HightUI) / 2;
		SkillLayer.transform.localPosition = tv;

		tv = StatusPage.transform.localPosition;
		tv.y += (1920 - HightUI) / 2;
		StatusPage.transform.localPosition = tv;

		tv = DummyBG.transform.localPosition;
		tv.y += (1920 - HightUI) / 2;
		DummyBG.transform.localPosition = tv;

		tv = StoryPage1.transform.localPosition;
		tv.y += (1920 - HightUI) / 2;
		StoryPage1.transform.localPosition = tv;

		tv = DragArea.transform.localPosition;
		tv.y += (1920 - HightUI) / 2;
		DragArea.transform.localPosition = tv;

		tv = CharStatusLayer.transform.Find("CharPos").localPosition;
		tv.y = (1620 - HightUI) / 2;
		CharStatusLayer.transform.Find("CharPos").localPosition = tv;

		// Taken after the shift so later placements keep the adjusted depth values.
		OrgBG = DummyBG.transform.localPosition;
		OrgMonster = DummyMonster.transform.localPosition;
		OrgShadow = DummyShadow.transform.localPosition;
	}

	/// <summary>
	/// Builds the UI only when no instance exists; instance itself is assigned by Awake on the new
	/// object, which the static Show methods rely on straight after this call.
	/// </summary>
	public static void CreateUI()
	{
		if(instance == null)
		{
			GameObject prefab = Resources.Load("UIPrefabs/CharStatusLayer", typeof(GameObject)) as GameObject;
			GameObject obj = Instantiate(prefab) as GameObject;
			
			if(GameObject.Find("tk2dCamera MainUI") != null)
			{
				// Parents the layer under the middle-center anchor of the main UI camera, or of
				// the plain tk2d camera when the main one is absent.
				obj.transform.parent = GameObject.Find("tk2dCamera MainUI/Anchor (MiddleCenter)").transform;
			}
			else if(GameObject.Find("tk2dCamera") != null)
			{
				obj.transform.parent = GameObject.Find("tk2dCamera/Anchor (MiddleCenter)").transform;
			}
			else
			{
				return;
			}
			obj.transform.localPosition = prefab.transform.localPosition;
			// Stays hidden until ShowStatue activates and scales it in.
			obj.SetActive(false);
		}
	}

	/// <summary>
	/// Destroys the whole status layer and clears instance, so the next Show starts with a new UI.
	/// </summary>
	public static void DestroyUI()
	{
		if(instance != null)
		{
			Destroy(instance.CharStatusLayer);
			instance = null;
		}
	}

	/// <summary>
	/// Opens the screen for one of the player's own characters by UID; the optional callback is
	/// handed to LockButton and receives the UID after each lock toggle.
	/// </summary>
	public static void Show(int UID, AS_LockCharCallback callback = null)
	{
		if(instance == null)
		{
			CreateUI ();
		}
		instance.ShowStatue (UID, callback);
	}

	/// <summary>
	/// Shows the lock button with the icon that matches the stored lock state, resets paging, fills
	/// the panels, then starts the scale-in with the pages hidden.
	/// </summary>
	public void ShowStatue(int UID, AS_LockCharCallback callback)
	{
		IsBackButtonDown = true;
		LockCharCallBack = callback;
		isSelfChar = true;
		charUID = UID;
		GameObject tf = CharStatusLayer.transform.Find ("Status/LockButton").gameObject;
		tf.SetActive (true);
		if (AS_GlobalData.Instance.GetLockChar (charUID) == true) {
			tf.transform.Find ("ButtonGraphic").GetComponent<tk2dSprite> ().SetSprite ("Icon_Lock");
		} else {
			tf.transform.Find ("ButtonGraphic").GetComponent<tk2dSprite> ().SetSprite ("Icon_Unlock");
		}

		curPage = 0;
		MaxPage = AS_GlobalData.Instance.syncRateUIEnabled ? 2 : 1;
		NextButtonLayer.SetActive(true);
		LastButtonLayer.SetActive(false);
		CharStatusLayer.SetActive(true);

		LoadStatue (UID);

		// The layer starts at zero scale; the scale effect is started paused and only resumes in
		// Effect, after all the panels have been filled.
		CharStatusLayer.transform.localScale = new Vector3 (0f, 0f, 1f);
		// Places the panels side by side 1100 apart: status at x 0, sync at 1100 when enabled, and
		// the story at 1100 or 2200, so each page step shifts them all by 1100.
		Vector3 tv = StatusFadeInOut.transform.localPosition;
		tv.x = 0f;
		StatusFadeInOut.transform.localPosition = tv;

		if (AS_GlobalData.Instance.syncRateUIEnabled) {
			tv.x += 1100f;
			DesSyncFadeInOut.transform.localPosition = tv;
		}
		DesSync.SetActive(AS_GlobalData.Instance.syncRateUIEnabled);

		tv.x += 1100f;
		Story1FadeInOut.transform.localPosition = tv;

		CharStatusFadeInOut.ScaleEffect (0.01f, true);
		CharStatusFadeInOut.Pause (true);

		// Both pages stay hidden until Effect sees the scale-in end.
		StatusPage.SetActive (false);
		StoryPage1.SetActive (false);

		StartCoroutine (Effect ());
	}

	/// <summary>
	/// Opens the screen from existing character data as the player's own character, so the heart
	/// button is allowed.
	/// </summary>
	public static void Show(AS_CharData CharData)
	{
		if(instance == null)
		{
			CreateUI ();
		}
		if (instance != null) 
		{
			instance.ShowStatue (CharData, true);
		}
	}

	/// <summary>
	/// Same as the other data-based Show, but marks the character as not the player's own, which
	/// disables HeartButton.
	/// </summary>
	public static void ShowOtherPlayer(AS_CharData CharData)
	{
		if(instance == null)
		{
			CreateUI ();
		}
		if (instance != null) 
		{
			instance.ShowStatue (CharData, false);
		}
	}

	/// <summary>
	/// Variant used without a UID: the lock button is hidden and charUID is 0, so lock, heart and
	/// share calls work with UID 0; charID is still set later by LoadCharFull.
	/// </summary>
	public void ShowStatue(AS_CharData CharData, bool self)
	{
		IsBackButtonDown = true;

		isSelfChar = self;
		charUID = 0;
		GameObject tf = CharStatusLayer.transform.Find ("Status/LockButton").gameObject;
		tf.SetActive (false);

		curPage = 0;
		MaxPage = AS_GlobalData.Instance.syncRateUIEnabled ? 2 : 1;
		NextButtonLayer.SetActive(true);
		LastButtonLayer.SetActive(false);
		CharStatusLayer.SetActive (true);

		LoadStatue (CharData);

		CharStatusLayer.transform.localScale = new Vector3 (0f, 0f, 1f);
		Vector3 tv = StatusFadeInOut.transform.localPosition;
		tv.x = 0f;
		StatusFadeInOut.transform.localPosition = tv;

		if (AS_GlobalData.Instance.syncRateUIEnabled)
		{
			tv.x += 1100f;
			DesSyncFadeInOut.transform.localPosition = tv;
		}
		DesSync.SetActive(AS_GlobalData.Instance.syncRateUIEnabled);

		tv.x += 1100f;
		Story1FadeInOut.transform.localPosition = tv;

		CharStatusFadeInOut.ScaleEffect (0.01f, true);
		CharStatusFadeInOut.Pause (true);

		StatusPage.SetActive (false);
		StoryPage1.SetActive (false);

		StartCoroutine (Effect ());
	}

	/// <summary>
	/// Resumes the paused scale-in and shows the status and story pages only after it has finished.
	/// </summary>
	IEnumerator Effect()
	{
		CharStatusFadeInOut.Pause (false);
		while(CharStatusFadeInOut.IsScaleEnd() == false)
		{
			yield return null;
		}
		StatusPage.SetActive (true);
		StoryPage1.SetActive (true);
	}

	/// <summary>
	/// Resolves the UID in the player's roster; if nothing is found it logs the UID and returns, so
	/// the panels keep whatever they showed last.
	/// </summary>
	void LoadStatue(int UID)
	{
		AS_CharData charData = AS_GlobalData.Instance.FindCharByUID (UID);
		if (charData == null) 
		{
			AS_Log.Log ("no find Char UID" + UID);
			return;
		}
		charUID = UID;
		charID = charData.ID;
		LoadStatue (charData);
	}

	/// <summary>
	/// Fills every panel from the character's definition and the player's data, then starts the
	/// coroutines for skill text scrolling, the story, the background effect and the full-size
	/// image. It returns early, leaving the panels untouched, when the definition is missing.
	/// </summary>
	void LoadStatue(AS_CharData CharData)
	{
		AS_CharacterDefine charDefine = AS_CharacterTable.Instance.GetCharDefine (CharData.ID);
		if (charDefine == null) 
		{
			AS_Log.Log ("no find Char Define " + CharData.ID);
			return;
		}

		// spCard 1 selects the special frames, star sprites and text shadows; spCard 2 selects the
		// "02" particle variant attached to the character.
		int spCard = charDefine.spCard;
		
		HeaderLayer.transform.Find ("FrameBG2").gameObject.SetActive (spCard == 1);
		HeaderLayer.transform.Find ("FrameBG").gameObject.SetActive (spCard != 1);
		
		SkillLayer.transform.Find ("SpecialBG").gameObject.SetActive (spCard == 1);
		SkillLayer.transform.Find ("NormalBG").gameObject.SetActive (spCard != 1);
		SkillLayer.transform.Find ("SpecialBG").gameObject.SetActive (spCard == 1);
		SkillLayer.transform.Find ("NormalBG").gameObject.SetActive (spCard != 1);
		
		if (spCard == 1) 
		{
			for (int i = 0; i < 8; i++) 
			{
				HeaderLayer.transform.Find ("Star").Find ("Star_" + i).GetComponent <tk2dSprite> ().SetSprite("Filter_icon_star04");
			}
		}
		// The number is zero-padded to three digits, so ID 7 shows as "No. 007".
		HeaderLayer.transform.Find ("No").GetComponent <tk2dTextMesh> ().text = "No. " + charDefine.ID.ToString ().PadLeft (3, '0');
		HeaderLayer.transform.Find ("NoShd").GetComponent <tk2dTextMesh> ().text = "No. " + charDefine.ID.ToString ().PadLeft (3, '0');
		switch(AS_ProjectSetting.Instance.localization)
		{
		case AS_Localization.eLang_Korean:
		{
			// Name strings are keyed at 600000 plus the character ID; the Korean branch also sets
			// a smaller character size.
			string charName = ST.s(600000 + CharData.ID);
			TextMesh tm = HeaderLayer.transform.Find ("Name").GetComponent <TextMesh> ();
			tm.characterSize = 10f;
			tm.text = charName;
			tm = HeaderLayer.transform.Find ("NameShd").GetComponent <TextMesh> ();
			tm.characterSize = 10f;
			tm.text = charName;
			break;
		}
		default:
		{
			TextMesh tm = HeaderLayer.transform.Find ("Name").GetComponent <TextMesh> ();
			string charName = ST.s(600000 + CharData.ID);
			HeaderLayer.transform.Find ("NameShd").GetComponent <TextMesh> ().text = charName;
			tm.text = charName;
			break;
		}
		}
		HeaderLayer.transform.Find ("Cost").GetComponent <tk2dTextMesh> ().text = charDefine.cost.ToString ();

		string[] SpriteIds = {"Element-light-b" , "Element-fire-b" , "Element-water-b" , "Element-wood-b" ,"Element-light-b" , "Element-dark-b"};
		HeaderLayer.transform.Find ("Element").GetComponent <tk2dSprite> ().SetSprite(SpriteIds[(int)charDefine.element1]);
		for (int i = 0; i < 8; i++) 
		{
			if (spCard == 1) 
			{
				HeaderLayer.transform.Find ("Star/Star_" + i).GetComponent <tk2dSprite> ().SetSprite("Filter_icon_star04");
			}
			// Shows the first rare stars out of eight, so rare 5 shows Star_0 to Star_4.
			HeaderLayer.transform.Find ("Star/Star_" + i).gameObject.SetActive (i < charDefine.rare);
		}

		// For example skillLevel 3, maxSkillLevel 5 and SP 10 give "Lv.3/5" followed by 8 (10
		// minus 2 levels already gained) padded to five characters; the text is hidden when SP is
		// 0 or less.
		TextMeshSkLevel.text = "Lv." + CharData.skillLevel + "/" + charDefine.maxSkillLevel + " " + (charDefine.SP-(CharData.skillLevel-1)).ToString().PadLeft(5);
		TextMeshSkLevel.gameObject.SetActive(charDefine.SP > 0);
		// Skill names are keyed at the skill ID plus 1000000 and descriptions at plus 1100000.
		int skillID = charDefine.skill + 1000000;
		int skillDesID = charDefine.skill + 1100000;
		if(AS_GlobalData.Instance.syncRateUIEnabled)
		{
			AS_SyncRateDefine sr = AS_SyncRateTable.instance.Find(CharData.ID);
			// A break skill replaces the normal skill when breakMaxSync is between 1 and the list
			// size; breakMaxSync 2 uses breakSkill[1].
			if (sr.breakSkill.Count > 0 && CharData.breakMaxSync > 0 && CharData.breakMaxSync <= sr.breakSkill.Count) {
				skillID = sr.breakSkill[CharData.breakMaxSync-1] + 1000000;
				skillDesID = sr.breakSkill[CharData.breakMaxSync-1] + 1100000;
			}
			
			// A limit of five or fewer points uses full-width points 32 apart; larger limits use
			// half-width points 20 apart so up to ten fit.
			float distance = sr.breakLimit <= 5? 32f : 20f;
			float scale = sr.breakLimit <= 5 ? 1f : 0.5f;
			
			Transform tf = CharStatusLayer.transform.Find("Status/SyncRateBG");
			// Of the ten grid points, the first breakMaxSync are filled, switching to the grid_2
			// sprite when the limit is reached; the rest up to breakLimit are shown without a
			// sprite change, and points past the limit are hidden.
			for(int i=0;i<10;i++)
			{
				Transform pointTransform = tf.Find("Point" + i);
				if(i < CharData.breakMaxSync)
				{
					pointTransform.gameObject.SetActive(true);
					pointTransform.localPosition = new Vector3(i*distance, 0f, -0.5f);
					pointTransform.localScale = new Vector3(scale, 1f, 1f);
					pointTransform.GetComponent<tk2dSprite>().SetSprite(CharData.breakMaxSync == sr.breakLimit? "synchronism_grid_2" : "synchronism_grid_1");
				}
				else if(i < sr.breakLimit)
				{
					pointTransform.gameObject.SetActive(true);
					pointTransform.localPosition = new Vector3(i*distance, 0f, -0.5f);
					pointTransform.localScale = new Vector3(scale, 1f, 1f);
				}
				else
				{
					pointTransform.gameObject.SetActive(false);
				}
			}
		}

		switch(AS_ProjectSetting.Instance.localization)
		{
		case AS_Localization.eLang_Korean:
		{
			TextMesh tm = SkillLayer.transform.Find ("SkillName").GetComponent <TextMesh> ();
			tm.characterSize = 9f;
			tm.text = ST.s(skillID);
			// Korean text uses wider wrap limits, which later feed the terrain, ability and story
			// text.
			TerrainDesTxtLimit = 18;
			SkillDesTxtLimit = 22;
			StoryTxtLimit = 24;
			break;
		}
		default:
		{
			SkillLayer.transform.Find ("SkillName").GetComponent <TextMesh> ().text = ST.s(skillID);
			break;
		}
		}
		string str = ST.s(skillDesID);
		TextMesh tm1 = SkillLayer.transform.Find ("SkillDes").GetComponent <TextMesh> ();
		tm1.text = str;
		Transform tf1 = SkillLayer.transform.Find ("SkillDes/Shd");
		tf1.GetComponent <TextMesh> ().text = str;
		// The description shadows are shown only for spCard 1 characters.
		tf1.gameObject.SetActive (spCard == 1);
		// Leader skill names are keyed at 300000 and descriptions at 400000 plus the leader skill
		// ID.
		SkillLayer.transform.Find ("LeaderSkillName").GetComponent <TextMesh> ().text = ST.s(charDefine.leaderSkill + 300000);
		tm1 = SkillLayer.transform.Find ("LeaderSkillDes").GetComponent <TextMesh> ();
		str = ST.s (charDefine.leaderSkill + 400000);
		tf1 = SkillLayer.transform.Find ("LeaderSkillDes/Shd");
		tf1.GetComponent <TextMesh> ().text = str;
		tm1.text = str;
		tf1.gameObject.SetActive (spCard == 1);

		// Starts only after both descriptions are set, because the coroutine measures their text.
		StartCoroutine (startSkillTextHints ());

		AreaSkill.SetActive (CharData.terrainSkillID != 0);
		if(CharData.terrainSkillID!=0)
		{
			// Nine cells of a 3x3 grid: slot1 marks source cells and slot2 marks target cells.
			bool[] slot1 = {false, false, false, false, false, false, false, false, false};
			bool[] slot2 = {false, false, false, false, false, false, false, false, false};
			
			AS_SkillDefine skillDefine = AS_SkillTable.Instance.GetSkillDefine(CharData.terrainSkillID);
			foreach(AS_SkillCondition condition in skillDefine.sourceCondition)
			{
				if(typeof(AS_RowCondition) == condition.GetType())
				{
					// Row r marks cells r-1, r+2 and r+5, so row 2 marks 1, 4 and 7; a column c
					// marks 3(c-1) to 3(c-1)+2, so column 2 marks 3, 4 and 5; a position p marks
					// p-1.
					int j = ((AS_RowCondition)condition).row - 1;
					slot1[j] = slot1[j+3] = slot1[j+6] = true;
				}
				else if(typeof(AS_ColCondition) == condition.GetType())
				{
					int j = (((AS_ColCondition)condition).col - 1) * 3;
					slot1[j] = slot1[j+1] = slot1[j+2] = true;
				}
				else if(typeof(AS_PosCondition) == condition.GetType())
				{
					slot1[((AS_PosCondition)condition).pos - 1] = true;
				}
			}
			
			foreach(AS_SkillCondition condition in skillDefine.targetCondition)
			{
				if(typeof(AS_RowCondition) == condition.GetType())
				{
					int j = ((AS_RowCondition)condition).row - 1;
					slot2[j] = slot2[j+3] = slot2[j+6] = true;
				}
				if(typeof(AS_ColCondition) == condition.GetType())
				{
					int j = (((AS_ColCondition)condition).col - 1) * 3;
					slot2[j] = slot2[j+1] = slot2[j+2] = true;
				}
				if(typeof(AS_PosCondition) == condition.GetType())
				{
					slot2[((AS_PosCondition)condition).pos - 1] = true;
				}
				// HP-threshold and unit-type conditions do not limit the area, so they mark every
				// target cell.
				if(typeof(AS_HPUnderCondition) == condition.GetType() || typeof(AS_HPOverCondition) == condition.GetType() || typeof(AS_UnitTypeCondition) == condition.GetType())
				{
					for(int i=0;i<slot2.Length;i++)
					{
						slot2[i] = true;
					}
				}
			}
			
			// Every cell uses the blue sprite and is shown only if targeted; the jewels show the
			// source cells, or the target cells when the skill has no source condition.
			for(int i=0;i<slot2.Length;i++)
			{
				tk2dSprite sprite = DesTerrian.transform.Find("Slot3x3/Slot"+i).GetComponent<tk2dSprite>();
				sprite.SetSprite("SkillGrid_Blue");
				sprite.gameObject.SetActive(slot2[i]);
				
				DesTerrian.transform.Find("Slot3x3/jewel"+i).gameObject.SetActive(skillDefine.sourceCondition.Count==0? slot2[i] : slot1[i]);
			}
			
			string plus = string.Empty;
			// Level 5 shows as "Lv.Max", levels 1 to 4 as "Lv.n", and level 0 adds nothing to the
			// name.
			if(CharData.terrainSkillLevel == 5)
			{
				plus = " Lv.Max";
			}
			else if(CharData.terrainSkillLevel > 0)
			{
				plus = " Lv."+CharData.terrainSkillLevel;
			}
			TextMesh name = AreaSkill.transform.Find("AreaName").GetComponent<TextMesh>();
			TextMesh shd = AreaSkill.transform.Find("AreaNameShd").GetComponent<TextMesh>();
			str = ST.s(CharData.terrainSkillID + 800000) + plus;
			name.text = str;
			shd.text = str;

			DesTerrian.transform.Find("Title").GetComponent<TextMesh>().text = ST.sys(104);
			DesTerrian.transform.Find("Des").GetComponent<TextMesh>().text = StringCommand.LimitMultiLine(ST.sys(105), 20);
			DesTerrian.transform.Find("AreaName").GetComponent<TextMesh>().text = name.text;

			string skillDes = string.Empty;
			if(CharData.terrainSkillID != 0)
			{
				// The shown value is the skill's displayValue plus the terrain skill level, tinted
				// green when the level is above 0, then placed into the description string keyed
				// at the skill ID plus 900000.
				skillDes = (AS_SkillTable.Instance.GetSkillDefine(CharData.terrainSkillID).displayValue + CharData.terrainSkillLevel).ToString();
				if(CharData.terrainSkillLevel > 0)
				{
					skillDes = "<color=#00F000FF>" + skillDes + "</color>";
				}
				skillDes = string.Format(ST.s (CharData.terrainSkillID+900000), skillDes);
			}
			DesTerrian.transform.Find("AreaDes").GetComponent<TextMesh>().text = CharData.terrainSkillID != 0 ? StringCommand.LimitMultiLine(skillDes, TerrainDesTxtLimit) : string.Empty;
		}

		// Shown only when abilities are enabled and the character has at least one; it is hidden
		// again below if none of them has a name string.
		Ability.SetActive (AS_GlobalData.Instance.abilityEnabled && charDefine.abilityList.Count > 0);
		if (charDefine.abilityList.Count > 0) 
		{
			int len = 0;
			TextMesh tm = Ability.transform.Find("Name").GetComponent<TextMesh>();
			string abilityName = string.Empty;
			for(int i=0;i<charDefine.abilityList.Count;i++)
			{
				// Ability names are keyed at 1700000 and descriptions at 1800000 plus the ability
				// ID; an empty name skips that ability, so only named ones count toward len.
				abilityName = ST.s(charDefine.abilityList[i]+1700000);
				if(abilityName != string.Empty)
				{
					// Appends to the text already on the mesh, one name per line.
					tm.text += abilityName + "\n";

					DesAbility.transform.Find("Icon"+i).gameObject.SetActive(true);
					DesAbility.transform.Find ("Name"+i).gameObject.SetActive(true);
					DesAbility.transform.Find ("Des"+i).gameObject.SetActive(true);
					DesAbility.transform.Find ("Name"+i).GetComponent<TextMesh>().text = abilityName;
					DesAbility.transform.Find ("Des"+i).GetComponent<TextMesh>().text = StringCommand.LimitMultiLine(ST.s (charDefine.abilityList[i]+1800000), SkillDesTxtLimit);
					len++;
				}
			}
			if(len > 0)
			{
				Ability.transform.Find ("NameShd").GetComponent<TextMesh>().text = tm.text;
				Vector2 v = Ability.transform.Find ("BG").GetComponent<tk2dSlicedSprite>().dimensions;
				// Sizes follow the count; for example len 2 gives a header background 130 high, a
				// popup background 400 high, popup corners moved down 160, and a button collider
				// 150 high centred at y -30.
				v.y = 10f + len * 60f;
				Ability.transform.Find ("BG").GetComponent<tk2dSlicedSprite>().dimensions = v;
				v = DesAbility.transform.Find("BG").GetComponent<tk2dSlicedSprite>().dimensions;
				v.y = 80f + len * 160f;
				DesAbility.transform.Find("BG").GetComponent<tk2dSlicedSprite>().dimensions = v;
				DesAbility.transform.Find("SpriteBL").transform.localPosition -= new Vector3(0f, (len-1)*160, 0f);				
				DesAbility.transform.Find("SpriteBR").transform.localPosition -= new Vector3(0f, (len-1)*160, 0f);
				BoxCollider box = Ability.transform.Find ("BasicButton").GetComponent<BoxCollider>();
				v = box.size;
				v.y = 30f + len * 60f;
				box.size = v;
				v = box.transform.localPosition;
				v.y = (len -1) * -30f;
				box.transform.localPosition = v;
			}
			else
			{
				Ability.SetActive(false);
			}
		}

		// The type icon sprite name comes from the type number; its popup reuses the same sprite,
		// with the name at system string 105 plus the type and the description at 111 plus the
		// type.
		SpriteType.SetSprite ("Icon_Type" + (int)charDefine.type1);
		DesType.transform.Find ("TypeIcon").GetComponent<tk2dSprite> ().SetSprite (SpriteType.spriteId);
		DesType.transform.Find ("TypeName").GetComponent<TextMesh> ().text = ST.sys (105 + (int)charDefine.type1);
		tm1 = DesType.transform.Find ("TypeDes").GetComponent<TextMesh> ();
		switch(AS_ProjectSetting.Instance.localization)
		{
		case AS_Localization.eLang_Korean:
		{
			tm1.lineSpacing = 0.75f;
			break;
		}
		default:
		{
			break;
		}
		}
		tm1.text = StringCommand.LimitMultiLine(ST.sys (111 + (int)charDefine.type1), 13);

		// Series strings are keyed at 1400000 plus the race; a second race is joined on a new line
		// with "&" in Korean and with "/" otherwise, with smaller text.
		TextMeshSeries.text = ST.s (charDefine.race + 1400000);
		if(charDefine.race2 > 0)
		{
			switch(AS_ProjectSetting.Instance.localization)
			{
			case AS_Localization.eLang_Korean:
			{
				TextMeshSeries.characterSize = 9f;
				TextMeshSeries.lineSpacing = 0.7f;
				TextMeshSeries.text += "\n& " + ST.s (charDefine.race2 + 1400000);
				break;
			}
			default:
			{
				TextMeshSeries.characterSize = 11f;
				TextMeshSeries.lineSpacing = 0.8f;
				TextMeshSeries.text += "/" + ST.s (charDefine.race2 + 1400000);
				break;
			}
			}
		}

		TextMeshLevel.text = CharData.level + "/" + charDefine.maxLevel;
		// Base stats come from the level table entry indexed directly by the current level.
		AS_LevelStat levelStat = AS_LevelTable.Instance.GetLevelTable (CharData.ID).stat [CharData.level];		
		TextMeshValue.text = levelStat.HP + "\n" + levelStat.ATK + "\n" + levelStat.DEF + "\n" + levelStat.HEL;


		// The heart layer is only switched on here, never off, and ValiHeart also starts the text
		// cycle.
		if (AS_GlobalData.Instance.charHeartEnabled) {
			HeartLayer.SetActive(true);
			ValiHeart(CharData);
		}

		if (AS_GlobalData.Instance.syncRateUIEnabled)
		{
			// Sync bonus colours: white for none, green for partial and gold when the bonus equals
			// its maximum.
			Color goldColor = new Color(252.0f/255.0f, 216.0f/255.0f, 0.0f, 1.0f);
			Color greenColor = new Color(152.0f/255.0f, 252.0f/255.0f, 105.0f/255.0f, 1.0f);
			Color whiteColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);

			DesSync.transform.Find("TextSync").GetComponent<TextMesh>().text = ST.sys(421);

			AS_SyncRateDefine sr = AS_SyncRateTable.instance.Find(CharData.ID);

			tk2dTextMesh text1 = DesSync.transform.Find("TextHp").GetComponent<tk2dTextMesh>();
			text1.text = CharData.addHp.ToString();
			tk2dTextMesh text2 = DesSync.transform.Find("TextHpMax").GetComponent<tk2dTextMesh>();
			text2.text = sr.maxAddHp.ToString();
			Color color = CharData.addHp <= 0 ? whiteColor : (CharData.addHp == sr.maxAddHp ? goldColor : greenColor);
			text1.color = color;
			text2.color = color;

			text1 = DesSync.transform.Find("TextAtk").GetComponent<tk2dTextMesh>();
			text1.text = CharData.addAtk.ToString();
			text2 = DesSync.transform.Find("TextAtkMax").GetComponent<tk2dTextMesh>();
			text2.text = sr.maxAddAtk.ToString();
			color = CharData.addAtk <= 0 ? whiteColor : (CharData.addAtk == sr.maxAddAtk ? goldColor : greenColor);
			text1.color = color;
			text2.color = color;

			text1 = DesSync.transform.Find("TextDef").GetComponent<tk2dTextMesh>();
			text1.text = CharData.addDef.ToString();
			text2 = DesSync.transform.Find("TextDefMax").GetComponent<tk2dTextMesh>();
			text2.text = sr.maxAddDef.ToString();
			color = CharData.addDef <= 0 ? whiteColor : (CharData.addDef == sr.maxAddDef ? goldColor : greenColor);
			text1.color = color;
			text2.color = color;

			text1 = DesSync.transform.Find("TextRej").GetComponent<tk2dTextMesh>();
			text1.text = CharData.addHel.ToString();
			text2 = DesSync.transform.Find("TextRejMax").GetComponent<tk2dTextMesh>();
			text2.text = sr.maxAddHel.ToString();
			color = CharData.addHel <= 0 ? whiteColor : (CharData.addHel == sr.maxAddHel ? goldColor : greenColor);
			text1.color = color;
			text2.color = color;

			// Each bar is 7 units plus up to 300 in proportion to bonus over maximum, clamped at
			// full; for example addHp 30 of 60 gives width 157, and the "bar color" sprite is used
			// only at the maximum. A maximum of 0 leaves the bar size unchanged.
			tk2dSlicedSprite colorBar = DesSync.transform.Find ("ColorBarHp").GetComponent<tk2dSlicedSprite> ();
			colorBar.gameObject.SetActive (CharData.addHp > 0);
			if (CharData.addHp > 0 && sr.maxAddHp != 0) {
				colorBar.SetSprite (CharData.addHp == sr.maxAddHp ? "bar color" : "bar color2");
				Vector2 dimensions = colorBar.dimensions;
				float t = (float)CharData.addHp / (float)sr.maxAddHp;
				if (t > 1f) {
					t = 1f;
				}

				dimensions.x = 7f + t * 300f;

				colorBar.dimensions = dimensions;
			}
			
			colorBar = DesSync.transform.Find ("ColorBarAtk").GetComponent<tk2dSlicedSprite> ();
			colorBar.gameObject.SetActive (CharData.addAtk > 0);
			if (CharData.addAtk > 0 && sr.maxAddAtk != 0) {
				colorBar.SetSprite (CharData.addAtk == sr.maxAddAtk ? "bar color" : "bar color2");
				Vector2 dimensions = colorBar.dimensions;
				float t = (float)CharData.addAtk / (float)sr.maxAddAtk;
				if (t > 1f) {
					t = 1f;
				}
				dimensions.x = 7f + t * 300f;
				colorBar.dimensions = dimensions;
			}
			colorBar = DesSync.transform.Find ("ColorBarDef").GetComponent<tk2dSlicedSprite> ();
			colorBar.gameObject.SetActive (CharData.addDef > 0);
			if (CharData.addDef > 0 && sr.maxAddDef != 0) {
				colorBar.SetSprite (CharData.addDef == sr.maxAddDef ? "bar color" : "bar color2");
				Vector2 dimensions = colorBar.dimensions;
				float t = (float)CharData.addDef / (float)sr.maxAddDef;
				if (t > 1f) {
					t = 1f;
				}
				dimensions.x = 7f + t * 300f;
				colorBar.dimensions = dimensions;
			}
			colorBar = DesSync.transform.Find ("ColorBarRej").GetComponent<tk2dSlicedSprite> ();
			colorBar.gameObject.SetActive (CharData.addHel > 0);
			if (CharData.addHel > 0 && sr.maxAddHel != 0) {
				colorBar.SetSprite (CharData.addHel == sr.maxAddHel ? "bar color" : "bar color2");
				Vector2 dimensions = colorBar.dimensions;
				float t = (float)CharData.addHel / (float)sr.maxAddHel;
				if (t > 1f) {
					t = 1f;
				}
				dimensions.x = 7f + t * 300f;
				colorBar.dimensions = dimensions;
			}
			// Bonus labels show "+value" only when positive.
			TextMeshSync [0].text = CharData.addHp > 0 ? "+" + CharData.addHp : string.Empty;
			TextMeshSync [0].color = CharData.addHp <= 0 ? whiteColor : (CharData.addHp == sr.maxAddHp ? goldColor : greenColor);

			TextMeshSync [1].text = CharData.addAtk > 0 ? "+" + CharData.addAtk : string.Empty;
			TextMeshSync [1].color = CharData.addAtk <= 0 ? whiteColor : (CharData.addAtk == sr.maxAddAtk ? goldColor : greenColor);

			TextMeshSync[2].text = CharData.addDef > 0? "+"+CharData.addDef : string.Empty;
			TextMeshSync [2].color = CharData.addDef <= 0 ? whiteColor : (CharData.addDef == sr.maxAddDef ? goldColor : greenColor);

			TextMeshSync [3].text = CharData.addHel > 0 ? "+" + CharData.addHel : string.Empty;
			TextMeshSync [3].color = CharData.addHel <= 0 ? whiteColor : (CharData.addHel == sr.maxAddHel ? goldColor : greenColor);

			// Four lines of break bonus, each breakMaxSync times the per-break stat; breakMaxSync
			// 2 with breakHp 50 gives "+100" on the first line.
			TextMeshBreak.text = CharData.breakMaxSync > 0 ? "+" + (CharData.breakMaxSync * sr.breakHp) : string.Empty;
			TextMeshBreak.text += "\n" + (CharData.breakMaxSync > 0 ? "+" + (CharData.breakMaxSync * sr.breakAtk) : string.Empty);
			TextMeshBreak.text += "\n" + (CharData.breakMaxSync > 0 ? "+" + (CharData.breakMaxSync * sr.breakDef) : string.Empty);
			TextMeshBreak.text += "\n" + (CharData.breakMaxSync > 0 ? "+" + (CharData.breakMaxSync * sr.breakHel) : string.Empty);

			// The bonus labels are shown only when the four bonuses sum above zero, and the break
			// text only when at least one break exists.
			int addSrSum = CharData.addHp + CharData.addAtk + CharData.addDef + CharData.addHel;
			for(int i=0;i<4;i++)
			{
				TextMeshSync[i].gameObject.SetActive(addSrSum > 0);
			}
			TextMeshBreak.gameObject.SetActive(CharData.breakMaxSync > 0);

			// When both kinds of bonus exist they share space, so SyncRateEffect fades between
			// them.
			if (CharData.breakMaxSync > 0 && addSrSum > 0)
			{
				StartCoroutine(SyncRateEffect());
			}
		}
		else
		{
			for(int i=0;i<4;i++)
			{
				TextMeshSync[i].gameObject.SetActive(false);
			}
			TextMeshBreak.gameObject.SetActive(false);
		}

		Vector3 tmp = new Vector3 (1f, 1f, 1f);
		// Exp needed for the current level and for the next; 0 for the next is treated as having
		// no next level.
		int from = AS_CharacterExpTable.instance.GetExp(charDefine.expTableID, CharData.level);
		int to = AS_CharacterExpTable.instance.GetExp(charDefine.expTableID, CharData.level + 1);
		if (to > 0 && CharData.level < charDefine.maxLevel) 
		{
			if(to - CharData.exp > 0)
			{
				TextMeshExp.text = (to - CharData.exp).ToString();
			}
			else
			{
				TextMeshExp.text = "0";
			}
			// ExpBarCover covers the remaining part, so exp 150 between 100 and 200 shows 50
			// remaining and a cover scale of 0.5; the result is clamped to 0..1. At the maximum
			// level or with no next entry the text is "0" and the cover scale is 0.
			tmp.x = 1f - (float)(CharData.exp - from) / (float)(to - from);
			if(tmp.x < 0)
			{
				tmp.x = 0f;
			}
			if(tmp.x > 1)
			{
				tmp.x = 1f;
			}
		}
		else
		{
			TextMeshExp.text = "0";
			tmp.x = 0f;
		}
		ExpBarCover.transform.localScale = tmp;
		
		// Story strings are keyed at 700000 plus the character ID.
		StartCoroutine (LoadStory (charDefine.ID + 700000));
		// The background is rebuilt only when the element changes: the old copy is deactivated and
		// a new copy of DummyBG gets the element's texture, falling back to the light texture when
		// none loads.
		if(curBGID != (int)charDefine.element1)
		{
			curBGID = (int)charDefine.element1;
			if(curBGID < 0 || curBGID > 5)
			{
				curBGID = 0;
			}
			if(CharBG != null)
			{
				CharBG.SetActive(false);
			}
			CharBG = Instantiate(DummyBG) as GameObject;
			CharBG.SetActive(true);
			CharBG.transform.parent = DummyBG.transform.parent;
			CharBG.transform.localPosition = DummyBG.transform.localPosition;
			
			MeshRenderer mr = CharBG.GetComponent<MeshRenderer>();
			mr.GetComponent<Renderer>().material.shader = Shader.Find("Mobile/Particles/Alpha Blended");
			mr.material.mainTexture = Resources.Load("CharBG/"+eleBG[(int)charDefine.element1], typeof(Texture)) as Texture;
			if(mr.material.mainTexture == null)
			{
				mr.material.mainTexture = Resources.Load("CharBG/"+"Gamebg_ele-light", typeof(Texture)) as Texture;			
			}
			mr.GetComponent<Renderer>().enabled = true;
			
			// Placed 1100 above the skill layer's y, keeping the z saved in OrgBG.
			float y = SkillLayer.transform.position.y + 1100;
			CharBG.transform.localPosition = new Vector3(0f, y, OrgBG.z);
		}
		
		// The particle effect is also rebuilt only on an element change; spCard 2 attaches it to
		// the character offset 5000 in x, and other cards attach it to the background. It stays
		// hidden until BGEffectWait sees the scale-in end.
		if(curBGEffID != (int)charDefine.element1)
		{
			curBGEffID = (int)charDefine.element1;
			if(BGEffect != null)
			{
				BGEffect.SetActive(false);
			}
			GameObject pObj = Resources.Load("Prefabs/"+BGEff[(int)charDefine.element1]+(spCard==2?"02":string.Empty), typeof(GameObject)) as GameObject;
			BGEffect = Instantiate(pObj) as GameObject;
			BGEffect.name = BGEff[(int)charDefine.element1]+(spCard==2?"02":string.Empty);
			if(spCard==2)
			{
				BGEffect.transform.parent = DummyMonster.transform;
				BGEffect.transform.localPosition = DummyMonster.transform.localPosition + new Vector3(5000f, 0f, 1f);
			}
			else
			{
				BGEffect.transform.parent = CharBG.transform;
				BGEffect.transform.localPosition = pObj.transform.localPosition + new Vector3(0f, 0f, -2f);
			}
			
			StartCoroutine(BGEffectWait());
		}

		// Loads the full-size image last, since it may have to download first.
		StartCoroutine (LoadCharFull(charDefine));
	}

	/// <summary>
	/// Waits for the scale animation, then clones the hidden Dummy line once per wrapped line, each
	/// 0.05 lower than the last; ten lines give a content length of 0.6.
	/// </summary>
	IEnumerator LoadStory(int stringID)
	{
		while (CharStatusFadeInOut.IsScaleState()) 
		{
			yield return null;
		}
		GameObject dummy = ScrollableArea.contentContainer.transform.Find ("Dummy").gameObject;
		TextMesh tm = dummy.transform.Find ("Text").GetComponent<TextMesh> ();
		switch(AS_ProjectSetting.Instance.localization)
		{
		case AS_Localization.eLang_Korean:
		{
			tm.characterSize = 9f;
			tm.lineSpacing = 0.7f;
			break;
		}
		default:
		{
			tm.characterSize = 11f;
			tm.lineSpacing = 0.8f;
			break;
		}
		}

		List<string> storyList = StringCommand.LimitMultiLineArray (ST.s(stringID), StoryTxtLimit);
		for (int i = 0; i < storyList.Count; i ++) 
		{
			GameObject tObj = Instantiate (dummy) as GameObject;
			tObj.SetActive(true);
			tObj.transform.parent = dummy.transform.parent;
			tObj.transform.localScale = dummy.transform.localScale;
			tObj.transform.localPosition = dummy.transform.localPosition + new Vector3(0f, -0.05f * i, 0f);
			tObj.transform.Find ("Text").GetComponent<TextMesh>().text = storyList[i];
		}

		ScrollableArea.ContentLength = Mathf.Abs (-0.05f * storyList.Count ) + 0.1f;
		// The drag collider is enabled only when the scroll bar is active, that is when the text
		// is long enough to scroll.
		ScrollableArea.GetComponent<BoxCollider> ().enabled = ScrollableArea.scrollBar.gameObject.activeSelf;
	}

	/// <summary>
	/// Shows the background effect only after the scale-in ends, so it does not appear during the
	/// zoom.
	/// </summary>
	IEnumerator BGEffectWait()
	{
		if(BGEffect != null)
		{
			while(CharStatusFadeInOut.IsScaleEnd() == false)
			{
				yield return null;
			}
			BGEffect.SetActive(true);
		}
	}

	/// <summary>
	/// Alternates between the break text and the four bonus labels. t grows 0.75 per second and
	/// wraps at 2, so each phase lasts about 2.7 seconds; alpha (-t²+2t)×2 is clamped to 1, giving
	/// for example 0.875 at t 0.25, 1 in the middle and 0 at t 2. The break text shows first.
	/// </summary>
	IEnumerator SyncRateEffect()
	{
		for(int i=0;i<4;i++)
		{
			Color color = TextMeshSync[i].color;
			color.a = 0f;
			TextMeshSync[i].color = color;
		}
		Color color1 = TextMeshBreak.color;
		color1.a = 0f;
		TextMeshBreak.color = color1;

		float t = 0f;
		bool swh = false;
		tk2dTextMesh[] showPointArr = null;
		tk2dTextMesh[] Break = new tk2dTextMesh[1];
		Break[0] = TextMeshBreak;

		while(true)
		{
			t += Time.deltaTime * 0.75f;
			if(t > 2f)
			{
				t -= 2f;
				// At each wrap the group that was showing is hidden fully before the other group
				// fades in.
				if(showPointArr!=null)
				{
					for(int i=0;i<showPointArr.Length;i++)
					{
						Color color = showPointArr[i].color;
						color.a = 0f;
						showPointArr[i].color = color;
					}
				}
				swh = !swh;
			}

			float alpha = (-1f * t * t + 2f * t)*2f;
			if(alpha > 1)
			{
				alpha = 1f;
			}
			showPointArr = swh ? TextMeshSync : Break;
			for(int i=0;i<showPointArr.Length;i++)
			{
				Color color = showPointArr[i].color;
				color.a = alpha;
				showPointArr[i].color = color;
			}

			yield return null;
		}
	}

	/// <summary>
	/// After the scale-in, repeats without end: wait 1.5 s, fade out, show the percent or "MAX",
	/// fade in, hold 2 s, fade out, show the level, fade in. ValiHeart restarts it by name so only
	/// one cycle runs.
	/// </summary>
	IEnumerator HeartEffect()
	{
		UIEffectColor effect = TextMeshHeart.gameObject.GetComponent<UIEffectColor>();
		while(CharStatusFadeInOut.IsScaleEnd() == false)
		{
			yield return null;
		}
		bool loop = true;
		do
		{
			yield return new WaitForSeconds(1.5f);
			effect.StartAlpha(0.5f, 1f, 0f);
			yield return new WaitForSeconds(0.5f);
			TextMeshHeart.text = HeartPercent == -1? "MAX" : HeartPercent+ "%";
			effect.StartAlpha(0.5f, 0f, 1f);
			yield return new WaitForSeconds(2f);
			effect.StartAlpha(0.5f, 1f, 0f);
			yield return new WaitForSeconds(0.5f);
			TextMeshHeart.text = HeartLevel.ToString();
			effect.StartAlpha(0.5f, 0f, 1f);
			yield return new WaitForSeconds(0.5f);
		}while(loop);
	}

	/// <summary>
	/// Hides both renderers, makes sure the patch file for the picture exists (picture ID 12 gives
	/// "CharFull/Mon_0012_n"), waits for the download and the texture load, then sizes and places
	/// the character and shadow.
	/// </summary>
	IEnumerator LoadCharFull(AS_CharacterDefine charDef)
	{
		charID = charDef.ID;
		// Several characters may share one picture, so the download and position table use this ID
		// rather than the character ID.
		int picID = AS_CharacterTable.Instance.ResolveCharFullPicAlias(charDef);

		MeshRenderer mr = DummyMonster.transform.Find ("CharFull").GetComponent <MeshRenderer> ();
		DummyMonster.SetActive(true);
		mr.GetComponent<Renderer>().material.shader = Shader.Find ("Unlit Texture Alpha Blended");
		mr.GetComponent<Renderer>().material.color = new Color (1f, 1f, 1f, 1f);
		mr.GetComponent<Renderer>().enabled = false;
		
		MeshRenderer mrShadow = DummyShadow.transform.Find ("CharFullShadow").GetComponent <MeshRenderer> ();
		DummyShadow.SetActive(true);
		mrShadow.GetComponent<Renderer>().material.shader = Shader.Find ("Unlit2DShadow");
		mrShadow.GetComponent<Renderer>().material.color = new Color (1f, 1f, 1f, 1f);
		mrShadow.GetComponent<Renderer>().enabled = false;

		TextureLoaderClass loader = gameObject.GetComponent <TextureLoaderClass>();
		bool LoadingState = false;
		LoadCharComplete = false;

		MS_DownLoadPatchClass downloader = gameObject.GetComponent<MS_DownLoadPatchClass> ();
		if (downloader == null) {
			downloader = gameObject.AddComponent<MS_DownLoadPatchClass> ();
		}
		List<string> fileList = new List<string> ();
		fileList.Add (string.Format ("CharFull/Mon_{0:D4}_n", picID));
		downloader.DownLoad (fileList);
		// Waits first for the download list to be built, then until every listed file has arrived.
		while (!downloader.isBuildList) {
			yield return null;
		}
		while (downloader.downLoadCount < downloader.downLoadTotal) {
			yield return null;
		}
		loader.CharFull (charDef.ID, true);

		while (!loader.Loaded) 
		{
			yield return null;
		}
		
		// From here BackButton is accepted.
		LoadCharComplete = true;
		mr.material.mainTexture = loader.texture;
		mrShadow.material.mainTexture = loader.texture;
		loader.Reset ();

		if (mr.material.mainTexture != null) 
		{
			mr.GetComponent<Renderer>().enabled = true;
			mrShadow.GetComponent<Renderer>().enabled = true;
			// The quads are sized to the texture's pixels and raised by half its height, so the
			// image stands on its base line.
			mrShadow.transform.localPosition = mr.transform.localPosition = new Vector3 (0f, mr.material.mainTexture.height * 0.5f, 0);
			mrShadow.transform.localScale = mr.transform.localScale = new Vector3 (mr.material.mainTexture.width, mr.material.mainTexture.height, 1f);
			
			float y = SkillLayer.transform.position.y;
			float y1 = y;
			// Default placement by texture height above the skill layer: 1024 adds 340 with the
			// shadow 110 higher, 512 adds 440 and 57, and any other height adds 480 and 8.
			if (mr.material.mainTexture.height == 1024) 
			{
				y += 340;
				y1 = y + 110;
			}
			else if (mr.material.mainTexture.height == 512) 
			{
				y += 440;
				y1 = y + 57;
			}
			else
			{
				y += 480;
				y1 = y + 8;
			}
			
			AS_CharPosDefine charPos = null;
			if(AS_CharacterFullPosTable.Instance.PosTable.TryGetValue(picID, out charPos))
			{
				// A table entry whose position and shadow position are both zero takes the
				// computed default heights instead.
				if(charPos.Pos == default(Vector3) && charPos.PosShd == charPos.Pos)
				{
					charPos.Pos.y = y;
					charPos.PosShd.y = y1;
				}
				
				DummyMonster.transform.localPosition = new Vector3(charPos.Pos.x, charPos.Pos.y, OrgMonster.z);
				DummyShadow.transform.localPosition = new Vector3(charPos.PosShd.x, charPos.PosShd.y, OrgShadow.z);
				DummyMonster.transform.localScale = charPos.Scale;
				DummyShadow.transform.localScale = charPos.ScaleShd;
			}
			else
			{
				DummyMonster.transform.localPosition = new Vector3(0f, y, OrgMonster.z);
				DummyShadow.transform.localPosition = new Vector3(0f, y1, OrgShadow.z);
			}
			
			if(LoadingState == true)
			{
				Renderer renderer = mr.gameObject.GetComponent<Renderer>();
				UIEffectColor ufc = renderer.gameObject.GetComponent<UIEffectColor>();
				ufc.StartAlpha(0.2f, 0.0f, 1.0f);
			}

			// The character object is named "CharFull", so this matches an spCard 2 effect and
			// moves it to the character's height.
			if(BGEffect.transform.parent.name == "CharFull")
			{
				BGEffect.transform.localPosition = new Vector3(0f, mr.transform.localPosition.y, mr.transform.localPosition.z);
			}
		}
	}

	/// <summary>
	/// Ignored until the character image has loaded and while a connection message is active. Each
	/// press first closes one open popup (type, then terrain, then ability) and only when none is
	/// open destroys the background and the whole layer and unloads unused assets.
	/// </summary>
	public void BackButton()
	{
		if(LoadCharComplete == false)
		{
			return;
		}
		if(AS_ConnectingMsgClass.instance!=null && AS_ConnectingMsgClass.instance.IsConnection())
		{
			return;
		}

		if(DesType.activeSelf)
		{
			DesTypeFadeInOut.ScaleHideEffect(false);
			return;
		}
		if(DesTerrian.activeSelf)
		{
			DesTerrianFadeInOut.ScaleHideEffect(false);
			return;
		}
		if(DesAbility.activeSelf)
		{
			DesAbilityFadeInOut.ScaleHideEffect(false);
			return;
		}
		if(CharBG != null)
		{
			Destroy(CharBG);
			CharBG = null;
		}

		CharStatusLayer.SetActive (false);
		DestroyUI();
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Refuses the press only when the status, story and, if enabled, sync panels are all still
	/// sliding, or when already on the last page. The share button is hidden on the sync page and
	/// for Japanese; every panel slides 1100 to the left at speed 4000.
	/// </summary>
	public void NextButton()
	{
		if (StatusFadeInOut.IsMoveEnd () == false && Story1FadeInOut.IsMoveEnd () == false && AS_GlobalData.Instance.syncRateUIEnabled && DesSyncFadeInOut.IsMoveEnd() == false)
		{
			return;
		}
		if (curPage >= MaxPage) 
		{
			return;
		}
		curPage = curPage >= MaxPage ? MaxPage : curPage + 1;

		if(AS_GlobalData.Instance.syncRateUIEnabled)
		{
			shareButton.SetActive(curPage!=1 && AS_ProjectSetting.Instance.localization != AS_Localization.eLang_Japanese);
		}
		StatusFadeInOut.MoveEffect (StatusFadeInOut.transform.localPosition.x, StatusFadeInOut.transform.localPosition.x - 1100f, 4000f, false);
		if (AS_GlobalData.Instance.syncRateUIEnabled) {
			DesSyncFadeInOut.MoveEffect(DesSyncFadeInOut.transform.localPosition.x, DesSyncFadeInOut.transform.localPosition.x - 1100f, 4000f, false);
		}
		Story1FadeInOut.MoveEffect (Story1FadeInOut.transform.localPosition.x, Story1FadeInOut.transform.localPosition.x - 1100f, 4000f, false);
		NextButtonLayer.SetActive (curPage < MaxPage);
		LastButtonLayer.SetActive (true);	
	}

	/// <summary>
	/// Mirror of NextButton: slides every panel 1100 to the right and stops at page 0, showing the
	/// next button again.
	/// </summary>
	public void LastButton()
	{
		if (StatusFadeInOut.IsMoveEnd () == false && Story1FadeInOut.IsMoveEnd () == false && DesSyncFadeInOut.IsMoveEnd() == false)
		{
			return;
		}
		if (curPage <= 0) 
		{
			return;
		}
		curPage = curPage > 0 ? curPage - 1 : 0;
		if(AS_GlobalData.Instance.syncRateUIEnabled)
		{
			shareButton.SetActive(curPage!=1 && AS_ProjectSetting.Instance.localization != AS_Localization.eLang_Japanese);
		}
		StatusFadeInOut.MoveEffect (StatusFadeInOut.transform.localPosition.x, StatusFadeInOut.transform.localPosition.x + 1100f, 4000f, false);
		if (AS_GlobalData.Instance.syncRateUIEnabled) {
			DesSyncFadeInOut.MoveEffect(DesSyncFadeInOut.transform.localPosition.x, DesSyncFadeInOut.transform.localPosition.x + 1100f, 4000f, false);
		}
		Story1FadeInOut.MoveEffect (Story1FadeInOut.transform.localPosition.x, Story1FadeInOut.transform.localPosition.x + 1100f, 4000f, false);
		NextButtonLayer.SetActive (true);
		LastButtonLayer.SetActive (curPage > 0);	
	}

	public void DragButtonDown()
	{
		DragDown = true;
	}
	
	/// <summary>
	/// Snaps the handle back to its rest position so the next drag starts from zero.
	/// </summary>
	public void DragButtonRelease()
	{
		DragDown = false;
		DragButton.transform.localPosition = DragOrgPos;
	}

	/// <summary>
	/// Each description popup is activated and scaled up from 0.1 with an overshoot to 1.15;
	/// BackButton closes them.
	/// </summary>
	public void DesTypeButton()
	{
		DesType.SetActive(true);
		DesTypeFadeInOut.ScaleEffect(0.1f, 1.15f, 5f, false);
	}

	public void DesTerrianButton()
	{
		DesTerrian.SetActive(true);
		DesTerrianFadeInOut.ScaleEffect(0.1f, 1.15f, 5f, false);
	}

	public void DesAbilityButton()
	{
		DesAbility.SetActive(true);
		DesAbilityFadeInOut.ScaleEffect(0.1f, 1.15f, 5f, false);
	}

	/// <summary>
	/// Flips the stored lock state for charUID and the icon, then calls the callback passed to
	/// Show, if any, with that UID.
	/// </summary>
	public void LockButton()
	{
		if(AS_GlobalData.Instance.GetLockChar (charUID) == true)
		{
			AS_GlobalData.Instance.UnLockChar(charUID);
			CharStatusLayer.transform.Find ("Status/LockButton/ButtonGraphic").GetComponent <tk2dSprite>().SetSprite("Icon_Unlock");				
		}
		else
		{
			AS_GlobalData.Instance.LockChar (charUID);
			CharStatusLayer.transform.Find ("Status/LockButton/ButtonGraphic").GetComponent <tk2dSprite>().SetSprite("Icon_Lock");				
		}
		if (LockCharCallBack != null) 
		{
			LockCharCallBack (charUID);
		}
	}

	/// <summary>
	/// Asks for confirmation first; ConfirmedShareFB runs only on OK.
	/// </summary>
	public void ShareToFB() 
	{
		AS_MessageDialogClass.Show (ST.sys (527), new Vector3 (0f, 0f, -655f), ConfirmedShareFB, null, false);
	}

	/// <summary>
	/// Posts straight away when already logged in; otherwise shows the connecting message and logs
	/// in with publish permissions, and LoginCallback continues.
	/// </summary>
	void ConfirmedShareFB()
	{
		if (FB.IsLoggedIn) 
		{
			postFeed();
		} 
		else 
		{
			AS_ConnectingMsgClass.Show();
			FB.LogInWithPublishPermissions(new List<string>(){"email", "publish_actions", "user_friends", "user_likes"}, LoginCallback);
		}
	}

	/// <summary>
	/// The message is hidden whatever the result; the post goes ahead only if the login left the
	/// user logged in.
	/// </summary>
	private void LoginCallback(ILoginResult result)
	{
		if (!String.IsNullOrEmpty(result.Error)) 
		{
			AS_Log.Log("LoginCallback Error Response:\n" + result.Error);
		}
		else if (!String.IsNullOrEmpty(result.RawResult))
		{
			AS_Log.Log("LoginCallback Success Response");
		}
		AS_ConnectingMsgClass.hide ();
		if (FB.IsLoggedIn) 
		{
			postFeed();
		}
	}

	void postFeed() 
	{
		AS_Log.Log ("Posting Feed");
		StartCoroutine (screenShotFB());
	}

	/// <summary>
	/// Hides the share and back buttons and waits one second plus the end of the frame so they are
	/// absent from the capture, then reads the whole screen into a PNG named with the player UID
	/// and the current tick count.
	/// </summary>
	IEnumerator screenShotFB()
	{
		shareButton.SetActive (false);
		backButton.SetActive (false);
		yield return new WaitForSeconds(1);	
		yield return new WaitForEndOfFrame();
		Texture2D tex = new Texture2D(Screen.width,Screen.height,TextureFormat.ARGB32, false);
		tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		tex.Apply(); 
		byte[] screenshot = tex.EncodeToPNG(); 
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddBinaryData("image", screenshot, AS_GlobalData.Instance.playerData.UID + "_" + DateTime.Now.ToLocalTime().Ticks.ToString() + ".png");

		FBCaption.SetActive (true);
		CaptionText.text = string.Empty;
		strOutput = string.Empty;
		// The keyboard text is polled every frame until OK or cancel is pressed.
		keyboard = TouchScreenKeyboard.Open(strOutput, TouchScreenKeyboardType.Default, false, true, false, false);
		Input.imeCompositionMode = IMECompositionMode.On;
		bool bExit = false;
		int lbCount = 0;
		while(bExit == false)
		{
			while(bFBOK == false && bFBCancel == false)
			{
				if(keyboard.active)
				{
					CaptionText.text = keyboard.text;
					strOutput = keyboard.text;
					// A line break goes every 18 characters, each insert point moved on by the
					// breaks already added; 40 characters give two breaks.
					lbCount = keyboard.text.Length / 18;
					for(int i=1;i<=lbCount;i++)
					{
						CaptionText.text = CaptionText.text.Insert(i*18+(i-1), Environment.NewLine);
					}
				}
				yield return null;
			}
			// Only OK posts the photo with the caption to the user's photos and then reports the
			// share to the server; cancel skips both. The outer loop runs once.
			if(bFBOK == true)
			{
				wwwForm.AddField("message", strOutput);
				FB.API("me/photos", HttpMethod.POST, result =>
				{
					if (result.Error != null)
					{
						AS_Log.Error(result.Error);
						return;
					}
					
					IDictionary resultDictionary = result.ResultDictionary as IDictionary;
					if (resultDictionary != null)
					{
						AS_Log.Log("Photoid: " + (string)resultDictionary["id"]);
					}
					AS_MessageDialogClass.Show (ST.sys (528), new Vector3 (0f, 0f, -650f));
				}, wwwForm);
				AS_Client.NewSeqNo();
				ClienFbShareChar ();
			}
			bExit = true;
		}
		backButton.SetActive (true);
		FBCaption.SetActive (false);
		// The share button comes back visible except for Japanese, whichever page is showing.
		shareButton.SetActive(AS_ProjectSetting.Instance.localization != AS_Localization.eLang_Japanese);
		bFBOK = false;
		bFBCancel = false;
	}

	public void FBOKButton()
	{
		bFBOK = true;
	}

	public void FBCancelButton()
	{
		bFBCancel = true;
	}

	/// <summary>
	/// Reopens the keyboard with the caption typed so far.
	/// </summary>
	public void InputButton()
	{
		keyboard = TouchScreenKeyboard.Open(strOutput, TouchScreenKeyboardType.Default, false, true, false, false);
		Input.imeCompositionMode = IMECompositionMode.On;
	}

	public void ClienFbShareChar()
	{
		StartCoroutine (SendClienFbShareChar ());
	}

	/// <summary>
	/// Logs a share statistic, sends the share command for the character, then polls once per
	/// frame; a timeout or an unparsable reply hands ClienFbShareChar to the reconnect prompt as
	/// the retry.
	/// </summary>
	IEnumerator SendClienFbShareChar()
	{
		AS_Statistics.SendEvent (AS_StatisticsType.FACEBOOK, "sharesend");
		AS_ClientFbShareChar command = new AS_ClientFbShareChar();
		command.Execute(charUID, charID);
		do
		{
			yield return null;
			if(command.IsTimeout())
			{
				AS_ConnectingMsgClass.ReConnecting(ClienFbShareChar, null);				
				yield break;
			}
		}
		while(command.CheckReply() == false);
		
		AS_ConnectingMsgClass.hide ();
		
		if (command.ParseError())
		{
			AS_Log.Error("Parse Reply Fail");
			AS_ConnectingMsgClass.Show();				
			AS_ConnectingMsgClass.ReConnecting(ClienFbShareChar, null);
			yield break;
		}
	}

	/// <summary>
	/// Scrolls a skill description sideways when it is longer than 50 by StringCommand.GetLimit.
	/// Text that contains a line break counts as 49, so it never scrolls, and if neither text is
	/// long the coroutine ends at once.
	/// </summary>
	IEnumerator startSkillTextHints()
	{
		Transform tfSkD = SkillLayer.transform.Find ("SkillDes");
		Transform tfLSkD = SkillLayer.transform.Find ("LeaderSkillDes");
		
		Transform tfSkDShd = tfSkD.transform.Find ("Shd");
		Transform tfLSkDShd = tfLSkD.transform.Find ("Shd");
		
		int skDLen;
		if (tfSkD.GetComponent<TextMesh> ().text.IndexOf ("\n") != -1) {
			skDLen = 49;
		} else {
			skDLen = StringCommand.GetLimit (tfSkD.GetComponent<TextMesh> ().text);
		}
		int LskDLen;
		if (tfLSkD.GetComponent<TextMesh> ().text.IndexOf ("\n") != -1) {
			LskDLen = 49;
		} else {
			LskDLen = StringCommand.GetLimit (tfLSkD.GetComponent<TextMesh> ().text);
		}

		if (skDLen <= 50 && LskDLen <= 50)
		{
			yield break;
		}

		UIEffectColor effSk = tfSkD.GetComponent<UIEffectColor> ();
		UIEffectColor efflSk = tfLSkD.GetComponent<UIEffectColor> ();
		UIEffectColor effSkShd = tfSkDShd.GetComponent<UIEffectColor> ();
		UIEffectColor efflSkShd = tfLSkDShd.GetComponent<UIEffectColor> ();

		// Start and end colours are set to each text's current colour so the alpha fades keep that
		// colour.
		effSk.ColorStart = effSk.ColorEnd = tfSkD.gameObject.GetComponent<TextMesh> ().color;
		efflSk.ColorStart = efflSk.ColorEnd = tfLSkD.gameObject.GetComponent<TextMesh> ().color;
		effSkShd.ColorStart = effSkShd.ColorEnd = tfSkDShd.gameObject.GetComponent<TextMesh> ().color;
		efflSkShd.ColorStart = efflSkShd.ColorEnd = tfLSkDShd.gameObject.GetComponent<TextMesh> ().color;

		yield return new WaitForSeconds (2f);
		
		int LenMax = skDLen > LskDLen ? skDLen : LskDLen;

		// The scroll runs from x -480 at 100 units per second to -480 minus 20 per character over
		// 48; length 60 ends at -720 after 2.4 seconds.
		float limit = -480f + (LenMax-48) * -20f;
		float x = -480f;
		while (true) 
		{
			x -= 100f * Time.deltaTime;

			if (x < (-480f + (LenMax-48) * -20f)) 
			{
				// At the end it pauses 2 s, fades the long texts out, and jumps back to -480.
				yield return new WaitForSeconds (2f);
				if (skDLen > 50) 
				{
					effSk.StartAlpha (0.33f, 1f, 0f);
					if (effSkShd.gameObject.activeSelf) 
					{
						effSkShd.StartAlpha (0.33f, 1f, 0f);
					}
				}
				if (LskDLen > 50) 
				{
					efflSk.StartAlpha (0.33f, 1f, 0f);
					if (efflSkShd.gameObject.activeSelf) 
					{
						efflSkShd.StartAlpha (0.33f, 1f, 0f);
					}
				}

				yield return new WaitForSeconds (0.4f);
				x = -480f;
			}
			if (skDLen > 50) 
			{
				Vector3 _v = tfSkD.localPosition;
				_v.x = x;
				tfSkD.localPosition = _v;
			}
			if (LskDLen > 50) 
			{
				Vector3 _v = tfLSkD.localPosition;
				_v.x = x;
				tfLSkD.localPosition = _v;
			}

			// At the start position it waits, fades the texts back in and holds 2 s before
			// scrolling again.
			if (x == -480f) 
			{
				yield return new WaitForSeconds (0.3f);
				if (skDLen > 50) 
				{
					effSk.StartAlpha (0.33f, 0f, 1f);
					if (effSkShd.gameObject.activeSelf) 
					{
						effSkShd.StartAlpha (0.33f, 0f, 1f);
					}
				}
				if (LskDLen > 50) 
				{
					efflSk.StartAlpha (0.33f, 0f, 1f);
					if (efflSkShd.gameObject.activeSelf) 
					{
						efflSkShd.StartAlpha (0.33f, 0f, 1f);
					}
				}
				yield return new WaitForSeconds (2f);
			}
			
			yield return null;
		}
	}

	/// <summary>
	/// Creates the heart item panel once under the status layer at the status page's height, then
	/// shows it for charUID.
	/// </summary>
	void HeartButton()
	{
		if (!isSelfChar) {
			return;
		}
		if (CharHeartLayer == null) {
			CharHeartLayer = AS_CharHeartItemClass.CreateUI ();
			CharHeartLayer.transform.parent = CharStatusLayer.transform;
			CharHeartLayer.transform.localPosition = new Vector3 (0, StatusPage.transform.localPosition.y, -5f);
		}
		CharHeartLayer.GetComponent<AS_CharHeartItemClass> ().Show (charUID);
	}

	/// <summary>
	/// Null data is looked up again by charUID, which lets the heart panel refresh this view after
	/// a change.
	/// </summary>
	public void ValiHeart(AS_CharData CharData)
	{
		if (CharData == null) {
			CharData = AS_GlobalData.Instance.FindCharByUID (charUID);
		}
		if (CharData == null) {
			return;
		}
		HeartLevel = MS_CharHeartSettingTable.Instance.GetHeartLevel (CharData.heart);
		int minExp = MS_CharHeartSettingTable.Instance.GetExp (HeartLevel);
		int maxExp = MS_CharHeartSettingTable.Instance.GetExp (HeartLevel + 1);

		Vector3 v = HeartCover.transform.localPosition;
		// The mask is raised by the progress through the current level: heart 150 between 100 and
		// 200 gives 0.5 and "50%"; a next-level requirement of 0 means the top level, so the mask
		// is full and the text reads "MAX".
		v.y = maxExp == 0 ? 1 : (float)(CharData.heart - minExp) / (float)(maxExp - minExp);
		HeartCover.transform.localPosition = v;
		
		HeartPercent = maxExp==0?-1:(int)(v.y * 100);
		TextMeshHeart.text = HeartPercent == -1 ? "MAX" : HeartPercent+ "%";
		
		// Stopping by name first keeps a single HeartEffect cycle running across reloads.
		StopCoroutine("HeartEffect");
		StartCoroutine("HeartEffect");
	}
}
