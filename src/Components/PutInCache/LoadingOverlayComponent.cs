/*
 * Overlay shown while a rescrap is saved: Start fires its Animator's "Open" trigger, and Destroy
 * removes the whole GameObject once the work ends.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.PutInCache
{
    public class LoadingOverlayComponent : MonoBehaviour
    {
        public Text Message;
        public Text Disclaimer;

        // Start is called before the first frame update
        void Start()
        {
            GetComponent<Animator>().SetTrigger("Open");
        }

        public void Destroy()
        {
            Destroy(gameObject);
        }
    }
}
