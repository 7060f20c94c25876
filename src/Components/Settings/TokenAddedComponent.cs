/*
 * One row of a token list that shows a token's text, type and state, shades odd-indexed rows, and
 * sets explicit UI navigation on its revoke button. Revoking runs a coroutine that calls
 * RvolutionCloudClient.ReleaseToken with the token text. On failure, the state label shows a
 * message looked up by error code in the parent AccountViewDesktopComponent; on success, the
 * parent's GetTokenRequestCoroutine is called.
 */
using System.Collections;
using Assets.Scripts.Business;
using Rvolution.Api.Common;
using Button = UnityEngine.UI.Button;
using Rvolution.Api.Common.Results;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Settings
{
    public class TokenAddedComponent : MonoBehaviour
    {
        public Text TokenText;
        public Text TokenType;
        public Text State;
        public Image Background;
        public int index;

        public string TokenTextString
        {
            get { return this.TokenText.text; }
            set { this.TokenText.text = value; }
        }
        public string TokenTypeString
        {
            get { return this.TokenType.text; }
            set { this.TokenType.text = value; }
        }
        public string StateText
        {
            get { return this.State.text; }
            set { this.State.text = value; }
        }

	    public Selectable onUp;
	    public Selectable OnDown;
	    public Selectable OnLeft;

	    private void Start()
        {    
            // Odd indexes get a translucent white background, so for indexes 0 to 3, rows 1 and 3
            // are shaded.
            if (this.index % 2 != 0)
            {
                this.Background.color = new Color(1, 1, 1, 0.2f);
            }

	        InitNavigation();
        }

	    public AccountViewDesktopComponent parent;

        public void RevokeToken()
        {
            StartCoroutine(this.MakeRemoveTokenRequest());
        }

        public IEnumerator MakeRemoveTokenRequest()
        {
            State.text = LocalizationComponent.TranslateText("ReleaseToken.Trying");
            ErrorCodeResult resultRemoveTokens = null;

            // Waits on the release request; the callback stores the result that the check below
            // reads.
            yield return RvolutionCloudClient.ReleaseToken(TokenText.text, k =>
            {
                resultRemoveTokens = k;
            });

            if (!ErrorCode.Success.Equals(resultRemoveTokens.ErrorCode))
            {
                // Falls back to the Unknown message when the parent has no entry for the returned
                // error code.
                State.text = parent.ReleaseTokenMsgDictionary.ContainsKey(resultRemoveTokens.ErrorCode) ? parent.ReleaseTokenMsgDictionary[resultRemoveTokens.ErrorCode] : parent.ReleaseTokenMsgDictionary[ErrorCode.Unknown];
                Debug.Log("Something gone wrong on RemoveTokenRequest.");
                yield break;
            }
            
            parent.GetTokenRequestCoroutine();
        }

		public Selectable GetFirstElement() {
			return RevokeButton;
		}

	    public Button RevokeButton;
	    
	    public void InitNavigation()
	    {
			// Up, down and left come from the assigned selectables, while right keeps the button's
			// existing target.
			RevokeButton.navigation = new Navigation()
			{
				mode = Navigation.Mode.Explicit,
				selectOnUp = onUp,
				selectOnDown = OnDown,
				selectOnLeft = OnLeft,
				selectOnRight = RevokeButton.navigation.selectOnRight
			};
	    }
    }

}
