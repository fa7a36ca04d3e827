/*
 * Provides Start and several public show methods, all with empty bodies, so calling any of them
 * has no effect.
 */
using UnityEngine;

public class vg_adtester : MonoBehaviour
{
    private void Start()
    {
    }

    public void showad()
    {
    }


    public void showadmob()
    {
    }

    public void showunity()
    {
    }

    public void showownad()
    {
    }

    public void showpagead()
    {
    }

    public void showfbad()
    {
    }
}
