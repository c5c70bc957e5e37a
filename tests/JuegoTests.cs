/*
 * Runs the example's Escenario under xunit and checks the game's behaviour through the values it
 * exposes: angles, speed, health, score text, camera shake, overlay alphas and scales, and the
 * lines the stub AudioSource prints. xunit builds a new instance for each test, so each starts
 * from a fresh scene. Console.SetOut captures what is printed so Veces can count plays.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Cinemachine;
using TMPro;
using UnityEngine;
using Xunit;

// One test a job, each on the example's scene; xunit runs the tests of one class one at a time.
public class JuegoTests
{
    private readonly StringWriter salida = new StringWriter();
    private Escenario escena = new Escenario(null, "Limite60fps");

    public JuegoTests() => Console.SetOut(salida);

    private RotaciónAutomatica Rotacion => escena.Rotacion;
    private float Puntero => escena.Puntero.transform.eulerAngles.z;
    private float Amplitud => escena.Camara.GetComponent<CinemachineBasicMultiChannelPerlin>().m_AmplitudeGain;
    private string Texto => escena.Puntuacion.GetComponent<TextMeshProUGUI>().text;
    /// <summary>
    /// Counts occurrences of the text in everything printed since this test began.
    /// </summary>
    private int Veces(string linea) => Regex.Matches(salida.ToString(), Regex.Escape(linea)).Count;

    [Fact]
    public void ElPunteroGiraYCadaSpaceLoInvierte()
    {
        escena.Correr(0.5f);
        // Half a second at 60 fps is 30 frames, and 50° there means 100° a second. Each Space
        // press reverses at that rate, back to 25 and on to 50.
        Assert.Equal(50, Puntero, 2);
        escena.Correr(0.25f, KeyCode.Space);
        Assert.Equal(25, Puntero, 2);
        escena.Correr(0.25f, KeyCode.Space);
        Assert.Equal(50, Puntero, 2);
    }

    [Fact]
    public void UnAciertoGiraLaZonaYSuma()
    {
        Puzzle puzzle = escena.Zona.GetComponent<Puzzle>();
        // Equal bounds fix the zone's new angle at 90.
        puzzle.RotacionMinima = puzzle.RotacionMaxima = 90;
        Rotacion.IMG.transform.localScale = new Vector3(1.6f, 1.6f, 1);
        escena.Correr(0.1f, KeyCode.Space);
        Assert.Equal(90, escena.Zona.transform.eulerAngles.z, 2);
        Assert.Equal(12, Rotacion.Velocidad);
        Assert.Equal("20", Texto);
        Assert.Equal(100, Rotacion.Vida);
        Assert.Equal(0.45f, Rotacion.IMG.color.a, 3);
        Assert.Equal(1.65f, Rotacion.IMG.transform.localScale.x, 3);
        Assert.Equal(1, Veces("Panel: plays Success once"));

        // Above 100 the speed rises no more, and the scale stops at 1.7.
        escena = new Escenario(null, "Limite60fps");
        Rotacion.Velocidad = 101;
        escena.Correr(0, KeyCode.Space);
        Assert.Equal(101, Rotacion.Velocidad);
        Assert.Equal(1.7f, Rotacion.IMG.transform.localScale.x, 3);
    }

    [Fact]
    public void UnFalloSacudeYCuesta()
    {
        // With the zone at 180° and the pointer at 0°, the pointer is outside. The next Correr(0)
        // sends OnTriggerExit2D before any press.
        escena.Zona.transform.Rotate(0, 0, 180);
        Rotacion.Velocidad = 20;
        Rotacion.escalaMinima = 1.65f;
        escena.Correr(0);
        Assert.Equal(0, Rotacion.IMG2.color.a);
        escena.Correr(0, KeyCode.Space);
        Assert.Equal(3, Amplitud);
        Assert.Equal(16, Rotacion.Velocidad);
        Assert.Equal("-30", Texto);
        Assert.Equal(80, Rotacion.Vida);
        Assert.Equal(1, Veces("Panel: plays Miss once"));
        Assert.Equal(0.05f, Rotacion.IMG2.color.a, 3);
        Assert.Equal(0.05f, Rotacion.Interferencia.volume, 3);
        Assert.Equal(1.65f, Rotacion.IMG.transform.localScale.x, 3);

        // While the image shakes, a press costs nothing.
        escena.Correr(0.7f, KeyCode.Space);
        Assert.Equal(80, Rotacion.Vida);
        Assert.Equal("-30", Texto);

        // Speed drops only while above 15; the static loop starts once.
        escena.Correr(0, KeyCode.Space);
        Assert.Equal(60, Rotacion.Vida);
        Assert.Equal(12, Rotacion.Velocidad);
        escena.Correr(0.7f);
        escena.Correr(0, KeyCode.Space);
        Assert.Equal(40, Rotacion.Vida);
        Assert.Equal(12, Rotacion.Velocidad);
        Assert.Equal(1, Veces("Interferencia: plays"));
    }

    [Fact]
    public void SeisFallosTerminanEnLaPantallaDeMuerte()
    {
        escena.Zona.transform.Rotate(0, 0, 180);
        // Six presses 0.7 s apart, all outside the zone. The test expects the last one to play
        // Dead instead of Miss.
        for (int i = 0; i < 6; i++)
        {
            escena.Correr(0.7f, KeyCode.Space);
        }
        Assert.Equal(5, Veces("Panel: plays Miss once"));
        Assert.Equal(1, Veces("Panel: plays Dead once"));
        Assert.False(escena.Puntero.activeSelf);

        escena.Correr(2.5f);
        Assert.True(Rotacion.IMG3.color.a > 0.7f);
        Assert.Equal(0, Veces("MuerteMusic"));
        escena.Correr(2.5f);
        Assert.Equal(1, Veces("MuerteMusic: plays MonoClip (1 ch"));
    }

    [Fact]
    public void LaSacudidaSeApagaYUnaNuevaLaReemplaza()
    {
        escena = new Escenario(null, "Limite120fps");
        // One frame first, so Awake and Start of the new behaviours have run before
        // Cámara.instance is read.
        escena.Correr(0);
        Cámara.instance.MoverCamara(3, 3, 0.25f);
        escena.Correr(0.125f);
        // Halfway through a 0.25 s shake of amplitude 3 the gain reads 1.5, and at its end 0.
        Assert.Equal(1.5f, Amplitud, 3);
        escena.Correr(0.125f);
        Assert.Equal(0, Amplitud, 3);

        Cámara.instance.MoverCamara(3, 3, 0.25f);
        escena.Correr(0.125f);
        Cámara.instance.MoverCamara(2, 3, 0.25f);
        escena.Correr(0.125f);
        // A shake started mid-fade replaces the old one: halfway through the new amplitude 2 it
        // reads 1.
        Assert.Equal(1, Amplitud, 3);
    }

    [Fact]
    public void EscapeSaleSinSacudida()
    {
        escena.Correr(0, KeyCode.Escape);
        Assert.True(Escena.salir);
    }

    [Fact]
    public void Limite30fpsDaTreintaFotogramasPorSegundo()
    {
        escena = new Escenario(null, "Limite30fps");
        escena.Correr(1);
        // 1 s of 1/30 s frames; the margin in Correr stops at the 30th frame despite the rounding
        // of the sum.
        Assert.Equal(30, Time.frameCount);
    }

    [Fact]
    public void LaMusicaEstereoPasaAMono()
    {
        escena.MuerteMusic.GetComponent<AudioController>().stereoClip.SetData(new[] { 0.2f, 0.6f, -1, 0 }, 0);
        escena.Correr(0);
        AudioClip mono = escena.MuerteMusic.GetComponent<AudioSource>().clip;
        float[] muestras = new float[2];
        mono.GetData(muestras, 0);
        Assert.Equal(new[] { 1, 22050, 22050 }, new[] { mono.channels, mono.samples, mono.frequency });
        // Each stereo pair is averaged: (0.2 + 0.6) / 2 = 0.4 and (-1 + 0) / 2 = -0.5. The blank
        // clip gives 22050 samples at 22050 Hz.
        Assert.Equal(new[] { 0.4f, -0.5f }, muestras);
    }

    [Fact]
    public void AGiraADGiraAlReves()
    {
        Rotacion.Velocidad = 0;
        escena.Correr(0.5f, KeyCode.A);
        Assert.Equal(50, Puntero, 2);
        escena.Correr(1, KeyCode.D);
        // With speed 0, A turns 100° a second one way and D the other, so 50 - 100 wraps to 310.
        // Holding both turns as A does: 310 + 30 = 340.
        Assert.Equal(310, Puntero, 2);
        escena.Correr(0.3f, KeyCode.A, KeyCode.D);
        Assert.Equal(340, Puntero, 2);
    }
}
