/*
 * Shows one task row from itemModel. Refresh copies the name, the info text, an optional action
 * button and a target progress fraction from the model, and Update then shows either a loading bar
 * or a progress slider each frame, easing the slider toward that target. Refresh must run again
 * whenever the model changes, because Update only animates what Refresh last computed.
 */
using Assets.Scripts.Models;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Components.TaskList
{
public class TaskComponent : MonoBehaviour
{
    public TaskItemModel itemModel;
    public Text TaskName;
    public Text InfoText;
    public Button TaskButton;

    [SerializeField]
    private CanvasGroup _loadingBarCanvasGroup;

    [SerializeField]
    private GameObject _progressBar;
    
    [SerializeField]
    private Slider _progressBarSlider;

    private float _taskProgress = 0f;
    private float _taskProgressTarget = 0f;
    private float _referenceWidth = 0f;
    // Use this for initialization
    void Start () {
        _taskProgress = 0f;
    }
	
	// Update is called once per frame
	void Update ()
    {
        // A null itemModel makes this lifted comparison false, so the loading bar shows instead of
        // an exception being thrown.
        if (itemModel?.ValueMax > 0)
        {
            EnableProgressBar();
            // Closes part of the remaining gap each frame. At 60 fps the factor is about 0.13, so
            // a move from 0 toward 0.75 reaches about 0.1 after one frame. Mathf.Lerp clamps t at
            // 1, so a very long frame snaps straight to the target.
            _taskProgress = Mathf.Lerp(_taskProgress, _taskProgressTarget, Time.deltaTime * 8f);
            _progressBarSlider.value = _taskProgress;
        }
        else
        {
            EnableLoadingBar();
        }
    }

    private void EnableLoadingBar()
    {
        // Each Enable method returns early when its own state is already set, so the switch work
        // happens once per change instead of every frame.
        if (this._loadingBarCanvasGroup.alpha == 1f)
        {
            return;
        }
        
        this._progressBar.SetActive(false);
        this._loadingBarCanvasGroup.alpha = 1f;
    }

    private void EnableProgressBar()
    {
        if (this._progressBar.activeSelf)
        {
            return;
        }
        
        this._progressBar.SetActive(true);
        this._loadingBarCanvasGroup.alpha = 0f;
    }
    

    public void Refresh()
    {
        TaskName.text = LocalizationComponent.TranslateText("Task." + itemModel.Id);
        if (itemModel.Canceled)
        {
            InfoText.text = LocalizationComponent.TranslateText("Task.IsStopping");
        }
        else
        {
            InfoText.text = itemModel.Info ?? "";
        }

        if (itemModel.UiElement != null && itemModel.UiElement.Type == Assets.Scripts.Components.Elements.UiElementTypes.Button)
        {
            TaskButton.gameObject.SetActive(true);
            TaskButton.GetComponentInChildren<Text>().text = itemModel.UiElement.Caption;
            // A fresh event drops the listeners added by earlier Refresh calls, so repeated
            // refreshes do not stack click handlers.
            TaskButton.onClick = new Button.ButtonClickedEvent();
            // The handler reads itemModel.UiElement at click time, so it acts on whatever model
            // the row holds then.
            TaskButton.onClick.AddListener( () =>
            {
                itemModel.UiElement.OnClickAction.Invoke();
            });
        }
        else
        {
            TaskButton.gameObject.SetActive(false);
        }
        if (itemModel.ValueMax > 0)
        {
            // The float casts keep the ratio fractional: ValueActuel 3 with ValueMax 4 gives 0.75.
            _taskProgressTarget = ((float)itemModel.ValueActuel / (float) itemModel.ValueMax);
        }
        else
        {
            // When ValueMax is not positive, Update shows the loading bar, so this target is not
            // displayed.
            _taskProgressTarget = 1f;
        }
    }
}
}
