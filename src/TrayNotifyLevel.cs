/*
 * Three tray display modes, differing in which of icon and notifications show.
 */
namespace Foundation
{
    public enum TrayNotifyLevel
    {
        OnlyShowNotifications,
        HideIconAndNotifications,
        ShowIconAndNotifications,
    }
}
