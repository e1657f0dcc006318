using UnityEngine;
using System;
using System.Text;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

/// <summary>
/// Saves and loads the serialized profile in cloud slot 0. The service may answer from inside
/// UpdateState and LoadState, so the busy flags are set before each call.
/// </summary>
public class CloudManager : OnStateLoadedListener {
	
	public bool NowSaving;
	public bool NowLoading;
	public string HJ_GameData = string.Empty;
	public string SystemMsg = string.Empty;
	
	private const int slot = 0;
	
	public void SaveState(string data) {
		NowSaving = true;
		SystemMsg = "Cloud: saving...";
		((PlayGamesPlatform)Social.Active).UpdateState(slot, Encoding.UTF8.GetBytes(data), this);
	}
	
	public void LoadState() {
		NowLoading = true;
		SystemMsg = "Cloud: loading...";
		((PlayGamesPlatform)Social.Active).LoadState(slot, this);
	}
	
	public void OnStateLoaded(bool success, int slot, byte[] data) {
		if (success && data != null) {
			HJ_GameData = Encoding.UTF8.GetString(data);
			SystemMsg = "Cloud: loaded";
		} else {
			HJ_GameData = string.Empty;
			SystemMsg = success ? "Cloud: no data" : "Cloud: error";
		}
		NowLoading = false;
	}
	
	// Keeps the save with the larger CLOUD_KEY; the local one on a tie.
	public byte[] OnStateConflict(int slot, byte[] localData, byte[] serverData) {
		if (CloudKey(serverData) > CloudKey(localData)) {
			return serverData;
		}
		return localData;
	}
	
	public void OnStateSaved(bool success, int slot) {
		SystemMsg = success ? "Cloud: saved" : "Cloud: error";
		NowSaving = false;
	}
	
	// CLOUD_KEY is the first ':' field, a number of ticks.
	private long CloudKey(byte[] data) {
		return Convert.ToInt64(Encoding.UTF8.GetString(data).Split(':')[0]);
	}
}
