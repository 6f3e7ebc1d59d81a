/*
 * Holds place, the object under the image target where content and the loading object are put,
 * and brings what is placed there into view.
 */
using UnityEngine;

public class CloudRecoContentManager : MonoBehaviour
{
    private static CloudRecoContentManager _instance;
    public static CloudRecoContentManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<CloudRecoContentManager>().GetComponent<CloudRecoContentManager>();
            }
            return _instance;
        }
    }

    public GameObject place;

    public void HandleAugmentation()
    {
        place.SetActive(true);
    }
}
