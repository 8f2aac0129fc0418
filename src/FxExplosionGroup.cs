/*
 * Holds inspector references to an array of effect objects and a separate fxContinue object; its
 * empty Start and Update add no behaviour.
 */
using UnityEngine;

public class FxExplosionGroup : MonoBehaviour
{
    public GameObject[] fxGroup;
    public GameObject fxContinue;

    // ============================================================
    //                          STANDARD
    // ============================================================
    // ---- For Initialization
    void Start()
    {

    }

    // ---- Called once per frame
    void Update()
    {

    }
}
