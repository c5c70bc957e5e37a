// Plays the scripts of src/ on the Unity stand-in: builds the scene that the Inspector would hold,
// does the 2D trigger physics and reads the keys, one "KEY [SECONDS]" or "wait SECONDS" a line.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// Drives the game's behaviours from standard input without the engine. The first argument names a
// WAV file for the AudioController's stereoClip; without it, that clip is a silent two-channel
// one. The second argument is a LimiteFPS.limites name, Limite60fps by default. Escenario wires
// the objects and fields a scene would hold. Each input line then runs frames through Correr,
// which also raises the 2D trigger messages from the pointer's and zone's angles, and Estado
// prints one state line afterwards.
Escenario escena = new Escenario(args.Length > 0 ? args[0] : null, args.Length > 1 ? args[1] : "Limite60fps");
string linea;
// The loop ends at end of input, or once Application.Quit has set Escena.salir.
while (!Escena.salir && (linea = Console.ReadLine()) != null)
{
    string[] partes = linea.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (partes.Length == 0)
    {
        continue;
    }
    // A missing seconds field gives 0, which Correr turns into a single frame. The invariant
    // culture makes "0.5" parse the same under any locale.
    float segundos = partes.Length > 1 ? float.Parse(partes[1], CultureInfo.InvariantCulture) : 0;
    // Only the KeyCode names A, D, Space and Escape parse, and any other word throws. "wait" runs
    // the frames with no key held.
    escena.Correr(segundos, partes[0] == "wait" ? new KeyCode[0] : new[] { Enum.Parse<KeyCode>(partes[0]) });
    Console.WriteLine(escena.Estado());
}

public class Escenario
{
    public GameObject Camara, Puntuacion, Zona, Puntero, MuerteMusic;
    public RotaciónAutomatica Rotacion;
    /// <summary>
    /// Starts true because pointer and zone both start at 0°, which Dentro counts as inside, so the
    /// first frame sends no enter message.
    /// </summary>
    private bool dentro = true;

    public Escenario(string wav, string limite)
    {
        // Clears the static scene a previous Escenario left behind, so the tests can build several
        // in one run.
        Escena.Nueva();
        Camara = new GameObject("Camara");
        Camara.AddComponent<CinemachineBasicMultiChannelPerlin>();
        Camara.AddComponent<Cámara>().cam = Camara.AddComponent<CinemachineVirtualCamera>();
        Camara.AddComponent<LimiteFPS>().limit = Enum.Parse<LimiteFPS.limites>(limite);

        Puntuacion = new GameObject("Puntuacion");
        TextMeshProUGUI texto = Puntuacion.AddComponent<TextMeshProUGUI>();
        texto.text = "0";
        Puntuacion.AddComponent<Score>().Puntuacion = texto;

        Zona = new GameObject("Zona") { tag = "PuzzleHitbox" };
        Puzzle puzzle = Zona.AddComponent<Puzzle>();
        puzzle.RotacionMinima = 60;
        puzzle.RotacionMaxima = 300;
        Zona.AddComponent<Collider2D>();

        Puntero = new GameObject("Puntero");
        Rotacion = Puntero.AddComponent<RotaciónAutomatica>();
        Puntero.AddComponent<NewBehaviourScript>();
        Puntero.AddComponent<MovimientoJugador>();
        Rotacion.Hitbox = Zona;
        Rotacion.Puntuacion = Puntuacion;
        Rotacion.IMG = new GameObject("Oscuridad").AddComponent<Image>();
        Rotacion.IMG.transform.localScale = new Vector3(1.7f, 1.7f, 1);
        Rotacion.IMG2 = new GameObject("Estatica").AddComponent<Image>();
        Rotacion.PantallaMuerte = new GameObject("PantallaMuerte");
        Rotacion.IMG3 = Rotacion.PantallaMuerte.AddComponent<Image>();
        Rotacion.color = new Color(0, 0, 0, 0.5f);
        Rotacion.color2 = new Color(1, 1, 1, 0);
        Rotacion.color3 = new Color(0, 0, 0, 0);
        Rotacion.decrementoEscala = 0.1f;
        Rotacion.escalaMinima = 1;
        Rotacion.vibracionRango = 0.05f;
        Rotacion.duracionVibrar = 0.3f;
        Rotacion.Panel = new GameObject("Panel").AddComponent<AudioSource>();
        Rotacion.Interferencia = new GameObject("Interferencia").AddComponent<AudioSource>();
        Rotacion.Interferencia.volume = 0;
        Rotacion.Interferencia.clip = Clip("Loop", 1);
        Rotacion.Dead = Clip("Dead", 1);
        Rotacion.Miss = Clip("Miss", 1);
        Rotacion.Success = Clip("Success", 1);

        MuerteMusic = new GameObject("MuerteMusic");
        Rotacion.MuerteMusic = MuerteMusic.AddComponent<AudioSource>();
        MuerteMusic.AddComponent<AudioController>().stereoClip = wav == null ? Clip("Blank", 2) : LeerWav(wav);
    }

    // Missing art and sound are blank placeholders.
    private static AudioClip Clip(string nombre, int canales) => AudioClip.Create(nombre, 22050, canales, 22050, false);

    // Reads a 16-bit PCM WAV file as Unity's importer would: channels, rate and interleaved samples.
    private static AudioClip LeerWav(string ruta)
    {
        byte[] datos = File.ReadAllBytes(ruta);
        int canales = 0, frecuencia = 0;
        // Chunks start after the 12-byte RIFF/WAVE header. Each has a 4-byte id and a 4-byte size,
        // and its body is padded to an even length, so a size of 17 advances 8 + 18 bytes.
        for (int i = 12; i + 8 <= datos.Length; i += 8 + (BitConverter.ToInt32(datos, i + 4) + 1) / 2 * 2)
        {
            string bloque = Encoding.ASCII.GetString(datos, i, 4);
            if (bloque == "fmt ")
            {
                // The fmt body opens with the 2-byte format code, so the channel count sits at
                // offset 10 and the sample rate at 12 from the chunk start.
                canales = BitConverter.ToInt16(datos, i + 10);
                frecuencia = BitConverter.ToInt32(datos, i + 12);
            }
            else if (bloque == "data")
            {
                // The size is in bytes, two per 16-bit sample, with the channels interleaved.
                // Dividing by 32768 maps -32768..32767 into -1 to just under 1.
                float[] muestras = new float[BitConverter.ToInt32(datos, i + 4) / 2];
                for (int k = 0; k < muestras.Length; k++)
                {
                    muestras[k] = BitConverter.ToInt16(datos, i + 8 + 2 * k) / 32768f;
                }
                AudioClip clip = AudioClip.Create(Path.GetFileNameWithoutExtension(ruta), muestras.Length / canales, canales, frecuencia, false);
                clip.SetData(muestras, 0);
                return clip;
            }
        }
        throw new InvalidDataException(ruta + " holds no 16-bit PCM data");
    }

    // The zone is an arc 40° wide centred on Zona's angle.
    public bool Dentro => Math.Abs((Puntero.transform.eulerAngles.z - Zona.transform.eulerAngles.z + 540) % 360 - 180) <= 20;

    // The keys go down in the first frame and stay held for the given game seconds (one frame at 0).
    // Before each frame's Update, the pointer is told when it enters or leaves the zone.
    public void Correr(float segundos, params KeyCode[] teclas)
    {
        float fin = Time.time + segundos;
        // Releasing first makes this call's keys count as newly pressed in its first frame, even
        // if the previous call held the same key, so each Space line is one press.
        Escena.Soltar();
        // A do-while, so 0 seconds still runs one frame. The 1e-4 margin absorbs rounding in the
        // summed frame times, so 1 s at 30 fps stops after 30 frames, and a quit ends the loop
        // early.
        do
        {
            // Dentro folds the angle difference into -180..180. For pointer 350° and zone 10°,
            // (340 + 540) % 360 - 180 = -20, which is inside. The 540 keeps the dividend positive
            // when the pointer is behind the zone.
            if (dentro != Dentro)
            {
                dentro = !dentro;
                Puntero.SendMessage(dentro ? "OnTriggerEnter2D" : "OnTriggerExit2D", Zona.GetComponent<Collider2D>());
            }
            Escena.Fotograma(teclas);
        }
        while (Time.time < fin - 1e-4f && !Escena.salir);
    }

    public string Estado()
    {
        return FormattableString.Invariant($"t={Time.time:0.###} frames={Time.frameCount} pointer={Puntero.transform.eulerAngles.z:0.#} zone={Zona.transform.eulerAngles.z:0.#} inside={Dentro.ToString().ToLower()} speed={Rotacion.Velocidad} health={Rotacion.Vida} score={Puntuacion.GetComponent<TextMeshProUGUI>().text} shake={Camara.GetComponent<CinemachineBasicMultiChannelPerlin>().m_AmplitudeGain:0.##} dim={Rotacion.IMG.color.a:0.##} scale={Rotacion.IMG.transform.localScale.x:0.##} static={Rotacion.IMG2.color.a:0.##} hiss={Rotacion.Interferencia.volume:0.##} death={Rotacion.IMG3.color.a:0.##}");
    }
}
