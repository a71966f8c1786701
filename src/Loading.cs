/*
 * Loads a scene by build index in the background, holding activation back while a percentage label
 * climbs by at most one point per frame. Once the label reaches 100 the scene is allowed to
 * activate. All of this starts in OnEnable, so the caller must set the scene index first and then
 * activate the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class Loading : MonoBehaviour
{
    /// <summary>
    /// Build index to load. MenuManager sets it before calling SetActive(true), because OnEnable
    /// reads it right away.
    /// </summary>
    public int scene;
    public Text progressText;

    private AsyncOperation op;
    /// <summary>
    /// Percentage shown on screen. It moves toward toProgress by one step per Update.
    /// </summary>
    private int displayProgress;
    private int toProgress;

    private bool isLoading;

    private void Start()
    {
       
    }

    private void Update()
    {
        if (isLoading)
        {
            // While allowSceneActivation is false, Unity's load progress stops at 0.9, so 0.9 is
            // treated as fully loaded.
            if (op.progress < 0.9f)
            {
                // For example, progress 0.45 gives a target of 45, and the label climbs toward it
                // one point per frame.
                toProgress = (int)(op.progress * 100);
                if (displayProgress < toProgress)
                {
                    displayProgress += 1;
                    SetLoadingPercentage(displayProgress);
                }
            }
            else
            {
                toProgress = 100;
                SetLoadingPercentage(displayProgress);
                if (displayProgress < toProgress)
                {
                    displayProgress += 1;
                    SetLoadingPercentage(displayProgress);
                }

                // At 60 fps the label needs at least about 100 frames to go from 0 to 100, so
                // there is a short minimum wait even for fast loads.
                if (displayProgress >= 100)
                {
                    op.allowSceneActivation = true;
                    isLoading = false;
                }
            }

        }
    }

    void OnEnable()
    {
        
        SoundManage.Instance.StopBGM();
        SetLoadingPercentage(displayProgress);

        op = Application.LoadLevelAsync(scene);
        op.allowSceneActivation = false;

        isLoading = true;
    }

    private void SetLoadingPercentage(int progress)
    {
        progressText.text = progress + "%";
    }

}
