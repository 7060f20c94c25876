/*
 * Renders stage grids of buttons off-screen into a small pool of shared render textures, one stage
 * at a time, driven from Update. Each frame LookForStageToRefresh picks the most urgent dirty
 * stage from the array given to SetCurrentActiveStages. StartRenderAtlas points the normally
 * disabled camera at that stage's texture, and EndRenderAtlas, two frames later, marks the stage
 * ready and switches the camera off again. Major-dirty stages are captured at once, while plain
 * dirty ones also wait for their IsReadyToRender callback and a ten-frame throttle. DestroyStages
 * waits for a capture to end before destroying the stage being captured.
 */
using System;
using System.Collections;
using System.IO;
using Assets.Scripts.Business;
using Assets.Scripts.Components.Menu.Buttons;
using Assets.Scripts.Components.Stage;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using Assets.Scripts.Models;
using UnityEngine;

namespace Assets.Scripts.Components.Backstage
{
    /// <summary>
    /// Tracks the frame countdown of one capture: BeginCapture sets 2, Update counts down to 0, and
    /// EndCapture parks it at -1, the idle value.
    /// </summary>
    internal class CurrentCapture
    {
        public int FramesBeforeStopCamera { get; set; }
        public StageComponent Target { get; set; }
        
        /// <summary>
        /// True only at 0, so the idle value -1 never reads as a finished capture.
        /// </summary>
        public bool CaptureIsDone => FramesBeforeStopCamera == 0; 
        
        public void BeginCapture()
        {
            FramesBeforeStopCamera = 2;
        }

        public void EndCapture()
        {
            FramesBeforeStopCamera = -1;
        }

        public void Update()
        {
            // Stops at 0, so CaptureIsDone stays true until EndCapture resets the counter.
            if (FramesBeforeStopCamera > 0)
                FramesBeforeStopCamera--;
        }
    }
    public class StageDirectorComponent : MonoBehaviour
    {
        public Camera StageCamera;
        /// <summary>
        /// Stages of the current menu, scanned every frame; null entries are skipped.
        /// </summary>
        StageComponent[] _currentMenuStages;
        
        public GameObject StageContainer;
        
        /// <summary>
        /// Pool of NUMBER_OF_ATLASES textures handed out round-robin by GetNextAtlas; a slot stays
        /// null if its creation threw.
        /// </summary>
        private RenderTexture[] _buttonAtlases;

        private CurrentCapture _currentCapture;
        
        public const float REFERENCE_SCREEN_WIDTH = 1920f;
        public const float REFERENCE_SCREEN_HEIGHT = 1080f;
        public const int FRAME_SIZE_WIDTH = 1920;
        public const int FRAME_SIZE_HEIGHT = 1080;
        public const int NUMBER_OF_ATLASES = 2;

        /// <summary>
        /// Index of the atlas last handed out; starting at -1 makes the first GetNextAtlas call
        /// yield 0.
        /// </summary>
        private int _currAtlas = -1;
        /// <summary>
        /// Throttle, in frames, between a capture start and the next capture of a stage that is
        /// only plain dirty.
        /// </summary>
        private int _frameToWait = 10;
        
        private int _framesBeforeNextRefresh = 0;

        private StageComponent _stageToRefresh;

        private void Start()
        {
            // The camera renders only while a capture is running, so it starts disabled.
            StageCamera.enabled = false;
            InstanciateAtlases();
            // A counter of -1 and no target mean idle: CaptureIsDone is false and Update may start
            // a capture.
            _currentCapture = new CurrentCapture() {FramesBeforeStopCamera = -1, Target = null};
            
            // Both subscriptions are removed again in OnDestroy.
            ScreenManager.Instance.OnSwitchFullScreenMode.AddListener(RerenderCurrent);
            InputsController.OnRenderTextureCall += WriteCurrentRenderTextureToPng;
        }

        private void InstanciateAtlases()
        {
            _buttonAtlases = new RenderTexture[NUMBER_OF_ATLASES];
            for (int i = 0; i < NUMBER_OF_ATLASES; i++)
            {
                try
                {
                    // Each atlas matches the 1920x1080 frame that stages lay their grid into, with
                    // a 24-bit depth buffer, no MSAA and no mipmaps.
                    var renderTextureDescriptor = new RenderTextureDescriptor(FRAME_SIZE_WIDTH, FRAME_SIZE_HEIGHT);
                    renderTextureDescriptor.depthBufferBits = 24;
                    renderTextureDescriptor.msaaSamples = 1;
                    renderTextureDescriptor.useMipMap = false;
                    renderTextureDescriptor.sRGB = true;
                    
                    _buttonAtlases[i] =
                        new RenderTexture(renderTextureDescriptor);
                    _buttonAtlases[i].Create();
                }
                catch (Exception exception)
                {
                    // A failed creation is only logged, and that slot of the pool stays null.
                    Debug.LogError("Ex stage director : " + exception);
                }
            }
        }

        public void RerenderCurrent()
        {
            StartCoroutine(ReRenderCurrentCoroutine());
        }

        /// <summary>
        /// Runs after a full-screen switch. It fades out the menu owning the first stage, waits one
        /// second, and marks every stage major dirty, so each one loses IsReady and is recaptured
        /// without the throttle. It then fades the menu back in. With no stages it does nothing.
        /// </summary>
        IEnumerator ReRenderCurrentCoroutine()
        {
            if (_currentMenuStages == null || _currentMenuStages.Length == 0)
                yield break;
            
            _currentMenuStages[0].SetRelatedMenuVisible(false);
            yield return new WaitForSeconds(1f);
            foreach (var stage in _currentMenuStages)
            {
                stage.SetDirty(true);
            }
            _currentMenuStages[0].SetRelatedMenuVisible(true);
        }

        private void Update()
        {
            // Recomputed each frame, even while a capture is running.
            _stageToRefresh = LookForStageToRefresh();
            
            // Only one capture runs at a time: a new one starts only when no target is set.
            if (_stageToRefresh != null && _currentCapture.Target == null)
            {
                // Major dirty skips both the readiness callback and the throttle; plain dirty
                // needs both.
                if (_stageToRefresh.IsMajorDirty()
                    || (_stageToRefresh.IsReadyToRender.Invoke() && _framesBeforeNextRefresh <= 0))
                {
                    StartRenderAtlas(_stageToRefresh);
                }
            }

            // Trace: StartRenderAtlas in frame N sets the counter to 2, and this frame's Update
            // lowers it to 1. Frame N+1 lowers it to 0. In frame N+2 CaptureIsDone holds, so the
            // camera was enabled for the renders of frames N and N+1 before EndRenderAtlas runs.
            if (_currentCapture.CaptureIsDone)
            {
                EndRenderAtlas();
            }
            
            _currentCapture.Update();
            
            // Counts down the throttle set in StartRenderAtlas; with 10, a plain-dirty stage can
            // start ten Updates after the previous start.
            if (_framesBeforeNextRefresh > 0)
                _framesBeforeNextRefresh--;
        }

        /// <summary>
        /// Picks the stage to capture. Any major-dirty stage beats a plain-dirty one, and within
        /// the same kind the lowest LastRefreshTime wins, with ties keeping the earlier array
        /// entry. Example: A plain dirty at 5, B major at 9 and C major at 3 give B over A, then C
        /// over B. Returns null when nothing is dirty or no stages are set.
        /// </summary>
        private StageComponent LookForStageToRefresh()
        {
            if (_currentMenuStages == null)
                return null;

            StageComponent currentStage = null;
            
            foreach (var stage in _currentMenuStages)
            {
                if (stage == null)
                    continue;

                // Found a stage to refresh
                if (stage.IsDirty())
                {
                    // First is dirty found
                    if (currentStage == null)
                    {
                        currentStage = stage;
                        continue;
                    }
                    
                    // A plain-dirty stage never replaces a major-dirty pick.
                    if(currentStage.IsMajorDirty() && !stage.IsMajorDirty())
                        continue;

                    // Update if
                    // current stage not major dirty && new stage is major dirty
                    if (!currentStage.IsMajorDirty() && stage.IsMajorDirty())
                    {
                        currentStage = stage;
                        continue;
                    }
                    
                    // current and new are major dirty, compare LastRefreshTime
                    if (stage.IsMajorDirty() && currentStage.IsMajorDirty())
                    {
                        if (stage.LastRefreshTime < currentStage.LastRefreshTime)
                        {
                            currentStage = stage;
                            continue;
                        }
                    }

                    // none are major dirty, compare direct last refresh time
                    if (stage.LastRefreshTime < currentStage.LastRefreshTime)
                    {
                        currentStage = stage;
                        continue;
                    }
                }
            }

            return currentStage;
        }
        
        private void StartRenderAtlas(StageComponent stage)
        {
            // Clears the stage's dirty flags at capture start, so a SetDirty during the two
            // capture frames keeps it dirty for a later capture.
            PrepareAsActiveStage(stage);
            _currentCapture.BeginCapture();
            StageCamera.enabled = true;
            // The throttle counts from the start of the capture, not from its end.
            _framesBeforeNextRefresh = _frameToWait;
        }

        private void EndRenderAtlas()
        {
            // Marks the stage ready, which releases WaitStageToBeReady, and stamps the
            // LastRefreshTime that LookForStageToRefresh uses to rank stages.
            if (_currentCapture.Target != null)
            {
                _currentCapture.Target.IsReady = true;        
                
                _currentCapture.Target.LastRefreshTime = Time.time;
                
                // Hides the captured stage and detaches the camera before parking the counter at
                // -1, which DestroyStageCoroutine waits for.
                PrepareAsActiveStage(null);
                _currentCapture.EndCapture();
            }

            StageCamera.enabled = false;
        }

        public void DestroyStages(StageComponent[] stages)
        {
            if(stages == null)
                return;
            
            foreach (var stage in stages)
            {
                if(stage == null)
                    continue;

                StartCoroutine(DestroyStageCoroutine(stage));
            }
        }

        /// <summary>
        /// A stage under capture is destroyed only after EndCapture has set -1, so EndRenderAtlas
        /// is done with it first; other stages are destroyed at once.
        /// </summary>
        public IEnumerator DestroyStageCoroutine(StageComponent stage)
        {
            if (stage == _currentCapture.Target)
            {
                while (_currentCapture.FramesBeforeStopCamera != -1)
                {
                    yield return null;
                }
            }

            Destroy(stage.gameObject);
        }

        public void SetCurrentActiveStages(StageComponent[] stages)
        {
            // The array is kept by reference and rescanned each frame; a capture already running
            // still completes.
            _currentMenuStages = stages;
        }

        /// <summary>
        /// Makes the given stage the one the camera sees. It clears the stage's dirty flags, then,
        /// if the stage differs from the current target, hides the old target with alpha 0 and
        /// shows the new one. It also binds the stage's canvas to the camera and aims the camera at
        /// the stage's texture. Null hides the old target and leaves the camera without a texture.
        /// </summary>
        private void PrepareAsActiveStage(StageComponent stage)
        {
            if (stage != null)
            {
                stage.SetUndirty();
            }

            if (stage == _currentCapture.Target)
                return;
            
            StageCamera.targetTexture = null;
            
            if (_currentCapture.Target != null)
            {
                _currentCapture.Target.CanvasGroup.alpha = 0;
            }

            if (stage != null)
            {
                stage.CanvasGroup.alpha = 1;
            
                if (stage.Canvas != null)
                {
                    stage.Canvas.worldCamera = StageCamera;
                }
                
                // A stage keeps the atlas it first receives, and later captures reuse it.
                if (stage.RenderTexture == null)
                {
                    stage.RenderTexture = GetNextAtlas();
                }

                StageCamera.targetTexture = stage.RenderTexture;
            }
            
            _currentCapture.Target = stage;
        }

        /// <summary>
        /// Round-robin over the pool: with two atlases, calls return 0, 1, 0 and so on, so a third
        /// stage shares the first stage's texture.
        /// </summary>
        private RenderTexture GetNextAtlas()
        {
            if (_currAtlas + 1 > _buttonAtlases.Length - 1)
            {
                _currAtlas = 0;
            }
            else _currAtlas += 1;

            return _buttonAtlases[_currAtlas];
        }
        
        /// <summary>
        /// Maps a button index to its normalized cell in the 1920x1080 atlas, counting left to
        /// right from the top row, since UV y grows upward. Example: 480x270 buttons give 4 per row
        /// and a 0.25 by 0.25 cell, so index 5 sits in column 1 of the second row and its rect
        /// starts at (0.25, 0.5). Buttons wider than 1920 give zero per row, and the modulo then
        /// throws.
        /// </summary>
        public static Rect GetUVRectFromIndex(int index, MenuSettings menuSettings)
        {
            var adjustedSize = AjustWidthHeightToCurrentRenderTextureSize(menuSettings.ButtonSizeInPixel, true);

            var maxAtlasButtonRow = Mathf.FloorToInt(REFERENCE_SCREEN_WIDTH / adjustedSize.x);
            
            float widthNormalized = adjustedSize.x / REFERENCE_SCREEN_WIDTH;
            float heightNormalized = adjustedSize.y / REFERENCE_SCREEN_HEIGHT;

            int atlasH = index % maxAtlasButtonRow;
            int atlasV = ((index / maxAtlasButtonRow) + 1); //Avoid -0

            float xAtlas = atlasH * widthNormalized;
            float yAtlas = 1 - (atlasV * heightNormalized);

            return new Rect(xAtlas, yAtlas, widthNormalized, heightNormalized);
        }
        
        /// <summary>
        /// The input is already integral, so rounding leaves it unchanged; the result is the pixel
        /// size as floats.
        /// </summary>
        public static Vector2 AjustWidthHeightToCurrentRenderTextureSize(Vector2Int sizeInPixel, bool round = false)
        {
            float width = sizeInPixel.x;
            float height = sizeInPixel.y;

            if (round)
            {
                height = Mathf.RoundToInt(height);
                width = Mathf.RoundToInt(width);
            }

            return new Vector2(width, height);
        }

        public void WriteCurrentRenderTextureToPng()
        {
            StartCoroutine(WriteCurrentRenderTextureToPngCoroutine());
        }

        public IEnumerator WriteCurrentRenderTextureToPngCoroutine()
        {
            // Reads the atlas that GetNextAtlas handed out last, which need not belong to the
            // current capture target.
            RenderTexture.active = _buttonAtlases[_currAtlas];
            
            // Instantiate a Texture2D to store the texture into it
            Texture2D tex = new Texture2D(FRAME_SIZE_WIDTH, FRAME_SIZE_HEIGHT,
                TextureFormat.ARGB32, false);
            
            // Read RenderTexture pixels into the Texture2D
            tex.ReadPixels(new Rect(0, 0, REFERENCE_SCREEN_WIDTH, REFERENCE_SCREEN_HEIGHT), 0, 0);
            
            // Deactivate the RenderTexture to avoid any influence from rendering to the "tex" variable.
            RenderTexture.active = null;
            
            byte[] bytes = tex.EncodeToPNG();
            
            // The tick count in the name keeps successive dumps from overwriting each other.
            string path = BusinessPath.Instance.GetContextualPath($"RenderTexture_{DateTime.Now.Ticks}.png");
            
            // Make a thread for saving.
            var threadWriteTexture = new ThreadedMethod(() => File.WriteAllBytes(path, bytes));
            
            // Waits until the thread is complete.
            yield return threadWriteTexture.WaitThreadOver();
        }
        
        public static float CurrentScale()
        {
            return 1f;
        }

        public void OnDestroy()
        {
            InputsController.OnRenderTextureCall -= WriteCurrentRenderTextureToPng;
            // Destroys the pooled textures, which stages and their buttons still reference.
            foreach (RenderTexture renderTexture in _buttonAtlases)
            {
                Destroy(renderTexture);
            }
            
            // Unsubscribing is skipped when ScreenManager.Instance is null.
            if(ScreenManager.Instance != null)
                ScreenManager.Instance.OnSwitchFullScreenMode.RemoveListener(RerenderCurrent);
        }
    }
}
