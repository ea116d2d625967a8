/*
 * One item button in the heart-item list. SetInfo fills it from the ticket data, a tap gives one
 * item through the owning AS_CharHeartItemClass, and a hold gives items repeatedly. Gives only
 * lower the local ItemCount; ValiHeart is then called once with the remaining count so the owner
 * can send the total used to the server.
 */
using UnityEngine;
using System.Collections;


public class AS_CharHeartItemButtonClass : MonoBehaviour {

	public MS_SlotIconClass SlotIcon;
	public GameObject Heart;
	public tk2dTextMesh tmCount;
	public tk2dTextMesh tmHeart;

	private int ItemID;
	private int ItemCount;
	private GameObject MainObject;

	private bool isHold;
	private float HoldTime;
	/// <summary>
	/// ButtonClick compares HoldTime with this, so releasing after a completed hold does not also
	/// count as a tap.
	/// </summary>
	private float HoldTimeMAX = 0.3f;

	public void SetInfo(int id, int heartPoint, bool lovely, GameObject mainObject)
	{
		ItemID = id;
		MainObject = mainObject;
		tmHeart.text = "+" + heartPoint;
		var data = AS_GlobalData.Instance.GetExGachaTicketData(id);
		tmCount.text = data.count.ToString();
		ItemCount = data.count;
		SlotIcon.SetTicketIcon(id, 0);
		Heart.SetActive(lovely);
	}

	public void ButtonDown()
	{
		if (ItemCount == 0)
		{
			AS_MessageClass.Show("no item");
			return;
		}
		StartCoroutine("ButtonHold");
	}
	
	IEnumerator ButtonHold()
	{
		// A second press while a hold is running does not start another repeat loop.
		if (isHold) yield break;
		isHold = true;
		HoldTime = 0;
		do
		{
			yield return null;
			if (!isHold)
			{
				yield break;
			}
			
			// Each frame adds at most 0.07 s, so a 0.5 s stall counts as 0.07 and a single hitch
			// cannot complete the hold.
			HoldTime += (Time.deltaTime < 0.07f) ? Time.deltaTime : 0.07f;
		} while (HoldTime <= HoldTimeMAX);
		
		bool use = false;
		do
		{
			// Only the first give in a hold shows an error message; later failures just end the
			// loop.
			if (MainObject.GetComponent<AS_CharHeartItemClass>().GiveItem(ItemID, ItemCount, !use))
			{
				ItemCount--;
				use = true;
				tmCount.text = ItemCount.ToString();
			}
			else break;
			yield return new WaitForSeconds(0.75f);
		} while (ItemCount > 0 && isHold);
		
		// ValiHeart runs once for the whole batch rather than once per item.
		if (use)
		{
			MainObject.GetComponent<AS_CharHeartItemClass>().ValiHeart(ItemID, ItemCount);
		}
	}
	
	public void ButtonUp()
	{
		isHold = false;
	}

	public void ButtonClick()
	{
		if (HoldTime > HoldTimeMAX)
			return;
		
		isHold = false;
		HoldTime = 0;
		
		if (MainObject.GetComponent<AS_CharHeartItemClass>().GiveItem(ItemID, ItemCount, true))
		{
			ItemCount--;
			tmCount.text = ItemCount.ToString();
			
			MainObject.GetComponent<AS_CharHeartItemClass>().ValiHeart(ItemID, ItemCount);
		}
	}

	public void Vali(int id, int count)
	{
		if (ItemID == id)
		{
			ItemCount = count;
			tmCount.text = ItemCount.ToString();
		}
	}

}
