/*
 * Schedules Android local reminders from remote config. Each LocalNotificationSlots value maps to
 * a key such as "1-day", and that one key selects both the config section holding message, action
 * and enabled and the delay before the reminder fires. enable cancels everything and reschedules
 * the enabled slots, while disable only cancels.
 */
using System;
using UnityEngine;

public static class LocalNotifications
{
    /// <summary>
    /// Schedules the reminder of each enabled slot, replacing any scheduled before.
    /// </summary>
    public static void enable()
    {
        disable();
        // Goes through every enum value, NULL_VALUE included; that one has no key, so it reads an
        // empty Properties rather than a config section.
        foreach (LocalNotificationSlots slot in Enum.GetValues(typeof(LocalNotificationSlots)))
        {
            if (slotIsEnabled(slot))
                EtceteraAndroid.scheduleNotification(getSecondsForSlot(slot), getActionForSlot(slot), getMessageForSlot(slot));
        }
    }
    public static void disable()
    {
        EtceteraAndroid.cancelAllNotifications();
    }

    // The delay is read from the slot's key: "12-hours" is 12 hours, "2-days" 48.
    private static long getSecondsForSlot(LocalNotificationSlots slot)
    {
        string[] parts = getKeyForSlot(slot).Split('-');
        // Example: "12-hours" splits into 12 and "hours", giving 12 * 3600 = 43200 seconds;
        // "7-days" gives 7 * 86400 = 604800. Any unit not starting with "hour" counts as days.
        return long.Parse(parts[0]) * (parts[1].StartsWith("hour") ? 3600 : 86400);
    }

    // Config data getters
    private static Properties getTargetNotifcationConfig(LocalNotificationSlots slot)
    {
        var config      = RemoteConfig.instance.Get("config");
        var notifConfig = config.GetProperties("notifications");
        // A missing notifications section, or a slot with no key, yields an empty Properties
        // instead of null.
        if(notifConfig == null) return new Properties();

        var slotTarget  = getKeyForSlot(slot);
        if(slotTarget == null) return new Properties();
        
        // For a key absent from the section this returns whatever GetProperties gives for a
        // missing entry; getEnabledForSlot checks that for null.
        return notifConfig.GetProperties(slotTarget);
    }
    public static string getMessageForSlot(LocalNotificationSlots slot)
    {
        var config  = getTargetNotifcationConfig(slot);
        return config.GetString("message");
    }
    public static string getActionForSlot(LocalNotificationSlots slot)
    {
        var config  = getTargetNotifcationConfig(slot);
        return config.GetString("action");
    }
    public static bool getEnabledForSlot(LocalNotificationSlots slot)
    {
        var config = getTargetNotifcationConfig(slot);
        // A slot stays off unless its config has an explicit enabled entry.
        if (config == null) return false;
        if (config.ContainsKey("enabled"))
            return config.GetBool("enabled");
        return false;
    }

    // Slot determination
    public static bool slotIsEnabled( LocalNotificationSlots slot ) {
        return getEnabledForSlot( slot );
    }

    /// <summary>
    /// These strings are both config keys and the source of the delay in getSecondsForSlot, so they
    /// have to keep the number-hyphen-unit form.
    /// </summary>
    public static String getKeyForSlot(LocalNotificationSlots slot) {
        switch (slot) {
            case LocalNotificationSlots.TwelveHours:
                return "12-hours";
            case LocalNotificationSlots.OneDay:
                return "1-day";
            case LocalNotificationSlots.TwoDays:
                return "2-days";
            case LocalNotificationSlots.ThreeDays:
                return "3-days";
            case LocalNotificationSlots.SevenDays:
                return "7-days";
            case LocalNotificationSlots.FourteenDays:
                return "14-days";
            case LocalNotificationSlots.ThirtyDays:
                return "30-days";
            case LocalNotificationSlots.NULL_VALUE:
            default:
                return null;
        }
    }

    public enum LocalNotificationSlots {

        TwelveHours = 0,
        OneDay = 1,
        TwoDays = 2,
        ThreeDays = 3,
        SevenDays = 4,
        FourteenDays = 5,
        ThirtyDays = 6,
        NULL_VALUE = 7
	}
}
