using GoogleMobileAds.Api;
using UnityEngine.SceneManagement;

/// <summary>
/// Gestor del juego: carga las escenas y fuerza la publicidad.
/// </summary>
public class UnityManager {

    private static UnityManager activo;

    private string clave_intersticial = "ca-app-pub-0000000000000000/0000000000";

    /// <summary>
    /// The one instance, made on first use.
    /// </summary>
    public static UnityManager GetActiveUnityManager
    {
        get
        {
            if (activo == null)
            {
                activo = new UnityManager();
            }
            return activo;
        }
    }

    public void LoadSceneMute(string nombre)
    {
        SceneManager.LoadScene(nombre);
    }

    /// <summary>
    /// Loads an interstitial ad and shows it at once. Called when no rewarded video is ready.
    /// </summary>
    public void ForcePub()
    {
        InterstitialAd intersticial = new InterstitialAd(clave_intersticial);
        intersticial.LoadAd(new AdRequest.Builder().Build());
        intersticial.Show();
    }
}
