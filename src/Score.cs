/*
 * Keeps a running integer total that starts at zero and can go negative, and rewrites the label
 * after every add or subtract.
 */
using TMPro;
using UnityEngine;

public class Score : MonoBehaviour
{
    public TextMeshProUGUI Puntuacion;
    private int total;

    public void Aumento(int puntos)
    {
        total += puntos;
        Puntuacion.SetText(total.ToString());
    }

    public void Restar(int puntos)
    {
        total -= puntos;
        Puntuacion.SetText(total.ToString());
    }
}
