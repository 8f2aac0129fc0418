using UnityEngine;

/// <summary>
/// Holds references to the leaves on the end block.
/// </summary>
public class BlockEnd : MonoBehaviour
{
    public GameObject boardBackLeafLeft;
    public GameObject boardBackLeafRight;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
