/*
 * Shows a sort-and-filter panel for a character list and hands the chosen settings back to that
 * list. Show receives the list's main object, copies the sort and filter settings from
 * AS_GlobalData into local arrays, and paints the buttons to match. Show also releases the three
 * coroutines started in Start, which wait until that object's sprite collections exist and then
 * put label sprites on the buttons. Buttons call public methods by name, and these change only the
 * local copies and set isDirty. CloseButtonClick writes back the values that differ and asks the
 * list to refresh only when at least one did.
 */
using UnityEngine;
using System.Collections;

public class AS_SortMenuClass : MonoBehaviour {
	#region Variable
	public tk2dUIScrollableArea scrollAreaClass;	//Scroll component

	public GameObject DummyRace;					//Race folder Button prefab
	public GameObject ButtonRaceAll;				//Race folder Select All Button
	public GameObject ButtonRaceClear;				//Race folder Unselect All Button

	public GameObject ButtonTypeAll;				//Type Filter Select All Button
	public GameObject ButtonTypeClear;				//Type Filter Unselect All Button

	public GameObject ButtonElementAll;				//Element filter Select All Button
	public GameObject ButtonElementClear;			//Element filter Unselect All Button

	public TextMesh ButtonTextAll;					//Select All text

	/// <summary>
	/// The sort starts at the default and is replaced from AS_GlobalData on every Show.
	/// </summary>
	int selectSort = AS_Define.SORT_DEFAULT;		//Sort setting
	/// <summary>
	/// Filter arrays are indexed by button number, so slot 0 is never read or written. Type buttons
	/// are ButtonType1 to ButtonType6, and element buttons are ButtonElement1 to ButtonElement5.
	/// </summary>
	bool[] selectType = new bool[7];		//Type settings
	bool[] selectElement = new bool[6];   //Element setting

	/// <summary>
	/// Holds races 1 to 25 at first. Show enlarges it when more race texts exist, but never shrinks
	/// it.
	/// </summary>
	bool[] selectRace = new bool[26];				//Race folder settings
	
	/// <summary>
	/// Maps button index NN of ButtonNN to its sort constant. The order has to match the Button00
	/// to Button10 children and the labels set in LoadSortCollectionData.
	/// </summary>
	int[] SortMap;							//save variables for the button
	GameObject MainObject;
	
	/// <summary>
	/// Set by every click as a hint that something may have changed. CloseButtonClick still
	/// compares each value before it writes anything back.
	/// </summary>
	bool isDirty = false;					//update flag
	#endregion
	/// <summary>
	/// SortMap is built here so that it exists before Show or any click callback indexes it.
	/// </summary>
	void Awake(){
		SortMap = new int[] {AS_Define.SORT_DEFAULT,AS_Define.SORT_LV,AS_Define.SORT_RARE,AS_Define.SORT_COST,
						AS_Define.SORT_ELE,AS_Define.SORT_HP,AS_Define.SORT_ATK,
						AS_Define.SORT_DEF,
						AS_Define.SORT_HEL,
						AS_Define.SORT_TYPE,AS_Define.SORT_RACE};
		ButtonTextAll.text = ST.sys(973);
	}
	// Use this for initialization
	void Start () {
		// Each coroutine polls once per frame and only gets past its first wait after Show has set
		// MainObject.
		StartCoroutine(LoadSortCollectionData());	//Get Sprite RawData
		StartCoroutine(LoadTypeCollectionData());	//Get Sprite RawData
		StartCoroutine(LoadRaceCollectionData());	//Get Sprite RawData
	}
	//Get Sprite RawData : CUIShare[SORT_TITLE](CharBase_Prefab[CharacterList]-SERIES-LIST-SortTitle)
	protected IEnumerator LoadSortCollectionData() {
		while( MainObject == null ) {
			yield return null;
		}
		while( MainObject.GetComponent<AS_CharacterListBaseClass>() == null ) {
			yield return null;
		}
		AS_CharacterListBaseClass charList = MainObject.GetComponent<AS_CharacterListBaseClass>();
		while( charList.SortTitle == null ) {
			yield return null;
		}
		AS_CharSortTitleClass charSortTitle = charList.SortTitle.GetComponent<AS_CharSortTitleClass>();
		while( charSortTitle.CollectionData == null ) {
			yield return null;
		}
		
		AS_EditorSetSprite.SetSprite(gameObject,"BG/Title",charSortTitle.CollectionData,"filter_title2");
		
		Transform childTr = gameObject.transform.Find("ScrollableArea/Content");
		AS_EditorSetSprite.SetSprite(childTr,"Button00/ButtonGraphic/Text",charSortTitle.CollectionData,"Filter_GetOrder");
		AS_EditorSetSprite.SetSprite(childTr,"Button01/ButtonGraphic/Text",charSortTitle.CollectionData,"Filter_Level");
		AS_EditorSetSprite.SetSprite(childTr,"Button02/ButtonGraphic/Text",charSortTitle.CollectionData,"Filter_Rare");
		AS_EditorSetSprite.SetSprite(childTr,"Button03/ButtonGraphic/Text",charSortTitle.CollectionData,"Filter_Cost");
		AS_EditorSetSprite.SetSprite(childTr,"Button04/ButtonGraphic/Text",charSortTitle.CollectionData,"Filter_Element");
		AS_EditorSetSprite.SetSprite(childTr,"Button05/ButtonGraphic/Text",charSortTitle.CollectionData,"Filter_HP");
		AS_EditorSetSprite.SetSprite(childTr,"Button06/ButtonGraphic/Text",charSortTitle.CollectionData,"Filter_Atk");
		AS_EditorSetSprite.SetSprite(childTr,"Button07/ButtonGraphic/Text",charSortTitle.CollectionData,"Filter_Def");
		AS_EditorSetSprite.SetSprite(childTr,"Button08/ButtonGraphic/Text",charSortTitle.CollectionData,"Filter_Hea");
		AS_EditorSetSprite.SetSprite(childTr,"Button09/ButtonGraphic/Text",charSortTitle.CollectionData,"Filter_Type");
		AS_EditorSetSprite.SetSprite(childTr,"Button10/ButtonGraphic/Text",charSortTitle.CollectionData,"Filter_race");
	}
	//Get Sprite RawData : CUIShare[SORT_TITLE](CharBase_Prefab[CharacterList]-SERIES-LIST-TITLE-filter_menu-bg)
	protected IEnumerator LoadTypeCollectionData() {
		while( MainObject == null ) {
			yield return null;
		}
		while( MainObject.GetComponent<AS_CharacterListBaseClass>() == null ) {
			yield return null;
		}
		AS_CharacterListBaseClass charList = MainObject.GetComponent<AS_CharacterListBaseClass>();
		while( charList.TypeCollectionData == null ) {
			yield return null;
		}
		
		Transform childTr = gameObject.transform.Find("ScrollableArea/Content");
		for(int i = 1;i <= 6;i++) {
			AS_EditorSetSprite.SetSprite(childTr,"ButtonType"+i+"/ButtonGraphic/Text",charList.TypeCollectionData,"Icon_Type"+i+"s");
		}
	}
	//Get Sprite RawData : CUIShare(TextCollection::text_race)(CharBase_Prefab[CharacterList]-SERIES-LIST-TITLE-filter_menu-bg)
	protected IEnumerator LoadRaceCollectionData() {
		while( MainObject == null ) {
			yield return null;
		}
		while( MainObject.GetComponent<AS_CharacterListBaseClass>() == null ) {
			yield return null;
		}
		AS_CharacterListBaseClass charList = MainObject.GetComponent<AS_CharacterListBaseClass>();
		while( charList.RaceSpriteCollection == null ) {
			yield return null;
		}
		Transform childTr = gameObject.transform.Find("ScrollableArea/Content");
		while( childTr.Find("ButtonRace1/ButtonGraphic/Text") == null ) {
			yield return null;
		}
		for(int i = 1;i < selectRace.Length;i++) {
			AS_EditorSetSprite.SetSprite(childTr,"ButtonRace"+i+"/ButtonGraphic/Text",charList.RaceSpriteCollection,"text_race"+i.ToString("D3"));
		}
	}
	//Screen Show & refresh
	public void Show(GameObject mainObject) {
		// MainObject is set first because the label coroutines are waiting on it.
		MainObject = mainObject;
		gameObject.SetActive(true);
		gameObject.GetComponent<UIFadeInOut>().ScaleEffect(0.2f, false);

		isDirty = false;
		Transform childTr = gameObject.transform.Find("ScrollableArea/Content");
		
		selectSort = AS_GlobalData.Instance.charSortType;
		// Exactly the buttons whose SortMap value equals the saved sort get the blue sprite; all
		// others get the yellow one.
		for(int a = 0;a < SortMap.Length;a++) {
			childTr.Find(string.Format("Button{0:D2}/ButtonGraphic",a)).GetComponent<tk2dSlicedSprite>().SetSprite(selectSort == SortMap[a]? "bu_raregacha_blue" : "bu_shop-ye");
		}

		for(int a = 1;a < selectType.Length;a++) {
			// Only indices that exist in the global array are copied, and the rest keep their
			// earlier local value.
			if(a < AS_GlobalData.Instance.charFilterType.Length) {
				selectType[a] = AS_GlobalData.Instance.charFilterType[a];
				childTr.Find("ButtonType"+a).GetComponent<ButtonBaseClass>().SetSelect(selectType[a], true);
			}
		}
		for(int a = 1;a < selectElement.Length;a++) {
			if(a < AS_GlobalData.Instance.charFilterElement.Length) {
				selectElement[a] = AS_GlobalData.Instance.charFilterElement[a];
				childTr.Find("ButtonElement"+a).GetComponent<ButtonBaseClass>().SetSelect(selectElement[a], true);
			}
		}

		// raceCount becomes the first a from 1 to 29 whose ST.s(1400000+a) text is empty. If texts
		// exist for 1 to 27, raceCount is 28 and races 1 to 27 are shown. If none is empty,
		// raceCount stays 0 and nothing below grows.
		int raceCount = 0;
		for(int a = 1;a < 30;a++) {
			if( string.IsNullOrEmpty(ST.s(1400000+a)) ) {
				raceCount = a;
				break;
			}
		}
		// Old values are kept by CopyTo, and races new to the saved settings start selected.
		if(raceCount > AS_GlobalData.Instance.charFilterRace.Length) {
			bool[] tmp = new bool[raceCount];
			AS_GlobalData.Instance.charFilterRace.CopyTo(tmp,0);
			for(int a = AS_GlobalData.Instance.charFilterRace.Length;a < raceCount;a++) {
				tmp[a] = true;
			}
			AS_GlobalData.Instance.charFilterRace = tmp;
		}
		if(raceCount > selectRace.Length) {
			selectRace = new bool[raceCount];
		}

		// Race buttons missing from Content are cloned from DummyRace. The grid is recalculated
		// only when at least one was created.
		bool isCreateButton = false;
		for(int a = 1;a < selectRace.Length;a++) {
			if(a < AS_GlobalData.Instance.charFilterRace.Length) {
				selectRace[a] = AS_GlobalData.Instance.charFilterRace[a];
				Transform TmpTr = childTr.Find("ButtonRace"+a);
				if(TmpTr == null) {
					isCreateButton = true;
					TmpTr = CreateRaceButton(a).transform;
				}
				TmpTr.gameObject.GetComponent<ButtonBaseClass>().SetSelect(selectRace[a], true);
			}
		}
		
		if(isCreateButton) {
			
			// Three-column grid from DummyRace: race a uses idx = a-1, so x = idx%3*0.3 and y =
			// idx/3*-0.1. Race 5 gives idx 4, which is column 1, row 1, offset (0.3, -0.1).
			for(int a = 1;a < selectRace.Length;a++) {
				int idx = a-1;
				childTr.Find("ButtonRace"+a).localPosition = DummyRace.transform.localPosition + new Vector3(idx%3 * 0.3f,idx/3 * -0.1f,0.0f);
			}
			Vector3 pos = ButtonRaceAll.transform.localPosition;
			// Integer division gives the row below the grid. A length of 26 gives 27/3 = 9, so y
			// is 0.9 below DummyRace. The content length then adds 0.1 to that distance.
			pos.y = DummyRace.transform.localPosition.y + ((selectRace.Length+1)/3)*-0.1f;
			ButtonRaceAll.transform.localPosition = pos;
			pos = ButtonRaceClear.transform.localPosition;
			pos.y = DummyRace.transform.localPosition.y + ((selectRace.Length+1)/3)*-0.1f;
			ButtonRaceClear.transform.localPosition = pos;
			scrollAreaClass.ContentLength = Mathf.Abs(DummyRace.transform.localPosition.y + ((selectRace.Length+1)/3)*-0.1f) + 0.1f;
		}
	}
	// Race folder Create
	public GameObject CreateRaceButton(int race) {
		GameObject createObj = GameObject.Instantiate(DummyRace) as GameObject;
		createObj.transform.parent = DummyRace.transform.parent;
		createObj.transform.localScale = DummyRace.transform.localScale;
		createObj.name = "ButtonRace"+race;
		createObj.SetActive(true);
		createObj.GetComponent<ButtonBaseClass>().sendMessageTarget = gameObject;
		createObj.GetComponent<ButtonBaseClass>().SendMessageOnClickMethodName = "FilterRace"+race+"ButtonClick";

		return createObj;
	}
	//Close screen & update
	public void CloseButtonClick() {
		gameObject.GetComponent<UIFadeInOut>().ScaleHideEffect(10f, false);
		if(isDirty) {
			isDirty = false;
			if(selectSort != AS_GlobalData.Instance.charSortType) {
				AS_GlobalData.Instance.charSortType = selectSort;
				isDirty = true;
			}
			for(int a = 1; a < selectType.Length; a++){
				// Indices beyond the global array's length are skipped, so a longer local array
				// writes back only its first part.
				if(a < AS_GlobalData.Instance.charFilterType.Length && selectType[a] != AS_GlobalData.Instance.charFilterType[a]) {
					AS_GlobalData.Instance.charFilterType[a] = selectType[a];
					isDirty = true;
				}
			}
			for(int a = 1;a < selectElement.Length;a++) {
				if(a < AS_GlobalData.Instance.charFilterElement.Length && selectElement[a] != AS_GlobalData.Instance.charFilterElement[a]){
					AS_GlobalData.Instance.charFilterElement[a] = selectElement[a];
					isDirty = true;
				}
			}
			for(int a = 1;a < selectRace.Length;a++) {
				if(a < AS_GlobalData.Instance.charFilterRace.Length && selectRace[a] != AS_GlobalData.Instance.charFilterRace[a]){
					AS_GlobalData.Instance.charFilterRace[a] = selectRace[a];
					isDirty = true;
				}
			}

			if(isDirty) {
				// The character list re-sorts only after all global values are updated, so it sees
				// the whole new setting at once.
				MainObject.GetComponent<AS_CharacterListBaseClass>().UpdateCharListBySort();
			}
			isDirty = false;
		}
	}
	//∗Title button non functional
	public void TitleButtonClick() {
	}
	//Sort variable setting and button color refresh
	private void SortButtonClick(int sortType) {
		isDirty = true;
		selectSort = sortType;
		Transform childTr = transform.Find("ScrollableArea/Content");
		for(int a = 0;a < SortMap.Length;a++) {
			childTr.Find(string.Format("Button{0:D2}/ButtonGraphic",a)).GetComponent<tk2dSlicedSprite>().SetSprite(sortType == SortMap[a]? "bu_raregacha_blue" : "bu_shop-ye");
		}
	}
	/// <summary>
	/// Each SortNN callback passes SortMap[NN], tying button NN to its sort constant.
	/// </summary>
	public void Sort00ButtonClick() {
		SortButtonClick(SortMap[0]);
	}
	public void Sort01ButtonClick() {
		SortButtonClick(SortMap[1]);
	}
	public void Sort02ButtonClick() {
		SortButtonClick(SortMap[2]);
	}
	public void Sort03ButtonClick() {
		SortButtonClick(SortMap[3]);
	}
	public void Sort04ButtonClick() {
		SortButtonClick(SortMap[4]);
	}
	public void Sort05ButtonClick() {
		SortButtonClick(SortMap[5]);
	}
	public void Sort06ButtonClick() {
		SortButtonClick(SortMap[6]);
	}
	public void Sort07ButtonClick() {
		SortButtonClick(SortMap[7]);
	}
	public void Sort08ButtonClick() {
		SortButtonClick(SortMap[8]);
	}
	public void Sort09ButtonClick() {
		SortButtonClick(SortMap[9]);
	}
	public void Sort10ButtonClick() {
		SortButtonClick(SortMap[10]);
	}
	//Update Title Name
	public string GetSortSpriteName(int sortType) {
		for(int a = 0;a < SortMap.Length;a++) {
			if(SortMap[a] == sortType) {
				return transform.Find(string.Format("ScrollableArea/Content/Button{0:D2}/ButtonGraphic/Text",a)).GetComponent<tk2dSprite>().CurrentSprite.name;
			}
		}
		return transform.Find(string.Format("ScrollableArea/Content/Button{0:D2}/ButtonGraphic/Text",0)).GetComponent<tk2dSprite>().CurrentSprite.name;
	}
	//Each type of Toggle button
	private void FilterTypeButtonClick(int type) {
		isDirty = true;
		ButtonBaseClass btnComp = transform.Find("ScrollableArea/Content/ButtonType"+type).GetComponent<ButtonBaseClass>();
		btnComp.SetSelect(!btnComp.isSelect, true);
		selectType[type] = btnComp.isSelect;
	}
	//Each type of Toggle's CallBack
	public void FilterType1ButtonClick() {
		FilterTypeButtonClick(1);
	}
	public void FilterType2ButtonClick() {
		FilterTypeButtonClick(2);
	}
	public void FilterType3ButtonClick() {
		FilterTypeButtonClick(3);
	}
	public void FilterType4ButtonClick() {
		FilterTypeButtonClick(4);
	}
	public void FilterType5ButtonClick() {
		FilterTypeButtonClick(5);
	}
	public void FilterType6ButtonClick() {
		FilterTypeButtonClick(6);
	}
	//Type filter all select button
	public void FilterTypeAllButtonClick() {
		isDirty = true;
		for(int a = 1;a <= 6;a++) {
			transform.Find("ScrollableArea/Content/ButtonType"+a).GetComponent<ButtonBaseClass>().SetSelect(true, true);
			selectType[a] = true;
		}
		ButtonTypeAll.SetActive(false);
		ButtonTypeClear.SetActive(true);
	}
	//Type filter all unselect button
	public void FilterTypeClearButtonClick() {
		isDirty = true;
		for(int a = 1;a <= 6;a++) {
			transform.Find("ScrollableArea/Content/ButtonType"+a).GetComponent<ButtonBaseClass>().SetSelect(false, true);
			selectType[a] = false;
		}
		ButtonTypeAll.SetActive(true);
		ButtonTypeClear.SetActive(false);
	}
	//Each element of Toggle button
	private void FilterElementButtonClick(int element) {
		isDirty = true;
		ButtonBaseClass btnComp = transform.Find("ScrollableArea/Content/ButtonElement"+element).GetComponent<ButtonBaseClass>();
		btnComp.SetSelect(!btnComp.isSelect, true);
		selectElement[element] = btnComp.isSelect;
	}
	//Each Element Toggle's CallBack 
	public void FilterElement1ButtonClick() {
		FilterElementButtonClick(1);
	}
	public void FilterElement2ButtonClick() {
		FilterElementButtonClick(2);
	}
	public void FilterElement3ButtonClick() {
		FilterElementButtonClick(3);
	}
	public void FilterElement4ButtonClick() {
		FilterElementButtonClick(4);
	}
	public void FilterElement5ButtonClick() {
		FilterElementButtonClick(5);
	}
	//Element filter all select button
	public void FilterElementAllButtonClick() {
		isDirty = true;
		for(int a = 1;a <= 5;a++) {
			transform.Find("ScrollableArea/Content/ButtonElement"+a).GetComponent<ButtonBaseClass>().SetSelect(true, true);
			selectElement[a] = true;
		}
		ButtonElementAll.SetActive(false);
		ButtonElementClear.SetActive(true);
	}
	//Element filter all unselect button
	public void FilterElementClearButtonClick() {
		isDirty = true;
		for(int a = 1;a <= 5;a++) {
			transform.Find("ScrollableArea/Content/ButtonElement"+a).GetComponent<ButtonBaseClass>().SetSelect(false, true);
			selectElement[a] = false;
		}
		ButtonElementAll.SetActive(true);
		ButtonElementClear.SetActive(false);
	}
	//Each race of Toggle button
	private void FilterRaceButtonClick(int race) {
		isDirty = true;
		ButtonBaseClass btnComp = transform.Find("ScrollableArea/Content/ButtonRace"+race).GetComponent<ButtonBaseClass>();
		btnComp.SetSelect(!btnComp.isSelect, true);
		selectRace[race] = btnComp.isSelect;
		if(race >= AS_GlobalData.Instance.charFilterRace.Length) {
			bool[] newFilter = new bool[race+1];
			for(int a = 0;a < AS_GlobalData.Instance.charFilterRace.Length;a++) {
				newFilter[a] = AS_GlobalData.Instance.charFilterRace[a];
			}
			AS_GlobalData.Instance.charFilterRace = newFilter;
		}
	}
	//Each race Toggle's CallBack
	public void FilterRace1ButtonClick() {
		FilterRaceButtonClick(1);
	}
	public void FilterRace2ButtonClick() {
		FilterRaceButtonClick(2);
	}
	public void FilterRace3ButtonClick() {
		FilterRaceButtonClick(3);
	}
	public void FilterRace4ButtonClick() {
		FilterRaceButtonClick(4);
	}
	public void FilterRace5ButtonClick() {
		FilterRaceButtonClick(5);
	}
	public void FilterRace6ButtonClick() {
		FilterRaceButtonClick(6);
	}
	public void FilterRace7ButtonClick() {
		FilterRaceButtonClick(7);
	}
	public void FilterRace8ButtonClick() {
		FilterRaceButtonClick(8);
	}
	public void FilterRace9ButtonClick() {
		FilterRaceButtonClick(9);
	}
	public void FilterRace10ButtonClick() {
		FilterRaceButtonClick(10);
	}
	public void FilterRace11ButtonClick() {
		FilterRaceButtonClick(11);
	}
	public void FilterRace12ButtonClick() {
		FilterRaceButtonClick(12);
	}
	public void FilterRace13ButtonClick() {
		FilterRaceButtonClick(13);
	}
	public void FilterRace14ButtonClick() {
		FilterRaceButtonClick(14);
	}
	public void FilterRace15ButtonClick() {
		FilterRaceButtonClick(15);
	}
	public void FilterRace16ButtonClick() {
		FilterRaceButtonClick(16);
	}
	public void FilterRace17ButtonClick() {
		FilterRaceButtonClick(17);
	}
	public void FilterRace18ButtonClick() {
		FilterRaceButtonClick(18);
	}
	public void FilterRace19ButtonClick() {
		FilterRaceButtonClick(19);
	}
	public void FilterRace20ButtonClick() {
		FilterRaceButtonClick(20);
	}
	public void FilterRace21ButtonClick() {
		FilterRaceButtonClick(21);
	}
	public void FilterRace22ButtonClick() {
		FilterRaceButtonClick(22);
	}
	public void FilterRace23ButtonClick() {
		FilterRaceButtonClick(23);
	}
	public void FilterRace24ButtonClick() {
		FilterRaceButtonClick(24);
	}
	public void FilterRace25ButtonClick() {
		FilterRaceButtonClick(25);
	}
	public void FilterRace26ButtonClick() {
		FilterRaceButtonClick(26);
	}
	public void FilterRace27ButtonClick() {
		FilterRaceButtonClick(27);
	}
	public void FilterRace28ButtonClick() {
		FilterRaceButtonClick(28);
	}
	public void FilterRace29ButtonClick() {
		FilterRaceButtonClick(29);
	}
	public void FilterRace30ButtonClick() {
		FilterRaceButtonClick(30);
	}
	//Race filter all select button
	public void FilterRaceAllButtonClick() {
		isDirty = true;
		for(int a = 1;a < selectRace.Length;a++) {
			transform.Find("ScrollableArea/Content/ButtonRace"+a).GetComponent<ButtonBaseClass>().SetSelect(true, true);
			selectRace[a] = true;
		}
		ButtonRaceAll.SetActive(false);
		ButtonRaceClear.SetActive(true);
	}
	//Race filter all unselect button
	public void FilterRaceClearButtonClick() {
		isDirty = true;
		for(int a = 1;a < selectRace.Length;a++) {
			transform.Find("ScrollableArea/Content/ButtonRace"+a).GetComponent<ButtonBaseClass>().SetSelect(false, true);
			selectRace[a] = false;
		}
		ButtonRaceAll.SetActive(true);
		ButtonRaceClear.SetActive(false);
	}
	//Type, Element, Race Filter All Reset
	public void FilterAllButtonClick() {
		FilterTypeAllButtonClick();
		FilterElementAllButtonClick();
		FilterRaceAllButtonClick();
	}
}
