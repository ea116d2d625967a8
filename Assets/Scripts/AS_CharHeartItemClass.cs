/*
 * Shows the heart-item panel for one character. Show looks up the character and starts a scale
 * effect, and the item list is built only after the scale ends. Each use from a button goes
 * through GiveItem, which raises CharData.heart locally, caps it, plays an effect and refreshes
 * the status view. ValiHeart then sends the difference between the owned ticket count and the
 * button's remaining count through MS_ClientAddCharHeart, retrying on timeout or parse error. On
 * success the buttons are resynced, and a message is shown if the level rose since the panel
 * opened.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AS_CharHeartItemClass : MonoBehaviour {

	public GameObject DummyButton;
	public tk2dUIScrollableArea scrollAreaClass;
	public GameObject EmptyText;

	/// <summary>
	/// Rotates through the effect slots so that quick successive gives play in different objects.
	/// </summary>
	private int EffectCount;
	public GameObject[] HeartIconEffect = new GameObject[5];
	public GameObject[] HeartEffect = new GameObject[5];
	public tk2dTextMesh[] HeartPointEffect = new tk2dTextMesh[5];

	private List<GameObject> ButtonList = new List<GameObject>();

	/// <summary>
	/// Recorded in Show, so the level-up check compares against the heart value from when the panel
	/// opened, not from the last send.
	/// </summary>
	private int oldHeart;

	/// <summary>
	/// Kept as fields so that a reconnect retry of ClientAddCharHeart resends the same item and
	/// amount.
	/// </summary>
	private int useItem;
	private int useCount;

	/// <summary>
	/// Keeps its previous value when the character or its define is not found.
	/// </summary>
	private int SynGroup;
	private AS_CharData CharData;

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public static GameObject CreateUI()
	{
		GameObject loadPrefab = Resources.Load("UIPrefabs/HeartItemLayer", typeof(GameObject)) as GameObject;
		GameObject ui = Instantiate(loadPrefab);
		ui.SetActive(false);
		return ui;
	}
	
	public static void DestroyUI()
	{
	}

	public void CloseButton()
	{
		gameObject.SetActive(false);
	}

	public void Show(int charUID)
	{
		gameObject.SetActive(true);

		gameObject.GetComponent<UIFadeInOut>().ScaleEffect(0.5f, false);

		CharData = AS_GlobalData.Instance.FindCharByUID(charUID);
		if (CharData != null)
		{
			oldHeart = CharData.heart;

			var charD = AS_CharacterTable.Instance.GetCharDefine(CharData.ID);
			if (charD == null)
			{
				AS_Log.Log("no find Char Define " + CharData.ID);
			}
			else
			{
				SynGroup = charD.syncGroup;
			}
		}

		StartCoroutine(coEffect());
	}
	
	IEnumerator coEffect()
	{
		UIFadeInOut fade = gameObject.GetComponent<UIFadeInOut>();

		while (!fade.IsScaleEnd())
		{
			yield return null;
		}

		BuildList();
	}

	void BuildList()
	{
		List<int> Items;
		// Item ids in the sync group's list get the heart mark. If the group has no entry, the
		// list is empty and no button is marked.
		if (!MS_CharHeartSettingTable.Instance.charHeartItem.TryGetValue(SynGroup, out Items))
		{
			Items = new List<int>();
		}
		
		int count = 0;
		// Items the player owns none of are skipped. Buttons are reused from ButtonList in order,
		// and new ones are cloned from DummyButton only when the list runs out.
		foreach (KeyValuePair<int, int> pair in MS_CharHeartSettingTable.Instance.heartItem)
		{
			if (AS_GlobalData.Instance.GetExGachaTicketData(pair.Key).count == 0)
				continue;

			GameObject button;
			if (count < ButtonList.Count)
			{
				button = ButtonList[count];
			}
			else
			{
				button = Instantiate(DummyButton) as GameObject;
				ButtonList.Add(button);
			}
			
			button.transform.parent = DummyButton.transform.parent;
			button.transform.localScale = DummyButton.transform.localScale;
			// Two rows that fill column by column: count 0 sits at the origin, 1 at (0,-0.21), 2
			// at (-0.2,0) and 3 at (-0.2,-0.21).
			button.transform.localPosition = DummyButton.transform.localPosition + new Vector3(-0.2f * (count / 2), -0.21f * (count % 2),0);
			button.SetActive(true);

			button.GetComponent<AS_CharHeartItemButtonClass>().SetInfo(pair.Key, pair.Value, Items.Exists(x => x == pair.Key), gameObject);
			
			count++;
		}
		EmptyText.SetActive(count <= 0);
		
		// Hides buttons left over from a previous, longer list.
		for (int i = count; i < ButtonList.Count; i++)
		{
			ButtonList[i].SetActive(false);
		}

		// Grows by 0.1 per full column pair: with 5 buttons, 5/2 = 2, so the length is 0.2 + 0.2 =
		// 0.4.
		scrollAreaClass.ContentLength = Mathf.Abs(-0.1f * (count / 2)) + 0.2f;
	}

	public bool GiveItem(int itemID, int curCount, bool errorMsg = true)
	{
		// Checks both the global ticket count and the count the button still shows, since the
		// button lowers its own count while the global count stays the same until the server
		// replies.
		if (AS_GlobalData.Instance.GetExGachaTicketData(itemID).count == 0 || curCount == 0)
		{
			if (errorMsg) AS_MessageClass.Show("not heart item");
			return false;
		}

		if (CharData == null)
		{
			if (errorMsg) AS_MessageClass.Show("Char data error");
			return false;
		}

		int curLevel = MS_CharHeartSettingTable.Instance.GetHeartLevel(CharData.heart);
		int oldExp = MS_CharHeartSettingTable.Instance.GetExp(curLevel);
		int nextExp = MS_CharHeartSettingTable.Instance.GetExp(curLevel+1);
		// A zero experience value for the next level is treated as there being no next level.
		if (nextExp == 0)
		{
			if (errorMsg) AS_MessageClass.Show("Heart level max");
			return false;
		}

		int heartValue = 0;
		if (!MS_CharHeartSettingTable.Instance.heartItem.TryGetValue(itemID, out heartValue))
		{
			if (errorMsg) AS_MessageClass.Show("Not a heart item");
			return false;
		}

		// The heart is raised locally right away; the server only hears about it later, from
		// ValiHeart.
		CharData.heart += heartValue;

		// Caps the heart at the experience value of level levelLimit + overLimit.
		var max = MS_CharHeartSettingTable.Instance.GetExp(MS_CharHeartSettingTable.Instance.levelLimit + MS_CharHeartSettingTable.Instance.overLimit);
		if (CharData.heart >= max) {
			CharData.heart = max;
		}

		// The count is raised before the wrap, so with 5 slots the sequence is 1, 2, 3, 4, 0.
		EffectCount++;
		EffectCount = EffectCount % HeartEffect.Length;

		StartCoroutine(coStartEffect(EffectCount, itemID, heartValue));

		AS_CharStatusClass.instance.ValiHeart(CharData);
		return true;
	}

	IEnumerator coStartEffect(int index, int id, int heart)
	{
		// Deactivating before reactivating restarts the animator and particles of a slot that is
		// used again.
		HeartIconEffect[index].SetActive(false);
		HeartPointEffect[index].gameObject.SetActive(false);
		HeartEffect[index].SetActive(false);

		HeartIconEffect[index].SetActive(true);
		HeartIconEffect[index].GetComponent<Animator>().Play((Random.Range(0, 10) > 4) ? "HeartItem" : "HeartItem2");
		HeartIconEffect[index].transform.Find("Icon/Icon").GetComponent<MS_SlotIconClass>().SetTicketIcon(id, 0);

		// Waits for the length of the state the animator just entered, then swaps in the point
		// text and particles.
		float length = HeartIconEffect[index].GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length;
		yield return new WaitForSeconds(length);
		
		HeartIconEffect[index].SetActive(false);
		HeartPointEffect[index].gameObject.SetActive(true);
		HeartPointEffect[index].GetComponent<tk2dTextMesh>().text = "+" + heart;
		HeartPointEffect[index].GetComponent<UIFadeInOut>().MoveEffectV(180, 250, 1000);

		HeartEffect[index].SetActive(false);
		HeartEffect[index].SetActive(true);

		length = HeartEffect[index].GetComponent<ParticleSystem>().main.duration;
		
		yield return new WaitForSeconds(length);
		
		HeartEffect[index].SetActive(false);
		HeartPointEffect[index].gameObject.SetActive(false);
	}

	public void ValiHeart(int itemID, int newCount)
	{
		var data = AS_GlobalData.Instance.GetExGachaTicketData(itemID);
		
		useItem = itemID;
		// Example: 10 owned globally and 7 left on the button sends 3. A zero or negative
		// difference sends nothing.
		useCount = data.count - newCount;
		if (useCount <= 0)
			return;
		
		AS_Log.Log("id " + itemID);
		AS_Log.Log("count " + data.count + " -> " + newCount);
		
		AS_ConnectingMsgClass.Show();
		// The sequence number is taken only here, so reconnect retries through ClientAddCharHeart
		// reuse it.
		AS_Client.NewSeqNo();
		ClientAddCharHeart();
	}
	
	void ClientAddCharHeart()
	{
		StartCoroutine(SendClientAddCharHeart());
	}

	IEnumerator SendClientAddCharHeart()
	{
		MS_ClientAddCharHeart command = new MS_ClientAddCharHeart();

		AS_Log.Log("give item : " + CharData.heart + " " + useItem + "x" + useCount);
		
		command.Execute(CharData.UID, useItem, useCount);
		do
		{
			yield return null;
			if (command.IsTimeout())
			{
				// The reconnect handler is given ClientAddCharHeart, which restarts this coroutine
				// with the stored useItem and useCount.
				AS_ConnectingMsgClass.ReConnecting(ClientAddCharHeart);
				yield break;
			}
		} while (!command.CheckReply());
		
		AS_ConnectingMsgClass.hide();
		
		if (command.ParseError())
		{
			AS_Log.Error("Parse Reply Fail");
			AS_ConnectingMsgClass.Show();
			AS_ConnectingMsgClass.ReConnecting(ClientAddCharHeart);
			yield break;
		}
		
		if (command.result)
		{
			AS_Log.Log("CharData heart " + CharData.heart);
			if (AS_CharStatusClass.instance != null)
			{
				AS_CharStatusClass.instance.ValiHeart(CharData);
			}
			var ticket = AS_GlobalData.Instance.GetExGachaTicketData(useItem);
			AS_Log.Log("Item Count " + ticket.count);

			// Button counts are resynced only when the ticket lookup returns a positive item id.
			if (ticket.itemID > 0)
			{
				for (int i = 0; i < ButtonList.Count; i++)
				{
					if (ButtonList[i].activeSelf)
					{
						ButtonList[i].GetComponent<AS_CharHeartItemButtonClass>().Vali(useItem, ticket.count);
					}
				}
			}
			
			// Both levels come from the same table, so one send that crosses several levels still
			// shows a single message.
			int oldLevel = MS_CharHeartSettingTable.Instance.GetHeartLevel(oldHeart);

			int newLevel = MS_CharHeartSettingTable.Instance.GetHeartLevel(CharData.heart);

			if (oldLevel < newLevel)
			{
				int startID = gameObject.GetComponent<UITextMeshClass>().GetStartID();
				string msg = ST.s(startID+89);
				
				// Adds a second line to the message when the reply lists any gifts.
				if (command.giftList != null && command.giftList.Count > 0)
				{
					msg += "\n" + ST.s(startID+88);
				}

				AS_MessageClass.Show(msg);
			}
		}
		else
		{
			AS_Log.Error("MS_ClientAddCharHeart Fail");
			if (!string.IsNullOrEmpty(command.promptMsg))
			{
				AS_MessageClass.Show(command.promptMsg);
			}
		}
	}
}
