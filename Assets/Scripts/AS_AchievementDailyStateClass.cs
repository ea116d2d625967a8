/*
 * Keeps daily achievements in step with the server's reset time. CheckNResetDaily, when daily
 * achievements are enabled, compares the offset current time with the table's DailyEndTime and, if
 * it has passed or the daily list is empty while a random event entry exists, creates the
 * singleton host object and calls ResetDaily. ResetDaily runs two server requests in order, a
 * reset and then a fetch of the daily list, each signalling completion through the shared loaded
 * flag. Callers poll resetComplete and failed on the returned instance.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AS_AchievementDailyStateClass : MonoBehaviour
{
    //--------------------------------------------------------
    //  Public variable
    //--------------------------------------------------------
    public bool loaded = false;
    public bool failed = false;

    public bool resetComplete = false;

    public int retryCount = 0;

    /// <summary>
    /// When false, callers keep the connecting indicator up after the reset finishes.
    /// </summary>
    public static bool HideConnect = true;

    /// <summary>
    /// Set by CreateUI and cleared by DestroyUI or OnDestroy; at most one host object is created
    /// while it is set.
    /// </summary>
    public static AS_AchievementDailyStateClass instance;

    //--------------------------------------------------------
    //  Initial
    //--------------------------------------------------------
    
    public static void CreateUI()
    {
        if (instance == null)
        {
            GameObject go = new GameObject();
            go.name = "AchievementDailyState";
            instance = go.AddComponent<AS_AchievementDailyStateClass>();
            go.SetActive(true);
        }
    }

    public static void DestroyUI()
    {
        if (instance != null)
        {
            Destroy(instance.gameObject);
            instance = null;
        }
    }

    void OnDestroy()
    {
        instance = null;
    }

    // check and reset daily achievements
    public static AS_AchievementDailyStateClass CheckNResetDaily()
    {
        if (!AS_GlobalData.Instance.dailyAchievementEnabled)
            return instance;

        // The server offset in seconds is subtracted from the local clock, for example an offset
        // of 30 moves the current time 30 seconds back.
        DateTime now = System.DateTime.Now - TimeSpan.FromSeconds(AS_GlobalData.Instance.serverTSOffset);

        // DailyEndTime is read as seconds after the 1970 epoch, for example 86400 is one day after
        // it.
        DateTime reset = new DateTime(1970, 1, 1, 0, 0, 0);
        reset = reset.AddSeconds(AS_AchievementsTable.instance.DailyEndTime);

        if (now > reset)
        {
            AS_Log.Log("## Reset Daily Achievement");
            CreateUI();
            instance.ResetDaily();
        } else if (AS_AchievementsTable.instance.DailyList.Count == 0 || 
            (AS_AchievementsTable.instance.DailyList.Count == 1 && AS_AchievementsTable.instance.DailyList[0] == 0))
        {
            // With no daily list held, empty or a single 0 entry, a reset runs before the end time
            // only if any event entry is flagged random.
            if(AS_AchievementsTable.instance.achEvent.table.Exists(x => x.random))
            {
                AS_Log.Log("## Reset Daily Achievement");
                CreateUI();
                instance.ResetDaily();
            }
        }

        // May be null when no reset was needed and no instance existed before.
        return instance;
    }

    //------------------------------------------
    //  logic
    //------------------------------------------

    public void ResetDaily()
    {
        // Cleared first so callers polling resetComplete wait for this run.
        resetComplete = false;

        AS_ConnectingMsgClass.Show();

        StartCoroutine(coStartResetDaily());
    }

    IEnumerator coStartResetDaily()
    {
        // loaded is shared by both requests and cleared before each, so each wait loop waits for
        // its own request. On timeout or parse error a request ends without setting loaded, so the
        // loop keeps waiting until a retry started by ReConnecting sets it; the fetch also runs
        // when the reset reported failure.
        loaded = false;
        ClientResetDailyAchievement();
        while (!loaded)
            yield return null;

        loaded = false;
        ClientGetAchievementDaily();
        while (!loaded)
            yield return null;

        if (HideConnect)
            AS_ConnectingMsgClass.hide();

        resetComplete = true;
    }
    //--------

    public void ClientResetDailyAchievement()
    {
        StartCoroutine(SendClientResetDailyAchievement());
    }

    IEnumerator SendClientResetDailyAchievement()
    {
        AS_ClientResetDailyAchievement command = new AS_ClientResetDailyAchievement();
        command.Execute();

        while (true)
        {
            yield return null;

            if (command.IsTimeout())
            {
                AS_ConnectingMsgClass.ReConnecting(ClientResetDailyAchievement);
                yield break;
            }

            if (command.CheckReply())
                break;
        }

        // Unlike the success path, the indicator is shown again here before the retry is handed to
        // ReConnecting.
        if (command.ParseError())
        {
            AS_Log.Error("SendClientResetDailyAchievement: Parse Reply Fail");
            AS_ConnectingMsgClass.Show();
            AS_ConnectingMsgClass.ReConnecting(ClientResetDailyAchievement);
            yield break;
        }

        if (command.result)
        {
        }
        else
        {
            // Nothing in this class clears failed, so once set it stays set for this instance.
            failed = true;

            if (String.IsNullOrEmpty(command.promptMsg))
                AS_MessageClass.Show("## Reset Daily Achievemnt update fail!");
            else
                AS_MessageClass.Show(command.promptMsg);

            AS_Log.Error("ERROR: SendClientResetDailyAchievement: promptMsg: " + command.promptMsg);
        }

        // Reached after success or a server-reported failure, never after a timeout or parse
        // error.
        loaded = true;
    }

    //--------

    public void ClientGetAchievementDaily()
    {
        StartCoroutine(SendClientGetAchievementDaily());
    }

    IEnumerator SendClientGetAchievementDaily()
    {
        AS_ClientGetAchievementDailyList command = new AS_ClientGetAchievementDailyList();
        command.Execute();

        while (true)
        {
            yield return null;

            if (command.IsTimeout())
            {
                AS_ConnectingMsgClass.ReConnecting(ClientGetAchievementDaily);
                yield break;
            }

            if (command.CheckReply())
                break;
        }

        if (command.ParseError())
        {
            AS_Log.Error("SendClientGetAchievementDaily: Parse Reply Fail");
            AS_ConnectingMsgClass.Show();
            AS_ConnectingMsgClass.ReConnecting(ClientGetAchievementDaily);
            yield break;
        }

        if (command.result)
        {
        }
        else
        {
            failed = true;

            if (String.IsNullOrEmpty(command.promptMsg))
                AS_MessageClass.Show("## Get Daily Achievemnt update fail!");
            else
                AS_MessageClass.Show(command.promptMsg);

            AS_Log.Error("ERROR: SendClientGetAchievementDaily: promptMsg: " + command.promptMsg);
        }

        loaded = true;
    }
}
