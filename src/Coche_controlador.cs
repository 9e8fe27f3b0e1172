/*
 * Runs the car selection screen, where the player browses four cars, buys locked ones with coins
 * and picks the one to drive. Start loads the coin total and the lock flags from PlayerPrefs, then
 * shows the car held in GlobalVars.tukElegido. The arrows cycle cocheActual and cargaCoche redraws
 * it. Tapping a locked car opens a yes/no dialog. A yes either opens the not-enough-money popup or
 * unlocks the car and deducts its price. estado_pantalla tracks which of these panels is open, and
 * Update and pulsa_bt_done branch on it. A rewarded video, or its fallback, adds 200 coins to the
 * stored total.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Coche_controlador : MonoBehaviour {

    public Text money;
    public Text precio_compra;
    public Text texto_bt_largo;

    public Text texto_tap_unlock;

    public Sprite coche1;
    public Sprite coche2;
    public Sprite coche3;
    public Sprite coche4;
    public Sprite block1;
    public Sprite block2;
    public Sprite block3;
    public Sprite block4;

    public Image cocheImage;

    public Image ima_stars1;
    public Image ima_stars2;
    public Image ima_stars3;
    public Image ima_stars4;
    public Sprite sprite_stars1;
    public Sprite sprite_stars2;
    public Sprite sprite_stars3;
    public Sprite sprite_stars4;

    /// <summary>
    /// Mirrors the "moneyTotal" PlayerPrefs key, and each change made here is written back to that
    /// key.
    /// </summary>
    private int moneyActual;

    /// <summary>
    /// Index of the car on screen, kept in 1..4 by flechitaIzq and flechitaDer. Car 1 has no lock
    /// flag and no price.
    /// </summary>
    private int cocheActual;

    /// <summary>
    /// Lock flags. Those for cars 2–4 come from the "tukNblock" keys, and a missing key counts as
    /// 1, that is, locked, so a fresh save starts with only car 1 open.
    /// </summary>
    private bool esta1bloqueado;
    private bool esta2bloqueado;
    private bool esta3bloqueado;
    private bool esta4bloqueado;

    public GameObject botonera_done;
    public GameObject botonera_yesno;
    public GameObject f_der;
    public GameObject f_izq;
    public GameObject partes;
    public GameObject capa_texto_precio;
    public GameObject emertgente_no_suficiente;
    public GameObject recuadro;

    public GameObject go_vervideo;

    /// <summary>
    /// Screen state: 1 means browsing with arrows, 2 the buy yes/no dialog, 3 the not-enough-money
    /// popup.
    /// </summary>
    private int estado_pantalla = 1;

    /// <summary>
    /// Prices in coins. The dialog shows one of them and compra_yes compares moneyActual against
    /// the same value.
    /// </summary>
    private int precio_c2 = 1000;
    private int precio_c3 = 3000;
    private int precio_c4 = 5000;

    //VIDEO
    private string clave_video;
    private RewardBasedVideoAd rewardBasedVideo;
    private AdRequest request_v;
    private bool tiene_publi_video;
    /// <summary>
    /// Set by the rewarded event and read and cleared by the closed event, so coins are added on
    /// close only if a reward arrived for that showing.
    /// </summary>
    private bool video_terminado;


    // Use this for initialization
    void Start () 
    {        
        moneyActual = PlayerPrefs.GetInt("moneyTotal", 0);
        money.text = moneyActual.ToString();

        // The panels open in browsing state before the car is drawn.
        establece_botonera(1);

        esta1bloqueado = false;

        // Default 1 means locked, so only a stored 0 opens the car.
        if (PlayerPrefs.GetInt("tuk2block", 1) == 1)
        {
            esta2bloqueado = true;
        }
        else
        {
             esta2bloqueado = false;
        }

        if (PlayerPrefs.GetInt("tuk3block", 1) == 1)
        {
            esta3bloqueado = true;
        }
        else
        {
             esta3bloqueado = false;
        }

        if (PlayerPrefs.GetInt("tuk4block", 1) == 1)
        {
            esta4bloqueado = true;
        }
        else
        {
             esta4bloqueado = false;
        }
        
        // cargaCoche must run after the lock flags are read, because it picks the locked or
        // unlocked sprite from them.
        cocheActual = GlobalVars.tukElegido;
        cargaCoche();

        init_video();
    }

    //APARTAT VIDEO (S'ha de fer per totes les escenes, tot i que es repetitiu)
    private void init_video()
    {
        // Without connectivity at start nothing is subscribed and rewardBasedVideo stays null,
        // which RequestRewardedVideo and OnDisable both check for.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            tiene_publi_video = true;
            clave_video = "ca-app-pub-0000000000000000/0000000000";

            // Get singleton reward based video ad reference.
            rewardBasedVideo = RewardBasedVideoAd.Instance;
        
            // RewardBasedVideoAd is a singleton, so handlers should only be registered once.
            rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded_v;
            rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad_v;
            rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened_v;
            rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted_v;
            rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded_v;
            rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed_v;
            rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication_v;

            this.RequestRewardedVideo();
        }
        else
        {
            tiene_publi_video = false;
        }
    }

    private void RequestRewardedVideo()
    {
		// Guards the offline case where init_video never fetched the singleton.
		if (rewardBasedVideo == null)
			return;
		// Create an empty ad request.
		request_v = new AdRequest.Builder().Build();
		// Load the rewarded video ad with the request.
		rewardBasedVideo.LoadAd(request_v, clave_video);
    }
    public void HandleRewardBasedVideoLoaded_v(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLoaded event received");
    }

    public void HandleRewardBasedVideoFailedToLoad_v(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print(
            "HandleRewardBasedVideoFailedToLoad event received with message: "
                             + args.Message);
        // A failed load is retried at once with a fresh request.
        RequestRewardedVideo();
    }

    public void HandleRewardBasedVideoOpened_v(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoOpened event received");
        
    }

    public void HandleRewardBasedVideoStarted_v(object sender, EventArgs args)
    {

        MonoBehaviour.print("HandleRewardBasedVideoStarted event received");
        // Clears any reward left from an earlier showing, so only a reward for this ad counts at
        // close.
        video_terminado = false;
    }

    public void HandleRewardBasedVideoClosed_v(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoClosed event received");

        // Starts loading the next ad right away so another one can be offered later in the scene.
        RequestRewardedVideo();
        // Example: with 800 coins, a video that reached its reward ends at 1000, enough for car 2.
        if(video_terminado)
        {
            video_terminado = false;
            this.establece_botonera(2);
            
            moneyActual += 200;
            PlayerPrefs.SetInt("moneyTotal", moneyActual);
            money.text = moneyActual.ToString();
        }
        else
        {
            // Both branches return to the buy dialog, so the player can retry the purchase with
            // the new total.
            this.establece_botonera(2);
        }
        
    }

    public void HandleRewardBasedVideoRewarded_v(object sender, Reward args)
    {
        string type = args.Type;
        double amount = args.Amount; 

        MonoBehaviour.print(
            "HandleRewardBasedVideoRewarded event received for "
                        + amount.ToString() + " " + type);

        video_terminado = true;
    }

    public void HandleRewardBasedVideoLeftApplication_v(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLeftApplication event received");
    }

   

    /// <summary>
    /// Runs while the singleton may still hold these handlers. It removes them so the ad object no
    /// longer calls into this component after it is disabled.
    /// </summary>
    private void OnDisable(){
        
        //Hot reload del editor peta
        //Sin internet al empezar no hay objeto; si lo hay, se desubscribe de todo, haya internet o no
        if (rewardBasedVideo != null)
        {
            rewardBasedVideo.OnAdLoaded -= HandleRewardBasedVideoLoaded_v;
            rewardBasedVideo.OnAdFailedToLoad -= HandleRewardBasedVideoFailedToLoad_v;
            rewardBasedVideo.OnAdOpening -= HandleRewardBasedVideoOpened_v;
            rewardBasedVideo.OnAdStarted -= HandleRewardBasedVideoStarted_v;
            rewardBasedVideo.OnAdRewarded -= HandleRewardBasedVideoRewarded_v;
            rewardBasedVideo.OnAdClosed -= HandleRewardBasedVideoClosed_v;
            rewardBasedVideo.OnAdLeavingApplication -= HandleRewardBasedVideoLeftApplication_v;
        }
    }

    /// <summary>
    /// ver_video: metodo que muestraun video
    /// </summary>
    public void ver_video()
    {
        // Checks connectivity through AndroidNativeFunctions, separately from the
        // internetReachability test made at start.
        if (AndroidNativeFunctions.isConnectInternet())
        {
            if (this.rewardBasedVideo != null && this.rewardBasedVideo.IsLoaded())
            {
                this.rewardBasedVideo.Show();
                // Sets the dialog state while the ad is showing. The closed handler sets it again
                // and pays the coins.
                this.establece_botonera(2);
                
            }
            else
            {
                // With no ad loaded, it requests one and calls ForcePub. It then adds the 200
                // coins at once, without waiting for any reward event.
                this.RequestRewardedVideo();
                UnityManager.GetActiveUnityManager.ForcePub();
                moneyActual += 200;
                PlayerPrefs.SetInt("moneyTotal", moneyActual);
                money.text = moneyActual.ToString();
				this.establece_botonera(2);
            }
        } else {
            AndroidNativeFunctions.ShowToast("You need internet connection");
        }
    }



    //hasta aqui
	public void muestra_coche()
	{
		// Shows the unlocked sprite whatever the lock flag says. State 2 uses it so the dialog
		// previews the real car. Values outside 1..4 leave the image unchanged.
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
		default:
			{
				break;
			}
		}
	}
	/// <summary>
	/// Establece el sistema de botones de la pantalla
	/// </summary>
	public void establece_botonera(int b)
	{
		// Any value other than 2 or 3 gives the same layout as 1. State 1 does not clear
		// texto_tap_unlock, so callers run cargaCoche first to restore it.
		if (b == 1) 
		{
			estado_pantalla = 1;
			texto_bt_largo.text = "DONE";
			botonera_done.SetActive(true);
			botonera_yesno.SetActive(false);
			muestra_flechas(true);
			partes.SetActive(true);
			capa_texto_precio.SetActive(false);
			recuadro.SetActive(true);
			emertgente_no_suficiente.SetActive(false);
		
		} 
		else if (b == 2) 
		{
			// Hides the unlock hint while a dialog covers the car.
			texto_tap_unlock.text = string.Empty;
			estado_pantalla = 2;
			//emergente para comprar coche bloqueado
			texto_bt_largo.text = "DONE";
			botonera_done.SetActive(false);
			botonera_yesno.SetActive(true);
			muestra_flechas(false);
			partes.SetActive(false);
			muestra_coche();
			capa_texto_precio.SetActive(true);
			recuadro.SetActive(true);
			emertgente_no_suficiente.SetActive(false);
		
		} 
		else if (b == 3) 
		{
			texto_tap_unlock.text = string.Empty;
			estado_pantalla = 3;
			//emergente -> cuesta mas de lo que llevo
			texto_bt_largo.text = "CANCEL";
			botonera_done.SetActive(true);
			botonera_yesno.SetActive(false);
			muestra_flechas(false);
			partes.SetActive(false);
			capa_texto_precio.SetActive(false);
			recuadro.SetActive(false);
			emertgente_no_suficiente.SetActive(true);
		
		} 
		else 
		{
			estado_pantalla = 1;
			texto_bt_largo.text = "DONE";
			botonera_done.SetActive(true);
			botonera_yesno.SetActive(false);
			muestra_flechas(true);
			partes.SetActive(true);
			capa_texto_precio.SetActive(false);
			recuadro.SetActive(true);
			emertgente_no_suficiente.SetActive(false);
		
		}
	}
	public void muestra_flechas(bool estado)
	{
		f_der.SetActive(estado);
		f_izq.SetActive(estado);
	}
    /// <summary>
    /// Sets the four star ratings and the sprite. A locked car gets its block sprite and the unlock
    /// hint. Values outside 1..4 change nothing.
    /// </summary>
    void cargaCoche()
    {
        switch (cocheActual)
        {
            case 1:
                {
					// Four ratings, each 1..4. For example, car 3 gets (3,2,3,4), which getstar
					// turns into four star sprites.
					establece_estrellas(2,1,1,2);
					texto_tap_unlock.text = string.Empty;
                    cocheImage.sprite = coche1;
                    break;
                }
            case 2:
                {
					establece_estrellas(2,2,3,2);
                    if (esta2bloqueado)
                    { 
						texto_tap_unlock.text = "TAP TO UNLOCK";
                        cocheImage.sprite = block2;
                    }
                    else
                    {
						texto_tap_unlock.text = string.Empty;
                        cocheImage.sprite = coche2;
                    }

                    break;
                }
            case 3:
                {
					establece_estrellas(3,2,3,4);
					if (esta3bloqueado)
                    { 
						texto_tap_unlock.text = "TAP TO UNLOCK";
                        cocheImage.sprite = block3;
                    }
                    else
                    {
						texto_tap_unlock.text = string.Empty;
                        cocheImage.sprite = coche3;
                    }

                    break;
                }
            case 4:
                {
					establece_estrellas(4,4,4,4);
                    if (esta4bloqueado)
                    {          
						texto_tap_unlock.text = "TAP TO UNLOCK";
                        cocheImage.sprite = block4;
                    }
                    else
                    {
						texto_tap_unlock.text = string.Empty;
                        cocheImage.sprite = coche4;
                    }

                    break;
                }    
        }
    }
	public void establece_estrellas(int n1, int n2, int n3, int n4)
	{
		ima_stars1.sprite = getstar(n1);
		ima_stars2.sprite = getstar(n2);
		ima_stars3.sprite = getstar(n3);
		ima_stars4.sprite = getstar(n4);
	}
	/// <summary>
	/// Maps 1..4 to a star sprite. Any other value returns null, which leaves that Image with no
	/// sprite.
	/// </summary>
	public Sprite getstar(int n)
	{
		Sprite spr = null;
		switch (n) 
		{
		case 1:
			{
				spr = sprite_stars1;
				break;
			}
		case 2:
			{
				spr = sprite_stars2;
				break;
			}
		case 3:
			{
				spr = sprite_stars3;
				break;
			}
		case 4:
			{
				spr = sprite_stars4;
				break;
			}
		default:
			{
				break;
			}
		}
		return spr;
	}
    // Update is called once per frame
    void Update () 
    {
        // Escape steps back one level. From 3 it goes to the dialog. From 2 it goes to browsing,
        // with cargaCoche restoring the lock hint. From 1 it leaves to the menu with the info
        // layer turned off.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (estado_pantalla == 3)
                this.establece_botonera(2);   
            else if (estado_pantalla == 2)
            {
                cargaCoche();
                this.establece_botonera(1);
            }
            else if (estado_pantalla == 1)
            {
				GlobalVars.muestra_info = false;
                UnityManager.GetActiveUnityManager.LoadSceneMute("MenuNuevo");
            }
        }
        
        // Runs every frame, so it replaces whatever label establece_botonera set. A locked car 2–4
        // reads BACK and any other car reads DONE.
        if (cocheActual == 2 && esta2bloqueado || cocheActual == 3 && esta3bloqueado || cocheActual == 4 && esta4bloqueado)
        {
            texto_bt_largo.text = "BACK";
        }
        else
        {
            texto_bt_largo.text = "DONE";
        }
	}
    public void flechitaIzq()
    {
        // Wraps around: moving left from car 1 goes to car 4.
        if (cocheActual > 1)
            cocheActual--;
        else
            cocheActual = 4;

        cargaCoche();
    }
    public void flechitaDer()
    {
        // Wraps around: moving right from car 4 goes to car 1.
        if (cocheActual < 4)
            cocheActual++;
        else 
            cocheActual = 1;
        
        cargaCoche();
    }
    /// <summary>
    /// Acts only on cars 2–4 while locked. It fills in that car's price and opens the dialog. Car 1
    /// and unlocked cars are ignored.
    /// </summary>
    public void toca_desbloquea_coche()
    {
        switch (cocheActual)
        {
            case 1:
                {
                    //coche normal coches, no hay sistema de compra
                    break;
                }
            case 2:
                {
                    //hace la preguntita
                    //si no esta bloqueado no hace nada
                    if (esta2bloqueado)
                    {
						precio_compra.text = precio_c2.ToString();
						this.establece_botonera(2);	
                    } 
                    break;
                }
            case 3:
                {
                    //hace la preguntita
                    if (esta3bloqueado)
                    {
						precio_compra.text = precio_c3.ToString();
						this.establece_botonera(2);	
                    } 
                    break;
                }
            case 4:
                {
                    //hace la preguntita
                    if (esta4bloqueado)
                    {
						precio_compra.text = precio_c4.ToString();
						this.establece_botonera(2);	
                    } 
                    break;
                }
        }
    }
    //Se decide no puchar el coche
    public void compra_no()
    {
		// cargaCoche runs first to restore the lock hint that state 2 cleared, then browsing
		// resumes.
		cargaCoche();
		this.establece_botonera(1);	
    }
	//Se decide comprar el coche, se mira si tienes suficinte
	public void compra_yes()
	{
		//antes de nada
		moneyActual = PlayerPrefs.GetInt("moneyTotal", 0);
        // The total is re-read from PlayerPrefs first, so coins stored since Start are counted.
        money.text = moneyActual.ToString();
		//y ahora, solo me interesa el cocheActual
        if (cocheActual == 2 && esta2bloqueado)
        {
            //hace la preguntita
            if (moneyActual < precio_c2)
            {
                    Debug.Log("cuesta mas de lo que tengo");
					establece_botonera(3);
            }
            else if (moneyActual >= precio_c2)
            {
                Debug.Log("lo compro 1");
                desbloque_coche();
            }            
        }
        else if (cocheActual == 3 && esta3bloqueado)
        {
            //hace la preguntita
                if (moneyActual < precio_c3)
                {
                    Debug.Log("cuesta mas de lo que tengo");	
					establece_botonera(3);
                }
                else if (moneyActual >= precio_c3)
                {
                    Debug.Log("lo compro 2");
                    desbloque_coche();
                }            
        }
        else if (cocheActual == 4 && esta4bloqueado)
        {
            //hace la preguntita
            if (moneyActual < precio_c4)
            {
                establece_botonera(3);
                    Debug.Log("cuesta mas de lo que tengo");	
            }
            else if (moneyActual >= precio_c4)
            {
                Debug.Log("lo compro 3");
                desbloque_coche();
            }            
        }
    }
    /// <summary>
    /// Relies on compra_yes having checked the funds. It clears the flag, stores 0 under the car's
    /// key and subtracts the price. For car 1 the money is saved unchanged.
    /// </summary>
    public void desbloque_coche()
    {
        switch (cocheActual)
        {
            case 2:
                {
                    esta2bloqueado = false;
                    PlayerPrefs.SetInt("tuk2block", 0);
                    moneyActual = moneyActual - precio_c2;
                    break;
                }
            case 3:
                {
                    esta3bloqueado = false;
                    PlayerPrefs.SetInt("tuk3block", 0);
                    moneyActual = moneyActual - precio_c3;
                    break;
                }
            case 4:
                {
                    esta4bloqueado = false;
                    PlayerPrefs.SetInt("tuk4block", 0);
                    moneyActual = moneyActual - precio_c4;
                    break;
                }
        }
        PlayerPrefs.SetInt("moneyTotal", moneyActual);
        // Flushes PlayerPrefs so the unlock and the new total are written at once.
        PlayerPrefs.Save();
        money.text = moneyActual.ToString();

        //carga imagen en vez de block
        cargaCoche();
		// cargaCoche swaps the block sprite for the car before browsing resumes.
		establece_botonera(1);	
    }
	/// <summary>
	/// In state 1 it stores the car in GlobalVars and under "coche_elegido" only if unlocked. A
	/// locked car keeps the earlier choice, but the screen still returns to the menu. State 2 does
	/// nothing here.
	/// </summary>
	public void pulsa_bt_done()
	{
		if(estado_pantalla == 1)
		{
			switch (cocheActual)
	        {
	            case 1:
	                {
	                    GlobalVars.tukElegido = 1;
	                    PlayerPrefs.SetInt("coche_elegido", 1);
						break;
	                }
	            case 2:
	                {
	                    if (!esta2bloqueado)
	                    { 
	                        GlobalVars.tukElegido = 2;
	                        PlayerPrefs.SetInt("coche_elegido", 2);
	                    }
	                    break;
	                
	                }
	            case 3:
	                {
	                    if (!esta3bloqueado)
	                    { 
	                        GlobalVars.tukElegido = 3;
	                        PlayerPrefs.SetInt("coche_elegido", 3);
	                    }
	                    break;
	                   
	                }
	            case 4:
	                {
	                    if (!esta4bloqueado)
	                    {             
	                        GlobalVars.tukElegido = 4;
	                        PlayerPrefs.SetInt("coche_elegido", 4);
	                    }
	                    break;
	                   
	                }    
	        }
			// The menu opens without its info layer when coming back from here.
			GlobalVars.muestra_info = false;
            UnityManager.GetActiveUnityManager.LoadSceneMute("MenuNuevo");
		}
		else if(estado_pantalla == 3)
		{
			establece_botonera(2);
		}
	}
}
