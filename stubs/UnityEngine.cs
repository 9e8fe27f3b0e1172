// Stand-in for the Unity engine: only the members that the game's scripts call, and the frame loop
// (Motor) that Unity runs for them. It is not Unity; the console player drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
    }

    public class Sprite : Object
    {
    }

    public class GameObject : Object
    {
        private bool activo = true;

        public bool activeInHierarchy { get { return activo; } }

        public void SetActive(bool valor)
        {
            activo = valor;
        }
    }

    public class MonoBehaviour : Object
    {
        public void StartCoroutine(IEnumerator rutina)
        {
            Motor.Inicia(rutina, this);
        }

        public static void print(object mensaje)
        {
            Debug.Log(mensaje);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float segundos;

        public WaitForSeconds(float seconds)
        {
            segundos = seconds;
        }
    }

    public class AsyncOperation
    {
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine("log: " + message);
        }
    }

    public enum KeyCode
    {
        Escape
    }

    public static class Input
    {
        /// <summary>
        /// True in the one frame after the key is released.
        /// </summary>
        public static bool GetKeyUp(KeyCode key)
        {
            return Motor.teclaSoltada == key;
        }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        /// <summary>
        /// A setting of this stand-in: reachable unless the player starts offline or a test sets it.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static AsyncOperation LoadLevelAsync(string name)
        {
            SceneManagement.SceneManager.LoadScene(name);
            return new AsyncOperation();
        }
    }

    /// <summary>
    /// Preferences in memory. Save writes them all as key=value lines to the file that the
    /// PLAYERPREFS variable names (playerprefs.txt by default); the file is read on first use.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, int> valores;
        private static string rutaLeida;

        private static string Ruta
        {
            get { return Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "playerprefs.txt"; }
        }

        private static Dictionary<string, int> Valores
        {
            get
            {
                if (valores == null || rutaLeida != Ruta)
                {
                    rutaLeida = Ruta;
                    valores = new Dictionary<string, int>();
                    if (File.Exists(rutaLeida))
                    {
                        foreach (string linea in File.ReadAllLines(rutaLeida).Where(l => l.Contains('=')))
                        {
                            string[] partes = linea.Split('=', 2);
                            valores[partes[0].Trim()] = int.Parse(partes[1]);
                        }
                    }
                }
                return valores;
            }
        }

        public static int GetInt(string key, int defaultValue)
        {
            int valor;
            return Valores.TryGetValue(key, out valor) ? valor : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Valores[key] = value;
        }

        public static void Save()
        {
            File.WriteAllLines(Ruta, Valores.Select(p => p.Key + "=" + p.Value));
        }
    }

    /// <summary>
    /// The frame loop that Unity runs: one scene and its script at a time; Start once before the
    /// first Update, Update every frame, coroutines after it (at most one step a frame, once their
    /// wait has passed in game time), OnDisable when the scene is left. A scene asked for during a
    /// frame is loaded at its end.
    /// </summary>
    public static class Motor
    {
        private class Rutina
        {
            public IEnumerator pasos;
            public MonoBehaviour dueno;
            public int ultimo_fotograma;
            public double despierta;
        }

        /// <summary>
        /// Set by the host: makes a scene's script, or null for a scene with none.
        /// </summary>
        public static Func<string, MonoBehaviour> creaEscena;
        public static string escena;
        public static MonoBehaviour script;
        public static KeyCode? teclaSoltada;
        internal static string escenaPedida;

        private static bool iniciado;
        private static int fotograma;
        private static double tiempo;
        private static readonly List<Rutina> rutinas = new List<Rutina>();

        /// <summary>
        /// Leaves the current scene and makes the named one; its Start runs in the next frame.
        /// </summary>
        public static void Carga(string nombre)
        {
            if (script != null)
            {
                Invoca("OnDisable");
                rutinas.RemoveAll(r => r.dueno == script);
            }
            escena = nombre;
            script = creaEscena(nombre);
            iniciado = false;
        }

        /// <summary>
        /// Runs one frame of the given length; true when it loaded another scene.
        /// </summary>
        public static bool Fotograma(float segundos)
        {
            fotograma++;
            tiempo += segundos;
            if (script != null)
            {
                if (!iniciado)
                {
                    iniciado = true;
                    Invoca("Start");
                }
                Invoca("Update");
            }
            foreach (Rutina rutina in rutinas.ToArray())
            {
                if (rutina.ultimo_fotograma < fotograma && rutina.despierta <= tiempo)
                    Avanza(rutina);
            }
            teclaSoltada = null;
            if (escenaPedida == null)
                return false;
            string nombre = escenaPedida;
            escenaPedida = null;
            Carga(nombre);
            return true;
        }

        /// <summary>
        /// Starts a coroutine: it runs at once up to its first yield. A null owner (a plug-in's own
        /// work) outlives scene changes.
        /// </summary>
        public static void Inicia(IEnumerator pasos, MonoBehaviour dueno)
        {
            Rutina rutina = new Rutina { pasos = pasos, dueno = dueno };
            rutinas.Add(rutina);
            Avanza(rutina);
        }

        private static void Avanza(Rutina rutina)
        {
            rutina.ultimo_fotograma = fotograma;
            if (!rutina.pasos.MoveNext())
            {
                rutinas.Remove(rutina);
                return;
            }
            WaitForSeconds espera = rutina.pasos.Current as WaitForSeconds;
            rutina.despierta = tiempo + (espera == null ? 0 : espera.segundos);
        }

        private static void Invoca(string metodo)
        {
            MethodInfo info = script.GetType().GetMethod(metodo, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info != null)
                info.Invoke(script, null);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Object
    {
        public string text { get; set; } = string.Empty;
    }

    public class Image : Object
    {
        public Sprite sprite { get; set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Motor.escenaPedida = sceneName;
        }
    }
}
