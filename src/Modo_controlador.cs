/*
 * Mode selection, with story or free play. It sets GlobalVars.es_historia and switches scenes.
 * Escape returns to the title screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Modo_controlador : MonoBehaviour {

    public GameObject bt_der;
    public GameObject bt_izq;
    // Use this for initialization
    void Start()
    {
        // Re-enables the info layer, so the menu can show it after arriving from here.
        GlobalVars.muestra_info = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            UnityManager.GetActiveUnityManager.LoadSceneMute("Portada");
        }
    }


    public void pulsaHistoria()
    {
        GlobalVars.es_historia = true;
        SceneManager.LoadScene("historia");
    }
    public void pulsaLibre()
    {
        GlobalVars.es_historia = false;
        SceneManager.LoadScene("MenuNuevo");
        
    }
}
