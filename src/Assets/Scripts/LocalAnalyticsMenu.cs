using UnityEngine;
using System.Collections.Generic;
using Galretix.Framework.Util;

// LocalAnalyticsScene (the credits' hidden taps open it in debug builds): sends the sessions kept on the device to the local
// analytics server and reads them back, showing each line the calls report.
public class LocalAnalyticsMenu : MonoBehaviour {
	[SerializeField]
	private string serverURL = StatisticsManager.SERVER_URL;

	[SerializeField]
	private ScrollableTextArea textArea;

	private List<string> lines = new List<string>();
	private bool isCurrentSessionSaved = false;

	void Start() {
		Clear();
	}

	/*
	 * Sends the sessions not sent yet. The first upload of a visit saves the current session with them;
	 * the time spent here makes no session (LoadingManager does not save it either)
	 */
	public void OnTapUpload() {
		Clear();
		StatisticsManager.Instance.SendLocalSessionsToRemote(serverURL, !isCurrentSessionSaved, () => Show("Upload finished"), Show);
		isCurrentSessionSaved = true;
	}

	public void OnTapDownload() {
		Clear();
		StatisticsManager.Instance.GetLocalSessionsFromRemote(serverURL, OnSessionsDownloaded, Show);
	}

	public void OnTapBack() {
		Singleton<LoadingManager>.Instance.LoadLevel("MainMenu", 0f);
	}

	void OnSessionsDownloaded(List<StatisticsManager.AnalyticsData> sessions) {
		Show(sessions.Count + " session(s) downloaded");
		for (int i = 0; i < sessions.Count; i++) {
			StatisticsManager.AnalyticsData data = sessions[i];
			Show("Session " + (i + 1) + ": games " + data.TotalGameCount + " (won " + data.TotalGameWinCount + ", lost " + data.TotalGameLoseCount +
				", aborted " + data.TotalGameAbortCount + "), matches " + data.TotalMatchCount + ", rounds " + data.TotalRoundCount + ", app time " + data.TotalAppTime + " ms");
		}
	}

	void Clear() {
		lines.Clear();
		Show("Server: " + serverURL);
	}

	void Show(string line) {
		lines.Add(line);
		textArea.UpdateText(lines);
	}
}
