/*
 * Title screen. At start it copies the sound, vibration, minimap and "no_ver_mas" settings from
 * PlayerPrefs into GlobalVars. The start button opens mode selection.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Portada_controlador : MonoBehaviour {

    private int nivelActual;
    void Start()
    {
        // Sound, vibration and minimap default to on when their key is missing.
        if (PlayerPrefs.GetInt("sound",1) == 1)
        {
            GlobalVars.sound = true;
        }
        else
        {
            GlobalVars.sound = false;
        }

        if (PlayerPrefs.GetInt("vib", 1) == 1)
        {            
            GlobalVars.vib = true;
        }
        else
        {            
            GlobalVars.vib = false;
        }

        if (PlayerPrefs.GetInt("minimap", 1) == 1)
        {            
            GlobalVars.minimap = true;
        }
        else
        {            
            GlobalVars.minimap = false;
        }
        // Unlike the others this defaults to 0, so the menu info layer stays enabled on a fresh
        // save.
        if (PlayerPrefs.GetInt("no_ver_mas", 0) == 1)
        {
            GlobalVars.no_ver_mas = true;
        }
        else
        {
            GlobalVars.no_ver_mas = false;
        }
    }


    // Update is called once per frame
    void Update()
    {

    }


    public void StartPulsado()
    {
		SceneManager.LoadScene("Modo");
    }
}
