// Stand-in for the UTNotifications push/local notification plug-in: the manager accepts every call
// and does nothing; a test raises the plug-in's events through the two Simulate methods.
using System;
using System.Collections.Generic;

namespace UTNotifications
{
	public class ReceivedNotification
	{
		public string title;
		public string text;

		public ReceivedNotification(string title, string text)
		{
			this.title = title;
			this.text = text;
		}
	}

	public class Manager
	{
		public delegate void OnSendRegistrationIdHandler(string providerName, string registrationId);

		static Manager instance;
		public static Manager Instance { get { return instance ?? (instance = new Manager()); } }

		public event OnSendRegistrationIdHandler OnSendRegistrationId;
		public event Action<ReceivedNotification> OnNotificationClicked;
		public event Action<IList<ReceivedNotification>> OnNotificationsReceived;

		public bool Initialize(bool willHandleReceivedNotifications, int startId = 0, bool incrementalId = false)
		{
			return true;
		}

		public void SetNotificationsEnabled(bool enabled) { }
		public void SetBadge(int bandgeNumber) { }
		public void CancelAllNotifications() { }
		public void HideAllNotifications() { }
		public void HideNotification(int id) { }

		public void SimulateReceived(IList<ReceivedNotification> notifications, ReceivedNotification clicked = null)
		{
			OnNotificationsReceived?.Invoke(notifications);
			if (clicked != null)
				OnNotificationClicked?.Invoke(clicked);
		}

		public void SimulateRegistration(string providerName, string registrationId)
		{
			OnSendRegistrationId?.Invoke(providerName, registrationId);
		}
	}
}
