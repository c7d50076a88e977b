using System.Collections;
using UnityEngine;
using UnityEngine.Android;

public class RemoteConfigHandle {
    public static bool Ready { get; private set; }
    public static bool InReview { get; private set; }
    public static string RankLv { get; private set; }

    private static System.Action OnResponsed;

    public RemoteConfigHandle() {
        RemoteSettings.Completed += HandleRemoteSettings;
    }

    private void HandleRemoteSettings(bool wasUpdatedFromServer, bool settingsChanged, int serverResponse) {
        // Ready only turns true on a server update; a cached or failed response leaves it as it was,
        // so GetSettings can still time out and a timeout's release stands.
        Ready |= wasUpdatedFromServer;

        if (wasUpdatedFromServer) {
            // Without a server value the review flag defaults to true.
            InReview = RemoteSettings.GetBool("OpenKey", true);
            RankLv = RemoteSettings.GetString("RankLv", string.Empty);

            Debug.Log($"RemoteConfigHandle.InReview:{InReview}");

            OnResponsed?.Invoke();
            OnResponsed = null;
        }
    }

    public IEnumerator GetSettings(float startTime, float timeout) {
        while (!Ready && (Time.time - startTime) < timeout) yield return null;

        // On timeout, callers are released with InReview forced true, so the game never waits
        // longer than the timeout.
        if (!Ready) {
            Ready = true;
            InReview = true;
            OnResponsed?.Invoke();
            OnResponsed = null;
        }
    }

    public static void RegisterCallback(System.Action action) {
        Debug.Log($"RemoteConfigHandle.Ready:{Ready}");
        if (Ready) {
            action.Invoke();
        } else {
            // Callbacks added here run once, when Ready is set, from either the server handler or the
            // timeout.
            OnResponsed += action;
        }
    }
}
