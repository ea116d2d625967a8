using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UTNotifications;

/// <summary>
/// Singleton that survives scene loads; it wraps the UTNotifications manager and sends the device
/// token to the game server.
/// </summary>
public class AS_PushMsgManager : MonoBehaviour
{
	#region Push Constant Variable

	/// <summary>
	/// Provider codes sent to the server with the token.
	/// </summary>
	protected const int GOOGLE_PUSH = 1;
	protected const int IPHONE_PUSH = 2;
	protected const int AMAZON_PUSH = 3;


	// Notification Id for Adding Local Notification
	protected const int LocalNotificationId = 1;

	// Notification Id for Adding Scheduled Notification
	protected const int ScheduledNotificationId = 2;

	// Notification Id for Adding Repeating Notification
	protected const int RepeatingNotificationId = 3;

	// Notification Id for Adding Push Notification
	protected const int PushNotificationId = 4;

	#endregion

	#region Maltiplatform Client 
	// store first plugin init
	public bool	initOK = false;

	// store push provider name
	public string	providerName;

	// store push provider ID
	// 1:android, 2:ios
	public int		providerID;

	// store push RegistrationId, its uniquie
	public string	registrationId;


	#endregion

	private static AS_PushMsgManager instance;

	/// <summary>
	/// create singleton's manager
	/// </summary>
	public static AS_PushMsgManager Instance 
	{
		get 
		{
			if (instance == null) 
			{
				// An instance already in the scene is reused before a new object is created.
				instance = (AS_PushMsgManager)FindObjectOfType(typeof(AS_PushMsgManager));
				if(!instance)
				{
					GameObject instanceManager = new GameObject();	
					instanceManager.name = "AS_PushMsgManager";
					instance = (AS_PushMsgManager)instanceManager.AddComponent(typeof(AS_PushMsgManager));	
				}
			} 

			return instance;
		}
	}

	void Awake()
	{
		// A second copy destroys its whole GameObject, so only the first instance keeps the
		// callbacks and persists.
		if (instance != null && this != instance)
		{
			Destroy(this.gameObject);
		}
		else
		{
			DontDestroyOnLoad(this.gameObject);
			instance = this;
		}
	}

	void Start () 
	{
		AS_Log.Warning("AS_PushMsgManager.Start");


		// Register a callback handler for receiving the RegId 
		Manager.Instance.OnSendRegistrationId += SendRegistrationId;

		// Register a callback handler for receiving the notification when it is clicked.
		Manager.Instance.OnNotificationClicked += OnNotificationClicked;

        // register a callback handler to be notified when notifications are received
        Manager.Instance.OnNotificationsReceived += OnNotificationsReceived;

	}


	/// <summary>
	/// init Malti push notification manager.
	/// </summary>
	public void Initialize ()
	{
		// initOK is set only when the plugin reports success, so a failed Initialize can be called
		// again.
		if( initOK )
		{
			AS_Log.Warning("AS_PushMsgManager::Initialize: Aready init, return");
			return;
		}

		AS_Log.Warning("AS_PushMsgManager::Initialize");

		Manager notifications = Manager.Instance;


		bool initRet = notifications.Initialize(true, 0, false);
		UnityEngine.Debug.Log("UTNotifications Initialize: " + initRet);

		if(initRet)
		{
			initOK = true;

			// Update the Badge Icon
			notifications.SetBadge (0);

			// Initialize and Enable Notifications
			SetNotificationsEnabled (true);
		}
	}

	// Use this to cancel all notifications
	public void CancelAll ()
	{
		UTNotifications.Manager.Instance.CancelAllNotifications();

		// Update the Badge Icon
		UTNotifications.Manager.Instance.SetBadge(0);

		// Clear received notifications list
		m_receivedNotifications.Clear();
	}

	// Use this to enable/disable notification to device notification bar.
	public void SetNotificationsEnabled (bool enabled)
	{
		UTNotifications.Manager.Instance.SetNotificationsEnabled(enabled);
	}

	// Use this to hide a specific notification. passed id must be one of the following
	// LocalNotificationId, ScheduledNotificationId, RepeatingNotificationId, PushNotificationId
	public void HideNotification (int id)
	{
		UTNotifications.Manager.Instance.HideNotification(id);
	}

	// Use this to hide all notifications
	public void HideAll ()
	{
		UTNotifications.Manager.Instance.HideAllNotifications();

		// Clear received notifications list
		m_receivedNotifications.Clear();
	}

	#region Private/Protected Variable

	// Keep track of last clicked notification
	private UTNotifications.ReceivedNotification m_clickedNotification = null;

	// This list will hold list of received notifications while the app is in foreground.
	private List<UTNotifications.ReceivedNotification> m_receivedNotifications = new List<UTNotifications.ReceivedNotification>();

	#endregion

	#region Register Callback function


	protected void SendRegistrationId(string providerName, string registrationId)
	{
		UnityEngine.Debug.LogWarning("SendRegistrationId: providerName: " + providerName + ", registrationId: " + registrationId);
		StartCoroutine(_SendRegistrationId(providerName,registrationId));
	}

	protected IEnumerator _SendRegistrationId(string _providerName, string _registrationId)
	{
		// Any platform other than Android reports IPHONE_PUSH.
		if (Application.platform == RuntimePlatform.Android)
		{
			providerID = GOOGLE_PUSH;
		}
		else
		{
			providerID = IPHONE_PUSH;
		}
		// These fields must be set before ClientRegisterToken, because the send and every retry
		// read them.
		providerName = _providerName;
		registrationId = _registrationId;

		AS_Log.Warning("_SendRegistrationId: providerName: "+_providerName +", providerID: " + providerID +", registrationId: " + registrationId);

		AS_Client.NewSeqNo();

		ClientRegisterToken();

		// Nothing yields before this, so the whole body runs in the same frame as StartCoroutine.
		yield break;
	}

	/// <summary>
	/// click push msg, callback OnNotificationClicked.
	/// </summary>
	/// <param name="notification">Notification.</param>
	protected void OnNotificationClicked(UTNotifications.ReceivedNotification notification)
	{
		// Track last clicked notification
		m_clickedNotification = notification;
	}

	/// <summary>
	/// On Notifications Receive, callback OnNotificationsReceived.
	/// </summary>
	/// <param name="receivedNotifications">Received notifications.</param>
	protected void OnNotificationsReceived(IList<UTNotifications.ReceivedNotification> receivedNotifications)
	{
		// Each notification is shown as its own on-screen message.
		foreach(UTNotifications.ReceivedNotification notification in receivedNotifications)
		{
			AS_Log.Warning("OnNotificationsReceived: title:" +  notification.title);
			AS_Log.Warning("OnNotificationsReceived: text:" +  notification.text);



			//if need to push msg in screen, recom to use this. ex:double device in game ,notice msg.
			AS_MessageClass.Show(notification.title + " " +notification.text);
	
		}
	}

	#endregion

	#region Maltiplatform Client Register token functions

	// some one call this function,then into SendClientRegisterToken command.
	public void ClientRegisterToken ()
	{
		StartCoroutine (SendClientRegisterToken ());
	}

	/// <summary>
	/// Sends the Register Client's token to Malti platform server base on ClientSetPushToken.
	/// </summary>
	private	IEnumerator SendClientRegisterToken()
	{

		AS_ClientSetPushToken command = new AS_ClientSetPushToken();
		
		command.Execute(providerName, providerID, registrationId);
		

		// Polls once per frame. Timeout is tested before the reply, so a timeout in the same frame
		// wins.
		while(true)
		{
			yield return null;
			
			// 超時的話就再連線
			if( command.IsTimeout() )
			{
				
				// The retry restarts the whole send with the current field values. This coroutine
				// ends here.
				AS_ConnectingMsgClass.ReConnecting(
					delegate{ ClientRegisterToken(); },
					null
					);
				
				yield break;
			}
			
			// 等待伺服器回覆
			if( command.CheckReply() == true )
			{
				break;
			}
		}

		// Checked only after a reply has arrived.
		if( command.ParseError() == true )
		{
			AS_Log.Error("Parse Reply Fail");
			AS_ConnectingMsgClass.Show();
			// 如果有問題的話就再連線
			AS_ConnectingMsgClass.ReConnecting(
				delegate{ ClientRegisterToken(); },
				null
				);
			yield break;
		}
		
		// 成功
		if( command.result == true )
		{
			AS_Log.Error("Register OK");
		}
		else
		{
			AS_Log.Error("Register Fail");
			
			// A rejected token shows the server's prompt and is not retried.
			AS_MessageDialogClass.Show(
				command.promptMsg,
				null, null, true);
		}
	}
	#endregion

	public void DebugUpdate ()
	{
		AS_Log.Warning("Push...");
	}
}
