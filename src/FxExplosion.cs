using UnityEngine;

/// <summary>
/// Empty component with no behaviour. Any object can carry it.
/// </summary>
public class FxExplosion : MonoBehaviour
{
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
