/*
 * xUnit tests that drive the console player's static API against the real scene scripts. Every
 * test first calls Prepara, which gives it a fresh preferences file, resets GlobalVars, the
 * network and the ad setting, and captures the console. It then opens a scene with Abre and acts
 * through Juega, or through Pulsa and Fotograma. Finally it checks the Pantalla text, GlobalVars,
 * PlayerPrefs and the captured output. Pulsa followed by a single Fotograma puts two inputs into
 * the same frame, which the Escape-while-loading cases need.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

// The scripts share static state (GlobalVars, the engine's frame loop, the ad SDK).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game's screens as the console player joins them: scenes from its table, taps, Escape and
/// game time through its commands, then what the screen, GlobalVars and the preferences hold.
/// </summary>
public class JuegoTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own temporary folder, and
    /// Dispose removes it.
    /// </summary>
    private readonly string carpeta = Directory.CreateTempSubdirectory("prefs").FullName;
    private string ruta_prefs;
    private StringWriter salida;

    /// <summary>
    /// Fresh preferences (a file of its own holding the given lines), GlobalVars and network.
    /// </summary>
    private void Prepara(params string[] prefs)
    {
        // A new path on every call matters because PlayerPrefs reloads only when the PLAYERPREFS
        // path changes. Reusing a path would carry over the previous test's in-memory values.
        ruta_prefs = Path.Combine(carpeta, Guid.NewGuid() + ".txt");
        File.WriteAllLines(ruta_prefs, prefs);
        Environment.SetEnvironmentVariable("PLAYERPREFS", ruta_prefs);
        GlobalVars.tukElegido = 1;
        GlobalVars.nivel = 1;
        GlobalVars.muestra_info = false;
        GlobalVars.no_ver_mas = false;
        GlobalVars.es_historia = false;
        GlobalVars.sound = false;
        GlobalVars.vib = false;
        GlobalVars.minimap = false;
        // The network and the skip-reward setting are static engine and SDK state, so a test that
        // changes them would otherwise leak into later tests.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        RewardBasedVideoAd.cierra_sin_premio = false;
        salida = new StringWriter();
        // The ad stubs, toasts and Debug.Log all write to the console, so the tests read their
        // lines from this writer.
        Console.SetOut(salida);
    }

    public void Dispose()
    {
        Directory.Delete(carpeta, true);
    }

    /// <summary>
    /// Inicia runs the scene's Start and its first frame. Abre does no reset, so callers run
    /// Prepara first.
    /// </summary>
    private static string Abre(string escena)
    {
        Reproductor.Inicia(escena);
        return Reproductor.Pantalla();
    }

    /// <summary>
    /// Runs the player's commands and gives the screen after the last.
    /// </summary>
    private static string Juega(params string[] ordenes)
    {
        // Ejecuta returns false for a command the scene lacks, so the failure message names that
        // command.
        foreach (string orden in ordenes)
            Assert.True(Reproductor.Ejecuta(orden), orden);
        return Reproductor.Pantalla();
    }

    /// <summary>
    /// This reads the file on disk, so it shows only what PlayerPrefs.Save has written, not values
    /// still held in memory.
    /// </summary>
    private string Guardado()
    {
        return File.ReadAllText(ruta_prefs);
    }

    // With a saved 0 and a missing key.
    [Fact]
    public void Portada_copia_los_ajustes_guardados_y_abre_el_modo()
    {
        Prepara("sound=0", "minimap=0", "no_ver_mas=1");
        Abre("Portada");

        Assert.False(GlobalVars.sound);
        // The file has no vib line, so this checks the title screen's default for a missing key.
        Assert.True(GlobalVars.vib);
        Assert.False(GlobalVars.minimap);
        Assert.True(GlobalVars.no_ver_mas);
        // Juega runs a frame after the tap, and the requested scene loads at the end of that
        // frame, so Pantalla already shows Modo.
        Assert.StartsWith("scene Modo\n", Juega("StartPulsado"));
    }

    [Fact]
    public void Modo_elige_historia_o_libre_y_escape_vuelve_a_portada()
    {
        Prepara();
        Abre("Modo");
        Assert.True(GlobalVars.muestra_info);

        Assert.StartsWith("scene historia\n", Juega("pulsaHistoria"));
        Assert.True(GlobalVars.es_historia);
        // Escape leaves historia for Modo, and pulsaLibre then opens MenuNuevo and clears
        // es_historia.
        Assert.StartsWith("scene MenuNuevo\n", Juega("escape", "pulsaLibre"));
        Assert.False(GlobalVars.es_historia);
        Assert.StartsWith("scene Portada\n", Juega("escape", "escape"));
    }

    // Part-typed early, whole later.
    [Fact]
    public void Historia_escribe_el_texto_y_go_carga_la_mision_1_con_el_coche_1()
    {
        Prepara();
        // These values are set to non-default numbers so the test can show that go resets both of
        // them to 1.
        GlobalVars.nivel = 7;
        GlobalVars.tukElegido = 3;

        // After Start and one frame, one character is shown.
        Assert.Contains("textete: \"Y\"", Abre("historia"));
        // wait 0.14 runs Math.Round(0.14 / 0.02) = 7 frames, and the text has grown from 1 to 8
        // characters.
        Assert.Contains("textete: \"Your fir\"", Juega("wait 0.14"));
        Assert.Contains("textete: \"Your first delivery waits across the city. Drive fast, drive safe.\"", Juega("wait 2"));
        // Pulsa runs no frame, so the loading layer can be seen before the scene changes.
        Reproductor.Pulsa("pulsa_go");
        Assert.Contains("loading: on", Reproductor.Pantalla());
        Reproductor.Fotograma();
        // Game has no entry in the player's scene table, so there is no script and the screen is
        // only its name line.
        Assert.Equal("scene Game\n", Reproductor.Pantalla());
        Assert.Equal(1, GlobalVars.nivel);
        Assert.Equal(1, GlobalVars.tukElegido);
    }

    [Fact]
    public void Historia_escape_vuelve_al_modo_salvo_mientras_carga()
    {
        Prepara();
        Abre("historia");
        Reproductor.Pulsa("pulsa_go");
        // Escape is released in the same frame as go, and the test expects loading to win.
        Reproductor.Pulsa("escape");
        Reproductor.Fotograma();
        Assert.Equal("scene Game\n", Reproductor.Pantalla());

        // Leaving Game runs no OnDisable because it has no script, so historia can be opened again
        // directly.
        Abre("historia");
        Assert.StartsWith("scene Modo\n", Juega("escape"));
    }

    [Fact]
    public void Menu_muestra_coche_y_mision_y_abre_cada_pantalla()
    {
        // This unlocks vehicle 3, so the menu keeps it as the chosen car.
        Prepara("tuk3block=0");
        GlobalVars.tukElegido = 3;
        GlobalVars.nivel = 4;

        string pantalla = Abre("MenuNuevo");
        Assert.Contains("num_misi: \"4\"", pantalla);
        Assert.Contains("cocheImage: coche3", pantalla);
        Assert.StartsWith("scene SeleccionCoche\n", Juega("cambia_coche"));
        Assert.StartsWith("scene SeleccionMisiones\n", Juega("escape", "cambia_mision"));
        Assert.StartsWith("scene Ajustes\n", Juega("escape", "lanza_ajustes"));
        Abre("MenuNuevo");
        // This is an exact match, because Game has no script to list.
        Assert.Equal("scene Game\n", Juega("lanza_juego"));
        Abre("MenuNuevo");
        Assert.StartsWith("scene Modo\n", Juega("escape"));
    }

    [Fact]
    public void Menu_coche_bloqueado_vuelve_al_1_y_mision_nocturna_carga_Game_Noche_sin_escape()
    {
        Prepara();
        GlobalVars.tukElegido = 2;
        GlobalVars.nivel = 5;

        // Vehicle 2 has no unlock line in the file, and the menu falls back to vehicle 1.
        Assert.Contains("cocheImage: coche1", Abre("MenuNuevo"));
        Assert.Equal(1, GlobalVars.tukElegido);
        // Both taps land in one frame, and mission 5 is expected to load Game_Noche with the
        // Escape ignored.
        Reproductor.Pulsa("lanza_juego");
        Reproductor.Pulsa("escape");
        Reproductor.Fotograma();
        Assert.Equal("scene Game_Noche\n", Reproductor.Pantalla());
    }

    // The toggle saves 1, then 0.
    [Fact]
    public void Capa_info_se_muestra_desde_el_modo_y_no_ver_mas_se_guarda()
    {
        Prepara();
        Abre("Modo");

        // Opening Modo set muestra_info, so the menu shows its info layer.
        Assert.Contains("capa_info: on", Juega("pulsaLibre"));
        Assert.Contains("capa_info: off", Juega("quita_capa_info"));
        Assert.Contains("ima_cb: cb_check", Juega("pulsa_no_ver_mas"));
        Assert.Contains("no_ver_mas=1", Guardado());
        Assert.Contains("ima_cb: cb_no_check", Juega("pulsa_no_ver_mas"));
        Assert.Contains("no_ver_mas=0", Guardado());
    }

    [Fact]
    public void Capa_info_oculta_con_no_ver_mas_o_al_volver_de_otra_pantalla()
    {
        Prepara("no_ver_mas=1");
        Abre("Modo");
        Assert.Contains("capa_info: off", Juega("pulsaLibre"));

        // A second Prepara inside the same test gives a new file and a reset muestra_info.
        // nivelJuego=2 makes mission 2 reachable for pulsa_nivel 2 below.
        Prepara("nivelJuego=2");
        Abre("Modo");
        // Each line comes back to the menu from another screen, by done, Escape or choosing a
        // mission, and expects the layer hidden.
        Assert.Contains("capa_info: off", Juega("pulsaLibre", "cambia_coche", "pulsa_bt_done"));
        Assert.Contains("capa_info: off", Juega("escape", "pulsaLibre", "cambia_coche", "escape"));
        Assert.Contains("capa_info: off", Juega("escape", "pulsaLibre", "cambia_mision", "pulsa_nivel 2"));
        Assert.Contains("capa_info: off", Juega("escape", "pulsaLibre", "cambia_mision", "escape"));
    }

    // With a mission beyond the reached one.
    [Fact]
    public void Misiones_muestra_las_alcanzadas_y_elige_solo_esas()
    {
        Prepara("moneyTotal=750", "nivelJuego=3");

        string pantalla = Abre("SeleccionMisiones");
        Assert.Contains("money: \"750\"", pantalla);
        // The name comes from CreaEscena's element naming, so nivel_image[2] is the third mission.
        Assert.Contains("nivel_image[2]: apariencia[3]", pantalla);
        Assert.Contains("nivel_image[3]: apariencia[0]", pantalla);
        // Mission 4 is past the reached 3, so the scene stays and nivel keeps 1.
        Assert.StartsWith("scene SeleccionMisiones\n", Juega("pulsa_nivel 4"));
        Assert.Equal(1, GlobalVars.nivel);
        Assert.Contains("num_misi: \"3\"", Juega("pulsa_nivel 3"));
        Assert.StartsWith("scene MenuNuevo\n", Juega("cambia_mision", "escape"));
    }

    [Fact]
    public void Coche_empieza_en_el_elegido_y_done_lo_guarda()
    {
        Prepara("tuk2block=0");
        GlobalVars.tukElegido = 2;

        string pantalla = Abre("SeleccionCoche");
        Assert.Contains("cocheImage: coche2", pantalla);
        Assert.Contains("ima_stars3: sprite_stars3", pantalla);
        Assert.Contains("texto_bt_largo: \"DONE\"", pantalla);
        // From vehicle 2, the right arrow shows vehicle 3, which has no unlock line and so shows
        // its block sprite.
        pantalla = Juega("flechitaDer");
        Assert.Contains("cocheImage: block3", pantalla);
        Assert.Contains("texto_tap_unlock: \"TAP TO UNLOCK\"", pantalla);
        Assert.Contains("texto_bt_largo: \"BACK\"", pantalla);
        // Two left arrows go from 3 to 1, and done saves 1 both in GlobalVars and under
        // coche_elegido.
        Assert.Contains("cocheImage: coche1", Juega("flechitaIzq", "flechitaIzq", "pulsa_bt_done"));
        Assert.Equal(1, GlobalVars.tukElegido);
        Assert.Equal(1, PlayerPrefs.GetInt("coche_elegido", 0));
    }

    [Fact]
    public void Coche_flechas_dan_la_vuelta_y_done_en_bloqueado_guarda_el_anterior()
    {
        Prepara("tuk2block=0");
        GlobalVars.tukElegido = 2;
        Abre("SeleccionCoche");

        // The arrows wrap around four vehicles: 2 → 3 → 4 → 1.
        Assert.Contains("cocheImage: coche1", Juega("flechitaDer", "flechitaDer", "flechitaDer"));
        // Left from 1 wraps to 4, which is locked. Done then keeps vehicle 2.
        Assert.Contains("cocheImage: block4", Juega("flechitaIzq"));
        Assert.Contains("cocheImage: coche2", Juega("pulsa_bt_done"));
        Assert.Equal(2, GlobalVars.tukElegido);
    }

    // Exactly the price is enough.
    [Fact]
    public void Compra_desbloquea_el_coche_y_cobra_su_precio()
    {
        Prepara("moneyTotal=3000");
        Abre("SeleccionCoche");

        // Two left arrows from vehicle 1 give 1 → 4 → 3, priced 3000, which uses up all 3000
        // coins.
        string pantalla = Juega("flechitaIzq", "flechitaIzq", "toca_desbloquea_coche");
        Assert.Contains("precio_compra: \"3000\"", pantalla);
        Assert.Contains("botonera_yesno: on", pantalla);
        Assert.Contains("botonera_yesno: off", Juega("compra_no"));
        pantalla = Juega("toca_desbloquea_coche", "compra_yes");
        Assert.Contains("cocheImage: coche3", pantalla);
        Assert.Contains("money: \"0\"", pantalla);
        Assert.Contains("tuk3block=0", Guardado());
        Assert.Contains("moneyTotal=0", Guardado());
    }

    [Fact]
    public void Compra_sin_monedas_abre_el_aviso_y_escape_retrocede_paso_a_paso()
    {
        Prepara("moneyTotal=999");
        Abre("SeleccionCoche");

        // The right arrow reaches vehicle 2, and 999 coins are not enough to buy it. The purchase
        // is expected to fail and leave tuk2block at its default of 1.
        Assert.Contains("emertgente_no_suficiente: on", Juega("flechitaDer", "toca_desbloquea_coche", "compra_yes"));
        Assert.Equal(1, PlayerPrefs.GetInt("tuk2block", 1));
        string pantalla = Juega("escape");
        Assert.Contains("emertgente_no_suficiente: off", pantalla);
        Assert.Contains("botonera_yesno: on", pantalla);
        pantalla = Juega("escape");
        Assert.Contains("botonera_yesno: off", pantalla);
        Assert.Contains("texto_tap_unlock: \"TAP TO UNLOCK\"", pantalla);
        // The third Escape, with no layer left open, leaves the shop.
        Assert.StartsWith("scene MenuNuevo\n", Juega("escape"));
    }

    [Fact]
    public void Video_visto_entero_da_200_monedas_y_abre_la_compra()
    {
        Prepara("moneyTotal=800");
        Abre("SeleccionCoche");

        // wait 1 runs 50 frames, which is longer than the stub's 0.5 s video load. The reward of
        // 200 takes 800 to 1000.
        string pantalla = Juega("wait 1", "ver_video");
        Assert.Contains("ad: rewarded video shown", salida.ToString());
        Assert.Contains("money: \"1000\"", pantalla);
        Assert.Contains("botonera_yesno: on", pantalla);
        Assert.Equal(1000, PlayerPrefs.GetInt("moneyTotal", 0));

        // A shop left, with the network and then without it, hears no later video.
        Prepara("moneyTotal=800");
        Abre("SeleccionCoche");
        // The network is off while the first shop is open and back on before the second one opens.
        Application.internetReachability = NetworkReachability.NotReachable;
        Juega("escape");
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Juega("cambia_coche", "wait 1", "ver_video");
        // Across both visits, the output must hold exactly one opened line and one closed line.
        Assert.Single(Regex.Matches(salida.ToString(), "Opened event"));
        Assert.Single(Regex.Matches(salida.ToString(), "Closed event"));
    }

    [Fact]
    public void Video_cerrado_antes_sin_anuncio_o_sin_red()
    {
        Prepara("moneyTotal=800");
        // The stub raises no reward, so money stays 800 even though the purchase layer still
        // opens.
        RewardBasedVideoAd.cierra_sin_premio = true;
        Abre("SeleccionCoche");
        string pantalla = Juega("wait 1", "ver_video");
        Assert.Contains("ad: rewarded video shown", salida.ToString());
        Assert.Contains("money: \"800\"", pantalla);
        Assert.Contains("botonera_yesno: on", pantalla);

        Prepara("moneyTotal=800");
        Abre("SeleccionCoche");
        // Without a wait, no video has loaded yet. The test expects the interstitial and still the
        // 200 coins.
        Assert.Contains("money: \"1000\"", Juega("ver_video"));
        Assert.Contains("ad: interstitial shown", salida.ToString());
        Assert.DoesNotContain("rewarded video shown", salida.ToString());
        Assert.Equal(1000, PlayerPrefs.GetInt("moneyTotal", 0));

        Prepara("moneyTotal=800");
        // The network is set to off before Abre so that the shop starts offline.
        Application.internetReachability = NetworkReachability.NotReachable;
        Abre("SeleccionCoche");
        Assert.Contains("money: \"800\"", Juega("wait 1", "ver_video"));
        Assert.Contains("toast: You need internet connection", salida.ToString());
        // With no network, neither kind of ad prints a line.
        Assert.DoesNotContain("ad:", salida.ToString());
    }
}
