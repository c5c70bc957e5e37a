/*
 * Applies the chosen frame-rate cap once, when the object wakes.
 */
using UnityEngine;

public class LimiteFPS : MonoBehaviour
{

    /// <summary>
    /// Each member's value is the frame rate passed on as-is.
    /// </summary>
    public enum limites { NoLimite = 0, Limite30fps = 30, Limite60fps = 60, Limite120fps = 120, Limite240fps = 240 };

    public limites limit;

    void Awake()
    {
        Application.targetFrameRate = ((int)limit);
    }
}
