/*
 * Runs a timing game on a rotating object, where each Space press reverses its spin and counts as
 * a hit if its trigger overlaps a PuzzleHitbox collider, otherwise as a miss. Hits turn the hitbox
 * and raise speed, score and health, and they fade and grow IMG. Misses cut speed, score and
 * health, brighten and shrink IMG, raise interference and shake the camera. Health is clamped to
 * -20..100, and reaching -20 with IMG fully opaque starts the death-screen coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RotaciónAutomatica : MonoBehaviour
{
    public GameObject Hitbox;

    /// <summary>
    /// Starts true, so a press before any trigger event counts as a hit.
    /// </summary>
    private bool Estadentro = true;
    private bool Derecha = true;

    public float Velocidad = 10f;

    public Image IMG;
    public Image IMG2;
    public Image IMG3;
    public Color color;
    public Color color2;
    public Color color3;

    public float incrementoTransparencia = 0.1f;
    public float decrementoEscala;
    /// <summary>
    /// Step for IMG2 alpha and interference volume; a hit lowers the volume by only half of it.
    /// </summary>
    private float incrementotrnsp = 0.05f;
    public float escalaMinima;
    public Vector2 escalaInicial = new Vector2(1.7f, 1.7f);
    public int Vida = 100;
    /// <summary>
    /// Alpha added to the death overlay every 0.1 s in MuertePantalla.
    /// </summary>
    private float TransparenciaMuerte = 0.1f;

    public float vibracionRango;
    public float duracionVibrar;

    public AudioSource Panel;
    public AudioSource Interferencia;
    public AudioSource MuerteMusic;
    public AudioClip Dead;
    public AudioClip Miss;
    public AudioClip Success;

    public GameObject PantallaMuerte;

    private bool sonidoReproducido;

    private bool sonidoReproducidoRecientemente;
    private bool sonidoInterferenciaActiva;

    void Start()
    {
        IMG.color = color;
        IMG2.color = color2;
        PantallaMuerte.SetActive(false);
    }

    private IEnumerator ActivarPantallaMuerte()
    {
        yield return new WaitForEndOfFrame();
        // Update re-enters the death branch every frame until this flag is set.
        sonidoReproducidoRecientemente = true;
        PantallaMuerte.SetActive(true);
        // Running on the camera keeps the fade going after this object is deactivated below, since
        // a deactivated object's coroutines stop.
        Cámara.instance.StartCoroutine(MuertePantalla());
        Destroy(Interferencia);
        gameObject.SetActive(false);
    }

    private IEnumerator MuertePantalla()
    {
        yield return new WaitForSeconds(1.5f);

        // From alpha 0, steps of 0.1 pass 0.7 after eight steps, about 0.8 s.
        while (IMG3.color.a <= 0.7)
        {
            yield return new WaitForSeconds(0.1f);
            color3.a += TransparenciaMuerte;
            IMG3.color = color3;
        }
        yield return new WaitForSeconds(2.5f);
        MuerteMusic.Play();
    }

    void Update()
    {
        // A miss from -10 leaves -30 until this clamp raises it to -20, the value the death check
        // compares against.
        Vida = Mathf.Clamp(Vida, -20, 100);

        if (sonidoReproducidoRecientemente == false && Vida == -20 && IMG.color.a==1)
        {
            Panel.PlayOneShot(Dead);
            Panel.volume = 1;
            StartCoroutine(ActivarPantallaMuerte());
        }

        if (Input.GetKeyDown(KeyCode.Space))
        {
            // The toggle runs before the hit and miss checks, so every press reverses direction
            // whether or not it scores.
            Derecha = !Derecha;
        }

        if (Derecha)
        {
            // Turns at 10 times Velocidad degrees per second, so the default 10 gives 100.
            gameObject.transform.Rotate(0, 0, 10 * Time.deltaTime * Velocidad);
        }
        else
        {
            gameObject.transform.Rotate(0, 0, -10 * Time.deltaTime * Velocidad);
        }

        if (Estadentro == true && Input.GetKeyDown(KeyCode.Space))
        {
            Hitbox.GetComponent<Puzzle>().FuePresionado = true;
            Panel.PlayOneShot(Success);
            Panel.volume = 0.4f;
            // Speed grows by 2 while it is at most 100, so it can end at 102.
            if (Velocidad <= 100)
            {
                Velocidad = Velocidad + 2;
            }

            Puntuacion.GetComponent<Score>().Aumento(20);

            Vida = Vida + 10;

            Vector3 nuevaescala = IMG.transform.localScale;
            // Hits grow IMG by half the shrink step a miss applies, capped at escalaInicial.
            nuevaescala += new Vector3(decrementoEscala * 0.5f, decrementoEscala * 0.5f, 0);

            nuevaescala.x = Mathf.Min(nuevaescala.x, escalaInicial.x);
            nuevaescala.y = Mathf.Min(nuevaescala.y, escalaInicial.y);

            IMG.transform.localScale = nuevaescala;

            // Hits fade IMG by half the alpha a miss adds, so two hits undo one miss.
            color.a -= incrementoTransparencia * 0.5f;
            color.a = Mathf.Clamp01(color.a);
            IMG.color = color;

            color2.a -= incrementotrnsp;
            color2.a = Mathf.Clamp01(color2.a);
            Interferencia.volume -= incrementotrnsp * 0.5f;

            // A hit during a running shake skips starting another one.
            if (!Vibrando)
            {
                StartCoroutine(Vibrar());
            }
            IMG2.color = color2;
        }

        // Presses outside the hitbox are not penalised while a shake runs.
        if (Estadentro == false && Input.GetKeyDown(KeyCode.Space) && !Vibrando)
        {
            Cámara.instance.MoverCamara(3, 3, 0.25f);

            // Above 15, speed drops by 4, so it settles between 11 and 15; from 16 it falls to 12.
            if (Velocidad > 15)
            {
                Velocidad = Velocidad - 4;
            }

            Puntuacion.GetComponent<Score>().Restar(30);

            Interferencia.volume += incrementotrnsp;

            // Only the first miss with audible interference starts playback; later misses only
            // raise its volume.
            if (sonidoInterferenciaActiva == false && Interferencia.volume!=0)
            {
                StartCoroutine(InterferenciaSonidos());
            }

            color.a += incrementoTransparencia;
            color.a = Mathf.Clamp01(color.a);

            IMG.color = color;

            color2.a += incrementotrnsp;
            color2.a = Mathf.Clamp01(color2.a);
            IMG2.color = color2;

            Vector3 nuevaescala = IMG.transform.localScale;

            nuevaescala -= new Vector3(decrementoEscala, decrementoEscala, 0);

            nuevaescala.x = Mathf.Max(nuevaescala.x, escalaMinima);
            nuevaescala.y = Mathf.Max(nuevaescala.y, escalaMinima);
            Vida = Vida - 20;

            // Skips the miss clip when this miss brings health to -20 or below.
            if (Vida > -20)
            {
                Panel.PlayOneShot(Miss);
                Panel.volume = 0.4f;
            }

            IMG.transform.localScale = nuevaescala;

            StartCoroutine(Vibrar());
        }
    }

    private IEnumerator InterferenciaSonidos()
    {
        yield return new WaitForEndOfFrame();
        Interferencia.Play();
        sonidoInterferenciaActiva = true;
    }

    private IEnumerator Vibrar()
    {
        Vibrando = true;
        // Stored so the image returns to this position after shaking.
        Vector3 posicionInicialVibracion = IMG.transform.position;
        float tiempoInicioVibracion = Time.time;

        // Every 0.1 s, IMG jumps to a fresh random offset within plus or minus vibracionRango on
        // both axes.
        while (Time.time - tiempoInicioVibracion < duracionVibrar)
        {
            float RangoX = UnityEngine.Random.Range(-vibracionRango, vibracionRango);
            float RangoY = UnityEngine.Random.Range(-vibracionRango, vibracionRango);

            Vector3 desplazamiento = new Vector3(RangoX, RangoY, 0);

            IMG.transform.position = posicionInicialVibracion + desplazamiento;

            yield return new WaitForSeconds(0.1f);
        }
        // The extra 0.2 s keeps Vibrando set, blocking misses a little longer.
        yield return new WaitForSeconds(0.2f);
        posicionInicial = IMG.transform.position;
        IMG.transform.position = posicionInicialVibracion;
        Vibrando = false;
        sonidoReproducido = false;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("PuzzleHitbox"))
        {
            // Overlap tracked here decides hit or miss on the next press.
            Estadentro = true;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("PuzzleHitbox"))
        {
            Estadentro = false;
        }
    }

    private bool Vibrando;
    private float tiempoInicioVibracion;
    private Vector3 posicionInicial;
    public GameObject Puntuacion;
}
