/*
 * Drives one gift exchange shop panel. Show stores the shop id and calls BuildList, which clones
 * DummyButton once for each gift that is currently valid in the player's shop data, sets the
 * currency icon and balance, and starts a countdown to the next reset. Buying runs ExchangeGift,
 * then a confirmation dialog, then ComfirmBuyCallback and SendCliendGiftExchange, which polls the
 * server command each frame and retries through the reconnect dialog. On success it refreshes the
 * rows, the balance and the achievements. Resetting takes the same path through
 * RefleshButtonClick, RefleshCallback and SendCliendRefleshGiftExchange. Every step reads TableID,
 * so Show has to run first.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MS_GiftExchangeClass : MonoBehaviour
{
    public tk2dUIScrollableArea ScrollableArea;
    public GameObject DummyButton;
    public GameObject EmptyText;
    public GameObject RefleshButton;
    public TextMesh RefleshTime;
    public MS_SlotIconClass ShopPriceIcon;
    public tk2dTextMesh ShopPrice;

    /// <summary>
    /// Shop id set by Show. Every lookup in the shop table and in the player's exchange data is
    /// keyed on it.
    /// </summary>
    private int TableID;
    private int shardID;
    /// <summary>
    /// Clones made by BuildList. They are destroyed and cleared at the start of each rebuild, and
    /// walked after a purchase to refresh each row.
    /// </summary>
    private List<GameObject> ButtonList = new List<GameObject>();

    /// <summary>
    /// Gift id chosen in ExchangeGift and read later by the send coroutine and its retries, because
    /// the dialog callback carries no arguments.
    /// </summary>
    private int BuyItemID;
    private int UseItemID;

    /// <summary>
    /// Makes the panel visible and starts its slide-in effect, then builds the list at once without
    /// waiting for the slide to finish.
    /// </summary>
    public void Show(int id)
    {
        gameObject.SetActive(true);
        gameObject.GetComponent<UIFadeInOut>().MoveEffect(1000f, 0f, UIFadeInOut.DefSpeed);
        TableID = id;
        BuildList();
    }

    IEnumerator coShow()
    {
        UIFadeInOut fade = GetComponent<UIFadeInOut>();
        while (!fade.IsMoveEnd())
            yield return null;

        BuildList();
    }

    /// <summary>
    /// Rebuilds the rows from scratch. It needs both the player's exchange data and the shop
    /// definition for TableID; if either is missing it logs or shows a dialog and returns, leaving
    /// the list empty.
    /// </summary>
    void BuildList()
    {
        // Old clones are destroyed first, so a rebuild after a reset does not duplicate rows.
        for (int i = 0; i < ButtonList.Count; i++)
            Destroy (ButtonList [i]);
        
        ButtonList.Clear ();

        MS_GiftExchangeData data;
        if (!AS_GlobalData.Instance.giftExchangeDataList.TryGetValue(TableID, out data))
        {
            AS_Log.Log("Shop not exist ! " + TableID);
            return;
        }

        MS_GiftExchangeDefine table = MS_GiftExchangeTable.Instance.ShopList.Find(x => x.id == TableID); 
        EmptyText.SetActive(MS_GiftExchangeTable.Instance.ShopList.Count == 0);
        if (table == null)
        {
            AS_MessageDialogClass.Show("Not have shop!");
            return;
        }

        // The price icon follows the first currency flag that is set: money, magic stone, friend
        // point, exchange point, then ticket. With no flag set, the icon is left as it was.
        if (table.money)
            ShopPriceIcon.SetItemIcon(9990);
        else if (table.magicStone)
            ShopPriceIcon.SetItemIcon(9991);
        else if (table.friendPoint)
            ShopPriceIcon.SetItemIcon(9992);
        else if (table.exchangePoint)
            ShopPriceIcon.SetItemIcon(9993);
        else if (table.exTicketID > 0)
            ShopPriceIcon.SetTicketIcon(table.exTicketID);

        RefrechPrice(table);

        RefleshButton.SetActive(table.canReset);
        RefleshTime.text = string.Empty;

        // Stops any earlier countdown before possibly starting a new one, so repeated builds never
        // run two timers writing RefleshTime. The string form matches the by-name start below.
        StopCoroutine("updateResetTime");
        if (table.resetTime > 0)
            StartCoroutine("updateResetTime", data.NextResetTime);

        // Local clock shifted by the server offset, so that gift start and end times are compared
        // against server time.
        DateTime TimeNow = DateTime.Now.AddSeconds(-1 * AS_GlobalData.Instance.serverTSOffset);
        int order = 0;
        // Walks the gift ids in the player's data order. Ids with no matching goods in the shop
        // definition are skipped.
        for(int i = 0; i < data.giftList.Count; i++)
        {
            int giftID = data.giftList[i];
            MS_GiftExchangeGoodsDefine goods = table.goodsList.Find(x => x.id == giftID); 
            if (goods == null) continue;

            if (!string.IsNullOrEmpty(goods.startTime))
            {
                DateTime startTime;
                // If parsing fails, startTime stays DateTime.MinValue, which is never later than
                // now, so the gift stays listed.
                DateTime.TryParseExact(goods.startTime, "d-M-yyyy H:m:s", null, System.Globalization.DateTimeStyles.None, out startTime);
                if (startTime > TimeNow) continue;
            }

            if (!string.IsNullOrEmpty(goods.endTime))
            {
                DateTime endTime;
                // A failed parse leaves endTime at DateTime.MinValue, which is earlier than now,
                // so such a gift is hidden.
                DateTime.TryParseExact(goods.endTime, "d-M-yyyy H:m:s", null, System.Globalization.DateTimeStyles.None, out endTime);
                if (endTime < TimeNow) continue;
            }

            GameObject tempObject = (GameObject)Instantiate(DummyButton);
            ButtonList.Add(tempObject);
            tempObject.name = goods.id.ToString();
            tempObject.SetActive(true);
            // Clones share the template's parent and scale. The template itself stays in place as
            // the source.
            tempObject.transform.parent = DummyButton.transform.parent;
            tempObject.transform.localScale = DummyButton.transform.localScale;
            tempObject.GetComponent<MS_GiftExchangeButtonClass>().SetInfo(goods, this.gameObject);
            // Rows stack downward 0.3 units apart from the template; for example, the third shown
            // gift (order 2) sits 0.6 below it.
            tempObject.transform.localPosition = DummyButton.transform.localPosition + new Vector3(0.0f, (-0.3f * order), 0.0f);

            order ++;
        }

        // Scroll length is 0.3 per row plus a 0.25 margin. For example, 4 rows give 1.45, and no
        // rows give 0.25.
        ScrollableArea.ContentLength = Mathf.Abs(-0.3f * order) + 0.25f;
    }

    /// <summary>
    /// Shows the player's balance in the shop's currency, chosen by the same flag order as the
    /// icon. A null table shows 0, and a table with no flag leaves the text unchanged. The format
    /// "#,#0" groups thousands, so 12345 reads 12,345 and zero reads 0.
    /// </summary>
    void RefrechPrice(MS_GiftExchangeDefine table)
    {
        if (table == null)
            ShopPrice.text = "0";
        else if (table.money)
            ShopPrice.text = AS_GlobalData.Instance.playerData.playerMoney.ToString("#,#0");
        else if (table.magicStone)
            ShopPrice.text = AS_GlobalData.Instance.playerData.totalMagicStone.ToString("#,#0");
        else if (table.friendPoint)
            ShopPrice.text = AS_GlobalData.Instance.playerData.friendPoint.ToString("#,#0");
        else if (table.exchangePoint)
            ShopPrice.text = AS_GlobalData.Instance.systemItem.exchangePoint.ToString("#,#0");
        else if (table.exTicketID > 0)
        {
            AS_ItemData data = AS_GlobalData.Instance.GetExGachaTicketData(table.exTicketID);
            ShopPrice.text = data.count.ToString("#,#0");
        }
    }

    /// <summary>
    /// Turns the reset timestamp into local time: seconds are counted from dateTimeZero and shifted
    /// by the server time zone offset. Once a second it shows the time left; when that moment
    /// passes it clears the text and ends.
    /// </summary>
    IEnumerator updateResetTime(double nextReset)
    {
        DateTime TimeReset = AS_GlobalData.Instance.dateTimeZero.AddSeconds(nextReset + AS_GlobalData.Instance.serverTimeZoneOffset).ToLocalTime();
        bool loop = true;
        do
        {
            DateTime TimeNow = DateTime.Now.AddSeconds(-1 * AS_GlobalData.Instance.serverTSOffset);
            if (TimeNow < TimeReset)
            {
                TimeSpan t = TimeReset - TimeNow;

                // Units are truncated and the largest one above zero wins. With 26 hours left,
                // TotalDays is about 1.08 and shows as 1 day; with 50 minutes left, days and hours
                // are 0, so it shows 50 minutes.
                if ((int)t.TotalDays > 0)
                {
                    // Each format gets the reset moment as argument 0 and the whole count as
                    // argument 1.
                    RefleshTime.text = string.Format(ST.sys(9061), TimeReset, (int)t.TotalDays);
                }
                else if ((int)t.TotalHours > 0)
                {
                    RefleshTime.text = string.Format(ST.sys(9062), TimeReset, (int)t.TotalHours);
                }
                else if ((int)t.TotalMinutes > 0)
                {
                    RefleshTime.text = string.Format(ST.sys(9063), TimeReset, (int)t.TotalMinutes);
                }
                else
                {
                    RefleshTime.text = string.Format(ST.sys(9064), TimeReset, (int)t.TotalSeconds);
                }

                // The text is passed through LimitMultiLine with a limit of 40.
                RefleshTime.text = StringCommand.LimitMultiLine(RefleshTime.text, 40);
            }
            else
            {
                RefleshTime.text = string.Empty;
                break;
            }

            yield return new WaitForSeconds(1f);
        } while (loop);
    }

    void InfoButtonClick()
    {
        AS_MessageDialogClass.Show(ST.sys(9067), null, null, true);
    }

    /// <summary>
    /// Called with a row's gift id and name. It stores the id for the later send and asks for
    /// confirmation; the request goes out only if the player accepts.
    /// </summary>
    public void ExchangeGift(int giftID, string giftName )
    {
        BuyItemID = giftID;

        MS_GiftExchangeGoodsDefine goods = null;
        
        MS_GiftExchangeDefine table = MS_GiftExchangeTable.Instance.ShopList.Find(x => x.id == TableID);
        MS_GiftExchangeGoodsDefine shopTable = table.goodsList.Find(x => x.id == giftID);
        
        AS_MessageDialogClass.Show (ST.sys(1230) + "\n\n" + giftName , new System.Action (ComfirmBuyCallback));
    }

    /// <summary>
    /// Shows the connecting overlay and takes a new sequence number before sending.
    /// </summary>
    private void ComfirmBuyCallback()
    {
        AS_ConnectingMsgClass.Show();
        AS_Client.NewSeqNo();

        CliendGiftExchange();
    }

    /// <summary>
    /// A wrapper with no arguments, so it can be handed to ReConnecting as the retry action.
    /// </summary>
    private void CliendGiftExchange()
    {
        StartCoroutine(SendCliendGiftExchange());
    }

    /// <summary>
    /// Sends the exchange and then polls once per frame until a reply arrives. On timeout, control
    /// passes to the reconnect dialog with CliendGiftExchange as the retry, which resends the same
    /// TableID and BuyItemID.
    /// </summary>
    IEnumerator SendCliendGiftExchange()
    { 
        MS_ClientExchangeGift command = new MS_ClientExchangeGift();
        command.Execute(TableID, BuyItemID, UseItemID);
        do
        {
            yield return null;
            if (command.IsTimeout())
            {
                AS_ConnectingMsgClass.ReConnecting(CliendGiftExchange);
                yield break;
            }
        }
        while (!command.CheckReply());
        
        AS_ConnectingMsgClass.hide();
        
        // A reply that cannot be parsed is handled like a lost connection: the overlay is shown
        // again and the send can be retried.
        if (command.ParseError())
        {
            AS_Log.Error("Parse Reply Fail");
            AS_ConnectingMsgClass.Show();
            AS_ConnectingMsgClass.ReConnecting(CliendGiftExchange);
            yield break;
        }
        // On success every row is given the bought id, and the balance is redrawn from the player
        // data.
        if (command.result)
        {
            AS_MessageClass.ShowSys(9052);

            //Refrech
            for(int i = 0; i < ButtonList.Count; i++)
                ButtonList[i].GetComponent<MS_GiftExchangeButtonClass>().Refrech (BuyItemID);

            MS_GiftExchangeDefine data = MS_GiftExchangeTable.Instance.ShopList.Find(x => x.id == TableID);
            RefrechPrice(data);

            MS_GiftExchangeGoodsDefine goods = data.goodsList.Find(x => x.id == BuyItemID);
            // Achievement updates run for goods priced in magicStone, money or exchangePoint; the
            // money and exchangePoint checks below pick the matching extra achievements.
            if (goods.magicStone > 0 || goods.money > 0 || goods.exchangePoint > 0)
            {
                // Achievement work runs only when achievements are enabled. A pending daily reset
                // is waited out and its UI removed before any achievement is updated.
                if (AS_GlobalData.Instance.achievementEnabled)
                {
                    AS_AchievementDailyStateClass daily = AS_AchievementDailyStateClass.CheckNResetDaily();
                    if (daily != null)
                    {
                        AS_AchievementDailyStateClass.HideConnect = false;
                        while ( !daily.resetComplete )
                            yield return null;

                        AS_AchievementDailyStateClass.DestroyUI();
                    }


                    List<string> CompleteMsg = new List<string>();

                    List<AS_AchievementDefine> newAchievement = new List<AS_AchievementDefine>();
                    // Each qualifying exchange adds to the gift exchange counters in both groups.
                    // Money and exchange point prices also add to their own counters.
                    newAchievement.AddRange(AS_AchievementsCheck.getUpdateByAdd(AS_AchievementType.GROUP_N, AS_AchievementType.GIFT_EXCHANGE));
                    newAchievement.AddRange(AS_AchievementsCheck.getUpdateByAdd(AS_AchievementType.GROUP_T, AS_AchievementType.GIFT_EXCHANGE));

                    if (goods.money > 0)
                    {
                        newAchievement.AddRange(AS_AchievementsCheck.getUpdateByAdd(AS_AchievementType.GROUP_N, AS_AchievementType.GIFT_EXCHANGE_MONEY));
                        newAchievement.AddRange(AS_AchievementsCheck.getUpdateByAdd(AS_AchievementType.GROUP_T, AS_AchievementType.GIFT_EXCHANGE_MONEY));
                    }
                    if (goods.exchangePoint > 0)
                    {
                        newAchievement.AddRange(AS_AchievementsCheck.getUpdateByAdd(AS_AchievementType.GROUP_N, AS_AchievementType.GIFT_EXCHANGE_SOUL));
                        newAchievement.AddRange(AS_AchievementsCheck.getUpdateByAdd(AS_AchievementType.GROUP_T, AS_AchievementType.GIFT_EXCHANGE_SOUL));
                    }

                    // Each SetAchievement is followed by a wait on the loaded flag. The second and
                    // third rounds submit whatever getAllUpdateComplete returns, and the third
                    // waits only if that list is not empty. CompleteMsg is shared by all three
                    // rounds.
                    AS_AchievementState.SetAchievement(newAchievement, CompleteMsg);
                    while ( !AS_AchievementState.instance.loaded)
                        yield return null;

                    newAchievement.Clear();
                    newAchievement.AddRange(AS_AchievementsCheck.getAllUpdateComplete());
                    AS_AchievementState.SetAchievement(newAchievement, CompleteMsg);
                    while ( !AS_AchievementState.instance.loaded)
                        yield return null;

                    newAchievement.Clear();
                    newAchievement.AddRange(AS_AchievementsCheck.getAllUpdateComplete());
                    AS_AchievementState.SetAchievement(newAchievement, CompleteMsg);
                    while (newAchievement.Count > 0 && !AS_AchievementState.instance.loaded)
                        yield return null;
                    
                    newAchievement.Clear();
                    // Once every round is done, the HideConnect flags are set back and the overlay
                    // is hidden.
                    AS_AchievementDailyStateClass.HideConnect = true;
                    AS_AchievementState.HideConnect = true;
                    AS_ConnectingMsgClass.hide();
                }
            }
        }
        else
        {
            // On failure the server's prompt text is shown.
            AS_MessageClass.Show (command.promptMsg);
        }
    }
    
    /// <summary>
    /// Needs the shop, the player's data and a non-empty reset price list, and shows message 41 if
    /// any is missing. It then picks this reset's price and checks the balance before asking for
    /// confirmation.
    /// </summary>
    void RefleshButtonClick()
    {
        MS_GiftExchangeDefine data = MS_GiftExchangeTable.Instance.ShopList.Find(x => x.id == TableID);
        if (data == null)
        {
            AS_MessageClass.ShowSys(41);
            return;
        }

        MS_GiftExchangeData inShopData;
        if (!AS_GlobalData.Instance.giftExchangeDataList.TryGetValue(TableID, out inShopData))
        {
            AS_MessageClass.ShowSys(41);
            return;
        }

        if (data.resetPrice.Count <= 0)
        {
            AS_MessageClass.ShowSys(41);
            return;
        }

        // The price is indexed by how many resets were done, clamped to the last entry. For
        // example, with prices [10, 20, 50], a reset count of 1 costs 20 and a count of 3 or more
        // costs 50.
        int price = data.resetPrice[inShopData.ResetCount < data.resetPrice.Count ? inShopData.ResetCount : data.resetPrice.Count - 1];
        string PriceName = string.Empty;
        
        // The same flag order as the icon decides the currency. Too little balance shows that
        // currency's own message and stops here.
        if (data.money)
        {
            PriceName = ST.sys(9070);
            if (AS_GlobalData.Instance.playerData.playerMoney < price)
            {
                AS_MessageClass.ShowSys(301);
                return;
            }
        }
        else if (data.magicStone)
        {
            PriceName = ST.sys(1017);
            if (AS_GlobalData.Instance.playerData.totalMagicStone < price)
            {
                AS_MessageClass.ShowSys(602);
                return;
            }
        }
        else if (data.friendPoint)
        {
            PriceName = ST.sys(9071);
            if (AS_GlobalData.Instance.playerData.friendPoint < price)
            {
                AS_MessageClass.ShowSys(601);
                return;
            }
        }
        else if (data.exchangePoint)
        {
            PriceName = ST.sys(9072);
            if (AS_GlobalData.Instance.systemItem.exchangePoint < price)
            {
                AS_MessageClass.ShowSys(1233);
                return;
            }
        }
        else if (data.exTicketID > 0)
        {
            // Ticket names come from string id 1900000 plus the ticket id; for example, ticket 5
            // reads string 1900005.
            PriceName = ST.s(1900000 + data.exTicketID);
            AS_ItemData ticket = AS_GlobalData.Instance.GetExGachaTicketData(data.exTicketID);
            if (ticket.count < price)
            {
                AS_MessageClass.Show (string.Format(ST.sys(1234), ST.s(1900000 + data.exTicketID)));
                return;
            }
        }

        // Argument 0 of the prompt is the currency name and argument 1 is the price.
        AS_MessageDialogClass.Show(string.Format(ST.sys(9051), PriceName, price), new System.Action (RefleshCallback));
    }

	private void RefleshCallback()
	{
		AS_ConnectingMsgClass.Show();
		AS_Client.NewSeqNo();
		
		CliendRefleshGiftExchangeNormal();
	}
    
    /// <summary>
    /// A wrapper with no arguments, so it can serve as the retry action; it always sends with byAd
    /// false.
    /// </summary>
    private void CliendRefleshGiftExchangeNormal()
    {
		StartCoroutine (SendCliendRefleshGiftExchange (false));
    }
    
    /// <summary>
    /// Sends the reset with the byAd flag and polls the same way as the exchange send. On success
    /// it redraws the balance and rebuilds the list, which also restarts the reset countdown.
    /// </summary>
    IEnumerator SendCliendRefleshGiftExchange(bool byAd)
    {
        MS_ClientGiftExchangeResfresh command = new MS_ClientGiftExchangeResfresh();

        int useStone = 0;
        MS_GiftExchangeDefine table = MS_GiftExchangeTable.Instance.ShopList.Find(x => x.id == TableID);
        if (table != null && table.magicStone)
        {
            MS_GiftExchangeData tableData = null;
            if (AS_GlobalData.Instance.giftExchangeDataList.TryGetValue(TableID, out tableData))
            {
                useStone = tableData.ResetCount >= table.resetPrice.Count ? table.resetPrice.Count : tableData.ResetCount;
            }
        }

		command.Execute(TableID, byAd);
        

        do
        {
            yield return null;
            if (command.IsTimeout())
            {
				AS_ConnectingMsgClass.ReConnecting (CliendRefleshGiftExchangeNormal);
                yield break;
            }
        }
        while (!command.CheckReply());
        
        AS_ConnectingMsgClass.hide();
        
        if (command.ParseError())
        {
            AS_Log.Error("Parse Reply Fail");
            AS_ConnectingMsgClass.Show();
            AS_ConnectingMsgClass.ReConnecting (CliendRefleshGiftExchangeNormal);
            yield break;
        }
        if (command.result)
        {
            RefrechPrice(table);
            BuildList();
        }
        else
        {
            // A refused reset shows the server's prompt in a dialog.
            AS_MessageDialogClass.Show(command.promptMsg);
        }
    }
}
