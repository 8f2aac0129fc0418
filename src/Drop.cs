/*
 * A water drop. If it hits the water group before falling below local y -2.5, it is removed at
 * once. After that point any collision spawns a spray just below it, hides its sprite, and
 * destroys the drop after 0.1 s and the spray after 1 s.
 */
using UnityEngine;

public class Drop : MonoBehaviour
{
    public GameObject spriteDrop;

    private bool isCollisionEnable;
    private GameObject fxSpray;
    // Use this for initialization
    void Start()
    {
        isCollisionEnable = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Once set, the flag never turns off.
        if (this.gameObject.transform.localPosition.y < -2.5f)
        {
            isCollisionEnable = true;
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (isCollisionEnable)
        {
            Quaternion qua = Quaternion.identity;
            Vector3 position = Vector3.zero;
            fxSpray = Instantiate(Resources.Load("main_prefabs/other/fx_spray"), position, qua) as GameObject;
            fxSpray.transform.position = new Vector3(this.gameObject.transform.position.x, this.gameObject.transform.position.y - 0.25f, this.gameObject.transform.position.z);
            spriteDrop.SetActive(false);
            Destroy(this.gameObject, 0.1f);
            Destroy(fxSpray, 1.0f);
        }
        else if (collision.gameObject.name == "water_group")
        {
            Destroy(this.gameObject);
        }

    }
}
