// Stand-in for Unity (UnityEngine, UnityEngine.UI), TextMeshPro (TMPro) and Cinemachine, which no
// registry here serves: only the members that the scripts in src/ and the example call. Escena
// does the engine's part, running the scene frame by frame in game time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Removes the component at once, and passing a GameObject does nothing. Unity defers
        /// destruction to the end of the frame and does destroy GameObjects.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is Component componente)
            {
                componente.gameObject.componentes.Remove(componente);
            }
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform = new Transform();
        internal List<Component> componentes = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            Escena.objetos.Add(this);
        }

        /// <summary>
        /// Awake and Start wait for the next Escena.Fotograma here, while Unity calls Awake during
        /// AddComponent when the object is active.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T componente = new T { gameObject = this };
            componentes.Add(componente);
            if (componente is MonoBehaviour comportamiento)
            {
                Escena.nuevos.Add(comportamiento);
            }
            return componente;
        }

        public T GetComponent<T>() => componentes.OfType<T>().FirstOrDefault();

        // Deactivating stops the routines that the object's behaviours started.
        public void SetActive(bool value)
        {
            activeSelf = value;
            if (!value)
            {
                Escena.rutinas.RemoveAll(r => r.dueño.gameObject == this);
            }
        }

        /// <summary>
        /// A behaviour without the method is skipped silently, and the value is always passed.
        /// Unity by default logs an error when nothing receives the message, and it calls a
        /// receiver that takes no parameter, which makes this reflection call throw.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (MonoBehaviour comportamiento in componentes.OfType<MonoBehaviour>().ToList())
            {
                Escena.Llamar(comportamiento, methodName, value);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string tag) => gameObject.tag == tag;
    }

    public class MonoBehaviour : Component
    {
        // Runs the routine at once up to its first yield.
        public void StartCoroutine(IEnumerator routine) => Escena.Seguir(new Escena.Rutina { dueño = this, pasos = routine });
    }

    public class Collider2D : Component
    {
    }

    public class Transform
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 eulerAngles { get; private set; }

        // Keeps the angles within 0..360.
        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            eulerAngles = new Vector3((eulerAngles.x + xAngle + 360) % 360, (eulerAngles.y + yAngle + 360) % 360, (eulerAngles.z + zAngle + 360) % 360);
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) => (this.x, this.y) = (x, y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) => (this.r, this.g, this.b, this.a) = (r, g, b, a);
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);
        public static float Clamp01(float value) => Math.Clamp(value, 0f, 1f);
        public static float Min(float a, float b) => Math.Min(a, b);
        public static float Max(float a, float b) => Math.Max(a, b);
    }

    public static class Random
    {
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)System.Random.Shared.NextDouble() * (maxInclusive - minInclusive);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode { A, D, Space, Escape }

    public static class Input
    {
        internal static KeyCode[] sostenidas = { }, pulsadas = { };

        public static bool GetKey(KeyCode key) => sostenidas.Contains(key);
        public static bool GetKeyDown(KeyCode key) => pulsadas.Contains(key);
    }

    public static class Application
    {
        public static int targetFrameRate = -1;

        public static void Quit() => Escena.salir = true;
    }

    public class AudioClip : Object
    {
        public int samples, channels, frequency;
        private float[] datos;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, datos = new float[lengthSamples * channels] };
        }

        public void GetData(float[] data, int offsetSamples) => Array.Copy(datos, offsetSamples * channels, data, 0, data.Length);
        public void SetData(float[] data, int offsetSamples) => data.CopyTo(datos, offsetSamples * channels);
    }

    // Stands in for the sound device: each play prints one line.
    public class AudioSource : Component
    {
        public AudioClip clip;
        private float volumen = 1;

        public float volume { get => volumen; set => volumen = Mathf.Clamp01(value); }

        public void Play() => Console.WriteLine($"{gameObject.name}: plays {clip.name} ({clip.channels} ch, {clip.samples} samples at {clip.frequency} Hz)");
        public void PlayOneShot(AudioClip clip) => Console.WriteLine($"{gameObject.name}: plays {clip.name} once");
    }

    public class WaitForEndOfFrame
    {
    }

    public class WaitForSeconds
    {
        internal float segundos;

        public WaitForSeconds(float seconds) => segundos = seconds;
    }

    // Not Unity's own: the engine's loop, for the example.
    public static class Escena
    {
        internal class Rutina
        {
            public MonoBehaviour dueño;
            public IEnumerator pasos;
            public float hasta;
            public bool finDeFotograma;
        }

        internal static List<GameObject> objetos = new List<GameObject>();
        internal static List<MonoBehaviour> nuevos = new List<MonoBehaviour>();
        internal static List<Rutina> rutinas = new List<Rutina>();
        public static bool salir;

        public static void Nueva()
        {
            objetos.Clear();
            nuevos.Clear();
            rutinas.Clear();
            Time.time = Time.deltaTime = Time.frameCount = 0;
            Input.sostenidas = Input.pulsadas = new KeyCode[0];
            salir = false;
        }

        // Lets go of every key, so that the next frame's keys go down.
        public static void Soltar() => Input.sostenidas = new KeyCode[0];

        // One frame with the given keys held: Awake and Start of new behaviours, Update of the active ones.
        public static void Fotograma(params KeyCode[] teclas)
        {
            List<MonoBehaviour> iniciar = nuevos.ToList();
            nuevos.Clear();
            iniciar.ForEach(m => Llamar(m, "Awake"));
            iniciar.ForEach(m => Llamar(m, "Start"));

            // Game time: 1 / targetFrameRate a frame, or a 60 Hz display's frame when there is no limit.
            Time.deltaTime = Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : 1f / 60;
            Time.time += Time.deltaTime;
            Time.frameCount++;
            Input.pulsadas = teclas.Except(Input.sostenidas).ToArray();
            Input.sostenidas = teclas;

            foreach (GameObject objeto in objetos.ToList())
            {
                foreach (MonoBehaviour comportamiento in objeto.componentes.OfType<MonoBehaviour>().ToList())
                {
                    if (objeto.activeSelf)
                    {
                        Llamar(comportamiento, "Update");
                    }
                }
            }
            // Then the routines whose wait is over (the margin absorbs the rounding of the summed frame
            // times), last those waiting for the end of the frame.
            Reanudar(r => !r.finDeFotograma && Time.time >= r.hasta - 1e-4f);
            Reanudar(r => r.finDeFotograma);
        }

        private static void Reanudar(Func<Rutina, bool> cuales)
        {
            foreach (Rutina rutina in rutinas.Where(cuales).ToList())
            {
                if (rutinas.Remove(rutina))
                {
                    Seguir(rutina);
                }
            }
        }

        // Runs a routine up to its next yield; it waits there unless it ended or its object was deactivated.
        internal static void Seguir(Rutina rutina)
        {
            if (rutina.pasos.MoveNext() && rutina.dueño.gameObject.activeSelf)
            {
                rutina.finDeFotograma = rutina.pasos.Current is WaitForEndOfFrame;
                // A routine that yields null during Update gets a wait ending at the current time,
                // so it resumes later in the same frame; Unity resumes it in the next frame.
                rutina.hasta = Time.time + ((rutina.pasos.Current as WaitForSeconds)?.segundos ?? 0);
                rutinas.Add(rutina);
            }
        }

        internal static void Llamar(object objeto, string metodo, params object[] valores)
        {
            objeto.GetType().GetMethod(metodo, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(objeto, valores);
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Color color;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text;

        public void SetText(string sourceText) => text = sourceText;
    }
}

namespace Cinemachine
{
    public class CinemachineVirtualCamera : UnityEngine.Component
    {
        // The noise stage that the Inspector adds is a component on the camera's object.
        public T GetCinemachineComponent<T>() => GetComponent<T>();
    }

    public class CinemachineBasicMultiChannelPerlin : UnityEngine.Component
    {
        public float m_AmplitudeGain, m_FrequencyGain;
    }
}
