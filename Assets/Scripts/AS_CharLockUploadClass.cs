/*
 * UpdateLoad creates a bare GameObject that carries this component, and Start sends
 * AS_ClientUpdateCharLockList. On success the global lock and unlock dirty sets are cleared. In
 * every ending the object destroys itself.
 */
using UnityEngine;
using System.Collections;

public class AS_CharLockUploadClass : MonoBehaviour {

	private int retryCount;

	// Use this for initialization
	void Start () {

		ClientUpdateLoad();
	}

	public static void UpdateLoad()
	{
		GameObject ui = new GameObject();
		ui.name = "CharLockUpload";
		ui.AddComponent<AS_CharLockUploadClass>();
	}

	void ClientUpdateLoad()
	{
		StartCoroutine(coClientUpdateLoad());
	}
	
	IEnumerator coClientUpdateLoad()
	{
		AS_ClientUpdateCharLockList command = new AS_ClientUpdateCharLockList();
		
		command.Execute();
		do
		{
			yield return null;
			if (command.IsTimeout())
			{
				// Timeouts and parse errors share one counter, so at most four attempts are made
				// in total.
				retryCount++;
				
				if (retryCount <= 3 ) ClientUpdateLoad();
				else Destroy(gameObject);
				
				yield break;
			}
		} while (!command.CheckReply());
		
		if (command.ParseError())
		{
			AS_Log.Error("Parse Reply Fail");
			retryCount++;
			
			if (retryCount <= 3 ) ClientUpdateLoad();
			else Destroy(gameObject);
			
			yield break;
		}
		
		if (command.result)
		{
			AS_GlobalData.Instance.charLockDirty.Clear();
			AS_GlobalData.Instance.charUnlockDirty.Clear();
		}

		Destroy(gameObject);
	}
}
