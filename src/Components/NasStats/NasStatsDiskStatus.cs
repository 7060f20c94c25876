/*
 * Shows one disk's number, health percentage and status sprite: the on sprite when health is above
 * 50, the off sprite at 50 or below. For example, health 73 on disk 3 shows "73%" and the
 * translated disk label followed by " 3:".
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.NasStats
{
    public class NasStatsDiskStatus : MonoBehaviour
    {
        [SerializeField]
        private Sprite _diskOnSprite;
        [SerializeField]
        private Sprite _diskOffSprite;
        [SerializeField]
        private Image _statusImage;
        [SerializeField]
        private Text _progress;
        [SerializeField]
        private Text _name;

        public void SetDiskStatus(int number, int health)
        {
            _statusImage.sprite = health > 50 ? _diskOnSprite : _diskOffSprite;
            _progress.text = string.Format("{0}%", health);
            _name.text = LocalizationComponent.TranslateText("NasStats.Disk") + " " + number + ":";
        }
    }
}
