/*
 * A menu entry for one exchange shop. SetInfo fills in the icon and name, keeps the main object,
 * and shows an end-time countdown only for limited shops. A click then asks
 * MS_GiftExchangeMainClass on that object to open this entry's TableID.
 */
using UnityEngine;
using System;
using System.Collections;

public class MS_GiftExchangeMenuButtonClass : MonoBehaviour
{
    public int TableID;
    public MS_SlotIconClass IconType;
    public TextMesh ShopName;
    public TextMesh EndTime;

    private GameObject MainObject;


    public void SetInfo(MS_GiftExchangeDefine data, GameObject mainObject)
    {
        MainObject = mainObject;

        TableID = data.id;

        IconType.SetItemIcon(data.icon);

        ShopName.text = data.name;
        
        DateTime st, ed;
        DateTime.TryParseExact(data.startTime, "d-M-yyyy H:m:s", null,  System.Globalization.DateTimeStyles.None, out st);
        DateTime.TryParseExact(data.endTime, "d-M-yyyy H:m:s", null,  System.Globalization.DateTimeStyles.None, out ed);


        // The end label is hidden when the start and end strings are equal or the shop runs 360
        // days or more. For example, a 400-day span hides it, while a 7-day span shows a
        // countdown.
        EndTime.gameObject.SetActive((data.startTime == data.endTime || (ed-st).TotalDays >= 360) ? false : true);
        if (EndTime.gameObject.activeSelf)
        {
            StartCoroutine(UpdateTime(ed));
        }
    }
    
    /// <summary>
    /// Does nothing until SetInfo has supplied the main object.
    /// </summary>
    void ButtonClick()
    {
        if (MainObject != null)
        {
            MainObject.GetComponent<MS_GiftExchangeMainClass>().ShowTable(TableID);
        }
    }
    
    /// <summary>
    /// Once a second, shows the time left until ed in the largest whole unit above zero, measured
    /// against server-adjusted time. When ed passes, it shows the ended message and stops.
    /// </summary>
    IEnumerator UpdateTime(DateTime ed)
    {
        bool loop = true;
        do
        {
            DateTime TimeNow = DateTime.Now.AddSeconds(-1 * AS_GlobalData.Instance.serverTSOffset);
            if (TimeNow < ed)
            {
                TimeSpan t = ed - TimeNow;

                if ((int)t.TotalDays > 0)
                {
                    EndTime.text = string.Format(ST.sys(31), ed, (int) t.TotalDays);
                }
                else if ((int) t.TotalHours > 0)
                {
                    EndTime.text = string.Format(ST.sys(32), ed, (int) t.TotalHours);
                }
                else if ((int) t.TotalMinutes > 0)
                {
                    EndTime.text = string.Format(ST.sys(33), ed, (int) t.TotalMinutes);
                }
                else
                {
                    EndTime.text = string.Format(ST.sys(34), ed, (int) t.TotalSeconds);
                }
            }
            else
            {
                EndTime.text = string.Format(ST.sys(9065), ed);
                break;
            }
            
            yield return new WaitForSeconds(1f);
        } while (loop);
    }
}
