using UnityEngine;

// Mary at her castle: she runs out and casts, as her picture's animator plays it.
public class MaryRunAndCast : MonoBehaviour
{
    public void RunAndCast()
    {
        GetComponentInChildren<Animator>().Play("run_and_cast");
    }
}
