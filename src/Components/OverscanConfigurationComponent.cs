/*
 * Lets the user set screen overscan insets by moving a bordered rectangle edge by edge, with a
 * live preview that is saved on submit. Start copies the stored OverscanConfig into
 * _currentOverscan, plays an opening animation toward that rectangle and subscribes to the static
 * input events. Arrow input is ignored until the arrows and help text have faded in and set
 * _ready. Each arrow press moves one edge of the corner picked by _currentMode, clamps the four
 * values and lays out Container again through Apply. Submit writes a copy back to the business
 * configuration, then refreshes and saves; cancel only plays the exit fade.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Controllers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components
{
    public class OverscanConfigurationComponent : MonoBehaviour
    {
        /// <summary>
        /// Target ratios for number keys 1, 2 and 3; TriggerAspectRatioFitter turns each one into
        /// equal top and bottom insets.
        /// </summary>
        private const float AspectRatio1_77 = 1.777778f;
        private const float AspectRatio1_85 = 1.85f;
        private const float AspectRatio2_35 = 2.35f;

        /// <summary>
        /// Easing curve for the opening animation's position and size; the alpha fade does not use
        /// it.
        /// </summary>
        public AnimationCurve AnimCurve;
        public RectTransform Container;
        public RectTransform Texts;
        public Image Border;
        public RectTransform Arrows;
        public Text CornerHelper;
        public Image ArrowUp;
        public Image ArrowDown;
        public Image ArrowLeft;
        public Image ArrowRight;

        /// <summary>
        /// Which corner the arrows edit: TopLeft moves the Left and Top edges, BottomRight moves
        /// the Right and Bottom ones.
        /// </summary>
        private OverscanConfigEnum _currentMode;
        private float _timerKeyPress;
        public float MaxDelayKeyPress = 1f;
        public float MinDelayKeyPress = 0.01f;
        private float _delayKeyPress;
        /// <summary>
        /// Set only when ShowIndicatorsAndHelp finishes; until then the four arrow handlers return
        /// at once. Number keys, submit and cancel are not gated by it.
        /// </summary>
        private bool _ready;

        /// <summary>
        /// Working copy being edited; the stored configuration changes only in
        /// SaveOverscanConfiguration.
        /// </summary>
        private OverscanConfig _currentOverscan;

        #region MonoBehaviour Methods

        private void Start()
        {
            _currentMode = OverscanConfigEnum.TopLeft;

            // Must run before AnimStart, which reads these values once to build its final size and
            // position.
            GetOverscanValuesFromSave();

            AnimStart();
            GetComponent<CanvasGroup>().alpha = 0;
            Texts.GetComponent<CanvasGroup>().alpha = 0;
            Arrows.GetComponent<CanvasGroup>().alpha = 0;

            // Sets arrow visibility and the corner label for the TopLeft mode chosen above.
            ChangeArrowsAlphaAndApplyTextInfo();

            // These input events are static, so each handler must be removed in OnDestroy, or it
            // would keep firing on a destroyed component.
            InputsController.OnUp += OnUpPerformed;
            InputsController.OnDown += OnDownPerformed;
            InputsController.OnLeft += OnLeftPerformed;
            InputsController.OnRight += OnRightPerformed;

            InputsController.OnSubmit += SaveOverscanConfigurationAndClose;
            InputsController.OnCancel += Close;

            // Number keys act as overscan shortcuts
            InputsController.OnNumKeyPressed += OnNumKeyPerformed;
        }

        private void OnDestroy()
        {
            InputsController.OnUp -= OnUpPerformed;
            InputsController.OnDown -= OnDownPerformed;
            InputsController.OnLeft -= OnLeftPerformed;
            InputsController.OnRight -= OnRightPerformed;

            InputsController.OnSubmit -= SaveOverscanConfigurationAndClose;
            InputsController.OnCancel -= Close;
            InputsController.OnNumKeyPressed -= OnNumKeyPerformed;
        }

        #endregion MonoBehaviour Methods

        #region Inputs Methods

        /// <summary>
        /// Keys 1 to 3 set a preset ratio without calling Apply, key 4 toggles the edited corner,
        /// and key 0 restores default values and lays them out; any other key is ignored.
        /// </summary>
        private void OnNumKeyPerformed(InputEnum numKey)
        {
            switch (numKey)
            {
                case InputEnum.key_1:
                    SetupOption1_77();
                    break;
                case InputEnum.key_2:
                    SetupOption1_85();
                    break;
                case InputEnum.key_3:
                    SetupOption2_35();
                    break;
                case InputEnum.key_4:
                    SwitchCorner();
                    break;
                case InputEnum.key_0:
                    ResetOverscan();
                    Apply();
                    break;
            }
        }

        private void OnRightPerformed()
        {
            if (!_ready)
            {
                return;
            }

            MoveRight();
            // Clamping after every move keeps the values inside CapValues' ranges before Apply
            // uses them; for example, Left at 0 moved left becomes -1, then 0.
            CapValues();
            Apply();
        }

        private void OnLeftPerformed()
        {
            if (!_ready)
            {
                return;
            }


            MoveLeft();
            CapValues();
            Apply();
        }

        private void OnDownPerformed()
        {
            if (!_ready)
            {
                return;
            }


            MoveDown();
            CapValues();
            Apply();
        }

        private void OnUpPerformed()
        {
            if (!_ready)
            {
                return;
            }

            MoveUp();
            CapValues();
            Apply();
        }


        private void GetOverscanValuesFromSave()
        {
            var rvBusiness = RvolutionBusiness.Instance;


            // Fields are copied into a new object so live edits don't touch the stored
            // configuration before submit; with no stored configuration, the new object's own
            // defaults are used.
            OverscanConfig overscans = rvBusiness.Configuration.OverscanConfig;

            // if the overscan configuration exists, copy it
            if (overscans != null)
            {
                _currentOverscan = new OverscanConfig
                {
                    Top = overscans.Top,
                    Left = overscans.Left,
                    Right = overscans.Right,
                    Bottom = overscans.Bottom
                };
            }
            else
            {
                // if the overscan configuration does not exist, create it
                _currentOverscan = new OverscanConfig();
            }
        }

        private void ResetOverscan()
        {
            _currentOverscan = new OverscanConfig();
        }

        private void SetupOption1_77()
        {
            TriggerAspectRatioFitter(AspectRatio1_77);
        }

        private void SetupOption1_85()
        {
            TriggerAspectRatioFitter(AspectRatio1_85);
        }

        private void SetupOption2_35()
        {
            TriggerAspectRatioFitter(AspectRatio2_35);
        }

        /// <summary>
        /// Public entry for a ratio preset. If it is called before Start has loaded
        /// _currentOverscan, it loads the saved values first so TriggerAspectRatioFitter has an
        /// object to write into.
        /// </summary>
        public void SetRatio(float ratio)
        {
            if (_currentOverscan == null)
            {
                this.GetOverscanValuesFromSave();
            }
            this.TriggerAspectRatioFitter(ratio);
        }

        /// <summary>
        /// Replaces the working values with defaults. It does not call Apply, so Container keeps
        /// its current layout until the next Apply.
        /// </summary>
        public void ResetRatio()
        {
            ResetOverscan();
        }

        /// <summary>
        /// Uses Container's AspectRatioFitter to measure the letterbox for a ratio and turns the
        /// result into equal top and bottom insets.
        /// </summary>
        private void TriggerAspectRatioFitter(float value)
        {
            var aspectratiofitter = Container.GetComponent<AspectRatioFitter>();
            aspectratiofitter.aspectRatio = value;
            // Enabling lets the fitter resize Container for the new ratio, which the next lines
            // read back. Disabling it right after stops it from holding that size when Apply later
            // sets sizeDelta.
            aspectratiofitter.enabled = true;
            aspectratiofitter.enabled = false;

            // sizeDelta.y is negative when Container is shorter than its anchor rectangle, so half
            // of it, negated, gives each inset. A sizeDelta.y of -201 gives -0.5 × -201 = 100.5,
            // truncated to 100 for both Top and Bottom. The values aren't clamped here.
            _currentOverscan.Top = _currentOverscan.Bottom = (int)(Container.sizeDelta.y * -0.5f);
            // The ratio presets only letterbox vertically, so the side insets are cleared.
            _currentOverscan.Left = _currentOverscan.Right = 0;
        }

        private void SwitchCorner()
        {
            if (_currentMode == OverscanConfigEnum.TopLeft)
            {
                _currentMode = OverscanConfigEnum.BottomRight;
            }
            else
            {
                _currentMode = OverscanConfigEnum.TopLeft;
            }

            ChangeArrowsAlphaAndApplyTextInfo();
        }

        /// <summary>
        /// TopLeft shows the up and left arrows and hides down and right; BottomRight shows the
        /// opposite pair, and the corner label is translated to match.
        /// </summary>
        private void ChangeArrowsAlphaAndApplyTextInfo()
        {
            ArrowUp.color = _currentMode == OverscanConfigEnum.TopLeft
                ? new Color(1, 1, 1, 1)
                : new Color(1, 1, 1, 0);

            ArrowLeft.color = _currentMode == OverscanConfigEnum.TopLeft
                ? new Color(1, 1, 1, 1)
                : new Color(1, 1, 1, 0);

            ArrowRight.color = _currentMode == OverscanConfigEnum.TopLeft
                ? new Color(1, 1, 1, 0)
                : new Color(1, 1, 1, 1);

            ArrowDown.color = _currentMode == OverscanConfigEnum.TopLeft
                ? new Color(1, 1, 1, 0)
                : new Color(1, 1, 1, 1);

            CornerHelper.text = _currentMode == OverscanConfigEnum.TopLeft
                ? LocalizationComponent.TranslateText("Overscan.TopLeft")
                : LocalizationComponent.TranslateText("Overscan.BottomRight");
        }

        private void Apply()
        {
            // Each inset pulls its own edge inward: width shrinks by Left + Right, height by Top +
            // Bottom, and the center shifts by half the difference. With a centered pivot, Left 20
            // and Right 0 give sizeDelta.x -20 and x position +10, so the left edge moves 20 in
            // and the right edge stays put.
            Container.anchoredPosition = new Vector2(0.5f * _currentOverscan.Left - 0.5f * _currentOverscan.Right, 0.5f * _currentOverscan.Bottom - 0.5f * _currentOverscan.Top);
            Container.sizeDelta = new Vector2(-_currentOverscan.Right - _currentOverscan.Left, -_currentOverscan.Top - _currentOverscan.Bottom);
        }

        /// <summary>
        /// Edges move the way the arrow points. In TopLeft mode, left lowers Left, so the left edge
        /// goes outward; in BottomRight mode, left raises Right, so the right edge comes inward.
        /// </summary>
        private void MoveLeft()
        {
            if (_currentMode == OverscanConfigEnum.TopLeft)
            {
                _currentOverscan.Left--;
            }
            else
            {
                _currentOverscan.Right++;
            }

        }

        private void MoveRight()
        {
            if (_currentMode == OverscanConfigEnum.TopLeft)
            {
                _currentOverscan.Left++;
            }
            else
            {
                _currentOverscan.Right--;
            }
        }

        /// <summary>
        /// Down raises Top in TopLeft mode, which brings the top edge down, and lowers Bottom in
        /// BottomRight mode, which moves the bottom edge down; MoveUp mirrors this.
        /// </summary>
        private void MoveDown()
        {
            if (_currentMode == OverscanConfigEnum.TopLeft)
            {
                _currentOverscan.Top++;
            }
            else
            {
                _currentOverscan.Bottom--;
            }
        }

        private void MoveUp()
        {
            if (_currentMode == OverscanConfigEnum.TopLeft)
            {
                _currentOverscan.Top--;
            }
            else
            {
                _currentOverscan.Bottom++;
            }
        }

        #endregion Inputs Methods

        /// <summary>
        /// Leaves the stored configuration as it was, so edits in _currentOverscan are dropped
        /// along with the view.
        /// </summary>
        private void Close()
        {
            AnimExit();
        }

        public void SaveOverscanConfiguration()
        {
            // A fresh copy is stored so later edits to _currentOverscan can't change the saved
            // object.
            RvolutionBusiness.Instance.Configuration.OverscanConfig = new OverscanConfig
            {
                Top = _currentOverscan.Top,
                Left = _currentOverscan.Left,
                Right = _currentOverscan.Right,
                Bottom = _currentOverscan.Bottom
            };

            // The refresh runs once the new configuration is in place, and the save to storage
            // follows it.
            RootController.Instance.TriggerRefreshOverscan();

            RvolutionBusiness.Instance.SaveConfiguration();
        }

        /// <summary>
        /// Submit handler; the source view argument is not used.
        /// </summary>
        private void SaveOverscanConfigurationAndClose(ViewComponent viewComponentSource)
        {
            SaveOverscanConfiguration();
            AnimExit();
        }

        /// <summary>
        /// Top and Bottom can reach 150, Left and Right 100, and any value below 0 becomes 0.
        /// </summary>
        private void CapValues()
        {
            _currentOverscan.Top = Mathf.Clamp(_currentOverscan.Top, 0, 150);
            _currentOverscan.Left = Mathf.Clamp(_currentOverscan.Left, 0, 100);
            _currentOverscan.Right = Mathf.Clamp(_currentOverscan.Right, 0, 100);
            _currentOverscan.Bottom = Mathf.Clamp(_currentOverscan.Bottom, 0, 150);
        }

        #region Anim

        /// <summary>
        /// Opening animation lasting 0.5 seconds. Container starts centered and shrunk by the
        /// screen height on both axes, then grows along AnimCurve to the saved rectangle while the
        /// view fades in.
        /// </summary>
        private void AnimStart()
        {
            Anim anim = gameObject.AddComponent<Anim>();
            anim.Duration = 0.5f;

            // Captured now from _currentOverscan, so the loaded values must already be in place.
            var sizeFinal = new Vector2(-_currentOverscan.Right - _currentOverscan.Left,
                -_currentOverscan.Top - _currentOverscan.Bottom);
            var positionFinal = new Vector2(0.5f * _currentOverscan.Left - 0.5f * _currentOverscan.Right,
                0.5f * _currentOverscan.Bottom - 0.5f * _currentOverscan.Top);

            anim.OnStart = () =>
            {
                Container.anchoredPosition = Vector2.zero;
                Container.sizeDelta = new Vector2(-Screen.height, -Screen.height);
                GetComponent<CanvasGroup>().alpha = 0;
            };
            anim.OnProgress = p =>
            {
                Container.anchoredPosition = Vector2.Lerp(Vector2.zero, positionFinal, AnimCurve.Evaluate(p));
                Container.sizeDelta = Vector2.Lerp(new Vector2(-Screen.height, -Screen.height), sizeFinal, AnimCurve.Evaluate(p));
                GetComponent<CanvasGroup>().alpha = Mathf.Lerp(0, 1, p);
            };
            anim.OnFinish = () =>
            {
                Container.anchoredPosition = positionFinal;
                Container.sizeDelta = sizeFinal;
                GetComponent<CanvasGroup>().alpha = 1;
                // On finish, the help fade-in that enables input starts, then the endless border
                // pulse, then a final Apply so Container matches the working values.
                ShowIndicatorsAndHelp();
                AnimLoopIn();
                Apply();
            };
        }

        /// <summary>
        /// Fades texts and arrows in over 0.5 seconds; only its finish sets _ready, which unlocks
        /// arrow input.
        /// </summary>
        private void ShowIndicatorsAndHelp()
        {
            Anim anim = gameObject.AddComponent<Anim>();
            anim.Duration = 0.5f;

            anim.OnStart = () =>
            {
                Texts.GetComponent<CanvasGroup>().alpha = 0;
                Arrows.GetComponent<CanvasGroup>().alpha = 0;
            };
            anim.OnProgress = p =>
            {
                Texts.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(0, 1, p);
                Arrows.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(0, 1, p);
            };
            anim.OnFinish = () =>
            {
                Texts.GetComponent<CanvasGroup>().alpha = 1;
                Arrows.GetComponent<CanvasGroup>().alpha = 1;
                _ready = true;
            };
        }

        /// <summary>
        /// Together with AnimLoopOut this forms an endless one-second ping-pong. The border fades
        /// in while Arrows' sizeDelta goes from zero to -40, then back out, and each finish starts
        /// the other.
        /// </summary>
        private void AnimLoopIn()
        {
            Vector2 start = Vector2.zero;
            Vector2 finish = new Vector2(-40, -40);

            Anim anim = gameObject.AddComponent<Anim>();
            anim.Duration = 1;
            anim.OnStart = () =>
            {
                Border.color = new Color(Border.color.r, Border.color.g, Border.color.b, 0);
            };
            anim.OnProgress = p =>
            {
                Border.color = new Color(Border.color.r, Border.color.g, Border.color.b, p);
                Arrows.sizeDelta = Vector2.Lerp(start, finish, p);
            };
            anim.OnFinish = () =>
            {
                Border.color = new Color(Border.color.r, Border.color.g, Border.color.b, 1);
                AnimLoopOut();
            };
        }

        private void AnimLoopOut()
        {
            var start = new Vector2(-40, -40);
            var finish = Vector2.zero;

            Anim anim = Border.gameObject.AddComponent<Anim>();
            anim.Duration = 1;
            anim.OnStart = () =>
            {
                Border.color = new Color(Border.color.r, Border.color.g, Border.color.b, 1);
            };
            anim.OnProgress = p =>
            {
                Border.color = new Color(Border.color.r, Border.color.g, Border.color.b, 1 - p);
                Arrows.sizeDelta = Vector2.Lerp(start, finish, p);
            };
            anim.OnFinish = () =>
            {
                Border.color = new Color(Border.color.r, Border.color.g, Border.color.b, 0);
                AnimLoopIn();
            };
        }

        /// <summary>
        /// Fades the whole view out over 0.5 seconds, then calls FocusOut on its ViewComponent;
        /// both cancel and submit use it.
        /// </summary>
        private void AnimExit()
        {
            Anim anim = gameObject.AddComponent<Anim>();
            anim.Duration = 0.5f;

            anim.OnStart = () =>
            {
                GetComponent<CanvasGroup>().alpha = 1;
            };
            anim.OnProgress = p =>
            {
                GetComponent<CanvasGroup>().alpha = Mathf.Lerp(0, 1, 1 - p);
            };
            anim.OnFinish = () =>
            {
                GetComponent<CanvasGroup>().alpha = 0;
                GetComponent<ViewComponent>().FocusOut();
            };
        }

        #endregion Anim
    }
}
