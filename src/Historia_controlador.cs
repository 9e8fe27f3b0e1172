/*
 * Story intro screen: the text set in the scene is revealed one character at a time. "go" starts
 * the game at level 1 with car 1. Escape returns to mode selection unless loading has begun.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Historia_controlador : MonoBehaviour {

    public Text textete;
    
    private int num_charas;
    
    private string cadena_montaje;
    
    private string cadena_full;

	public GameObject loading;
    // Use this for initialization
    void Start()
    {
        cadena_full = textete.text;
        textete.text = string.Empty;
        num_charas = cadena_full.Length;
        StartCoroutine(establece_texto_dinamico());
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
			// Once the loading layer is shown, Escape is ignored so it cannot interrupt the async
			// load.
			if(!loading.activeInHierarchy)
            	UnityManager.GetActiveUnityManager.LoadSceneMute("Modo");
        }
    }

    /// <summary>
    /// Adds one character every 0.01 s, so a 300-character text takes at least about 3 s.
    /// </summary>
    IEnumerator establece_texto_dinamico()
    {
        for (int l = 0; l < num_charas; l++)
        {
            cadena_montaje =  cadena_full.Substring(0, l+1);
            textete.text = cadena_montaje;

            yield return new WaitForSeconds(0.01f);
        }
    }
    public void pulsa_go()
    {
		loading.SetActive(true);
		// Story mode resets to level 1 and car 1 before loading "Game".
		GlobalVars.nivel = 1;
        GlobalVars.tukElegido = 1;


        Application.LoadLevelAsync("Game");

    }
}
