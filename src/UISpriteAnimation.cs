/*
 * Cycles an Image through sprites loaded from Resources for the chosen sprite type, showing a new
 * frame whenever the configured interval in seconds has elapsed.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISpriteAnimation : MonoBehaviour
{
    [SerializeField]
    private SpriteType _spriteType;

    [SerializeField]
    private float _animationSpeed = 1;

    private Sprite[] _sprites;

    private Image _targetImage;

    private int _currentSpriteIndex;
    private float _timeElapsed;

    private void Awake()
    {
        _targetImage = GetComponent<Image>();

        switch (_spriteType)
        {
            case SpriteType.Dots:
                _sprites = Resources.LoadAll<Sprite>("ContextualViews/Loaders/waiting-bar-sprites");
                break;
            case SpriteType.SlidingBar:
                _sprites = Resources.LoadAll<Sprite>("ContextualViews/Loaders/sliding-bar-spritesheet");
                break;
        }

        _targetImage.sprite = _sprites[0];
    }

    private void Update()
    {
        _timeElapsed += Time.deltaTime;

        if (_timeElapsed < _animationSpeed)
        {
            return;
        }

        // Subtracts rather than resets, which keeps the leftover time; at most one frame advances
        // per Update, even after a long pause.
        _timeElapsed -= _animationSpeed;

        // Wraps before indexing, so after the last sprite the next step shows sprite 0.
        if (_currentSpriteIndex >= _sprites.Length)
        {
            _currentSpriteIndex = 0;
        }

        _targetImage.sprite = _sprites[_currentSpriteIndex];
        ++_currentSpriteIndex;
    }
}
