/*
 * Schedules local reminder notifications when the app is paused and clears them when it resumes.
 * Each reminder has a fixed id and takes its text, title and time from a PushCtrl entry under its
 * own key. The offline reminder is sent on every pause once data is loaded, and the others only
 * when the matching saved game state allows it.
 */
using UnityEngine;

public class NotificationUtils : MonoBehaviour
{
    /// <summary>
    /// 允许单位离线时通知
    /// </summary>
    /// <param name="id"></param>
    /// <param name="message"></param>
    /// <param name="title"></param>
    /// <param name="ms"></param>
    /// <param name="isRepeatDay"></param>
    public static void NotificationMessage(int id, string message, string title, long ms, bool isRepeatDay)
    {
        // Passes id, ms, title and message on to LocalNotification.SendNotification together with
        // a fixed reddish colour and fixed values for the remaining options.
        LocalNotification.SendNotification(id, ms, title, message, new Color32(0xff, 0x44, 0x44, 255), null, true, true, true, "", null, "default");
    }

    private void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            // Nothing is scheduled until the saved data is loaded, nor while PushCtrl is missing
            // or empty.
            if (StorageManager.Instance.storage != null)
            {
                if (GameConst.Instance.PushCtrl == null || GameConst.Instance.PushCtrl.Count == 0)
                    return;

                NotificationMessage(2, GameConst.Instance.PushCtrl["offline"].font, GameConst.Instance.PushCtrl["offline"].title, GameConst.Instance.PushCtrl["offline"].time, false);

                // The sign-in reminder goes out only while canNotSignIn is false.
                if (StorageManager.Instance.storage.canNotSignIn == false)
                {
                    NotificationMessage(1, GameConst.Instance.PushCtrl["sign"].font, GameConst.Instance.PushCtrl["sign"].title, GameConst.Instance.PushCtrl["sign"].time, false);
                }

                // This needs the novice sign-in still open and gateLevel above the unlock level of
                // the current novice reward day; for example, an unlock level of 5 needs a
                // gateLevel of 6 or more.
                if (StorageManager.Instance.storage.canNotSignInNovices == false && StorageManager.Instance.storage.gateLevel > (NovicesRewardManager.Instance.GetDayRewardData(StorageManager.Instance.storage.novicesRewardDayCount).unlockGateLevel))
                {
                    NotificationMessage(3, GameConst.Instance.PushCtrl["skin"].font, GameConst.Instance.PushCtrl["skin"].title, GameConst.Instance.PushCtrl["skin"].time, false);
                }

                // True while count is below the number of awards; for example, 5 awards allow a
                // count of 0 to 4.
                if (DiamondAwardManager.Instance.count <= DiamondAwardManager.Instance.awardArray.Length - 1)
                {
                    NotificationMessage(4, GameConst.Instance.PushCtrl["diamond"].font, GameConst.Instance.PushCtrl["diamond"].title, GameConst.Instance.PushCtrl["diamond"].time, false);
                }

                if (TaskManager.Instance.IsCanGetTask())
                {
                    NotificationMessage(5, GameConst.Instance.PushCtrl["mission"].font, GameConst.Instance.PushCtrl["mission"].title, GameConst.Instance.PushCtrl["mission"].time, false);
                }

                // The turntable reminder goes out only while spins remain.
                if (StorageManager.Instance.storage.DialCount > 0)
                {
                    NotificationMessage(6, GameConst.Instance.PushCtrl["turntable"].font, GameConst.Instance.PushCtrl["turntable"].title, GameConst.Instance.PushCtrl["turntable"].time, false);
                }
            }
        }
        else
        {
            // On resume the reminders are cleared, so each pause schedules a fresh set.
            LocalNotification.ClearNotifications();
        }
    }

}
