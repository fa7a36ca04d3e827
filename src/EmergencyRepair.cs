/*
 * Handles the emergency repair offer: watching a reward video repairs the ship, while closing the
 * offer kills the player.
 */
using UnityEngine;
using WelbeVel.Ads;
using WelbeVel.Analytics;
using WelbeVel.UI;

public class EmergencyRepair : MonoBehaviour 
{
	public void WatchAd()
	{
		VideoAdHandler.Instance.ShowRewardVideo(OnAdComplete);
	}

	void OnAdComplete()
	{
        // Runs only as the ad's completion callback; it logs the reward, turns off the
        // advertisement flag and closes this menu.
        AnalyticsManager.CreateEvent("VideoRewards", "Endless Emergency Repair");

        LoadInScenes.Instance.ShowAdvertisement = false;
        EventManager.EmergencyRepairShip();
        MenuManager.Instance.CloseMenu("EmergencyRepair");
	}

	public void Close()
	{
        EventManager.PlayerKilled();
        MenuManager.Instance.CloseMenu("EmergencyRepair");
		
		// Plays the death effect only if a player health component exists in the scene.
		PlayerHealth playerHealth = GameObject.FindObjectOfType<PlayerHealth>();
		if(playerHealth != null)
		{
			playerHealth.PlayDeath();
		}
	}
}
