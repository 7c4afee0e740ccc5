/*
 * Builds a "more games" strip from an XML feed. Start picks the feed address from LinksData by the
 * selected account, downloads and parses it, and stores the featured game and each listed game's
 * icon and store links in arrays and PlayerPrefs. It then widens Panel, spawns one button per game
 * from ItemPrefeb, and starts coroutines that download each icon into that button's Image. URL,
 * OpenURL, Tex and IconImages are parallel arrays indexed by game order, and each button is named
 * by its 1-based position so OnClicked can map a click back to OpenURL.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Xml;
using System;

public class LoadAssets : MonoBehaviour 
{
	[System.Serializable]
	public class MoreGame
	{
		public string Name;
		public string URL;

		public void setLink(string url){
			URL = url;

		}

		public string getLink(){
			return URL;
		}
	}

	public enum accounts{GalleVio , BelderixStudios , Zennetor , PrireTia , Dalnenex};
	public accounts Account;
    public MoreGame[] LinksData;
	string link =string.Empty;
	/// <summary>
	/// The last entry whose Name matches wins; link is a field, so it keeps its value between
	/// calls.
	/// </summary>
	string findSpecialLink(string _nameOfAccount){

		foreach(MoreGame mg in LinksData){
			if(mg.Name.Equals(_nameOfAccount)){
				link = mg.getLink();
				print("Fetched Linked : " + link);
			}
		}
		return link;
	}

	[HideInInspector]
	public string[] URL;
	string FeatureURL;
	string[] OpenURL;
	string FeatureOpenURL;
    public Image Feature;
    Image[] IconImages;
    Texture2D FeatureTex;

    Texture2D[] Tex;

    
    public RectTransform Panel;
	public RectTransform Cell;
	public GameObject ItemPrefeb;

	public int columnCount = 1;

    int counter;
    int counter2;

    WWW www;

    IEnumerator Start()
    {
		switch (Account) {
		case accounts.Dalnenex:
			www = new WWW(findSpecialLink("Dalnenex"));
			Debug.Log("Link action =" + findSpecialLink("Dalnenex"));
			break;
		case accounts.BelderixStudios:
			// The lookup key is "Belderix", so the LinksData entry must use that Name rather than
			// the enum name.
			www = new WWW(findSpecialLink("Belderix"));

			break;
		case accounts.Zennetor:
			www = new WWW(findSpecialLink("Zennetor"));

			break;
		case accounts.PrireTia:
			www = new WWW(findSpecialLink("PrireTia"));

			break;
		case accounts.GalleVio:
			www = new WWW(findSpecialLink("GalleVio"));

			break;

		default:
			Debug.LogError("Please specify the account from the list ~DalleFen");
			break;
		}
       

		// Waits for the feed download; on error nothing is built and only the error is logged.
		yield return www;

       if (www.error == null)
       {
            Debug.Log("Loaded following XML " + www.data);
    

		

			XmlDocument xmlDoc = new XmlDocument();
			// With no resolver, external entities and DTDs referenced by the feed are not fetched.
			xmlDoc.XmlResolver = null;
          	xmlDoc.LoadXml (www.data);

			// The game count sizes every parallel array; for example, three Game nodes under
			// MoreGames/Android give arrays of length 3 and three buttons.
			int ArrayLength = xmlDoc.SelectNodes ("MoreGames/Android/Game").Count;

		
		
			URL =  new string[ArrayLength];
			Tex = new Texture2D[ArrayLength];
			IconImages = new Image[ArrayLength];

			OpenURL = new string [ArrayLength];

          	XmlNodeList IDStuff = xmlDoc.SelectNodes("MoreGames/FeaturedGame_Android");
           	XmlNodeList Games = xmlDoc.SelectNodes("MoreGames/Android/Game");

          	// The featured game is processed first; with several FeaturedGame_Android nodes, the
          	// last one sets FeatureURL and FeatureOpenURL.
          	ProcessIDS(IDStuff);

			ProcessGames(Games);

			// Runs once URL holds the loaded games, so the panel is fitted to them.
			ChangetoFit ();


			// Fetches the featured icon alongside the game icons.
			StartCoroutine ("GetFeature" , 0);

        	// Buttons are created before any icon download starts, so IconImages is filled by the
        	// time each coroutine assigns a sprite.
        	for (int i = 0; i < ArrayLength; i++)
	        {
	             InstantiateItem();
	        }
	        
	        
	       	for (int i = 0; i < ArrayLength; i++)
	        {
	              StartCoroutine("GetGamesLinks" , i);
	        }

      }
       else
       {
            Debug.Log("ERROR: " + www.error);
       }

    }



	void ProcessIDS(XmlNodeList nodes)
    { 
		foreach (XmlNode node in nodes)
        {
          Debug.Log("AdmobBannerID = " + node.SelectSingleNode("PlayStoreLink").InnerText);
                         
		  PlayerPrefs.SetString( "PlayStoreLink" ,node.SelectSingleNode("PlayStoreLink").InnerText);
          PlayerPrefs.SetString( "IconLink", node.SelectSingleNode("IconLink").InnerText);
                         

			FeatureURL = node.SelectSingleNode("IconLink").InnerText;
			FeatureOpenURL = PlayerPrefs.GetString("PlayStoreLink");
         }
    }


	
	void ProcessGames(XmlNodeList nodes)
    {
		foreach (XmlNode node in nodes)
        {
              // Each game's links are also saved under keys suffixed with its position, such as
              // PlayStoreLink0 and IconLink0.
              PlayerPrefs.SetString("PlayStoreLink" + counter2,node.SelectSingleNode("PlayStoreLink").InnerText);
              PlayerPrefs.SetString("IconLink" + counter2, node.SelectSingleNode("IconLink").InnerText);

			if(counter < URL.Length){
				URL[counter2] = node.SelectSingleNode("IconLink").InnerText;
				OpenURL[counter2] = node.SelectSingleNode("PlayStoreLink").InnerText;
				counter2++;
				
			}


    	}
		
    }


	void Update () 
	{
	
	}

	public void ChangetoFit()
	{

		Debug.Log (Panel.rect);

		// Grows the panel by 40 units per game on each side, so five games widen it by 200 on the
		// left and 200 on the right.
		Panel.offsetMin = new Vector2 (Panel.offsetMin.x - 40 * URL.Length , Panel.offsetMin.y );
		Panel.offsetMax = new Vector2 (Panel.offsetMax.x + 40 * URL.Length , Panel.offsetMax.y  );



	}


	

	IEnumerator GetGamesLinks(int Index)
	{
		Texture2D texture = new Texture2D (1, 1);
		var www = new WWW (URL [Index]);

		


		yield return www;

		// A failed download keeps the item's own image.
		if (www.error != null)
			yield break;
		// LoadImageIntoTexture resizes the 1x1 placeholder to the downloaded image.
		www.LoadImageIntoTexture (texture);
		Tex [Index] = texture;

		// The rect is the whole texture, so icons of any size show whole.
		IconImages [Index].sprite = Sprite.Create (Tex [Index], new Rect (0, 0, texture.width, texture.height), new Vector2 (0, 0));

		Debug.Log ("Counter =" + Index);

	}

	IEnumerator GetFeature(int counter)
	{
		Texture2D texture2 = new Texture2D(1,1);
		var www = new WWW(FeatureURL);
		
		yield return www;
		if (www.error != null)
			yield break;
		www.LoadImageIntoTexture(texture2);
		
		FeatureTex = texture2;
		Feature.sprite = Sprite.Create(FeatureTex , new Rect(0 ,0, texture2.width , texture2.height) , new Vector2(0 , 0));
		
	}

	public void InstantiateItem(){

		// counter gives each item a 1-based name used by OnClicked and places items alternately
		// around the prefab's position: item 1 at offset 0, 2 at +200, 3 at -200, 4 at +400 and 5
		// at -400.
		counter++;

		GameObject newItem =  GameObject.Instantiate(ItemPrefeb);
		newItem.name = counter.ToString();
		newItem.SetActive(true);
		newItem.transform.SetParent(Panel.transform, false);

		// The listener reads the item's name at click time and passes it to OnClicked.
		newItem.GetComponent<Button>().onClick.AddListener(() => { OnClicked(newItem.name); });


		RectTransform rtrans = newItem.GetComponent<RectTransform>();

		if(counter % 2 == 0){
			rtrans.localPosition = new Vector3(rtrans.localPosition.x + 200*(counter/2 ), rtrans.localPosition.y,0);
		}

		else{
			rtrans.localPosition = new Vector3(rtrans.localPosition.x - 200*(counter/2 ), rtrans.localPosition.y,0);
		}

		IconImages[counter-1] = newItem.GetComponent<Image>();

	}

	public void OnFeatureClick(){
		Application.OpenURL (FeatureOpenURL);
	}

	private void OnClicked(string button){
		print (button);

		// Button names are 1-based, so a button named "2" opens OpenURL[1].
		int Choice = int.Parse (button);

		Application.OpenURL(OpenURL[Choice-1]);

	}

	


}
