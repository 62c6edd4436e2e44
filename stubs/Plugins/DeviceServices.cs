// Stand-in for the device-service plug-ins (not the real notifications, Play services, GameJolt or SA.Common): popups print, Play services report their status.
using System;

// Namespaces the scripts only import.
namespace GameJolt.API { }
namespace GameJolt.API.Objects { }
namespace SA.Common.Pattern { }
namespace SA.Common.Models { }
namespace SA.Common.Animation { }

public class UM_NotificationController
{
	public static readonly UM_NotificationController Instance = new UM_NotificationController ();

	public void ShowNotificationPoup(string title, string text)
	{
		Console.WriteLine ("[popup] " + text);
	}

	public void CancelAllLocalNotifications()
	{
	}
}

public enum GP_PlayServicesStatus
{
	SERVICE_INVALID,
	SUCCESS
}

public class GooglePlayManager
{
	// What GetPlayServicesStatus reports; a test may set SERVICE_INVALID (and put it back).
	public static GP_PlayServicesStatus Status = GP_PlayServicesStatus.SUCCESS;

	public static readonly GooglePlayManager Instance = new GooglePlayManager ();

	public GP_PlayServicesStatus GetPlayServicesStatus()
	{
		return Status;
	}
}
