/*
 * Runs the shop menu screen. Show, ShowPVPShop and ShowGuildShop each set TargetShop and then call
 * ShowBase, which activates the screen and requests the shop list. When the reply succeeds, Build
 * makes one menu button for each shop that appears both in the server's giftExchangeDataList and
 * in the shop table. If the target shop qualifies, the menu is parked off screen and the goods
 * layer opens directly through ShowTable; otherwise the menu slides in. The flag onlyOne, set only
 * by Build, then decides what the back button and Hide do.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Shop menu screen: fetches the shop list from the server, lists shops, and opens one directly
/// when a target shop is given.
/// </summary>
public class MS_GiftExchangeMainClass : MonoBehaviour
{
    public tk2dUIScrollableArea ScrollableArea;
    public GameObject DummyButton;
    public GameObject ExchangeLayer;

    private GameObject TitleLayer;
    /// <summary>
    /// Build treats 0 or less as "no target"; Show passes 0 by default, and -1 is the value before
    /// any Show call.
    /// </summary>
    private int TargetShop = -1;
    /// <summary>
    /// Stays null until the first Build; it holds the menu buttons so that a later Build can
    /// destroy them.
    /// </summary>
    private List<GameObject> TableList;
    /// <summary>
    /// True only when Build confirmed the target shop, meaning the goods layer is shown without the
    /// menu behind it.
    /// </summary>
    private bool onlyOne;

    public static MS_GiftExchangeMainClass instance;

    void Awake ()
    {
        // Only one instance is tracked; CreateUI skips creation while it is set.
        instance = this;
        TitleLayer = transform.Find("Title").gameObject;
        
        calcButtonPos();
    }
    
    void Start ()
    {
        StartCoroutine(LoadCollectionData());
    }
    
    private IEnumerator LoadCollectionData()
    {
        AS_AssetsBundleCollectionDataClass loader
        = AS_AssetsBundleCollectionDataClass.Load(ExchangeLayer, AS_Define.GetLocalizationPath() + "/UI/GiftExchangeTextSpriteCollection");
        while (!loader.Loaded) yield return null;
        tk2dSpriteCollectionData CollectionData = loader.Data;
        // Data is taken before Reset so the loader can be reused.
        loader.Reset();
        
        if (CollectionData != null)
        {
            TitleLayer.GetComponent<tk2dSprite>().SetSprite(CollectionData, "title-exchange");
        }
        
    }

    void OnDestroy()
    {
        instance = null;
    }

    static public void CreateUI()
    {
        if (instance == null)
        {
            GameObject lobbyUI_ = Resources.Load("UIPrefabs/GiftExchange2Layer", typeof(GameObject)) as GameObject;
            GameObject go = GameObject.Instantiate(lobbyUI_) as GameObject;

            // The UI anchor is looked up by its scene name, and after reparenting the prefab's own
            // local position is applied again.
            go.transform.parent = GameObject.Find("tk2dCamera MainUI/Anchor (MiddleCenter)").transform;
            go.transform.localPosition = lobbyUI_.transform.localPosition;
            // Created inactive; ShowBase activates it.
            go.SetActive(false);
        }
    }
    
    static public void DestroyUI()
    {
        if(instance != null)
        {
            GameObject.Destroy (instance.gameObject);
            instance = null;
        }
    }

    void OnBackButtonClick()
    {
        // In single-shop mode back leaves the screen, since there is no menu to return to.
        if (!onlyOne && ExchangeLayer.activeSelf)
        {
            // The back bar is shown again with this same handler, so the next back press, with the
            // goods layer now hidden, takes the else branch and leaves the screen.
            AS_BackBarClass.Show(OnBackButtonClick, TitleLayer);
            ExchangeLayer.SetActive(false);
            ScrollableArea.gameObject.SetActive(true);
            // Slides the menu back in from x=500 to -490, the reverse of the slide-out in
            // coShowTable and coHide.
            ScrollableArea.gameObject.GetComponent<UIFadeInOut>().MoveEffect(500f, -490f, UIFadeInOut.DefSpeed);
        }
        else
        {
            AS_MainButtonBarClass.instance.ToAlchemy();
        }
    }
    
    void calcButtonPos()
    {
        int hight = ScreenCmd.HightUI();

        Vector3 pos;
        pos = ScrollableArea.transform.localPosition;
        // Layout is tuned for 1620-high UI; every 300 units of extra height lower the list by 130:
        // at 1920 y = 450 + 130 = 580.
        pos.y = 450 + (hight - 1620) * 130f/300;
        ScrollableArea.transform.localPosition = pos;

        pos = ExchangeLayer.transform.localPosition;
        // The goods layer gets the same vertical offset as the menu, so both lists line up on any
        // screen height.
        pos.y = 450 + (hight - 1620) * 130f/300;
        ExchangeLayer.transform.localPosition = pos;

        Transform mask = transform.Find("ScrollableArea/Masks/BottomMask");
        pos = mask.localPosition;
        // Bottom mask moves 0.26 world units per 300 UI units, in step with the list.
        pos.y = -1.07f + (hight - 1620) * -0.26f/300;
        mask.localPosition = pos;

        mask = transform.Find("GoodsListLayer/ScrollableArea/Masks/BottomMask");
        pos = mask.localPosition;
        pos.y = -1.07f + (hight - 1620) * -0.26f/300;
        mask.localPosition = pos;

        mask = transform.Find("GoodsListLayer/InfoBar");
        pos = mask.localPosition;
        // The info bar moves 260 units per 300 of extra height, twice the list's rate: at 1920 it
        // sits at -1020 - 260 = -1280.
        pos.y = -1020f + (hight - 1620) * -260f/300;
        mask.localPosition = pos;
    }

    public void ShowBase()
    {
        AS_BackBarClass.Show(OnBackButtonClick, TitleLayer);
        gameObject.SetActive(true);

        AS_ConnectingMsgClass.Show();
        // A new sequence number is taken only here; reconnect retries call
        // ClientGetGiftExchangeList directly and keep it.
        AS_Client.NewSeqNo();

        // Nothing is built until this reply arrives, so the screen is active but empty while the
        // request runs.
        ClientGetGiftExchangeList();
    }

    public void Show(int shopID = 0)
    {
        TargetShop = shopID;
        ShowBase();
    }

    public void ShowPVPShop()
    {
        TargetShop = MS_GiftExchangeTable.instance.PVPID;
        ShowBase();
    }

    public void ShowGuildShop()
    {
        TargetShop = MS_GiftExchangeTable.instance.GuildID;
        ShowBase();
    }
    
    public void Hide()
    {
        AS_BackBarClass.Hide();
        // The back bar is hidden at once, before the slide-out coroutine starts.
        StartCoroutine(coHide());
    }

    IEnumerator coHide()
    {
        // Slides out whichever layer is on screen: the goods layer in single-shop mode, the menu,
        // or the goods layer opened from the menu. If none of them is active, HideComplete is
        // called at once.
        if (onlyOne)
        {
            UIFadeInOut fade = ExchangeLayer.GetComponent<UIFadeInOut>();
            fade.MoveEffect(0f, 1000f, UIFadeInOut.DefSpeed);
            while (!fade.IsMoveEnd())
                yield return null;
        }
        else if (ScrollableArea.gameObject.activeSelf)
        {
            UIFadeInOut fade = ScrollableArea.gameObject.GetComponent<UIFadeInOut>();
            fade.MoveEffect(-490f, 500f, UIFadeInOut.DefSpeed);
            while (!fade.IsMoveEnd())
                yield return null;
        }
        else if (ExchangeLayer.activeSelf)
        {
            UIFadeInOut fade = ExchangeLayer.GetComponent<UIFadeInOut>();
            fade.MoveEffect(0f, 1000f, UIFadeInOut.DefSpeed);
            while (!fade.IsMoveEnd())
                yield return null;
        }

        AS_MainButtonBarClass.instance.HideComplete();
    }

    public void ShowTable(int id)
    {
        StartCoroutine(coShowTable(id));
    }

    IEnumerator coShowTable(int id)
    {
        // In single-shop mode the menu is already parked at x=1000, so it is neither slid out nor
        // deactivated.
        if (!onlyOne)
        {
            UIFadeInOut fade = ScrollableArea.gameObject.GetComponent<UIFadeInOut>();
            fade.MoveEffect(-490f, 500f, UIFadeInOut.DefSpeed);
            while (!fade.IsMoveEnd())
                yield return null;

            ScrollableArea.gameObject.SetActive(false);
        }
        // The goods layer's own Show slides it in from x=1000 and builds its goods list straight
        // away.
        ExchangeLayer.GetComponent<MS_GiftExchangeClass>().Show(id);
    }

    void Build()
    {
        ScrollableArea.gameObject.SetActive(true);
        // Buttons from an earlier Build are destroyed here, so calling ShowBase again does not
        // stack duplicate rows.
        if (TableList != null)
            foreach (GameObject old in TableList) Destroy(old);
        TableList = new List<GameObject>();
        // onlyOne is reset on each build, so a single-shop visit does not carry over into a later
        // Show with no target.
        onlyOne= false;

        // Single-shop mode is used only if the target shop is both in server data and in the
        // table; a target only in server data resets to 0.
        if (TargetShop > 0)
        {
            foreach (var entry in AS_GlobalData.Instance.giftExchangeDataList)
            {
                int ID = entry.Key;
                if (ID == TargetShop)
                {
                    MS_GiftExchangeDefine table = MS_GiftExchangeTable.Instance.ShopList.Find(x => x.id == ID);
                    if (table != null) onlyOne = true;
                    else TargetShop = 0;
                    break;
                }
            }
        }

        int order = 0;
        // Rows follow the dictionary's enumeration order. A shop missing from the table is skipped
        // without leaving a gap, because order only advances for rows that are built.
        foreach (var entry in AS_GlobalData.Instance.giftExchangeDataList)
        {
            int ID = entry.Key;
            MS_GiftExchangeDefine data = MS_GiftExchangeTable.Instance.ShopList.Find(x => x.id == ID);
            if (data == null) continue;

            GameObject tempObject = (GameObject)Instantiate(DummyButton);
            TableList.Add(tempObject);
            tempObject.SetActive(true);
            tempObject.transform.parent = DummyButton.transform.parent;
            tempObject.transform.localScale = DummyButton.transform.localScale;
            tempObject.GetComponent<MS_GiftExchangeMenuButtonClass>().SetInfo(data, gameObject);
            tempObject.transform.localPosition = DummyButton.transform.localPosition + new Vector3(0.0f, (-0.22f * order), 0.0f);
            order ++;
        }
        // 0.22 per row plus margin: 5 shops give 1.1 + 0.3 = 1.4.
        ScrollableArea.ContentLength = Mathf.Abs(0.22f * order) + 0.3f;
    }

    void ClientGetGiftExchangeList()
    {
        StartCoroutine(sendClientGetGiftExchangeList());
    }

    IEnumerator sendClientGetGiftExchangeList()
    {
        MS_ClientGetGiftExchangeList command = new MS_ClientGetGiftExchangeList();
        // The stored timestamp is sent with the request.
        command.Execute(AS_GlobalData.Instance.giftExchangeTimeStamp);
        do
        {
            yield return null;
            if (command.IsTimeout())
            {
                AS_ConnectingMsgClass.ReConnecting(ClientGetGiftExchangeList);
                yield break;
            }
        }
        while (!command.CheckReply());

        // The connecting message is hidden before the parse check; on a parse error it is shown
        // again so the reconnect has it on screen.
        AS_ConnectingMsgClass.hide();
        if (command.ParseError())
        {
            AS_Log.Error("Parse Reply Fail");
            AS_ConnectingMsgClass.Show();
            AS_ConnectingMsgClass.ReConnecting(ClientGetGiftExchangeList);
            yield break;
        }
        if (command.result)
        {
            // Build has to run first, because the check below reads onlyOne and TableList, and
            // both are set by Build.
            Build();

            if (onlyOne)
            {
                Vector3 pos = ScrollableArea.gameObject.transform.localPosition;
                // In single-shop mode the menu is parked off screen at x=1000 instead of sliding
                // in.
                pos.x = 1000f;
                ScrollableArea.gameObject.transform.localPosition = pos;
            }
            else
            {
                ScrollableArea.gameObject.GetComponent<UIFadeInOut>().MoveEffect(500f, -490f, UIFadeInOut.DefSpeed);
            }

            bool exist = false;
            for (int i = 0; i < TableList.Count; i++)
            {
                // The loop compares TargetShop against the TableID that each menu button holds.
                if (TableList[i].GetComponent<MS_GiftExchangeMenuButtonClass>().TableID == TargetShop)
                {
                    exist = true;
                    break;
                }
            }

            // An unknown target falls back to the first listed shop, or 0 when none exist.
            if (!exist)
            {
                if (TableList.Count > 0)
                    TargetShop = TableList[0].GetComponent<MS_GiftExchangeMenuButtonClass>().TableID;
                else
                    TargetShop = 0;
            }

            if (onlyOne)
            {
                // TargetShop is read after the fallback above.
                ShowTable(TargetShop);
            }
        }
        else
        {
            // On a failed result only a log entry is written: the menu is not built and the screen
            // stays empty.
            AS_Log.Error("ClientGetGiftExchangeList Fail");
        }
    }
}
