/*
 * Initializes the notification manager first, then schedules one return reminder titled with the
 * product name whenever this component wakes.
 */
using UnityEngine;
using UTNotifications;

public class NotificationHandler : MonoBehaviour
{

	// Use this for initialization
	void Awake ()
    {
        Manager.Instance.Initialize(false, 0, false);
        
        Manager.Instance.ScheduleNotification(86400, ProjectSelector.instance.ProductName, "Come back and play exciting levels?", 1, null, null, -1);
    }

}
