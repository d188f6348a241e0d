using UnityEngine;

public class BG : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Throws if the child "bg_3d" is missing.
        transform.Find("bg_3d").gameObject.SetActive(true);
    }
}
