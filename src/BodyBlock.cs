/*
 * Exposes a block body's child objects, which Block uses for parenting and measuring height.
 */
using UnityEngine;

public class BodyBlock : MonoBehaviour
{

    public GameObject boardPipeGroup;
    public GameObject boardBack_1;
    public GameObject boardBack_2;
    public GameObject coinGroup;
    public GameObject fxSmoke;

    void Start()
    {

    }
}
