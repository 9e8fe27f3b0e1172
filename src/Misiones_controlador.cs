/*
 * Mission picker. Every slot starts with apariencia[0], then the first nivelActual slots get their
 * own sprites. Tapping a slot up to the stored progress sets GlobalVars.nivel and returns to the
 * menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class Misiones_controlador : MonoBehaviour {
    public Text money;
    
    private int moneyActual;

    private int nivelActual;
    
    public Image[] nivel_image = new Image[15];
    
    public Sprite[] apariencia = new Sprite[16];

	// Use this for initialization
	void Start ()
    {
        moneyActual = PlayerPrefs.GetInt("moneyTotal", 0);
        money.text = moneyActual.ToString();

        // Progress defaults to 1, so a fresh save opens only the first mission.
        nivelActual = PlayerPrefs.GetInt("nivelJuego", 1);      
        
        IniciaNiveles();
        CargaNiveles();
    }

    void IniciaNiveles()
    {        
        for (int i = 0; i < nivel_image.Length; i++)
        {
            nivel_image[i].sprite = apariencia[0];          
        }
    }
    /// <summary>
    /// Slot i gets apariencia[i + 1], leaving index 0 for the closed look. With nivelActual 3,
    /// slots 0–2 get sprites 1–3.
    /// </summary>
    void CargaNiveles()
    {

        for (int i = 0; i < nivelActual; i++)
        {
            nivel_image[i].sprite = apariencia[i + 1];
        }
    }

    // Update is called once per frame
    void Update ()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            GlobalVars.muestra_info = false;
            UnityManager.GetActiveUnityManager.LoadSceneMute("MenuNuevo");
        }
	}

    public void pulsa_nivel(int num_lvl)
    {        
        // Missions above the stored progress are ignored.
        if (num_lvl <= nivelActual)
        {
            GlobalVars.nivel = num_lvl;
            GlobalVars.muestra_info = false;
            UnityManager.GetActiveUnityManager.LoadSceneMute("MenuNuevo");
        }
    }
}
