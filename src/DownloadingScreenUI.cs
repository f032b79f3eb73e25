/*
 * Drives a download progress screen from BBundleManager events. While the object is enabled, its
 * handlers count started and finished downloads, refresh the labels and slider, and hide the
 * screen when all downloads finish.
 */
using System;
using UnityEngine;

public class DownloadingScreenUI : MonoBehaviour
{
	public UILabel DownloadingObjectLabel;
	public UILabel DownloadPercentLabel;
	public UISlider DownloadSlider;

	public int BundlesDownloaded;
	public int BundlesStarted;
	
	void OnEnable()
	{
		BundlesDownloaded = 0;
		BundlesStarted = 0;
		
		BBundleManager.Instance.AllDownloadsFinished += this.AllBundlesFinishedDownloading;
		BBundleManager.Instance.DownloadStarted += this.BundleDownloadStarted;
		BBundleManager.Instance.DownloadCompleted += this.BundleDownloadFinished;
		BBundleManager.Instance.DownloadPercentageChanged +=  this.BundleDownloadPercentChanged;
	}
	
	/// <summary>
	/// Mirrors OnEnable one for one, so repeated enable cycles do not stack duplicate handlers.
	/// </summary>
	void OnDisable()
	{
		BBundleManager.Instance.AllDownloadsFinished -= this.AllBundlesFinishedDownloading;
		BBundleManager.Instance.DownloadStarted -= this.BundleDownloadStarted;
		BBundleManager.Instance.DownloadCompleted -= this.BundleDownloadFinished;
		BBundleManager.Instance.DownloadPercentageChanged -= this.BundleDownloadPercentChanged;
	}
	
	void BundleDownloadStarted(object sender, EventArgs args)
	{
		BundlesStarted++;
		UpdateUI();
	}
	void BundleDownloadPercentChanged(object sender, EventArgs args)
	{
		UpdateUI();
	}
	void BundleDownloadFinished(object sender, EventArgs args)
	{
		BundlesDownloaded++;
	}
	void AllBundlesFinishedDownloading(object sender, EventArgs args)
	{
		// Deactivating the object triggers OnDisable, which removes all four handlers.
		this.gameObject.SetActive(false);
	}
	
	void UpdateUI()
	{
		if (DownloadingObjectLabel != null)
		{
			DownloadingObjectLabel.text = BBundleManager.Instance.DownloadingAsset;
		}
		if (DownloadPercentLabel != null)
		{
			// The label scales the value by 100 while the slider takes the raw value, so 0.25
			// shows as "25%".
			DownloadPercentLabel.text = (BBundleManager.Instance.DownloadPercent * 100) + "%";
		}
		if (DownloadSlider != null)
		{
			DownloadSlider.value = BBundleManager.Instance.DownloadPercent;
		}
	}
}
