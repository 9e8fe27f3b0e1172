/*
 * Main menu before a match. It shows the chosen car, the mission number from GlobalVars.nivel and
 * an optional info layer. Buttons lead to the car, mission and settings scenes, or start the game.
 * The "don't show again" checkbox is kept in both GlobalVars.no_ver_mas and the "no_ver_mas"
 * PlayerPrefs key.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Menu_controlador : MonoBehaviour {

    public Text num_misi;

    public GameObject capa_info;


    private int nivelActual;

    public GameObject loading;
	public Sprite coche1;
	public Sprite coche2;
	public Sprite coche3;
	public Sprite coche4;
	public Image cocheImage;
	public Image ima_cb;
	public Sprite cb_check;
	public Sprite cb_no_check;
	private int cocheActual;

    
    // Use this for initialization
    void Start () 
    {
		cocheActual = obtiene_coche();
        muestra_coche();
		
		inicia_check();
        // The info layer opens only if the player has not opted out and the previous scene left
        // GlobalVars.muestra_info true.
        if (PlayerPrefs.GetInt("no_ver_mas",0)==0)
        {
            if (GlobalVars.muestra_info)
            {
                capa_info.SetActive(true);
            }
            else
            {
                capa_info.SetActive(false);
            }
        }
        else
        {
            capa_info.SetActive(false);
        }
        
        nivelActual = PlayerPrefs.GetInt("nivelJuego",1);
        // The number shown is GlobalVars.nivel, set by the mission screen or the story intro.
        establece_numero_mision(GlobalVars.nivel);

    }
	/// <summary>
	///  esto esta repetido en muchos lugares, ya todos que se pueda actualizar el global var (aun asi me deje fuera el coche 1 xdd)
	/// </summary>
	/// <returns>The coche.</returns>
	public int obtiene_coche()
	{
		//coche defecto, volvera a este pase lo que pase
		cocheActual = GlobalVars.tukElegido;
		//tu saber que estaban cerrados:
		int pref2Block = PlayerPrefs.GetInt("tuk2block",1);
        int pref3Block =PlayerPrefs.GetInt("tuk3block",1);
		int pref4Block = PlayerPrefs.GetInt("tuk4block",1);
		
		// Falls back to car 1 unless the chosen car's lock key is 0, and writes the result back to
		// GlobalVars. Example: tukElegido 3 with "tuk3block" still 1 gives car 1. Car 1 and other
		// values pass through unchanged.
		if(cocheActual == 2)
		{
			if(cocheActual == 2 && pref2Block == 0)
			{
				cocheActual = 2;
				GlobalVars.tukElegido = 2;
			}
			else
			{ 	
				cocheActual = 1;
				GlobalVars.tukElegido = 1;
			}
		}
		else if(cocheActual == 3)
		{
			if(cocheActual == 3 && pref3Block == 0)
			{
				cocheActual = 3;
				GlobalVars.tukElegido = 3;
			}
			else
			{
				
				cocheActual = 1;
				GlobalVars.tukElegido = 1;
			}
		}
		else if(cocheActual == 4)
		{
			if(cocheActual == 4 && pref4Block == 0)
			{
				cocheActual = 4;
				GlobalVars.tukElegido = 4;
				
			}
			else
			{
				
				cocheActual = 1;
				GlobalVars.tukElegido = 1;
				
			}
		}
		return cocheActual;
	}
    public void muestra_coche()
    {
        // Any value outside 1..4 leaves the image unchanged.
        Debug.Log("coche elegido: " + cocheActual);
        switch (cocheActual)
        {
            case 1:
                {
                    cocheImage.sprite = coche1;
                    break;
                }
            case 2:
                {
                    cocheImage.sprite = coche2;
                    break;
                }
            case 3:
                {
                    cocheImage.sprite = coche3;
                    break;
                }
            case 4:
                {
                    cocheImage.sprite = coche4;
                    break;
                }
        }
    }
	public void inicia_check()
	{
		// The checkbox state comes from GlobalVars, which Portada fills from PlayerPrefs at
		// start-up.
		if(GlobalVars.no_ver_mas)
		{ 
			//no se muestra ya mas el informe
			ima_cb.sprite = cb_check;
		}
		else
		{
			//se muestra el informe, siemore que se lleve de la escena de seleccion de momento
			ima_cb.sprite = cb_no_check;
		}
	}
	
    // Update is called once per frame
    void Update ()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if(!loading.activeInHierarchy)
                UnityManager.GetActiveUnityManager.LoadSceneMute("Modo");
        }
	
	}
    public void cambia_coche()
    {
		SceneManager.LoadScene("SeleccionCoche");
       
    }
    public void cambia_mision()
    {
		SceneManager.LoadScene("SeleccionMisiones");
    }
    public void lanza_ajustes()
    {
		SceneManager.LoadScene("Ajustes");
    }
    public void lanza_juego()
    {
		loading.SetActive(true);
        // These six mission numbers load the night scene, and all others load the day scene.
        if (GlobalVars.nivel == 2 || GlobalVars.nivel == 5 || GlobalVars.nivel == 9 || GlobalVars.nivel == 11 || GlobalVars.nivel == 14 || GlobalVars.nivel == 15)
        {
            Application.LoadLevelAsync("Game_Noche");
        }
        else
        {
            Application.LoadLevelAsync("Game");
        }
        
    }
    public void establece_numero_mision(int num)
    {
        num_misi.text = num.ToString();
    }
    public void quita_capa_info()
    {
        capa_info.SetActive(false);
    }
	/// <summary>
	/// Toggles the opt-out. The box shows check when it is set, and it stores 1 or 0 under the key
	/// that Start and Portada read.
	/// </summary>
	public void pulsa_no_ver_mas()
	{
		int n;
		if(GlobalVars.no_ver_mas)
		{
			GlobalVars.no_ver_mas = false;
			ima_cb.sprite = cb_no_check;
			n=0;
		}
		else
		{
			GlobalVars.no_ver_mas = true;
			ima_cb.sprite = cb_check;
			n=1;
		}
		PlayerPrefs.SetInt("no_ver_mas",n);
		PlayerPrefs.Save();
	}

}
