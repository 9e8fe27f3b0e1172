// The console player: does Unity's part for the game's menu scenes. It loads the scenes, runs
// frames, takes taps and Escape from standard input and prints each screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;

public static class Reproductor
{
    /// <summary>
    /// Game time of one frame, in seconds.
    /// </summary>
    public const float paso = 0.02f;

    /// <summary>
    /// Scene name to its script. Scenes of the larger game (Game, Game_Noche, Ajustes) are empty.
    /// </summary>
    public static readonly Dictionary<string, Type> escenas = new Dictionary<string, Type>
    {
        { "Portada", typeof(Portada_controlador) },
        { "Modo", typeof(Modo_controlador) },
        { "historia", typeof(Historia_controlador) },
        { "MenuNuevo", typeof(Menu_controlador) },
        { "SeleccionMisiones", typeof(Misiones_controlador) },
        { "SeleccionCoche", typeof(Coche_controlador) },
    };

    public static void Main(string[] args)
    {
        if (args.Contains("--offline"))
            Application.internetReachability = NetworkReachability.NotReachable;
        if (args.Contains("--skip-reward"))
            RewardBasedVideoAd.cierra_sin_premio = true;
        Inicia("Portada");
        Console.Write(Pantalla());
        string linea;
        while ((linea = Console.ReadLine()) != null)
        {
            if (Ejecuta(linea))
                Console.Write(Pantalla());
        }
        // Unity saves the preferences when the game quits.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Loads a scene and runs its Start and first frame.
    /// </summary>
    public static void Inicia(string nombre)
    {
        Motor.creaEscena = CreaEscena;
        Motor.Carga(nombre);
        Fotograma();
    }

    /// <summary>
    /// One command: a public method of the script (with its whole numbers), "escape" or "wait S",
    /// then its frames. False, with a line saying so, for a command that the scene has not.
    /// </summary>
    public static bool Ejecuta(string linea)
    {
        string[] partes = linea.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (partes.Length == 0)
            return false;
        double segundos;
        if (partes[0] == "wait" && partes.Length == 2 && double.TryParse(partes[1], NumberStyles.Float, CultureInfo.InvariantCulture, out segundos))
        {
            int fotogramas = (int)Math.Round(segundos / paso);
            for (int i = 0; i < Math.Max(1, fotogramas); i++)
                Fotograma();
            return true;
        }
        if (!Pulsa(partes))
        {
            Console.WriteLine("no such command in " + Motor.escena + ": " + linea.Trim());
            return false;
        }
        Fotograma();
        return true;
    }

    /// <summary>
    /// Presses Escape or taps the button wired to a public method, without running a frame.
    /// </summary>
    public static bool Pulsa(params string[] partes)
    {
        if (partes[0] == "escape" && partes.Length == 1)
        {
            Motor.teclaSoltada = KeyCode.Escape;
            return true;
        }
        MethodInfo metodo = Motor.script?.GetType().GetMethod(partes[0], BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
        if (metodo == null || metodo.GetParameters().Length != partes.Length - 1 || metodo.GetParameters().Any(p => p.ParameterType != typeof(int)))
            return false;
        int[] numeros = new int[partes.Length - 1];
        for (int i = 0; i < numeros.Length; i++)
        {
            if (!int.TryParse(partes[i + 1], out numeros[i]))
                return false;
        }
        metodo.Invoke(Motor.script, numeros.Cast<object>().ToArray());
        return true;
    }

    /// <summary>
    /// Runs a frame, and the new scene's Start and first frame where it loads one.
    /// </summary>
    public static void Fotograma()
    {
        while (Motor.Fotograma(paso))
        {
        }
    }

    /// <summary>
    /// Makes the scene's script and fills its public fields as Unity's inspector does: a
    /// placeholder named after each field, every element of an array too.
    /// </summary>
    private static MonoBehaviour CreaEscena(string nombre)
    {
        Type tipo;
        if (!escenas.TryGetValue(nombre, out tipo))
            return null;
        MonoBehaviour script = (MonoBehaviour)Activator.CreateInstance(tipo);
        foreach (FieldInfo campo in Campos(tipo))
        {
            Array lista = campo.GetValue(script) as Array;
            if (lista == null)
            {
                campo.SetValue(script, Crea(campo.FieldType, campo.Name));
                continue;
            }
            for (int i = 0; i < lista.Length; i++)
                lista.SetValue(Crea(campo.FieldType.GetElementType(), campo.Name + "[" + i + "]"), i);
        }
        return script;
    }

    private static UnityEngine.Object Crea(Type tipo, string nombre)
    {
        UnityEngine.Object objeto = (UnityEngine.Object)Activator.CreateInstance(tipo);
        objeto.name = nombre;
        // The loading layers start hidden, as in the scenes.
        (objeto as GameObject)?.SetActive(nombre != "loading");
        // Stands for the story text of the scene, which is not in this project.
        if (nombre == "textete")
            ((Text)objeto).text = "Your first delivery waits across the city. Drive fast, drive safe.";
        return objeto;
    }

    private static IEnumerable<FieldInfo> Campos(Type tipo)
    {
        return tipo.GetFields(BindingFlags.Instance | BindingFlags.Public).OrderBy(c => c.MetadataToken);
    }

    /// <summary>
    /// The screen: the scene's name, then each Text, GameObject and Image of its script.
    /// </summary>
    public static string Pantalla()
    {
        string pantalla = "scene " + Motor.escena + "\n";
        if (Motor.script == null)
            return pantalla;
        foreach (FieldInfo campo in Campos(Motor.script.GetType()))
        {
            object valor = campo.GetValue(Motor.script);
            foreach (object elemento in valor as Array ?? new[] { valor })
            {
                UnityEngine.Object objeto = (UnityEngine.Object)elemento;
                if (objeto is Text)
                    pantalla += objeto.name + ": \"" + ((Text)objeto).text + "\"\n";
                else if (objeto is GameObject)
                    pantalla += objeto.name + ": " + (((GameObject)objeto).activeInHierarchy ? "on" : "off") + "\n";
                else if (objeto is Image)
                    pantalla += objeto.name + ": " + (((Image)objeto).sprite?.name ?? "none") + "\n";
            }
        }
        return pantalla;
    }
}
