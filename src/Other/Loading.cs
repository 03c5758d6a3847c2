using UnityEngine;

namespace Other {

    /// <summary>
    /// The loading indicator shown while a purchase runs.
    /// </summary>
    public class Loading : MonoBehaviour {

        public void Stop() {
            gameObject.SetActive(false);
        }
    }
}
