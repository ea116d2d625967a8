/*
 * Handles one achievement entry's button. SetInfo stores the achievement id, version and owning
 * list object, and a click sends a reward request to the server, polling once per frame until a
 * reply or a timeout. On success the entry is removed from the owner's AS_AchievementsClass and a
 * system message picked from the reward kind is shown; on a failed result the server's prompt is
 * shown. SetChar, SetPlayerTitle and SetFreeGacha record which reward detail CharButton shows.
 * SetTime starts a one-second countdown shown in days, hours or minutes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AS_AchievementButtonClass : MonoBehaviour
{
    //--------------------------------------------------------
    //  Variables
    //--------------------------------------------------------
    GameObject mainObject;
    public int achievementId = 0;
	public int version = 0;
    int achType=0;

    public void SetInfo(int id, int ver, GameObject mainObj)
    {
        achievementId = id;
		version = ver;
        mainObject = mainObj;
    }

    int charID = 0;
    public void SetChar(int ID)
    {
        charID = ID;
    }

    int playerTitleID = 0;
    public void SetPlayerTitle(int ID)
    {
        playerTitleID = ID;
    }

    int freeGacha;
    public void SetFreeGacha(int gacha)
    {
        freeGacha = gacha;
    }

    public void ButtonClick()
    {
        // ClientGainReward does not call NewSeqNo itself, and it is the method handed to
        // ReConnecting, so a retry that re-enters there does not take a new number here.
        AS_Client.NewSeqNo();
        ClientGainReward();
    }

    public void ClientGainReward()
    {
        // The indicator stays up on timeout; it is hidden only once a reply arrives.
        AS_ConnectingMsgClass.Show();
        StartCoroutine(SendClientGainReward());
    }

    IEnumerator SendClientGainReward()
    {
        AS_ClientGetAchievementReward command = new AS_ClientGetAchievementReward();
        command.Execute(this.achievementId, this.version);

        // Each frame the timeout is checked before the reply, so a timed-out request hands control
        // to ReConnecting and this coroutine ends without hiding the indicator.
        while (true)
        {
            yield return null;

            if (command.IsTimeout())
            {
                AS_ConnectingMsgClass.ReConnecting(ClientGainReward);
                yield break;
            }
            if (command.CheckReply())
                break;
        }

        AS_ConnectingMsgClass.hide();

        // The indicator was hidden just above, so it is shown again before the retry is handed to
        // ReConnecting.
        if (command.ParseError())
        {
            AS_Log.Error("Parse Reply Fail");
            AS_ConnectingMsgClass.Show();
            AS_ConnectingMsgClass.ReConnecting(ClientGainReward);
            yield break;
        }

        if (command.result)
        {
            // Removal is skipped when SetInfo was given no owning object.
            if (mainObject != null)
                mainObject.GetComponent<AS_AchievementsClass>().RemoveAchievement(this.achievementId, this.version);

            if (command.achievementGain)
            {
                AS_AchievementDefine data;
                data = AS_AchievementsTable.instance.GetAchievement(this.achievementId, this.version);
                // Message 969 is shown when the table entry has a free gacha reward or a player
                // title was set; otherwise 1255 is shown.
                if (data != null && data.freeGacha > 0)
                    AS_MessageClass.ShowSys(969);
                else if (playerTitleID > 0)
                    AS_MessageClass.ShowSys(969);
                else
                    AS_MessageClass.ShowSys(1255);
            }
        }
        else
        {
            AS_MessageClass.Show(command.promptMsg);
            AS_Log.Error("Fail to SendClientGainReward");
        }
    }

    public void CharButton()
    {
        // Only the first positive id counts, in the order character, player title, free gacha.
        // Each branch returns early when its window is already open, so repeated taps do not stack
        // windows.
        if (charID > 0)
        {
            if (AS_CharStatusClass.instance != null)
                return;

            AS_CharStatusClass.Show(new AS_CharData() { ID = charID, level = 1, skillLevel = 1 });
        }
        else if (playerTitleID > 0)
        {
            if (AS_MessageDialogClass.instance != null && AS_MessageDialogClass.instance.IsEnable())
                return;
            
            // Both text ids are offset by the title id, for example title 3 reads 2500003 and
            // 2600003, joined by a newline.
            AS_MessageDialogClass.Show(ST.s(2500000 + playerTitleID) + "\n" + ST.s(2600000 + playerTitleID));
        } else if(freeGacha > 0)
        {
            if (AS_MessageDialogClass.instance != null && AS_MessageDialogClass.instance.IsEnable())
                return;

            AS_MessageDialogClass.Show(ST.sys(1256));
        }
    }

    double timeSecond;
    public void SetTime(double second, bool complete)
    {
        timeSecond = second;

        Transform tfTime = transform.Find("Button/ButtonGraphic/Time");

        tfTime.gameObject.SetActive(true);
        tfTime.Find("TimeType").gameObject.SetActive(!complete);
        tfTime.Find("TimeType2").gameObject.SetActive(complete);

        // Both the stop and the start use the string name, so a repeated SetTime replaces the
        // running countdown and only one coroutine decrements timeSecond.
        StopCoroutine("valiTime");
        StartCoroutine("valiTime");
    }

    IEnumerator valiTime()
    {
        Transform tfTime = transform.Find("Button/ButtonGraphic/Time");
        GameObject objTimeD = tfTime.Find("TimeD").gameObject;
        GameObject objTimeH = tfTime.Find("TimeH").gameObject;
        GameObject objTimeM = tfTime.Find("TimeM").gameObject;

        tk2dTextMesh mesh = tfTime.GetComponent<tk2dTextMesh>();

        while (true)
        {
            objTimeD.SetActive(false);
            objTimeH.SetActive(false);
            objTimeM.SetActive(false);

            // Only the largest whole unit is shown, for example 90000 s shows 1 day, 7200 s shows
            // 2 hours, 3599 s shows 59 minutes, and under 60 s shows 0 minutes.
            int tempD = (int)(timeSecond / (24 * 60 * 60));
            if (tempD > 0)
            {
                mesh.text = tempD.ToString();
                objTimeD.SetActive(true);
            }
            else
            {
                int tempH = (int)(timeSecond / (60 * 60));
                if (tempH > 0)
                {
                    mesh.text = tempH.ToString();
                    objTimeH.SetActive(true);
                }
                else
                {
                    int tempM = (int)(timeSecond / (60));
                    mesh.text = tempM.ToString();
                    objTimeM.SetActive(true);
                }
            }

            yield return new WaitForSeconds(1);
            // The display is drawn before the decrement, so at 1 s it shows 0 minutes, waits a
            // second, reaches 0 and stops, leaving that last value on screen.
            --timeSecond;

            if (timeSecond <= 0)
            {
                yield break;
            }
        }
        
    }
}
