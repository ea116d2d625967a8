/*
 * Drives one character tile in a box or list screen. It records which character the tile shows,
 * loads that character's icon texture either at once or through a waiting coroutine, and creates
 * overlay prefabs on demand for marks and for one status readout. Every SetInfo overload first
 * calls ResetState, which stops a pending icon load, hides the overlays and clears the texture, so
 * one tile can be reused for another character. ButtonDown starts a hold coroutine that opens the
 * status screen after about half a second, and ButtonUp stops it. ButtonClick sends a plain tap to
 * whichever list component sits on MainObject, or else to a registered callback.
 */
using UnityEngine;
using System.Collections;

public class AS_CharacterBoxButtonClass : MonoBehaviour {
	/// <summary>
	/// Indexes the InfoLayer array, and MAX is its length. Entries from NUMBER onward are the
	/// status readouts that HideAllStatus hides as a group. SELECT through LOCK are marks that it
	/// leaves alone.
	/// </summary>
	private enum INFO {
		SELECT,
		PARTY,
		USE,
		NON,
		LOCK,
		NUMBER,
		LEVEL,
		COST,
		RARE,
		ATK,
		DEF,
		HP,
		HEL,
		TYPE,
		RACE,
		HEART,
		MAX
	}; 

	/// <summary>
	/// Receives charUID and charID from ButtonClick, but only when MainObject carries neither
	/// character list component.
	/// </summary>
	public delegate void ButtonClickCallback(int charUID, int charID);

	public int charUID;								//　キャラクター固有番号
	public int charID;								//　キャラクター種類
	public GameObject MainObject;					//　親オブジェクト
	public GameObject ButtonGraphic;			//　ボタンの外見オブジェクト

	private tk2dSprite SpriteElement;			//　エレメント表示
	private GameObject IconObject;						//　アイコン表示
    private MeshRenderer IconMhRd;
	/// <summary>
	/// Set by the bonus-tile SetInfo overloads. When true, StartLoadOmakeIcon loads the real icon
	/// for charID. When false, it shows the fixed placeholder texture.
	/// </summary>
	private bool ShowOmakeIcon;


    private ButtonClickCallback onClickCallBack;        //　クリック時のコールバック

	/// <summary>
	/// Set only by SelectMarkEnable and cleared by ResetState.
	/// </summary>
	private bool isSelectMarked;                        //　強化状態をマークするかのフラグ
	private int selectMarkCount;						//　強化予定状態をマークしているキャラクターの数

	/// <summary>
	/// Each slot stays null until CreateInfo first instantiates it. After that the object is kept
	/// and only shown or hidden.
	/// </summary>
	private GameObject[] InfoLayer = new GameObject[(int)INFO.MAX];				//　追加の表示オブジェクト
	private GameObject InfoBuffLayer = null;                    	//　イベントボーナスの追加表示オブジェクト
    private Transform HiddenAnchor = null;                          //　カメラ外位置
    private float HiddenTop, HiddenBottom;                          //　カメラ外上端、カメラ外下端

	private bool ShowIcon = false;								//　アイコン表示するかのフラグ
	private int Level = 0;										//　レベル
	private int LevelMax = 0;									//　レベルMAX
	private int Cost = 0;										//　COST
	private int Rare = 0;										//　RARE
	private AS_UnitType Type = AS_UnitType.NONE;										//　TYPE
	private int Race = 0;										//　RACE
	private int Hp = 0;											//　HP
	private int Atk = 0;										//　ATK
	private int Def = 0;										//　DEF
	private int Hel = 0;										//　回復

	private int HeartLevel = 0;									//　絆レベル
	private int HeartPresent = 0;								//　絆パーセント
	
	/// <summary>
	/// Compared against HoldTime, which grows by at most 0.07 per frame, so a completed hold takes
	/// at least 8 frames.
	/// </summary>
	private float HoldTimeMAX = 0.5f;                   //　長押し判定秒数
	private bool isHold = false;						//　押されているかのフラグ
	private float HoldTime = 0f;						//　押されてからの時間カウント

	public bool CanSelect = true;						//　選択できるかのフラグ
	public bool LockChar = false;						//　ロックされてるかのフラグ

    /// <summary>
    /// True while an icon is still on its way. StartLoadIcon and StartLoadOmakeIcon check it so
    /// they do not start a second load, and FreeOmakeIcon checks it so it does not deactivate the
    /// tile mid-load.
    /// </summary>
    private bool Loading = false;						//　アイコン読み込み中かのフラグ
    private Coroutine iconLoadRoutine = null;
	/// <summary>
	/// True only for tiles set through the AS_CharacterDefine overload. For those, a tap offers the
	/// drama, and a long press does not open the status screen.
	/// </summary>
	private bool isDrama = false;						//　絆ドラマ再生可能かのフラグ
    private AS_LockCharCallback MainLockCallBack = null;

	private static int UnloadAssestCount = 0;

    private void Awake() 
	{
        // Requires a child named ButtonGraphic that holds Element and Icon children. A missing
        // child throws here.
        Transform tmpGraphic = gameObject.transform.Find("ButtonGraphic");
        ButtonGraphic = tmpGraphic.gameObject;

		SpriteElement = tmpGraphic.Find("Element").GetComponent<tk2dSprite>();
		IconObject = tmpGraphic.Find("Icon").gameObject;
        IconMhRd = IconObject.GetComponent<MeshRenderer>();
        // Reading Renderer.material gives this tile its own material instance. Later texture and
        // colour changes therefore affect only this tile. The renderer stays off until a texture
        // is assigned.
        IconMhRd.GetComponent<Renderer>().material.shader = Shader.Find("Unlit Texture Alpha Blended");
        IconMhRd.GetComponent<Renderer>().enabled = false;
	}

	void OnDestroy()
	{
    }

    // アイコン読み込み
    private void LoadIcon( int ID ) 
    {
        // If the asset manager already has the texture, it is shown at once and Loading clears.
        // Otherwise the coroutine handle is kept so ResetState can stop it before the tile is
        // reused.
        AssetsBundleObj assetsObj = AS_AssetsBundleManageClass.instance.LoadIconResolvingAlias(ID, false);
        if (assetsObj.texture != null)
        {
            IconMhRd.material.mainTexture = assetsObj.texture;
            IconMhRd.GetComponent<Renderer>().enabled = true;
            this.Loading = false;
        }
        else
        {
            this.Loading = true;
            iconLoadRoutine = StartCoroutine(WaitLoadIcon(assetsObj));
        }
	}

    /// <summary>
    /// Polls the bundle object every frame and keeps the icon hidden until Loaded turns true. It
    /// then assigns whatever texture the object holds.
    /// </summary>
    private IEnumerator WaitLoadIcon(AssetsBundleObj obj)
    {
        IconMhRd.GetComponent<Renderer>().enabled = false;
        while (!obj.Loaded)
        {
            yield return null;
        }
        this.Loading = false;
        IconMhRd.material.mainTexture = obj.texture;
        IconMhRd.GetComponent<Renderer>().enabled = true;
	}

    // キャラ情報のみ設定
    // params:
    // UID    所持しているユニット固有ID
    // ID     表示するユニットのID(ダミーの場合0を設定)
    // mainObj親にしているオブジェクト
    public void SetInfo( int UID, int ID, GameObject mainObj )
    {
        // ResetState has already cleared the icon texture, so the texture check further down
        // always leads to LoadIcon for this overload.
        ResetState();

        charUID = UID;
        charID = ID;
        MainObject = mainObj;
        this.MainLockCallBack = null;

        // エレメント設定
        if (ID > 0) 
		{
            var cdef = AS_CharacterTable.Instance.GetCharDefine(ID);
            if (cdef != null) {
                SpriteElement.SetSprite( AS_Define.ParseElement( cdef.element1, cdef.spCard ) );

            }
            SpriteElement.gameObject.SetActive(true);
        } else {
			SpriteElement.gameObject.SetActive(false);
		}

        charID = ID;

        // アイコンが存在しない場合はアイコンを読み込む
        if (IconMhRd.material.mainTexture == null)
            LoadIcon(ID);

        // イベントボーナスの表示確認
        EventBuf();
    }

    // キャラ情報のみ設定
    // params:
    // mainObj親にしているオブジェクト
    // nowLoadIcon アイコンを即時読み込みするかどうか
    public void SetInfo(AS_CharData data, GameObject mainObj, AS_LockCharCallback callback = null, bool nowLoadIcon = true)
    {
        ResetState();

        charUID = data.UID;
        MainObject = mainObj;
        this.MainLockCallBack = callback;

        if (callback != null) {
            // The lock mark reflects the saved lock state, but it is only shown when a lock
            // callback was supplied.
            LockIcon( AS_GlobalData.Instance.GetLockChar(data.UID) );
        }

        // エレメント設定
        if (data.ID >= 0)
        {
            var cdef = AS_CharacterTable.Instance.GetCharDefine(data.ID);
            if (cdef != null)
            {
                SpriteElement.SetSprite( AS_Define.ParseElement( cdef.element1, cdef.spCard ) );
                SpriteElement.gameObject.SetActive(true);

                Level = data.level;
                LevelMax = cdef.maxLevel;
                Cost = cdef.cost;
                Rare = cdef.rare;
                Type = cdef.type1;
				Race = cdef.race;

                var levelDef = AS_LevelTable.Instance.GetLevelTable(data.ID);
                if (levelDef != null) {
                    // The level table is indexed directly by the character's level, so data.level
                    // must be a valid index into stat.
                    var stat = levelDef.stat[data.level];
                    Hp = stat.HP;
                    Atk = stat.ATK;
                    Def = stat.DEF;
                    Hel = stat.HEL;
                }
            }
            
            // Compares against the ID the tile held before this call, because charID is only
            // overwritten below.
            if (charID != data.ID)
            {
                IconMhRd.material.mainTexture = null;
                IconMhRd.GetComponent<Renderer>().enabled = false;
            }
            else
            {
                IconMhRd.GetComponent<Renderer>().enabled = true;
            }
        }

        // IDが違うかアイコンが存在しない場合はアイコンを読み込む
        charID = data.ID;

        // Chooses the status readout from the global sort type, so the tile shows the stat the
        // list is sorted by.
        ShowStatus(AS_GlobalData.Instance.charSortType);

		// When nowLoadIcon is false, loading waits until StartLoadIcon is called.
		if (nowLoadIcon) {
			if (data.ID > 0 && IconMhRd.material.mainTexture == null) 
				LoadIcon (data.ID);
		}

        // イベントボーナスの表示確認
        EventBuf();
    }

    // アイコンの読み込み開始
    public void StartLoadIcon()
    {
        // Activates the object first, because Unity cannot start a coroutine on an inactive
        // GameObject.
        gameObject.SetActive(true);
        // アイコンが存在しない場合はアイコンを読み込む
        if (charID > 0 && IconMhRd.material.mainTexture == null) 
        {
            IconMhRd.GetComponent<Renderer>().enabled = false;
            if (!Loading)
            {
                // Loading is set before the call. LoadIcon sets it back to false if the texture is
                // available at once, so it only stays true while WaitLoadIcon runs.
                Loading = true;
                LoadIcon(charID);
            }
        }
    }

    public bool IsLoadedIcon()
    {
        // Becomes true as soon as a texture is assigned, whether from a bundle or from Resources.
        return IconMhRd.material.mainTexture != null;
    }

    public Texture GetTexture()
    {
        return IconMhRd.material.mainTexture;
    }

	// キャラ情報のみ設定 (おまけキャラボタン用)
	// params:
	// ID     表示するユニットのID(ダミーの場合0を設定)
	// mainObj親にしているオブジェクト
	public void SetInfo( int ID, GameObject mainObj )
    {
        // isDrama is set before ResetState, which does not touch it, so a plain bonus tile never
        // offers a drama on tap.
        charUID = 0;
		MainObject = mainObj;
        this.MainLockCallBack = null;
        this.isDrama = false;

        // すでにガチャで持っているかを確認
        bool hasChar = AS_GlobalData.Instance.FindCharGain(ID);

        ResetState();

        // エレメント設定
        if (ID >= 0) {
            var cdef = AS_CharacterTable.Instance.GetCharDefine(ID);
            
            if (cdef != null)
            {
                if (hasChar) {
                	SpriteElement.SetSprite( AS_Define.ParseElement( cdef.element1, cdef.spCard ) );
            	}
            }
            
            // IDが違かアイコンが存在しない場合はアイコンを読み込む
            if ((charID != ID) || (IconMhRd.material.mainTexture == null)) {
                ShowOmakeIcon = hasChar;
                if (hasChar == false) {
				GameObject InfoFilter = InfoLayer[(int)INFO.NON];
				if( InfoFilter == null ) {
					InfoFilter = CreateInfo( INFO.NON, "CharBox/Info_Non" );
				}
				InfoFilter.SetActive( true );
                }
            }
        }

        // ボタンの機能を殺す
        if (!hasChar)
        {
            // An unowned bonus tile cannot be pressed at all. ResetState turns input back on the
            // next time the tile is filled.
            gameObject.GetComponent<tk2dUIItem>().enabled = false;
            gameObject.GetComponent<BoxCollider>().enabled = false;
        }

        // An unowned tile keeps charID 0, so neither the hold nor the click can open a status
        // screen for it.
        charID = hasChar ? ID : 0;
        SpriteElement.gameObject.SetActive(hasChar);
        if (hasChar)
        {
            ShowNumber();
        }
        else
        {
            HideAllStatus();
        }
    }

    // キャラ情報のみ設定 (おまけキャラボタン用)
    public void SetInfo(AS_CharacterDefine def, GameObject mainObj)
    {
        charUID = 0;
        MainObject = mainObj;
        this.MainLockCallBack = null;
        this.isDrama = true;

		// 絆レベル取得
		int syncLevel = 0;
		// A missing sync group leaves syncLevel at 0, which marks the tile as not unlocked.
		AS_GlobalData.Instance.charHeartList.TryGetValue (def.syncGroup, out syncLevel);
		HeartLevel = MS_CharHeartSettingTable.Instance.GetHeartLevel (syncLevel);

		// パーセント表示用
		int baseExp = MS_CharHeartSettingTable.Instance.GetExp (HeartLevel);
		int nextExp = MS_CharHeartSettingTable.Instance.GetExp (HeartLevel + 1);
		if (nextExp == 0) {
			HeartPresent = -1;
		} else {
			// Integer percent through the current heart level. For example, with base 100, next
			// 300 and value 150, the result is 50 * 100 / 200 = 25. A next value of 0 is treated
			// as the top level, and -1 later displays as MAX.
			HeartPresent = (syncLevel - baseExp) * 100 / (nextExp - baseExp);
		} 

        // Runs after the heart values are computed. ResetState does not clear HeartLevel or
        // HeartPresent.
        ResetState();

        // エレメント設定
        if (syncLevel > 0)
        {
            SpriteElement.SetSprite( AS_Define.ParseElement( def.element1, def.spCard ) );
        }
        
        // IDが違かアイコンが存在しない場合はアイコンを読み込む
        if ((charID != def.syncGroup) || (IconMhRd.material.mainTexture == null))
        {
            ShowOmakeIcon = (syncLevel > 0);
            if (syncLevel == 0) {
				GameObject InfoFilter = InfoLayer[(int)INFO.NON];
				if( InfoFilter == null ) {
					InfoFilter = CreateInfo( INFO.NON, "CharBox/Info_Non" );
				}
				InfoFilter.SetActive( true );
            }
        }

        // 絆レベル0ならボタンの機能を殺す（絆ドラマがまだなので掲載しないなど）
		if( HeartLevel == 0 ) {
			gameObject.GetComponent<tk2dUIItem>().enabled = false;
			gameObject.GetComponent<BoxCollider>().enabled = false;
        }

        // For drama tiles charID holds the sync group, and ShowDrama uses that value to look up
        // the drama table.
        charID = def.syncGroup;
        SpriteElement.gameObject.SetActive((syncLevel > 0));
        if (syncLevel > 0)
        {
            ShowHeart();
        }
        else
        {
            HideAllStatus();
        }
    }

    public void FreeOmakeIcon()
    {
        // A pending load keeps the tile active, because deactivating the GameObject would stop the
        // WaitLoadIcon coroutine.
        if (!Loading)
        {
            gameObject.SetActive(false);
        }
    }

    // おまけアイコンの読み込み開始
    public void StartLoadOmakeIcon()
    {
        gameObject.SetActive(true);
        // アイコンが存在しない場合はアイコンを読み込む
		if (IconMhRd.material.mainTexture == null)
        {
            if (ShowOmakeIcon)
            {
                IconMhRd.GetComponent<Renderer>().enabled = false;
                if (!Loading)
                {
                    Loading = true;
                    LoadIcon(charID);
                }
            }
            else
            {
                // Tiles without ownership or bond progress get the fixed box texture from
                // Resources instead of a bundle icon.
                IconMhRd.material.mainTexture = (Texture)Resources.Load("CharBox/Box_0002", typeof(Texture));
                IconMhRd.GetComponent<Renderer>().enabled = true;
            }
        }
    }

    public void SetClayDoll( int type, GameObject mainObj )
    {
        // Does not call ResetState, so overlays and input state from the previous use stay as they
        // were.
        this.charUID = 0;
        this.charID = 0;
        this.MainObject = mainObj;
        // The type is zero-padded to two digits. For example, type 3 loads
        // "CharBox/Box_ClayDoll03".
        this.IconMhRd.material.mainTexture = (Texture)Resources.Load( string.Format( "CharBox/Box_ClayDoll{0:D2}", type ), typeof(Texture));
        this.IconMhRd.GetComponent<Renderer>().enabled = true;
        this.SpriteElement.gameObject.SetActive( false );
        // Clearing the target and method names stops the tk2dUIItem from forwarding presses, which
        // makes the tile inert.
        this.gameObject.GetComponent<tk2dUIItem>().sendMessageTarget = null;
        this.gameObject.GetComponent<tk2dUIItem>().SendMessageOnDownMethodName = string.Empty;
        this.gameObject.GetComponent<tk2dUIItem>().SendMessageOnClickMethodName = string.Empty;
        this.gameObject.GetComponent<tk2dUIItem>().SendMessageOnDownMethodName = string.Empty;
        this.gameObject.GetComponent<tk2dUIItem>().SendMessageOnUpMethodName = string.Empty;
    }

	// ボタンを押した際
	public void ButtonDown() {
		// Started by name so that ButtonUp can stop it by name. The string form of StopCoroutine
		// only stops coroutines that were started with a string.
		StartCoroutine( "ButtonHold" );
	}

	// ボタンを押している間
	private IEnumerator ButtonHold() {
		// The isHold flag prevents a second press from running a second timer in parallel.
		if (isHold)
			yield break;

		isHold = true;
		HoldTime = 0f;

		do {
			if (!isHold)
				yield break;

			yield return null;

			// Clamping each frame to 0.07 seconds stops a single slow frame from completing the
			// hold. After 7 frames the total is 0.49 and the loop continues; after 8 it is 0.56
			// and the loop ends.
			HoldTime += Time.deltaTime < 0.07f ? Time.deltaTime : 0.07f;
		} while(HoldTime  <= HoldTimeMAX);

		// HoldTime returns to 0 here, so the HoldTime check in ButtonClick does not see a hold
		// that finished.
		HoldTime = 0f;
		isHold = false;
        
		// An owned tile opens the status screen for its own data with the lock callback. An
		// unowned, non-drama tile builds a new AS_CharData at level 1 and skill level 1.
		if (charUID != 0) {
			AS_CharStatusClass.Show (charUID, MainLockCallBack);
		}
		else if (charID != 0 && !isDrama) {
			AS_CharStatusClass.Show (new AS_CharData() {ID = charID, level = 1, skillLevel = 1 });
		}
	}

	public void ButtonUp() {
		isHold = false;
		HoldTime = 0f;
		// Clears the flag and also stops the named coroutine, so releasing the button before 0.5
		// seconds cancels the status screen.
		StopCoroutine ("ButtonHold");
	}

    public void SetOnClickCallBack(ButtonClickCallback callback)
    {
        this.onClickCallBack = callback;
    }

	// ボタンを押された際
	public void ButtonClick()
	{
        // No tap is handled while a status screen instance exists.
        if (AS_CharStatusClass.instance != null)
        {
            return;
        }

        if (HoldTime > HoldTimeMAX)
			return;

		if (!CanSelect)
			return;

		if (LockChar)
			return;

		isHold = false;
		HoldTime = 0f;

		// Destinations are tried in a fixed order: AS_CharacterListMainClass, then
		// AS_CharacterListBaseClass, then the registered callback, then the explore or gift
		// screens, and finally the explore character list.
		var ctrlll = MainObject.GetComponent<AS_CharacterListMainClass>();
        var ctrlActivity = MainObject.GetComponent<AS_CharacterListBaseClass>();

		if( ctrlll != null ) {
			if (charUID != 0) {
				ctrlll.Selected (charUID);
			} 
			else if (isDrama) {
				// Drama tiles have charUID 0, so they reach this branch and ask for confirmation
				// before ShowDrama runs.
				AS_MessageDialogClass.Show("Show Drama", ()=>ShowDrama(), null, false);
            } 
			else {
				ctrlll.Selected (charID);
			}
        } else if( ctrlActivity != null ) {
            if (charUID != 0) {
                ctrlActivity.Selected (charUID);
            } 
			else if (isDrama) {
				AS_MessageDialogClass.Show("Show Drama", ()=>ShowDrama(), null, false);
            } 
			else {
                ctrlActivity.Selected (charID);
            }
        } else if( onClickCallBack != null ) {
            onClickCallBack( charUID, charID );
		} else if(MainObject.GetComponent<MS_Explore2DetailClass>() != null || MainObject.GetComponent<MS_GiftExchangeButtonClass>() != null ){
			// 探索2詳細画面・贈答品所持確認画面で使用
			if (charID != 0) {
				AS_CharStatusClass.Show (new AS_CharData() {ID = charID, level = 1, skillLevel = 1});
			}
        } else if (MainObject.GetComponent<MS_Explore2CharListClass>() != null)
        {
            // The level defaults to 1 when charUID does not match an owned character, for example
            // when it is 0.
            AS_CharData data = AS_GlobalData.Instance.FindCharByUID(charUID);
            MainObject.GetComponent<MS_Explore2CharListClass>().SelectChar(charUID, charID, (data != null) ? data.level : 1);
		}
	}

	// キャラドラマ表示
	private void ShowDrama()
	{
		MS_CharDramaDefine charDramaDef = MS_CharDramaTable.Instance.Find (charID);
		if (charDramaDef == null) {
			// 表示できるドラマなし
			return;
		}

		// ドラマ再生
		if (charDramaDef.drama.Count > 0) {
			// Only the first drama entry is played, and an empty list does nothing.
			StartCoroutine(LoadDrama(charDramaDef.drama[0].drama));
		}
	}

	private IEnumerator LoadDrama( string drama )
	{
		MS_DramaTableClass.instance.LoadDrama(drama);
		// Waits one frame at a time for the drama table to load. The UI is created only if the
		// requested drama exists.
		while (!MS_DramaTableClass.instance.loaded)
		{
			yield return null;
		}

		if (!MS_DramaTableClass.instance.notExist)
		{
			MS_DramaClass.CreateUI();
			MS_DramaClass.instance.ShowDrama(null);
		}
	}

	public void ResetState() {
		CanSelect = true;
		LockChar = false;
        
		Loading = false;
		// The icon coroutine is stopped before the texture is cleared below, so a late load cannot
		// put the previous character's icon back.
		if (iconLoadRoutine != null) {
			StopCoroutine (iconLoadRoutine);
			iconLoadRoutine = null;
		}
		isSelectMarked = false;
		selectMarkCount = 0;

		// Hides every mark and readout but keeps the objects, so they can be reused without
		// another Instantiate.
		foreach (var obj in InfoLayer) {
			if (obj != null) {
				obj.SetActive (false);
			}
        }
        if (InfoBuffLayer != null) {
            InfoBuffLayer.SetActive(false);
        }
        SpriteElement.color = new Color(1f,1f,1f,1f);
        IconMhRd.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 1f);

        IconMhRd.GetComponent<Renderer>().enabled = false;
        IconMhRd.material.mainTexture = null;
        // Turns input back on, undoing what the bonus overloads disable for unowned or unbonded
        // tiles.
        gameObject.GetComponent<tk2dUIItem>().enabled = true;
        gameObject.GetComponent<BoxCollider>().enabled = true;

        ButtonGraphic.SetActive(true);
	}

    // ボタンの判定を有効化する
    public void PartyNSelMarkEnable(bool Enable)
    {
        bool Self = false;
        PartyNSelMarkEnable(Enable, Self, false);
    }

    // ボタンの判定を有効化する（込み情報）
    public void PartyNSelMarkEnable(bool Enable, bool Self, bool Unequip = false)
    {
        // Enable状態を確認し、情報を表示・非表示を決める
        if (Enable)
        {
            GameObject InfoObj = InfoLayer[(int)INFO.PARTY];
            if (InfoObj == null)
            {
                InfoObj = CreateInfo(INFO.PARTY, "CharBox/Info_PartyMark");
            }
            InfoObj.GetComponent<UIEffectA>().Reset();

            // MainObject must carry AS_CharacterListBaseClass, because clbc is used without a null
            // check.
            var clbc = MainObject.GetComponent<AS_CharacterListBaseClass>();
            if (clbc.BaseCollectionData != null)
            {
                InfoObj.GetComponent<tk2dSprite>().SetSprite(clbc.BaseCollectionData, "Active");
            }
            else
            {
                // If the shared sprite collection is not ready yet, the coroutine applies it once
                // it is.
                StartCoroutine(LoadPartyMarkCollectionData(InfoObj));
            }
            // PARTY appears for another member's tile, and USE appears for the tile being edited
            // itself. The two are never shown together.
            InfoObj.SetActive(Enable && !Self);
            InfoObj = InfoLayer[(int)INFO.USE];
            if (InfoObj == null && Enable && Self)
            {
                InfoObj = CreateInfo(INFO.USE, "CharBox/Info_UseMark");
            }
            if (InfoObj != null)
            {
                InfoObj.SetActive(Enable && Self);
            }

            if (Enable && Self)
            {
                InfoObj.SetActive(Enable && Self);

                if (clbc.BaseCollectionData != null)
                {
                    AS_EditorSetSprite.SetSprite(InfoObj, "TextUnEq", clbc.BaseCollectionData, "Box_SelectedIconB_Remove");
                    AS_EditorSetSprite.SetSprite(InfoObj, "TextSel", clbc.BaseCollectionData, "Box_SelectedIconB_Select");
                }
                else
                {
                    StartCoroutine(LoadUseMarkCollectionData(InfoObj));
                }
            }
            // Only an active USE mark gets its texts switched. Unequip shows the remove text, and
            // otherwise the select text is shown.
            if ((InfoObj != null) && (InfoObj.activeSelf))
            {
                InfoObj.transform.Find("TextUnEq").gameObject.SetActive(Unequip);
                InfoObj.transform.Find("TextSel").gameObject.SetActive(!Unequip);
            }
        }
        else
        {
            // Disabling hides both marks if they exist and never creates them.
            if (InfoLayer[(int)INFO.PARTY] != null)
            {
                InfoLayer[(int)INFO.PARTY].SetActive(false);
            }
            if (InfoLayer[(int)INFO.USE] != null)
            {
                InfoLayer[(int)INFO.USE].SetActive(false);
            }
        }
    }
    
    private IEnumerator LoadPartyMarkCollectionData(GameObject go)
    {
        var clbc = MainObject.GetComponent<AS_CharacterListBaseClass>();
        while (clbc.BaseCollectionData == null)
        {
            yield return null;
        }
        go.GetComponent<tk2dSprite>().SetSprite(clbc.BaseCollectionData, "Active");
    }

    private IEnumerator LoadUseMarkCollectionData(GameObject go)
    {
        var clbc = MainObject.GetComponent<AS_CharacterListBaseClass>();
        while (clbc.BaseCollectionData == null)
        {
            yield return null;
        }
        AS_EditorSetSprite.SetSprite(go, "TextUnEq", clbc.BaseCollectionData, "Box_SelectedIconB_Remove");
        AS_EditorSetSprite.SetSprite(go, "TextSel", clbc.BaseCollectionData, "Box_SelectedIconB_Select");
    }

    public bool IsSelectMarked()
    {
        return this.isSelectMarked;
    }

    public int SelectMarkCount()
    {
        return this.selectMarkCount;
    }

    // 強化状態のマークを表示する
    public void SelectMarkEnable(bool Enable, int Count = 0)
    {
        // Enable状態を確認し、情報を表示・非表示を決める
        if (Enable)
        {
            GameObject InfoObj = InfoLayer[(int)INFO.SELECT];
            if (InfoObj == null)
            {
                InfoObj = CreateInfo(INFO.SELECT, "CharBox/Info_Select");
            }
            InfoObj.SetActive(true);
            // Shows the count on the mark's Count child. For example, a Count of 2 displays "2".
            InfoObj.transform.Find("Count").GetComponent<tk2dTextMesh>().text = Count.ToString();

            isSelectMarked = true;
            selectMarkCount = Count;
        }
        else
        {
            if (InfoLayer[(int)INFO.SELECT] != null)
            {
                InfoLayer[(int)INFO.SELECT].SetActive(false);
            }
            // selectMarkCount keeps its last value until the next enable or ResetState.
            isSelectMarked = false;
        }
    }

    // 選択できる状態の表示に切り替え
    public void CanSelectEnable(bool Enable)
    {
        CanSelect = Enable;
        if (Enable)
        {
            SpriteElement.color = new Color(1f,1f,1f,1f);
        }
        else
        {
            // Greys out both the element sprite and the icon with a 0.4 tint. The icon colour
            // copies the element colour so the two always match.
            SpriteElement.color = new Color(0.4f,0.4f,0.4f,1f);
        }
        IconMhRd.GetComponent<Renderer>().material.color = SpriteElement.color;
    }

    // ロックマーク表示の有効化
    public void LockIcon(bool Enable)
    {
        // Enable状態を確認し、情報を表示・非表示を決める
        if (Enable)
        {
            GameObject InfoObj = InfoLayer[(int)INFO.LOCK];
            if (InfoObj == null)
            {
                InfoObj = CreateInfo(INFO.LOCK, "CharBox/Info_Lock");
            }
            InfoObj.SetActive(true);
        }
        else
        {
			if (InfoLayer[(int)INFO.LOCK] != null)
			{
				InfoLayer[(int)INFO.LOCK].SetActive(false);
			}
        }
    }

    public void EventBuf()
    {
        bool PointEvent = false;
        bool RaidEvent = false;
        float BufParam = 0;
        float RaidParam = 0;

        // A point-event bonus needs an active event in the table, a joined event in the global
        // data, and this charID in the event's list.
        if (AS_PointEventTableClass.instance.EventID > 0 && AS_GlobalData.Instance.pointEventID > 0 && AS_PointEventTableClass.instance.CharList.Count > 0
            && AS_PointEventTableClass.instance.CharList.TryGetValue(this.charID, out BufParam))
        {
            PointEvent = true;
        }
        if (AS_RaidEventTableClass.instance.EventID > 0 && AS_GlobalData.Instance.raidEventID > 0 && AS_RaidEventTableClass.instance.CharList.Count > 0
            && AS_RaidEventTableClass.instance.CharList.TryGetValue(this.charID, out RaidParam))
        {
            RaidEvent = true;
            // When the raid check matches, its value replaces BufParam.
            BufParam = RaidParam;
        }

        if (PointEvent || RaidEvent)
        {
            if (InfoBuffLayer == null)
            {
                // The overlay is created once under ButtonGraphic, and its local position and
                // scale are copied from the prefab, as CreateInfo does.
                var prefab = Resources.Load("CharBox/Info_Buf", typeof(GameObject)) as GameObject;
                this.InfoBuffLayer  = (GameObject)Instantiate(prefab);
                this.InfoBuffLayer.transform.parent        = this.ButtonGraphic.transform;
                this.InfoBuffLayer.transform.localPosition = prefab.transform.localPosition;
                this.InfoBuffLayer.transform.localScale    = prefab.transform.localScale;
            }

            if (PointEvent)
            {
                // The point value is a fraction shown with at most one decimal: 0.15 becomes
                // "+15%" and 0.125 becomes "+12.5%".
                this.InfoBuffLayer.GetComponent<tk2dTextMesh>().text = string.Format("+{0:0.#}%", BufParam * 100f);
            }
            else if (RaidEvent)
            {
                // The raid value is already a percent and is truncated. For example, 30 shows as
                // "+30%".
                this.InfoBuffLayer.GetComponent<tk2dTextMesh>().text = string.Format("+{0}%", (int)BufParam);
            }
            this.InfoBuffLayer.SetActive(true);
        }
        else
        {
            if (this.InfoBuffLayer != null)
            {
                this.InfoBuffLayer.SetActive(false);
            }
        }
    }

    // ロック状態
    public void Lock(bool LockClick)
    {
        LockChar = LockClick;
        // The tile stays white only when it is both selectable and unlocked. Any other combination
        // gives the 0.4 grey tint.
        if (CanSelect && !LockChar)
        {
            SpriteElement.color = new Color(1f, 1f, 1f, 1f);
        }
        else
        {
            SpriteElement.color = new Color(0.4f, 0.4f, 0.4f, 1f);
        }
        IconMhRd.GetComponent<Renderer>().material.color = SpriteElement.color;
    }

    // ロックマークが表示されているか
	public bool GetLockIcon()
	{
		// Returns false if the lock mark was never created.
		if (InfoLayer[(int)INFO.LOCK] == null)
			return false;

		return InfoLayer[(int)INFO.LOCK].activeSelf;
	}

    // ステータス情報を非表示にする
    void HideAllStatus()
    {
        // Starts at NUMBER, so the SELECT, PARTY, USE, NON and LOCK marks stay as they are.
        for (int i = (int)INFO.NUMBER; i < InfoLayer.Length; i++)
        {
            if (InfoLayer[i] != null)
            {
                InfoLayer[i].SetActive(false);
            }
        }
    }

    // レベルを表示する
    public void ShowLevel()
    {
        HideAllStatus();
        GameObject InfoObj = InfoLayer[(int)INFO.LEVEL];
        if (InfoObj == null)
        {
            InfoObj = CreateInfo(INFO.LEVEL, "CharBox/Info_Level");
        }
        InfoObj.SetActive(true);

        tk2dTextMesh mesh = InfoObj.GetComponent<tk2dTextMesh>();

        // Reaching the level cap shows a red "MAX" instead of the number. Both values are 0 until
        // the AS_CharData overload fills them.
        if (Level == LevelMax)
        {
            mesh.text = "MAX";
            mesh.color = new Color(1f, 0.25f, 0.25f, 1f);
        }
        else
        {
            mesh.text = Level.ToString();
            mesh.color = new Color(1f, 1f, 1f, 1f);
        }
    }

    // HP情報を設定
    public void ShowHp()
    {
        HideAllStatus();
        GameObject InfoObj = InfoLayer[(int)INFO.HP];
        if (InfoObj == null)
        {
            InfoObj = CreateInfo(INFO.HP, "CharBox/Info_HP");
        }
        InfoObj.SetActive(true);

        tk2dTextMesh mesh = InfoObj.GetComponent<tk2dTextMesh>();
        mesh.text = Hp.ToString();
    }

    // ATK情報を表示
    public void ShowAtk()
    {
        HideAllStatus();
        GameObject InfoObj = InfoLayer[(int)INFO.ATK];
        if (InfoObj == null)
        {
            InfoObj = CreateInfo(INFO.ATK, "CharBox/Info_Atk");
        }
        InfoObj.SetActive(true);

        tk2dTextMesh mesh = InfoObj.GetComponent<tk2dTextMesh>();
        mesh.text = Atk.ToString();
    }

    // DEF情報を表示
    public void ShowDef()
    {
        HideAllStatus();
        GameObject InfoObj = InfoLayer[(int)INFO.DEF];
        if (InfoObj == null)
        {
            InfoObj = CreateInfo(INFO.DEF, "CharBox/Info_Def");
        }
        InfoObj.SetActive(true);

        tk2dTextMesh mesh = InfoObj.GetComponent<tk2dTextMesh>();
        mesh.text = Def.ToString();
    }

    // COST情報を表示
    public void ShowCost()
    {
        HideAllStatus();
        GameObject InfoObj = InfoLayer[(int)INFO.COST];
        if (InfoObj == null)
        {
            InfoObj = CreateInfo(INFO.COST, "CharBox/Info_Cost");
        }
        InfoObj.SetActive(true);

        tk2dTextMesh mesh = InfoObj.GetComponent<tk2dTextMesh>();
        mesh.text = Cost.ToString();
    }

    // Hel情報を表示
    public void ShowHel()
    {
        HideAllStatus();
        GameObject InfoObj = InfoLayer[(int)INFO.HEL];
        if (InfoObj == null)
        {
            InfoObj = CreateInfo(INFO.HEL, "CharBox/Info_Hel");
        }
        InfoObj.SetActive(true);

        tk2dTextMesh mesh = InfoObj.GetComponent<tk2dTextMesh>();
        mesh.text = Hel.ToString();
    }

    // レア情報を表示
    public void ShowRare()
    {
        HideAllStatus();
        GameObject InfoObj = InfoLayer[(int)INFO.RARE];
        if (InfoObj == null)
        {
            InfoObj = CreateInfo(INFO.RARE, "CharBox/Info_Rare");
        }
        // Indexed by Rare, so Rare must be 0 to 7. Rarities 0 to 2 share the first star sprite, 3
        // and 4 each get their own, and 5 to 7 share the last.
        string[] resource = { "Filter_icon_star01", "Filter_icon_star01", "Filter_icon_star01", 
                              "Filter_icon_star02", "Filter_icon_star03", "Filter_icon_star04", "Filter_icon_star04", "Filter_icon_star04" };
        InfoObj.transform.Find("Star").GetComponent<tk2dSprite>().SetSprite(resource[Rare]);
        InfoObj.SetActive(true);

        tk2dTextMesh mesh = InfoObj.GetComponent<tk2dTextMesh>();
        mesh.text = Rare.ToString();
    }

    // 番号を表示
    public void ShowNumber()
    {
        HideAllStatus();
        GameObject InfoObj = InfoLayer[(int)INFO.NUMBER];
        if (InfoObj == null)
        {
            InfoObj = CreateInfo(INFO.NUMBER, "CharBox/Info_Number");
        }
        InfoObj.SetActive(true);

        tk2dTextMesh mesh = InfoObj.GetComponent<tk2dTextMesh>();
        // Pads the ID to three digits. For example, 7 shows as "007", while 1234 stays "1234".
        mesh.text = charID.ToString().PadLeft(3, '0');
    }

    // タイプを表示
    public void ShowType()
    {
        HideAllStatus();
        GameObject InfoObj = InfoLayer[(int)INFO.TYPE];
        if (InfoObj == null)
        {
            InfoObj = CreateInfo(INFO.TYPE, "CharBox/Info_TYPE");
        }
        InfoObj.SetActive(true);

        // A Type of NONE leaves whatever sprite the prefab already had.
        if (Type != AS_UnitType.NONE)
            InfoObj.GetComponent<tk2dSprite>().SetSprite( "Icon_Type" + (int)Type + "s");
    }


	// レースを表示する
	public void ShowRace()
	{
		HideAllStatus();
		GameObject InfoObj = InfoLayer[(int)INFO.RACE];
		if (InfoObj == null)
		{
			InfoObj = CreateInfo (INFO.RACE, "CharBox/Info_Race");

			var clbc = MainObject.GetComponent<AS_CharacterListBaseClass>();
			if (clbc.RaceSpriteCollection != null)
			{
				// The sprite name pads the race to three digits. For example, race 5 becomes
				// "text_race005".
				InfoObj.GetComponent<tk2dSprite> ().SetSprite (clbc.RaceSpriteCollection, string.Format ("text_race{0:D3}", Race));
			}
			else if (gameObject.activeSelf)
			{
				InfoObj.SetActive(false);
				StartCoroutine(LoadRace(InfoObj));
			}
		} else {
			var clbc = MainObject.GetComponent<AS_CharacterListBaseClass>();
			if (clbc.RaceSpriteCollection != null)
			{
				InfoObj.GetComponent<tk2dSprite>().SetSprite(clbc.RaceSpriteCollection, string.Format("text_race{0:D3}", Race));
			}
			else
			{
				// On later calls without the collection, the sprite name is looked up in the
				// sprite's current collection.
				InfoObj.GetComponent<tk2dSprite>().SetSprite(string.Format("text_race{0:D3}", Race));
			}
			InfoObj.SetActive(true);
		}
	}

	// 絆レベルを表示する
	public void ShowHeart()
	{
		HideAllStatus ();
		// Shares the HEL slot with ShowHel, so whichever of the two runs first on a tile decides
		// which prefab that slot holds.
		GameObject infoObj = InfoLayer [(int)INFO.HEL];
		if(infoObj == null) {
			infoObj = CreateInfo (INFO.HEL, "CharBox/Info_Heart");
		}

		infoObj.SetActive (true);

		tk2dTextMesh numMesh = infoObj.GetComponent<tk2dTextMesh> ();
		numMesh.text = HeartLevel.ToString ();

		tk2dTextMesh persentMesh = infoObj.transform.Find ("HeartPresent").GetComponent<tk2dTextMesh> ();
		// A HeartPresent of -1, set at the top heart level, shows "MAX". Otherwise a percent such
		// as "25%" is shown.
		persentMesh.text = (HeartPresent == -1) ? "MAX" : HeartPresent + "%";
	}

    // 種族スプライトコレクションの読み込みを確認し、読み込まれたらスプライトにセットする
    private	IEnumerator	LoadRace( GameObject go)
    {
        // 種族スプライトコレクションの読み込み待ち
        var clbc = MainObject.GetComponent<AS_CharacterListBaseClass>();
        // Waits each frame until the list has loaded the race collection, then applies the sprite
        // and shows the readout.
        while (clbc.RaceSpriteCollection == null)
        {
            yield return null;
        }
		go.GetComponent<tk2dSprite> ().SetSprite (clbc.RaceSpriteCollection, string.Format ("text_race{0:D3}", Race));
		go.SetActive (true);
    }

    // ステータスの表示切替
    public void ShowStatus(int type)
    {
        // Any sort type not listed here falls through to the level readout.
        if (type == AS_Define.SORT_HP)
        {
            ShowHp();
        } 
        else if (type == AS_Define.SORT_ATK)
        {
            ShowAtk();
        }
        else if (type == AS_Define.SORT_DEF)
        {
            ShowDef();
        }
        else if (type == AS_Define.SORT_COST)
        {
            ShowCost();
        }
        else if (type == AS_Define.SORT_RARE)
        {
            ShowRare();
        }
        else if (type == AS_Define.SORT_HEL)
        {
            ShowHel();
        }
  		else if (type == AS_Define.SORT_RACE)
        {
            ShowRace();
        }
        else
        {
            ShowLevel();
        }
    }

    private GameObject CreateInfo(INFO type, string prefab)
    {
        var obj = Resources.Load(prefab, typeof(GameObject)) as GameObject;
        var retObj = (GameObject)Instantiate(obj);
        // Setting transform.parent keeps the world position, so the prefab's local position and
        // scale are copied back afterwards. The new object is stored in its slot and returned.
        retObj.transform.parent = ButtonGraphic.transform;
        retObj.transform.localPosition = obj.transform.localPosition;
        retObj.transform.localScale = obj.transform.localScale;
        return InfoLayer[(int)type] = retObj;
    }

 	// キャラのタイプ取得
    public AS_UnitType GetCharType()
	{
		// Only the AS_CharData overload of SetInfo sets this, so other tiles return NONE or a
		// value left from an earlier fill.
		return Type;
	}
}
