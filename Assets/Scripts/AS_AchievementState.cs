/*
 * Sends collected achievement progress to the server through a singleton component created on
 * demand. The SetAchievement overloads store the list plus either a flag to pop up one completion
 * dialog or a list to fill with completion texts, reset the retry count and start
 * ClientAchievementState. The coroutine drops entries for disabled features, skips the request
 * when none remain, then polls until a reply or a timeout; parse errors retry through ReConnecting
 * up to a limit. Callers watch loaded and failed, and on success newAchievement is replaced by the
 * server's list.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AS_AchievementState : MonoBehaviour
{
    //--------------------------------------------------------
    //  Public variable
    //--------------------------------------------------------
    public bool loaded = false;
    public bool failed = false;
    
    /// <summary>
    /// True pops up a single completion dialog; false collects completion texts into completeMsg.
    /// </summary>
    public bool showMsg = false;

    /// <summary>
    /// Reset only by SetAchievement and not by ClientAchievementState, which ReConnecting calls, so
    /// the count carries across retries of one submission.
    /// </summary>
    public int retryCount = 0;

    public static AS_AchievementState instance;
    
    /// <summary>
    /// Holds the caller's list object itself, so the feature filtering below removes entries from
    /// the caller's list.
    /// </summary>
    public List<AS_AchievementDefine> newAchievement;
    public List<string> completeMsg;

    public static bool HideConnect = true;

    //--------------------------------------------------------
    //  Initial
    //--------------------------------------------------------

    public static void CreateUI()
    {
        if (instance == null)
        {
            GameObject go = new GameObject();
            go.name = "achievement state";
            instance = go.AddComponent<AS_AchievementState>();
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

    public static void SetAchievement(List<AS_AchievementDefine> list, bool msg = false)
    {
        if (instance == null)
        {
            CreateUI();
        }
        AS_Client.NewSeqNo();
        instance.showMsg = msg;
        instance.retryCount = 0;
        instance.newAchievement = list;
        // This overload gives a fresh empty list, which is filled only when msg is false.
        instance.completeMsg = new List<string>();
        instance.ClientAchievementState();
    }

    public static void SetAchievement(List<AS_AchievementDefine> list, List<string> completeMsg)
    {
        if (instance == null)
        {
            CreateUI();
        }
        AS_Client.NewSeqNo();
        // Completion texts always go into the caller's list with this overload.
        instance.showMsg = false;
        instance.retryCount = 0;
        instance.newAchievement = list;
        instance.completeMsg = completeMsg;
        instance.ClientAchievementState();
    }

    //------------------------------------------
    //  logic
    //------------------------------------------

    public void ClientAchievementState()
    {
        // Cleared on every attempt, including each retry started by ReConnecting.
        loaded = false;
        failed = false;

        AS_ConnectingMsgClass.Show();

        StartCoroutine(SendClientAchievementState());
    }

    IEnumerator SendClientAchievementState()
    {
        if (!AS_GlobalData.Instance.dailyAchievementEnabled)
        {
            // Entries with week other than -1 are dropped when daily achievements are off, and
            // bingo entries when TicTacToe is off. The loops run backwards so a removal never
            // shifts an index not yet visited.
            for (int i = newAchievement.Count - 1; i >= 0; --i)
            {
                if (newAchievement[i].week != -1)
                {
                    newAchievement.Remove(newAchievement[i]);
                }
            }
        }

        if (!AS_GlobalData.Instance.TicTacToeEnabled)
        {
            for (int i = newAchievement.Count - 1; i >= 0; --i)
            {
                if (newAchievement[i].bingo)
                {
                    newAchievement.Remove(newAchievement[i]);
                }
            }
        }

        // Nothing left to send: no request is made, and loaded is set with failed still false.
        if (newAchievement.Count == 0)
        {
            if (HideConnect)
                AS_ConnectingMsgClass.hide();

            loaded = true;
            yield break;
        }

        AS_ClientSetAchievement command = new AS_ClientSetAchievement();
        command.Execute(newAchievement);

        while (true)
        {
            yield return null;

            if (command.IsTimeout())
            {
                AS_ConnectingMsgClass.ReConnecting(ClientAchievementState);
                yield break;
            }

            if (command.CheckReply())
                break;
        }

        // Hidden before the parse check; a parse error shows the indicator again for the retry.
        if (HideConnect)
            AS_ConnectingMsgClass.hide();

        if (command.ParseError())
        {
            // On the third parse failure of one submission retryCount reaches 3, and the coroutine
            // stops with failed and loaded both set and no further retry.
            ++retryCount;
            if (retryCount >= 3)
            {
                AS_Log.Error("Achievement retry limit");
                failed = true;
                loaded = true;
                yield break;
            }
            AS_Log.Error("SendClientAchievementState: Parse Reply Fail");
            AS_ConnectingMsgClass.Show();
            AS_ConnectingMsgClass.ReConnecting(ClientAchievementState);
            yield break;
        } else if (command.result)
        {
            // The sent list is replaced by the server's list, which may be null, in which case no
            // message is produced.
            newAchievement = command.achievementList;

            if (newAchievement != null){
                if (showMsg)
                {
                    AS_AchievementDefine at = null;
                    // Scans from the end and stops at the first entry GetComplete returns, so at
                    // most one dialog appears; if that entry's text is empty, no dialog is shown
                    // yet the scan still stops.
                    for (int i = newAchievement.Count - 1; i >= 0; --i)
                    {
                        at = AS_AchievementsCheck.GetComplete(newAchievement[i].id, newAchievement[i].version);

                        if (at != null)
                        {
                            if (!String.IsNullOrEmpty(at.text))
                                AS_MessageDialogClass.Show(ST.sys(1251) + "\n" + at.text);

                            break;
                        }
                    }
                }
                else if(completeMsg != null)
                {
                    AS_AchievementDefine at = null;
                    // Every completed entry adds one text, its subject when present, otherwise its
                    // text, and nothing when both are empty.
                    for (int i = 0; i < newAchievement.Count; ++i)
                    {
                        at = AS_AchievementsCheck.GetComplete(newAchievement[i].id, newAchievement[i].version);

                        if (at != null)
                        {
                            if (!String.IsNullOrEmpty(at.subject))
                                completeMsg.Add(at.subject);
                            else if (!String.IsNullOrEmpty(at.text))
                                completeMsg.Add(at.text);
                        }
                    }
                }
            }
        }
        else
        {
            failed = true;

            if (String.IsNullOrEmpty(command.promptMsg))
                AS_MessageClass.Show("## Achievemnt update fail!");
            else
                AS_MessageClass.Show(command.promptMsg);

            AS_Log.Error("ERROR: SendClientAchievementState: promptMsg: " + command.promptMsg);

            // newAchievement still holds the sent list here, since it is replaced only on success.
            foreach (var ac in newAchievement)
                AS_Log.Error("Achievement sent: id:" + ac.id + ", v:" + ac.version + ", c:" + ac.curCount);

            foreach (var fail in command.FailList)
                AS_Log.Error("Failed Achievement: " + fail);
        }
        // Reached after success or a server-reported failure; a timeout or a retried parse error
        // ends the coroutine without it, leaving loaded false until a retry finishes.
        loaded = true;
    }
}
