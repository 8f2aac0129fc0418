/*
 * Hides its own object on Start and holds a reference to the body text.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowNetworkError : MonoBehaviour
{
    public GameObject windowNetworkErrorTextBody;

    void Start()
    {
        gameObject.SetActive(false);
    }
}
