/*
 * Sets up the sky and camera range for the gameplay scene from the level number saved as
 * Selected_level. Levels 4, 11, 14 and 20 enable SkyFbx with a far clip plane of 2000. Every other
 * level gets a far plane of 250 and one weathers entry, applied to all Skybox components and to
 * the ambient light colors.
 */
using UnityEngine;

public class WeatherSystem : MonoBehaviour {

	//Public Variables

	//Rain
    public GameObject Rain;
    public GameObject SkyFbx;

    public int selectedLevel_Prefs;

	//Weather Types
	public enum WeatherType
	{
		/// <summary>
		/// The numeric values do not follow declaration order, and Start picks weathers entries by
		/// array position, not by these values.
		/// </summary>
		Sunny = 0, Cloudy = 1, Rainy = 3, Night = 2, ThickClouds = 4
	};

	//Weather Variables
	[System.Serializable]
	public class Weather
	{
		public WeatherType weatherType;
		public Material skybox;
		public Color skyGradient;
		public Color equatorGradient;
		public Color groundGradient;
	};

	[SerializeField]
	public Weather[] weathers;
    public GameObject rcccam;
	void Update () {
        
    }
    public void Start()
    {
        selectedLevel_Prefs = PlayerPrefs.GetInt("Selected_level", 1);
        if(selectedLevel_Prefs==4 || selectedLevel_Prefs == 11 || selectedLevel_Prefs == 14|| selectedLevel_Prefs == 20)
        {
            SkyFbx.SetActive(true);
            rcccam.GetComponent<Camera>().far = 2000;
        }
        else
        {
            rcccam.GetComponent<Camera>().far = 250;
            int weatherIndex;
            
                // Level 2 uses weathers[3] and every other level uses weathers[0], so the array
                // needs at least four entries.
                if (selectedLevel_Prefs == 2)
                    weatherIndex = 3;
                else
                    weatherIndex = 0;
                // FindObjectsOfType returns only active Skybox components, so inactive cameras
                // keep their material.
                Skybox[] skyboxes = FindObjectsOfType<Skybox>();

            for (int i = 0; i < skyboxes.Length; i++)
            {
                skyboxes[i].material = weathers[weatherIndex].skybox;
            }
            // These three colors set the sky, horizon and ground parts of the gradient ambient
            // lighting.
            RenderSettings.ambientSkyColor = weathers[weatherIndex].skyGradient;
            RenderSettings.ambientEquatorColor = weathers[weatherIndex].equatorGradient;
            RenderSettings.ambientGroundColor = weathers[weatherIndex].groundGradient;
            Debug.Log("Rain: " + 3 + " WeatherType: " + (int)weathers[weatherIndex].weatherType);
        }
    }
}
