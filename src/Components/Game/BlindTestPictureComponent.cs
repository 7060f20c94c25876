/*
 * Runs a picture blind test: it gathers movie and TV-show entries from the Rvolution menus, turns
 * their background pictures into rounds, and asks the player to name each title among shuffled
 * choices. Control passes from the menu canvases (SetGame, StartGame) to PrepareGameCoroutine,
 * then BuildMatch, then NewMatch, which yields to NewRound once per round, and finally to EndGame.
 * The coroutines share state through fields: _answerChoice is written by button and key input and
 * polled by NewRound, and _gameStats collects scores for the end screen. The survival stopwatch
 * and time limit are shared between NewRound and Update. Every exit path (finish, cancel from
 * game, cancel from prepare) destroys tracked animations, stops coroutines, removes answer buttons
 * and restores the default background.
 */
namespace Assets.Scripts.Components.Game
{
    using Assets.Scripts.UI;
    using Helpers;
    using Controllers.Applications;
    using Rvolution.Api.Common;
    using Rvolution.Api.Common.Results;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.Video;
    using Business;
    using Business.Game;
    using Business.Pictures;
    using System.Diagnostics;
    using Components.Layout;
    using Controllers;
    using Components.NavigationHelpers;
    using System;
    using Button = Rvolution.Api.Common.Button;

    public class BlindTestPictureComponent : MonoBehaviour
    {
        #region Variables

        /// <summary>
        /// Length in seconds of the answer blink in ShowAnswer and of the end-screen percentage
        /// animation.
        /// </summary>
        public const float EndRoundDuration = 2.0f;

        private CanvasGroup _canvasGroup;

        [SerializeField]
        private Image _background;
        [SerializeField]
        private Canvas _menuCanvas;
        [SerializeField]
        private Canvas _mainMenuCanvas;
        [SerializeField]
        private Canvas _classicOrZenMenuCanvas;
        [SerializeField]
        private Canvas _survivalOrMarathonMenuCanvas;
        [SerializeField]
        private Canvas _prepareCanvas;
        [SerializeField]
        private Canvas _gameCanvas;
        [SerializeField]
        private Canvas _endGameCanvas;
        [SerializeField]
        private ViewComponent _mainMenuView;
        [SerializeField]
        private ViewComponent _classicOrZenMenuView;
        [SerializeField]
        private ViewComponent _survivalOrMarathonMenuView;
        [SerializeField]
        private ViewComponent _prepareView;
        [SerializeField]
        private ViewComponent _gameView;
        [SerializeField]
        private ViewComponent _endGameView;
        [SerializeField]
        private CanvasGroup _answersGroup;
        [SerializeField]
        private Text[] _difficultyVisualTexts;
        [SerializeField]
        private Text[] _roundVisualTexts;
        [SerializeField]
        private Slider _timerSlider;
        [SerializeField]
        private Text _scoreText;
        [SerializeField]
        private Text _roundsText;
        [SerializeField]
        private Text _infoText;
        [SerializeField]
        private Text _statsText;
        [SerializeField]
        private Text _statsScoreText;
        [SerializeField]
        private Image[] _statsPercentImages;
        [SerializeField]
        private Text _statsPercentText;
        [SerializeField]
        private Text _responseText;
        [SerializeField]
        private GameObject _reponseArea;
        [SerializeField]
        private GameObject _scoreArea;
        [SerializeField]
        private GameObject _roundsArea;
        [SerializeField]
        private GameObject _timerArea;
        [SerializeField]
        private Text _timerText;

        /// <summary>
        /// Set only in OnDestroy; WaitForClose polls it so a caller can wait until this component
        /// is gone.
        /// </summary>
        private bool _isDisposed;
        private List<string> _availableVideosName;
        private List<Round> _allRounds;
        private List<BlindTestAnswerButtonComponent> _answersButtons;
        private GameModeEnum _gameMode;
        /// <summary>
        /// Index of the chosen answer button for the current round, with -1 meaning no answer yet;
        /// NewRound resets it and polls it every frame.
        /// </summary>
        private int _answerChoice;
        /// <summary>
        /// Index into GameLevels (0 Easy, 1 Normal, 2 Hard); ChangeDifficulty keeps it in that
        /// range.
        /// </summary>
        private int _indexDifficulty;
        /// <summary>
        /// Rounds requested for Classic and Zen, stepped by ChangeRoundsCount from 10 to 100 in
        /// tens.
        /// </summary>
        private int _roundsChoseByUser;
        /// <summary>
        /// On-screen resting position of the answer group, captured in SetGame before any round
        /// moves the group off screen to y = -1080.
        /// </summary>
        private Vector2 _destinationResponses;
        /// <summary>
        /// Position in Effects of the next image effect; GetNextEffect advances it round-robin.
        /// </summary>
        private int _effectIndex;
        /// <summary>
        /// Runs only while a Survival round is in play, so loading time and the answer reveal do
        /// not eat the time budget.
        /// </summary>
        private Stopwatch _timerSurvival;
        /// <summary>
        /// Survival time budget in seconds, compared against _timerSurvival; raised on good answers
        /// and lowered on wrong ones.
        /// </summary>
        private int _timerLimit;
        /// <summary>
        /// Last displayed remaining second, so Update can tell when the counter ticks and pop the
        /// text.
        /// </summary>
        private int _lastTimeLeft;
        private GameStatistics _gameStats;
        /// <summary>
        /// Animations created during a game, kept so ClearAnimsAndStopCoroutines can destroy them
        /// early.
        /// </summary>
        private List<Anim> _animsGame;

        #endregion

        #region Game parameters

        /// <summary>
        /// The levels
        /// </summary>
        private GameLevel[] GameLevels = new GameLevel[]
        {
            new GameLevel()
            {
                // Easy level. The other two levels follow in order of rising difficulty, so
                // ChangeDifficulty's cycle over indexes 0 to 2 covers all three.
                Name = "GameMode.Easy",
                RoundDuration = 30,
                AnswersCount = 2,
                AlterDuration = 30,
                AlterCount = 20,
                StartTimeLimitSurvival = 60,
                TimeLimitBonusSurvival = 15,
                PenaltyTimeSurvival = 2,
                Multiplier = 1f
            },
            new GameLevel()
            {
                Name = "GameMode.Normal",
                RoundDuration = 20,
                AnswersCount = 4,
                AlterDuration = 20,
                AlterCount = 20,
                StartTimeLimitSurvival = 40,
                TimeLimitBonusSurvival = 15,
                PenaltyTimeSurvival = 3,
                Multiplier = 2f
            },
            new GameLevel()
            {
                Name = "GameMode.Hard",
                RoundDuration = 15,
                AnswersCount = 6,
                AlterDuration = 15,
                AlterCount = 20,
                StartTimeLimitSurvival= 20,
                TimeLimitBonusSurvival = 10,
                PenaltyTimeSurvival = 5,
                Multiplier = 3f
            }
        };


        /// <summary>
        /// The effects
        /// </summary>
        private string[] Effects = new string[]
        {
            "TriangleMosaic",
            "Pixel",
        };


        #endregion

        #region MonoBehaviour Methods

        /// <summary>
        /// Start
        /// </summary>
        private void Start()
        {
            // Must exist before any game, since ClearAnimsAndStopCoroutines iterates it even when
            // cancelling from the prepare screen.
            _animsGame = new List<Anim>();

            _timerSlider.gameObject.SetActive(false);
            _indexDifficulty = 0;
            _roundsChoseByUser = 10;
            GoToMainMenu();

            // Anim
            _canvasGroup = GetComponent<CanvasGroup>();
            // Start fully transparent; the Anim below drives alpha from its progress value, giving
            // a one-second fade in. This Anim is not added to _animsGame.
            _canvasGroup.alpha = 0f;

            Anim animTest = gameObject.AddComponent<Anim>();

            animTest.Duration = 1f;
            animTest.OnProgress += (p) =>
            {
                _canvasGroup.alpha = p;
            };

            // Fill the difficulty and round labels with the defaults set above (Easy, 10 rounds).
            UpdateVisuals();

            // Static event, so the handler is removed again in OnDestroy to stop a destroyed
            // component receiving key presses.
            InputsController.OnNumKeyPressed += OnNumKeyPerformed;
        }

        private void OnNumKeyPerformed(InputEnum obj)
        {
            // Keys 1 to 6 map to answer indexes 0 to 5. SetResponse clamps to the level's answer
            // count, so on Easy (2 answers) key 5 gives 4, which is clamped to 1, the last button.
            switch(obj)
            {
                case InputEnum.key_1:
                    SetResponse(0);
                    break;

                case InputEnum.key_2:
                    SetResponse(1);
                    break;

                case InputEnum.key_3:
                    SetResponse(2);
                    break;

                case InputEnum.key_4:
                    SetResponse(3);
                    break;

                case InputEnum.key_5:
                    SetResponse(4);
                    break;

                case InputEnum.key_6:
                    SetResponse(5);
                    break;
            }
        }

        /// <summary>
        /// Coroutine that yields one frame at a time until OnDestroy runs, for example after
        /// CancelFromMainMenu destroys the object.
        /// </summary>
        public IEnumerator WaitForClose()
        {
            while (!_isDisposed)
            {
                yield return null;
            }
        }

        private void OnDestroy()
        {
            // Sets the disposed flag after unsubscribing, so a caller waiting in WaitForClose
            // resumes only once the input handler is detached.
            InputsController.OnNumKeyPressed -= OnNumKeyPerformed;
            _isDisposed = true;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Receives the mode as an int and casts it to GameModeEnum, then opens the sub-menu shared
        /// by Classic/Zen or by Survival/Marathon.
        /// </summary>
        public void SetGame(int gameMode)
        {
            // Captured here, while the group still sits at its laid-out position, because each
            // round later moves it.
            _destinationResponses = _answersGroup.GetComponent<RectTransform>().anchoredPosition;

            _gameMode = (GameModeEnum)gameMode;

            _menuCanvas.enabled = false;
            switch (_gameMode)
            {
                case GameModeEnum.Classic:
                case GameModeEnum.Zen:
                    _classicOrZenMenuView.FocusIn();
                    _classicOrZenMenuCanvas.enabled = true;
                    break;
                case GameModeEnum.Survival:
                case GameModeEnum.Marathon:
                    _survivalOrMarathonMenuView.FocusIn();
                    _survivalOrMarathonMenuCanvas.enabled = true;
                    break;
            }
        }

        /// <summary>
        /// Starts the game.
        /// </summary>
        public void StartGame()
        {
            // Hides every menu canvas and shows only the prepare screen while the library is
            // loaded.
            _mainMenuCanvas.enabled = false;
            _menuCanvas.enabled = false;
            _classicOrZenMenuCanvas.enabled = false;
            _survivalOrMarathonMenuCanvas.enabled = false;
            _prepareCanvas.enabled = true;
            _gameCanvas.enabled = false;
            _prepareView.FocusIn();

            StartCoroutine(PrepareGameCoroutine());
        }

        /// <summary>
        /// Loads the video library and builds the candidate list. It goes back to the main menu
        /// with an error notification when the library cannot support the chosen mode and
        /// difficulty.
        /// </summary>
        IEnumerator PrepareGameCoroutine()
        {
            List<Button> videos = new List<Button>();
            _gameStats = new GameStatistics();
            _availableVideosName = new List<string>();

            MenuResult moviesResult = null;
            MenuResult tvShowsResult = null;

            // The two menu requests run one after another; each callback just stores its result so
            // the checks below can test it after both requests finish.
            yield return (VelmeLin.GetMenu(MenuName.MojoMenuVideoMovies, MenuType.None, RvolutionBusiness.Instance.IsParentalControlActive, (result) =>
            {
                moviesResult = result;
            }, false));

            yield return (VelmeLin.GetMenu(MenuName.MojoMenuVideoTvShows, MenuType.None, RvolutionBusiness.Instance.IsParentalControlActive, (result) =>
            {
                tvShowsResult = result;
            }, false));

            // A failed or empty movie menu is skipped rather than aborting, so a library with only
            // TV shows can still be played.
            if (moviesResult != null && moviesResult.ErrorCode == ErrorCode.Success && moviesResult.Menu != null && moviesResult.Menu.Buttons != null && moviesResult.Menu.Buttons.Any())
            {
                foreach (var result in moviesResult.Menu.Buttons)
                {
                    if (result.Type == ButtonType.Movie || result.Type == ButtonType.ExternalMovie)
                    {
                        // Entries need both a background, used later as the picture hash for the
                        // round image, and a text, used as the answer title.
                        if (!string.IsNullOrEmpty(result.Background) && !string.IsNullOrEmpty(result.Text))
                        {
                            videos.Add(result);
                            _availableVideosName.Add(result.Text);
                        }
                    }
                }
            }

            if (tvShowsResult != null && tvShowsResult.ErrorCode == ErrorCode.Success && tvShowsResult.Menu != null && tvShowsResult.Menu.Buttons != null && tvShowsResult.Menu.Buttons.Any())
            {
                foreach (var result in tvShowsResult.Menu.Buttons)
                {
                    // TV shows keep only the Tvshow type, with the same background and text
                    // requirement as movies.
                    if (result.Type == ButtonType.Tvshow && !string.IsNullOrEmpty(result.Background) && !string.IsNullOrEmpty(result.Text))
                    {
                        videos.Add(result);
                        _availableVideosName.Add(result.Text);
                    }
                }
            }

            // Classic and Zen need at least as many usable videos as chosen rounds; in the other
            // modes needed equals videos.Count. Every mode also needs as many distinct titles as a
            // round shows answers, so an empty library is refused too.
            int needed = _gameMode == GameModeEnum.Classic || _gameMode == GameModeEnum.Zen ? _roundsChoseByUser : videos.Count;

            // Example on Classic with 10 rounds chosen: 8 usable videos gives 8 < 10 and the game
            // is refused. On Normal, 4 distinct titles are required even if there are 50 videos.
            if (videos.Count < needed || _availableVideosName.Distinct().Count() < GameLevels[_indexDifficulty].AnswersCount)
            {
                NotificatorComponent.Instance.Show("BlindTestPicture.NotEnoughVideos", NotificationType.Error);
                GoToMainMenu();
                yield break;
            }

            yield return BuildMatch(videos);
        }

        /// <summary>
        /// Turns the candidate list into rounds, creates one answer button per answer slot, then
        /// plays the match and shows the end screen.
        /// </summary>
        IEnumerator BuildMatch(List<Button> videos)
        {
            _allRounds = new List<Round>();


            // RealTotalRounds counts every usable video and is the round count for Survival and
            // Marathon; TotalRounds is the user's choice for Classic and Zen.
            _gameStats.RealTotalRounds = videos.Count;
            _gameStats.TotalRounds = _roundsChoseByUser;

            // The bound is re-read on every pass. The early break below also stops the loop when
            // candidates run out.
            for (int i = 0; i < (_gameMode == GameModeEnum.Marathon || _gameMode == GameModeEnum.Survival ? _gameStats.RealTotalRounds : _gameStats.TotalRounds); i++)
            {
                Round round = new Round();

                // Each pick is removed from videos at the end of the pass, so no picture is used
                // twice in one match.
                int rand = UnityEngine.Random.Range(0, videos.Count);
                Button goodResult = videos[rand];

                round.CorrectAnswer = goodResult.Text;
                round.Hash = goodResult.Background;
                var answers = new List<string>();
                
                // j advances only when a new distractor is added, so the loop needs AnswersCount -
                // 1 distinct titles besides the correct one. The distinct-title check in
                // PrepareGameCoroutine guarantees that many.
                for (int j = 0; j < GameLevels[_indexDifficulty].AnswersCount - 1; )
                {
                    // Rebuilt on each try. Titles listed several times in the library are
                    // proportionally more likely to be drawn.
                    string[] onlyOtherAnswers = _availableVideosName.Where(k => k != round.CorrectAnswer).ToArray();
                    string otherAnswer = onlyOtherAnswers[UnityEngine.Random.Range(0, onlyOtherAnswers.Length)];

                    if (!answers.Any(k => k == otherAnswer))
                    {
                        answers.Add(otherAnswer);
                        j++;
                    }
                }

                round.Answers = answers.ToArray();
                _allRounds.Add(round);

                // Removing by index after use keeps rand valid, since it was drawn from the
                // current list size.
                videos.RemoveAt(rand);

                if (!videos.Any())
                    break;
            }

            _answersButtons = new List<BlindTestAnswerButtonComponent>();
            // Buttons are created once per match; NewRound reuses them and relies on there being
            // exactly AnswersCount of them.
            for (int i = 0; i < GameLevels[_indexDifficulty].AnswersCount; i++)
            {
                GameObject answerGameObject = (GameObject)Instantiate(Resources.Load("ContextualViews/Games/AnswerButton"), _answersGroup.transform);
                BlindTestAnswerButtonComponent answer = answerGameObject.GetComponent<BlindTestAnswerButtonComponent>();
                // Both clicks and number keys go through SetResponse; ClearResponsesButtons
                // unsubscribes before destroying the buttons.
                answer.OnReponse += SetResponse;
                _answersButtons.Add(answer);
            }

            ApplyDynamicNavigation();

            // EndGame runs only if NewMatch finishes normally. On CancelFromGame, EndGame calls
            // StopAllCoroutines, which also halts this coroutine, so it never reaches this second
            // call.
            yield return NewMatch();

            EndGame();
        }

        /// <summary>
        /// Links the answer buttons as a grid of two rows, with Count / 2 buttons per row. Left and
        /// right use the neighbouring index and up and down use the index one row away. With 4
        /// buttons (rows = 2), button 1 gets left 0, right 2 and down 3; button 2 gets left 1,
        /// right 3 and up 0.
        /// </summary>
        private void ApplyDynamicNavigation()
        {
            // first is always 0 and last is Count - 1, since each button is a distinct object.
            int first = _answersButtons.IndexOf(_answersButtons.First());
            int last = _answersButtons.IndexOf(_answersButtons.Last());
            int rows = _answersButtons.Count / 2;

            for (int i = 0; i < _answersButtons.Count; i++)
            {
                DynamicNavigation navigation = _answersButtons[i].GetComponent<DynamicNavigation>();

                //on first column
                if (i - 1 >= first)
                    navigation.OnLeft.Add(_answersButtons[i - 1].GetComponent<Selectable>());

                //on last column
                if (i + 1 <= last)
                    navigation.OnRight.Add(_answersButtons[i + 1].GetComponent<Selectable>());

                //on first row
                if (i - rows >= first)
                    navigation.OnTop.Add(_answersButtons[i - rows].GetComponent<Selectable>());

                //on last row
                if (i + rows <= last)
                    navigation.OnDown.Add(_answersButtons[i + rows].GetComponent<Selectable>());
            }
        }

        /// <summary>
        /// Resets score and per-mode HUD areas, then plays the rounds in order. It stops early when
        /// Survival time runs out or, in Marathon, after the first bad answer.
        /// </summary>
        IEnumerator NewMatch()
        {
            _gameStats.StartGame();
            _gameStats.Score = 0;
            _scoreText.text = string.Format("{0} : {1}", LocalizationComponent.TranslateText("Game.Score"), _gameStats.Score);

            if (_gameMode == GameModeEnum.Survival)
            {
                // Created and immediately stopped so that the elapsed time stays at zero until
                // NewRound starts it once the first picture is loaded.
                _timerSurvival = Stopwatch.StartNew();
                _timerSurvival.Stop();

                _timerLimit = GameLevels[_indexDifficulty].StartTimeLimitSurvival;
            }

            // Score is hidden only in Zen, the countdown is shown only in Survival, and the round
            // counter only in the fixed-length modes.
            _scoreArea.SetActive(_gameMode != GameModeEnum.Zen);
            _timerArea.SetActive(_gameMode == GameModeEnum.Survival);
            _roundsArea.SetActive(_gameMode == GameModeEnum.Classic || _gameMode == GameModeEnum.Zen);

            _menuCanvas.enabled = false;
            _prepareCanvas.enabled = false;
            _gameCanvas.enabled = true;
            // The overlay image becomes transparent during play so the round picture behind it is
            // visible; EndGame sets alpha back to 1.
            _background.color = new Color(_background.color.r, _background.color.g, _background.color.b, 0);
            _gameView.FocusIn();
            foreach (Round round in _allRounds)
            {
                // Shows the position as "3/10"; IndexOf is reliable here because every Round is a
                // separate instance.
                _roundsText.text = string.Format("{0}/{1}", _allRounds.IndexOf(round) + 1, _allRounds.Count);
                yield return NewRound(round);

                if (_gameMode == GameModeEnum.Survival)
                {
                    // Remaining Survival time rounded up; example: limit 40 with 39.2 s elapsed
                    // leaves ceil(0.8) = 1, so play continues.
                    int left = Mathf.CeilToInt(_timerLimit - (float)_timerSurvival.Elapsed.TotalSeconds);
                    if (left <= 0)
                        break;
                }

                // BadAnswers also counts timeouts, so in Marathon a round that runs out of time
                // ends the match too.
                if (_gameMode == GameModeEnum.Marathon && _gameStats.BadAnswers != 0)
                    break;
            }
        }

        /// <summary>
        /// Plays one round: loads the picture, shows shuffled answers, waits for an answer or the
        /// time limit, scores the result and shows the correct answer.
        /// </summary>
        IEnumerator NewRound(Round round)
        {
            // The -1 sentinel is what the wait loop below checks; any answer from a previous round
            // is discarded.
            _answerChoice = -1;
            _answersGroup.interactable = false;
            _answersGroup.alpha = 0;
            _reponseArea.SetActive(false);

            // Started before the picture is loaded, so loading time counts against the round and
            // lowers the score.
            Stopwatch timer = new Stopwatch();
            timer.Start();

            Sprite background = null;

            yield return RvolutionBusiness.Instance.GetSprite(round.Hash, PictureTypeEnum.Background, 1920, 1080, result =>
            {
                background = result;
            }, true);

            // When no sprite comes back the round ends without scoring, statistics changes or
            // reveal, and the match moves to the next round.
            if (background == null)
            {
                yield break;
            }

            if (_gameMode == GameModeEnum.Survival)
            {
                // The Survival budget only runs from here until the answer, so loading and the
                // reveal pause are not charged.
                _timerSurvival.Start();
            }

            RvolutionController.Instance.BackgroundManager.SetQuizzMaterial(GetNextEffect());
            RvolutionController.Instance.BackgroundManager.SetImage(round.Hash, background);

            // Copy of the distractors plus the correct title, so ShuffleList can consume it
            // without touching round.Answers.
            List<string> newAnswers = round.Answers.ToList();
            newAnswers.Add(round.CorrectAnswer);
            newAnswers = ShuffleList(newAnswers);
            // Distractors never equal the correct title, so this index is the unique slot holding
            // the right answer.
            int goodAnswerIndex = newAnswers.ToList().IndexOf(newAnswers.Where(i => i == round.CorrectAnswer).FirstOrDefault());

            // newAnswers has AnswersCount entries, the same as the buttons created in BuildMatch;
            // each button reports its own index when chosen.
            for (int i = 0; i < newAnswers.Count; i++)
            {
                _answersButtons[i].SetResponseValue(i);
                _answersButtons[i].SetText(newAnswers[i]);
            }

            // The timer slider sits lower on the layout grid in Zen than in the other modes.
            _timerSlider.GetComponent<LayoutGridElement>().RelativePosition.y = _gameMode == GameModeEnum.Zen ? 10 : 7;
            _timerSlider.GetComponent<LayoutGridElement>().Recalculate();
            _timerSlider.gameObject.SetActive(true);

            // If gameMode is Zen we display directly the buttons
            _answersGroup.GetComponent<RectTransform>().anchoredPosition = new Vector2(_destinationResponses.x, -1080);


            // Only in the scored modes does the group slide up from y = -1080 to its resting
            // position over half a second while fading in, and only there is it made clickable. In
            // Zen, SetResponse ignores input.
            if (_gameMode != GameModeEnum.Zen)
            {
                Anim animResponses = _answersGroup.gameObject.AddComponent<Anim>();
                AnimationCurve curve = AnimationCurve.EaseInOut(0, 0, 1, 1);

                animResponses.Duration = 0.5f;
                animResponses.OnProgress += (p) =>
                {
                    _answersGroup.alpha = p;
                    _answersGroup.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(new Vector2(_destinationResponses.x, -1080), _destinationResponses, curve.Evaluate(p));
                };
                animResponses.OnFinish += () =>
                {
                    _answersGroup.alpha = 1f;
                    _answersGroup.GetComponent<RectTransform>().anchoredPosition = _destinationResponses;
                };

                // Enabled at once rather than in OnFinish, so the player can answer while the
                // buttons are still sliding in.
                _answersGroup.interactable = true;

                _animsGame.Add(animResponses);
            }

            // Moving timer
            AnimateTimerSlider();
            // Starts the image reveal; it is stopped as soon as the round ends, whether answered
            // or timed out.
            Coroutine alterationImageCoroutine = StartCoroutine(AlterImageCoroutine());

            // Elapsed.Seconds is the seconds part of the elapsed time, which matches whole elapsed
            // seconds here because every RoundDuration is under a minute.
            while (_answerChoice == -1 && timer.Elapsed.Seconds < GameLevels[_indexDifficulty].RoundDuration)
            {
                yield return null;
                if (_gameMode == GameModeEnum.Survival)
                {
                    int left = Mathf.CeilToInt(_timerLimit - (float)_timerSurvival.Elapsed.TotalSeconds);
                    if (left <= 0)
                        break;
                }
            }

            // Stop the reveal and clear the effect so the whole picture can be seen during the
            // answer reveal.
            StopCoroutine(alterationImageCoroutine);

            if (_gameMode == GameModeEnum.Survival)
            {
                _timerSurvival.Stop();
            }

            RvolutionController.Instance.BackgroundManager.ResetMaterials();

            _answersGroup.interactable = false;
            _timerSlider.gameObject.SetActive(false);

            // A timeout leaves _answerChoice at -1, which never equals a valid index, so it falls
            // to the wrong-answer branch.
            if (_answerChoice == goodAnswerIndex)
            {
                // Example on Normal: answered after 5.7 s gives Seconds 5, so (20 - 5) * 2 = 30;
                // with 40 library videos a tenth adds 4, and 34 points are awarded.
                float score = (GameLevels[_indexDifficulty].RoundDuration - timer.Elapsed.Seconds) * GameLevels[_indexDifficulty].Multiplier;
                score += _gameStats.RealTotalRounds / 10;
                _gameStats.Score += Mathf.CeilToInt(score);

                // Applied in every mode but only read in Survival.
                _timerLimit += GameLevels[_indexDifficulty].TimeLimitBonusSurvival;
                _gameStats.GoodAnswers++;
                _gameStats.AddGoodCombo();
            }
            else
            {
                // Survival loses time only for a wrong click; a timeout is counted as a bad answer
                // without the time penalty.
                if (_answerChoice != -1 && _gameMode == GameModeEnum.Survival)
                    _timerLimit -= GameLevels[_indexDifficulty].PenaltyTimeSurvival;
                _gameStats.BadAnswers++;
                _gameStats.ResetGoodCombo();
            }

            ShowAnswer(goodAnswerIndex, _answerChoice);

            // Holds the reveal for 2.5 s, longer than the 2 s blink, before the next round starts.
            yield return new WaitForSecondsRealtime(2.5f); // Pour l'animation
        }

        /// <summary>
        /// Cycles through Effects in order and wraps to the first after the last; with two effects
        /// the rounds alternate.
        /// </summary>
        private string GetNextEffect()
        {
            string effect = Effects[_effectIndex];
            _effectIndex = (_effectIndex == Effects.Length - 1) ? 0 : _effectIndex + 1;
            return effect;
        }

        /// <summary>
        /// Zen writes the correct title in the response area. The other modes refresh the score and
        /// blink the correct button green and a wrong choice red.
        /// </summary>
        private void ShowAnswer(int goodAnswerIndex, int userAnswerIndex)
        {
            if (_gameMode == GameModeEnum.Zen)
            {
                _reponseArea.SetActive(true);
                _responseText.text = _answersButtons[goodAnswerIndex].GetText();
            }
            else
            {

                _scoreText.text = string.Format("{0}: {1}", LocalizationComponent.TranslateText("Game.Score"), _gameStats.Score);

                Color oldColor = _answersButtons[goodAnswerIndex].GetImage().color;

                Anim animResponses = _answersButtons[goodAnswerIndex].GetImage().gameObject.AddComponent<Anim>();

                animResponses.Duration = EndRoundDuration;
                animResponses.OnProgress += (p) =>
                {
                    // PingPong over p * 10 swings between 0 and 1 five times during the animation,
                    // giving five blinks.
                    _answersButtons[goodAnswerIndex].GetImage().color = new Color(0, Mathf.PingPong(p * 10f, 1), 0, 1f);

                    if (userAnswerIndex != -1 && userAnswerIndex != goodAnswerIndex)
                        _answersButtons[userAnswerIndex].GetImage().color = new Color(Mathf.PingPong(p * 10f, 1), 0, 0, 1f);
                };
                animResponses.OnFinish += () =>
                {
                    // Both buttons get back the correct button's colour from before the blink,
                    // since all answer buttons come from the same resource.
                    _answersButtons[goodAnswerIndex].GetImage().color = oldColor;

                    if (userAnswerIndex != -1 && userAnswerIndex != goodAnswerIndex)
                        _answersButtons[userAnswerIndex].GetImage().color = oldColor;
                };
            }
        }

        /// <summary>
        /// Drains the slider from full to empty over the round duration; it is tracked so that
        /// cleanup can remove it if the game ends early.
        /// </summary>
        private void AnimateTimerSlider()
        {
            Anim animTimer = _timerSlider.gameObject.AddComponent<Anim>();

            animTimer.Duration = GameLevels[_indexDifficulty].RoundDuration;
            animTimer.OnProgress += (p) =>
            {
                _timerSlider.value = 1f - p;
            };

            _animsGame.Add(animTimer);
        }

        /// <summary>
        /// Draws a random remaining element and moves it to the output until the input is empty.
        /// The list passed in is emptied, so callers must pass a copy they do not need.
        /// </summary>
        private List<E> ShuffleList<E>(List<E> inputList)
        {
            List<E> randomList = new List<E>();

            System.Random r = new System.Random();
            int randomIndex = 0;
            while (inputList.Count > 0)
            {
                randomIndex = r.Next(0, inputList.Count); //Choose a random object in the list
                randomList.Add(inputList[randomIndex]); //add it to the new, random list
                inputList.RemoveAt(randomIndex); //remove to avoid duplicates
            }

            return randomList; //return the new random list
        }

        /// <summary>
        /// Shows the translated text for the given localization key in the info area.
        /// </summary>
        public void SetInfo(string message)
        {
            _infoText.text = LocalizationComponent.TranslateText(message);
        }

        /// <summary>
        /// Reveals the picture in AlterCount steps. With 20 steps the effect factor goes 1.0, 0.95,
        /// 0.90 and so on down to 0.10, and the last step resets the materials to show the plain
        /// image.
        /// </summary>
        IEnumerator AlterImageCoroutine()
        {
            int count = GameLevels[_indexDifficulty].AlterCount;

            for (int i = 0; i < count; i++)
            {
                if (i < count - 1)
                {
                    RvolutionController.Instance.BackgroundManager.SetFactorEffect(1f - ((float)i / (float)count));
                }
                else
                {
                    RvolutionController.Instance.BackgroundManager.ResetMaterials();
                }

                // AlterDuration is a float, so the division does not truncate. Example: Hard gives
                // 15 / 20 = 0.75 s per step; Easy gives 30 / 20 = 1.5 s per step, or 30 s in total.
                yield return new WaitForSecondsRealtime((GameLevels[_indexDifficulty].AlterDuration / count));
            }
        }

        /// <summary>
        /// Returns to the root menu with every other canvas hidden; also used as the error exit
        /// from PrepareGameCoroutine and the end of a Zen game.
        /// </summary>
        public void GoToMainMenu()
        {
            _mainMenuCanvas.enabled = true;
            _menuCanvas.enabled = true;
            _classicOrZenMenuCanvas.enabled = false;
            _survivalOrMarathonMenuCanvas.enabled = false;
            _prepareCanvas.enabled = false;
            _gameCanvas.enabled = false;
            _endGameCanvas.enabled = false;
            _mainMenuView.FocusIn();
        }

        /// <summary>
        /// Destroying the object triggers OnDestroy, which detaches input and releases any
        /// WaitForClose caller.
        /// </summary>
        public void CancelFromMainMenu()
        {
            Destroy(gameObject);
        }

        public void CancelFromGame()
        {
            EndGame();
        }

        /// <summary>
        /// Cancelling during preparation stops PrepareGameCoroutine or BuildMatch through
        /// StopAllCoroutines. Any buttons already built are removed before returning to the menu.
        /// </summary>
        public void CancelFromPrepare()
        {
            ClearAnimsAndStopCoroutines();
            ClearResponsesButtons();
            ResetBackgroundImageAndEffect();
            GoToMainMenu();
        }

        /// <summary>
        /// Closes the statistics, cleans up, and either shows the end screen or, in Zen, goes
        /// straight back to the main menu without statistics.
        /// </summary>
        private void EndGame()
        {
            _gameStats.EndGame();
            if (_gameMode == GameModeEnum.Survival)
            {
                // Survival bonus of 10 points per whole second played; example: 83.4 s adds 830.
                _gameStats.Score += ((int)_gameStats.GameDuration.TotalSeconds) * 10;
            }

            _endGameView.FocusIn();
            _background.color = new Color(_background.color.r, _background.color.g, _background.color.b, 1);

            // Stops all coroutines, including the BuildMatch and NewRound that may still be
            // running when called from CancelFromGame.
            ClearAnimsAndStopCoroutines();
            ClearResponsesButtons();
            ResetBackgroundImageAndEffect();

            if (_gameMode == GameModeEnum.Zen)
            {
                GoToMainMenu();
                return;
            }

            _gameCanvas.enabled = false;
            _endGameCanvas.enabled = true;

            GenerateStatsText();

            AnimateStatsCircularModule();
        }

        /// <summary>
        /// Clears the quiz effect and puts the default themed background back in place of the last
        /// round picture.
        /// </summary>
        private static void ResetBackgroundImageAndEffect()
        {
            RvolutionController.Instance.BackgroundManager.ResetMaterials();
            Sprite background = RvolutionBusiness.Instance.GetSpriteFromResource("component/Themes/Background/backgroundNew");
            RvolutionController.Instance.BackgroundManager.SetImage(background.name, background);
        }

        private void ClearResponsesButtons()
        {
            // Null before the first BuildMatch, for example when preparation is cancelled early.
            if (_answersButtons == null)
                return;
            foreach (BlindTestAnswerButtonComponent answer in _answersButtons)
            {
                answer.OnReponse -= SetResponse;
                // The list is cleared below; BuildMatch replaces it with a new list at the next
                // game.
                Destroy(answer.gameObject);
            }
            _answersButtons.Clear();
        }

        private void ClearAnimsAndStopCoroutines()
        {
            // Destroyed Unity objects compare equal to null, so entries already destroyed are
            // skipped.
            foreach (Anim a in _animsGame)
            {
                if (a != null)
                {
                    Destroy(a);
                }
            }

            _animsGame.Clear();
            StopAllCoroutines();
        }

        /// <summary>
        /// Fills the circular images to the share of good answers with an eased two-second curve
        /// and counts the percentage up alongside; example: 7 good out of 10 ends at 70%.
        /// </summary>
        private void AnimateStatsCircularModule()
        {
            Anim animPercent = _statsPercentText.gameObject.AddComponent<Anim>();
            AnimationCurve curve = AnimationCurve.EaseInOut(0, 0, 1, 1);

            animPercent.Duration = EndRoundDuration;
            animPercent.OnProgress += (p) =>
            {
                foreach (Image image in _statsPercentImages)
                {
                    image.fillAmount = Mathf.Lerp(0.0f, EvaluateRatioGoodResponses(), curve.Evaluate(p));
                }

                // The text is read back from the first image's fill, so the number and the rings
                // stay in step.
                _statsPercentText.text = string.Format("{0}%", Mathf.CeilToInt(_statsPercentImages.First().fillAmount * 100f));
                _statsPercentText.transform.localScale = Vector3.Lerp(Vector3.one * 0.5f, Vector3.one, curve.Evaluate(p));

            };
        }

        /// <summary>
        /// Share of good answers used by the end-screen ring; the denominator depends on the mode.
        /// </summary>
        private float EvaluateRatioGoodResponses()
        {
            if (_gameMode == GameModeEnum.Marathon)
            {
                // Marathon divides by every usable video, so stopping early after a bad answer
                // lowers the share.
                return _gameStats.GoodAnswers / (float)_gameStats.RealTotalRounds;
            }
            else if (_gameMode == GameModeEnum.Survival)
            {
                // Survival divides by rounds actually played, with a guard for a game that ended
                // before any round.
                if (_gameStats.RoundsPlayed == 0)
                    return 0;

                return _gameStats.GoodAnswers / (float)_gameStats.RoundsPlayed;
            }

            // Classic divides by the chosen round count, which is at least 10, so this never
            // divides by zero.
            return _gameStats.GoodAnswers / (float)_gameStats.TotalRounds;
        }

        private void GenerateStatsText()
        {
            _statsText.text = "<b>" + LocalizationComponent.TranslateText("Game.GameMode") + " :</b> " + LocalizationComponent.TranslateText("GameMode." + _gameMode.ToString()) + " - " + LocalizationComponent.TranslateText(GameLevels[_indexDifficulty].Name) + "\n\n";
            // Played rounds are shown against all videos in Survival and Marathon and against the
            // chosen count otherwise.
            _statsText.text += string.Format("<b>{0} :</b> {1} / {2}\n", LocalizationComponent.TranslateText("Game.Rounds"), _gameStats.RoundsPlayed, (_gameMode == GameModeEnum.Survival || _gameMode == GameModeEnum.Marathon ? _gameStats.RealTotalRounds : _gameStats.TotalRounds));

            _statsScoreText.text = _gameStats.Score.ToString();

            _statsText.text += "<b>" + LocalizationComponent.TranslateText(_gameMode == GameModeEnum.Survival ? "Game.SurvivalTime" : "Game.Time") + " :</b> " + GetGameTime() + "\n";

            // The best streak of good answers is listed only for Classic and Survival.
            if(_gameMode == GameModeEnum.Classic || _gameMode == GameModeEnum.Survival)
            {
                _statsText.text += string.Format("<b>{0} :</b> {1}\n", LocalizationComponent.TranslateText("Game.GoodAnswersStreak"), _gameStats.BestComboGood);
            }
        }

        /// <summary>
        /// Total whole minutes plus the seconds part; example: 125 s reads as 2 minutes and 5
        /// seconds.
        /// </summary>
        private string GetGameTime()
        {
            return string.Format("{0} {1} {2} {3}", (int)_gameStats.GameDuration.TotalMinutes, LocalizationComponent.TranslateText("Game.Minutes"), _gameStats.GameDuration.Seconds, LocalizationComponent.TranslateText("Game.Seconds"));
        }


        /// <summary>
        /// Sets the choice directly, without the Zen check or range clamp that SetResponse applies.
        /// </summary>
        public void Answer(int answerChoice)
        {
            _answerChoice = answerChoice;
        }

        public void ChangeDifficulty()
        {
            // Cycles Easy, Normal, Hard, then back to Easy.
            _indexDifficulty = _indexDifficulty == 2 ? 0 : _indexDifficulty + 1;

            UpdateVisuals();
        }

        public void ChangeRoundsCount()
        {
            // Steps 10, 20 and so on up to 100, then wraps to 10.
            _roundsChoseByUser = _roundsChoseByUser == 100 ? 10 : _roundsChoseByUser + 10;

            UpdateVisuals();
        }

        /// <summary>
        /// Rewrites every difficulty and round-count label so all menu copies show the current
        /// choice.
        /// </summary>
        private void UpdateVisuals()
        {
            foreach (Text text in _difficultyVisualTexts)
            {
                text.text = LocalizationComponent.TranslateText("Game.Difficulty") + " : " + LocalizationComponent.TranslateText(GameLevels[_indexDifficulty].Name);
            }

            foreach (Text text in _roundVisualTexts)
            {
                text.text = string.Format("{0} : {1}", LocalizationComponent.TranslateText("Game.Rounds"), _roundsChoseByUser);
            }
        }


        private void Update()
        {
            // _timerSurvival exists only once a Survival match has started.
            if (_gameMode == GameModeEnum.Survival && _timerSurvival != null)
            {
                int left = Mathf.CeilToInt(_timerLimit - (float)_timerSurvival.Elapsed.TotalSeconds);
                // Negative remaining time is shown as 0.
                _timerText.text = Mathf.Clamp(left, 0, Mathf.Infinity).ToString();

                // On each tick of the displayed second the text jumps to 1.5 times its size, and
                // the Lerp below eases it back towards normal size.
                if (_lastTimeLeft != left)
                    _timerText.transform.localScale = Vector3.one * 1.5f;

                _lastTimeLeft = left;

                _timerText.transform.localScale = Vector3.Lerp(_timerText.transform.localScale, Vector3.one, Time.deltaTime * 8);
            }
        }

        public void SetResponse(int response)
        {
            // Zen is unscored, so answers are ignored and each round runs until its time limit.
            if (_gameMode == GameModeEnum.Zen)
                return;

            // Clamped so a key for a button that does not exist selects the last button instead of
            // an invalid index.
            _answerChoice = Mathf.Clamp(response, 0, GameLevels[_indexDifficulty].AnswersCount - 1);
        }
        #endregion
    }
}
