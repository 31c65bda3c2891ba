/*
 * Shows download progress for the mandatory asset bundles, then moves the player on once they
 * finish. OnShowBegin subscribes to the manager's completion event and OnUnfocused unsubscribes,
 * so the handler runs only while the window is active. Each frame Update copies the manager's
 * progress into the slider. On completion the window hides itself, opens player selection and
 * initializes audio.
 */
using com.cyvonex.Client.AssetBundles;
using com.cyvonex.Client.Components;
using com.cyvonex.Client.UI.Screens;
using com.cyvonex.Shared.UI;
using UnityEngine;

public class WindowLoadingAssetBundles : BaseWindow
{
    public UILabel MessageLabel;
    public UISlider ProgressSlider;

    public override WindowType WindowType
    {
        get
        {
            return WindowType.WindowLoadingAssetBundles;
        }
    }

    public override bool? ShowTopMenuBar
    {
        get
        {
            return false;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        // The slider starts empty so it never shows a stale value before Update first polls the
        // manager.
        this.ProgressSlider.value = 0;
    }

    public override void OnShowBegin()
    {
        base.OnShowBegin();

        AssetBundleManager.OnMandatoryBundlesDownloadCompleted += MandatoryBundlesDownloaded;
    }

    public override void OnUnfocused()
    {
        base.OnUnfocused();

        AssetBundleManager.OnMandatoryBundlesDownloadCompleted -= MandatoryBundlesDownloaded;
    }

    void Update()
    {
        if (ProgressSlider.isActiveAndEnabled)
        {
            // Polling happens only while the slider is active and enabled, so a hidden window
            // stops reading progress.
            ProgressSlider.value = AssetBundleManager.GetDownloadProgressForMandatoryBundles();
        }
    }

    private void MandatoryBundlesDownloaded()
    {
        GameController.Instance.GUI.Hide(this.WindowType);
        GameController.Instance.WindowChoosePlayerShow();

        GameController.Instance.InitializeAudio();
    }
}
