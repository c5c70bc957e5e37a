/*
 * Whenever another script sets the pressed flag, turns this object once by a random Z angle
 * between the two limits and then clears the flag.
 */
using UnityEngine;

public class Puzzle : MonoBehaviour
{
    
    public bool FuePresionado;

    public float RotacionMinima;
    public float RotacionMaxima;

    void Update()
    {
        if (FuePresionado == true)
        {
            gameObject.transform.Rotate(0, 0, UnityEngine.Random.Range(RotacionMinima, RotacionMaxima));
            FuePresionado = false;
        }
    }

}
