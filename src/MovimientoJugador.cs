/*
 * Declares a horizontal-input field and an empty per-frame update.
 */
using UnityEngine;

public class MovimientoJugador : MonoBehaviour
{
    private float HorizontalInput;

    void Update()
    {
    }
}
