/*
 * Fills a title text and a body text from a ClufPopupSection. The paragraphs are joined with a
 * blank line between them and one newline is appended, so A and B give A, a blank line, B, then a
 * newline.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Cluf
{
    public class ClufSectionComponent : MonoBehaviour
    {
        [SerializeField]
        private Text _title;
        [SerializeField]
        private Text _blockText;

        public void Init(ClufPopupSection clufPopupSection)
        {
            _title.text = clufPopupSection.Title;
            _blockText.text = String.Join(Environment.NewLine + Environment.NewLine, clufPopupSection.BlockText);
            _blockText.text += Environment.NewLine;
        }
    }
}
