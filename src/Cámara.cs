/*
 * MoverCamara starts a camera shake by setting the Cinemachine noise gains, and Update then fades
 * the amplitude linearly to zero over the given time. Update also quits the application when
 * Escape is pressed.
 */
using UnityEngine;
using Cinemachine;

public class Cámara : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so callers reach the last instance to wake.
    /// </summary>
    public static Cámara instance;
    public CinemachineVirtualCamera cam;

    private CinemachineBasicMultiChannelPerlin shake;

    private float tiempomove;

    private float timetotal;

    private float intensidadinicial;

    private void Awake()
    {
        instance = this;
        shake = cam.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
    }

    public void MoverCamara(float intensidad, float frecuencia, float tiempo)
    {
        shake.m_AmplitudeGain = intensidad;
        shake.m_FrequencyGain = frecuencia;
        intensidadinicial = intensidad;
        timetotal = tiempo;
        tiempomove = tiempo;
    }

    private void Update()
    {
        if (tiempomove > 0)
        {
            tiempomove -= Time.deltaTime;
            // t runs from 0 to 1 as the timer drains: intensity 3 over 0.25 s gives 1.5 at the
            // halfway point. Once the timer passes zero, Lerp clamps t and the amplitude settles
            // at 0.
            shake.m_AmplitudeGain = Mathf.Lerp(intensidadinicial, 0, 1 - (tiempomove / timetotal));
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

}
