/// <summary>
/// Estado global del juego, que las escenas leen y escriben.
/// </summary>
public static class GlobalVars {

    // Vehicle 1 is always unlocked and the first mission is 1.
    public static int tukElegido = 1;
    public static int nivel = 1;

    // Set true by the mode screen; the info layer of the main menu shows only then.
    public static bool muestra_info;
    public static bool no_ver_mas;
    public static bool es_historia;

    // Settings (Ajustes), loaded from PlayerPrefs by the title screen.
    public static bool sound;
    public static bool vib;
    public static bool minimap;
}
