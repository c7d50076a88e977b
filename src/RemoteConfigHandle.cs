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
        // Ready only turns true on a server update; a cached or failed response leaves it false so
        // GetSettings can still time out.
        Ready = wasUpdatedFromServer;

        if (Ready) {
            // Without a server value the review flag defaults to true.
            InReview = RemoteSettings.GetBool("OpenKey", true);
            RankLv = RemoteSettings.GetString("RankLv", string.Empty);

            Debug.Log($"RemoteConfigHandle.InReview:{InReview}");

            OnResponsed?.Invoke();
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
        }
    }

    public static void RegisterCallback(System.Action action) {
        Debug.Log($"RemoteConfigHandle.Ready:{Ready}");
        if (Ready) {
            action.Invoke();
        } else {
            // Callbacks added here run once Ready is set, from either the server handler or the
            // timeout.
            OnResponsed += action;
        }
    }
}
