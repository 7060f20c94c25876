/*
 * Bounces the screensaver logo inside its parent rect. Start picks a random normalized direction
 * and stores half the logo size. Each Update moves the logo at 10 units per second. When the
 * predicted position's edge would pass an edge of the parent rect, the matching direction
 * component turns back inward.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Assets.Scripts.Components.ScreenSaver
{
    /// <summary>
    /// Composant représentant le logo du screenSaver
    /// </summary>
    public class ScreenSaverLogoComponent : MonoBehaviour
    {
        [SerializeField]
        private RectTransform _parentRectTransform;

        //speed of the logo
        private Vector3 _direction;
        private const float _speed = 10;

        //Size of the logo
        private Vector2 _logoSize;

        private void Start()
        {
            _direction = new Vector3();
            _direction.x = Random.Range(-1f, 1f);
            _direction.y = Random.Range(-1f, 1f);
            // If both random components came out 0, Normalize leaves a zero vector and the logo
            // does not move.
            _direction.Normalize();

            // Half extents, so newPosition plus or minus _logoSize gives the logo's edges around
            // its local position.
            _logoSize = (transform as RectTransform).sizeDelta * 0.5f;
        }

        private void Update()
        {
            MoveLogo();
        }

        /// <summary>
        /// Fonction déplaçant le logo
        /// </summary>
        private void MoveLogo()
        {
            Vector3 newPosition = this.transform.localPosition + _direction * Time.deltaTime * _speed;
            // Abs sets the sign toward the inside instead of negating it, so a logo already past
            // an edge keeps heading in and does not flip back and forth each frame.
            if (newPosition.x + _logoSize.x > _parentRectTransform.rect.x + _parentRectTransform.rect.width)
            {
                _direction.x = -Mathf.Abs(_direction.x);
            }
            else if (newPosition.x - _logoSize.x < _parentRectTransform.rect.x)
            {
                _direction.x = Mathf.Abs(_direction.x);
            }

            if (newPosition.y + _logoSize.y > _parentRectTransform.rect.y + _parentRectTransform.rect.height)
            {
                _direction.y = -Mathf.Abs(_direction.y);
            }
            else if (newPosition.y - _logoSize.y < _parentRectTransform.rect.y)
            {
                _direction.y = Mathf.Abs(_direction.y);
            }

            // The move uses the direction just corrected, so a bounce takes effect in the same
            // frame it is detected.
            this.transform.Translate(_direction * Time.deltaTime * _speed);
        }
    }
}
